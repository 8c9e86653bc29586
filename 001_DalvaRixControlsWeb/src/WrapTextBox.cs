using System;
using System.Web;
using System.Web.Caching;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.ComponentModel;

namespace DalvaRix.Controls.Web
{
    /// <summary>
    /// 继承textbox控件
    /// </summary>
    [
    DefaultProperty("Text"),
    ToolboxData("<{0}:WrapTextBox runat=server></{0}:WrapTextBox>")
    ]
    public class WrapTextBox : TextBox
    {
        private bool _IsWrap = false;

        [
        Description("是否启用生成换行符"),
        Category("外观"),
        DefaultValue("false"),
        Bindable(true)
        ]
        public bool IsWrap
        {
            set { _IsWrap = value; }
            get { return _IsWrap; }
        }

        public override string Text
        {
            get
            {
                return format(base.Text);
            }
            set
            {
                base.Text = value;
            }
        }

        private string format(string msg)
        {
            if (_IsWrap)
                msg = msg.Replace(" ", "&nbsp;").Replace(Convert.ToString('\n'), " ").Replace(Convert.ToString('\r'), "<br />");
            return msg;
        }
    }
}
