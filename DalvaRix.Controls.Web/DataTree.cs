/*
 * Turns the rows of a bound DataTable into a client-side tree built by the dTree script, which the
 * control ships as an embedded web resource. During pre-render it adds stylesheet links and script
 * tags to the page header, skipping any entry that CheckContainFile reports as already present.
 * During rendering it writes one script block. That block constructs and configures a dTree
 * object, adds a fixed root node, and then walks the table depth first from RootNodePK, matching
 * each row's ParentFiled against its parent's NodePKField. The field-name properties,
 * BindDataTable and Page.Header are read only at pre-render and render time, so they must be set
 * before those phases.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.ComponentModel;

namespace DalvaRix.Controls.Web
{
     /// <summary>
     /// The control's contents are only a script block, so the tree exists only in the browser and
     /// the control reads no posted data back.
     /// </summary>
     [
        ToolboxData("<{0}:DataTree runat=server></{0}:DataTree>")
          ,
        DefaultProperty("ShowCheckBox")
          ,
        Designer(typeof(CommonDesigner))
    ]
    public class DataTree : CompositeControl
    {
        #region "变量"

        /// <summary>
        /// These three flags are written out as config.useIcons, config.useLines and
        /// config.useCheckBox in InitDTree.
        /// </summary>
        private bool _UseIcons = true;
        private bool _UseLines = true;
        private bool _ShowCheckBox = false;
        private string _TreeStyleFile = string.Empty;
        /// <summary>
        /// This id is passed as the fourth dTree constructor argument, while TreeStyleFile only
        /// swaps the stylesheet link, so the two have to be changed together.
        /// </summary>
        private string _TreeStyleId = "dtree";
        /// <summary>
        /// This is the key of the topmost parent: its direct children are the rows whose
        /// ParentFiled equals it. When it is empty, only the root node is written.
        /// </summary>
        private string _RootNodePK = string.Empty;
        private string _RootNodeCode = string.Empty;
        private string _RootNodeName = "根节点";
        /// <summary>
        /// These are column names for the node value, text, script id, lookup key, parent key and
        /// tips. The value and text names may list several columns separated by '|', which
        /// SetDataItemText joins with spaces.
        /// </summary>
        private string _NodeValueField = string.Empty;
        private string _NodeTextFiled = string.Empty;
        private string _NodeRelationField = string.Empty;
        private string _NodePKField = string.Empty;
        private string _ParentFiled = string.Empty;
        private string _DescriptionFiled = string.Empty;
        private string _DescriptionTitle = "简介";
        private bool _RelationParent = false;
        private bool _AllOpen = false;
        private string _NodeUrl = "";
        private string _NodeTarget = "";
        private string _NodeTargetFiled = "";
        private string _CheckedNodeText = string.Empty;
        private string _CheckedNodeValue = string.Empty;
        private string _CheckedNodeField = string.Empty;
        private string _NodeIconField = string.Empty;
        private string _NodeIconOpenField = string.Empty;
        private string _NodeIconPath = string.Empty;
        /// <summary>
        /// A comma-separated list of node values whose check box stays enabled; when it is empty,
        /// every node's check box is enabled.
        /// </summary>
        private string _EnableCheckValue = string.Empty;
        /// <summary>
        /// Each JsList item is a complete script tag written verbatim into the header, and each
        /// StyleSheetList item is a stylesheet URL.
        /// </summary>
        private IList<string> _JsList;
        private IList<string> _StyleSheetList;

        /// <summary>
        /// The table is read only during render, where every level of the tree is selected from it;
        /// a null table with a non-empty RootNodePK fails at the first Select.
        /// </summary>
        private DataTable _BindDataTable;

        /// <summary>
        /// These hold custom icon URLs; an empty value makes the matching property return the
        /// embedded image's web resource URL instead.
        /// </summary>
        private string m_DTreeRootImage = string.Empty;
        private string m_DTreeFolderImage = string.Empty;
        private string m_DTreeFolderOpenImage = string.Empty;
        private string m_DTreeNodeImage = string.Empty;
        private string m_DTreeJoinImage = string.Empty;
        private string m_DTreeJoinBottomImage = string.Empty;
        private string m_DTreeLineImage = string.Empty;
        private string m_DTreeMinusImage = string.Empty;
        private string m_DTreeMinusBottomImage = string.Empty;
        private string m_DTreeNoLinesMinusImage = string.Empty;
        private string m_DTreeNoLinesPlusImage = string.Empty;
        private string m_DTreePlusImage = string.Empty;
        private string m_DTreePlusBottomImage = string.Empty;
        private string m_DTreeEmptyImage = string.Empty;
        #endregion

        /// <summary>
        /// base.RenderContents is not called, so only the tree script is written inside the
        /// control's tag.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter output)
        {
            RenderTree(output);
        }

        protected override void OnPreRender(EventArgs e)
        {
            // Stylesheets are registered before scripts, so the link elements come before the
            // script tags in the header.
            base.OnPreRender(e);
            //注册css
            RegStyleSheet();
            //注册js
            RegJavaScript();
        }

        /// <summary>
        /// Created lazily, so a caller can add its own URLs before pre-render; those are emitted
        /// together with the ones InitStyleSheetList appends.
        /// </summary>
        [
                Description("Js文件列表")
                , Browsable(true)
                , Category("DataTree")
            ]
        public IList<string> StyleSheetList
        {
            get
            {
                if (_StyleSheetList == null)
                {
                    _StyleSheetList = new List<string>();
                }
                return _StyleSheetList;
            }
            set
            {
                _StyleSheetList = value;
            }
        }


        /// <summary>
        /// Entries are written into the header as literal markup, so anything a caller adds here
        /// must be a complete script tag.
        /// </summary>
        [
                Description("Js文件列表")
                , Browsable(true)
                , Category("DataTree")
            ]
        public IList<string> JsList
        {
            get
            {
                if (_JsList == null)
                {

                    _JsList = new List<string>();
                }
                return _JsList;
            }
            set
            {
                _JsList = value;
            }
        }

        #region "属性"
        [       
                Description("设置是否显示节点图标")
                , Browsable(true)
                , Category("DataTree")
                
            ]
        public bool UseIcons
        {
            get
            {
                return _UseIcons;
            }
            set
            {
                _UseIcons = value;
            }
        }

        [
                Description("设置是否显示结构连线")
                , Browsable(true)
                , Category("DataTree")
            ]
        public bool UseLines
        {
            get
            {
                return _UseLines;
            }
            set
            {
                _UseLines = value;
            }
        }

        [
                Description("设置选中的节点的文本，只在ShowCheckBox=true才有效")
                , Browsable(true)
                , Category("DataTree")
            ]
        public string CheckedNodeText
        {
            get
            {
                return _CheckedNodeText;
            }
            set
            {
                _CheckedNodeText = value;
            }
        }


        [
                Description("设置选中的节点的值，只在ShowCheckBox=true才有效")
                , Browsable(true)
                , Category("DataTree")
            ]
        public string CheckedNodeValue
        {
            get
            {
                return _CheckedNodeValue;
            }
            set
            {
                _CheckedNodeValue = value;
            }
        }

        [
               Browsable(false)
                , Category("DataTree")
                , Description("支持单选框的节点值，只在ShowCheckBox=true才有效")
           ]
        public string EnableCheckValue
        {
            get
            {
                return _EnableCheckValue;
            }
            set
            {
                _EnableCheckValue = value;
            }
        }

        [
                Description("设置选中的节点的字段，只在ShowCheckBox=true时才有效，优先级高于SelectedNode")
                , Browsable(true)
                , Category("DataTree")
            ]
        public string CheckedNodeField
        {
            get
            {
                return _CheckedNodeField;
            }
            set
            {
                _CheckedNodeField = value;
            }
        }

        [
                Description("设置节点链接指向位置")
                , Browsable(true)
                , Category("DataTree")
            ]
        public string NodeTargetField
        {
            get
            {
                return _NodeTargetFiled;
            }
            set
            {
                _NodeTargetFiled = value;
            }
        }


        [
                Browsable(true)
                , Category("DataTree")
                , Description("图标的路径")
           ]
        public string NodeIconPath
        {
            get
            {
                return _NodeIconPath;
            }
            set
            {
                _NodeIconPath = value;
            }
        }

        [
                Description("设置节点图标的字段")
                , Browsable(true)
                , Category("DataTree")
           ]
        public string NodeIconField
        {
            get
            {
                return _NodeIconField;
            }
            set
            {
                _NodeIconField = value;
            }
        }

        [
                Browsable(true)
                , Category("DataTree")
                , Description("设置节点打开图标的字段")
            ]
        public string NodeIconOpenField
        {
            get
            {
                return _NodeIconOpenField;
            }
            set
            {
                _NodeIconOpenField = value;
            }
        }

        [
            Browsable(true)
            , Category("DataTree")
            , Description("树的样式所属Id，必须和样式表文件同时设置才有效，默认为DTree标准样式表Id")
           ]
        public string TreeStyleId
        {
            get
            {
                return _TreeStyleId;
            }
            set
            {
                _TreeStyleId = value;
            }
        }

        [
                Browsable(true)
                , Category("DataTree")
                , Description("树的样式表文件，必须和树的样式所属Id同时设置才有效，默认为DTree标准样式表")
            ]
        public string TreeStyleFile
        {
            get
            {
                return _TreeStyleFile;
            }
            set
            {
                _TreeStyleFile = value;
            }
        }

        [
                Browsable(true)
                , Category("DataTree")
                , Description("描述文本的标题，默认为：简介")
            ]
        public string DescriptionTitle
        {
            get
            {
                return _DescriptionTitle;
            }
            set
            {
                _DescriptionTitle = value;
            }
        }

        [     
                Description("描述字段，可以设置多个，可以为空，形式为：字段一|field1,字段二|filed2")
                , Browsable(true)
                , Category("DataTree")
            ]
        public string DescriptionFiled
        {
            get
            {
                return _DescriptionFiled;
            }
            set
            {
                _DescriptionFiled = value;
            }
        }

        [
                Description("节点值字段，必须设置")
                , Category("DataTree")
                , Browsable(true)
            ]
        public string NodeValueField
        {
            get
            {
                return _NodeValueField;
            }
            set
            {
                _NodeValueField = value;
            }
        }

        [
                Description("节点显示文本字段，必须设置")
                , Browsable(true)
                , Category("DataTree")
            ]
        public string NodeTextFiled
        {
            get
            {
                return _NodeTextFiled;
            }
            set
            {
                _NodeTextFiled = value;
            }
        }

        [
                Browsable(true)
                , Category("DataTree")
                , Description("用于上下级节点关联信息的字段，用于javascript,默认与NodePKField相同")
           ]
        public string NodeRelationField
        {
            get
            {
                // On the first read with no value, NodePKField is copied into the backing field,
                // so the fallback is fixed at that moment and later changes to NodePKField no
                // longer affect it.
                if (_NodeRelationField == string.Empty)
                {
                    _NodeRelationField = NodePKField;
                }

                return _NodeRelationField;
            }
            set
            {
                _NodeRelationField = value;
            }
        }

        [
                Browsable(true)
                , Category("DataTree")
                , Description("用于上下级节点关联信息的字段，用于数据初始化，必须设置")
            ]
        public string NodePKField
        {
            get
            {
                return _NodePKField;
            }
            set
            {
                _NodePKField = value;
            }
        }

        [
            Browsable(true)
            , Category("DataTree")
            , Description("存放父节点信息的字段,用于查找子节点，必须设置")
            ]
        public string ParentFiled
        {
            get
            {
                return _ParentFiled;
            }
            set
            {
                _ParentFiled = value;
            }
        }

        [
                Description("根节点PK,最上级的父节点，必须设置")
                , Browsable(true)
                , Category("DataTree")
            ]
        public string RootNodePK
        {
            get
            {
                return _RootNodePK;
            }
            set
            {
                _RootNodePK = value;
            }
        }

        [
        Browsable(true)
        , Category("DataTree")
        , Description("根节点Code,最上级的父节点，默认与RootNodePK属性相同")
            ]
        public string RootNodeCode
        {
            get
            {
                // Same pattern as NodeRelationField: the first read with no code copies
                // _RootNodePK, so RootNodePK "0" with no code gives the root the script id "0".
                if (_RootNodeCode == string.Empty)
                {
                    _RootNodeCode = _RootNodePK;
                }
                return _RootNodeCode;
            }
            set
            {
                _RootNodeCode = value;
            }
        }

        [
                Browsable(true)
                , Category("DataTree")
                , Description("根节点显示名称，默认为：根节点")
            ]
        public string RootNodeName
        {
            get
            {
                return _RootNodeName;
            }
            set
            {
                _RootNodeName = value;
            }
        }

        [
                Description("是否使用CheckBox模式，默认为false")
                , Browsable(true)
                , Category("DataTree")
            ]
        public bool ShowCheckBox
        {
            get
            {
                return _ShowCheckBox;
            }
            set
            {
                _ShowCheckBox = value;
            }
        }

        [
                Description("选中下级是否同时选中上级，默认为false")
                , Browsable(true)
                , Category("DataTree")
            ]
        public bool RelationParent
        {
            get
            {
                return _RelationParent;
            }
            set
            {
                _RelationParent = value;
            }
        }

        [
                Browsable(true)
                , Category("DataTree")
                , Description("是否全部展开，默认为false")
            ]
        public bool AllOpen
        {
            get
            {
                return _AllOpen;
            }
            set
            {
                _AllOpen = value;
            }
        }

        [
                Browsable(true)
                , Category("DataTree")
                , Description("点击节点的链接显示位置：target")
           ]
        public string NodeTarget
        {
            get
            {
                return _NodeTarget;
            }
            set
            {
                _NodeTarget = value;
            }
        }

        [
                Browsable(true)
                , Category("DataTree")
                , Description("点击节点的链接或事件，默认为获取该节点信息")
            ]
        public string NodeUrl
        {
            get
            {
                return _NodeUrl;
            }
            set
            {
                _NodeUrl = value;
            }
        }

        /// <summary>
        /// Every column named in the field properties must exist in this table, or the DataRow
        /// indexer throws when the first row is written.
        /// </summary>
        [
               Description("绑定DataTable数据源")
        , Browsable(true)
            ]
        public DataTable BindDataTable
        {
            get { return _BindDataTable; }
            set { _BindDataTable = value; }
        }

        public string DTreeRootImage
        {
            // Each image getter falls back to the embedded resource URL, which is computed on
            // every read and never stored; Page must be available, which holds when InitDTree
            // reads these during rendering.
            get
            {
                if (m_DTreeRootImage == string.Empty)
                {
                    return Page.ClientScript.GetWebResourceUrl(this.GetType(), "DalvaRix.Controls.Web.DTree.root.gif");
                }
                return m_DTreeRootImage;
            }
            set
            {
                m_DTreeRootImage = value;
            }
        }

        public string DTreeFolderImage
        {
            get
            {
                if (m_DTreeFolderImage == string.Empty)
                {
                    return Page.ClientScript.GetWebResourceUrl(this.GetType(), "DalvaRix.Controls.Web.DTree.folder.gif");
                }
                return m_DTreeFolderImage;
            }
            set
            {
                m_DTreeFolderImage = value;
            }
        }

        public string DTreeFolderOpenImage
        {
            get
            {
                if (m_DTreeFolderOpenImage == string.Empty)
                {
                    return Page.ClientScript.GetWebResourceUrl(this.GetType(), "DalvaRix.Controls.Web.DTree.folderopen.gif");
                }
                return m_DTreeFolderOpenImage;
            }
            set
            {
                m_DTreeFolderOpenImage = value;
            }
        }

        public string DTreeNodeImage
        {
            get
            {
                if (m_DTreeNodeImage == string.Empty)
                {
                    return Page.ClientScript.GetWebResourceUrl(this.GetType(), "DalvaRix.Controls.Web.DTree.node.gif");
                }
                return m_DTreeNodeImage;
            }
            set
            {
                m_DTreeNodeImage = value;
            }
        }

        public string DTreeJoinImage
        {
            get
            {
                if (m_DTreeJoinImage == string.Empty)
                {
                    return Page.ClientScript.GetWebResourceUrl(this.GetType(), "DalvaRix.Controls.Web.DTree.join.gif");
                }
                return m_DTreeJoinImage;
            }
            set
            {
                m_DTreeJoinImage = value;
            }
        }

        public string DTreeJoinBottomImage
        {
            get
            {
                if (m_DTreeJoinBottomImage == string.Empty)
                {
                    return Page.ClientScript.GetWebResourceUrl(this.GetType(), "DalvaRix.Controls.Web.DTree.joinbottom.gif");
                }
                return m_DTreeJoinBottomImage;
            }
            set
            {
                m_DTreeJoinBottomImage = value;
            }
        }

        public string DTreeLineImage
        {
            get
            {
                if (m_DTreeLineImage == string.Empty)
                {
                    return Page.ClientScript.GetWebResourceUrl(this.GetType(), "DalvaRix.Controls.Web.DTree.line.gif");
                }
                return m_DTreeLineImage;
            }
            set
            {
                m_DTreeLineImage = value;
            }
        }

        public string DTreeMinusImage
        {
            get
            {
                if (m_DTreeMinusImage == string.Empty)
                {
                    return Page.ClientScript.GetWebResourceUrl(this.GetType(), "DalvaRix.Controls.Web.DTree.minus.gif");
                }
                return m_DTreeMinusImage;
            }
            set
            {
                m_DTreeMinusImage = value;
            }
        }

        public string DTreeMinusBottomImage
        {
            get
            {
                if (m_DTreeMinusBottomImage == string.Empty)
                {
                    return Page.ClientScript.GetWebResourceUrl(this.GetType(), "DalvaRix.Controls.Web.DTree.minusbottom.gif");
                }
                return m_DTreeMinusBottomImage;
            }
            set
            {
                m_DTreeMinusBottomImage = value;
            }
        }

        public string DTreeNoLinesMinusImage
        {
            get
            {
                if (m_DTreeNoLinesMinusImage == string.Empty)
                {
                    return Page.ClientScript.GetWebResourceUrl(this.GetType(), "DalvaRix.Controls.Web.DTree.nolines_minus.gif");
                }
                return m_DTreeNoLinesMinusImage;
            }
            set
            {
                m_DTreeNoLinesMinusImage = value;
            }
        }

        public string DTreeNoLinesPlusImage
        {
            get
            {
                if (m_DTreeNoLinesPlusImage == string.Empty)
                {
                    return Page.ClientScript.GetWebResourceUrl(this.GetType(), "DalvaRix.Controls.Web.DTree.nolines_plus.gif");
                }
                return m_DTreeNoLinesPlusImage;
            }
            set
            {
                m_DTreeNoLinesPlusImage = value;
            }
        }

        public string DTreePlusImage
        {
            get
            {
                if (m_DTreePlusImage == string.Empty)
                {
                    return Page.ClientScript.GetWebResourceUrl(this.GetType(), "DalvaRix.Controls.Web.DTree.plus.gif");
                }
                return m_DTreePlusImage;
            }
            set
            {
                m_DTreePlusImage = value;
            }
        }

        public string DTreePlusBottomImage
        {
            get
            {
                if (m_DTreePlusBottomImage == string.Empty)
                {
                    return Page.ClientScript.GetWebResourceUrl(this.GetType(), "DalvaRix.Controls.Web.DTree.plusbottom.gif");
                }
                return m_DTreePlusBottomImage;
            }
            set
            {
                m_DTreePlusBottomImage = value;
            }
        }

        public string DTreeEmptyImage
        {
            get
            {
                if (m_DTreeEmptyImage == string.Empty)
                {
                    return Page.ClientScript.GetWebResourceUrl(this.GetType(), "DalvaRix.Controls.Web.DTree.empty.gif");
                }
                return m_DTreeEmptyImage;
            }
            set
            {
                m_DTreeEmptyImage = value;
            }
        }

        private string DTreeJsUrl 
        {
            get 
            {
                // The resource URL is stored in ViewState, so it is computed once and travels with
                // postbacks; a missing or empty stored value is computed again.
                if (ViewState["JsUrl"] == null || ViewState["JsUrl"].ToString() == string.Empty)
                {
                    ViewState["JsUrl"] = Page.ClientScript.GetWebResourceUrl(this.GetType(), "DalvaRix.Controls.Web.DTree.dtree.js");
                }
                return ViewState["JsUrl"].ToString();
            }
        }

        private string MouseTipsJsUrl
        {
            get
            {
                // Same caching as DTreeJsUrl, used for the tips script.
                if (ViewState["MouseTipsJsUrl"] == null || ViewState["MouseTipsJsUrl"].ToString() == string.Empty)
                {
                    ViewState["MouseTipsJsUrl"] = Page.ClientScript.GetWebResourceUrl(this.GetType(), "DalvaRix.Controls.Web.MouseTips.MouseTips.js");
                }
                return ViewState["MouseTipsJsUrl"].ToString();
            }
        }
        #endregion

        #region Page初始化
        /// <summary>
        /// Runs InitJsList to append the needed tags, then adds every JsList entry to the header in
        /// order, each as a literal followed by a line break. Page.Header is null unless the page
        /// has a server-side head element, so such a head is required.
        /// </summary>
        private void RegJavaScript()
        {
            InitJsList();
            int jsCount = JsList.Count;

            // This loop covers entries a caller placed in JsList as well as those InitJsList just
            // added.
            for (int i = 0; i <= jsCount - 1; i++)
            {
                Page.Header.Controls.Add(new LiteralControl(JsList[i] + "\r\n"));
            }
        }

        private void InitJsList()
        {
            string jsTag;
            // The tips script is needed only when descriptions are configured, which is the same
            // condition that sets useShowTips in InitDTree. It is added first, so it comes before
            // the dTree script.
            if (DescriptionFiled != string.Empty)
            {
                jsTag = "<script type=\"text/javascript\" src=\"" + MouseTipsJsUrl + "\" charset=\"gb2312\"></script>";
                if (!CheckContainFile.CheckContainJsFile(jsTag, Page))
                {
                    JsList.Add(jsTag);
                }
            }

            jsTag = "<script type=\"text/javascript\" src=\"" + DTreeJsUrl + "\"></script>";
            // The dTree script tag is appended only when CheckContainJsFile returns false for its
            // URL.
            if (!CheckContainFile.CheckContainJsFile(DTreeJsUrl, Page))
            {
                JsList.Add(jsTag);
            }
        }

        /// <summary>
        /// Runs InitStyleSheetList, then turns every StyleSheetList URL into an HtmlLink with rel
        /// and type attributes and appends it to the header.
        /// </summary>
        private void RegStyleSheet()
        {
            InitStyleSheetList();
            int styleCount = StyleSheetList.Count;

            for (int i = 0; i <= styleCount - 1; i++)
            {
                System.Web.UI.HtmlControls.HtmlLink link = new System.Web.UI.HtmlControls.HtmlLink();
                link.Href = StyleSheetList[i];
                link.Attributes.Add("rel", "stylesheet");
                link.Attributes.Add("type", "text/css");
                Page.Header.Controls.Add(link);
                // A line-break literal follows each link in the header markup.
                Page.Header.Controls.Add(new LiteralControl("\r\n"));
            }
        }

        /// <summary>
        /// The tree stylesheet comes first and the tips stylesheet second, the latter only when
        /// DescriptionFiled is set. Each is appended only when CheckContainStyle returns false for
        /// its URL.
        /// </summary>
        private void InitStyleSheetList()
        {
            string treeCss = GetStyleSheetUrl();
            if (!CheckContainFile.CheckContainStyle(treeCss, Page))
            {
                StyleSheetList.Add(treeCss);
            }

            if (DescriptionFiled != string.Empty)
            {
                string tipsCss = Page.ClientScript.GetWebResourceUrl(this.GetType(), "DalvaRix.Controls.Web.MouseTips.MouseTips.css");
                if (!CheckContainFile.CheckContainStyle(tipsCss, Page))
                {
                    StyleSheetList.Add(tipsCss);
                }
            }
        }

        private string GetStyleSheetUrl()
        {
            string styleUrl;
            // A TreeStyleFile, when set, is used as given and replaces the embedded dtree.css
            // rather than adding to it.
            if (TreeStyleFile == string.Empty)
            {
                styleUrl = Page.ClientScript.GetWebResourceUrl(this.GetType(), "DalvaRix.Controls.Web.DTree.dtree.css");
            }
            else
            {
                styleUrl = TreeStyleFile;
            }
            return styleUrl;
        }

        #endregion

        #region 数据处理
        /// <summary>
        /// Builds the tips HTML for one row from "label|column" pairs separated by commas. For
        /// example, "Dept|DeptName,Phone|Tel" on a row with Sales and 123 gives
        /// "Dept:Sales&lt;br/&gt;Phone:123&lt;br/&gt;". With no DescriptionFiled it returns an
        /// empty string.
        /// </summary>
        private string SetDesciptionText(DataRow deptDr)
        {
            string returnVal = "";
            if (DescriptionFiled != string.Empty)
            {
                string[] ss = DescriptionFiled.Split(',');

                for (int i = 0; i <= ss.Length - 1; i++)
                {
                    string[] sss = ss[i].Split('|');
                    // Labels are written as given and values are HTML-encoded. A pair without '|'
                    // throws IndexOutOfRangeException at sss[1], and an unknown column throws
                    // ArgumentException from the row indexer.
                    returnVal += sss[0].ToString() + ":" + HttpUtility.HtmlEncode(deptDr[sss[1].ToString()].ToString()) + "<br/>";
                }
            }
            return returnVal;
        }

        /// <summary>
        /// The link returned here is later JavaScript-string-encoded once more as an argument of
        /// the add call in SetChildNode.
        /// </summary>
        private string SetNodeUrl(DataRow deptDr)
        {
            string returnVal = NodeUrl;
            // Without a NodeUrl, each node links to "#".
            if (returnVal == string.Empty)
            {
                returnVal = "#";
            }
            else
            {
                // NodeUrl is a template followed by column names, e.g.
                // "show.aspx?id={0}&n={1}|Id|Name" on a row (5, x y) gives "show.aspx?id=5&n=x+y":
                // column values are URL-encoded, or, in a "javascript:" template, encoded for a
                // JavaScript string (with '%' escaped, since the browser decodes the URL first).
                string[] urlArray = returnVal.Split('|');
                bool isScript = urlArray[0].StartsWith("javascript:", StringComparison.OrdinalIgnoreCase);
                int urlCount = urlArray.Length;

                // A template with no '|' is returned unchanged, including any placeholders it
                // contains.
                if (urlCount > 1)
                {
                    returnVal = urlArray[0];
                    for (int i = 1; i <= urlCount - 1; i++)
                    {
                        // Each listed column must exist in the row; a DBNull cell becomes an empty
                        // string.
                        string rplStr = deptDr[urlArray[i]].ToString();
                        rplStr = isScript ? HttpUtility.JavaScriptStringEncode(rplStr).Replace("%", "%25") : HttpUtility.UrlEncode(rplStr);
                        // Column i fills placeholder {i-1}, and every occurrence of that
                        // placeholder is replaced. Placeholders with no matching column stay
                        // literal.
                        string rplNewStr = "{" + (i - 1) + "}";
                        returnVal = returnVal.Replace(rplNewStr, rplStr);
                    }
                }
            }
            return returnVal;
        }

        /// <summary>
        /// Prepares a value for a single-quoted DataTable filter literal by doubling its quotes, so
        /// O'Neil becomes O''Neil. A null value gives an empty string.
        /// </summary>
        private static string EscapeFilterValue(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            return value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Writes one add call per child of NodePK and recurses into each child that has children
        /// of its own. Nodes therefore come out depth first, each parent before its children.
        /// NodeCode is the parent's NodeRelationField value, which serves as the parent id on the
        /// script side. The parent links must form a tree: a row reachable from itself makes the
        /// recursion never end.
        /// </summary>
        private void SetChildNode(HtmlTextWriter output, string NodePK, string NodeCode)
        {
            // An empty key ends the branch; this is how an empty RootNodePK yields a tree that
            // holds only the root.
            if (NodePK != "")
            {
                DataTable atTable = BindDataTable;
                // Children are found with a filter over the whole table, which is scanned again at
                // every level. For example, ParentFiled "ParentId" and key 7 give the filter
                // ParentId = '7'.
                DataRow[] atDrs = atTable.Select(ParentFiled + " = '" + EscapeFilterValue(NodePK) + "'");

                if (atDrs.Length > 0)
                {
                    for (int i = 0; i <= atDrs.Length - 1; i++)
                    {

                        // Text and value may each join several columns; see SetDataItemText.
                        string DataItemText = SetDataItemText(atDrs[i], NodeTextFiled);
                        string DataItemValue = SetDataItemText(atDrs[i], NodeValueField);
                        string DataItemDesc = SetDesciptionText(atDrs[i]);
                        string DataItemUrl = SetNodeUrl(atDrs[i]);
                        // With no NodeTargetField every node opens its link in NodeTarget, or in a
                        // frame named "right" when NodeTarget is empty.
                        string nodeTarget = NodeTarget != "" ? NodeTarget : "right";
                        // A target column overrides the default for every row, even when its cell
                        // is empty.
                        if (NodeTargetField != "")
                        {
                            nodeTarget = atDrs[i][NodeTargetField].ToString();
                        }

                        // Example: EnableCheckValue "2,5" becomes ",2,5,", and a node with value
                        // "5" is enabled because ",5," is found. Wrapping the list in commas keeps
                        // "5" from also matching "15".
                        bool enableCheck = true;
                        if (EnableCheckValue != string.Empty)
                        {
                            enableCheck = false;
                            EnableCheckValue = "," + EnableCheckValue + ",";

                            if (EnableCheckValue.Contains("," + DataItemValue + ","))
                            {
                                enableCheck = true;
                            }
                        }

                        // The checked state is asked for even when ShowCheckBox is false;
                        // SetNodeChecked then returns false.
                        bool DataItemChecked = SetNodeChecked(atDrs[i], DataItemText, DataItemValue);

                        string NodeIconImg = string.Empty;
                        //节点图标
                        if (NodeIconField != string.Empty)
                        {
                            // Icon cells hold file names that are appended directly to
                            // NodeIconPath, so the path needs its own trailing slash: "/img/" and
                            // "dept.gif" give "/img/dept.gif". An empty cell stays empty, without
                            // the path.
                            NodeIconImg = atDrs[i][NodeIconField].ToString();
                            if (NodeIconImg != "")
                            {
                                NodeIconImg = _NodeIconPath + NodeIconImg;
                            }
                        }

                        string NodeIconImgOpen = string.Empty;
                        //节点打开图标
                        if (NodeIconOpenField != string.Empty)
                        {
                            // The open-state icon follows the same rule, with its own column.
                            NodeIconImgOpen = atDrs[i][NodeIconOpenField].ToString();
                            if (NodeIconImgOpen != "")
                            {
                                NodeIconImgOpen = _NodeIconPath + NodeIconImgOpen;
                            }
                        }

                        // The arguments, in order, are: the node id from NodeRelationField, the
                        // parent id, text, URL, value, an empty string, description, target, icon
                        // and open icon. Three JavaScript booleans follow: AllOpen, checked and
                        // enabled. The text is HTML-encoded before JavaScript encoding. The
                        // description is already HTML with encoded values, so it is only
                        // JavaScript-encoded.
                        output.WriteLine("d" + ClientID + ".add(\"" + HttpUtility.JavaScriptStringEncode(atDrs[i][NodeRelationField].ToString()) + "\",\""
                            + HttpUtility.JavaScriptStringEncode(NodeCode) + "\",\"" + HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlEncode(DataItemText)) + "\",\"" + HttpUtility.JavaScriptStringEncode(DataItemUrl) + "\",\""
                            + HttpUtility.JavaScriptStringEncode(DataItemValue) + "\",\"\",\"" + HttpUtility.JavaScriptStringEncode(DataItemDesc) + "\",\"" + HttpUtility.JavaScriptStringEncode(nodeTarget) + "\",\"" + HttpUtility.JavaScriptStringEncode(NodeIconImg)
                            + "\",\"" + HttpUtility.JavaScriptStringEncode(NodeIconImgOpen) + "\"," + _AllOpen.ToString().ToLower() + "," + DataItemChecked.ToString().ToLower() + "," + enableCheck.ToString().ToLower() + ");"
                        );

                        // This second lookup, by the row's NodePKField value, only decides whether
                        // to recurse; the recursive call then runs the same Select again.
                        DataRow[] atDrsOther = atTable.Select(ParentFiled + " = '" + EscapeFilterValue(atDrs[i][_NodePKField]) + "'");
                        if (atDrsOther.Length > 0)
                        {
                            // The row's key is passed to find its children, and its
                            // NodeRelationField value is passed as their parent id.
                            SetChildNode(output, atDrs[i][_NodePKField].ToString(), atDrs[i][NodeRelationField].ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The order of precedence is CheckedNodeField, then CheckedNodeValue, then
        /// CheckedNodeText. Only the first non-empty one is consulted, and none applies unless
        /// ShowCheckBox is true.
        /// </summary>
        private bool SetNodeChecked(DataRow deptDr, string DataItemText, string DataItemValue)
        {
            bool returnVal = false;

            if (ShowCheckBox)
            {
                if (CheckedNodeField != string.Empty)
                {
                    // "True" in any case or "1" checks the node; null or any other value leaves
                    // it unchecked.
                    string flag = deptDr[CheckedNodeField].ToString();
                    returnVal = flag == "1" || flag.Equals("true", StringComparison.OrdinalIgnoreCase);
                }
                else
                {
                    if (CheckedNodeValue != string.Empty)
                    {
                        // Values are separated by '|' and compared exactly and case-sensitively,
                        // so "3|7" checks the nodes whose value is "3" or "7".
                        string[] ss = CheckedNodeValue.Split('|');
                        for (int i = ss.Length, j = 0; j <= i - 1; j++)
                        {
                            if (ss[j] == DataItemValue)
                            {
                                returnVal = true;
                                break;
                            }
                        }
                    }
                    else if (CheckedNodeText != string.Empty)
                    {
                        // This compares against the joined display text from SetDataItemText
                        // before any encoding, so a text made from several columns must be given
                        // with its single spaces.
                        string[] ss = CheckedNodeText.Split('|');
                        for (int i = ss.Length, j = 0; j <= i - 1; j++)
                        {
                            if (ss[j] == DataItemText)
                            {
                                returnVal = true;
                                break;
                            }
                        }
                    }
                }
            }
            return returnVal;
        }

        /// <summary>
        /// Joins the values of one or more '|'-separated columns with single spaces, so "Code|Name"
        /// on (A1, Sales) gives "A1 Sales". A DBNull cell contributes an empty string, which leaves
        /// a doubled space.
        /// </summary>
        private string SetDataItemText(DataRow deptDr, string NodeFiled)
        {
            string dataItemText = "";
            string[] di = NodeFiled.Split('|');
            int ditCount = di.Length;
            if (ditCount > 1)
            {
                for (int i = 0; i <= ditCount - 1; i++)
                {
                    dataItemText += deptDr[di[i]].ToString() + " ";
                }
                // Drops the space that was added after the last column.
                dataItemText = dataItemText.Substring(0, dataItemText.Length - 1);
            }
            else
            {
                // A single name is read directly; an empty or unknown field name throws
                // ArgumentException from the row indexer.
                dataItemText = deptDr[NodeFiled].ToString();
            }
            return dataItemText;
        }
        #endregion

        #region TreeControls
        /// <summary>
        /// The order matters: the object must be constructed and configured before any node is
        /// added, and written out only after all nodes exist.
        /// </summary>
        protected virtual void RenderTree(HtmlTextWriter output)
        {
            output.WriteLine("<script type=\"text/javascript\">");
            InitDTree(output);
            SetNode(output);

            // document.write outputs the finished tree at the script's position while the page is
            // being parsed.
            output.WriteLine("document.write(d" + ClientID + ");");
            output.WriteLine("</script>");
        }

        protected void InitDTree(HtmlTextWriter output)
        {
            // The script variable is "d" plus ClientID, assigned without var, so it is a global.
            // ClientID keeps two trees on one page apart, and the same name is passed as the first
            // constructor argument.
            output.WriteLine("d" + ClientID + " = new dTree(\"d" + ClientID + "\",\"dtree_" + ClientID + "\"" + ",\"" + DescriptionTitle + "\",\"" + TreeStyleId + "\");");
            output.WriteLine("d" + ClientID + ".config.inOrder = true;");
            // Booleans become JavaScript literals through a lowercased ToString, turning True into
            // true.
            output.WriteLine("d" + ClientID + ".config.useCheckBox = " + ShowCheckBox.ToString().ToLower() + ";");
            output.WriteLine("d" + ClientID + ".config.useRelationParent = " + RelationParent.ToString().ToLower() + ";");
            output.WriteLine("d" + ClientID + ".config.useLines = " + UseLines.ToString().ToLower() + ";");
            output.WriteLine("d" + ClientID + ".config.useIcons = " + UseIcons.ToString().ToLower() + ";");

            // Every icon URL is written, whether custom or the embedded default, regardless of
            // UseIcons and UseLines.
            output.WriteLine("d" + ClientID + ".icon.root = '" + DTreeRootImage.ToString() + "';");
            output.WriteLine("d" + ClientID + ".icon.folder = '" + DTreeFolderImage.ToString() + "';");
            output.WriteLine("d" + ClientID + ".icon.folderOpen = '" + DTreeFolderOpenImage.ToString() + "';");
            output.WriteLine("d" + ClientID + ".icon.node = '" + DTreeNodeImage.ToString() + "';");
            output.WriteLine("d" + ClientID + ".icon.empty = '" + DTreeEmptyImage.ToString() + "';");
            output.WriteLine("d" + ClientID + ".icon.line = '" + DTreeLineImage.ToString() + "';");
            output.WriteLine("d" + ClientID + ".icon.join = '" + DTreeJoinImage.ToString() + "';");
            output.WriteLine("d" + ClientID + ".icon.joinBottom = '" + DTreeJoinBottomImage.ToString() + "';");
            output.WriteLine("d" + ClientID + ".icon.plus = '" + DTreePlusImage.ToString() + "';");
            output.WriteLine("d" + ClientID + ".icon.plusBottom = '" + DTreePlusBottomImage.ToString() + "';");
            output.WriteLine("d" + ClientID + ".icon.minus = '" + DTreeMinusImage.ToString() + "';");
            output.WriteLine("d" + ClientID + ".icon.minusBottom = '" + DTreeMinusBottomImage.ToString() + "';");
            output.WriteLine("d" + ClientID + ".icon.nlPlus = '" + DTreeNoLinesPlusImage.ToString() + "';");
            output.WriteLine("d" + ClientID + ".icon.nlMinus = '" + DTreeNoLinesMinusImage.ToString() + "';");

            // Tips are enabled only when DescriptionFiled is set, the same condition that
            // registers the tips script and stylesheet.
            if (DescriptionFiled != string.Empty)
            {
                output.WriteLine("d" + ClientID + ".config.useShowTips = true;");
            }
        }

        protected void SetNode(HtmlTextWriter output)
        {
            // The root node gets RootNodeCode as its id and "-1" as its parent. Top-level rows are
            // found in the table by RootNodePK but attached on the script side under RootNodeCode.
            output.WriteLine("d" + ClientID + ".add('" + HttpUtility.JavaScriptStringEncode(RootNodeCode) + "','-1','" + HttpUtility.JavaScriptStringEncode(RootNodeName) + "');");
            SetChildNode(output, RootNodePK, RootNodeCode);
        }
        #endregion
    }
}
