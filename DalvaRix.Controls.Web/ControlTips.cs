/*
 * Shows a hidden tip box beside another control on the same parent and makes it appear on focus
 * and disappear on blur. In OnPreRender the control finds the control named by ControlToBind and
 * gives it onfocus and onblur attributes. The onfocus handler calls the client function
 * tipscontrolonfocus with the bound control's ID and the tip box id "Tips_" plus this ID, and the
 * onblur handler hides that box directly. OnPreRender also sets the table width from the text
 * length, adds the embedded stylesheet to the page head and registers the embedded script. Render
 * then writes the hidden box, so it relies on OnPreRender having run first.
 */
namespace DalvaRix.Controls.Web
{
    using System;
    using System.Web;
    using System.Web.UI;
    using System.ComponentModel;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    [
    ToolboxData("<{0}:ControlTips runat=server></{0}:ControlTips>"),
    Description("弹出信息提示框"),
    DefaultProperty("Text")
    ]
    public class ControlTips : WebControl, INamingContainer
    {
        /// <summary>
        /// 提示信息
        /// </summary>
        [
        DefaultValue("这里显示提示信息"),
        Bindable(true),
        Description("提示信息文本")
        ]
        public string Text
        {
            get
            {
                return _Text;
            }
            set
            {
                _Text = value;
            }
        }
        private string _Text = "这里显示提示信息";

        /// <summary>
        /// Resolves the arrow image embedded as a web resource in this control's assembly; it reads
        /// Page, so it only works while the control is on a page.
        /// </summary>
        private string TipsImageUrl
        {
            get
            {
                return this.Page.ClientScript.GetWebResourceUrl(
                    this.GetType(),
                    "DalvaRix.Controls.Web.ControlTips.gif");
            }
        }

        /// <summary>
        /// Resolves the line image that is tiled in the cells on either side of the arrow.
        /// </summary>
        private string TipsBackGroundImageUrl
        {
            get
            {
                return this.Page.ClientScript.GetWebResourceUrl(
                    this.GetType(),
                    "DalvaRix.Controls.Web.ControlTipsLine.gif");
            }
        }

        private string _ControlToBind;
        /// <summary>
        /// 绑定的控件ID
        /// </summary>
        [
        Bindable(true),
        DefaultValue(""),
        Description("绑定到的控件")
        ]
        public string ControlToBind
        {
            get
            {
                return _ControlToBind;
            }
            set
            {
                _ControlToBind = value;
            }
        }

        /// <summary>
        /// Caches the control found by BoundControl so that repeated calls in OnPreRender search
        /// only once.
        /// </summary>
        private System.Web.UI.Control _BoundControl;
        /// <summary>
        /// 指向绑定的控件
        /// </summary>
        public System.Web.UI.Control BoundControl()
        {
            // A null ControlToBind means no binding; an empty string still goes on to FindControl.
            if (_ControlToBind == null)
                return null;

            // The search runs again when nothing is cached or ControlToBind has changed, and it
            // looks only inside this control's Parent.
            if (_BoundControl == null || _BoundControl.ID != _ControlToBind)
                _BoundControl = this.Parent.FindControl(ControlToBind);

            return _BoundControl;
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // WebControl and HtmlControl are checked separately; a bound control of any other type
            // gets no handlers, but the tip box is still rendered.
            if (BoundControl() is WebControl)
            {
                WebControl webControl = _BoundControl as WebControl;
                webControl.Attributes["onfocus"] = "tipscontrolonfocus('" + webControl.ID + "','Tips_" + ID + "');";
                webControl.Attributes["onblur"] = "document.getElementById('Tips_" + ID + "').style.display='none';";
            }

            if (BoundControl() is HtmlControl)
            {
                HtmlControl htmlControl = BoundControl() as HtmlControl;
                htmlControl.Attributes["onfocus"] = "tipscontrolonfocus('" + htmlControl.ID + "','Tips_" + ID + "');";
                htmlControl.Attributes["onblur"] = "document.getElementById('Tips_" + ID + "').style.display='none';";
            }
            // The width is 11 pixels per character, so a 10-character Text gives "110px".
            _tblWidth = Convert.ToString(Text.Length * 11) + "px";

            string cssUrl = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "DalvaRix.Controls.Web.ControlTips.css");
            HtmlLink link = new HtmlLink();
            link.Href = cssUrl;
            link.Attributes.Add("rel", "stylesheet");
            link.Attributes.Add("type", "text/css");
            // The stylesheet link is added to Page.Header, so the page's head element has to be a
            // server control.
            this.Page.Header.Controls.Add(link);

            this.Page.ClientScript.RegisterClientScriptResource(this.GetType(), "DalvaRix.Controls.Web.ControlTips.js");
        }

        /// <summary>
        /// Set in OnPreRender and read in Render; if Render runs without OnPreRender, the table's
        /// width attribute is left empty.
        /// </summary>
        private string _tblWidth;
        protected override void Render(System.Web.UI.HtmlTextWriter output)
        {
            // This id has to match the id written into the bound control's onfocus and onblur
            // handlers; the box starts with display:none.
            output.Write("<div id=\"Tips_" + ID + "\" style=\"display:none;z-index:1001;position:absolute;\" >\r\n");
            output.Write("<div style=\"z-index:1002; position:absolute;\">\r\n");
            output.Write("<table cellpadding=\"0\" cellspacing=\"0\" border=\"0\" id=\"TblTips_" + ID + "\" width=\"" + _tblWidth + "\">\r\n");
            output.Write("<tr>\r\n");
            output.Write("<td style=\"background-image:url('" + TipsBackGroundImageUrl + "');width:20px\"></td>\r\n");
            output.Write("<td><img src=\"" + TipsImageUrl + "\" alt=\"\" /></td>\r\n");
            output.Write("<td style=\"background-image:url('" + TipsBackGroundImageUrl + "');width:100%\"></td>\r\n");
            output.Write("</tr>\r\n");
            output.Write("<tr>\r\n");
            // Text is written into the cell as it is, with no encoding.
            output.Write("<td class=\"TipsText\" colspan=\"3\">" + Text + "</td>\r\n");
            output.Write("</tr>\r\n");
            output.Write("</table>\r\n");
            output.Write("</div>\r\n");
            output.Write("</div>\r\n");
        }

    }
}
