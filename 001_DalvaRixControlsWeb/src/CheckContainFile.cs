/*
 * Tells whether a page's server-side head already holds a given stylesheet link or script include,
 * so that controls add each one only once. Both methods scan page.Header.Controls and need a head
 * marked runat=server, because Header is null otherwise.
 */
using System;
using System.Web;
using System.Web.Caching;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace DalvaRix.Controls.Web
{
    class CheckContainFile
    {
        public CheckContainFile()
        {
        }

        /// <summary>
        /// 检查是否已经存在样式，避免重复加载
        /// </summary>
        /// <param name="cssUrl"></param>
        /// <param name="page"></param>
        /// <returns></returns>
        public static bool CheckContainStyle(string cssUrl, Page page)
        {
            // Matches only controls whose exact type is HtmlLink, not subclasses, and compares
            // Href by exact, case-sensitive equality.
            bool isContain = false;
            ControlCollection controls = page.Header.Controls;
            int count = controls.Count;

            for (int i = 0; i <= count - 1; i++)
            {
                if (controls[i].GetType() == typeof(HtmlLink))
                {
                    HtmlLink tmp = (HtmlLink)controls[i];

                    if (tmp.Href == cssUrl)
                    {
                        isContain = true;
                        break;
                    }
                }
            }

            return isContain;
        }

        /// <summary>
        /// 检查是否已经加载JS
        /// </summary>
        /// <param name="cssUrl"></param>
        /// <param name="page"></param>
        /// <returns></returns>
        public static bool CheckContainJsFile(string cssUrl, Page page)
        {
            bool isContain = false;
            ControlCollection controls = page.Header.Controls;
            int count = controls.Count;

            for (int i = 0; i <= count - 1; i++)
            {
                // Script includes are looked for as LiteralControl text, which is the form
                // DropList adds them in.
                if (controls[i].GetType() == typeof(LiteralControl))
                {
                    LiteralControl tmp = (LiteralControl)controls[i];

                    // A substring match: the URL counts as present if any literal's text contains
                    // it anywhere.
                    if (tmp.Text.IndexOf(cssUrl) != -1)
                    {
                        isContain = true;
                        break;
                    }
                }
            }

            return isContain;
        }
    }
}
