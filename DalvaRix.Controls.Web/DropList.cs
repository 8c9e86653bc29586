/*
 * Renders a chain of linked client-side drop-down lists fed from a DataTable whose rows name their
 * parent, and passes everything to an embedded script library. Render writes three parts in order:
 * a hidden field for the selected texts, an inline script that creates a DropList object with one
 * select per name in SelectItems and one item per table row, and a helper function that joins the
 * selected texts into that field. On postback, LoadPostData reads each list's value under the same
 * ClientID-prefixed names and stores the values comma-joined in Text and the joined texts in
 * SText. It reports a change in Text so that TextChanged is raised. All settings live in ViewState
 * under keys that begin with the control's ID.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DalvaRix.Controls.Web
{
    /// <summary>
    /// 绑定无限级联动下拉列表框
    /// </summary>
    [DefaultProperty("Text"),
        ToolboxData("<{0}:DropList runat=server></{0}:DropList>")]
    public class DropList : WebControl, IPostBackDataHandler, INamingContainer
    {
        #region 私有字段
        /// <summary>
        /// Hidden field that receives the comma-joined display texts of the selected items; created
        /// in CreateChildControls and read back in LoadPostData.
        /// </summary>
        private HiddenField _SText;
        #endregion

        #region 覆写方法
        /// <summary>
        /// 覆写Controls方法
        /// </summary>
        public override ControlCollection Controls
        {
            // Going through EnsureChildControls means _SText exists before Render or LoadPostData
            // touches it.
            get
            {
                EnsureChildControls();
                return base.Controls;
            }
        }

        /// <summary>
        /// 重写渲染方法
        /// </summary>
        /// <param name="output"></param>
        protected override void Render(HtmlTextWriter output)
        {
            // The hidden field comes first so it already exists in the page when the inline script
            // below looks it up by ID.
            this._SText.RenderControl(output);
            RenderControls(output);
            RenderScript(output);
        }

        /// <summary>
        /// 重写PreRender方法
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Adds the library to the head, so the DropList constructor is loaded before the
            // inline script in the body calls it.
            RenderScript();
        }

        /// <summary>
        /// 重写创建子控件方法
        /// </summary>
        protected override void CreateChildControls()
        {
            // Clearing first keeps a second call from adding a duplicate SText child.
            this.Controls.Clear();
            this._SText = new HiddenField();
            // DropList is a naming container, so each one's field posts as its UniqueID + "$SText".
            this._SText.ID = "SText";
            this.Controls.Add(this._SText);
        }
        #endregion

        #region 绘制客户端脚本
        /// <summary>
        /// 绘制服务器端脚本
        /// </summary>
        private void RenderScript()
        {
            // The tag is added only when CheckContainFile.CheckContainJsFile reports the URL as
            // absent from the page.
            if(!CheckContainFile.CheckContainJsFile(this.JsUrl,this.Page))
            {
                this.Page.Header.Controls.Add(new LiteralControl("<script type=\"text/javascript\" src=\"" + this.JsUrl + "\" ></script>"));
            }
        }

        /// <summary>
        /// 绘制客户端控件
        /// </summary>
        /// <param name="output"></param>
        private void RenderControls(HtmlTextWriter output)
        {
            //要显示的下拉列表框
            string[] sArr = this.SelectItems.Split(new char[] { ',' });
            string sDropListName = string.Empty;

            //选中值
            string[] tArr = this.Text.Split(new char[] { ',' });
            string tValue = string.Empty;

            if(sArr.Length > 0)
            {
                for(int i=0; i<=sArr.Length-1; i++)
                {
                    // Each list name gets the ClientID prefix; for example, ClientID dl1 and
                    // SelectItems "prov,city" give dl1_prov and dl1_city. LoadPostData reads the
                    // posted values back under these same names.
                    sArr[i] = this.ClientID + "_" + sArr[i];
                }

                for(int i=0; i<=sArr.Length-1; i++)
                {
                    sDropListName += sArr[i] + ",";
                }

                sDropListName = sDropListName.Substring(0,sDropListName.Length-1);
            }

            output.Write("<script type=\"text/javascript\">\r\n");
            // The object is named ClientID + "_dl" so several DropLists on one page do not share a
            // variable. UseCookie becomes the JavaScript literal true or false.
            output.Write("var " + this.ClientID + "_dl = new DropList('" + this.ClientID + "_dl','" + JsEncode(this.TopParentValue) + "'," + this.UseCookie.ToString().ToLower() + ");\r\n");

            foreach(string sdl in sArr)
            {
                // Empty names, such as those produced by "a,,b" or a trailing comma, add no list.
                if(sdl != "")
                {
                    output.WriteLine(this.ClientID + "_dl.AddSelect(\"" + JsEncode(sdl) + "\",\"" + JsEncode(sdl) + "\",\"" + JsEncode(this.PleaseSelect) + "\");");
                }
            }

            if(tArr.Length > 0)
            {
                for(int i=0; i<=tArr.Length-1; i++)
                {
                    // Each selected value is prefixed with a comma: "3,17" becomes ",3,17". The
                    // row check below searches for "," plus the value plus ",".
                    tValue += "," + tArr[i];
                }
            }

            // A table must be assigned before rendering, because its Rows are read directly. Each
            // row yields one item carrying its text, parent and value columns.
            if(this.ListDataTable.Rows.Count > 0)
            {
                for(int i=0; i<=this.ListDataTable.Rows.Count-1; i++)
                {
                    // The value is matched whole, so value "1" does not match inside ",17,". Rows
                    // are marked selected when any selected value equals the row value.
                    if((tValue + ",").IndexOf("," + this.ListDataTable.Rows[i][this.ValueField].ToString() + ",") > -1)
                    {
                        // The extra 'true' argument marks the item as selected, so a posted or
                        // preset Text is shown again.
                        output.Write(this.ClientID + "_dl.AddSelectItem('" + JsEncode(this.ListDataTable.Rows[i][this.TextField].ToString()) + "','" + JsEncode(this.ListDataTable.Rows[i][this.ParentField].ToString()) + "','" + JsEncode(this.ListDataTable.Rows[i][this.ValueField].ToString()) + "','true');\r\n");
                    }
                    else
                    {
                        output.Write(this.ClientID + "_dl.AddSelectItem('" + JsEncode(this.ListDataTable.Rows[i][this.TextField].ToString()) + "','" + JsEncode(this.ListDataTable.Rows[i][this.ParentField].ToString()) + "','" + JsEncode(this.ListDataTable.Rows[i][this.ValueField].ToString()) + "');\r\n");
                    }
                }
            }

            // InitControl is called only after every list and item has been added.
            output.Write(this.ClientID + "_dl.InitControl();\r\n");
            output.Write("</script>\r\n");

            // This input posts a key equal to UniqueID. That key is what makes the framework route
            // the postback to LoadPostData.
            output.Write("<input type='hidden' name='" + this.UniqueID + "'>");
        }

        /// <summary>
        /// 转义为JavaScript字符串内容
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string JsEncode(string value)
        {
            // Escapes a value for use inside either a single- or double-quoted JavaScript string
            // in an inline script block. Null or empty input returns an empty string.
            if(string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            StringBuilder sb = new StringBuilder(value.Length);
            foreach(char c in value)
            {
                switch(c)
                {
                    // Backslash and both quote characters are escaped, so a value such as a'b
                    // becomes a\'b and cannot end the literal early.
                    case '\\': sb.Append("\\\\"); break;
                    case '\'': sb.Append("\\'"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\n': sb.Append("\\n"); break;
                    default:
                        if(c < 0x20 || c == '<' || c == '>' || c == '&' || c == '\u2028' || c == '\u2029')
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 绘制客户端脚本
        /// </summary>
        /// <param name="output"></param>
        private void RenderScript(HtmlTextWriter output)
        {
            output.WriteLine("<script type=\"text/javascript\">");
            // Emits a function named per ClientID that copies the selected option texts of every
            // list into the SText hidden field, joined by commas.
            output.WriteLine("function SetDropListText_" + this.ClientID + "(){");

            //要显示的下拉列表框
            string[] sArr = this.SelectItems.Split(new char[] { ',' });
            StringBuilder sb = new StringBuilder();

            if(sArr.Length > 0)
            {
                for(int i=0; i<=sArr.Length-1; i++)
                {
                    sArr[i] = this.ClientID + "_" + sArr[i];
                    sb.Append("document.getElementById(\""+ sArr[i] +"\").options[document.getElementById(\""+ sArr[i] +"\").selectedIndex].text");
                    // Each term is followed by the 5-character separator +","+ so the texts are
                    // joined by commas in the browser.
                    sb.Append("+\",\"+");
                }
            }

            string ss = sb.ToString();
            // Removes the last 5 characters, which are the trailing separator. For two lists,
            // A+","+B+","+ becomes A+","+B.
            ss = ss.Substring(0,ss.Length-5);

            output.WriteLine("document.getElementById(\"" + this._SText.ClientID + "\").value=" + ss + ";");
            output.WriteLine("}");
            output.WriteLine("</script>");
        }

        #endregion        

        #region 属性定义
        /// <summary>
        /// 列表数据表
        /// </summary>
        [
            Category("DropList"),
            Browsable(false),
            Description("数据列表")
        ]
        public DataTable ListDataTable
        {
            get
            {
                // The DataTable is kept in ViewState, so it is round-tripped with the page and
                // must be serializable.
                return (DataTable)this.ViewState[this.ID + "ListDataTable"];
            }
            set
            {
                this.ViewState[this.ID + "ListDataTable"] = value;
            }
        }

        /// <summary>
        /// 下拉列表框列表，用“,”分割
        /// </summary>
        [
            Browsable(true),
            Category("DropList"),
            Description("下拉列表框列表，用“,”分割")
        ]
        public string SelectItems
        {
            get
            {
                // This pattern repeats in every setting below: the key is ID plus the property
                // name, and an unset value reads as an empty string. Because the key includes ID,
                // values set before the ID changes are not found afterward.
                if(this.ViewState[this.ID + "SelectItems"]!=null)
                {
                    return this.ViewState[this.ID + "SelectItems"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                this.ViewState[this.ID + "SelectItems"] = value;
            }
        }

        /// <summary>
        /// 请选择显示的文本
        /// </summary>
        [
            Browsable(true),
            Category("DropList"),
            Description("请选择显示的文本")
        ]
        public string PleaseSelect
        {
            get
            {
                if(this.ViewState[this.ID + "PleaseSelect"]!=null)
                {
                    return this.ViewState[this.ID + "PleaseSelect"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                this.ViewState[this.ID + "PleaseSelect"] = value;
            }
        }

        /// <summary>
        /// 显示的文本字段
        /// </summary>
        [
            Browsable(true),
            Category("DropList"),
            Description("显示文本字段，多个用 | 隔开")
        ]
        public string TextField
        {
            get
            {
                if(this.ViewState[this.ID + "TextField"]!=null)
                {
                    return this.ViewState[this.ID + "TextField"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                this.ViewState[this.ID + "TextField"] = value;
            }
        }

        /// <summary>
        /// 数据项目值字段
        /// </summary>
        [
            Browsable(true),
            Category("DropList"),
            Description("数据项目值字段，多个用 | 隔开")
        ]
        public string ValueField
        {
            get
            {
                if(this.ViewState[this.ID + "ValueField"]!=null)
                {
                    return this.ViewState[this.ID + "ValueField"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                this.ViewState[this.ID + "ValueField"] = value;
            }
        }

        /// <summary>
        /// 父字段关联字段
        /// </summary>
        [
            Browsable(true),
            Category("DropList"),
            Description("父字段关联字段，一般为主键")
        ]
        public string ParentField
        {
            get
            {
                if(this.ViewState[this.ID + "ParentField"]!=null)
                {
                    return this.ViewState[this.ID + "ParentField"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                this.ViewState[this.ID + "ParentField"] = value;
            }
        }

        /// <summary>
        /// 主键字段
        /// </summary>
        [
            Browsable(true),
            Category("DropList"),
            Description("主键")
        ]
        public string PKField
        {
            get
            {
                if(this.ViewState[this.ID + "PKField"]!=null)
                {
                    return this.ViewState[this.ID + "PKField"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                this.ViewState[this.ID + "PKField"] = value;
            }
        }

        /// <summary>
        /// 最上级下拉列表字段
        /// </summary>
        [
            Browsable(true),
            Category("DropList"),
            Description("最上级下拉列表字段")
        ]
        public string TopParentValue
        {
            get
            {
                if(this.ViewState[this.ID + "TopParentValue"]!=null)
                {
                    return this.ViewState[this.ID + "TopParentValue"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                this.ViewState[this.ID + "TopParentValue"] = value;
            }
        }

        /// <summary>
        /// 是否使用Cookie
        /// </summary>
        [
            Browsable(true),
            Category("DropList"),
            Description("是否使用Cookie")
        ]
        public bool UseCookie
        {
            get
            {
                // Defaults to true when never set; a stored value is read back through bool.Parse.
                if(this.ViewState[this.ID + "UseCookie"]==null)
                {
                    return true;
                }

                return bool.Parse(this.ViewState[this.ID + "UseCookie"].ToString());
            }
            set
            {
                this.ViewState[this.ID + "UseCookie"] = value;
            }
        }

        /// <summary>
        /// 获取选中项的值
        /// </summary>
        [
            Browsable(false),
            Category("DropList"),
            Description("获取选中项的值")
        ]
        public string Text
        {
            // Holds the selected values comma-joined, for example "3,17". RenderControls uses it
            // to mark items selected, and LoadPostData updates it.
            get
            {
                if(this.ViewState[this.ID + "Text"]!=null)
                {
                    return this.ViewState[this.ID + "Text"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                this.ViewState[this.ID + "Text"] = value;
            }
        }

        /// <summary>
        /// 获取选中项的文本
        /// </summary>
        [
            Browsable(false),
            Category("DropList"),
            Description("获取选中项的文本")
        ]
        public string SText
        {
            // Holds the selected display texts as posted by the hidden field; changes to it do not
            // raise TextChanged.
            get
            {
                if(this.ViewState[this.ID + "SText"]!=null)
                {
                    return this.ViewState[this.ID + "SText"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                this.ViewState[this.ID + "SText"] = value;
            }
        }
        #endregion

        #region 回发处理与脚本路径
        #region TextChanged 事件
        /// <summary>
        /// 事件声明
        /// </summary>
        public event System.EventHandler TextChanged;

        /// <summary>
        /// 触发事件
        /// </summary>
        public void RaisePostDataChangedEvent()
        {
            // The framework calls this after LoadPostData has returned true.
            OnTextChanged(EventArgs.Empty);
        }

        /// <summary>
        /// 为事件添加监听器的 OnTextChanged 方法定义
        /// </summary>
        /// <param name="e"></param>
        protected void OnTextChanged(EventArgs e)
        {
            if(TextChanged != null)
            {
                TextChanged(this, e);
            }
        }
        #endregion

        #region IPostBackDataHandler 成员
        /// <summary>
        /// Collects the posted value of each list in SelectItems order, skipping lists that posted
        /// nothing. For example, dl1_prov=3 and dl1_city=17 give "3,17,", which is then trimmed to
        /// "3,17".
        /// </summary>
        public bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
        {
            //本控件的值
            string sValue = this.Text;
            string sSValue = this.SText;

            //要传回的值
            string nUpdateValue = string.Empty;
            string nSUpdateValue = string.Empty;

            //要显示的下拉列表框
            string[] sArr = this.SelectItems.Split(new char[] { ',' });
            string sDropListName = string.Empty;
            StringBuilder sdn = new StringBuilder();

            if(sArr.Length > 0)
            {
                for(int i=0; i<=sArr.Length-1; i++)
                {
                    // The key is the same ClientID-prefixed name used in RenderControls.
                    string scid = postCollection[this.ClientID+"_"+sArr[i]];
                    // A list that was not posted yields null and, like an empty one, is skipped.
                    if(!string.IsNullOrEmpty(scid))
                    {
                        sdn.Append(scid).Append(",");
                    }
                }
            }

            nUpdateValue = sdn.ToString();
            // Reads SText under the hidden field's own UniqueID, so the field is created first.
            // The result is null when the field is absent.
            this.EnsureChildControls();
            nSUpdateValue = postCollection[this._SText.UniqueID];

            if(nUpdateValue != string.Empty)
            {
                // Drops the trailing comma that follows the last appended value.
                nUpdateValue = nUpdateValue.Substring(0,nUpdateValue.Length-1);
            }

            // SText is refreshed whenever it differs from the posted value, including when the
            // field was not posted and the result is null; this never affects the return value.
            if( sSValue == null || !sSValue.Equals( nSUpdateValue ) )
            {
                this.SText=nSUpdateValue;
            }

            // Only a change in Text returns true, which is what causes TextChanged to be raised.
            if( sValue == null || !sValue.Equals( nUpdateValue ) )
            {
                this.Text = nUpdateValue;
                return true;
            }

            return false;
        }
        #endregion

        private string JsUrl
        {
            get
            {
                // The resource URL is computed once and then cached in ViewState under the
                // ID-prefixed key.
                if(this.ViewState[this.ID + "JsUrl"] == null || this.ViewState[this.ID + "JsUrl"].ToString()==string.Empty)
                {
                    this.ViewState[this.ID+"JsUrl"] = this.Page.ClientScript.GetWebResourceUrl(this.GetType(),"DalvaRix.Controls.Web.DropList.droplist.js");
                }
                return this.ViewState[this.ID+"JsUrl"].ToString();
            }
        }
        #endregion
    }
}
