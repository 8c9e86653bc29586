/*
 * Attaches a hover tip to another control on the same page. During PreRender it links a stylesheet
 * and a script into the page head, both served as embedded web resources. It then finds the
 * control named by ControlToBind and sets that control's mouse handlers and title attribute so the
 * script can show TipsText. The lookup result is cached in _BoundControl and repeated when
 * ControlToBind no longer matches the cached control's ID. The page needs a server-side head,
 * because Page.Header is used directly.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Web.UI.HtmlControls;

namespace DalvaRix.Controls.Web
{
    /// <summary>
    /// 绑定控件的弹出式提示框
    /// </summary>
    [
        DefaultProperty("Text"),
        ToolboxData("<{0}:ControlTitleTips runat=server></{0}:ControlTitleTips>"),
        Designer(typeof(WebControlsDesigner))
    ]
    public class ControlTitleTips : System.Web.UI.WebControls.WebControl
    {
        #region 字段
        private string _ControlToBind;
        /// <summary>
        /// Cache of the last control found for _ControlToBind; BoundControl refreshes it when its
        /// ID differs from _ControlToBind.
        /// </summary>
        private Control _BoundControl;

        public string IconID = Guid.NewGuid().ToString();
        #endregion

        #region 重写PreRender方法
        /// <summary>
        /// 重写PreRender方法
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // GetWebResourceUrl returns a handler URL for the stylesheet compiled into this
            // assembly, so no separate file has to sit next to the page.
            string styleUrl = this.Page.ClientScript.GetWebResourceUrl(this.GetType(),"DalvaRix.Controls.Web.ControlTitleTips.css");

            System.Web.UI.HtmlControls.HtmlLink _styleLink = new System.Web.UI.HtmlControls.HtmlLink();
            _styleLink.Href = styleUrl;
            _styleLink.Attributes.Add("rel","stylesheet");
            _styleLink.Attributes.Add("type","text/css");

            // Both tags go into the head at PreRender, while the head can still be changed, so the
            // stylesheet and script load before the user can hover the bound control.
            this.Page.Header.Controls.Add(_styleLink);
            this.Page.Header.Controls.Add(new LiteralControl("<script type=\"text/javascript\" src=\"" + this.GetJsUrl() + "\" charset=\"gb2312\"></script>"));

            //绑定到指定控件
            // A WebControl or an HTML server control; nothing is bound when ControlToBind is unset
            // or not found.
            IAttributeAccessor bound = this.BoundControl as IAttributeAccessor;
            if (bound != null)
            {
                // The attributes are set here rather than in Render because every control finishes
                // PreRender before any control renders. The bound control therefore writes them
                // whether it comes before or after this one in the markup. ClientID is used so
                // each handler receives the bound element itself.
                bound.SetAttribute("onmouseover","plts(document.getElementById('"+ this.BoundControl.ClientID +"'),event)");
                bound.SetAttribute("onmousemove","moveToMouseLoc(event)");
                bound.SetAttribute("onmouseout", "clearLoc(document.getElementById('" + this.BoundControl.ClientID + "'))");
                // TipsText falls back to a fixed placeholder message when it is empty, so the
                // title written here is never blank.
                bound.SetAttribute("title",this.TipsText);
            }
        }
        #endregion

        #region 属性定义
        /// <summary>
        /// 绑定到指定控件
        /// </summary>
        [
            Description("要绑定到的控件")
        ]
        public string ControlToBind
        {
            get
            {
                return this._ControlToBind;
            }
            set
            {
                this._ControlToBind=value;
            }
        }

        /// <summary>
        /// 提示信息框
        /// </summary>
        [
            Description("要显示的提示信息")
        ]
        public string TipsText
        {
            get
            {
                // A null entry and an empty string both count as unset.
                if(this.ViewState["TipsText"] != null && this.ViewState["TipsText"].ToString()!=string.Empty)
                {
                    return this.ViewState["TipsText"].ToString();
                }
                else
                {
                    return "请设置提示信息！";
                }
            }
            set
            {
                this.ViewState["TipsText"] = value;
            }
        }
        #endregion

        #region 私有方法
        private string GetJsUrl()
        {
            return this.Page.ClientScript.GetWebResourceUrl(this.GetType(),"DalvaRix.Controls.Web.ControlTitleTips.js");
        }

        /// <summary>
        /// 要绑定到的控件
        /// </summary>
        private Control BoundControl
        {
            get
            {
                // With no ID set there is no binding, and nothing is searched.
                if(this._ControlToBind == null)
                {
                    return null;
                }
                else if(this._BoundControl == null || this._BoundControl.ID != this._ControlToBind)
                {
                    // Searching from the parent resolves the ID among the controls of the same
                    // naming container. If nothing is found, the cache stays null and the next
                    // read searches again.
                    this._BoundControl = this.Parent.FindControl(this.ControlToBind);
                }

                return this._BoundControl;
            }
        }
        #endregion
    }
}
