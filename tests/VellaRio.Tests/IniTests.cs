using System.IO;
using System.Text;
using Xunit;

namespace VellaRio.Tests
{
    public class IniTests
    {
        [Fact]
        public void ProfileApi()
        {
            string ini = Helpers.NewDir() + "\\a.ini";
            VELLATRA_INI.Write("Main", "Name", "值1", ini);
            VELLATRA_INI.Write("Other", "K", "v", ini);
            VELLATRA_INI.Write("Main", "Size", "10", ini);
            // The API matches sections and keys without regard to case, so this replaces Main/Name
            // in place and writes the key in the new case.
            VELLATRA_INI.Write("main", "name", "值2", ini);

            Assert.Equal(new[] { "[Main]", "name=值2", "Size=10", "[Other]", "K=v" }, File.ReadAllLines(ini));
            Assert.Equal("值2", VELLATRA_INI.Read("MAIN", "NAME", ini));
            Assert.Equal(new[] { "Main", "Other" }, VELLATRA_INI.GetAllSection(ini));
            Assert.Equal(new[] { "name", "Size" }, VELLATRA_INI.GetAllKeys("Main", ini));
            Assert.Equal(new[] { "值2", "10" }, VELLATRA_INI.GetAllValues("Main", ini));
            Assert.True(VELLATRA_INI.ExistSection("Other", ini));
            Assert.True(VELLATRA_INI.ExistKey("Main", "Size", ini));
            // ReadWithTXT parses the file text; on success its error is "", not null.
            Assert.Equal("10", VELLATRA_INI.ReadWithTXT("Main", "Size", ini));
            string error;
            Assert.Equal("v", VELLATRA_INI.ReadWithTXT("Other", "K", ini, out error));
            Assert.Equal("", error);

            VELLATRA_INI.RenameKey("Main", "Size", "Width", ini);
            VELLATRA_INI.RenameSection("Other", "Third", ini);
            Assert.Equal(new[] { "[Main]", "name=值2", "Width=10", "[Third]", "K=v" }, File.ReadAllLines(ini));

            VELLATRA_INI.DeleteKey("Main", "name", ini);
            VELLATRA_INI.DeleteSection("Third", ini);
            Assert.Equal(new[] { "[Main]", "Width=10" }, File.ReadAllLines(ini));
        }

        [Fact]
        public void ProfileRulesAndMessages()
        {
            string ini = Helpers.NewDir() + "\\b.ini";
            // With no file there are no sections: the list is null and ExistSection is false.
            Assert.Null(VELLATRA_INI.GetAllSection(ini));
            Assert.False(VELLATRA_INI.ExistSection("S", ini));
            File.WriteAllText(ini, "; note\r\n[S]\r\n  k  =  v  \r\n\r\n[T]\r\nx=1\r\n");

            // Values are trimmed, a missing key reads as "", a new key goes to the end of its section.
            Assert.Equal("v", VELLATRA_INI.Read("S", "K", ini));
            Assert.Equal("", VELLATRA_INI.Read("S", "none", ini));
            VELLATRA_INI.Write("S", "n", "2", ini);
            // Other lines are kept verbatim, and the new key goes before the blank line that ends
            // [S].
            Assert.Equal(new[] { "; note", "[S]", "  k  =  v  ", "n=2", "", "[T]", "x=1" }, File.ReadAllLines(ini));
            // Section names match exactly here, not as the API does.
            Assert.False(VELLATRA_INI.ExistSection("s", ini));

            // A value may hold '=': it is listed, read and renamed whole.
            VELLATRA_INI.Write("E", "url", "a=b", ini);
            Assert.True(VELLATRA_INI.ExistKey("E", "url", ini));
            Assert.Equal(new[] { "a=b" }, VELLATRA_INI.GetAllValues("E", ini));
            Assert.Equal("a=b", VELLATRA_INI.ReadWithTXT("E", "url", ini));
            VELLATRA_INI.RenameSection("E", "F", ini);
            Assert.Equal("a=b", VELLATRA_INI.Read("F", "url", ini));

            // Read's buffer holds 2048 characters with the final '\0'.
            VELLATRA_INI.Write("T", "long", new string('x', 3000), ini);
            Assert.Equal(2047, VELLATRA_INI.Read("T", "long", ini).Length);

            // Without the out parameter, a failure is returned as "False-" plus the message; with
            // it, the result is null and the message goes to error.
            Assert.Equal("False-指定节点不存在！", VELLATRA_INI.ReadWithTXT("None", "k", ini));
            Assert.Equal("False-指定键不存在！", VELLATRA_INI.ReadWithTXT("S", "none", ini));
            string error;
            Assert.Null(VELLATRA_INI.ReadWithTXT("None", "k", ini, out error));
            Assert.Equal("指定节点不存在！", error);
            Assert.Null(VELLATRA_INI.ReadWithTXT("S", "none", ini, out error));
            Assert.Equal("指定键不存在！", error);
        }

