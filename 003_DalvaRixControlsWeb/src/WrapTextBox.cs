using System;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Web.UI;

namespace DalvaRix.Controls.Web
{
    [ToolboxData("<{0}:WrapTextBox runat=server></{0}:WrapTextBox>")]
    [DefaultProperty("Text")]
    public class WrapTextBox : TextBox  //继承原文本框
    {
        public override string Text
        {
            get
            {
                // Formatting happens on every read, so the raw input is only available through
                // base.Text.
                return format(base.Text);
            }
            set
            {
                base.Text = value;
            }
        }

        private string format(string msg)
        {
            if (IsWrap)
            {
                // Order matters. All spaces go first, then each '\n' becomes a space, then each
                // '\r' becomes "<br />". So "a b\r\nc" gives "ab<br /> c". A lone '\n' gives no
                // break.
                msg = msg.Replace(" ", "").Replace(Convert.ToString('\n'), " ").Replace(Convert.ToString('\r'), "<br />");
            }

            return msg;
        }

        private bool _IsWrap;
        /// <summary>
        /// 设置是否支持换行功能，默认为否,换行后的字符串去除了所有的空格
        /// </summary>
        [Category("外观")]
        [Description("是否启用生成换行符")]
        [Bindable(true)]
        [DefaultValue("false")]
        public bool IsWrap
        {
            get { return _IsWrap; }
            set { _IsWrap = value; }
        }

    }
}
