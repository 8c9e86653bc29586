/*
 * Renders a calendar pop-up trigger: a hidden calendar box, a hidden cover iframe, and an icon
 * link whose click calls the client function funShowCalendar with the id of the field to fill.
 * OnPreRender adds the embedded stylesheet and script to the page header, so the page needs a
 * server-side head. The target field is found from ControlToBind among the parent's controls when
 * rendering. IconID is a new GUID for each instance and serves as the image id and as an argument
 * to the script.
 */
using System;
using System.ComponentModel;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace DalvaRix.Controls.Web
{
    [DefaultProperty("Text")]
    [ToolboxData("<{0}:CalendarIcon runat=server></{0}:CalendarIcon>")]

    public class CalendarIcon : WebControl
    {
        //初始化icon的ID属性
        public string IconID = Guid.NewGuid().ToString();



        /// <summary>
        /// Holds the server ID of the control to fill, not its ClientID; the client id is worked
        /// out in BoundControl.
        /// </summary>
        private string _ControlToBind;

        //设置绑定的ControlToBind
        [Description("要绑定到的控件")]
        public string ControlToBind
        {
            get { return _ControlToBind; }
            set { _ControlToBind = value; }
        }


        private Control _BoundControl;
        private string IconImageUrl
        {
            get
            {
                // Both the icon and the script come from resources embedded in this assembly and
                // are served through web resource URLs.
                return Page.ClientScript.GetWebResourceUrl(GetType(),
                "DalvaRix.Controls.Web.CalendarIcon.gif");
            }
        }
        private string GetJsUrl()
        {
            return Page.ClientScript.GetWebResourceUrl(GetType(),
            "DalvaRix.Controls.Web.CalendarIcon.js");
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            string csspath = Page.ClientScript.GetWebResourceUrl(GetType(), "DalvaRix.Controls.Web.CalendarIcon.css");

            System.Web.UI.HtmlControls.HtmlLink stylelink = new System.Web.UI.HtmlControls.HtmlLink();

            stylelink.Href = csspath;
            stylelink.Attributes.Add("rel", "stylesheet");
            stylelink.Attributes.Add("type", "text/css");
            // Page.Header is null when the head is not marked runat=server, and this line then
            // throws.
            Page.Header.Controls.Add(stylelink);

            //加载javascript
            Page.Header.Controls.Add(new LiteralControl("<script type=\"text/javascript\" src=\"" + GetJsUrl() + "\" charset=\"gb2312\"></script>"));

        }
        protected override void RenderContents(HtmlTextWriter output)
        {
            //渲染日历容器、图片链接与图片
            output.Write("<div id=\"idCalendarBox\" style=\"BORDER-RIGHT: 2px outset; BORDER-TOP: 2px outset; DISPLAY: none; Z-INDEX: 1003; LEFT: 100px; BORDER-LEFT: 2px outset; BORDER-BOTTOM: 2px outset; POSITION: absolute; TOP: 100px\"></div>");
            output.Write("<iframe id=\"idCover\" frameborder=\"0\" style=\"display: none; Z-INDEX: 1; LEFT: 100px; POSITION: absolute; TOP: 100px\" src=\"_blank\"></iframe>");
            // The client handler gets the bound control's ClientID; when ControlToBind is unset or
            // not found among the siblings, it gets ControlToBind itself as the element id.
            output.Write("<a href=\"#\" onclick=\"funShowCalendar('','" + (BoundControl != null ? BoundControl.ClientID : ControlToBind) + "','" + IconID + "',5,6);return false;\">\r\n");
            output.Write("<img src=\"" + IconImageUrl + "\" name=\"" + IconID + "\" id=\"" + IconID + "\" border=\"0\" WIDTH=\"24\" HEIGHT=\"16\"></a>\r\n");
        }

        private Control BoundControl
        {
            get
            {
                // When ControlToBind is null, the caller falls back to the raw ControlToBind value
                // as the element id.
                if (_ControlToBind == null)
                    return null;
                else
                
                if (_BoundControl == null || _BoundControl.ID != _ControlToBind)
                    _BoundControl = Parent.FindControl(ControlToBind);
                return _BoundControl;

            }
        }
    }
}
