/*
 * Keeps INI data as a flat list of section, key and value entries, parsed from the file's own text
 * instead of through the profile calls. Each public read reloads the file through LoadINI, often
 * several times, because ExistSection, ExistKey and the read each parse it anew. Write, DeleteKey
 * and DeleteSection load the list, change it, and rewrite the whole file as UTF-16, grouped by
 * section. As a result, blank lines, comments and sections without keys are not kept. Paths are
 * checked through CheckString with type 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VellaRio
{
    public class VELLATRA_INI4WM
    {
        /// <summary>
        /// One key line of the file: the section header it followed, the text before its first '=',
        /// and all text after it. None of these is trimmed.
        /// </summary>
        public class pcINI
        {
            public pcINI(string sSection, string sKey, string sValue)
            {
                this.sSection = sSection;
                this.sKey = sKey;
                this.sValue = sValue;
            }

            public string sSection { get; set; }
            public string sKey { get; set; }
            public string sValue { get; set; }
        }

        /// <summary>
        /// 从INI文件里读取所有节点名和值
        /// </summary>
        /// <param name="sPath">INI文件路径</param>
        /// <returns>自定义的INI类型</returns>
        public static List<pcINI> LoadINI(string sPath)
        {
            List<pcINI> pini = new List<pcINI>();
            // GB2312 is passed as the encoding for reading, while every save in this class writes
            // UTF-16.
            var strArr = VELLATRA_TXT.AllLinesWM(sPath, true, System.Text.Encoding.GetEncoding("gb2312"));
            var section = "";
            for (var i = 0; i < strArr.Length; i++)
            {
                // A comment is skipped only if ';' is its very first character. Key lines that
                // come before any header get section "", which a save writes back under a "[]"
                // header.
                if (strArr[i] != "" && strArr[i] != null && strArr[i].Substring(0, 1) != ";") //不读取空行、不读取注释
                {
                    // A line is a header only if it both starts with '[' and ends with ']', so
                    // "[net]" gives section "net". Any other line with an '=' is split at the
                    // first '=': the key is the text before it and the value all the text after
                    // it, so "k=a=b" stores value "a=b". A line with no '=' is skipped.
                    if (strArr[i][0] == '[' && strArr[i][strArr[i].Length - 1] == ']')
                        section = strArr[i].Substring(1, strArr[i].Length - 2);
                    else if (strArr[i].Contains("="))
                        pini.Add(new pcINI(section, strArr[i].Split(new char[] { '=' }, 2)[0], strArr[i].Split(new char[] { '=' }, 2)[1]));
                }
            }
            return pini;
        }

        /// <summary>
        /// 设置返回值
        /// </summary>
        /// <param name="iType">返回类型</param>
        /// <returns></returns>
        public static string SetReturnMsg(int iType)
        {
            // Maps the codes 0 to 4 to messages, and any other code gives "". These codes do not
            // line up with CheckString's: here 1 means "not an INI file", while CheckString checks
            // the extension under type 0.
            var sMsg = "";
            if (iType == 0)
            {
                sMsg = "INI路径为空！";
            }
            else if (iType == 1)
            {
                sMsg = "不是INI文件！";
            }
            else if (iType == 2)
            {
                sMsg = "节点名为空！";
            }
            else if (iType == 3)
            {
                sMsg = "键名为空！";
            }
            else if (iType == 4)
            {
                sMsg = "值为空！";
            }
            return sMsg;
        }
        /// <summary>
        /// 判断参数是否合规
        /// </summary>
        /// <param name="sString">参数</param>
        /// <param name="iType">参数类型</param>
        /// <returns>bool</returns>
        public static bool CheckString(string sString, int iType)
        {
            // Type 0 checks a path: it must be non-empty, and VELLATRA_FILE.Path2 with argument 2,
            // lowercased, must equal "ini". Types 1 to 3 only require a non-empty string, and any
            // other type passes.
            if (iType == 0)
            {
                if (sString == "" || sString == null)
                {
                    return false;
                }
                if (VELLATRA_FILE.Path2(sString, 2).ToLower() != "ini")
                {
                    return false;
                }
            }
            else if (iType == 1)
            {
                if (sString == "" || sString == null)
                {
                    return false;
                }
            }
            else if (iType == 2)
            {
                if (sString == "" || sString == null)
                {
                    return false;
                }
            }
            else if (iType == 3)
            {
                if (sString == "" || sString == null)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 获取指定INI文件里所有节点
        /// </summary>
        /// <param name="sPath">INI文件路径</param>
        /// <returns>string</returns>
        public static string[] GetAllSections(string sPath)
        {
            if (CheckString(sPath, 0))
            {
                var pini = LoadINI(sPath);
                // Sections are taken from the entries, so a header with no key lines below it is
                // not listed. Distinct keeps the order of first appearance. An invalid path gives
                // null.
                var array = pini.Select(x => x.sSection).Distinct().ToArray();
                return array;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 判断指定INI文件节点是否存在
        /// </summary>
        /// <param name="sSection">节点名</param>
        /// <param name="sPath">INI文件路径</param>
        /// <returns></returns>
        public static bool ExistSection(string sSection, string sPath)
        {
            var array = GetAllSections(sPath);
            // The comparison is ordinal and case-sensitive, so a header "[Net]" does not match
            // "net".
            if (array != null && array.Contains(sSection))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 获取节点里所有键
        /// </summary>
        /// <param name="sSection">节点名</param>
        /// <param name="sPath">INI文件路径</param>
        /// <returns></returns>
        public static string[] GetAllKeys(string sSection, string sPath)
        {
            if (ExistSection(sSection, sPath))
            {
                var pini = LoadINI(sPath);
                // Duplicate keys are kept in file order, and this array lines up index by index
                // with GetAllValues for the same section.
                var array = pini.Where(x => x.sSection == sSection).Select(x => x.sKey).ToArray();
                return array;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 判断键是否存在
        /// </summary>
        /// <param name="sSection">节点名</param>
        /// <param name="sKey">键名</param>
        /// <param name="sPath">INI文件路径</param>
        /// <returns></returns>
        public static bool ExistKey(string sSection, string sKey, string sPath)
        {
            var array = GetAllKeys(sSection, sPath);
            if (array != null && array.Contains(sKey))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 获取节点里的值
        /// </summary>
        /// <param name="sSection">节点名</param>
        /// <param name="sPath">INI文件路径</param>
        /// <returns></returns>
        public static string[] GetAllValues(string sSection, string sPath)
        {
            if (ExistSection(sSection, sPath))
            {
                var pini = LoadINI(sPath);
                var array = pini.Where(x => x.sSection == sSection).Select(x => x.sValue).ToArray();
                return array;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 读取指定INI文件的键的值
        /// </summary>
        /// <param name="sSection">节点名</param>
        /// <param name="sKey">键名</param>
        /// <param name="sPath">INI文件路径</param>
        /// <returns></returns>
        public static string Read(string sSection, string sKey, string sPath)
        {
            // Every failure (a bad path, or a missing file, section or key) returns null, so null
            // means "not found" while "" is a real empty value.
            if (CheckString(sPath, 0) && System.IO.File.Exists(sPath))
            {
                if (ExistSection(sSection, sPath))
                {
                    if (ExistKey(sSection, sKey, sPath))
                    {
                        var pini = LoadINI(sPath);
                        // When a key repeats within a section, First returns the earliest value,
                        // which is the same entry that Write updates.
                        var strResult = pini.Where(x => x.sSection == sSection).Where(x => x.sKey == sKey).Select(x => x.sValue).ToArray().First();
                        return strResult;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 写入INI文件
        /// </summary>
        /// <param name="sSection">节点名</param>
        /// <param name="sKey">键名</param>
        /// <param name="sValue">值</param>
        /// <param name="sPath">INI文件路径</param>
        public static void Write(string sSection, string sKey, string sValue, string sPath)
        {
            // An invalid path makes Write do nothing, without raising an error.
            if (CheckString(sPath, 0))
            {
                //判断窗体INI是否存在
                if (!System.IO.File.Exists(sPath))
                {
                    // A missing file is created empty first, so that LoadINI and the existence
                    // checks have a file to read.
                    System.IO.StreamWriter sw = new System.IO.StreamWriter(sPath, false, System.Text.Encoding.Unicode); //Unicode编码否则会中文会变成乱码
                    sw.Write("");
                    sw.Close();
                }
                // The list is loaded before the existence checks, which parse the file again. Both
                // see the same contents, because nothing has been written yet.
                var pini = LoadINI(sPath);
                //不存在则新增
                if (!ExistSection(sSection, sPath) || !ExistKey(sSection, sKey, sPath))
                {
                    // A new entry is appended at the end of the list, but the grouped save below
                    // still places it under its section's header. With "[a] x=1 [b] y=2", writing
                    // a/z=3 saves "[a] x=1 z=3 [b] y=2".
                    pini.Add(new pcINI(sSection, sKey, sValue));
                }
                else
                {
                    //修改对应的节点、键值对
                    pini.Where(x => x.sSection == sSection).Where(x => x.sKey == sKey).ToArray().First().sValue = sValue;
                }
                //保存修改过的ini值
                System.IO.StreamWriter sw2 = new System.IO.StreamWriter(sPath, false, System.Text.Encoding.Unicode); //Unicode编码否则会中文会变成乱码
                // GroupBy keeps sections in order of first appearance and entries in list order,
                // so repeated headers in the file are merged into one section on save.
                var results = pini.GroupBy(x => x.sSection);
                foreach (var result in results)
                {
                    sw2.WriteLine(string.Format("[{0}]", result.Key));
                    foreach (var item in result)
                        sw2.WriteLine(string.Format("{0}={1}", item.sKey, item.sValue));
                }
                sw2.Close();
            }
        }

        /// <summary>
        /// 删除键
        /// </summary>
        /// <param name="sSection">节点名</param>
        /// <param name="sKey">键名</param>
        /// <param name="sPath">INI文件路径</param>
        public static void DeleteKey(string sSection, string sKey, string sPath)
        {
            // The file is rewritten even when no entry matched, and comments and blank lines are
            // dropped either way.
            if (CheckString(sPath, 0))
            {
                var pini = LoadINI(sPath);
                // Only the first matching entry is removed; a missing key removes nothing.
                pini.Remove(pini.Where(x => x.sSection == sSection).Where(x => x.sKey == sKey).ToList().FirstOrDefault());
                //保存修改过的ini值
                System.IO.StreamWriter sw = new System.IO.StreamWriter(sPath, false, System.Text.Encoding.Unicode); //Unicode编码否则会中文会变成乱码
                var results = pini.GroupBy(x => x.sSection);
                foreach (var result in results)
                {
                    sw.WriteLine(string.Format("[{0}]", result.Key));
                    foreach (var item in result)
                        sw.WriteLine(string.Format("{0}={1}", item.sKey, item.sValue));
                }
                sw.Close();
            }
        }
        /// <summary>
        /// 删除节点
        /// </summary>
        /// <param name="sSection">节点名</param>
        /// <param name="sPath">INI文件路径</param>
        public static void DeleteSection(string sSection, string sPath)
        {
            if (CheckString(sPath, 0))
            {
                var pini = LoadINI(sPath);
                // Every entry of the section is removed, including those under repeated headers.
                // The section then disappears from the saved file, because no group is left to
                // write a header for.
                pini.RemoveAll(x => x.sSection == sSection);
                //保存修改过的ini值
                System.IO.StreamWriter sw = new System.IO.StreamWriter(sPath, false, System.Text.Encoding.Unicode); //Unicode编码否则会中文会变成乱码
                var results = pini.GroupBy(x => x.sSection);
                foreach (var result in results)
                {
                    sw.WriteLine(string.Format("[{0}]", result.Key));
                    foreach (var item in result)
                        sw.WriteLine(string.Format("{0}={1}", item.sKey, item.sValue));
                }
                sw.Close();
            }
        }
    }
}
