/*
 * Renders two drop-down lists, provinces then cities, filled from an embedded XML resource, plus
 * client script that refills the city list when a province is chosen. Only the city select carries
 * the control's UniqueID, so LoadPostData receives its posted value and stores it in Text. The
 * province select's own post is not read; on render, the province is recovered by searching Text
 * for a province name, and its cities are written on the server. The page raises TextChanged
 * through RaisePostDataChangedEvent after LoadPostData returns true.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;
using System.Reflection;
using System.IO;
using System.ComponentModel;

namespace DalvaRix.Controls.Web
{
	[ToolboxData("<{0}:ProvinceAndCity runat=server></{0}:ProvinceAndCity>"),System.ComponentModel.Designer(typeof(WebControlsDesigner))]
	[DefaultProperty("Text")]
	public class ProvinceAndCity : System.Web.UI.WebControls.WebControl, IPostBackDataHandler
	{
		/// <summary>
		/// parr holds province names in XML order; carr holds, at the same index, an ArrayList with
		/// that province's city names.
		/// </summary>
		private ArrayList parr = new ArrayList(); //存放省的数组
		private ArrayList carr = new ArrayList(); //存放城市的数组

		[Category("Appearance"),DefaultValue(""),Bindable(true)]
		public string Text
		{
			get 
			{
				if (this.ViewState["Text"]!=null)
				{
					return this.ViewState["Text"].ToString();
				}
				else 
				{
					return null;
				}	  
			}
			set 
			{
				this.ViewState["Text"]=value;
			}
		}

		protected override void Render(HtmlTextWriter output)
		{
			//读取XML文件
			GetPandC();
			if (!Page.ClientScript.IsClientScriptBlockRegistered("PandC_clientScript"))
			{
				output.WriteLine("<script language=\"JavaScript\">");
				// The client array has one slot more than there are provinces. Slot 0 matches the
				// province select's placeholder option, so group j+1 lines up with province option
				// j+1.
				output.WriteLine("var groups="+(parr.Count+1)+";");
				output.WriteLine("var group=new Array(groups);");
				output.WriteLine("for (i=0; i<groups; i++)");
				output.WriteLine("group[i]=new Array();");
				output.WriteLine("group[0][0]=new Option(\"请选择市\",\"\");");

				//写入不同城市分支
				for (int j=0;j<carr.Count;j++)
				{
					ArrayList forcity=(ArrayList)carr[j];
					// Each province's first client option has the province name as its value, so
					// choosing a province but no city still posts the province.
					output.WriteLine("group["+(j+1)+"][0]=new Option(\"请选择市\",\""+parr[j]+"\");");
					for (int i=0;i<forcity.Count;i++)
					{
						// City values join province and city with no separator: province P and
						// city C give "PC", the same form the server writes below.
						output.WriteLine("group["+(j+1)+"]["+(i+1)+"]=new Option(\""+forcity[i]+"\",\""+parr[j]+forcity[i]+"\");");
					}
				}
				output.WriteLine("function redirectff(x,obj){");
				// Removes every option except index 0, then copies in the group's options; index 0
				// is overwritten by the group's placeholder.
				output.WriteLine("for (m=obj.options.length-1;m>0;m--)");
				output.WriteLine("obj.options[m]=null;");
				output.WriteLine("for (i=0;i<group[x].length;i++){");
				output.WriteLine("obj.options[i]=new Option(group[x][i].text,group[x][i].value);");
				output.WriteLine("obj.options[0].selected=true;");
				output.WriteLine("}}");
				output.WriteLine("</script>");
				// Registering an empty block only marks the key, so another instance on the same
				// page skips writing the script and relies on the arrays and function written by
				// the first.
				Page.ClientScript.RegisterClientScriptBlock(GetType(), "PandC_clientScript","");
			}

			//省
			output.Write("<select id=\"" + ClientID + "_p\" name=\"" + UniqueID + "_p\" onChange=\"redirectff(this.options.selectedIndex,document.getElementById('"+ClientID+"'))\" ");
			if (CssClass!="")
			{
				output.Write(" class=\""+CssClass+"\"");
			}
			output.Write(">");
			output.Write("<option>请选择省</option>");
			int index=0;//以此为判断city列表的依据
			for (int i=0;i<parr.Count;i++)
			{
				// The province is found by substring search in Text, so a Text of "PC" selects
				// province P. If several names occur in Text, each one is marked selected and
				// index keeps the last.
				if (Text!=null && Text.IndexOf(parr[i].ToString())>-1)
				{					
					output.Write("<option selected>"+parr[i].ToString()+"</option>");
					// index is one-based so that zero means no province was found; carr[index-1]
					// below is that province's city list.
					index=i+1;
				}
				else 
				{
					output.Write("<option>"+parr[i].ToString()+"</option>");
				}
			}
			output.Write("</select>");
			output.Write("&nbsp;&nbsp;");			
			//城市
			output.Write("<select id=\"" + ClientID + "\" name=\"" + UniqueID + "\"");
			if (CssClass!="")
			{
				output.Write(" class=\""+CssClass+"\"");
			}
			output.Write(">");
			output.Write("<option value=\"\">"+"请选择市"+"</option>");
			if (index>0)
			{
				ArrayList forcity=(ArrayList)carr[index-1];
				for (int i=0;i<forcity.Count;i++)
				{
					// Server-rendered cities carry the province and city as their value, and the
					// posted one is selected again, so the next postback keeps it.
					string value = parr[index-1].ToString() + forcity[i];
					output.Write("<option value=\"" + value + "\"" + (value == Text ? " selected" : "") + ">"+forcity[i]+"</option>");
				}
			}
			output.Write("</select>");
		}

		/*读取XML文件内容,用以设置省市的列表
		 */
		private void GetPandC()
		{
			ArrayList city = new ArrayList();
			Assembly myassem = Assembly.GetExecutingAssembly();
			// The XML is read on every render. The resource name must match the embedded file;
			// otherwise the stream is null and the reader cannot be built.
			Stream stream = myassem.GetManifestResourceStream("DalvaRix.Controls.Web.ProvinceAndCity.xml");
			XmlTextReader xmlreader = new XmlTextReader(stream);
            while (xmlreader.Read())
            {
                // A province element starts a new city list, city elements add to the current
                // list, and the province end tag adds that list to carr, which keeps carr aligned
                // with parr.
                if (xmlreader.NodeType == XmlNodeType.Element && xmlreader.Name == "province")
                {
                    parr.Add(xmlreader.GetAttribute("name"));
                    city = new ArrayList();
                }
                if (xmlreader.NodeType == XmlNodeType.Element && xmlreader.Name == "city")
                {
                    city.Add(xmlreader.GetAttribute("name"));
                }
                if (xmlreader.NodeType == XmlNodeType.EndElement && xmlreader.Name == "province")
                {
                    carr.Add(city);
                }
            }
            xmlreader.Close();
		}

		#region TextChanged Event

		//声明事件和委托
		public event EventHandler TextChanged;

        /// <summary>
        /// The page calls this only for controls whose LoadPostData returned true.
        /// </summary>
        public virtual void RaisePostDataChangedEvent()
        {
            //触发接口定义的INotifyChanged方法
            OnTextChanged(EventArgs.Empty);
        }

        protected virtual void OnTextChanged(EventArgs e)
        {
            // Copying the delegate first means the null check and the call use the same subscriber
            // list.
            EventHandler handler = TextChanged;

            //如果存在订阅则触发所有订阅者的TextChanged方法
            if (handler != null)
                handler(this, e);
        }

		#endregion 

		#region IPostBackDataHandler 成员

		/// <summary>
		/// 重写IPostBackDataHandler的LoadPostData方法，主要是处理数据的接受与表单发送数据的比较
		/// 返回ture或flase代表是否发生变化
		/// </summary>
		/// <param name="postDataKey"></param>
		/// <param name="postCollection"></param>
		/// <returns></returns>
		public virtual bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			// Text is null before the first post, and that counts as a change.
			string oldValue = this.Text;
			string newValue = postCollection[postDataKey];

			// Example: with Text "PC" and a posted "PD", the values differ, so Text becomes "PD"
			// and true is returned. A missing post key gives a null newValue, which differs from
			// any non-null Text.
			if (oldValue == null || !oldValue.Equals(newValue))
			{
				//接受服务器传来的值
				this.Text = newValue;
				//返回ture表示数据发生了变化
				return true;
			}
			else
				//返回flase表示数据没有发生变化
				return false;
		}

		#endregion
	}
}
