/*
 * Reads query-string and form values and the client address from the current HTTP request. Every
 * member goes through System.Web.HttpContext.Current, so it works only while a request is being
 * handled; outside one, Current is null and the calls throw. The filtered getters double single
 * quotes and turn angle brackets into entities, while the NoFilter getters return the raw value.
 * Each string getter returns string.Empty when the parameter is absent or empty.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Specialized;

namespace DalvaRix.Common
{
    public class RequestHelper
    {
        public RequestHelper()
        {
        }


        /// <summary>
        /// Example: ?name=O'Neil&lt;b&gt; gives O''Neil&amp;lt;b&amp;gt;. Only the single quote and
        /// the two brackets are changed; every other character passes through as sent.
        /// </summary>
        public static string GetQueryString(string paraName)//过滤了参数
        {
            string val = string.Empty;
            if (System.Web.HttpContext.Current.Request.QueryString[paraName] != null
                && !string.IsNullOrEmpty(System.Web.HttpContext.Current.Request.QueryString[paraName]))
            {
                val = System.Web.HttpContext.Current.Request.QueryString[paraName].ToString();
                val = val.Replace("'", "''");
                val = val.Replace("<", "&lt;");
                val = val.Replace(">", "&gt;");
            }
            return val;
        }

        public static string GetQueryStringNoFilter(string paraName)//不过滤参数，仅仅排列url中的参数
        {
            string val = string.Empty;
            if (System.Web.HttpContext.Current.Request.QueryString[paraName] != null
                && !string.IsNullOrEmpty(System.Web.HttpContext.Current.Request.QueryString[paraName]))
            {
                val = System.Web.HttpContext.Current.Request.QueryString[paraName].ToString();
            }
            return val;
        }

        /// <summary>
        /// A missing, empty or non-numeric value such as ?id=abc yields 0, because TryParse sets
        /// paraValue to 0 on failure. Even a missing parameter writes a debug log entry with the
        /// request path, since TryParse on the empty string fails.
        /// </summary>
        public static int GetQueryInt(string paraName)
        {
            string val = string.Empty;
            int paraValue = 0;
            if (System.Web.HttpContext.Current.Request.QueryString[paraName] != null
                && !string.IsNullOrEmpty(System.Web.HttpContext.Current.Request.QueryString[paraName]))
            {
                val = System.Web.HttpContext.Current.Request.QueryString[paraName].ToString();
            }
            if (!int.TryParse(val, out paraValue))
            {
                //有可能是非法字符引起Crash，所以居然重新设置为0
                LogHelper.ToDebug("convert url parameter \"" + paraName + "\" to int failed:" + System.Web.HttpContext.Current.Request.Path);
            }
            return paraValue;
        }

        /// <summary>
        /// Returns the request's QueryString collection itself, with no filtering applied to its
        /// values.
        /// </summary>
        public static NameValueCollection QueryStrings
        {
            get
            {
                return System.Web.HttpContext.Current.Request.QueryString;
            }
        }

        public static string GetFormString(string paraName)//过滤了参数
        {
            string val = string.Empty;
            if (System.Web.HttpContext.Current.Request.Form[paraName] != null 
                && !string.IsNullOrEmpty(System.Web.HttpContext.Current.Request.Form[paraName]))
            {
                val = System.Web.HttpContext.Current.Request.Form[paraName].ToString();
                val = val.Replace("'", "''");
                val = val.Replace("<", "&lt;");
                val = val.Replace(">", "&gt;");
            }
            return val;
        }

        public static string GetFormStringNoFilter(string paraName)//不过滤参数
        {
            string val = string.Empty;
            if (System.Web.HttpContext.Current.Request.Form[paraName] != null 
                && !string.IsNullOrEmpty(System.Web.HttpContext.Current.Request.Form[paraName]))
            {
                val = System.Web.HttpContext.Current.Request.Form[paraName].ToString();
            }
            return val;
        }

        /// <summary>
        /// Prefers the X-Forwarded-For header and falls back to REMOTE_ADDR only when that header
        /// is missing or empty. The header value is returned as sent, and it can hold several
        /// comma-separated addresses. Unlike the other members, this one needs an instance.
        /// </summary>
        public string GetIp()
        {
           
            string vuserip = System.Web.HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
            if (vuserip == null || vuserip == "")
            {
                vuserip = System.Web.HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
            }
            return vuserip;
        }

    }

}
