/*
 * Provides static helpers for a desktop program: expanding bracketed time and punctuation
 * placeholders in text, detecting a text file's encoding, reading lines, counting character
 * classes, creating and querying SQLite databases, and path and file utilities such as splitting a
 * file into parts and joining them again. The classes share no state except
 * VELLATRA_SQLITE.sConnection, which every SQLite method but CreateDB reads, so it must be set
 * before any of them is called. The SQLite methods report failure by returning the exception
 * message instead of throwing, with null or an empty string meaning success. SplitFile and
 * CombinFile work as a pair: the part names one writes are the names the other parses back.
 */
using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections;
using System.Speech.Synthesis;
using System.Reflection;
using System.Data.SQLite;
using System.Data.Common;
using Shell32;
using System.Security.Cryptography;
using System.Linq;
using System.Collections.Generic;

namespace VellaRio
{
    /// <summary>
    /// Expands bracketed placeholders in a template; each helper below returns either the current
    /// value of a time part or a literal character that RString puts in place of its token.
    /// </summary>
    public class VELLATRA_REFLECTION
    {
        public static string Year() { return DateTime.Now.Year.ToString(); }
        /// <summary>
        /// Hour12 and Hour24 give two-digit hours, but Month, Day, Minute and Second use plain
        /// ToString and are not zero-padded, so the third month yields "3" rather than "03".
        /// </summary>
        public static string Month() { return DateTime.Now.Month.ToString(); }
        public static string Day() { return DateTime.Now.Day.ToString(); }
        public static string Hour12() { return DateTime.Now.ToString("hh"); }
        public static string Hour24() { return DateTime.Now.ToString("HH"); }
        public static string Minute() { return DateTime.Now.Minute.ToString(); }
        public static string Second() { return DateTime.Now.Second.ToString(); }
        public static string Millisecond() { return DateTime.Now.Millisecond.ToString(); }
        public static string Enter() { return "\r\n"; }
        public static string Tab() { return "\t"; }
        /// <summary>
        /// Formats the whole timestamp as year-month-day followed by 24-hour time, with every
        /// numeric field zero-padded, unlike the single-part helpers above.
        /// </summary>
        public static string Now() { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); }
        public static string Equals() { return "="; }
        public static string Semicolon() { return ";"; }
        public static string Vertical() { return "|"; }
        /// <summary>
        /// Each time token calls DateTime.Now on its own, so a template with several time tokens
        /// can mix values from either side of a second boundary. Tokens are case-sensitive, so
        /// "[year]" is left as it is. No replacement inserts a bracketed token, so the order of the
        /// Replace calls does not change the result.
        /// </summary>
        public static string RString(string str)
        {
            str = str.Replace("[YEAR]", Year())
                    .Replace("[MONTH]", Month())
                    .Replace("[DAY]", Day())
                    .Replace("[HOUR12]", Hour12())
                    .Replace("[HOUR24]", Hour24())
                    .Replace("[MINUTE]", Minute())
                    .Replace("[SECOND]", Second())
                    .Replace("[MSECOND]", Millisecond())
                    .Replace("[ENTER]", Enter())
                    .Replace("[TAB]", Tab())
                    .Replace("[NOW]", Now())
                    .Replace("[EQUALS]", Equals())
                    .Replace("[SEMICOLON]", Semicolon())
                    .Replace("[VERTICAL]", Vertical());

            return str;
        }
    }

    public class VELLATRA_TXT
    {
        /// <summary>
        /// Detects the encoding from the byte order mark in the first two bytes: EF BB gives UTF-8,
        /// FE FF big-endian UTF-16 and FF FE little-endian UTF-16. Anything else, including a file
        /// shorter than two bytes or a file with no mark, falls back to Encoding.Default. The outer
        /// test on 0xEF passes all three marks because each first byte is at least 0xEF.
        /// </summary>
        public static Encoding GetTxtEncodeTypeE(string sPath)
        {
            FileStream fs = new FileStream(sPath, FileMode.Open, FileAccess.Read);
            BinaryReader br = new BinaryReader(fs);
            // ReadBytes returns fewer bytes at end of file, so an empty or one-byte file gives a
            // short array, which the length check below handles.
            byte[] b = br.ReadBytes(2);
            br.Close();
            fs.Close();
            if (b.Length < 2)
            { return Encoding.Default; }
            if (b[0] >= 0xEF)
            {
                if (b[0] == 0xEF && b[1] == 0xBB)
                { return Encoding.UTF8; }
                else if (b[0] == 0xFE && b[1] == 0xFF)
                { return Encoding.BigEndianUnicode; }
                else if (b[0] == 0xFF && b[1] == 0xFE)
                { return Encoding.Unicode; }
                else
                { return Encoding.Default; }
            }
            else
            { return Encoding.Default; }
        }
        /// <summary>
        /// Makes the same decision as GetTxtEncodeTypeE but returns a display label instead of an
        /// Encoding, so the two methods must be changed together when a mark is added.
        /// </summary>
        public static string GetTxtEncodeTypeS(string sPath)
        {
            FileStream fs = new FileStream(sPath, FileMode.Open, FileAccess.Read);
            BinaryReader br = new BinaryReader(fs);
            byte[] b = br.ReadBytes(2);
            br.Close();
            fs.Close();
            if (b.Length < 2)
            { return "ANSI"; }
            if (b[0] >= 0xEF)
            {
                if (b[0] == 0xEF && b[1] == 0xBB)
                { return "UTF-8"; }
                else if (b[0] == 0xFE && b[1] == 0xFF)
                { return "Unicode big endian"; }
                else if (b[0] == 0xFF && b[1] == 0xFE)
                { return "Unicode"; }
                else
                { return "ANSI"; }
            }
            else
            { return "ANSI"; }
        }


        /// <summary>
        /// bEncoding chooses between eTxt and Encoding.Default; when it is false eTxt is ignored.
        /// ReadAllLines yields no final empty element for a trailing line break.
        /// </summary>
        public static string[] AllLines(string sPath, bool bEncoding, Encoding eTxt)
        {
            string[] strArray = null;
            if (bEncoding)
            { strArray = File.ReadAllLines(sPath, eTxt); }
            else { strArray = File.ReadAllLines(sPath, Encoding.Default); }
            return strArray;
        }
        /// <summary>
        /// Reads the whole file, removes every carriage return and splits on line feeds. Unlike
        /// AllLines, a trailing line break yields a final empty element: "a\r\nb\r\n" gives "a",
        /// "b" and "", and an empty file gives one empty string. A lone carriage return used as a
        /// line break is removed instead of splitting the line.
        /// </summary>
        public static string[] AllLinesWM(string sPath, bool bEncoding, Encoding eTxt)
        {
            string str1 = "";
            if (bEncoding)
            {
                StreamReader sReader = new StreamReader(sPath, eTxt);
                str1 = sReader.ReadToEnd();
                sReader.Close();
            }
            else
            {
                StreamReader sReader = new StreamReader(sPath, Encoding.Default);
                str1 = sReader.ReadToEnd();
                sReader.Close();
            }
            string[] sArray = str1.Replace("\r", "").Split(new char[] { '\n' });
            return sArray;
        }

        /// <summary>
        /// Counts character classes in one pass and returns them as strings in fixed slots: 0 the
        /// total, 1 characters in the range 19968 to 40891, 2 characters from the two punctuation
        /// sets, 3 ASCII letters, 4 ASCII symbols and 5 ASCII digits.
        /// </summary>
        public static string[] TxtCount(string str)
        {
            long cChar = 0;
            long cHZ = 0;
            long cFH = 0;
            long cYW = 0;
            long cQT = 0;
            long cSZ = 0;
            // 原始数据：http://www.ietf.org/charsets/cp936.txt
            // 转换时请注意，原始数据中有是十六进制数，而网页上给出的是十进制数，请转换！（汉字编码范围在 十进制的19968-40891 之间）
            foreach (char c in str)
            {
                // Line breaks are left out of the total only; every other character, spaces
                // included, adds one to cChar.
                switch (c)
                {
                    case '\n':
                        break;
                    case '\r':
                        break;
                    default:
                        cChar++;
                        break;
                }
                // The class tests are independent, so one character can add to several counts; the
                // ASCII "~" is in this set and in the ASCII symbol set below. For "Ab1，" the
                // result is total 4, letters 2, digits 1 and punctuation 1.
                if (("~！·#￥%……—*（）—+－＝｜".IndexOf(c) != -1) | ("{}[]：“”；、’‘《》，。？".IndexOf(c) != -1)) cFH++;
                // Compares single UTF-16 code units, so a character outside the basic plane,
                // stored as two surrogates, never counts here.
                if (c >= 19968 && c <= 40891) cHZ++;
                if ("`~!@#$%^&*()_+-={}[]:;\"'<>,.?/\\|".IndexOf(c) != -1) cQT++;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z')) cYW++;
                if (c >= '0' && c <= '9') cSZ++;
            }

            // Slots are filled out of order but end up at the indices listed above, and the
            // overload below relies on those indices.
            string[] strTypeCount = new string[6];
            strTypeCount[0] = cChar.ToString();//总结构0
            strTypeCount[2] = cFH.ToString();//总结构2
            strTypeCount[1] = cHZ.ToString();//总结构1
            strTypeCount[3] = cYW.ToString();//总结构3
            strTypeCount[4] = cQT.ToString();//总结构4
            strTypeCount[5] = cSZ.ToString();//总结构5
            return strTypeCount;
        }
        /// <summary>
        /// TxtCount(str) 返回：
        /// 字符总数0、中文数1、基本符号2、英文数3、其他数4、数字数5
        /// </summary>
        /// <param name="str"></param>
        /// <param name="iType"></param>
        /// <returns></returns>
        public static long TxtCount(string str, int iType)
        {
            // Recounts the whole string on every call, so reading several counts from one text
            // costs one full pass each; the array overload gives all six from one pass. An iType
            // outside 0 to 5 returns 0.
            string[] sCount = TxtCount(str);
            switch (iType)
            {
                case 0: //字符总数0
                    return Convert.ToInt64(sCount[0]);
                case 1://中文数1
                    return Convert.ToInt64(sCount[1]);
                case 2://基本符号2
                    return Convert.ToInt64(sCount[2]);
                case 3://英文数3
                    return Convert.ToInt64(sCount[3]);
                case 4://其他数4
                    return Convert.ToInt64(sCount[4]);
                case 5://数字数5
                    return Convert.ToInt64(sCount[5]);
            }
            return 0;
        }
    }

    /// <summary>
    /// Wraps System.Data.SQLite, opening one short-lived connection per call from sConnection.
    /// </summary>
    public class VELLATRA_SQLITE
    {
        /// <summary>
        /// Joins sPath and sNameDB with a backslash. With bOverWrite true the file is created
        /// without any check; otherwise an existing file stops the call, and a fixed message saying
        /// a database of that name already exists is returned. Null means success, and any other
        /// exception is returned as its message.
        /// </summary>
        public static string CreateDB(string sNameDB, string sPath,bool bOverWrite)
        {
            try
            {
                if (bOverWrite)
                { SQLiteConnection.CreateFile(sPath + "\\" + sNameDB); return null; }
                else
                {
                    if (File.Exists(sPath + "\\" + sNameDB)) { return "该路径下已存在同名数据库"; }
                    else
                    { SQLiteConnection.CreateFile(sPath + "\\" + sNameDB); return null; }
                }
            }
            catch (Exception e)
            { return e.Message; }
        }
        /// <summary>
        /// Same as the overload above, but sPath is the full path of the database file.
        /// </summary>
        public static string CreateDB(string sPath, bool bOverWrite)
        {
            try
            {
                if (bOverWrite)
                { SQLiteConnection.CreateFile(sPath); return null; }
                else
                {
                    if (File.Exists(sPath)) { return "该路径下已存在同名数据库"; }
                    else
                    { SQLiteConnection.CreateFile(sPath); return null; }
                }
            }
            catch (Exception e)
            { return e.Message; }
        }

        /// <summary>
        /// Shared connection string read by every query method below; it must be set before they
        /// are called, and changing it affects every later call.
        /// </summary>
        public static string sConnection { get; set; }
        /// <summary>
        /// Opens and closes a connection only to check that sConnection works, returning null on
        /// success or the exception message.
        /// </summary>
        public static string TestConnection()
        {
            SQLiteConnection thisCon = new SQLiteConnection(sConnection);
            try
            {
                thisCon.Open();
                thisCon.Close();
                return null;
            }
            catch (Exception e)
            { return e.Message; }
        }

        /// <summary>
        /// Each call builds a new connection, so the State check always opens it. The adapter adds
        /// one table per result set of sSQL. On failure error holds the message and null is
        /// returned, so callers must check error or the result before using it.
        /// </summary>
        public static DataSet GetDataSet(string sSQL, out string error)
        {
            try
            {
                using (SQLiteConnection thisCon = new SQLiteConnection(sConnection))
                {
                    if (thisCon.State != ConnectionState.Open) { thisCon.Open(); }
                    DataSet ds = new DataSet();
                    SQLiteDataAdapter dap = new SQLiteDataAdapter(sSQL, thisCon);
                    dap.Fill(ds);
                    error = null;
                    return ds;
                }

            }
            catch (Exception ex)
            {
                error = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Returns only the first filled table; a statement that yields no result set leaves the
        /// DataSet without tables, so the Tables[0] lookup throws and the catch turns that into an
        /// error message and a null return.
        /// </summary>
        public static DataTable GetDataTable(string sSQL, out string error)
        {
            try
            {
                using (SQLiteConnection thisCon = new SQLiteConnection(sConnection))
                {
                    if (thisCon.State != ConnectionState.Open) { thisCon.Open(); }
                    DataSet ds = new DataSet();
                    SQLiteDataAdapter dap = new SQLiteDataAdapter(sSQL, thisCon);
                    dap.Fill(ds);
                    error = null;
                    return ds.Tables[0];
                }

            }
            catch (Exception ex)
            {
                error = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// ExecuteScalar returns the first column of the first row, or null when there are no rows,
        /// and a NULL column value comes back as DBNull.Value. error is cleared before execution,
        /// so a null result with a null error means an empty result, while a failure sets error.
        /// </summary>
        public static Object GetValue(string sSQL, out string error)
        {
            try
            {
                using (SQLiteConnection thisCon = new SQLiteConnection(sConnection))
                {
                    if (thisCon.State != ConnectionState.Open) { thisCon.Open(); }
                    SQLiteCommand myCommand = new SQLiteCommand(sSQL, thisCon);
                    myCommand.CommandType = CommandType.Text;
                    error = null;
                    return myCommand.ExecuteScalar();
                }
            }
            catch (Exception e)
            {
                error = e.Message;
                return null;
            }
        }

        /// <summary>
        /// Runs one statement with no parameters and no explicit transaction, returning null on
        /// success or the exception message.
        /// </summary>
        public static string ExecSql(string sSQL)
        {
            try
            {
                using (SQLiteConnection thisCon = new SQLiteConnection(sConnection))
                {
                    if (thisCon.State != ConnectionState.Open) { thisCon.Open(); }
                    SQLiteCommand myCommand = new SQLiteCommand(sSQL, thisCon);
                    myCommand.CommandType = CommandType.Text;
                    myCommand.ExecuteNonQuery();
                    return null;
                }
            }
            catch (Exception e)
            { return e.Message; }
        }

        /// <summary>
        /// Runs every string in alSQL inside one transaction: they commit together, and the first
        /// failing statement rolls back all earlier ones and returns its message. Each element must
        /// be a string, since the foreach casts every item. Opening the connection happens outside
        /// the try, so an exception there reaches the caller instead of being returned.
        /// </summary>
        public static string ExecSql(ArrayList alSQL)
        {
            using (SQLiteConnection thisCon = new SQLiteConnection(sConnection))
            {
                if (thisCon.State != ConnectionState.Open) { thisCon.Open(); }
                SQLiteTransaction thisTran = thisCon.BeginTransaction();
                try
                {
                    SQLiteCommand thisCmd = new SQLiteCommand(thisCon);
                    thisCmd.CommandType = CommandType.Text;
                    foreach (string str in alSQL)
                    {
                        thisCmd.CommandText = str;
                        thisCmd.ExecuteNonQuery();
                    }
                    thisTran.Commit();
                    return null;
                }
                catch (Exception ex)
                {
                    thisTran.Rollback();
                    return ex.Message;
                }
                finally
                { thisTran.Dispose(); }
            }
        }

        /// <summary>
        /// Runs each cParameter in list order inside one transaction, binding values as parameters.
        /// Success returns string.Empty, not the null returned by the overloads above, so callers
        /// must test for the value their overload uses. The inner catch rolls back and returns the
        /// message; the outer catch returns failures that occur while opening the connection.
        /// </summary>
        public static string ExecSql(List<cParameter> lst)
        {
            try
            {
                using (SQLiteConnection thisCon = new SQLiteConnection(sConnection))
                {
                    if (thisCon.State != ConnectionState.Open) { thisCon.Open(); }
                    SQLiteTransaction thisTran = thisCon.BeginTransaction();
                    SQLiteCommand thisCmd = new SQLiteCommand(thisCon);
                    try
                    {
                        thisCmd.CommandType = CommandType.Text;
                        thisCmd.Connection = thisCon;
                        // Tying the command to the transaction puts every statement of the list
                        // inside it, so the rollback below undoes all of them.
                        thisCmd.Transaction = thisTran;
                        foreach (cParameter cp in lst)
                        {
                            thisCmd.CommandText = cp.cSql;
                            // Parameters are cleared between items, so each statement binds only its
                            // own; names and values are matched by index and cParaValue must be at
                            // least as long as cParaName.
                            thisCmd.Parameters.Clear();
                            for (int i = 0; i < cp.cParaName.Count; i++)
                            { thisCmd.Parameters.AddWithValue(cp.cParaName[i], cp.cParaValue[i]); }
                            thisCmd.ExecuteNonQuery();
                        }
                        // Commit runs only after the last item; an empty list commits an empty
                        // transaction and returns string.Empty.
                        thisTran.Commit();
                        return string.Empty;
                    }
                    catch (Exception ex)
                    {
                        thisTran.Rollback();
                        return ex.Message;
                    }
                    finally
                    {
                        // The finally block runs on both the commit and the rollback path, before
                        // the return value reaches the caller.
                        thisTran.Dispose();
                        thisCmd.Dispose();
                        thisCon.Close();
                    }
                }

            }
            catch (Exception ex)
            { return ex.Message; }
        }

        /// <summary>
        /// Single-statement form of the list overload: one cParameter in its own transaction,
        /// returning string.Empty on success or the message after rollback. The command is new, so
        /// it holds only this statement's parameters without clearing them.
        /// </summary>
        public static string ExecSql(cParameter cp)
        {
            try
            {
                using (SQLiteConnection thisCon = new SQLiteConnection(sConnection))
                {
                    if (thisCon.State != ConnectionState.Open) { thisCon.Open(); }
                    SQLiteTransaction thisTran = thisCon.BeginTransaction();
                    SQLiteCommand thisCmd = new SQLiteCommand(thisCon);
                    try
                    {
                        thisCmd.CommandType = CommandType.Text;
                        thisCmd.Connection = thisCon;
                        thisCmd.Transaction = thisTran;
                        thisCmd.CommandText = cp.cSql;
                        // Names and values are paired by index; both lists must be set and
                        // cParaValue must have at least as many items as cParaName.
                        for (int i = 0; i < cp.cParaName.Count; i++)
                        { thisCmd.Parameters.AddWithValue(cp.cParaName[i], cp.cParaValue[i]); }
                        thisCmd.ExecuteNonQuery();
                        thisTran.Commit();
                        return string.Empty;
                    }
                    catch (Exception ex)
                    {
                        thisTran.Rollback();
                        return ex.Message;
                    }
                    finally
                    {
                        thisTran.Dispose();
                        thisCmd.Dispose();
                        thisCon.Close();
                    }
                }

            }
            catch (Exception ex)
            { return ex.Message; }
        }

        /// <summary>
        /// Opens the database named by sConnection and changes its password to sPSW, returning null
        /// on success or the exception message; later calls open the database with whatever
        /// password sConnection then carries.
        /// </summary>
        public static string SetPassword(string sPSW)
        {
            try
            {
                using (SQLiteConnection thisCon = new SQLiteConnection(sConnection))
                {
                    if (thisCon.State != ConnectionState.Open) { thisCon.Open(); }
                    thisCon.ChangePassword(sPSW);
                    return null;
                }
            }
            catch (Exception e)
            { return e.Message; }
        }
        /// <summary>
        /// Describes one parameterised statement: cSql holds the SQL, and item i of cParaName is
        /// bound to item i of cParaValue.
        /// </summary>
        public class cParameter
        {
            public string cSql { get; set; }
            public List<string> cParaName { get; set; }
            public List<object> cParaValue { get; set; }
        }
    }

    public class VELLATRA_FILE //VELLATRA FILE
    {
        /// <summary>
        /// Reads the CodeBase of the assembly that called this method, which is a URI. Only the
        /// directory is turned into a local path through Uri; the name, extension and file name are
        /// cut from the URI text directly. i selects 0 directory, 1 name without extension, 2
        /// extension with its dot, 3 file name, 4 directory plus file name; any other value returns
        /// the directory.
        /// </summary>
        public static string Path(int i) //获取应用程序路径
        {
            // GetCallingAssembly gives the assembly of the direct caller, so calling this through
            // a helper in another assembly returns that assembly's location.
            string codeBase = Assembly.GetCallingAssembly().GetName().CodeBase;
            string name = System.IO.Path.GetFileNameWithoutExtension(codeBase);
            string extension = System.IO.Path.GetExtension(codeBase);
            string _path = System.IO.Path.GetDirectoryName(new Uri(codeBase).LocalPath);
            string _file = System.IO.Path.GetFileName(codeBase);
            string path_file = _path + "\\" + _file;
            switch (i)
            {
                case 0:
                    return _path;
                case 1:
                    return name;
                case 2:
                    return extension;
                case 3:
                    return _file;
                case 4:
                    return path_file;
                default:
                    return _path;
            }
        }
        /// <summary>
        /// Same selection as Path, but the directory is taken straight from the CodeBase text
        /// without the Uri conversion that Path applies.
        /// </summary>
        public static string Path4WM(int i) //获取应用程序路径
        {
            string codeBase = Assembly.GetCallingAssembly().GetName().CodeBase;
            string path = System.IO.Path.GetDirectoryName(codeBase);
            string name = System.IO.Path.GetFileNameWithoutExtension(codeBase);
            string extension = System.IO.Path.GetExtension(codeBase);
            string _file = System.IO.Path.GetFileName(codeBase);
            string path_file = path + "\\" + _file;
            switch (i)
            {
                case 0:
                    return path;
                case 1:
                    return name;
                case 2:
                    return extension;
                case 3:
                    return _file;
                case 4:
                    return path_file;
                default:
                    return path;
            }
        }
        /// <summary>
        /// Divides by 1024 per unit with integer division, so values round down: a 1536-byte file
        /// gives 1 for iType 1 and 0 for iType 2. An iType outside 0 to 3 returns 0, and
        /// FileInfo.Length throws FileNotFoundException for a missing file.
        /// </summary>
        public static long FileLenth(string sPath, int iType) //获取文件大小
        {
            FileInfo f = new FileInfo(sPath);
            switch (iType)
            {
                case 0:
                    return f.Length;//B
                case 1:
                    return f.Length / 1024;//KB
                case 2:
                    return f.Length / 1024 / 1024;//MB
                case 3:
                    return f.Length / 1024 / 1024 / 1024;//GB
                default:
                    return 0;
            }
        }
        /// <summary>
        /// Splits on backslashes only. For "C:\dir\a.b.txt" it gives path "C:\dir", name "a.b",
        /// extension "txt" without its dot, and file "a.b.txt". sPath must contain at least one
        /// backslash, since the trailing separator is trimmed from the built path. An iType outside
        /// 0 to 3 returns the path.
        /// </summary>
        public static string Path2(string sPath, int iType) //从路径中取出指定信息
        {
            string[] s2 = sPath.Split(new char[] { '\\' });
            string s_path = "";
            for (int i = 0; i < s2.Length - 1; i++)
            { s_path += s2[i] + @"\"; }
            // Removes the backslash appended after the last folder in the loop above.
            s_path = s_path.Substring(0, s_path.Length - 1);
            string[] s3 = s2[s2.Length - 1].Split(new char[] { '.' });
            string s_extension = s3.Length > 1 ? s3[s3.Length - 1] : "";
            string s_filename = "";
            for (int i = 0; i < s3.Length - 1; i++)
            { s_filename += s3[i] + "."; }
            // A file name with no dot is the name itself, with extension ""; for "a.b.c" the name
            // is "a.b" and the extension "c".
            s_filename = s3.Length > 1 ? s_filename.Substring(0, s_filename.Length - 1) : s3[0];
            string file = s2[s2.Length - 1];
            switch (iType)
            {
                case 0://path
                    return s_path;
                case 1://filename
                    return s_filename;
                case 2://extension
                    return s_extension;
                case 3://file
                    return file;
            }
            return s_path;
        }
        /// <summary>
        /// SplitFile(strFlag,intFlag,strPath,strFile) 返回两个值：1.True 2.分割列表
        /// </summary>
        /// <param name="strFlag"></param>
        /// <param name="intFlag"></param>
        /// <param name="strPath"></param>
        /// <param name="strFile"></param>
        /// <returns></returns>
        public static string SplitFile(string strFlag, int intFlag, string strPath, string strFile, bool bName) //文件分割
        {
            // strFlag must be "Byte", "KB", "MB" or "GB" and intFlag must be positive; any other
            // unit leaves size at 0 and the division below fails. Parts are written to strPath and
            // reuse the name and extension of strFile.
            string filename = Path2(strFile, 1);
            long size = 0;//分割块大小B计算
            switch (strFlag)
            {
                case "Byte":
                    size = intFlag;
                    break;
                case "KB":
                    size = intFlag * 1024L;
                    break;
                case "MB":
                    size = intFlag * 1024L * 1024;
                    break;
                case "GB":
                    // Sizes are computed in long, so a part of 2 GB or more does not overflow.
                    size = intFlag * 1024L * 1024 * 1024;
                    break;
            }
            // The source stream stays open across all parts, so each part continues at the byte
            // where the previous one stopped.
            FileStream streamRead = new FileStream(strFile, FileMode.Open, FileAccess.Read);
            BinaryReader binaryRead = new BinaryReader(streamRead);
            // The part count is the file length divided by size, rounded up: a 2.5 MB file split
            // with "MB" and 1 gives two full parts and a third of 0.5 MB. An empty file gives no
            // parts and an empty list.
            int streamWriteCounts = (int)(streamRead.Length / size);
            if ((streamRead.Length % size) != 0)
            { streamWriteCounts++; }
            string[] fileName = new string[streamWriteCounts];
            // ss is the extension without its dot, as returned by Path2.
            string ss = Path2(strFile, 2);
            for (int i = 1; i <= streamWriteCounts; i++)
            {
                // Each part is named filename.NNNNNN.ext with the index zero-padded to six digits,
                // so a plain name sort keeps parts in order up to 999999 parts; the extension is
                // the file name's own.
                string tmp_file = strPath + "\\" + filename + "." + i.ToString().PadLeft(6, '0') + "." + ss;
                fileName[i - 1] = tmp_file;
                // Create truncates an older part file with the same name, so each part holds
                // exactly its slice of the file.
                FileStream streamWrite = new FileStream(tmp_file, FileMode.Create);
                BinaryWriter binaryWrite = new BinaryWriter(streamWrite);
                // The part is copied in blocks of at most 1 MB, so a part may be larger than one array.
                for (long left = size; left > 0 && streamRead.Position < streamRead.Length; left -= 1048576)
                {
                    // Math.Min limits each read to 1048576 bytes, which fits in int.
                    byte[] buffer = binaryRead.ReadBytes((int)Math.Min(left, 1048576));
                    binaryWrite.Write(buffer);
                }
                binaryWrite.Close();
                streamWrite.Close();
            }
            binaryRead.Close();
            streamRead.Close();
            // bName true returns only "True"; otherwise the part paths are joined with "|",
            // including a trailing one, so splitting the result on "|" leaves an empty last item.
            if (bName)
            { return "True"; }
            else
            {
                string tmp_line = "";
                for (int i = 0; i < fileName.Length; i++)
                { tmp_line = tmp_line + fileName[i] + "|"; }
                return tmp_line;
            }
        }


        /// <summary>
        /// CombineFile(str[],bName,[sName,]sPath_final) 返回1个值：1.True(该值与SplitFile结果结合使用可以只输入一个数，非文件名)
        /// </summary>
        /// <param name="strFile"></param>
        /// <param name="bName"></param>
        /// <param name="sName"></param>
        /// <param name="sPath"></param>
        /// <returns></returns>
        public static string CombinFile(string[] strFile, bool bName, string sName, string sPath) //文件合并
        {
            // Parts are appended in the order of strFile, so the array must be sorted by part
            // number, which the zero-padded names from SplitFile allow with a plain sort. With
            // bName false, sName is used as given for the file in sPath. Each part is read whole
            // into memory in one call.
            string name = "";
            if (bName)
            {
                string[] s1 = strFile[0].Split(new char[] { '\\' });
                string[] s2 = s1[s1.Length - 1].Split(new char[] { '.' });
                string getName = "";
                // Dropping the part number undoes SplitFile naming: "a.b.000001.txt" gives
                // "a.b.txt", written to the folder sPath.
                for (int i = 0; i < s2.Length - 2; i++)
                { getName = getName + s2[i] + "."; }
                name = sPath + "\\" + getName + s2[s2.Length - 1];
            }
            else
            { name = sPath + "\\" + sName; }
            // Create truncates an existing target file, so it holds only the combined parts.
            FileStream streamWrite = new FileStream(name, FileMode.Create);
            BinaryWriter binaryWrite = new BinaryWriter(streamWrite);
            FileStream streamRead = null;
            BinaryReader binaryRead = null;
            for (int i = 0; i < strFile.Length; i++)
            {
                streamRead = new FileStream(strFile[i], FileMode.Open, FileAccess.Read);
                binaryRead = new BinaryReader(streamRead);
                binaryWrite.Write(binaryRead.ReadBytes((int)streamRead.Length));
                binaryRead.Close();
                streamRead.Close();
            }
            binaryWrite.Close();
            streamWrite.Close();
            // Returns "True" on success; failures throw instead of appearing in the return value.
            return "True";
        }

        /// <summary>
        /// Extracts the icon associated with sFilePath. With bSave false the Icon itself is
        /// returned; with bSave true it is saved as PNG in sSavePath, named sName when bName is
        /// true or else the file name without extension from Path2, and the saved path is returned,
        /// so the result type depends on bSave.
        /// </summary>
        public static Object GetICO(string sFilePath, bool bSave, string sSavePath, bool bName, string sName) //获取文件图标
        {
            System.Drawing.Icon icon = Icon.ExtractAssociatedIcon(sFilePath);
            if (bSave)
            {
                string savename = "";
                if (bName)
                { savename = sName; }
                else
                { savename = VELLATRA_FILE.Path2(sFilePath, 1); }
                string path = sSavePath + "\\" + savename + ".png";
                // FileMode.Create replaces an existing image with the same name.
                FileStream iconSave = new FileStream(path, FileMode.Create);
                icon.ToBitmap().Save(iconSave, System.Drawing.Imaging.ImageFormat.Png);
                iconSave.Close();
                return path;
            }
            else { return icon; }
        }
        public static Icon GetICO2(string sFilePath) //获取文件图标
        { return Icon.ExtractAssociatedIcon(sFilePath); }

        /// <summary>
        /// Returns 0 for an existing file, 1 for an existing folder, 2 for a folder whose
        /// second-to-last character is a colon, as in a drive root "C:\", and 3 when nothing exists
        /// at the path. "C:" without the backslash counts as a folder, since its second-to-last
        /// character is the letter.
        /// </summary>
        public static int IsFileFolderDriver(string sPath)
        {
            if (File.Exists(sPath))
            { return 0; }
            else if (Directory.Exists(sPath))
            {
                if (sPath[sPath.Length - 2] == ':')
                { return 2; }
                else
                { return 1; }
            }
            else { return 3; }
        }
        /// <summary>
        /// isFileFolder true treats sPath as a file, so iType 0 gives its directory; false treats
        /// it as a folder, so iType 0 gives its last segment, a drive root "C:\" gives "C", and a
        /// folder path ending in a backslash gives an empty string. iTypes 1 to 3 ignore
        /// isFileFolder and come from System.IO.Path; any other iType returns null.
        /// </summary>
        public static string PathPlus(string sPath, bool isFileFolder, int iType)
        {
            string s_pf = "";//path or file_folder|判断传入地址是否为文件夹或文件
            if (isFileFolder)//如果外部判断传入sPath是文件，则直接取Path.GetDirectoryName
            { s_pf = System.IO.Path.GetDirectoryName(sPath); }
            else//如果外部判断传入sPath是文件夹，则按\分割后取最后一段
            {
                if (IsFileFolderDriver(sPath) == 2)//如果是盘符则为特殊处理
                { s_pf = sPath.Substring(0, sPath.Length - 2); }
                else
                {
                    string[] sArray = sPath.Split(new char[] { '\\' });
                    s_pf = sArray[sArray.Length - 1];
                }
            }

            switch (iType)
            {
                case 0:
                    return s_pf;
                case 1://文件名，不含后缀
                    return System.IO.Path.GetFileNameWithoutExtension(sPath);
                case 2://文件后缀
                    return System.IO.Path.GetExtension(sPath);
                case 3://文件名，含后缀
                    return System.IO.Path.GetFileName(sPath);
            }
            return null;
        }

        //在资源管理器中定位文件
        public static void LocateFile(string sPath)
        {
            try
            {
                // Explorer's /select switch opens the containing folder with sPath highlighted.
                System.Diagnostics.Process.Start("Explorer", "/select," + sPath);
            }
            catch (Exception ex) { throw ex; }
        }

        //文件夹命名替换非法字符
        public static string ReplaceIllegalFileName(string sFileFolderName, string sReplaceChar)
        {
            // A null replacement becomes the empty string, and the nine illegal characters are
            // stripped from the replacement itself first, so the result holds none of them:
            // "a:b?c" with "_" gives "a_b_c", and with ":" gives "abc".
            sReplaceChar = sReplaceChar == null ? "" : sReplaceChar;
            sReplaceChar = sReplaceChar.Replace("\\", "").Replace("/", "").Replace(":", "").Replace("*", "").Replace("?", "").Replace("\"", "").Replace("<", "").Replace(">", "").Replace("|", "");
            string str = sFileFolderName.Replace("\\", sReplaceChar).Replace("/", sReplaceChar).Replace(":", sReplaceChar).Replace("*", sReplaceChar).Replace("?", sReplaceChar).Replace("\"", sReplaceChar).Replace("<", sReplaceChar).Replace(">", sReplaceChar).Replace("|", sReplaceChar);
            return str;
        }

        //复制文件夹和文件夹下所有东西
        public static void CopyDir(string sourcePath, string destPath)
        {
            // Creates the folder tree first, so every File.Copy below has its target folder; each
            // target path is made by swapping the sourcePath text for destPath. Files are copied
            // with overwrite, so existing files in the target are replaced, and the first failing
            // copy throws and stops the rest.
            foreach (string dirPath in Directory.GetDirectories(sourcePath, "*", SearchOption.AllDirectories))
            { Directory.CreateDirectory(dirPath.Replace(sourcePath, destPath)); }
            foreach (string fileName in Directory.GetFiles(sourcePath, "*.*", SearchOption.AllDirectories))
            { File.Copy(fileName, fileName.Replace(sourcePath, destPath), true); }
        }
    }
}
