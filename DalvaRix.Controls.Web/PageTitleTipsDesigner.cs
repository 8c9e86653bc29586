/*
 * Supplies the design-surface view for a component: a fixed grey box with a dotted border and a
 * fixed label, which cannot be resized.
 */
using System.Web.UI;
using System.Web.UI.Design;
using System.Text;

namespace DalvaRix.Controls.Web
{
    public class PageTitleTipsDesigner : ControlsDesigner
    {
        /// <summary>
        /// Always shows the same fixed label, whatever the properties of the component.
        /// </summary>
        public override string GetDesignTimeHtml()
        {
            StringBuilder oBuilder = new StringBuilder(); //生成呈现的HTML代码
            // AppendFormat gets no arguments here, so any brace added to this markup would throw a
            // FormatException.
            oBuilder.AppendFormat("<span style=\"display:block; text-align:center; font-size:14px; font-family: Arial; background-color: #eeeeee; padding:2px; border: #cccccc dotted 2px; width:160px; height:30px;line-height:30px;\">PageTitleTips-JavaCript</span>");
            return oBuilder.ToString();
        }
        public override bool AllowResize  //组件不能大小
        {
            get
            {
                return false;
            }
        }
  
    }
}
