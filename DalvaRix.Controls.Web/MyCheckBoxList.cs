/*
 * Extends CheckBoxList with three views of the current selection: the values, the texts and the
 * items themselves. Each getter walks Items in order and collects the selected entries. Each
 * setter only marks matching items as selected and never clears a selection already made, so a
 * caller who needs an exact selection must clear it first.
 */
using System;
using System.Web.UI;
using System.Web;
using System.ComponentModel;
using System.Web.UI.WebControls;
using System.Web.UI.Design;
using System.Web.UI.Design.WebControls;

namespace DalvaRix.Controls.Web
{
    [ToolboxData("<{0}:MyCheckBoxList runat=server></{0}:MyCheckBoxList>")]
    public class MyCheckBoxList : System.Web.UI.WebControls.CheckBoxList
    {
        /// <summary>
        /// 获取或设置选中项的值,以半角逗号分隔
        /// </summary>
        [Browsable(true), Bindable(true), Description("获取或设置选中项的值,以半角逗号分隔")]
        public string SelectedValues
        {
            get
            {
                // Example: items A, B and C with A and C selected give "A,C"; the trailing comma
                // is trimmed, and no selection gives an empty string.
                string items = string.Empty;
                for (int i = 0; i <= this.Items.Count - 1; i++)
                {
                    if (this.Items[i].Selected)
                    {
                        items = items + this.Items[i].Value + ",";
                    }
                }
                if (items != string.Empty)
                {
                    items = items.Substring(0, items.Length - 1);
                }
                return items;
            }
            set
            {
                // An empty string changes nothing. The split parts are compared whole and exactly,
                // so the list must use bare commas without spaces: "B, C" matches B but not C
                // because of the leading space.
                if (value != string.Empty)
                {
                    string[] Sel = value.Split(',');
                    for (int i = 0; i <= this.Items.Count - 1; i++)
                    {
                        for (int j = 0; j <= Sel.Length - 1; j++)
                        {
                            // Every item whose value matches is selected, so duplicate values in
                            // Items are all ticked, and parts that match nothing are ignored.
                            if (Sel[j] == this.Items[i].Value)
                            {
                                this.Items[i].Selected = true;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 获取或设置选中项的文本,以半角逗号分隔
        /// </summary>
        [Browsable(true), Description("获取或设置选中项的文本,以半角逗号分隔"), Bindable(true)]
        public string SelectedTexts
        {
            get
            {
                string items = string.Empty;
                for (int i = 0; i <= this.Items.Count - 1; i++)
                {
                    if (this.Items[i].Selected)
                    {
                        items = items + this.Items[i].Text + ",";
                    }
                }

                if (items != string.Empty)
                {
                    items = items.Substring(0, items.Length - 1);
                }
                return items;
            }
            set
            {
                if (value != string.Empty)
                {
                    string[] Sel = value.Split(',');
                    for (int i = 0; i <= this.Items.Count - 1; i++)
                    {
                        for (int j = 0; j <= Sel.Length - 1; j++)
                        {
                            // Matches on display text rather than value, with the same exact
                            // comparison rules as SelectedValues.
                            if (Sel[j] == this.Items[i].Text)
                            {
                                this.Items[i].Selected = true;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 获取或设置选中项,返回ListItemCollection
        /// </summary>
        [Browsable(true), Description("获取或设置选中项,返回ListItemCollection"), Bindable(true)]
        public ListItemCollection SelectedItems
        {
            get
            {
                // The new collection holds the same ListItem objects, so changing Selected on a
                // returned item changes this list.
                ListItemCollection list = new ListItemCollection();
                for (int i = 0; i <= this.Items.Count - 1; i++)
                {
                    if (this.Items[i].Selected)
                    {
                        list.Add(this.Items[i]);
                    }
                }
                return list;
            }

            set
            {
                ListItemCollection list = value;

                for (int i = 0; i <= this.Items.Count - 1; i++)
                {
                    for (int j = 0; j <= list.Count - 1; j++)
                    {
                        // ListItem.Equals compares value and text, so items taken from another
                        // collection match when both of these agree.
                        if (this.Items[i].Equals(list[j]))
                        {
                            this.Items[i].Selected = true;
                        }
                    }
                }
            }
        }
    }
}
