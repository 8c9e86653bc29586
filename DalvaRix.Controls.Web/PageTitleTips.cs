/*
 * When the control loads, it adds two embedded resources to the page head: a stylesheet link and a
 * script tag, each pointing at a web resource URL built from this type. The control itself writes
 * no markup, and the page needs a server-side head for Page.Header to be available.
 */
using System;
using System.Web.UI;
using System.ComponentModel;

namespace DalvaRix.Controls.Web
{
    [Designer(typeof(PageTitleTipsDesigner))]
    [ToolboxData("<{0}:PageTitleTips runat=server></{0}:PageTitleTips>")]
    public class PageTitleTips : Control
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            string cssPath = Page.ClientScript.GetWebResourceUrl(this.GetType(), "DalvaRix.Controls.Web.PageTitleTips.css");
            System.Web.UI.HtmlControls.HtmlLink css = new System.Web.UI.HtmlControls.HtmlLink();
            css.Href = cssPath;
            css.Attributes.Add("rel", "stylesheet");
            css.Attributes.Add("type", "text/css");
            Page.Header.Controls.Add(css);

            string jsPath = Page.ClientScript.GetWebResourceUrl(this.GetType(), "DalvaRix.Controls.Web.PageTitleTips.js");
            // The tag declares the script as gb2312, so the browser decodes the embedded file with
            // that charset.
            Page.Header.Controls.Add(new LiteralControl("<script type=\"text/javascript\" src=\"" + jsPath + "\" charset=\"gb2312\"></script>"));
        }
    }
}
