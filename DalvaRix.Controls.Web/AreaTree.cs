/*
 * Builds a composite area picker made of a text box, a hidden field and a popup tree whose rows
 * come from an area XML file embedded in the assembly. CreateChildControls creates the three
 * children and copies this control's settings into the tree. It also hands the tree the text box
 * and hidden field as its targets, and Text and Value read and write those same children. The
 * tree's table is built once per control ID and ShowLevel by reading provinces, cities and
 * counties in document order, then kept in the application cache for later requests.
 */
using System;
using System.IO;
using System.Web.UI;
using System.Reflection;
using System.Web.UI.WebControls;
using System.Web;
using System.Xml;
using System.ComponentModel;
using System.Data;

namespace DalvaRix.Controls.Web
{
    /// <summary>
    /// ShowCheckBox, RelationParent, the tree size and location and the CheckedNode settings are
    /// plain fields here. They reach the tree only when CreateChildControls runs, so changes made
    /// after the children exist are not copied into the tree already built.
    /// </summary>
    [DefaultProperty("ShowCheckBox")]
    [ToolboxData("<{0}:AreaTree runat=server></{0}:AreaTree>")]
    public class AreaTree : CompositeControl
    {
        /// <summary>
        /// Child references assigned in CreateChildControls; Render uses them directly rather than
        /// looking them up, so it relies on the children having been created first.
        /// </summary>
        private TextBox TextBox1;
        private HiddenField HiddenField1;
        private PopDataTree DataTree1;

        /// <summary>
        /// Any access to Controls builds the children first, so lookups through the collection find
        /// the three children.
        /// </summary>
        public override ControlCollection Controls
        {
            get
            {
                this.EnsureChildControls();
                return base.Controls;
            }
        }

        protected override void CreateChildControls()
        {
            // Clearing first keeps a rebuild from leaving a second set of children with the same
            // IDs.
            this.Controls.Clear();

            TextBox1 = new TextBox();
            TextBox1.ID = "TextBox1";
            // The width is read from the field at build time, so the default of 150 gives a 150px
            // box.
            TextBox1.Width = Unit.Pixel(this._TextBoxWidth);
            TextBox1.CssClass = "NormalText";
            this.Controls.Add(TextBox1);

            HiddenField1 = new HiddenField();
            HiddenField1.ID = "HiddenField1";
            this.Controls.Add(HiddenField1);

            DataTree1 = new PopDataTree();

            DataTree1.ID = "DTree1";
            // The tree is fixed to area data: rows are keyed by PK_Area, labelled by AreaName and
            // linked to parents through ParentArea, the three columns BindDataTable creates.
            DataTree1.TreeName = "选择地区";
            DataTree1.RootNodePK = "86";
            DataTree1.RootNodeName = "地区列表";
            DataTree1.NodeValueField = "PK_Area";
            DataTree1.NodeTextFiled = "AreaName";
            DataTree1.NodePKField = "PK_Area";
            DataTree1.ParentFiled = "ParentArea";
            // Reading BindDataTable here either parses the embedded XML or returns the cached
            // table.
            DataTree1.BindDataTable = BindDataTable;
            DataTree1.CheckedNodeField = this.CheckedNodeField;
            DataTree1.CheckedNodeText = this.CheckedNodeText;
            DataTree1.CheckedNodeValue = this.CheckedNodeValue;
            // The children are passed in directly, so the tree does not need TextBoxBind or
            // HiddenFieldBind to find them.
            DataTree1.BoundaTextControl = TextBox1;
            DataTree1.BoundaHFControl = HiddenField1;
            DataTree1.ShowCheckBox = this.ShowCheckBox;
            DataTree1.RelationParent = this.RelationParent;
            DataTree1.TreeWidth = this.TreeWidth;
            DataTree1.TreeHeight = this.TreeHeight;
            DataTree1.TreeLocation = this.TreeLocation;
            this.Controls.Add(DataTree1);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // The base Render is not called, so no outer tag is written: the output is the text
            // box, a non-breaking space, the hidden field and then the popup tree, in that order.
            TextBox1.RenderControl(writer);
            writer.Write("&nbsp;");
            HiddenField1.RenderControl(writer);
            DataTree1.RenderControl(writer);
        }

        /// <summary>
        /// Gets or sets text caption
        /// </summary>
        [Browsable(false)]
        public string Text
        {
            get
            {
                // GetTextBox finds the child by the ID set in CreateChildControls, so the two IDs
                // must stay equal for Text to work.
                return this.GetTextBox().Text;
            }
            set
            {
                this.GetTextBox().Text = value;
            }
        }
        /// <summary>
        /// 设置选中的节点的文本,只在ShowCheckBox=true才有效
        /// </summary>
        [Description("设置选中的节点的文本，只在ShowCheckBox=true才有效"), Category("DataTree"), Browsable(true)]
        public string CheckedNodeText
        {
            get
            {
                return this._CheckedNodeText;
            }
            set
            {
                this._CheckedNodeText = value;
            }
        }

