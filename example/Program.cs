using System;
using System.IO;
using VellaRio;

// 示例：在临时文件夹里建几个文件，调用 VellaRio 的几个方法并输出结果
class Program
{
    static void Main()
    {
        // The library joins paths with backslashes, so the temp path is switched to them as well
        // and every path below uses one separator.
        string dir = Path.Combine(Path.GetTempPath(), "VellaRioExample").Replace('/', '\\');
        Directory.CreateDirectory(dir);

        string ini = dir + "\\app.ini";
        VELLATRA_INI.Write("窗体", "标题", "示例", ini);
        Console.WriteLine("INI 读取: " + VELLATRA_INI.Read("窗体", "标题", ini));

        string txt = dir + "\\note.txt";
        File.WriteAllText(txt, "VellaRio 帮助库 2026");
        Console.WriteLine("编码: " + VELLATRA_TXT.GetTxtEncodeTypeS(txt) + ", 中文数: " + VELLATRA_TXT.TxtCount(File.ReadAllText(txt), 1));
        Console.WriteLine("文件名: " + VELLATRA_FILE.Path2(txt, 3) + ", 大小: " + VELLATRA_FILE.FileLenth(txt, 0) + " B");
        Console.WriteLine("MD5: " + VELLATRA_PSW.EncryptMD5("abc"));
        Console.WriteLine("Email 检查: " + VELLATRA_REGEX.IsEmail("someone@example.com"));

        // True replaces an existing demo.db instead of returning the "already exists" message, so
        // the example can run again.
        VELLATRA_SQLITE.CreateDB(dir + "\\demo.db", true);
        VELLATRA_SQLITE.sConnection = "Data Source=" + dir + "\\demo.db";
        VELLATRA_SQLITE.ExecSql("CREATE TABLE t (name TEXT)");
        VELLATRA_SQLITE.ExecSql("INSERT INTO t VALUES ('一'), ('二')");
        string error;
        // GetValue returns an object; COUNT(*) comes back as a long.
        Console.WriteLine("SQLite 行数: " + VELLATRA_SQLITE.GetValue("SELECT COUNT(*) FROM t", out error));
    }
}
