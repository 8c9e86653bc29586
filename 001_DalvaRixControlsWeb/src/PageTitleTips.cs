/*
 * Adds an embedded stylesheet and script to the page header during OnLoad and renders no markup of
 * its own; any tip behaviour comes from that script. Page.Header must exist, which requires a head
 * element with runat=server. Two instances on one page add the link and the script twice.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace DalvaRix.Controls.Web
{
	[ToolboxData("<{0}:PageTitleTips runat=server></{0}:PageTitleTips>")]
	[ System.ComponentModel.Designer(typeof(PageTitleTipsDesigner))]
	public class PageTitleTips : System.Web.UI.Control
	{
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			string cssUrl = Page.ClientScript.GetWebResourceUrl(GetType(), "DalvaRix.Controls.Web.PageTitleTips.css");
			HtmlLink css = new HtmlLink();
			css.Href = cssUrl;
			css.Attributes.Add("rel", "stylesheet");
			css.Attributes.Add("type", "text/css");
			Page.Header.Controls.Add(css);

			string jsUrl = Page.ClientScript.GetWebResourceUrl(GetType(), "DalvaRix.Controls.Web.PageTitleTips.js");
			Page.Header.Controls.Add(new LiteralControl(
				"<script type=\"text/javascript\" src=\"" + jsUrl +
				"\" charset=\"gb2312\"></script>"));
		}
	}
}
