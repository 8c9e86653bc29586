/*
 * Design-time view that shows the control as a dotted grey box 144 pixels wide, with its height
 * taken from the control's Height and its ID centred inside; resizing in the designer is disabled.
 */
using System.ComponentModel;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DalvaRix.Controls.Web
{
	/// <summary>
	/// PopCalendarDesigner 的摘要说明。
	/// </summary>
	public class PopCalendarDesigner : System.Web.UI.Design.ControlDesigner
	{
		public PopCalendarDesigner()
		{
		}

		public override string GetDesignTimeHtml()
		{
			WebControl ctrl = (WebControl)this.Component;
			StringBuilder sb = new StringBuilder();
			// An unset Height formats as an empty string, which leaves the CSS height value blank.
			sb.AppendFormat("<span style=\"display:block; align:center; valign:middle; font-size:small; font-family: Arial; background-color: #eeeeee; padding:2px; border: #cccccc dotted 2px; width:144px; height:{0};\"><center>{1}</center></span>", ctrl.Height, ctrl.ID);
			return sb.ToString();
		}

		public override bool AllowResize
		{
			get
			{
				return false;
			}
		}
	}
}
