/*
 * Extends CheckBoxList with three views of the selection: comma-joined values, comma-joined texts
 * and a collection of the selected items. The getters scan Items in order and collect those marked
 * Selected. The setters only add selections and never clear items already checked, so they must
 * run after the items exist, for example after data binding.
 */
using System;
using System.Web;
using System.Web.Mail;
using System.Web.Security;
using System.ComponentModel;
using System.Drawing.Design;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace DalvaRix.Controls.Web
{
	[ToolboxData("<{0}:MyCheckBoxList runat=server></{0}:MyCheckBoxList>")]
	public class MyCheckBoxList : CheckBoxList
	{
		#region properties

		/// <summary>
		/// 获取或设置选中项的值,以半角逗号分隔
		/// </summary>
		[Bindable(true),Browsable(true),Description("获取或设置选中项的值,以半角逗号分隔")]
		public string SelectedValues
		{
			get
			{
				string _values = string.Empty ;
				// Example: items A, B and C with A and C selected build "A,C,", and the trailing
				// comma is cut below to give "A,C". With no selection the result is an empty
				// string.
				for(int j = 0 ; j <= Items.Count-1 ; j++)
				{
					if( Items[j].Selected )
					{
						_values = _values + Items[j].Value + "," ;
					}
				}
                if (_values != string.Empty)
				{
					_values = _values.Substring(0 , _values.Length-1) ;
				}
				return _values ;
			}
			set
			{
                string[] _tempArryList ;
                if( !string.IsNullOrEmpty(value) )
				{
					// A value that itself contains a comma is split apart here. Pieces are
					// compared exactly, with no trimming, so "A, C" selects A but not C.
					_tempArryList = value.Split(',') ;
					for(int i=0 ; i <= Items.Count-1 ; i++)
					{
						for(int j=0 ; j <= _tempArryList.Length-1 ; j++)
						{
							if( _tempArryList[j] == Items[i].Value )
							{
								// A piece that matches no item is ignored, and a repeated piece
								// just selects the same item again.
								Items[i].Selected = true ;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// 获取或设置选中项的文本,以半角逗号分隔
		/// </summary>
		[Bindable(true),Browsable(true),Description("获取或设置选中项的文本,以半角逗号分隔")]
		public string SelectedTexts
		{
			get
			{
				string _texts = string.Empty ;
				for(int j=0 ; j <= Items.Count-1 ; j++)
				{
					if( Items[j].Selected )
					{
						_texts = _texts + Items[j].Text + "," ;
					}
				}
                if (_texts != string.Empty)
				{
					_texts = _texts.Substring(0 , _texts.Length-1) ;
				}
				return _texts ;
			}
			set
			{
			    string[] _tempArryList ;
				if( !string.IsNullOrEmpty(value) )
				{
					_tempArryList = value.Split(',') ;
					for(int i=0 ; i <= Items.Count-1 ; i++)
					{
						for(int j=0 ; j <= _tempArryList.Length-1 ; j++)
						{
							if( _tempArryList[j] == Items[i].Text )
							{
								Items[i].Selected = true ;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// 获取或设置选中项,返回ListItemCollection
		/// </summary>
		[Bindable(true),Browsable(true),Description("获取或设置选中项,返回ListItemCollection")]
		public ListItemCollection SelectedItems
		{
			get
			{
				ListItemCollection _items = new ListItemCollection() ;
				for(int j=0 ; j <= Items.Count-1 ; j++)
				{
					if( Items[j].Selected )
					{
						// The ListItem objects themselves are added, since ListItem is a class, so
						// changing one changes the list's own item.
						_items.Add(Items[j]) ;
					}
				}
				return _items ;
			}
			set
			{
				ListItemCollection _ListItemCollection = value ;
				for(int i=0 ; i <= Items.Count-1 ; i++)
				{
					for(int j=0 ; j <= _ListItemCollection.Count-1 ; j++)
					{
						// ListItem.Equals compares Value and Text, so an item from another
						// collection with the same value and text still matches.
						if( Items[i].Equals(_ListItemCollection[j]))
						{
							Items[i].Selected = true ;
						}
					}
				}
			}
		}
		#endregion
	}
}
