/*
 * Gives controls that use it a fixed design-time placeholder instead of their real output: a gray
 * dotted box sized to the control's Width and Height, with its ID centered inside. Resizing on the
 * design surface is turned off.
 */
using System.Text;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;

namespace DalvaRix.Controls.Web
{
    /// <summary>
    /// Web控件的设计时外观
    /// </summary>
    public class WebControlsDesigner : System.Web.UI.Design.ControlDesigner
    {
        /// <summary>
        /// 外观
        /// </summary>
        public override string GetDesignTimeHtml()
        {
            //取得相应的服务器控件
            System.Web.UI.WebControls.WebControl control = (System.Web.UI.WebControls.WebControl)Component;
            System.Text.StringBuilder sBuilder = new System.Text.StringBuilder();
            //显示控件
            //设置一个框架
            sBuilder.AppendFormat("<span style=\"display:block; align:center; valign:middle; font-size:small; font-family: Arial; background-color: #eeeeee; padding:2px; border: #cccccc dotted 2px; width:{0}; height:{1};\"><center>{2}</center></span>", control.Width, control.Height, control.ID);
            return sBuilder.ToString();
        }
        /// <summary>
        /// 是否可以改变大小
        /// </summary>
        public override bool AllowResize
        {
            get { return false; }
        }
    }

}