        [Fact]
        public void TextParsedIni()
        {
            string ini = Helpers.NewDir() + "\\c.ini";
            VELLATRA_INI4WM.Write("窗体", "宽", "800", ini);
            VELLATRA_INI4WM.Write("窗体", "高", "600", ini);
            VELLATRA_INI4WM.Write("其他", "k", "v", ini);
            // Rewriting an existing key keeps its place, so 宽 stays ahead of 高.
            VELLATRA_INI4WM.Write("窗体", "宽", "1024", ini);

            Assert.Equal("1024", VELLATRA_INI4WM.Read("窗体", "宽", ini));
            Assert.Equal(new[] { "窗体", "其他" }, VELLATRA_INI4WM.GetAllSections(ini));
            Assert.True(VELLATRA_INI4WM.ExistSection("其他", ini));
            Assert.Equal(new[] { "宽", "高" }, VELLATRA_INI4WM.GetAllKeys("窗体", ini));
            Assert.True(VELLATRA_INI4WM.ExistKey("窗体", "高", ini));
            Assert.Equal(new[] { "1024", "600" }, VELLATRA_INI4WM.GetAllValues("窗体", ini));

            VELLATRA_INI4WM.DeleteKey("窗体", "宽", ini);
            VELLATRA_INI4WM.DeleteSection("其他", ini);
            Assert.Equal(new[] { "[窗体]", "高=600" }, File.ReadAllLines(ini));
        }

        [Fact]
        public void ParsingChecksAndMissingParts()
        {
            string dir = Helpers.NewDir();
            string ini = dir + "\\gb.ini";
            // A GB2312 file: comments, blank lines and lines with no '=' are skipped, lines before
            // a header belong to "", and a value runs to the line's end.
            File.WriteAllText(ini, "top=1\r\n;注释\r\n\r\n[节]\r\nk=a=b\r\nnoequals\r\n", Encoding.GetEncoding("gb2312"));
            var all = VELLATRA_INI4WM.LoadINI(ini);
            // LoadINI returns one entry per section, here "" and 节.
            Assert.Equal(2, all.Count);
            Assert.Equal("", all[0].sSection);
            Assert.Equal("a=b", VELLATRA_INI4WM.Read("节", "k", ini));
            // Deleting a key that is not there changes nothing; a rewrite keeps the whole value.
            VELLATRA_INI4WM.DeleteKey("节", "none", ini);
            Assert.Equal("a=b", VELLATRA_INI4WM.Read("节", "k", ini));
            // Unlike VELLATRA_INI.Read, missing sections, keys or files give null, not "".
            Assert.Null(VELLATRA_INI4WM.Read("节", "none", ini));
            Assert.Null(VELLATRA_INI4WM.Read("none", "k", ini));
            Assert.Null(VELLATRA_INI4WM.GetAllKeys("none", ini));
            Assert.Null(VELLATRA_INI4WM.GetAllValues("none", ini));
            Assert.False(VELLATRA_INI4WM.ExistKey("none", "k", ini));
            Assert.Null(VELLATRA_INI4WM.Read("节", "k", dir + "\\missing.ini"));

            // Mode 0 accepts only a path ending in .ini, in any case, so Write to a .txt path
            // creates no file.
            Assert.True(VELLATRA_INI4WM.CheckString("C:\\a\\b.INI", 0));
            Assert.False(VELLATRA_INI4WM.CheckString("C:\\a\\b.txt", 0));
            Assert.False(VELLATRA_INI4WM.CheckString("", 0));
            Assert.False(VELLATRA_INI4WM.CheckString(null, 3));
            Assert.True(VELLATRA_INI4WM.CheckString(null, 4));
            Assert.Null(VELLATRA_INI4WM.GetAllSections(dir + "\\a.txt"));
            VELLATRA_INI4WM.Write("s", "k", "v", dir + "\\a.txt");
            Assert.False(File.Exists(dir + "\\a.txt"));

            Assert.Equal("INI路径为空！", VELLATRA_INI4WM.SetReturnMsg(0));
            Assert.Equal("值为空！", VELLATRA_INI4WM.SetReturnMsg(4));
            // Codes past 4 have no message and give "".
            Assert.Equal("", VELLATRA_INI4WM.SetReturnMsg(5));
        }
    }
}
