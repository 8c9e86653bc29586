/*
 * Draws a rounded-corner box as a three-by-three table. The corner cells hold 8-pixel images, the
 * edge cells tile line images, and the middle cell holds Text followed by any child controls.
 * Because ParseChildren is false, markup placed inside the tag becomes child controls, and these
 * are rendered in the middle cell. The image paths start with "images/", so the browser resolves
 * them against the URL of the page that uses the control.
 */
namespace DalvaRix.Controls.Web
{
    using System;
    using System.Web;
    using System.Web.UI;
    using System.ComponentModel;
    using System.Web.UI.WebControls;

    /// <summary>
    /// 圆角表格控件
    /// </summary>
    [
    ToolboxData("<{0}:EllipseTable runat=server></{0}:EllipseTable>"),
    PersistChildren(true),
    DefaultProperty("Text"),
    ParseChildren(false),
    DataBindingHandler("System.Web.UI.Design.TextDataBindingHandler, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")
    ]
    public class EllipseTable : WebControl
    {
        /// <summary>
        /// 样式集
        /// </summary>
        [
        Bindable(true),
        DefaultValue(""),
        Category("Appearance")
        ]
        public string Style
        {
            get
            {
                return m_Style;
            }
            set
            {
                m_Style = value;
            }
        }
        /// <summary>
        /// Width is written straight into the table's width attribute, so any string such as "300"
        /// or "80%" passes through unchanged.
        /// </summary>
        private string m_Width = "300";
        private string m_Style = "";
        /// <summary>
        /// CSS类
        /// </summary>
        [
        Bindable(true),
        DefaultValue(""),
        Category("Appearance")
        ]
        public string CssCalss
        {
            get
            {
                return m_CssCalss;
            }
            set
            {
                m_CssCalss = value;
            }
        }
        private string m_CssCalss = "";

        private string m_Text;
        /// <summary>
        /// 文本内容
        /// </summary>
        [
        Category("Appearance"),
        DefaultValue(""),
        Description("EllipseTable_Text"),
        Localizable(true),
        Bindable(true)
        ]
        public string Text
        {
            get
            {
                return m_Text;
            }
            set
            {
                m_Text = value;
            }
        }
        /// <summary>
        /// TD 总宽度
        /// </summary>
        [
        Category("Appearance"),
        DefaultValue(""),
        Bindable(true)
        ]
        public string Width
        {
            get
            {
                return m_Width;
            }
            set
            {
                m_Width = value;
            }
        }

        /// <summary>
        /// The total height includes the 8-pixel top and bottom border rows.
        /// </summary>
        private int m_Height = 120;
        /// <summary>
        /// 总高度
        /// </summary>
        [
        Category("Appearance"),
        DefaultValue(""),
        Bindable(true)
        ]
        public int Height
        {
            get
            {
                return m_Height;
            }
            set
            {
                m_Height = value;
            }
        }
        /// <summary>
        /// Render does not call the base class, so WebControl's own attributes such as ID and
        /// CssClass are not output; only the Width, Style and CssCalss properties reach the table
        /// tag.
        /// </summary>
        protected override void Render(HtmlTextWriter output)
        {
            output.WriteLine(@"<table width=""" + m_Width + @""" border=""0"" cellpadding=""0"" cellspacing=""0"" style=""" + m_Style + @""" class=""" + m_CssCalss + @""">");
            output.WriteLine(@"<tr>");
            // The top row places corner images in the outer cells and tiles the top line across
            // the middle cell.
            output.WriteLine(@"<td width=""8"" height=""8""><img src=""images/left_top.png"" alt=""left-top"" width=""8"" height=""8"" /></td>");
            output.WriteLine(@"<td height=""8"" background=""images/line1_top.png""></td>");
            output.WriteLine(@"<td width=""8"" height=""8""><img src=""images/right_top.png"" alt=""right-top"" width=""8"" height=""8"" /></td>");
            output.WriteLine(@"</tr>");
            output.WriteLine(@"<tr>");
            output.WriteLine(@"<td width=""8"" background=""images/line2_left.png""></td>");
            // The middle row gets Height minus the two 8-pixel border rows; the default of 120
            // gives 104, and a Height below 16 writes a negative value.
            output.WriteLine(@"<td width=""100%"" height=""" + (m_Height - 16) + @""">");
            // A null Text writes only an empty line.
            output.WriteLine(m_Text);
            if (Controls.Count > 0)
            {
                // Child controls render in collection order, after the text in the same cell.
                foreach (Control c in Controls)
                    c.RenderControl(output);
            }
            output.WriteLine(@"</td>");
            output.WriteLine(@"<td width=""8"" background=""images/line2_right.png""></td>");
            output.WriteLine(@"</tr>");
            // The bottom row repeats the top row's layout with the bottom corner and line images.
            output.WriteLine(@"<tr>");
            output.WriteLine(@"<td width=""8"" height=""8""><img src=""images/left_bottom.png"" alt=""left-bootom"" width=""8"" height=""8"" /></td>");
            output.WriteLine(@"<td height=""8"" background=""images/line1_bottom.png""></td>");
            output.WriteLine(@"<td width=""8"" height=""8""><img src=""images/right_bottom.png"" alt=""right-bottom"" width=""8"" height=""8"" /></td>");
            output.WriteLine(@"</tr>");
            output.WriteLine(@"</table>");
        }
    }
}
