/*
 * A composite control lists DataTable rows as link buttons and shows the clicked row's text in a
 * label. CreateChildControls builds a label and a panel. The panel holds a Repeater using a
 * PersonTemplate bound to the Code and Name columns, plus a second panel with one unbound copy of
 * the template, and then wires ItemCommand. The DataTable is kept in ViewState and bound to the
 * Repeater again at every PreRender, so the table must have Code and Name columns.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace DalvaRix.Controls.Web
{
    [DefaultProperty("Text")]
    [Designer(typeof(WebControlsDesigner))]
    [ToolboxData("<{0}:MyRepeater runat=server></{0}:MyRepeater>")]
    public class MyRepeater : CompositeControl
    {
        /// <summary>
        /// 绑定显示的文本，用于修改静止文本
        /// </summary>
        [Category("Appearance")]
        [Bindable(true)]
        [Localizable(true)]
        [DefaultValue("")]
        public string Text
        {
            get
            {
                string s = (string)ViewState["Text"];
                return ((s == null) ? String.Empty : s);
            }

            set
            {
                ViewState["Text"] = value;
            }
        }

        /// <summary>
        /// 绑定控件的数据源为DataTable
        /// </summary>
        [Bindable(true)]
        [Browsable(false)]
        public DataTable DataSource
        {
            get { 
                // The ViewState key includes ClientID, so a stored table is found again only while
                // the control keeps the same client ID.
                if(this.ViewState[this.ClientID + "DataSource"] != null)
                {
                    return (DataTable)this.ViewState[this.ClientID + "DataSource"];
                 }

                    return null;    
                }
                set { 
                    this.ViewState[this.ClientID + "DataSource"] = value; 
                }
        }

        private BasicPanel panel1;
        private Repeater rp;
        private Label lb1;


        public override ControlCollection Controls  //重写Controls属性
        {
            get
            {
                this.EnsureChildControls();
                return base.Controls;
            }
        }

        protected override void Render(HtmlTextWriter output)
        {
            // Only the label and the panel are written; the control adds no outer tag of its own.
            lb1.RenderControl(output);
            panel1.RenderControl(output);
        }
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            rp.DataSource = this.DataSource;
            // Binding in PreRender runs after postback events, so the list always reflects the
            // current DataSource.
            rp.DataBind();
        }

        protected override void CreateChildControls()
        {
            this.Controls.Clear();
            CreateComponent();
            SetComponentEvent();
        }
        private void CreateComponent()
        {
            lb1 = new Label();
            panel1 = new BasicPanel();
            rp = new Repeater();

            lb1.ID = "lb1";
            this.Controls.Add(lb1);


            panel1.ID = "Panel1";
            BasicPanel bp = new BasicPanel();
            // A freshly created Repeater has no ItemTemplate, so this branch always runs here.
            if (rp.ItemTemplate == null)
            {
                rp.ItemTemplate = new PersonTemplate("Code", "Name");
            }
            // This copy lives in a plain panel with no data item, so its link button is never
            // given text.
            rp.ItemTemplate.InstantiateIn(bp);
            rp.ID = "Repeater1";
            panel1.Controls.Add(rp);
            panel1.Controls.Add(bp);

            this.Controls.Add(panel1);
        }

        private void SetComponentEvent()
        {
            rp.ItemCommand += new RepeaterCommandEventHandler(lkbSelect_Click);
        }

        protected void lkbSelect_Click(object sender, RepeaterCommandEventArgs e)
        {

            // ItemIndex is negative for header and footer items, so only data rows with this
            // command update the label.
            if (e.Item.ItemIndex >= 0 && e.CommandName == "SelectPerson")
            {
                LinkButton lkb = e.Item.FindControl("lkbutton") as LinkButton;
                lb1.Text = "选择项是：" + lkb.Text;
            }
        }
    }
}
