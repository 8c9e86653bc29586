/*
 * Gives the design surface a fixed placeholder instead of the control's real output: a grey dotted
 * box, 160 by 30 pixels, showing the control's ID. AllowResize returns false, so the placeholder
 * keeps that size in the designer.
 */
using System.Text;
using System.Web.UI;
using System.ComponentModel;
using System.Web.UI.Design;

namespace DalvaRix.Controls.Web
{
    /// <summary>
    /// 用于设计的一个类，提供简单的渲染效果的处理函数
    /// </summary>
    public class ControlsDesigner : ControlDesigner
    {
        public override string GetDesignTimeHtml()
        {
            Control ctrl = (Control)Component;
            StringBuilder buffer = new StringBuilder();
            buffer.AppendFormat("<span style=\"display:block; text-align:center; font-size:14px; font-family: Arial; background-color: #eeeeee; padding:2px; border: #cccccc dotted 2px; width:160px; height:30px;line-height:30px;\">{0}</span>", ctrl.ID);

            return buffer.ToString();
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
