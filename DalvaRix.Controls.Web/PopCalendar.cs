/*
 * Renders a date input made of a TextBox and a HiddenField, next to an icon that opens a
 * client-side calendar. CreateChildControls fills both boxes from the value stored by the Text
 * setter or SetTextBox. Reading Text or GetText returns the hidden field when ReadOnly is true and
 * the text box otherwise. Each setting keeps a field default plus a ViewState copy keyed by
 * UniqueID and the property name, and the getters prefer the ViewState copy. The calendar script
 * is registered as an embedded resource at PreRender.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace DalvaRix.Controls.Web
{
    /// <summary>
    /// 输入框同时支持弹出式日期选择
    /// </summary>
    [ToolboxData("<{0}:PopCalendar runat=server></{0}:PopCalendar>"),
    Designer(typeof(PopCalendarDesigner)),
    DefaultProperty("Text")]
    public class PopCalendar : WebControl, INamingContainer
    {
        #region 私有字段
        /// <summary>
        /// These defaults are returned until the matching ViewState entry exists; each setter
        /// updates both the field and ViewState.
        /// </summary>
        private int _TextBoxWidth = 100;
        private string _FormatDateTime = "yyyy-mm-dd";
        private bool _ReadOnly = true;
        private string _CalendarImageUrl = string.Empty;

        /// <summary>
        /// Both children are built in CreateChildControls; the Controls override makes sure that
        /// has happened before they are used.
        /// </summary>
        private TextBox textBox;
        private HiddenField hiddenField;
        #endregion

        #region 覆写方法
        /// <summary>
        /// 覆写Controls方法
        /// </summary>
        public override ControlCollection Controls
        {
            get
            {
                EnsureChildControls();
                return base.Controls;
            }
        }
        #endregion

        #region Render方法描述
        /// <summary>
        /// Render方法描述
        /// </summary>
        /// <param name="writer"></param>
        protected override void Render(HtmlTextWriter writer)
        {
            if(this.ReadOnly)
            {
                // A read-only TextBox does not take its posted value. The chosen date therefore
                // travels in the hidden field and is copied back into the visible box here, before
                // the box is written out.
                this.textBox.Text = this.hiddenField.Value;
            }

            writer.WriteLine("<!-- PopCalendar Start -->");
            writer.WriteLine("<!-- Copyright 2008-2010 DalvaRix (www.dalvarix.example) -->");
            writer.WriteLine("<div id=\"" + this.ClientID + "\">");
            writer.WriteLine("<div id=\""+ this.ClientID +"_TextBox\" style=\"float:left;\">");

            this.textBox.RenderControl(writer);
            this.hiddenField.RenderControl(writer);

            writer.WriteLine("</div>");
            writer.WriteLine("<div id=\""+ this.ClientID +"_Icon\" style=\"float:left;\">");
            // The icon's click passes the visible box, the hidden field and FormatDateTime to
            // popUpCalendar. ClientIDs are used so the element lookups work inside naming
            // containers.
            writer.WriteLine("<img id=\""+ this.ClientID +"_CImage1\" style=\"cursor:pointer;\" onclick=\"popUpCalendar(this,document.getElementById('" + this.textBox.ClientID + "'),document.getElementById('" + this.hiddenField.ClientID + "'),'" + this.FormatDateTime + "')\" src=\"" + this.MyCalendarImageUrl + "\" />");
            writer.WriteLine("</div>");
            writer.WriteLine("</div>");
            writer.WriteLine("<!-- PopCalendar End -->");
        }
        
        /// <summary>
        /// 重写PreRender方法
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Registration by type and resource name adds the script to the page once, however
            // many calendars the page holds.
            this.Page.ClientScript.RegisterClientScriptResource(this.GetType(),"DalvaRix.Controls.Web.PopCalendar.js");
        }
        
        /// <summary>
        /// 重写创建子控件方法
        /// </summary>
        protected override void CreateChildControls()
        {
            this.textBox = new TextBox();
            this.textBox.ID = "CalendarText";
            // ReadOnly is read when the box is created, so a later change to ReadOnly in the same
            // request does not reach the TextBox.
            this.textBox.ReadOnly = this.ReadOnly;

            // The Text setter and SetTextBox only write ViewState; this is the one place where
            // that value is copied into the boxes.
            if(this.ViewState[this.UniqueID+"Text"] != null)
            {
                this.textBox.Text = this.ViewState[this.UniqueID+"Text"].ToString();
            }

            // The width is applied in pixels; for example, the default 100 gives a 100px box.
            this.textBox.Width = System.Web.UI.WebControls.Unit.Pixel(this.TextBoxWidth);
            this.Controls.Add(this.textBox);

            this.hiddenField = new HiddenField();
            this.hiddenField.ID = "hiddenField";

            if(this.ViewState[this.UniqueID + "Text"] != null)
            {
                this.hiddenField.Value = this.ViewState[this.UniqueID + "Text"].ToString();
            }

            this.Controls.Add(this.hiddenField);
        }
        #endregion            
                
        #region 属性定义
        /// <summary>
        /// 是否为只读，默认为ture
        /// </summary>
        [
            Bindable(true),
            DefaultValue(true),
            Category("PopCalendar"),
            Localizable(true),
            Description("获取或设置是否只可以选择输入，默认为true")
        ]
        public bool ReadOnly
        {
            get
            {
                if(this.ViewState[this.UniqueID+"ReadOnly"] == null)
                {
                    return this._ReadOnly;
                }
                else
                {
                    // The value is stored boxed and read back through ToString and bool.Parse, so
                    // it round-trips as True or False.
                    return bool.Parse(this.ViewState[this.UniqueID+"ReadOnly"].ToString());
                }
            }
            set
            {
                this._ReadOnly = value;
                this.ViewState[this.UniqueID + "ReadOnly"] = value;
            }
        }

        /// <summary>
        /// 输入框宽度
        /// </summary>
        [
            Bindable(true),
            DefaultValue("100"),
            Category("PopCalendar"),
            Localizable(true),
            Description("获取或设置输入框的宽度，默认为100px")
        ]
        public int TextBoxWidth
        {
            get
            {
                if(this.ViewState[this.UniqueID + "TextBoxWidth"] == null)
                {
                    return this._TextBoxWidth;
                }
                else
                {
                    // The integer is read back through ToString and int.Parse.
                    return int.Parse(this.ViewState[this.UniqueID + "TextBoxWidth"].ToString());
                }
            }
            set
            {
                this._TextBoxWidth = value;
                this.ViewState[this.UniqueID + "TextBoxWidth"] = value;
            }
        }

        /// <summary>
        /// 应用图片位置
        /// </summary>
        [
            Bindable(true),
            DefaultValue(""),
            Category("PopCalendar"),
            Localizable(true),
            Description("获取或设置按钮图片，默认为自带资源文件")
        ]
        public string CalendarImageUrl
        {
            get
            {
                if (this.ViewState[this.UniqueID + "CalendarImageUrl"] == null)
                {
                    return this._CalendarImageUrl;
                }
                else
                {
                    return this.ViewState[this.UniqueID + "CalendarImageUrl"].ToString();
                }
            }
            set
            {
                this._CalendarImageUrl = value;
                this.ViewState[this.UniqueID + "CalendarImageUrl"] = value;
            }
        }

        /// <summary>
        /// 日期格式化
        /// </summary>
        [
            Bindable(true),
            DefaultValue(""),
            Category("PopCalendar"),
            Localizable(true),
            Description("获取或设置时间显示格式，默认为：yyyy-mm-dd")
        ]
        public string FormatDateTime
        {
            get
            {
                if (this.ViewState[this.UniqueID + "FormatDateTime"] == null)
                {
                    return this._FormatDateTime;
                }
                else
                {
                    return this.ViewState[this.UniqueID + "FormatDateTime"].ToString();
                }
            }
            set
            {
                this._FormatDateTime = value;
                this.ViewState[this.UniqueID + "FormatDateTime"] = value;
            }
        }

        /// <summary>
        /// 获取控件的值
        /// </summary>
        [
            Bindable(true),
            Localizable(true),
            Category("PopCalendar"),
            Description("获取或设置控件的值")
        ]
        public string Text
        {
            // Reading Text creates the child controls first, so it also works before they exist.
            get
            {
                this.EnsureChildControls();
                if (this.ReadOnly)
                {
                    return hiddenField.Value;
                }
                else
                {
                    return this.textBox.Text;
                }
            }
            set
            {
                // The setter writes only ViewState; the boxes pick the value up when
                // CreateChildControls builds them.
                this.ViewState[this.UniqueID + "Text"] = value;
            }
        }

        #endregion
    
        #region 方法
        /// <summary>
        /// 获取文本值
        /// </summary>
        /// <returns></returns>
        public string GetText()
        {
            // Returns the same result as the Text getter.
            this.EnsureChildControls();
            if(this.ReadOnly)
            {
                return this.hiddenField.Value;
            }
            else
            {
                return this.textBox.Text;
            }
        }
            
        /// <summary>
        /// 设置文本框内容
        /// </summary>
        /// <param name="value"></param>
        public void SetTextBox(string value)
        {
            // Has the same effect as assigning Text.
            this.ViewState[this.UniqueID + "Text"] = value;
        }
            
        /// <summary>
        /// 获取日期
        /// </summary>
        /// <returns></returns>
        public DateTime GetDateTime()
        {
            try
            {
                // Convert.ToDateTime parses with the current culture. Any text it cannot parse,
                // including an empty box, lands in the catch.
                return Convert.ToDateTime(this.GetText());
            }
            catch
            {
                // DateTime.MinValue is the result for any text that does not parse.
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// 应用日期图标
        /// </summary>
        private string MyCalendarImageUrl
        {
            get
            {
                // A blank or whitespace-only CalendarImageUrl falls back to the icon embedded in
                // this assembly.
                if(this.CalendarImageUrl.Trim()==string.Empty)
                {
                    return this.Page.ClientScript.GetWebResourceUrl(this.GetType(),"DalvaRix.Controls.Web.PopCalendar.gif");
                }
                else
                {
                    return this.CalendarImageUrl;
                }
            }
        }
        #endregion
    }
}
