/*
 * Draws a 3x3 layout table that frames its content with 8-pixel corner images and edge backgrounds
 * loaded from relative paths under images/. The centre cell holds Text followed by any child
 * controls; because ParseChildren is false, markup inside the tag is kept as child controls.
 * Render replaces all output, so the WebControl's own tag, CssClass and style attributes are not
 * written. Width and Height live in plain fields, not view state, so values set in code must be
 * set again on each request.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.ComponentModel;

namespace DalvaRix.Controls.Web
{
	[ DefaultProperty("Text"),
	ToolboxData("<{0}:EllipseTable runat=server></{0}:EllipseTable>"),
	ParseChildren(false),
	PersistChildren(true),
	DataBindingHandler( "System.Web.UI.Design.TextDataBindingHandler, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
	public class EllipseTable : System.Web.UI.WebControls.WebControl
	{
		/// <summary>
		/// Defaults are 300 by 120. The int Width and Height properties below hide WebControl's
		/// Unit-typed properties of the same names.
		/// </summary>
		private int m_Width =300;
		private int m_Height=120;
		private String m_Text ;

		/// <summary>
		/// 显示文本
		/// </summary>
		[Category("Appearance"), Bindable(true), Localizable(true),Description( "EllipseTable_Text"),DefaultValue( "" )]
		public string Text 
		{
			get
			{
				return m_Text;
			}
			set
			{
				m_Text = value ;
			}
		}

		/// <summary>
		/// 表格的宽度
		/// </summary>
		[Category("Appearance"), DefaultValue(""), Bindable(true)]
		public int Width
		{
			get
			{
				return m_Width ;
			}
			set
			{
				m_Width = value;
			}
		}

		/// <summary>
		/// 表格的高度
		/// </summary>
		[Category("Appearance"), DefaultValue(""), Bindable(true)]
		public int Height 
		{
			get
			{
				return m_Height ;
			}
			set
			{
				m_Height = value ;
			}
		}		

        /// <summary>
		/// 表格呈现方式
        /// </summary>
        protected override void Render(HtmlTextWriter output)
        {
            // 表格首行
            output.WriteLine( "<table width=\"" + m_Width + "\" border=\"0\" cellpadding=\"0\" cellspacing=\"0\">");

            output.WriteLine("<tr>");
            // The image paths are relative, so they resolve against the folder of the requesting
            // page.
            output.WriteLine("<td width=\"8\" height=\"8\"><img src=\"images/left_top.png\" alt=\"left-top\" width=\"8\" height=\"8\" /></td>" );
            output.WriteLine("<td height=\"8\" background=\"images/line1_top.png\"></td>" );
            output.WriteLine("<td width=\"8\" height=\"8\"><img src=\"images/right_top.png\" alt=\"right-top\" width=\"8\" height=\"8\" /></td>" );
            output.WriteLine( "</tr>" );

            // 表格二行
            output.WriteLine( "<tr>" );
            output.WriteLine( "<td width=\"8\" background=\"images/line2_left.png\"></td>" );
            // The centre cell subtracts the two 8-pixel borders: the defaults of 300 by 120 give
            // 284 by 104. Sizes under 16 produce negative values.
            output.WriteLine( "<td width=\"" + ( m_Width - 16 ) + "\" height=\"" + (m_Height - 16) + "\">" );
            // Text is written as-is, without HTML encoding, so it can carry markup.
            output.WriteLine( m_Text );

            // 判断是否已经绑定其他控件
            if( this.Controls.Count > 0 )
            {
                foreach( Control ctrl in this.Controls )
                {
                    // Child controls render inside the centre cell, after Text and in collection
                    // order.
                    ctrl.RenderControl( output );
                }
            }

            output.WriteLine( "</td>" );

			output.WriteLine("<td width=\"8\" background=\"images/line2_right.png\"></td>" );
            output.WriteLine("</tr>" );

            // 表格第三行
            output.WriteLine( "<tr>" );
            output.WriteLine("<td width=\"8\" height=\"8\"><img src=\"images/left_bottom.png\" alt=\"left-bootom\" width=\"8\" height=\"8\" /></td>" );
            output.WriteLine( "<td height=\"8\" background=\"images/line1_bottom.png\"></td>" );
            output.WriteLine( "<td width=\"8\" height=\"8\"><img src=\"images/right_bottom.png\" alt=\"right-bottom\" width=\"8\" height=\"8\" /></td>" );
            output.WriteLine( "</tr>" );

            // 代码结束
            output.WriteLine("</table>");
        }
	}
}
