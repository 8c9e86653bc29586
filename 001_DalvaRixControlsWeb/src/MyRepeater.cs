/*
 * A composite control showing a label above a panel that holds a Repeater, whose code-built item
 * template makes one link button per row. The data table is kept in view state under a key built
 * from ClientID and bound to the repeater in every OnPreRender, so the page does not have to
 * rebind it on postback. Clicking a row's link raises ItemCommand, and lkbSelect_Click writes that
 * link's text into the label. The Controls override calls EnsureChildControls so the children
 * exist before the collection is used.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web.UI;
using System.Web;
using System.Web.UI.WebControls;

namespace DalvaRix.Controls.Web
{
	/// <summary>
	/// MyRepeater 的摘要说明
	/// </summary>
	[DefaultProperty("Text"),
	ToolboxData("<{0}:MyRepeater runat=server></{0}:MyRepeater>"),
	System.ComponentModel.Designer(typeof(WebControlsDesigner))]
	public class MyRepeater : CompositeControl
	{
		private BasicPanel panel1;
		private Repeater rp;
		private Label lb1;


		[Category("Appearance"), DefaultValue(""), Localizable(true), Bindable(true)]
		public string Text
		{
			get
			{
				String s = (String)ViewState["Text"];
				return ((s == null) ? string.Empty : s);
			}
			set
			{
				ViewState["Text"] = value;
			}
		}

		[Bindable(true),Browsable(false)]
		public DataTable DataSource
		{
			get{
				// The key includes ClientID, so renaming the control or moving it into another
				// naming container leaves earlier saved data unreachable.
				if(ViewState[ClientID + "DataSource"]!=null)
					return (DataTable)ViewState[ClientID + "DataSource"];
				else
					return null;
			}
			set
			{
				ViewState[ClientID + "DataSource"] = value;
			}
		}

		public override ControlCollection Controls
		{
			get
			{
				EnsureChildControls();
				return base.Controls;
			}
		}

		protected override void Render(HtmlTextWriter output)
		{
			// Only the label and the panel are written; Render is overridden, so the control's own
			// WebControl tag is not output.
			lb1.RenderControl(output);
			panel1.RenderControl(output);
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			// Runs on every request after postback events have been handled, so label text set by
			// a command survives and the rows are rebuilt from the current DataSource.
			rp.DataSource = DataSource;
			rp.DataBind();
		}

		#region 创建控件
		/// <summary>
		/// 动态创建控件方法
		/// </summary>
		protected override void CreateChildControls()
		{
			// Clearing first lets CreateChildControls run again without duplicating children.
			Controls.Clear();
			CreateComponent();
			SetComponentEvent();
		}

		/// <summary>
		/// 创建控件
		/// </summary>
		private void CreateComponent()
		{
			lb1 = new Label();
			panel1 = new BasicPanel();
			rp = new Repeater();

			lb1.ID = "lb1";
			this.Controls.Add(lb1);

			panel1.ID = "Panel1";

			// _panelTemplate receives one extra instance of the item template and is added to
			// panel1 after the repeater, so a line break and an unbound link follow the rows.
			BasicPanel _panelTemplate = new BasicPanel();
			// A newly created Repeater has no template, so this always assigns PersonTemplate
			// bound to the Code and Name columns.
			if (rp.ItemTemplate == null)
			{
				rp.ItemTemplate = new PersonTemplate("Code", "Name");
			}
			
			//设置控件的实体
			rp.ItemTemplate.InstantiateIn(_panelTemplate);
			
			rp.ID = "Repeater1";

			panel1.Controls.Add(rp);
			panel1.Controls.Add(_panelTemplate);
			this.Controls.Add(panel1);
		}
		/// <summary>
		/// 设置控件事件
		/// </summary>
		private void SetComponentEvent()
		{
			rp.ItemCommand += new RepeaterCommandEventHandler(lkbSelect_Click);
		}

		/// <summary>
		/// 响应模板内按钮触发的事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void lkbSelect_Click(object sender, RepeaterCommandEventArgs e)
		{
			// Header, footer and separator items have a negative ItemIndex and are skipped.
			if (e.Item.ItemIndex >= 0)
			{
				if (e.CommandName == "SelectPerson")
				{
					// The link is found by the id lkbutton that PersonTemplate assigns; BasicPanel
					// and the repeater items keep such ids unique per row.
					LinkButton _lkbtn = e.Item.FindControl("lkbutton") as LinkButton;
					lb1.Text = "选择项是：" + _lkbtn.Text;
				}
			}
		}
		#endregion
	}

	#region 自定义模板类
	/// <summary>
	/// Each instantiation adds a line break and a link button. _Code and _Name name the DataItem
	/// fields that are read when the link data-binds.
	/// </summary>
	class PersonTemplate : Control, ITemplate
	{
		private string _Code;
		private string _Name;

		public PersonTemplate(String Code, String Name)
		{
			_Code = Code;
			_Name = Name;
		}

		void ITemplate.InstantiateIn(Control container)
		{
			LinkButton lkbtn = new LinkButton();
			lkbtn.ID = "lkbutton";
			lkbtn.CommandName = "SelectPerson";
			lkbtn.CausesValidation = false;
			lkbtn.DataBinding += new EventHandler(LinkButtonBindData);

			container.Controls.Add( new LiteralControl("<br/>"));
			container.Controls.Add(lkbtn);
		}

		/// <summary>
		/// 绑定要显示的字段
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void LinkButtonBindData(object sender, System.EventArgs e)
		{
			LinkButton _lnkb = sender as LinkButton;
			// The copy in the separate panel has no data item, so it stays unbound.
			if (!(_lnkb.NamingContainer is IDataItemContainer))
			{
				return;
			}
			// Example: a row with Code 7 and Name X gives CommandArgument "7" and link text "X". A
			// column missing from the table makes Eval throw.
			_lnkb.CommandArgument = DataBinder.Eval(_lnkb.NamingContainer, "DataItem." + _Code).ToString();
			_lnkb.Text = DataBinder.Eval(_lnkb.NamingContainer, "DataItem." + _Name).ToString();
		}
	}

	/// <summary>
	/// A Panel that is also a naming container, so ids of the controls inside it are made unique
	/// within it.
	/// </summary>
	class BasicPanel : Panel, INamingContainer
	{
		public BasicPanel()
		{
		}
	}
    #endregion
}
