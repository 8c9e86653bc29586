/*
 * Renders a province select and a city select, where the city choices follow the chosen province.
 * The province and city names come from an XML file embedded in the assembly and are read into
 * parr and carr at render time. A JavaScript table of city options per province is written once
 * per page, and the province list's onChange refills the city list from that table. Only the city
 * list posts under this control's UniqueID. LoadPostData therefore stores the chosen city value,
 * which is the province name plus the city name, in Text, and reports a change so TextChanged is
 * raised.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DalvaRix.Controls.Web
{
    /// <summary>
    /// 支持选择的省和市的下拉列表框
    /// </summary>
    [DefaultProperty("Text"),
    ToolboxData("<{0}:ProvinceAndCity runat=server></{0}:ProvinceAndCity>"), 
        Designer(typeof(WebControlsDesigner))]
    public class ProvinceAndCity : WebControl, IPostBackDataHandler
    {
        /// <summary>
        /// Parallel lists: parr[i] is a province name, and carr[i] is the ArrayList of that
        /// province's city names.
        /// </summary>
        ArrayList parr = new ArrayList();
        ArrayList carr  = new ArrayList();

        /// <summary>
        /// 选中的值
        /// </summary>
        [
            Bindable(true),
            DefaultValue(""),
            Category("Appearance")
        ]
        public string Text
        {
            get
            {
                // Returns null rather than an empty string when unset; Render and LoadPostData
                // both treat null as nothing selected.
                if(ViewState["Text"] != null)
                {
                    return ViewState["Text"].ToString();
                }
                else
                {
                    return null;
                }
            }
            set
            {
                ViewState["Text"] = value;
            }
        }

        /// <summary>
        /// 重写Render方法
        /// </summary>
        /// <param name="output"></param>
        protected override void Render(HtmlTextWriter output)
        {            
            this.GetPandC();
            if (!this.Page.ClientScript.IsClientScriptBlockRegistered("PandC_clientScript"))
            {
                output.WriteLine("<script language=\"JavaScript\">");
                // There is one group per province plus group 0 for the placeholder entry; for
                // example, 3 provinces give 4 groups.
                output.WriteLine("var groups="+(this.parr.Count+1)+";");
                output.WriteLine("var group=new Array(groups);");
                output.WriteLine("for (i=0; i<groups; i++)");
                output.WriteLine("group[i]=new Array();");

                output.WriteLine("group[0][0]=new Option(\"请选择市\",\"\");");
                for (int j=0; j<this.carr.Count; j++)
                {
                    ArrayList cb = (ArrayList)this.carr[j];

                    // Province j sits at option index j+1 in the province list, after the
                    // placeholder, so its selectedIndex picks group j+1 directly.
                    output.WriteLine("group["+(j+1)+"][0]=new Option(\"请选择市\",\""+this.parr[j].ToString()+"\");");
                    for (int k=0; k<cb.Count; k++)
                    {
                        // Each option value joins the province and city names. For example,
                        // province A and city B give the value AB, which later lets the province
                        // be found inside Text.
                        output.WriteLine("group["+(j+1)+"]["+(k+1)+"]=new Option(\""+ cb[k].ToString() +"\",\"" + (this.parr[j].ToString() + cb[k].ToString()) + "\");");
                    }
                }

                output.WriteLine("function redirectff(x,obj){");
                // Removes every option except the first, then writes the chosen group over the
                // list starting at index 0.
                output.WriteLine("for (m=obj.options.length-1;m>0;m--)");
                output.WriteLine("obj.options[m]=null;");

                output.WriteLine("for (i=0;i<group[x].length;i++){");
                output.WriteLine("obj.options[i]=new Option(group[x][i].text,group[x][i].value);");
                output.WriteLine("obj.options[0].selected=true;");
                output.WriteLine("}}");

                output.WriteLine("</script>");
                // The empty block only marks the key as registered, because the script itself was
                // written straight to the output. A later control on the same page sees the key
                // and skips writing the script again.
                this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "PandC_clientScript", "");
            }

            // The lists are named after UniqueID and ClientID, so the city list posts under this
            // control's key inside a naming container too.
            output.Write("<select id=\""+this.ClientID+"_p\" name=\""+this.UniqueID+"_p\" onChange=\"redirectff(this.options.selectedIndex,document.getElementById('"+this.ClientID+"'))\" ");
            if (this.CssClass!="")
            {
                output.Write(" class=\""+CssClass+"\"");
            }
            output.Write(">");

            output.Write("<option>请选择省</option>");
            int s=0;
            for (int i=0; i<this.parr.Count; i++)
            {
                if (this.Text != null)
                {
                    // A province counts as selected when its name appears anywhere in Text, as in
                    // the AB example. s holds the matched position plus one, and 0 means no match.
                    if (this.Text.IndexOf(this.parr[i].ToString()) > -1)
                    {
                        output.Write("<option selected>" + this.parr[i].ToString() + "</option>");
                        s = i + 1;
                    }
                    else
                    {
                        output.Write("<option>" + this.parr[i].ToString() + "</option>");
                    }
                }
                else
                {
                    output.Write("<option>" + this.parr[i].ToString() + "</option>");
                }
            }
            output.Write("</select>");
            output.Write("&nbsp;&nbsp;");
            output.Write("<select id=\""+this.ClientID+"\" name=\""+this.UniqueID+"\"");
            if (this.CssClass!="")
            {
                output.Write(" class=\""+CssClass+"\"");
            }
            output.Write(">");
            output.Write("<option value=\"\">请选择市</option>");

            // When a province matched, its cities are written on the server so the city list is
            // already filled without waiting for onChange.
            if( s>0 )
            {
                ArrayList cb = (ArrayList)this.carr[s-1];
                for (int i=0; i<cb.Count; i++)
                {
                    // The posted city is selected again, so the next postback keeps it.
                    string city = this.parr[s-1].ToString() + cb[i].ToString();
                    // A city is marked selected only when its combined value equals Text exactly.
                    output.Write("<option value=\""+city+"\""+(city == this.Text ? " selected" : "")+">"+cb[i]+"</option>");
                }
            }

            output.Write("</select>");            
        }

        /// <summary>
        /// Reads the embedded XML in document order. A province element starts a new city list,
        /// each city element adds to it, and the province end element stores the list, which keeps
        /// parr and carr aligned by index.
        /// </summary>
        private void GetPandC()
        {
            ArrayList cb = new ArrayList();
            Assembly assembly = Assembly.GetExecutingAssembly();
            Stream xmlStream = assembly.GetManifestResourceStream("DalvaRix.Controls.Web.ProvinceAndCity.xml");
            XmlTextReader reader = new XmlTextReader(xmlStream); 
            while (reader.Read()) 
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "province")
                {
                    this.parr.Add(reader.GetAttribute("name"));
                    cb = new ArrayList();
                }

                if (reader.NodeType == XmlNodeType.Element && reader.Name == "city")
                {
                    cb.Add(reader.GetAttribute("name"));
                }

                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "province")
                {
                    this.carr.Add(cb);
                }
            }
            reader.Close();
        }

        #region 发生数据回发给服务端时触发事件
        /// <summary>
        /// 事件声明
        /// </summary>
        public event EventHandler TextChanged;

        /// <summary>
        /// 触发事件
        /// </summary>
        public virtual void RaisePostDataChangedEvent()
        {
            OnTextChanged(EventArgs.Empty);
        }

        /// <summary>
        /// 为事件添加监听器的 OnTextChanged 方法定义
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnTextChanged(EventArgs e)
        {
            if (TextChanged != null)
            {
                TextChanged(this, e);
            }
        }

        /// <summary>
        /// 使用集合请求数据
        /// </summary>
        /// <param name="postDataKey"></param>
        /// <param name="postCollection"></param>
        /// <returns></returns>
        public virtual bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
        {
            string oldValue = Text;
            // postDataKey is this control's UniqueID, which is the name of the city select; the
            // province select's value is not read.
            string newValue = postCollection[postDataKey]; 

            // Returning true makes the framework call RaisePostDataChangedEvent later in the
            // cycle, which raises TextChanged.
            if (oldValue == null || !oldValue.Equals( newValue ))
            {
                Text = newValue;
                return true; 
            }
            else
            {
                return false; 
            }  
        }
        #endregion
    }
}
