using System.Text.RegularExpressions;

namespace VellaRio
{
    public class VELLATRA_REGEX
    {
        // 判断是否是Email
        public static bool IsEmail(string sEmail)
        {
            // After '@' the address accepts either a bracketed dotted-number prefix or
            // dot-separated labels. It must end in 2 or more letters or 1 to 3 digits, with an
            // optional closing ']'.
            return Regex.IsMatch(sEmail, @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,}|[0-9]{1,3})(\]?)$");
        }
        // 判断是否是IP
        public static bool IPCheck(string sIP)
        {
            // One octet from 0 to 255. The "[0-1]\d{2}" branch also accepts leading zeros, so
            // "010" matches.
            string addr = @"(25[0-5]|2[0-4]\d|[0-1]\d{2}|[1-9]?\d)";
            return Regex.IsMatch(sIP, string.Format(@"^{0}\.{0}\.{0}\.{0}$", addr));
        }
        // 判断是否是URL
        public static bool IsUrl(string strUrl)
        {
            // The pattern is anchored at the start only, so the text must begin with the URL; its
            // end is left open, so a port or fragment after the path still passes.
            return Regex.IsMatch(strUrl, @"^http(s)?://([\w-]+\.)+[\w-]+(/[\w- ./?%&=]*)?");
        }
        /// <summary>
        /// C#正则表达式返回数组（一个字符串中包含多个以该正则表达式为判断条件的子字符串）
        /// </summary>
        /// <param name="sText">要匹配的源文本</param>
        /// <param name="sRegex">正则表达式</param>
        /// <returns>string[]</returns>
        public static string[] pRegexArray(string sText, string sRegex)
        {
            // No match gives null rather than an empty array. Otherwise the pattern is evaluated a
            // second time to collect the matches.
            bool isMatch = Regex.IsMatch(sText, sRegex);
            if (!isMatch)
            {
                //解析出错返回
                return null;
            }
            //解析符合正则表达式的元素到MatchCollection中
            var mc = Regex.Matches(sText, sRegex);
            string[] array = new string[mc.Count];
            if (mc.Count > 0)
            {
                for (int i = 0; i < mc.Count; i++)
                {
                    array[i] = mc[i].Value;
                }
            }
            return array;
        }
    }
}
