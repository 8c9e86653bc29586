/*
 * Renders a date-picker web control made of a text box, a hidden field and a clickable image whose
 * onclick calls the client function popUpCalendar with both fields and the date format. The script
 * holding that function is registered from an embedded resource in OnPreRender.
 * CreateChildControls builds the two fields and seeds them from the value saved under the Text key
 * in ViewState. In read-only mode the hidden field is the source of the value: Text and GetText
 * read it, and Render copies it into the visible box. The two designer classes supply fixed
 * design-time HTML and block resizing.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.ComponentModel;

namespace DalvaRix.Controls.Web
{
    /// <summary>
    /// 控件名称：PopCalendar
    /// 控件简述：Javascript日期控件
    /// </summary>
    [ToolboxData("<{0}:PopCalendar runat=server></{0}:PopCalendar>")]
    [DefaultProperty("Text")]
    [Designer(typeof(PopCalendarDesigner))]
    public class PopCalendar : WebControl, INamingContainer
    {
        #region 默认私有属性

        /// <summary>
        /// Fallback width in pixels, used while ViewState has no TextBoxWidth entry.
        /// </summary>
        private int _TextBoxWidth = 100;
        /// <summary>
        /// Passed unchanged as the last argument to the client popUpCalendar call, not to .NET date
        /// formatting.
        /// </summary>
        private string _FormatDateTime = "yyyy-mm-dd";
        private bool _ReadOnly = true;
        /// <summary>
        /// Empty means the embedded PopCalendar.gif is used as the button image (see
        /// MyCalendarImageUrl).
        /// </summary>
        private string _CalendarImageUrl = String.Empty;

        #endregion

        #region 子控件

        /// <summary>
        /// 文本框
        /// </summary>
        private TextBox textBox;

        /// <summary>
        /// 隐藏域，只读格式下将格式化时间存放
        /// </summary>
        private HiddenField hiddenField;

        public override ControlCollection Controls
        {
            get
            {
                // Building the children first means any access to the collection finds textBox and
                // hiddenField already added.
                EnsureChildControls();
                return base.Controls;
            }
        }

        #endregion

        protected override void Render(HtmlTextWriter writer)
        {
            #region 给只读时间赋值

            // In read-only mode the hidden field holds the value that Text and GetText return, so
            // the visible box is overwritten with it before output and both show the same value.
            if (ReadOnly)
            {
                textBox.Text = hiddenField.Value;
            }

            #endregion

            #region 输出内容

            writer.WriteLine("<!-- PopCalendar Start -->");
            writer.WriteLine("<!-- Copyright 2008-2010 DalvaRix (www.sample-vendor.example) -->");
            // The outer div takes the control's ClientID, and the inner divs and image derive
            // their ids from it, so several calendars on a page get distinct ids.
            writer.WriteLine("<div id=\"" + this.ClientID + "\">");

            writer.WriteLine("<div id=\"" + this.ClientID + "_TextBox\" style=\"float:left;\">");
            textBox.RenderControl(writer);
            hiddenField.RenderControl(writer);
            writer.WriteLine("</div>");

            writer.WriteLine("<div id=\"" + this.ClientID + "_Icon\" style=\"float:left;\">");
            // Passes the image, the text box, the hidden field and the format string to
            // popUpCalendar; ClientID is used because the children sit inside this naming
            // container.
            writer.WriteLine("<img id=\"" + this.ClientID + "_CImage1\" style=\"cursor:pointer;\" onclick=\"popUpCalendar(this,document.getElementById('" + textBox.ClientID + "'),document.getElementById('" + hiddenField.ClientID + "'),'" + FormatDateTime + "')\" src=\"" + MyCalendarImageUrl + "\" />");
            writer.WriteLine("</div>");

            writer.WriteLine("</div>");
            writer.WriteLine("<!-- PopCalendar End -->");

            #endregion
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            #region 注册客户端脚本
            // Registered in PreRender so the script reference is emitted before the image that
            // calls popUpCalendar is rendered.
            Page.ClientScript.RegisterClientScriptResource(this.GetType(), "DalvaRix.Controls.Web.PopCalendar.js");
            #endregion
        }

        /// <summary>
        /// ReadOnly and TextBoxWidth are read here, when the children are built, so their values at
        /// that moment are what the text box gets.
        /// </summary>
        protected override void CreateChildControls()
        {
            #region 实例化文本框
            textBox = new TextBox();
            textBox.ID = "CalendarText";
            textBox.ReadOnly = ReadOnly;

            // Both children are seeded from the same ViewState entry that the Text setter and
            // SetTextBox write, so a value set before the children exist appears in both.
            if (ViewState[this.UniqueID + "Text"] != null)
            {
                textBox.Text = ViewState[this.UniqueID + "Text"].ToString();
            }


            // For example the default 100 gives Unit.Pixel(100), a 100px wide box.
            textBox.Width = Unit.Pixel(TextBoxWidth);
            Controls.Add(textBox);
            #endregion

            #region 实例化隐藏域
            hiddenField = new HiddenField();
            hiddenField.ID = "hiddenField";
            if (ViewState[this.UniqueID + "Text"] != null)
            {
                hiddenField.Value = ViewState[this.UniqueID + "Text"].ToString();
            }
            Controls.Add(hiddenField);
            #endregion
        }

        #region 属性设置

        /// <summary>
        /// Each property getter prefers the ViewState entry keyed by UniqueID plus the property
        /// name and falls back to the backing field; setters write both.
        /// </summary>
        [Bindable(true)]
        [Category("PopCalendar")]
        [DefaultValue(true)]
        [Description("获取或设置是否只可以选择输入，默认为true")]
        [Localizable(true)]
        public bool ReadOnly
        {
            get
            {
                if (ViewState[this.UniqueID + "ReadOnly"] == null)
                {
                    return _ReadOnly;
                }
                else
                {
                    // The value is stored as a bool, so its string form parses back with
                    // bool.Parse.
                    return bool.Parse(ViewState[this.UniqueID + "ReadOnly"].ToString());
                }
            }
            set
            {
                this._ReadOnly = value;
                ViewState[this.UniqueID + "ReadOnly"] = value;
            }
        }

        [Bindable(true)]
        [Category("PopCalendar")]
        [DefaultValue("100")]
        [Description("获取或设置输入框的宽度，默认为100px")]
        [Localizable(true)]
        public int TextBoxWidth
        {
            get
            {
                if (ViewState[this.UniqueID + "TextBoxWidth"] == null)
                {
                    return _TextBoxWidth;
                }
                else
                {
                    // Stored as an int, so ToString and int.Parse round-trip it.
                    return int.Parse(ViewState[this.UniqueID + "TextBoxWidth"].ToString());
                }
            }
            set
            {
                this._TextBoxWidth = value;
                ViewState[this.UniqueID + "TextBoxWidth"] = value;
            }
        }

        [Bindable(true)]
        [Category("PopCalendar")]
        [DefaultValue("")]
        [Description("获取或设置按钮图片，默认为自带资源文件")]
        [Localizable(true)]
        public string CalendarImageUrl
        {
            get
            {
                if (ViewState[this.UniqueID + "CalendarImageUrl"] == null)
                {
                    return _CalendarImageUrl;
                }
                else
                {
                    return ViewState[this.UniqueID + "CalendarImageUrl"].ToString();
                }
            }
            set
            {
                this._CalendarImageUrl = value;
                ViewState[this.UniqueID + "CalendarImageUrl"] = value;
            }
        }

        [Bindable(true)]
        [Category("PopCalendar")]
        [DefaultValue("")]
        [Description("获取或设置时间显示格式，默认为：yyyy-mm-dd")]
        [Localizable(true)]
        public string FormatDateTime
        {
            set
            {
                this._FormatDateTime = value;
                ViewState[this.UniqueID + "FormatDateTime"] = value;
            }
            get
            {
                if (ViewState[this.UniqueID + "FormatDateTime"] == null)
                {
                    return _FormatDateTime;
                }
                else
                {
                    return ViewState[this.UniqueID + "FormatDateTime"].ToString();
                }
            }
        }

        /// <summary>
        /// The setter writes only ViewState; the stored value reaches the child controls through
        /// CreateChildControls when they are built.
        /// </summary>
        [Bindable(true)]
        [Category("PopCalendar")]
        [Description("获取或设置控件的值")]
        [Localizable(true)]
        public string Text
        {
            set
            {
                ViewState[this.UniqueID + "Text"] = value;
            }
            get
            {
                // Needed because hiddenField and textBox are null until CreateChildControls has
                // run.
                EnsureChildControls();
                if (ReadOnly)
                {
                    return hiddenField.Value;
                }
                else
                {
                    return textBox.Text;
                }
            }
        }

        /// <summary>
        /// 返回当前日期
        /// </summary>
        /// <returns>日期格式字符串</returns>
        public string GetText()
        {
            // Same logic as the Text getter: hidden field in read-only mode, text box otherwise.
            EnsureChildControls();
            if (ReadOnly)
            {
                return hiddenField.Value;
            }
            else
            {
                return textBox.Text;
            }
        }

        /// <summary>
        /// 设置输入框日期
        /// </summary>
        /// <param name="value">日期值</param>
        public void SetTextBox(string value)
        {
            // Writes the same ViewState key as the Text setter.
            ViewState[this.UniqueID + "Text"] = value;
        }

        /// <summary>
        /// 返回当前日期格式
        /// </summary>
        /// <returns>日期格式类型</returns>
        public DateTime GetDateTime()
        {
            try
            {
                // Parsing follows Convert.ToDateTime rules for the current culture.
                return Convert.ToDateTime(GetText());
            }
            catch
            {
                // Any parse failure, such as an empty or non-date string, yields DateTime.MinValue
                // instead of an exception, so callers compare against MinValue to detect no valid
                // date.
                return DateTime.MinValue;
            }
        }

        #endregion

        #region 辅助方法

        /// <summary>
        /// 获取当前日期图片路径
        /// </summary>
        /// <returns>引用路径</returns>
        private string MyCalendarImageUrl
        {
            get
            {
                // Trim makes a whitespace-only URL count as unset and fall back to the embedded
                // image.
                if (CalendarImageUrl.Trim() == String.Empty)
                {
                   // Resolves the URL of the gif embedded in this control's assembly.
                   return Page.ClientScript.GetWebResourceUrl(this.GetType(), "DalvaRix.Controls.Web.PopCalendar.gif");
                }
                else
                {
                    return CalendarImageUrl;
                }
            }
        }
        #endregion
    }

    #region 页面标题提示控件的控件设计器

    /// <summary>
    /// 页面标题提示控件的控件设计器
    /// </summary>
    public class PageTitleTipsDesigner : ControlsDesigner
    {
        #region 重构内容

        /// <summary>
        /// Returns a fixed labelled grey box regardless of the component's properties.
        /// </summary>
        public override string GetDesignTimeHtml()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            sb.AppendFormat("<span style=\"display:block; text-align:center; font-size:14px; font-family: Arial; background-color: #eeeeee; padding:2px; border: #cccccc dotted 2px; width:160px; height:30px;line-height:30px;\">PageTitleTips-JavaCript</span>");

            return sb.ToString();
        }

        /// <summary>
        /// 知否允许控件的大小可被调整
        /// </summary>
        public override bool AllowResize
        {
            // Returning false stops the designer from offering resize handles.
            get
            {
                return false;
            }
        }

        #endregion
    }
    #endregion

    #region 通用控件设计器

    /// <summary>
    /// 控件的设计期外观
    /// </summary>
    internal class CommonDesigner : System.Web.UI.Design.ControlDesigner
    {
        #region 重构内容

        public override string GetDesignTimeHtml()
        {
            // The cast requires the designed component to be a WebControl; any other component
            // type throws here.
            System.Web.UI.WebControls.WebControl ctrl = (System.Web.UI.WebControls.WebControl)this.Component;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            // Unit.Pixel renders as "150px" and "30px", and the control's ID is shown as the
            // label.
            sb.AppendFormat("<span style=\"display:block; align:center; valign:middle; font-size:small; font-family: Arial; background-color: #eeeeee; padding:2px; border: #cccccc dotted 2px; width:{0}; height:{1};\"><center>{2}</center></span>", Unit.Pixel(150), Unit.Pixel(30), ctrl.ID);

            return sb.ToString();
        }

        /// <summary>
        /// Returning false keeps the design-time box at its fixed 150 by 30 pixel size.
        /// </summary>
        public override bool AllowResize
        {
            get
            {
                return false;
            }
        }
        #endregion
    }
    #endregion
}
