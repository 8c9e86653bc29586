/*
 * Draws a chain of linked select boxes on the client and reads their choices back on postback.
 * Render writes the hidden SText field, then a script that creates a client dropList object and
 * adds every ListDataTable row with its text, parent, value and a selected flag, then one select
 * per SelectItems entry, then a function that copies the chosen option texts into the hidden
 * field. OnPreRender adds the script include to the page head first. On postback, LoadPostData
 * rebuilds Text from each select's posted value and SText from the hidden field, and a changed
 * Text raises TextChanged. All settings live in view state under keys prefixed with ID.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Caching;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.Runtime.CompilerServices;
using DalvaRix.Common;

namespace DalvaRix.Controls.Web
{
    /// <summary>
    /// 三级联动下拉列表控件
    /// </summary>
    [
    DefaultProperty("Text"),
    ToolboxData("<{0}:DropList runat=server></{0}:DropList>")
    ]
    public class DropList : WebControl, IPostBackDataHandler, INamingContainer
    {
        /// <summary>
        /// Text
        /// </summary>
        private HiddenField _SText = null;

        public override ControlCollection Controls
        {
            get
            {
                EnsureChildControls();
                return base.Controls;
            }
        }

        /// <summary>
        /// 渲染控件
        /// </summary>
        protected override void Render(System.Web.UI.HtmlTextWriter output)
        {
            // Needs _SText, which CreateChildControls creates; the hidden field is written before
            // the select boxes.
            _SText.RenderControl(output);
            RenderControls(output);
            RenderScript(output);
        }

        /// <summary>
        /// 在预呈现文档中最后渲染该控件，避免GridView listDataTable=null的问题
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // The head is rendered before this control's body, so the include has to be added
            // during PreRender; added in Render it would come too late.
            RenderScript();
        }

        protected override void CreateChildControls()
        {
            this.Controls.Clear();

            // The hidden field receives the comma-joined texts of the chosen options from the
            // generated client function, and its posted value becomes SText.
            _SText = new HiddenField();
            // DropList is a naming container, so each one's field posts as its UniqueID + "$SText".
            _SText.ID = "SText";
            this.Controls.Add(_SText);
        }

        private void RenderScript()
        {
            // Skips the include when a head literal already contains the URL, so several DropLists
            // on one page share one script tag.
            if (!CheckContainFile.CheckContainJsFile(this.JsUrl, this.Page))
            {
                this.Page.Header.Controls.Add(new LiteralControl("<script type=\"text/javascript\" src=\"" + this.JsUrl + "\" charset=\"gb2312\"></script>"));
            }
        }

        private void RenderControls(System.Web.UI.HtmlTextWriter output)
        {
            #region -- 获取下拉项 --

            // Prefixes each list name with ClientID to form the select ids; example: ClientID
            // "Area1_DP1" and SelectItems "prov,city" give "Area1_DP1_prov,Area1_DP1_city". Split
            // returns at least one element, so an empty SelectItems still yields one id,
            // "Area1_DP1_".
            string[] allItems = this.SelectItems.Split(',');
            string items = string.Empty;
            string[] showItems = this.Text.Split(',');
            string showItem = string.Empty;

            if (allItems.Length > 0)
            {
                for (int i = 0; i <= allItems.Length - 1; i++)
                {
                    allItems[i] = this.ClientID + "_" + allItems[i];
                }

                for (int i = 0; i <= allItems.Length - 1; i++)
                {
                    items += allItems[i] + ",";
                }

                // Removes the comma left after the last id.
                items = items.Substring(0, items.Length - 1);
            }

            #endregion

            #region -- 设置JS代码块 --
            output.Write("<script type=\"text/javascript\">\r\n");
            // Creates a client object named ClientID + "_dl", passing that name, the ClientID, the
            // select ids, TopParentValue and UseCookie written as a lower-case JavaScript boolean.
            output.Write(this.ClientID + "_dl = new dropList('" + this.ClientID + "_dl','" + this.ClientID + "','" + items + "','" + this.TopParentValue + "'," + this.UseCookie.ToString().ToLower() + ");\r\n");


            if (showItems.Length > 0)
            {
                // Builds a comma-led list of the selected values so each can be matched whole.
                // Example: Text "11,1101" gives ",11,1101"; with a trailing comma added, the value
                // "11" is found as ",11," while "110" is not.
                for (int i = 0; i <= showItems.Length - 1; i++)
                {
                    showItem = showItem + "," + showItems[i];
                }
            }

            // ListDataTable comes from view state and must have been set; every row is sent to the
            // client, whatever level it belongs to.
            if (ListDataTable.Rows.Count > 0)
            {
                for (int i = 0; i <= ListDataTable.Rows.Count - 1; i++)
                {
                    // The value is matched whole, and the row's fields are encoded for JavaScript strings.
                    if ((showItem + ",").IndexOf("," + ListDataTable.Rows[i][this.ValueField].ToString() + ",") > -1)
                    {
                        // Rows whose value appears in Text get a fourth argument 'true', marking
                        // them as chosen for the client script.
                        output.Write(this.ClientID + "_dl.add('" + HttpUtility.JavaScriptStringEncode(ListDataTable.Rows[i][this.TextField].ToString()) + "','" + HttpUtility.JavaScriptStringEncode(ListDataTable.Rows[i][this.ParentField].ToString()) + "','" + HttpUtility.JavaScriptStringEncode(ListDataTable.Rows[i][this.ValueField].ToString()) + "','true');\r\n");
                    }
                    else
                    {
                        output.Write(this.ClientID + "_dl.add('" + HttpUtility.JavaScriptStringEncode(ListDataTable.Rows[i][this.TextField].ToString()) + "','" + HttpUtility.JavaScriptStringEncode(ListDataTable.Rows[i][this.ParentField].ToString()) + "','" + HttpUtility.JavaScriptStringEncode(ListDataTable.Rows[i][this.ValueField].ToString()) + "');\r\n");
                    }
                }
            }

            output.Write("</script>\r\n");
            #endregion

            #region -- 设置列表项 --

            // Each select's onChange names the next select to refill, and the last one names none.
            // Example with prov, city, county: prov points to city, city to county, county to "".
            // Each handler then calls the text-copy function so the hidden field stays in step.
            int showCount = allItems.Length;

            if (showCount > 0)
            {
                string onchange = "";

                for (int i = 0; i <= showCount - 1; i++)
                {
                    if (i < showCount - 1)
                    {
                        onchange = allItems[i + 1];
                    }
                    else
                    {
                        onchange = "";
                    }

                    // The name equals the id, so the browser posts each choice under ClientID +
                    // "_" + item, the key LoadPostData reads.
                    output.Write("<select id=\"" + allItems[i] + "\" name=\"" + allItems[i] + "\" onChange=\"" + this.ClientID + "_dl.changelocation('" + allItems[i] + "','" + onchange + "');SetDropListText_" + this.ClientID + "();\" ></select>\r\n");

                }
            }

            output.Write("<script type='text/javascript'>\r\n");
            // Runs only after all select elements are written, so the client object can find them
            // by id.
            output.Write(this.ClientID + "_dl.initcontrol();\r\n");
            output.Write("</script>\r\n");

            // An input named UniqueID puts that key into the posted form, which is what makes the
            // page call LoadPostData on this control.
            output.Write("<input type='hidden' name='" + this.UniqueID + "'>");
            #endregion
        }

        /// <summary>
        /// 渲染JS客户端代码
        /// </summary>
        /// <param name="output"></param>
        private void RenderScript(System.Web.UI.HtmlTextWriter output)
        {
            // Writes a function named with ClientID, so several lists on one page do not clash; it
            // joins the text of the chosen option in each select with commas and stores the result
            // in the hidden field.
            output.WriteLine("<script type=\"text/javascript\">");

            output.WriteLine("function SetDropListText_" + this.ClientID + "(){");

            #region -- 获取下拉项 --

            string[] allItems = this.SelectItems.Split(',');
            StringBuilder items = new StringBuilder();
            StringBuilder showItems = new StringBuilder();

            if (allItems.Length > 0)
            {
                for (int i = 0; i <= allItems.Length - 1; i++)
                {
                    allItems[i] = this.ClientID + "_" + allItems[i];

                    // Reads the text, not the value, of each select's chosen option.
                    items.Append("document.getElementById(\"" + allItems[i] + "\").options[document.getElementById(\"" + allItems[i] + "\").selectedIndex].text");
                    items.Append("+\",\"+");
                }
            }

            #endregion

            #region -- 设置JS赋值

            string allShowItems = items.ToString();
            // Removes the trailing +","+ joiner, which is five characters long, leaving an
            // expression such as a.text+","+b.text.
            allShowItems = allShowItems.Substring(0, allShowItems.Length - 5);

            // _SText.ClientID is the id ASP.NET renders for the hidden field, so the script writes
            // into the field that posts back as SText.
            output.WriteLine("document.getElementById(\"" + this._SText.ClientID + "\").value=" + allShowItems + ";");

            output.WriteLine("}");

            output.WriteLine("</script>");

            #endregion

        }

        /// <summary>
        /// 含联动的数据列表
        /// </summary>
        [
        Category("DropList"),
        Browsable(false),
        Description("数据列表")
        ]
        public DataTable ListDataTable
        {
            // A DataTable kept in view state is serialized into the page and restored on postback,
            // so it need not be set again on each request.
            get { return (DataTable)this.ViewState[this.ID + "ListDataTable"]; }
            set { this.ViewState[this.ID + "ListDataTable"] = value; }
        }

        /// <summary>
        /// 下拉框列表
        /// </summary>
        [
        Category("DropList"),
        Browsable(true),
        Description("下拉列表框列表，用“,”分割"),
        ]
        public string SelectItems
        {
            // Same pattern as the other string settings: an unset key reads as an empty string,
            // and because keys are prefixed with ID, the ID must be set before these are assigned.
            get
            {
                if (this.ViewState[this.ID + "SelectItems"] != null)
                {
                    return this.ViewState[this.ID + "SelectItems"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set { this.ViewState[this.ID + "SelectItems"] = value; }
        }

        /// <summary>
        /// 数据项目Text字段
        /// </summary>
        [
        Category("DropList"),
        Browsable(true),
        Description("显示文本字段，多个用 | 隔开")
        ]
        public string TextField
        {
            get
            {
                if (this.ViewState[this.ID + "TextField"] != null)
                {
                    return this.ViewState[this.ID + "TextField"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set { this.ViewState[this.ID + "TextField"] = value; }
        }

        /// <summary>
        /// 数据项目Value字段
        /// </summary>
        [
        Category("DropList"),
        Browsable(true),
        Description("数据项目值字段，多个用 | 隔开")
        ]
        public string ValueField
        {
            get
            {
                if (this.ViewState[this.ID + "ValueField"] != null)
                {
                    return this.ViewState[this.ID + "ValueField"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set { this.ViewState[this.ID + "ValueField"] = value; }
        }

        /// <summary>
        /// 关联的父字段
        /// </summary>
        [
        Category("DropList"),
        Browsable(true),
        Description("父字段关联字段，一般为主键")
        ]
        public string ParentField
        {
            get
            {
                if (this.ViewState[this.ID + "ParentField"] != null)
                {
                    return this.ViewState[this.ID + "ParentField"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set { this.ViewState[this.ID + "ParentField"] = value; }
        }

        /// <summary>
        /// 主键
        /// </summary>
        [
        Category("DropList"),
        Browsable(true),
        Description("主键")
        ]
        public string PKField
        {
            get
            {
                if (this.ViewState[this.ID + "PKField"] != null)
                {
                    return this.ViewState[this.ID + "PKField"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set { this.ViewState[this.ID + "PKField"] = value; }
        }

        /// <summary>
        /// 最顶级父值
        /// </summary>
        [
        Category("DropList"),
        Browsable(true),
        Description("最上级下拉列表字段")
        ]
        public string TopParentValue
        {
            // Handed to the client object as its top-level parent value.
            get
            {
                if (this.ViewState[this.ID + "TopParentValue"] != null)
                {
                    return this.ViewState[this.ID + "TopParentValue"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set { this.ViewState[this.ID + "TopParentValue"] = value; }
        }

        /// <summary>
        /// 是否使用Cookie
        /// </summary>
        [
        Category("DropList"),
        Browsable(true),
        Description("是否使用Cookie")
        ]
        public bool UseCookie
        {
            // Unset reads as true.
            get
            {
                if (this.ViewState[this.ID + "UseCookie"] != null)
                {
                    return bool.Parse(this.ViewState[this.ID + "UseCookie"].ToString());
                }
                else
                {
                    return true;
                }
            }
            set { this.ViewState[this.ID + "UseCookie"] = value; }
        }

        /// <summary>
        /// 选中项的值
        /// </summary>
        [
        Category("DropList"),
        Browsable(false),
        Description("获取选中项的值")
        ]
        public string Text
        {
            // Comma-joined values of the chosen options in select order, e.g. "11,1101"; set by
            // LoadPostData and used by RenderControls to mark rows as selected.
            get
            {
                if (this.ViewState[this.ID + "Text"] != null)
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
        /// 选中项的文本
        /// </summary>
        [
        Category("DropList"),
        Browsable(false),
        Description("获取选中项的文本")
        ]
        public string SText
        {
            // Comma-joined texts of the chosen options, as copied by the client function into the
            // hidden field.
            get
            {
                if (this.ViewState[this.ID + "SText"] != null)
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

        #region events

        private EventHandler _textChanged;

        public event EventHandler TextChanged
        {
            // Synchronized add and remove lock the instance while the delegate is combined or
            // removed.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _textChanged = (EventHandler)Delegate.Combine(_textChanged, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _textChanged = (EventHandler)Delegate.Remove(_textChanged, value);
            }
        }

        /// <summary>
        /// Called by the page after LoadPostData has returned true, so TextChanged fires only when
        /// Text has changed.
        /// </summary>
        public void RaisePostDataChangedEvent()
        {
            OnTextChanged(EventArgs.Empty);
        }

        /// <summary>
        /// 触发服务端方法
        /// </summary>
        /// <param name="e"></param>
        protected void OnTextChanged(EventArgs e)
        {
            // Skips the call when no handler is attached.
            if (_textChanged != null)
            {
                _textChanged(this, e);
            }
        }

        /// <summary>
        /// 控件里面选中的所有文本字符
        /// </summary>
        /// <returns></returns>
        public bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
        {
            //获取控件历史提交数据
            string oldText = this.Text;
            string oldSText = this.SText;

            string currentText = string.Empty;
            string currentSText = string.Empty;

            #region -- 获取下拉项 --

            // Reads each select's posted value under ClientID + "_" + item and keeps only
            // non-empty ones, each followed by a comma. Example: prov "11", city "" and county
            // missing give "11,", so levels without a choice drop out instead of leaving gaps.
            string[] allItems = this.SelectItems.Split(',');
            string items = string.Empty;
            StringBuilder sbItems = new StringBuilder();

            if (allItems.Length > 0)
            {
                for (int i = 0; i <= allItems.Length - 1; i++)
                {
                    string postItem = postCollection[this.ClientID + "_" + allItems[i]];

                    if (!string.IsNullOrEmpty(postItem))
                    {
                        sbItems.Append(postItem).Append(",");
                    }
                }
            }

            #endregion

            currentText = sbItems.ToString();

            // _SText exists only once child controls have been created, so this has to come before
            // its UniqueID is read.
            EnsureChildControls();
            // Null when the hidden field was not posted.
            currentSText = postCollection[_SText.UniqueID];

            if (currentText != string.Empty)
            {
                // Strips the trailing comma; a post with no choices leaves Text as "".
                currentText = currentText.Substring(0, currentText.Length - 1);
            }

            // SText is updated silently: a change in texts alone does not make this method return
            // true.
            if (!(oldSText != null && oldSText.Equals(currentSText)))
            {
                this.SText = currentSText;
            }

            //通知回发事件，会执行TextChanged事件
            if (!(oldText != null && oldText.Equals(currentText)))
            {
                this.Text = currentText;
                return true;
            }

            // Returning false keeps the page from calling RaisePostDataChangedEvent.
            return false;
        }

        #endregion


        #region Private Properties

        /// <summary>
        /// URL of the embedded droplist.js web resource, fetched once and then kept in view state
        /// under ID + "JsUrl".
        /// </summary>
        private string JsUrl
        {
            get
            {
                if (this.ViewState[this.ID + "JsUrl"] == null || this.ViewState[this.ID + "JsUrl"].ToString() == string.Empty)
                {
                    this.ViewState[this.ID + "JsUrl"] = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "DalvaRix.Controls.Web.DropList.droplist.js");
                }

                return this.ViewState[this.ID + "JsUrl"].ToString();
            }
        }

        #endregion

    }
}
