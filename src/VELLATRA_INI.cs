/*
 * Wraps the private-profile calls in VELLATRA_WIN32API to read, write and delete sections and keys
 * of an INI file by path, keeping no state between calls. The listing methods split the buffers
 * those calls fill at NUL characters and at the first '='. The Exist and Rename methods are built
 * on the listing methods, and ReadWithTXT also scans the raw lines from VELLATRA_TXT.AllLines to
 * take a value exactly as written.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Text;

namespace VellaRio
{
    public class VELLATRA_INI
    {
        /// <summary>
        /// 读INI文件
        /// </summary>
        /// <param name="section">INI文件中的段落名称</param>
        /// <param name="key">INI文件中的关键字</param>
        /// <param name="path">INI文件的完整的路径和名称</param>
        public static string Read(string section, string key, string path)
        {
            // The result is cut to this 2048-character capacity. Because "" is passed as the
            // default, a missing key reads the same as an empty value.
            StringBuilder temp = new StringBuilder(2048);
            VELLATRA_WIN32API.GetPrivateProfileString(section, key, "", temp, 2048, path);
            return temp.ToString();
        }
        //写INI文件
        public static void Write(string section, string key, string value, string path)
        {
            VELLATRA_WIN32API.WritePrivateProfileString(section, key, value, path);
        }

        public static string[] GetAllSection(string sPath)
        {
            string[] retval = null;
            // 32767 bytes of unmanaged memory are allocated here and freed below. The returned
            // length is taken as the number of ANSI characters to copy out.
            int bufferSize = 32767;
            IntPtr ptr = Marshal.AllocCoTaskMem(bufferSize);
            int len = VELLATRA_WIN32API.GetPrivateProfileSectionNames(ptr, bufferSize, sPath);
            // A zero length gives null rather than an empty array, which ExistSection checks for.
            if (len != 0)
            {
                string temp = Marshal.PtrToStringAnsi(ptr, len);
                // The buffer is read as names separated by NUL, with one trailing NUL counted in
                // the length. Dropping that last character keeps an empty name off the end:
                // "a\0b\0" of length 4 gives {"a", "b"}.
                retval = temp.Substring(0, temp.Length - 1).Split(new char[1] { '\x0000' });
            }
            Marshal.FreeCoTaskMem(ptr);
            return retval;
        }
        //得到某段落中的所有键
        public static string[] GetAllKeys(string sSection, string sPath)
        {
            string[] retval = null;
            // The whole 65535-byte buffer is decoded with the system default code page, so its
            // unused zero tail turns into empty strings that the filter below drops.
            byte[] buffer = new byte[0xffff];
            VELLATRA_WIN32API.GetPrivateProfileSection(sSection, buffer, buffer.Length, sPath);
            string str1 = System.Text.Encoding.Default.GetString(buffer);
            ArrayList tmpArray = new ArrayList();
            string tempStr;
            foreach (string  temp in str1.Split(new char[1] { '\x0000' }))
            {
                if (temp != string.Empty)
                {
                    tmpArray.Add(temp);
                }
            }
            retval = new string[tmpArray.Count];
            for (int i = 0; i < tmpArray.Count; i++)
            {
                tempStr = tmpArray[i].ToString();
                // Splitting into at most two parts keeps any later '=' out of the key. The key is
                // the trimmed text before the first '=', so "name = a=b" gives "name", and a line
                // without '=' is taken whole as its key.
                string[] strArray = tempStr.Split(new char[1] { '=' }, 2);
                if (strArray.Length == 2)
                {
                    retval[i] = strArray[0].Trim();
                }
                else if (strArray.Length == 1)
                {
                    retval[i] = strArray[0].Trim();
                }
                else if (strArray.Length == 0)
                {
                    retval[i] = "";
                }
            }
            return retval;
        }
        //得到某段落中的所有值
        public static string[] GetAllValues(string sSection, string sPath)
        {
            string[] retval = null;
            byte[] buffer = new byte[0xffff];

            VELLATRA_WIN32API.GetPrivateProfileSection(sSection, buffer, buffer.Length, sPath);
            string str1 = System.Text.Encoding.Default.GetString(buffer);
            ArrayList tmpArray = new ArrayList();
            string tempStr;
            foreach (string temp in str1.Split(new char[1] { '\x0000' }))
            {
                if (temp != string.Empty)
                {
                    tmpArray.Add(temp);
                }
            }
            retval = new string[tmpArray.Count];
            for (int i = 0; i < tmpArray.Count; i++)
            {
                tempStr = tmpArray[i].ToString();
                string[] strArray = tempStr.Split(new char[1] { '=' }, 2);
                // The value is all the text after the first '=', so it may hold more '='. A line
                // with no '=' gives "".
                if (strArray.Length == 2)
                {
                    retval[i] = strArray[1].Trim();
                }
                else if (strArray.Length == 1 || strArray.Length == 0)
                {
                    retval[i] = "";
                }
            }
            return retval;
        }
        //删除指定节点下的指定键
        public static void DeleteKey(string sSection, string sKey, string sPath)
        {
            // A null value is passed so that the profile call removes the key instead of writing
            // it.
            VELLATRA_WIN32API.WritePrivateProfileString(sSection, sKey, null, sPath);
        }
        //删除指定节点
        public static void DeleteSection(string sSection, string sPath)
        {
            // A null key is passed so that the profile call removes the whole section with its
            // keys.
            VELLATRA_WIN32API.WritePrivateProfileString(sSection, null, null, sPath);
        }
        //此功能用于检查 INI 文件中指定的节点是否存在
        public static bool ExistSection(string sSection, string sPathINI)
        {
            // Names are compared ordinally and case-sensitively, so "Net" does not match a section
            // listed as "net".
            var strArr = GetAllSection(sPathINI);
            if (strArr != null)
            {
                foreach (var r in strArr)
                {
                    if (r == sSection)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        public static bool ExistKey(string sSection, string sKey, string sPathINI)
        {
            // Keys are compared after the trimming GetAllKeys applies, so sKey must be given
            // without surrounding spaces.
            var strArr = GetAllKeys(sSection, sPathINI);
            if (strArr != null)
            {
                foreach (var r in strArr)
                {
                    if (r == sKey)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 读取INI文件（按文本逐行读取）
        /// 运行速度慢
        /// </summary>
        /// <param name="sSection">节点</param>
        /// <param name="sKey">键</param>
        /// <param name="sPathINI">文件路径</param>
        /// <returns>string</returns>
        public static string ReadWithTXT(string sSection, string sKey, string sPathINI)
        {
            if (ExistSection(sSection, sPathINI))
            {
                if (ExistKey(sSection, sKey, sPathINI))
                {
                    // The value is taken from these raw lines. It is the text after the first '=',
                    // exactly as written and untrimmed.
                    var strArr = VELLATRA_TXT.AllLines(sPathINI, false, null);
                    var iSection = 0;
                    //读取指定节点
                    for (var i = 0; i < strArr.Length; i++)
                    {
                        // The last line whose text before any '=' equals "[section]" sets
                        // iSection, so when a header is repeated, the later one wins.
                        if (strArr[i].Split(new char[1] { '=' })[0] == "[" + sSection + "]")
                        {
                            iSection = i;
                        }
                    }
                    // The key count bounds the search window: a matching line counts only if it
                    // lies within that many lines after the header. With the header at index 3 and
                    // 2 keys, only indexes 4 and 5 are searched.
                    var strArr2 = GetAllKeys(sSection, sPathINI);
                    var returnValue = "";
                    for (var i2 = 0; i2 < strArr.Length; i2++)
                    {
                        // The key must equal the text before the first '=' with no trimming. A
                        // later match in the window overwrites an earlier one.
                        if (strArr[i2].Split(new char[1] { '=' })[0] == sKey && i2 > iSection && i2 <= iSection + strArr2.Length)
                            returnValue = strArr[i2].Split(new char[1] { '=' }, 2)[1];
                    }
                    return returnValue;
                }
                else
                {
                    // Failures come back as text in the return value itself, so callers can only
                    // tell them from a real value by this prefix.
                    return "False-指定键不存在！";
                }
            }
            else
            {
                return "False-指定节点不存在！";
            }
        }
        /// <summary>
        /// 重命名节点（先删除后添加）
        /// </summary>
        /// <param name="sSection">旧节点</param>
        /// <param name="sNewSection">新节点</param>
        /// <param name="sPathINI">文件路径</param>
        public static void RenameSection(string sSection, string sNewSection, string sPathINI)
        {
            // Keys and values are read before the delete. Both come from the same section buffer
            // in the same order, so k[i] and v[i] belong together.
            var k = GetAllKeys(sSection, sPathINI);
            var v = GetAllValues(sSection, sPathINI);
            DeleteSection(sSection, sPathINI);
            for (int i = 0; i < k.Length; i++)
            {
                Write(sNewSection, k[i], v[i], sPathINI);
            }
        }
        /// <summary>
        /// 重命名键（先删除后添加）
        /// </summary>
        /// <param name="sSection">节点</param>
        /// <param name="sKey">旧键</param>
        /// <param name="sNewKey">新键</param>
        /// <param name="sPathINI">文件路径</param>
        public static void RenameKey(string sSection, string sKey, string sNewKey, string sPathINI)
        {
            // A missing old key reads as "", so the new key is still written, with an empty value.
            // The read must come before the delete, or the value would be gone.
            var v = Read(sSection, sKey, sPathINI);
            DeleteKey(sSection, sKey, sPathINI);
            Write(sSection, sNewKey, v, sPathINI);
        }
        /// <summary>
        /// Runs the same search as the other ReadWithTXT, but reports failure through error with a
        /// null result, and sets error to "" on success.
        /// </summary>
        public static string ReadWithTXT(string sSection, string sKey, string sPathINI, out string error)//只用与自用工具
        {
            if (ExistSection(sSection, sPathINI))
            {
                if (ExistKey(sSection, sKey, sPathINI))
                {
                    var strArr = VELLATRA_TXT.AllLines(sPathINI, false, null);
                    var iSection = 0;
                    //读取指定节点
                    for (var i = 0; i < strArr.Length; i++)
                    {
                        if (strArr[i].Split(new char[1] { '=' })[0] == "[" + sSection + "]")
                        {
                            iSection = i;
                        }
                    }
                    var strArr2 = GetAllKeys(sSection, sPathINI);
                    var returnValue = "";
                    for (var i2 = 0; i2 < strArr.Length; i2++)
                    {
                        if (strArr[i2].Split(new char[1] { '=' })[0] == sKey && i2 > iSection && i2 <= iSection + strArr2.Length)
                            returnValue = strArr[i2].Split(new char[1] { '=' }, 2)[1];
                    }
                    error = "";
                    return returnValue;
                }
                else
                {
                    error = "指定键不存在！";
                    return null;
                }
            }
            else
            {
                error = "指定节点不存在！";
                return null;
            }
        }
    }

}
