/*
 * Wraps one DropList as a composite area picker whose province, city and county rows are read from
 * an XML resource embedded in the assembly. CreateChildControls builds the inner list and hands it
 * the list names from GetSelectItems, the column names and the table from AreaDataTable. ShowLevel
 * and UseCookie are read at that moment, so they must be set before child controls are created.
 * The parsed table is kept in HttpRuntime.Cache under a key made of the control ID and ShowLevel,
 * so instances sharing both reuse one table. Text and SText pass through to the inner list found
 * by the ID "DP1".
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using System.IO;
using System.Reflection;
using System.ComponentModel;
using DalvaRix.Common;

namespace DalvaRix.Controls.Web
{
    [
        DefaultProperty("Text"),
        ToolboxData("<{0}:AreaDropList runat=server></{0}:AreaDropList>")
    ]
    public class AreaDropList : CompositeControl
    {
        /// <summary>
        /// Set by CreateChildControls and drawn directly by Render.
        /// </summary>
        private DropList _DP1;

        /// <summary>
        /// 设置或获取选中项的值
        /// </summary>
        public string Text
        {
            get
            {
                // Looks up the inner list by the fixed ID "DP1" given in CreateChildControls, so
                // that ID and these accessors must change together; the value is the inner list's
                // comma-joined selected values.
                DropList l = (DropList)this.FindControl("DP1");
                return l.Text;
            }

            set
            {
                DropList l = (DropList)this.FindControl("DP1");
                l.Text = value;
            }
        }

        /// <summary>
        /// 设置或获取选中项的文本
        /// </summary>
        public string SText
        {
            get
            {
                // Read-only here; the inner list fills it on postback from its hidden field.
                DropList l = (DropList)this.FindControl("DP1");
                return l.SText;
            }

        }

        /// <summary>
        /// Calling EnsureChildControls on any access to Controls makes sure the inner list exists
        /// before it is searched or rendered.
        /// </summary>
        public override ControlCollection Controls
        {
            get
            {
                EnsureChildControls();
                return base.Controls;
            }
        }

        /// <summary>
        /// Clears first so a repeated call does not add a second "DP1"; the column names set below
        /// must match the ones AreaDataTable creates.
        /// </summary>
        protected override void CreateChildControls()
        {
            this.Controls.Clear();

            _DP1 = new DropList();
            _DP1.ID = "DP1";
            // Example: ShowLevel 2 gives "prov,city", so only two select boxes are drawn.
            _DP1.SelectItems = GetSelectItems();
            _DP1.ParentField = "ParentArea";
            _DP1.ValueField = "PK_Area";
            _DP1.TextField = "AreaName";
            // Passed to the client script as the top-level parent value; it is fixed here and not
            // read from the XML.
            _DP1.TopParentValue = "86";
            _DP1.UseCookie = this.UseCookie;
            _DP1.ListDataTable = AreaDataTable;

            this.Controls.Add(_DP1);


        }

        /// <summary>
        /// Writes only the inner list, without the outer tag the base control would otherwise wrap
        /// around it.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            _DP1.RenderControl(writer);
        }

        /// <summary>
        /// Builds a flat table with one row per area (code, name, parent code) from the embedded
        /// XML, filtered by ShowLevel, or returns the cached copy.
        /// </summary>
        private DataTable AreaDataTable
        {
            get
            {
                DataTable tab = null;

                // Example key: ID "Area1" with ShowLevel 2 gives "Area1DropAreaDataTable2"; a
                // different ID or level builds and caches its own table.
                if (GetCache(this.ID + "DropAreaDataTable" + ShowLevel) == null)
                {
                    tab = new DataTable();
                    tab.Columns.Add(new DataColumn("PK_Area", System.Type.GetType("System.String")));
                    tab.Columns.Add(new DataColumn("AreaName", System.Type.GetType("System.String")));
                    tab.Columns.Add(new DataColumn("ParentArea", System.Type.GetType("System.String")));

                    //通过反射读取访问XML资源
                    string strresource = "DalvaRix.Controls.Web.Area.area.xml";
                    Assembly assembly = Assembly.GetExecutingAssembly();
                    // The manifest resource name must match the namespace and folder the XML file
                    // is embedded under.
                    Stream stream = assembly.GetManifestResourceStream(strresource);

                    XmlTextReader TextReader = new XmlTextReader(stream);
                    string parent = string.Empty;
                    string prov = string.Empty;
                    string city = string.Empty;
                    string conty = string.Empty;

                    // Elements are read in document order, so parent, prov and city hold the code
                    // of the last such element seen; with counties nested in cities, cities in
                    // provinces and provinces in a country, that is the enclosing one, which is
                    // how each row finds its parent without tracking depth.
                    while (TextReader.Read())
                    {
                        if ((TextReader.NodeType == XmlNodeType.Element) && (TextReader.Name == "country"))
                        {
                            parent = TextReader.GetAttribute("code");
                        }

                        if ((TextReader.NodeType == XmlNodeType.Element) && (TextReader.Name == "province"))
                        {
                            prov = TextReader.GetAttribute("code");

                            // Provinces are added at every ShowLevel, each with the current
                            // country code as parent.
                            DataRow ROW1 = tab.NewRow();
                            ROW1["PK_Area"] = prov;
                            ROW1["ParentArea"] = parent;
                            ROW1["AreaName"] = TextReader.GetAttribute("name");

                            tab.Rows.Add(ROW1);
                        }

                        // ShowLevel 0 (the default) or 2 and above admits cities, and 0 or 3 and
                        // above admits counties, so 0 means all three levels and 1 means provinces
                        // only.
                        if (ShowLevel == 0 || ShowLevel > 1)
                        {
                            if ((TextReader.NodeType == XmlNodeType.Element) && (TextReader.Name == "city"))
                            {
                                city = TextReader.GetAttribute("code");

                                DataRow ROW2 = tab.NewRow();
                                ROW2["PK_Area"] = city;
                                ROW2["ParentArea"] = prov;
                                ROW2["AreaName"] = TextReader.GetAttribute("name");

                                tab.Rows.Add(ROW2);
                            }

                            if (ShowLevel == 0 || ShowLevel > 2)
                            {
                                if ((TextReader.NodeType == XmlNodeType.Element) && (TextReader.Name == "county"))
                                {
                                    conty = TextReader.GetAttribute("code");

                                    DataRow ROW3 = tab.NewRow();
                                    ROW3["PK_Area"] = conty;
                                    ROW3["ParentArea"] = city;
                                    ROW3["AreaName"] = TextReader.GetAttribute("name");

                                    tab.Rows.Add(ROW3);
                                }
                            }
                        }
                    }

                    TextReader.Close();

                    // Inserted with no expiration or dependency given.
                    SetCache(this.ID + "DropAreaDataTable" + ShowLevel, tab);
                }
                else
                {
                    tab = (System.Data.DataTable)GetCache(this.ID + "DropAreaDataTable" + ShowLevel);
                }

                return tab;
            }
        }

        /// <summary>
        /// 城市级数，1之为省级，2为到市级，3为到城区
        /// </summary>
        [
            Browsable(false)
        ]
        public int ShowLevel
        {
            // Kept in view state under ID + "ShowLevel", so the ID must be set before this
            // property or the value is looked up under another key; unset reads as 0, which
            // GetSelectItems and AreaDataTable both treat as all levels.
            get
            {
                if (this.ViewState[this.ID + "ShowLevel"] != null)
                {
                    return int.Parse(this.ViewState[this.ID + "ShowLevel"].ToString());
                }
                else
                {
                    return 0;
                }
            }
            set { this.ViewState[this.ID + "ShowLevel"] = value; }
        }

        /// <summary>
        /// 是否使用Cookie
        /// </summary>
        [
        Description("是否使用Cookie"),
        Category("DataTree"),
        Browsable(true)
        ]
        public bool UseCookie
        {
            // Unset reads as true; the value is copied into the inner list only when that list is
            // created.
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

        protected override void RenderContents(HtmlTextWriter output)
        {
            output.Write(this.Text);
        }

        #region -- 下拉项列表相关 --

        /// <summary>
        /// 获取下拉框列表项字符串
        /// </summary>
        /// <returns></returns>
        private string GetSelectItems()
        {
            // ShowLevel 0 or less gives all three names; 1 gives "prov", 2 gives "prov,city", and
            // 3 or more gives all three.
            string items = "prov,city,county";
            string[] srtItems = items.Split(',');
            string rItems = string.Empty;

            if (srtItems.Length > 0)
            {
                if (ShowLevel <= 0)
                {
                    rItems = items;
                }
                else
                {
                    if (ShowLevel > 0)
                    {
                        rItems += srtItems[0] + ",";
                    }

                    if (ShowLevel > 1)
                    {
                        rItems += srtItems[1] + ",";
                    }

                    if (ShowLevel > 2)
                    {
                        rItems += srtItems[2] + ",";
                    }

                    if (rItems != string.Empty)
                    {
                        // Drops the comma left after the last name.
                        rItems = rItems.Substring(0, rItems.Length - 1);
                    }
                }
            }

            return rItems;
        }

        #endregion

        #region -- 缓存相关 --

        /// <summary>
        /// 获取缓存
        /// </summary>
        private static object GetCache(string CacheKey)
        {
            // HttpRuntime.Cache is shared by the whole application, so a cached table serves every
            // page and user.
            System.Web.Caching.Cache objCache = HttpRuntime.Cache;
            return objCache[CacheKey];
        }

        /// <summary>
        /// 缓存设置
        /// </summary>
        private static void SetCache(string CacheKey, object objObject)
        {
            System.Web.Caching.Cache objCache = System.Web.HttpRuntime.Cache;
            objCache.Insert(CacheKey, objObject);
        }

        #endregion
    }
}