        /// <summary>
        /// 设置选中的节点的值,只在ShowCheckBox=true才有效
        /// </summary>
        [Description("设置选中的节点的值，只在ShowCheckBox=true才有效"), Browsable(true), Category("DataTree")]
        public string CheckedNodeValue
        {
            get
            {
                return this._CheckedNodeValue;
            }
            set
            {
                this._CheckedNodeValue = value;
            }
        }
        /// <summary>
        /// 设置或获取选中的节点的标记字段,只在ShowCheckBox=true时才有效,优先级高于这SelectedNode
        /// </summary>
        [Description("设置选中的节点的字段，只在ShowCheckBox=true时才有效，优先级高于SelectedNode"), Category("DataTree"), Browsable(true)]
        public string CheckedNodeField
        {
            get
            {
                return this._CheckedNodeField;
            }
            set
            {
                this._CheckedNodeField = value;
            }
        }
        /// <summary>
        /// 绑定展开节点的级数
        /// </summary>
        [Browsable(false)]
        public int ShowLevel
        {
            get
            {
                return this._ShowLevel;
            }
            set
            {
                this._ShowLevel = value;
            }
        }
        /// <summary>
        /// 获取或设置值
        /// </summary>
        [Browsable(false)]
        public string Value
        {
            get
            {
                // Reads the hidden field that was given to the tree as its value target, so it
                // holds whatever ends up in that field on the page.
                return GetHiddenField().Value;
            }
            set
            {
                GetHiddenField().Value = value;
            }
        }
        /// <summary>
        /// 设置文本输入框的宽度
        /// </summary>
        [Description("输入框的宽度，默认为150px"), Category("IndustryTree"), Browsable(true)]
        public int TextBoxWidth
        {
            get
            {
                return this._TextBoxWidth;
            }
            set
            {
                this._TextBoxWidth = value;
            }
        }
        private int _TextBoxWidth = 150;
        /// <summary>
        /// 是否显示部门编码字段
        /// </summary>
        [Description("是否显示部门编码字段，默认为false")]
        [Browsable(true), Category("DataTree")]
        public bool ShowDataItemCode
        {
            get
            {
                return this._ShowDataItemCode;
            }
            set
            {
                this._ShowDataItemCode = value;
            }
        }
        /// <summary>
        /// Defaults to 0, which loads provinces, cities and counties; BindDataTable shows how each
        /// value limits the levels.
        /// </summary>
        private int _ShowLevel;
        private bool _ShowCheckBox = false;
        /// <summary>
        /// 获取或设置这个树是否采用CheckBox模式的树，默认为没有CheckBox的树
        /// </summary>
        [Description("是否使用CheckBox模式，默认为false"), Category("IndustryTree"), Browsable(true)]
        public bool ShowCheckBox
        {
            get
            {
                return this._ShowCheckBox;
            }
            set
            {
                this._ShowCheckBox = value;
            }
        }

        private bool _RelationParent = false;
        //是否在选中时级联选择父节点
        /// <summary>
        /// 表示节点在checkbox选择改变后，是否关联父节点
        /// </summary>
        [Browsable(true), Description("选中下级是否同时选中上级，默认为false"), Category("IndustryTree")]
        public bool RelationParent
        {
            get
            {
                return this._RelationParent;
            }
            set
            {
                this._RelationParent = value;
            }
        }
        /// <summary>
        /// 树的位置
        /// </summary>
        [Browsable(true), Description("树的位置，可选bottom|left，默认为bottom"), Category("IndustryTree")]
        public string TreeLocation
        {
            get
            {
                return this._TreeLocation;
            }
            set
            {
                this._TreeLocation = value;
            }
        }
        /// <summary>
        /// 树的宽度
        /// </summary>
        [Browsable(true), Description("树的宽度，默认为250"), Category("IndustryTree")]
        public int TreeWidth
        {
            get
            {
                return this._TreeWidth;
            }
            set
            {
                this._TreeWidth = value;
            }
        }
        /// <summary>
        /// 树的高度
        /// </summary>
        [Description("树的高度，默认为210"), Browsable(true), Category("IndustryTree")]
        public int TreeHeight
        {
            get
            {
                return this._TreeHeight;
            }
            set
            {
                this._TreeHeight = value;
            }
        }
        private bool _ShowDataItemCode = false;
        private string _TreeLocation = "bottom";
        private int _TreeWidth = 250;
        private int _TreeHeight = 210;

