/*
 * Text utilities for web output: wrapping and truncating by display width, encoding or stripping
 * HTML, escaping quotes and checking input against SQL keywords. IsHalfWord gives the width: one
 * column when Encoding.Default encodes a character in one byte, two otherwise. WrapText and
 * SubString both rely on it, and FilterScript hands each regex match to ReplaceScript, which
 * encodes it rather than deleting it.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Text.RegularExpressions;
namespace DalvaRix.Common
{
    public class StringHelper
    {

        /// <summary>
        /// 根据指定行数、指定格式化文本
        /// </summary>
        /// <param name="InputText">要格式化的字符串</param>
        /// <param name="NumberOfEachRow">每行要返回的个数</param>
        /// <returns></returns>
        public string WrapText(string InputText, int NumberOfEachRow)
        {

            // cnt is the width used on the current row, and a break is inserted only once the row
            // is already full, so a wide character can overrun the limit by one. Example with
            // NumberOfEachRow 4 and "ab中c", where 中 is double-byte: cnt goes 1, 2, 4, then <br/>
            // comes before c. A null InputText is caught and yields an empty string.
            int cnt = 0;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            try
            {
                char[] ch = InputText.ToCharArray();
                for (int i = 0; i <= ch.Length - 1; i++)
                {
                    if (cnt >= NumberOfEachRow)
                    {
                        sb.Append("<br/>");
                        cnt = 0;
                    }

                    sb.Append(ch[i]);

                    if (!IsHalfWord(ch[i].ToString()))
                    {
                        cnt += 2;
                    }
                    else
                    {
                        cnt = cnt + 1;
                    }
                }
            }
            catch { }
            return sb.ToString();
        }

        /// <summary>
        /// 过滤Script和strInput
        /// </summary>
        /// <param name="strInput">要过滤的html</param>
        /// <returns></returns>
        public string FilterScript(string strInput)
        {
            string enstr = strInput;
            // Each pattern matches the opening tag through its closing tag, or, when no closing
            // tag follows, just the opening tag up to the next >. Singleline lets .*? span line
            // breaks, and each match is HTML-encoded so it shows as text.
            enstr = Regex.Replace(enstr, "<script(.*?</script>|[^>]*>?)", new MatchEvaluator(this.ReplaceScript), RegexOptions.IgnoreCase | RegexOptions.Singleline);
            enstr = Regex.Replace(enstr, "<input(.*?</input>|[^>]*>?)", new MatchEvaluator(this.ReplaceScript), RegexOptions.IgnoreCase | RegexOptions.Singleline);
            enstr = Regex.Replace(enstr, "<object(.*?</object>|[^>]*>?)", new MatchEvaluator(this.ReplaceScript), RegexOptions.IgnoreCase | RegexOptions.Singleline);
            enstr = Regex.Replace(enstr, "<applet(.*?</applet>|[^>]*>?)", new MatchEvaluator(this.ReplaceScript), RegexOptions.IgnoreCase | RegexOptions.Singleline);
            enstr = Regex.Replace(enstr, "<form(.*?</form>|[^>]*>?)", new MatchEvaluator(this.ReplaceScript), RegexOptions.IgnoreCase | RegexOptions.Singleline);
            enstr = Regex.Replace(enstr, "<option(.*?</option>|[^>]*>?)", new MatchEvaluator(this.ReplaceScript), RegexOptions.IgnoreCase | RegexOptions.Singleline);
            enstr = Regex.Replace(enstr, "<iframe(.*?</iframe>|[^>]*>?)", new MatchEvaluator(this.ReplaceScript), RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // Catches any remaining tag with an on... event attribute, such as <img src=x
            // onerror=f()>, and encodes it the same way.
            enstr = Regex.Replace(enstr, @"<[^>]*[\s/]on\w+\s*=[^>]*>?", new MatchEvaluator(this.ReplaceScript), RegexOptions.IgnoreCase);
            return enstr;
        }

        /// <summary>
        /// 转义字符中的单引号及尖括号
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public string FilterSQLInject(string str)
        {
            str = str.Replace("'", "''");
            str = str.Replace("<", "&lt;");
            str = str.Replace(">", "&gt;");
            return str;
        }
        /// <summary>
        /// Returns true for null or blank input and false when any keyword matches. %20 and each
        /// whitespace character become plain spaces first, so "select\tx" still hits "select ". The
        /// match is case-sensitive, and a colon or either quote character anywhere fails the check.
        /// </summary>
        public static bool SQLInjectCheck(string str)
        {
            if (str==null || str.Trim()=="") return true;
            Regex r = new Regex("\\s");
            str = r.Replace(str.Replace("%20"," "), " ");
            string InjectKey = "select |insert |delete from |count\\(|drop table|update |truncate |asc\\(|mid\\(|char\\(|xp_cmdshell|exec master|net localgroup administrators|:|net user|\"|\\'| or ";
            if (Regex.IsMatch(str, InjectKey))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 去除HTML标记，并转换为HTML实体字符
        /// </summary>
        /// <param name="strHtml"></param>
        /// <returns></returns>
        public string StripHTML(string strHtml)
        {
            // aryReg and aryRep are parallel arrays applied in order, so they must keep the same
            // length and positions. Script blocks go first so their content leaves with them, then
            // all tags, then whitespace after line breaks, then entities are decoded, and unlisted
            // numeric entities are dropped.
            string[] aryReg =
{
				@"<script[^>]*?>.*?</script>",
				@"<(\/\s*)?!?((\w+:)?\w+)(\w+(\s*=?\s*(([""'])(\\[""'tbnr]|[^\7])*?\7|\w+)|.{0})|\s)*?(\/\s*)?>",
				@"([\r\n])[\s]+", 
				@"&(quot|#34);", 
				@"&(amp|#38);", 
				@"&(lt|#60);", 
				@"&(gt|#62);", 
				@"&(nbsp|#160);", 
				@"&(iexcl|#161);", 
				@"&(cent|#162);", 
				@"&(pound|#163);", 
				@"&(copy|#169);", 
				@"&#(\d+);", 
				@"-->", 
				@"<!--.*\n"
				};
            string[] aryRep =
            {
                "",
                "",
                "",
                "\"",
                "&",
                "<",
                ">",
                " ",
                "¡",
                "¢",
                "£",
                "©",
                "",
                "\r\n",
                ""
            };

            string strOutput = strHtml;
            for (int i = 0; i < aryReg.Length; i++)
            {
                Regex regex = new Regex(aryReg[i], RegexOptions.IgnoreCase);
                strOutput =  regex.Replace(strOutput, aryRep[i]);
            }

            // The &lt; and &gt; decoded above become real brackets, so these lines remove them
            // too. Every CRLF goes as well, including those produced from -->.
            strOutput = strOutput.Replace("<", "");
            strOutput = strOutput.Replace(">", "");
            strOutput = strOutput.Replace("\r\n", "");
            return strOutput;
        }

        /// <summary>
        /// 截取指定长度的字符串(中英文兼容)
        /// </summary>
        /// <param name="value">要截取的字符串</param>
        /// <param name="Len">保留的长度</param>
        /// <returns></returns>
        public static string SubString(string value, int Len)
        {
            // Counts the single-byte characters among the first Len and keeps about half that many
            // extra characters by recursing on the rest. Example, with 中文字 double-byte:
            // SubString("ab中文字x", 4) finds i = 2 and returns "ab中文" + SubString("字x", 1), which is
            // "字...", giving "ab中文字...". A tail too short for the extras returns the whole value.
            if (value.Length <= Len)
            {
                return value;
            }
            int i = 0;
            for (int j = 0; j < Len; j++)
            {
                if (IsHalfWord(value[j].ToString()))
                {
                    i++;
                }
            }
            if (i == 0)
            {
                return value.Substring(0, Len) + "...";
            }
            if (value.Length > Len + i / 2)
            {
                return value.Substring(0, Len) + SubString(value.Substring(Len), i / 2);
            }
            return value;
        }
        /// <summary>
        /// 获取字符串的末位指定字符数
        /// </summary>
        public static string Right(string InputString, int Length)
        {
            // Trim runs before the try, so a null input still throws. A Length that is negative or
            // longer than the trimmed string returns string.Empty, as in Right(" abc ", 5).
            InputString = InputString.Trim();
            try
            {
                return InputString.Substring(InputString.Length - Length, Length);
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// 获取字符串的首位指定字符数
        /// </summary>
        public static string Left(string InputString, int Length)
        {
            // Same rules as Right: the input is trimmed first, and an out-of-range Length returns
            // string.Empty.
            InputString = InputString.Trim();
            try
            {
                return InputString.Substring(0, Length);
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// 判断一个字符是否为半角
        /// </summary>
        public static bool IsHalfWord(string value)
        {
            // The result follows whatever code page Encoding.Default uses on the server, so the
            // same character can count as one column on one machine and two on another.
            if (1 == System.Text.Encoding.Default.GetByteCount(value))
            {
                return true;
            }
            return false;
        }

        public static string HtmlEncode(string inputData)
        {
            return System.Web.HttpUtility.HtmlEncode(inputData);
        }

        /// <summary>
        /// 对匹配内容进行HTML编码
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        private string ReplaceScript(Match m)
        {
            return HttpUtility.HtmlEncode(m.Value);
        }
    }
}
