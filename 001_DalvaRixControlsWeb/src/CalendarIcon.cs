/*
 * Renders a clickable image that calls the client function funShowCalendar with the client id of a
 * target control, plus a hidden positioned div and iframe written before it. Before rendering,
 * OnPreRender adds a stylesheet link and a script tag to the page header, both served as embedded
 * web resources, so the page needs a head element with runat=server. The target is named through
 * ControlToBind and looked up among this control's siblings by BoundControl, which caches the
 * control it finds.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.ComponentModel;

namespace DalvaRix.Controls.Web
{
	/// <summary>
	/// CalendarIcon 的摘要说明
	/// </summary>
	[DefaultProperty("Text"), 
	ToolboxData("<{0}:CalendarIcon runat=server></{0}:CalendarIcon>")]
	public class CalendarIcon : System.Web.UI.WebControls.WebControl 
	{
        /// <summary>
        /// A new GUID for each control instance, so it changes on every request; it serves as both
        /// name and id of the image and is passed to the client handler.
        /// </summary>
        public string IconID = Guid.NewGuid().ToString();
        private string _ControlToBind;
        /// <summary>
        /// Cache filled by BoundControl and reused while its ID still equals _ControlToBind.
        /// </summary>
        private Control _BoundControl;

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Page.Header is null unless the page's head element has runat=server, and the
            // Controls.Add calls below would then throw.
            string cssUrl = Page.ClientScript.GetWebResourceUrl(GetType(), "DalvaRix.Controls.Web.CalendarIcon.css");
            HtmlLink css = new HtmlLink();
            css.Href = cssUrl;
            css.Attributes.Add("rel", "stylesheet");
            css.Attributes.Add("type", "text/css");
            Page.Header.Controls.Add(css);

            Page.Header.Controls.Add(new LiteralControl(
                                         "<script type=\"text/javascript\" src=\"" + GetJsUrl() +
                                         "\" charset=\"gb2312\"></script>"));
        }

        protected override void RenderContents(HtmlTextWriter output)
        {
            // Both elements start hidden with display none, and their ids are fixed strings,
            // unlike IconID.
            output.Write("<div id=\"idCalendarBox\" style=\"BORDER-RIGHT: 2px outset; BORDER-TOP: 2px outset; DISPLAY: none; Z-INDEX: 1003; LEFT: 100px; BORDER-LEFT: 2px outset; BORDER-BOTTOM: 2px outset; POSITION: absolute; TOP: 100px\"></div>" );
            output.Write("<iframe id=\"idCover\" frameborder=\"0\" style=\"display: none; Z-INDEX: 1; LEFT: 100px; POSITION: absolute; TOP: 100px\" src=\"_blank\"></iframe>");
            // When ControlToBind is unset or not found among the siblings, the handler gets
            // ControlToBind itself as the element id.
            output.Write("<a href=\"#\" onclick=\"funShowCalendar('','" + (BoundControl != null ? BoundControl.ClientID : ControlToBind) + "','" + IconID + "',5,6);return false;\">\r\n");
            // The image source is the embedded gif resource URL, and its size is fixed at 24 by 16
            // pixels.
            output.Write("<img src=\"" + IconImageUrl + "\" name=\"" + IconID + "\" id=\"" + IconID + "\" border=\"0\" WIDTH=\"24\" HEIGHT=\"16\"></a>\r\n");
        }

    	[Description("要绑定到的控件")]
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

        #region Methods

        private string IconImageUrl
        {
            get
            {
                return Page.ClientScript.GetWebResourceUrl(GetType(), "DalvaRix.Controls.Web.CalendarIcon.gif");
            }
        }

        private string GetJsUrl()
        {
            return Page.ClientScript.GetWebResourceUrl(GetType(), "DalvaRix.Controls.Web.CalendarIcon.js");
        }

        private Control BoundControl
        {
            get
            {
                // A null here makes RenderContents fall back to the raw ControlToBind string.
                if (_ControlToBind == null)
                {
                    return null;
                }
                // Searches again when nothing is cached or when ControlToBind was changed after
                // the last lookup. Parent.FindControl searches the parent's naming container, so
                // the target must share it. A miss stores null, and the next call searches again.
                if (_BoundControl == null || _BoundControl.ID != _ControlToBind)
                {
                    _BoundControl = Parent.FindControl(ControlToBind);
                }
                return _BoundControl;
            }
        }

        #endregion
    }
}