        private string _CheckedNodeText = string.Empty;
        private string _CheckedNodeValue = string.Empty;
        private string _CheckedNodeField = string.Empty;

        private TextBox GetTextBox()
        {
            return (TextBox)this.FindControl("TextBox1");
        }

        private HiddenField GetHiddenField()
        {
            return (HiddenField)this.FindControl("HiddenField1");
        }



        private DataTable BindDataTable
        {
            get
            {
                DataTable dt = null;
                // The table is cached in the application-wide cache under the control ID and
                // ShowLevel, so every instance and user with the same ID and level shares it.
                if (GetCache(this.ID + "TreeAreaDataTable" + this.ShowLevel) == null)//没有缓存
                {
                    // These column names must match the field names CreateChildControls gives the
                    // tree.
                    dt = new DataTable();
                    dt.Columns.Add(new DataColumn("PK_Area", Type.GetType("System.String")));
                    dt.Columns.Add(new DataColumn("AreaName", Type.GetType("System.String")));
                    dt.Columns.Add(new DataColumn("ParentArea", Type.GetType("System.String")));
                    string ResourceFileName =
                        "DalvaRix.Controls.Web.Area.area.xml";
                    System.Reflection.Assembly myAssembly = Assembly.GetExecutingAssembly();
                    Stream myStream = myAssembly.GetManifestResourceStream(ResourceFileName);

                    XmlTextReader myReader = new XmlTextReader(myStream);
                    // Each variable holds the last code seen at its level. A city row takes the
                    // most recent province as its parent and a county the most recent city, so
                    // every area must come after its parent in the XML.
                    string country = string.Empty;
                    string province = string.Empty;
                    string city = string.Empty;
                    string county = string.Empty;
                    while (myReader.Read())
                    {
                        // The country code only becomes the parent of the provinces that follow;
                        // the country itself gets no row.
                        if (myReader.NodeType == XmlNodeType.Element && myReader.Name == "country")
                        {
                            country = myReader.GetAttribute("code");
                        }
                        if (myReader.NodeType == XmlNodeType.Element && myReader.Name == "province")
                        {
                            province = myReader.GetAttribute("code");
                            DataRow myRow = dt.NewRow();
                            myRow["PK_Area"] = province;
                            myRow["ParentArea"] = country;
                            myRow["AreaName"] = myReader.GetAttribute("name");
                            dt.Rows.Add(myRow);
                        }
                        // ShowLevel 1 keeps provinces only, 2 adds cities, and 0 or any value of 3
                        // or more adds counties too. A negative value also keeps provinces only,
                        // because it is neither 0 nor greater than 1.
                        if (ShowLevel == 0 || ShowLevel > 1)
                        {
                            if (myReader.NodeType == XmlNodeType.Element && myReader.Name == "city")
                            {
                                city = myReader.GetAttribute("code");
                                DataRow cityRow = dt.NewRow();
                                cityRow["PK_Area"] = city;
                                cityRow["ParentArea"] = province;
                                cityRow["AreaName"] = myReader.GetAttribute("name");
                                dt.Rows.Add(cityRow);
                            }
                            if (ShowLevel == 0 || ShowLevel > 2)
                            {
                                if (myReader.NodeType == XmlNodeType.Element && myReader.Name == "county")
                                {
                                    county = myReader.GetAttribute("code");
                                    DataRow countyRow = dt.NewRow();
                                    countyRow["PK_Area"] = county;
                                    countyRow["ParentArea"] = city;
                                    countyRow["AreaName"] = myReader.GetAttribute("name");
                                    dt.Rows.Add(countyRow);
                                }
                            }
                        }
                    }
                    myReader.Close();

                    // Insert without an expiry keeps the table until the cache evicts it or the
                    // application restarts; the XML is not read again while the entry stays.
                    SetCache(this.ID + "TreeAreaDataTable" + this.ShowLevel, dt);
                }
                else//已经在缓存中
                {
                    // The same DataTable instance goes to every caller that shares the key, so a
                    // change made to it is seen by all of them.
                    dt = (DataTable)GetCache(this.ID + "TreeAreaDataTable" + this.ShowLevel);
                }

                return dt;
            }
        }
        private string GetAreaXml()
        {
            return "";
        }
        /// <summary>
        /// Returns null when the key was never set or the entry has been evicted, which makes
        /// BindDataTable rebuild the table.
        /// </summary>
        private static object GetCache(string CacheKey)
        {
            System.Web.Caching.Cache objCache = HttpRuntime.Cache;
            return objCache[CacheKey];
        }

        private static void SetCache(string CacheKey, object objObject)
        {
            System.Web.Caching.Cache objCache = HttpRuntime.Cache;
            objCache.Insert(CacheKey, objObject);
        }
    }

}
