/*
 * Text box whose Text property, when IsWrap is on, returns the input turned into HTML, with spaces
 * as &nbsp; and carriage returns as <br />. While the base box renders or loads post data,
 * _RawText makes Text return the stored input unchanged.
 */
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
        DefaultValue(false),
        Bindable(true)
        ]
        public bool IsWrap
        {
            set { _IsWrap = value; }
            get { return _IsWrap; }
        }

        /// <summary>
        /// True while the base text box renders or reads post data, so the box shows and compares
        /// the raw input.
        /// </summary>
        private bool _RawText = false;

        public override string Text
        {
            get
            {
                // format runs on every read, so the stored value itself is never altered.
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
            // The order of the replacements matters. Example: "a b\r\nc" becomes "a&nbsp;b\r\nc",
            // then "a&nbsp;b\r c", then "a&nbsp;b<br /> c"; the space left by the newline appears
            // after the &nbsp; step, so it stays a plain space.
            if (_IsWrap)
                msg = msg.Replace(" ", "&nbsp;").Replace(Convert.ToString('\n'), " ").Replace(Convert.ToString('\r'), "<br />");
            return msg;
        }
    }
}
