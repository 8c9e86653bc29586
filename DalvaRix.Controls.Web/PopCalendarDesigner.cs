/*
 * Design-time placeholder: a dotted grey box 144 pixels wide, using the control's own Height and
 * showing its ID centred, with resizing turned off.
 */
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using System.Text;

namespace DalvaRix.Controls.Web
{
    /// <summary>
    /// 日期日历方法icon设计器模式
    /// </summary>
    public class PopCalendarDesigner : ControlDesigner
    {
        public override string GetDesignTimeHtml()
        {
            WebControl oControl = (WebControl)Component;
            StringBuilder oBuilder = new StringBuilder();

            // When Height is unset, the Unit formats as an empty string and the height style is
            // left blank.
            oBuilder.AppendFormat("<span style=\"display:block; align:center; valign:middle; font-size:small; font-family: Arial; background-color: #eeeeee; padding:2px; border: #cccccc dotted 2px; width:144px; height:{0};\"><center>{1}</center></span>",
                                    oControl.Height,
                                    oControl.ID);

            return oBuilder.ToString();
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
