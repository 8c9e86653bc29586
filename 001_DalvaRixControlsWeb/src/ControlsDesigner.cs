/*
 * Supplies the design-time view of a control: instead of its real output, the designer shows a
 * fixed-size dotted box holding the control's ID, and resizing is turned off.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.ComponentModel;
using System.Web.UI.Design;
using System.Text;
using DalvaRix.Common;
using System.Drawing.Design;


namespace DalvaRix.Controls.Web
{
    /// <summary>
    /// 模仿 Center 做扩展，继承 ControlDesigner 主要用于扩展设计时的HTML功能
    /// </summary>
    public class ControlsDesigner : ControlDesigner
    {
        /// <summary>
        /// 输入设计时HTML
        /// </summary>
        /// <returns></returns>
        public override string GetDesignTimeHtml()
        {
            // Component is the control being designed; only its ID is used, so the box looks the
            // same whatever its other properties are.
            Control control = (Control)this.Component;

            StringBuilder sb = new StringBuilder();
            //调整自定义DIV样式，具体需要扩展成什么效果可以自己设定
            sb.AppendFormat("<span style=\"display:block; text-align:center; font-size:14px; font-family: Arial; background-color: #eeeeee; padding:2px; border: #cccccc dotted 2px; width:160px; height:30px;line-height:30px;\">{0}</span>", control.ID);

            return sb.ToString();
        }

        /// <summary>
        /// 是否允许改变大小
        /// </summary>
        public override bool AllowResize
        {
            // Returning false keeps the designer from offering resize handles, which matches the
            // box's fixed width and height.
            get
            {
                return false;
            }
        }
    }
}
