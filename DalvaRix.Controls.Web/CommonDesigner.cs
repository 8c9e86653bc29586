/*
 * Supplies design-time markup: a fixed 150 by 30 pixel dotted grey box with the control's ID
 * centred, and resizing turned off.
 */
using System.Text;
using System.ComponentModel.Design;
using System.Web.UI.WebControls;
using System.Web.UI.Design;

namespace DalvaRix.Controls.Web
{
    class CommonDesigner : ControlDesigner
    {
        public override string GetDesignTimeHtml()
        {
            // The cast requires the designed component to be a WebControl.
            var oControl = (WebControl)Component;
            var oBuilder = new StringBuilder();
            oBuilder.AppendFormat("<span style=\"display:block; align:center; valign:middle; font-size:small; font-family: Arial; background-color: #eeeeee; padding:2px; border: #cccccc dotted 2px; width:{0}; height:{1};\"><center>{2}</center></span>",
                                    Unit.Pixel(150),
                                    Unit.Pixel(30),
                                    oControl.ID);
            return oBuilder.ToString();
        }
        public override bool AllowResize
        {
            get
            {
                // Returning false stops the designer from resizing the placeholder, which keeps
                // its fixed size.
                return false;
            }
        }
    }
}
