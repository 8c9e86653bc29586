/*
 * Shows a cascading area selection (province, city, county) by wrapping a single DropList child
 * with the ID "DP1". CreateChildControls sets up that child with the level keys from
 * GetSelectItems, the column names, a top parent value and a DataTable built from an embedded XML
 * resource. That table is cached application-wide. Text and SText reach the child through
 * FindControl("DP1"), and the Controls override makes sure the child exists before those lookups.
 * ShowLevel and UseCookie live in ViewState keyed by the control's ID, and CreateChildControls
 * reads them only once, so they must be set before the children are built.
 */
using System;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Web.UI;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Data;

namespace DalvaRix.Controls.Web
{
    /// <summary>
    /// 绑定省市县三级下拉列表控件
    /// </summary>
    [ToolboxData("<{0}:AreaDropList runat=server></{0}:AreaDropList>")]
    [DefaultProperty("Text")]
    public class AreaDropList : CompositeControl
    {
        /// <summary>
        /// The only child control; Render writes it directly instead of going through the Controls
        /// collection.
        /// </summary>
        private DropList _DP1;
        public string Text
        {
            get
            {
                // The cast assumes the control found under "DP1" is the DropList added in
                // CreateChildControls.
                return ((DropList)this.FindControl("DP1")).Text;
            }
            set
            {
                ((DropList)this.FindControl("DP1")).Text = value;
            }
        }
        /// <summary>
        /// Read-only; it passes through whatever the DropList exposes as SText.
        /// </summary>
        public string SText
        {
            get
            {
                return ((DropList)this.FindControl("DP1")).SText;
            }
        }
        public override ControlCollection Controls
        {
            get
            {
                // Building the children on every access means FindControl("DP1") and Render see
                // the DropList even when they run before the normal creation point.
                this.EnsureChildControls();
                return base.Controls;
            }
        }
        protected override void CreateChildControls()
        {
            // Clearing first keeps a repeated call from adding a second "DP1" child.
            this.Controls.Clear();
            _DP1 = new DropList();

            _DP1.ID = "DP1";
            // A comma list of level keys taken from ShowLevel; for example, ShowLevel 2 gives
            // "prov,city".
            _DP1.SelectItems = GetSelectItems();
            _DP1.ParentField = "ParentArea";
            _DP1.PleaseSelect = "-请选择-";
            _DP1.ValueField = "PK_Area";
            _DP1.TextField = "AreaName";
            // Province rows carry their enclosing country element's code as ParentArea, so this
            // value decides which rows count as the first level.
            _DP1.TopParentValue = "86";
            _DP1.UseCookie = this.UseCookie;
            // Reading the property builds the table on first use and returns the cached table
            // after that.
            _DP1.ListDataTable = this.AreaDataTable;
            this.Controls.Add(_DP1);
        }
        protected override void Render(HtmlTextWriter writer)
        {
            // Only the DropList is written, so no outer tag for this control and no RenderContents
            // output appear.
            _DP1.RenderControl(writer);
        }

