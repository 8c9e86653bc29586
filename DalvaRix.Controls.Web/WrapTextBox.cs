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
        /// <summary>
        /// True while the base text box renders or reads post data, so the box shows and compares
        /// the raw input.
        /// </summary>
        private bool _RawText;

        public override string Text
        {
            get
            {
                // Formatting happens on every read from outside the box, so the raw input is only
                // available through base.Text.
                return _RawText ? base.Text : format(base.Text);
            }
            set
            {
                base.Text = value;
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            _RawText = true;
            base.Render(writer);
            _RawText = false;
        }

        protected override bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
        {
            _RawText = true;
            bool changed = base.LoadPostData(postDataKey, postCollection);
            _RawText = false;
            return changed;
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
        [DefaultValue(false)]
        public bool IsWrap
        {
            get { return _IsWrap; }
            set { _IsWrap = value; }
        }

    }
}
