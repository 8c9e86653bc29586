/*
 * Attaches a mouse-following tooltip to a sibling control named by ControlToBind. In OnPreRender
 * it adds an embedded stylesheet and script to the page header. If the bound control exposes
 * IAttributeAccessor, it then sets onmouseover, onmousemove and onmouseout handlers that call
 * functions from that script, plus a title attribute holding TipsText. The control itself renders
 * nothing beyond the default WebControl tag.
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
	[DefaultProperty("Text"), ToolboxData("<{0}:ControlTitleTips runat=server></{0}:ControlTitleTips>")]
	[ System.ComponentModel.Designer(typeof(WebControlsDesigner))]
	public class ControlTitleTips : System.Web.UI.WebControls.WebControl
	{
		public string IconID = Guid.NewGuid().ToString();

		#region Private Variablies
        private string _ControlToBind;
		private Control _BoundControl;
		#endregion



		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			string cssUrl = Page.ClientScript.GetWebResourceUrl(GetType(), "DalvaRix.Controls.Web.ControlTitleTips.css");
			HtmlLink css = new HtmlLink();
			css.Href = cssUrl;
			css.Attributes.Add("rel", "stylesheet");
			css.Attributes.Add("type", "text/css");
			Page.Header.Controls.Add(css);

			Page.Header.Controls.Add(new LiteralControl(
				"<script type=\"text/javascript\" src=\"" + GetJsUrl() +
						"\" charset=\"gb2312\"></script>"));

			// A WebControl or an HTML server control; nothing is bound when ControlToBind is unset
			// or names no sibling.
			IAttributeAccessor bound = BoundControl as IAttributeAccessor;
			if (bound != null)
			{
				// The attributes are set during PreRender so they are present when the bound
				// control renders later. ClientID is used because the client script finds the
				// element by its id.
				bound.SetAttribute("onmouseover", "plts(document.getElementById('" + BoundControl.ClientID + "'),event)");
				bound.SetAttribute("onmousemove", "moveToMouseLoc(event)");
				bound.SetAttribute("onmouseout", "clearLoc(document.getElementById('" + BoundControl.ClientID + "'))");
				// The title carries the tip text, so when TipsText is unset the bound control
				// shows the default prompt.
				bound.SetAttribute("title", TipsText);
			}
		}

		#region Properties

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

		[Description("要显示的提示信息")]
		public string TipsText
		{
			get
			{
                // A null or empty ViewState entry falls back to a fixed default prompt, so this
                // getter never returns null or an empty string.
                return (ViewState["TipsText"] != null && (ViewState["TipsText"].ToString() != string.Empty)) ? ViewState["TipsText"].ToString() : "请设置提示信息！";
			}
			set
			{
				ViewState["TipsText"] = value;
			}
		}
		#endregion

		#region Methods
		private string GetJsUrl()
		{
            return Page.ClientScript.GetWebResourceUrl(GetType(), "DalvaRix.Controls.Web.ControlTitleTips.js");
        }

		private Control BoundControl
		{
			get
			{
                if (_ControlToBind == null)
				{
					return null;
				}
				// Same lookup cache as in CalendarIcon: it is refreshed when empty or when
				// ControlToBind names a different ID.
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
