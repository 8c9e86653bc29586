using System.Diagnostics;

namespace DalvaRix.Common
{
    /// <summary>
    /// 日志输出
    /// </summary>
    public class LogHelper
    {
        /// <summary>
        /// 写入一行调试信息
        /// </summary>
        /// <param name="message">信息内容</param>
        public static void ToDebug(string message)
        {
            Trace.WriteLine(message, "Debug");
        }
    }
}