        #region Provider
        /// <summary>
        /// Builds a flat table of PK_Area / AreaName / ParentArea rows from the embedded area XML,
        /// then caches it application-wide under ID + "DropAreaDataTable" + ShowLevel, so controls
        /// with the same ID but different ShowLevel each get their own table.
        /// </summary>
        private System.Data.DataTable AreaDataTable
        {
            get
            {
                System.Data.DataTable dt = null;
                // Each distinct ID and ShowLevel pair gets its own cache entry; the first request
                // builds the table and later requests reuse it.
                if (GetCache(this.ID + "DropAreaDataTable" + this.ShowLevel) == null)
                {
                    dt = new System.Data.DataTable();

                    dt.Columns.Add(new System.Data.DataColumn("PK_Area", System.Type.GetType("System.String")));
                    dt.Columns.Add(new System.Data.DataColumn("AreaName", System.Type.GetType("System.String")));
                    dt.Columns.Add(new System.Data.DataColumn("ParentArea", System.Type.GetType("System.String")));

                    string xmlTree = "DalvaRix.Controls.Web.Area.area.xml";
                    Assembly a = Assembly.GetExecutingAssembly();
                    Stream sArea = a.GetManifestResourceStream(xmlTree);
                    XmlTextReader xtr = new XmlTextReader(sArea);
                    // The reader walks the XML in document order, so each variable holds the code
                    // of the last element seen at that level. A city read after a province with
                    // code X gets ParentArea X.
                    string sCountry = string.Empty;
                    string sProv = string.Empty;
                    string sCity = string.Empty;
                    string sCounty = string.Empty;

                    while (xtr.Read())
                    {
                        // A country element adds no row; it only supplies the parent code for the
                        // provinces that follow.
                        if (xtr.NodeType == XmlNodeType.Element && xtr.Name == "country")
                        {
                            sCountry = xtr.GetAttribute("code");
                        }
                        if (xtr.NodeType == XmlNodeType.Element && xtr.Name == "province")
                        {
                            sProv = xtr.GetAttribute("code");

                            DataRow dr = dt.NewRow();
                            dr["PK_Area"] = sProv;
                            dr["ParentArea"] = sCountry;
                            dr["AreaName"] = xtr.GetAttribute("name");
                            dt.Rows.Add(dr);
                        }

                        // ShowLevel 0 keeps all levels, 1 keeps provinces only, 2 adds cities, and
                        // 3 or more adds counties.
                        if (this.ShowLevel == 0 || this.ShowLevel > 1)
                        {
                            if (xtr.NodeType == XmlNodeType.Element && xtr.Name == "city")
                            {

                                sCity = xtr.GetAttribute("code");

                                DataRow dr = dt.NewRow();
                                dr["PK_Area"] = sCity;
                                dr["ParentArea"] = sProv;
                                dr["AreaName"] = xtr.GetAttribute("name");
                                dt.Rows.Add(dr);

                            }

                            if (this.ShowLevel == 0 || this.ShowLevel > 2)
                            {
                                if (xtr.NodeType == XmlNodeType.Element && xtr.Name == "county")
                                {
                                    sCounty = xtr.GetAttribute("code");

                                    DataRow dr = dt.NewRow();
                                    dr["PK_Area"] = sCounty;
                                    dr["ParentArea"] = sCity;
                                    dr["AreaName"] = xtr.GetAttribute("name");
                                    dt.Rows.Add(dr);
                                }

                            }

                        }
                    }

                    xtr.Close();

                    // The cached table is shared by every request and every instance with the same
                    // key, so changing it affects all of them.
                    SetCache(this.ID + "DropAreaDataTable" + this.ShowLevel, dt);
                }
                else
                {
                    dt = (DataTable)GetCache(this.ID + "DropAreaDataTable" + this.ShowLevel);
                }

                return dt;
            }
        }
        #endregion

        #region utility Functions
        /// <summary>
        /// 默认级别是三级，
        /// 也可以根据需要指定级别
        /// </summary>
        [Browsable(false)]
        public int ShowLevel
        {
            get
            {
                // With no stored value this returns 0, which the table builder and GetSelectItems
                // treat as all three levels.
                if (this.ViewState[this.ID + "ShowLevel"] != null)
                {
                    return int.Parse(this.ViewState[this.ID + "ShowLevel"].ToString());
                }

                return 0;
            }
            set
            {
                this.ViewState[this.ID + "ShowLevel"] = value;
            }
        }

        [Browsable(true)]
        [Category("DataTree")]
        [Description("是否使用Cookie")]
        public bool UseCookie
        {
            get
            {
                // UseCookie is true unless it has been explicitly set to false.
                if (this.ViewState[this.ID + "UseCookie"] == null || bool.Parse(this.ViewState[this.ID + "UseCookie"].ToString()))
                {
                    return true;
                }
                return false;
            }
            set
            {
                this.ViewState[this.ID + "UseCookie"] = value;
            }
        }

        protected override void RenderContents(HtmlTextWriter output)
        {
            output.Write(this.Text);
        }

        /// <summary>
        /// Builds the level list by appending one key per level up to ShowLevel and then dropping
        /// the trailing comma. Values of 0 or less give all three keys, and values above 3 give the
        /// same result as 3.
        /// </summary>
        private string GetSelectItems()
        {

            string sOrg = "prov,city,county";
            string[] sItems = sOrg.Split(',');
            string sSelItem = string.Empty;

            if (sItems.Length > 0)
            {
                if (this.ShowLevel <= 0)
                {
                    sSelItem = sOrg;
                }
                else
                {
                    if (this.ShowLevel > 0)
                    {
                        sSelItem = sSelItem + sItems[0] + ",";

                        if (this.ShowLevel > 1)
                        {
                            sSelItem = sSelItem + sItems[1] + ",";
                        }

                        if (this.ShowLevel > 2)
                        {
                            sSelItem = sSelItem + sItems[2] + ",";
                        }
                    }

                    if (sSelItem != string.Empty)
                    {
                        // For example, "prov,city," becomes "prov,city".
                        sSelItem = sSelItem.Substring(0, sSelItem.Length - 1);
                    }
                }
            }
            return sSelItem;
        }

        /// <summary>
        /// HttpRuntime.Cache is application-wide, and the indexer returns null for a missing key.
        /// </summary>
        private static object GetCache(string CacheKey)
        {
            System.Web.Caching.Cache objCache = System.Web.HttpRuntime.Cache;
            return objCache[CacheKey];
        }

        private static void SetCache(string CacheKey, object objObject)
        {
            System.Web.Caching.Cache objCache = System.Web.HttpRuntime.Cache;
            // Insert replaces any entry already stored under the same key.
            objCache.Insert(CacheKey, objObject);
        }
        #endregion
    }
}
