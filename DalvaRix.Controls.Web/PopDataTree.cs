/*
 * Renders a DataTree inside a hidden popup that an image link opens, and passes the chosen node's
 * text and code to a bound text box and hidden field through page script. The bound controls are
 * either assigned directly, as AreaTree does, or found by looking up TextBoxBind and
 * HiddenFieldBind from the parent. Their client IDs are written into each script call. OnPreRender
 * registers the popup script and stylesheet, and RenderTree wraps the base tree output in the
 * popup markup, setting node links first when check boxes are off.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace DalvaRix.Controls.Web
{
    [DefaultProperty("ShowCheckBox"),
    ToolboxData("<{0}:PopDataTree runat=server></{0}:PopDataTree>")]
    public class PopDataTree : DataTree
    {
        /// <summary>
        /// Null until assigned or first found; a lookup that finds nothing leaves null, so the next
        /// read searches again.
        /// </summary>
        private TextBox _BoundTextControl;
        private HiddenField _BoundHFControl;
        private string _TextControl = string.Empty;
        private string _HFControl = string.Empty;
        private string _TreeName = "请选择";
        private string _TreeLocation = "bottom";
        private int _TreeWidth = 250;
        private int _TreeHeight = 210;

        protected override void RenderTree(HtmlTextWriter output)
        {
            // Every popup element ID below ends with this same client ID, which is also the
            // argument given to Show and Hide.
            output.WriteLine("<a href=\"javascript:Show('" + this.ClientID + "')\"><img border=\"0\" id=\"SearchImage_" + this.ClientID + "\" src=\"" + ButtonImage + "\"/></a>");

            // Only the bottom location gets this relatively positioned wrapper, which is closed
            // after the popup; any other value, including left, writes no wrapper.
            if(TreeLocation=="bottom")
            {
                output.WriteLine("<div style=\"z-index:2000; position:relative;\">");
            }
           

            // With the default 250 by 210 tree, the iframe is 263px by 254px, which is 13px wider
            // and 44px taller than the popup div, and it sits one z-index below that div.
            output.WriteLine("<iframe id=\"frmTreeview_" + this.ClientID + "\" frameborder=\"0\" style=\"position:absolute; display:none; width:"
                + (this.TreeWidth + 13) + "px; height:" + (this.TreeHeight + 44 )+ "px; z-index:2001;\"></iframe>");

            output.WriteLine("<div id=\"divTreeview_" + this.ClientID + "\" style=\"z-index:2002; position:absolute; width: " + this.TreeWidth + "px; height:" + this.TreeHeight + "px;border: solid 1px #cccccc; background-color: #ffffe1; filter: progid:DXImageTransform.Microsoft.Shadow(color='#666666', Direction=135, Strength=3); display:none\">");
          
            output.WriteLine("<table width=\"100%\" height=\"100%\" cellpadding=\"3\" cellspacing=\"1\">");

            output.WriteLine("<tr class=\"headerstyle\">");
            // Without check boxes, a node click sets the value, so only Clear and Close are shown.
            // With check boxes, a Select button collects the ticked nodes through GetSelect, and
            // the title column narrows from 55% to 40%.
            if (!this.ShowCheckBox)
            {
                output.WriteLine("<td width=\"55%\" class=\"PopTreeTitle\"><nobr>" + this.TreeName + "</nobr></td>");
                output.WriteLine("<td align=\"right\">");
            }
            else
            {
                    //CheckBox模式的时候同时添加父级和子级参数,子级为dtree_+树控件ClientID
                    output.WriteLine("<td width=\"40%\" class=\"PopTreeTitle\"><nobr>" + this.TreeName + "</nobr></td>");
                    output.WriteLine("<td align=\"right\">");
                    output.WriteLine("<input type=\"button\" id=\"btnSelect\" value=\"选择\" Class=\"NormalButton\" onclick=\"javascript:GetSelect('" + GetBoundTextBoxControlClientID() + "','" + GetBoundHFControlClientID() + "','dtree_" + this.ClientID + "');Hide('" + this.ClientID + "')\" />");
            }
            // Clear passes empty strings in the text and value positions, next to the two bound
            // control IDs.
            output.WriteLine("<input type=\"button\" id=\"btnClear\" value=\"清除\" Class=\"NormalButton\" onclick=\"javascript:GetTreeValue('" + GetBoundTextBoxControlClientID() + "','','" + GetBoundHFControlClientID() + "','')\" />");
            output.WriteLine("<input type=\"button\" value=\"关闭\" onclick=\"Hide('" + this.ClientID + "')\" class=\"NormalButton\"/>");
            output.WriteLine("</td>");
            output.WriteLine("</tr>");

            output.WriteLine("<tr>");
            output.WriteLine("<td colspan=\"2\" valign=\"top\">");

            // The scrolling area is 30px shorter than the popup, which gives 180px at the default
            // height of 210.
            output.WriteLine("<div style=\"overflow:auto;height:" + (this.TreeHeight- 30 )+ "px;\">");

            // NodeUrl is set right before base.RenderTree, using the bound controls' current
            // client IDs.
            SetNodeUrl();
            base.RenderTree(output);


            output.WriteLine("</div>");
            output.WriteLine("</td></tr></table></div>");
            // Closes the wrapper opened only for the bottom location, so both checks must use the
            // same comparison.
            if (TreeLocation == "bottom")
            {
                output.WriteLine("</div>");
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            string jsPath = "<script type=\"text/javascript\" src=\"" + PopTreeJsUrl + "\"></script>";

            // The script tag is skipped when CheckContainFile reports that the page already has
            // this URL, so several trees share one copy; the stylesheet URL is added every time.
            if (!CheckContainFile.CheckContainJsFile(PopTreeJsUrl, this.Page))
            {
                this.JsList.Add(jsPath);
            }
            this.StyleSheetList.Add(PopTreeCssUrl);
            // Both lists are filled before the base OnPreRender runs.
            base.OnPreRender(e);
        }
        /// <summary>
        /// 绑定的textbox控件
        /// </summary>
        [Browsable(false)]
        public TextBox BoundaTextControl
        {
            get
            {
                // Searched only when nothing was assigned. A control of another type with that ID
                // makes the cast throw, and a missing one leaves null.
                if (this._BoundTextControl == null)
                {
                    this._BoundTextControl = (TextBox)(this.Parent.FindControl(this.TextBoxBind));
                }
                return this._BoundTextControl;

            }
            set
            {
                this._BoundTextControl = value;
            }
        }
        /// <summary>
        /// 绑定的HiddenField控件
        /// </summary>
        [Browsable(false)]
        public HiddenField BoundaHFControl
        {
            get
            {
                if (this._BoundHFControl == null)
                {
                    this._BoundHFControl = (HiddenField)(this.Parent.FindControl(this.HiddenFieldBind));
                }
                return this._BoundHFControl;
            }
            set
            {
                this._BoundHFControl = value;
            }
        }
        /// <summary>
        /// 设置或者获得控件显示的点击名称
        /// </summary>
        [Description("控件显示的名称，默认为：请选择"), Category("DataTree"), Browsable(true)]
        public string TreeName
        {
            get
            {
                return this._TreeName;
            }
            set
            {
                this._TreeName = value;
            }
        }

        /// <summary>
        /// 绑定的textbox控件名绑定
        /// </summary>
        [Description("绑定的TextBox控件名称，用于存放部门名称，必须设置"), Category("DataTree"), Browsable(true)]
        public string TextBoxBind
        {
            set
            {
                this._TextControl = value;
            }
            get
            {
                return this._TextControl;
            }
        }
        /// <summary>
        /// 绑定的HiddenField控件名绑定，用于保存部门编码
        /// </summary>
        [Description("绑定的HiddenField控件名称，用于存放部门编码，可选设置"), Category("DataTree"), Browsable(true)]
        public string HiddenFieldBind
        {
            set
            {
                this._HFControl = value;
            }
            get
            {
                return this._HFControl;
            }
        }
        /// <summary>
        /// 设置或者获取树的出现位置，可选bottom|left，默认为bottom
        /// </summary>
        [Description("树的位置，可选bottom|left，默认为bottom"), Category("DataTree"), Browsable(true)]
        public string TreeLocation
        {
            get
            {
                return this._TreeLocation;
            }
            set
            {
                this._TreeLocation = value;
            }
        }
        /// <summary>
        /// 树的宽度
        /// </summary>
        [Description("树的宽度，默认为250"), Category("DataTree"), Browsable(true)]
        public int TreeWidth
        {
            get
            {
                return this._TreeWidth;
            }
            set
            {
                this._TreeWidth = value;
            }
        }
        /// <summary>
        /// 树的高度
        /// </summary>
        [Description("树的高度，默认为210"), Category("DataTree"), Browsable(true)]
        public int TreeHeight
        {
            get
            {
                return this._TreeHeight;
            }
            set
            {
                this._TreeHeight = value;
            }
        }

        /// <summary>
        /// 设置弹出树的节点链接
        /// </summary>
        private void SetNodeUrl()
        {
            // With check boxes on, NodeUrl is left as it was, and selection goes through the
            // Select button instead.
            if (!this.ShowCheckBox)
            {
                // GetTreeValue receives the text box ID, slot {0}, the hidden field ID and slot
                // {1}. The tail after the pipes names NodeTextFiled and then NodeValueField, in
                // the same order as those slots. After the call, Hide closes the popup.
                this.NodeUrl = "javascript:GetTreeValue('" + GetBoundTextBoxControlClientID() + "','{0}','" + GetBoundHFControlClientID() + "','{1}');Hide('" + this.ClientID + "')|" + this.NodeTextFiled + "|" + this.NodeValueField + "";
            }
        }

        /// <summary>
        /// 弹出按钮的图片链接
        /// </summary>
        private string ButtonImage
        {
            get
            {
                // The resource URL is computed once and kept in ViewState, so it is reused across
                // postbacks; a missing or empty entry is computed again. PopTreeJsUrl and
                // PopTreeCssUrl follow the same pattern.
                if (ViewState["ButtonImage"] == null || ViewState["ButtonImage"].ToString() == string.Empty)
                {
                    ViewState["ButtonImage"] = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "DalvaRix.Controls.Web.DTree.search.gif");
                }
                return ViewState["ButtonImage"].ToString();
            }
        }

        private string PopTreeJsUrl
        {
            get
            {
                if (ViewState["PopTreeJsUrl"] == null || ViewState["PopTreeJsUrl"].ToString() == string.Empty)
                {
                    ViewState["PopTreeJsUrl"] = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "DalvaRix.Controls.Web.PopTree.PopTree.js");
                }
                return ViewState["PopTreeJsUrl"].ToString();
            }
        }
        /// <summary>
        /// 控件的样式链接
        /// </summary>
        private string PopTreeCssUrl
        {
            get
            {
                if (ViewState["PopTreeCssUrl"] == null || ViewState["PopTreeCssUrl"].ToString() == string.Empty)
                {
                    ViewState["PopTreeCssUrl"] = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "DalvaRix.Controls.Web.PopTree.PopTree.css");
                }
                return ViewState["PopTreeCssUrl"].ToString();
            }
        }

        string GetBoundHFControlClientID()
        {
            string clientId = string.Empty;
            // Returns an empty string when nothing is bound, so the script calls still get an ID
            // argument, just an empty one.
            if (BoundaHFControl != null)
            {
                clientId = this.BoundaHFControl.ClientID;
            }
            return clientId;
        }
        string GetBoundTextBoxControlClientID()
        {
            string clientId = string.Empty;
            if (this.BoundaTextControl != null)
            {
                clientId = this.BoundaTextControl.ClientID;
            }
            return clientId;
        }
    }
}
