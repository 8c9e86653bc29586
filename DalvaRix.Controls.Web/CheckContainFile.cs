/*
 * Static helpers scan a page's head controls to tell whether a stylesheet link or script tag for a
 * given URL is already present. Both methods stop at the first match and return false when nothing
 * matches, and both need Page.Header to exist.
 */
using System;
using System.Web.UI;

namespace DalvaRix.Controls.Web
{
    /// <summary>
    /// 用于检查page中是否包含指定的文件
    /// </summary>
    class CheckContainFile
    {
        //检查页面中是否包含指定的CSS文件
        public static bool CheckContainStyle(string cssUrl, Page page)     //传入参数为所需要包含的文件路径
        {
            bool ContainStyle = false;
            ControlCollection coll = page.Header.Controls;
            //遍历头部的控件
            for (int i = 0, j = coll.Count; i < j; i++)
            {
                // The exact type comparison skips subclasses of HtmlLink, and Href must equal
                // cssUrl exactly.
                if (coll[i].GetType() == typeof(System.Web.UI.HtmlControls.HtmlLink)) //判断头部控件的类型
                {
                    System.Web.UI.HtmlControls.HtmlLink linkFile = (System.Web.UI.HtmlControls.HtmlLink)coll[i];
                    if (linkFile.Href == cssUrl)
                    {
                        ContainStyle = true;
                        break;
                    }

                }
            }
            return ContainStyle;
        }

        //检查页面中是否包含指定的js文件
        public static bool CheckContainJsFile(string cssUrl, Page page)
        {
            bool ContainStyle = false;
            ControlCollection coll = page.Header.Controls;

            for (int i = 0, j = coll.Count; i < j; i++)
            {
                if (coll[i].GetType() == typeof(System.Web.UI.LiteralControl))
                {
                    System.Web.UI.LiteralControl linkJS = (System.Web.UI.LiteralControl)coll[i];
                    // This is a substring test, so any literal whose text contains the URL counts,
                    // including one that only contains part of a longer URL.
                    if (linkJS.Text.IndexOf(cssUrl) != -1) //js文件路径只有几个地方不同，采用字符串匹配方式简单处理
                    {
                        ContainStyle = true;
                        break;
                    }
                }
            }
            return ContainStyle;
        }

    }
}
