using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace VellaRio.Tests
{
    public class FileTests
    {
        [Fact]
        public void PathsAndFileFacts()
        {
            string dir = Helpers.NewDir();
            // Two dots in the name show that only the last part counts as the extension.
            string file = dir + "\\b.c.txt";
            File.WriteAllBytes(file, new byte[1536]);

            // Path(i) describes the calling assembly: here the test assembly in its build folder.
            Assert.Equal(Path.GetDirectoryName(typeof(FileTests).Assembly.Location), VELLATRA_FILE.Path(0));
            Assert.Equal("VellaRio.Tests", VELLATRA_FILE.Path(1));
            Assert.Equal(".dll", VELLATRA_FILE.Path(2));
            Assert.Equal("VellaRio.Tests.dll", VELLATRA_FILE.Path4WM(3));
            // Path(4) uses backslashes while Location here uses '/', so the two are compared after
            // conversion.
            Assert.Equal(typeof(FileTests).Assembly.Location, VELLATRA_FILE.Path(4).Replace('\\', '/'));

            // 1536 bytes is 1.5 KB: unit 1 rounds down to 1, unit 2 gives 0, and the unknown unit
            // 9 also gives 0.
            Assert.Equal(1536, VELLATRA_FILE.FileLenth(file, 0));
            Assert.Equal(1, VELLATRA_FILE.FileLenth(file, 1));
            Assert.Equal(0, VELLATRA_FILE.FileLenth(file, 2));
            Assert.Equal(0, VELLATRA_FILE.FileLenth(file, 9));

            Assert.Equal(dir, VELLATRA_FILE.Path2(file, 0));
            Assert.Equal("b.c", VELLATRA_FILE.Path2(file, 1));
            Assert.Equal("txt", VELLATRA_FILE.Path2(file, 2));
            Assert.Equal("b.c.txt", VELLATRA_FILE.Path2(file, 3));
            Assert.Throws<ArgumentOutOfRangeException>(() => VELLATRA_FILE.Path2("nofolder.txt", 0));
            // With no extension, the name is the whole last part and the extension is "".
            Assert.Equal("noextension", VELLATRA_FILE.Path2("C:\\noextension", 1));
            Assert.Equal("", VELLATRA_FILE.Path2("C:\\noextension", 2));

            // 0 is a file, 1 is a folder and 3 is a path that does not exist.
            Assert.Equal(0, VELLATRA_FILE.IsFileFolderDriver(file));
            Assert.Equal(1, VELLATRA_FILE.IsFileFolderDriver(dir));
            Assert.Equal(3, VELLATRA_FILE.IsFileFolderDriver(dir + "\\missing"));

            Assert.Equal(dir.Split('\\').Last(), VELLATRA_FILE.PathPlus(dir, false, 0));
            Assert.Equal("b.c", VELLATRA_FILE.PathPlus(file, true, 1));
            // Unlike Path2, PathPlus keeps the dot of the extension, and an unknown part number
            // gives null.
            Assert.Equal(".txt", VELLATRA_FILE.PathPlus(file, true, 2));
            Assert.Equal("b.c.txt", VELLATRA_FILE.PathPlus(file, true, 3));
            Assert.Null(VELLATRA_FILE.PathPlus(file, true, 4));

            // Each illegal character is replaced on its own, so "*?" becomes "__".
            Assert.Equal("a_b_c__d", VELLATRA_FILE.ReplaceIllegalFileName("a/b:c*?d", "_"));
            // The replacement loses its own illegal characters; null removes the bad ones.
            Assert.Equal("a-b", VELLATRA_FILE.ReplaceIllegalFileName("a|b", "-|"));
            Assert.Equal("ab", VELLATRA_FILE.ReplaceIllegalFileName("a<>b", null));
        }

        [Fact]
        public void SplitAndCombine()
        {
            string dir = Helpers.NewDir();
            byte[] data = Enumerable.Range(0, 2500).Select(i => (byte)i).ToArray();
            File.WriteAllBytes(dir + "\\data.bin", data);

            // 2500 bytes in 1024-byte parts gives 1024, 1024 and 2500 - 2048 = 452, numbered with
            // six digits before the extension; the list is '|'-joined with a trailing '|'.
            string list = VELLATRA_FILE.SplitFile("KB", 1, dir, dir + "\\data.bin", false);
            string[] parts = list.TrimEnd('|').Split('|');
            Assert.Equal(new[] { dir + "\\data.000001.bin", dir + "\\data.000002.bin", dir + "\\data.000003.bin" }, parts);
            Assert.Equal(452, new FileInfo(parts[2]).Length);

            Assert.Equal("True", VELLATRA_FILE.CombinFile(parts, false, "joined.bin", dir));
            Assert.Equal(data, File.ReadAllBytes(dir + "\\joined.bin"));
            // Splitting again over older, longer parts of the same names leaves no stale bytes.
            string dir2 = Helpers.NewDir();
            // This first split leaves three 1000-byte parts, so the 452-byte second part of the
            // next split must truncate the old 1000-byte file.
            VELLATRA_FILE.SplitFile("Byte", 1000, dir2, dir + "\\data.bin", false);
            parts = VELLATRA_FILE.SplitFile("KB", 2, dir2, dir + "\\data.bin", false).TrimEnd('|').Split('|');
            Assert.Equal(new long[] { 2048, 452 }, parts.Select(p => new FileInfo(p).Length));
            VELLATRA_FILE.CombinFile(parts, false, "joined.bin", dir2);
            Assert.Equal(data, File.ReadAllBytes(dir2 + "\\joined.bin"));
            // Combining again over an existing target, and by the parts' names into a folder.
            VELLATRA_FILE.CombinFile(parts, false, "joined.bin", dir2);
            Assert.Equal(data, File.ReadAllBytes(dir2 + "\\joined.bin"));
            VELLATRA_FILE.SplitFile("Byte", 1000, dir2, dir + "\\data.bin", false);
            // With true and no name, the target is named after the parts: data.000001.bin combines
            // into data.bin.
            VELLATRA_FILE.CombinFile(new[] { dir2 + "\\data.000001.bin", dir2 + "\\data.000002.bin", dir2 + "\\data.000003.bin" }, true, null, dir2);
            Assert.Equal(data, File.ReadAllBytes(dir2 + "\\data.bin"));
            // A source opened elsewhere for reading, with no extension, in parts of 2 GB.
            File.Copy(dir + "\\data.bin", dir2 + "\\plain");
            // The open handle shares only reading, so SplitFile must open its source for reading
            // with read sharing.
            using (new FileStream(dir2 + "\\plain", FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // 2 GB is 2,147,483,648 bytes, one more than int.MaxValue, so the part size must
                // be held in a long; 2500 bytes fit in one part.
                parts = VELLATRA_FILE.SplitFile("GB", 2, dir2, dir2 + "\\plain", false).TrimEnd('|').Split('|');
            }
            Assert.Equal(data, File.ReadAllBytes(Assert.Single(parts)));
            // With the last argument true, the result is "True" instead of the list of parts.
            Assert.Equal("True", VELLATRA_FILE.SplitFile("Byte", 2500, dir, dir + "\\data.bin", true));
            // An unknown unit leaves the part size at 0.
            Assert.Throws<DivideByZeroException>(() => VELLATRA_FILE.SplitFile("TB", 1, dir, dir + "\\data.bin", true));
        }

        [Fact]
        public void CopyDir()
        {
            string src = Helpers.NewDir(), dest = Helpers.NewDir();
            // The empty subfolder must be copied too, and the existing a.txt in dest is
            // overwritten.
            Directory.CreateDirectory(src + "\\sub\\empty");
            File.WriteAllText(src + "\\a.txt", "a");
            File.WriteAllText(src + "\\sub\\b.txt", "b");
            File.WriteAllText(dest + "\\a.txt", "old");

            VELLATRA_FILE.CopyDir(src, dest);

            Assert.Equal("a", File.ReadAllText(dest + "\\a.txt"));
            Assert.Equal("b", File.ReadAllText(dest + "\\sub\\b.txt"));
            Assert.True(Directory.Exists(dest + "\\sub\\empty"));
        }

        [Fact]
        public void Icons()
        {
            string dir = Helpers.NewDir();
            long i1, i2, i3;
            Assert.Equal(16, VELLATRA_ICO.GetFileIcon("x.txt", true, out i1).Width);
            // Icons are looked up by extension without regard to case and need no real file, so
            // both .txt names share one index.
            Assert.Equal(32, VELLATRA_ICO.GetFileIcon("missing\\y.TXT", false, out i2).Width);
            VELLATRA_ICO.GetFileIcon("z.doc", true, out i3);
            Assert.Equal(i1, i2);
            Assert.NotEqual(i1, i3);
            // An .exe is looked up as a real file.
            Assert.Null(VELLATRA_ICO.GetFileIcon(dir + "\\missing.exe", true, out i1));
            Assert.Equal(VELLATRA_ICO.ErrorFileIndex, i1);
            File.WriteAllText(dir + "\\app.exe", "");
            Assert.Equal(32, VELLATRA_ICO.GetFileIcon(dir + "\\app.exe", false).Width);
            // An empty path gives no icon.
            Assert.Null(VELLATRA_ICO.GetFileIcon("", true));

            Assert.Equal(16, VELLATRA_ICO.GetFolderIcon(true).Width);
            Assert.Equal(32, VELLATRA_ICO.GetFolderIcon(dir, false, out i1).Width);
            // Drive letters are accepted in either case; a character that is not a letter gives
            // null and ErrorDriverIndex.
            Assert.Equal(32, VELLATRA_ICO.GetDriverIcon('c', false).Width);
            Assert.Equal(16, VELLATRA_ICO.GetDriverIcon('D', true, out i2).Width);
            Assert.NotEqual(i1, i2);
            Assert.Null(VELLATRA_ICO.GetDriverIcon('1', true, out i3));
            Assert.Equal(VELLATRA_ICO.ErrorDriverIndex, i3);

            File.WriteAllText(dir + "\\doc.txt", "text");
            string png = (string)VELLATRA_FILE.GetICO(dir + "\\doc.txt", true, dir, true, "saved");
            Assert.Equal(dir + "\\saved.png", png);
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(png).Take(4));
            // With false and no folder, GetICO returns the Icon itself instead of a saved file
            // path.
            Assert.IsType<Icon>(VELLATRA_FILE.GetICO(dir + "\\doc.txt", false, null, false, null));
            Assert.NotNull(VELLATRA_FILE.GetICO2(dir + "\\doc.txt"));
        }

        [Fact]
        public void LocateFileStartsExplorer()
        {
            string dir = Helpers.NewDir();
            File.WriteAllText(dir + "\\f.txt", "");
            VELLATRA_FILE.LocateFile(dir + "\\f.txt");

            string path = Environment.GetEnvironmentVariable("PATH");
            // With PATH holding only this folder, explorer cannot be found, so starting it throws;
            // finally restores PATH for the other tests.
            Environment.SetEnvironmentVariable("PATH", dir);
            try
            {
                Assert.Throws<Win32Exception>(() => VELLATRA_FILE.LocateFile(dir + "\\f.txt"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }
    }
}
