using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace VellaRio.Tests
{
    public class SysTests
    {
        [Fact]
        public void SpeakWritesSpeech()
        {
            string wav = Path.Combine(Path.GetTempPath(), "speech.wav");
            // Deleting first keeps a file from an earlier run from passing the check; "RIFF"
            // starts a WAV file.
            File.Delete(wav);
            VELLATRA_OTHER.TTS("你好, hello");
            Assert.Equal("RIFF", Encoding.ASCII.GetString(File.ReadAllBytes(wav), 0, 4));
        }

        /// <summary>A one-message SMTP sink on 127.0.0.1; the task gives the whole conversation.</summary>
        private static System.Threading.Tasks.Task<string> SmtpSink(out int port)
        {
            // Port 0 lets the system pick a free port, and the listener is started before
            // returning so the client can connect at once.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            return System.Threading.Tasks.Task.Run(() =>
            {
                StringBuilder seen = new StringBuilder();
                // Only one client is accepted; the conversation ends at QUIT or when the client
                // closes.
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    StreamReader reader = new StreamReader(client.GetStream());
                    StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
                    writer.WriteLine("220 sink");
                    bool data = false;
                    for (string line; (line = reader.ReadLine()) != null;)
                    {
                        seen.AppendLine(line);
                        // While in DATA, only a lone "." ends the message; every other line is
                        // taken as content.
                        if (data) { if (line == ".") { data = false; writer.WriteLine("250 queued"); } }
                        else if (line.StartsWith("DATA")) { data = true; writer.WriteLine("354 go on"); }
                        else if (line.StartsWith("QUIT")) { writer.WriteLine("221 bye"); break; }
                        else writer.WriteLine("250 ok");
                    }
                }
                listener.Stop();
                return seen.ToString();
            });
        }

        [Fact]
        public void SendMail()
        {
            string dir = Helpers.NewDir();
            File.WriteAllText(dir + "\\r.txt", "attached text");
            int port;
            var sink = SmtpSink(out port);
            string result = VELLATRA_EMAIL.SendMailNoMsgBox("127.0.0.1", port, "from@example.com", "u", "p", false,
                new List<string> { "to1@example.com", "to2@example.com" }, "Weekly", "Body text",
                new Dictionary<string, string> { { "report.txt", dir + "\\r.txt" } });
            Assert.Equal("", result);
            // Result blocks until the sink has seen QUIT or the connection has closed.
            string mail = sink.Result;
            Assert.Contains("MAIL FROM:<from@example.com>", mail);
            Assert.Contains("RCPT TO:<to1@example.com>", mail);
            Assert.Contains("RCPT TO:<to2@example.com>", mail);
            Assert.Contains("Weekly", mail.Split('\n').First(l => l.StartsWith("Subject:")));
            Assert.Contains("Body text", mail);
            Assert.Contains("filename=report.txt", mail);
            // The attachment is sent in Base64, so the encoded file text must appear.
            Assert.Contains(Convert.ToBase64String(Encoding.ASCII.GetBytes("attached text")), mail);

            // SendMail says the outcome in a message box.
            sink = SmtpSink(out port);
            Assert.Equal(1, Helpers.AnswerMessageBoxes(() => VELLATRA_EMAIL.SendMail("127.0.0.1", port, "from@example.com", "u", "p",
                false, new List<string> { "to1@example.com" }, "s", "b", null)));
            Assert.Contains("RCPT TO:<to1@example.com>", sink.Result);

            // The port was bound and released at once, so nothing listens on it and the connection
            // fails.
            TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            port = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            Assert.NotEqual("", VELLATRA_EMAIL.SendMailNoMsgBox("127.0.0.1", port, "from@example.com", "u", "p", false,
                new List<string> { "to1@example.com" }, "s", "b", null));
            Assert.Equal(1, Helpers.AnswerMessageBoxes(() => VELLATRA_EMAIL.SendMail("127.0.0.1", port, "from@example.com", "u", "p",
                false, new List<string> { "to1@example.com" }, "s", "b", null)));
        }

        [Fact]
        public void StartUpAndShortcuts()
        {
            // A random name keeps runs from colliding with each other or with real startup
            // entries.
            string name = "vr" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string lnk = Environment.GetFolderPath(Environment.SpecialFolder.Startup) + "\\" + name + ".lnk";
            // Each argument follows a space, and those flagged "1" are quoted; "x" below shows
            // quotes are added even without a space.
            VELLATRA_SYS.StartUp(true, name, "C:\\apps\\" + name + ".exe", true, new[] { "a", "b c" }, new[] { "0", "1" });
            Assert.True(VELLATRA_SYS.IsStartUp(name));
            Assert.True(VELLATRA_SYS.IsStartUp("C:\\apps\\" + name + ".exe", false));
            Assert.False(VELLATRA_SYS.IsStartUp("C:\\apps\\" + name + ".exe", true));
            Assert.Contains("Arguments= a \"b c\"", File.ReadAllText(lnk));
            // Saved again without arguments, it keeps none of the old ones.
            VELLATRA_SYS.StartUp(true, name, "C:\\apps\\" + name + ".exe", false, null, null);
            Assert.Contains("Arguments=\n", File.ReadAllText(lnk));
            VELLATRA_SYS.StartUp(false, name, null, false, null, null);
            Assert.False(VELLATRA_SYS.IsStartUp(name));

            string dir = Helpers.NewDir();
            VELLATRA_SYS.ShortCut(dir, "App", "C:\\apps\\app.exe", true, new[] { "x" }, new[] { "1" });
            Assert.Equal(new[] { "[Shortcut]", "TargetPath=C:\\apps\\app.exe", "Arguments= \"x\"", "Description=App" }, File.ReadAllLines(dir + "\\App.lnk"));

            // False names the file after the given name; true names it after the URL host and
            // ignores the name; an invalid URL returns a message.
            Assert.Null(VELLATRA_SYS.ShortCut(dir, false, "Home", "https://www.example.com/a"));
            Assert.Equal(new[] { "[InternetShortcut]", "URL=https://www.example.com/a" }, File.ReadAllLines(dir + "\\Home.url"));
            Assert.Null(VELLATRA_SYS.ShortCut(dir, true, "unused", "https://www.example.com/a"));
            Assert.True(File.Exists(dir + "\\www.example.com.url"));
            Assert.NotNull(VELLATRA_SYS.ShortCut(dir, false, "Bad", "not a url"));
        }

        [Fact]
        public void PinToTaskbar()
        {
            string file = Helpers.NewDir() + "\\tool.exe";
            File.WriteAllText(file, "");
            // QuickLaunch returns whether the requested verb was offered, so repeating an action
            // fails.
            Assert.True(VELLATRA_SYS.QuickLaunch(file, true));
            // Once pinned, only the unpin verb is offered.
            Assert.False(VELLATRA_SYS.QuickLaunch(file, true));
            Assert.True(VELLATRA_SYS.QuickLaunch(file, false));
            Assert.False(VELLATRA_SYS.QuickLaunch(file, false));
        }

        /// <summary>A copy of sleep under a name of its own, so that only it is started and ended.</summary>
        private static string SleepCopy()
        {
            string copy = Helpers.NewDir() + "\\s" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // A copy under a unique name means only this test's processes are found and killed.
            File.Copy("/bin/sleep", copy);
            return copy;
        }

        private static string[] Running(string name)
        {
            // The pause gives started processes time to appear.
            Thread.Sleep(300);
            // cmdline holds the arguments, each ended by '\0'.
            return Process.GetProcessesByName(name).Select(p => File.ReadAllText("/proc/" + p.Id + "/cmdline")).ToArray();
        }

        [Fact]
        public void StartWithArgumentsAndKill()
        {
            string copy = SleepCopy(), name = Path.GetFileName(copy.Replace('\\', '/'));
            VELLATRA_SYS.StartWithArgu1(copy, "30", "0");
            VELLATRA_SYS.StartWithArguN(copy, new[] { "20", "11" }, new[] { "0", "1" }, 2);
            VELLATRA_SYS.StartWithArguN(copy, new[] { "21", "12" }, null, 1);
            // Cutting at the first '\0' drops the program path, e.g. "20\011\0" for args 20 and
            // 11; the quotes added for "11" are gone after parsing.
            Assert.Equal(new[] { "20\011\0", "21\012\0", "30\0" }, Running(name).Select(c => c.Substring(c.IndexOf('\0') + 1)).OrderBy(c => c));

            VELLATRA_SYS.KillProcessByName(name);
            Assert.Empty(Running(name));
        }

        [Fact]
        public void RefreshExplorerEndsExplorer()
        {
            string copy = SleepCopy();
            // The sleep copy is renamed explorer, so RefreshExplorer, which ends explorer, ends it
            // and WaitForExit returns.
            string explorer = Path.GetDirectoryName(copy.Replace('\\', '/')) + "/explorer";
            File.Move(copy, explorer);
            Process p = Process.Start(explorer, "30");
            VELLATRA_SYS.RefreshExplorer();
            Assert.True(p.WaitForExit(5000));
        }

        [Fact]
        public void DeleteMeLaunchesItsScript()
        {
            string log = Helpers.NativeStderr(() => VELLATRA_SYS.DeleteMe("C:\\apps\\old.exe"));
            string bat = VELLATRA_FILE.Path(0) + "\\DeleteMe.bat";
            // The script is written to the program's folder and run hidden; it loops on :del until
            // the target is gone, and the test removes it afterwards.
            Assert.Contains("WinExec " + bat + " show=0", log);
            Assert.StartsWith(":del\r\n del \"C:\\apps\\old.exe\"\r\nif exist", File.ReadAllText(bat));
            File.Delete(bat);
        }

        [Fact]
        public void SendText()
        {
            string log = Helpers.NativeStderr(() =>
            {
                VELLATRA_SYS.SendMsgHandle((IntPtr)0x2a, "你好");
                // The current process name gives exactly one target window owner.
                VELLATRA_SYS.SendMsgStr(Process.GetCurrentProcess().ProcessName, "to all");
            });
            Assert.Contains("SendMessage hwnd=0x2a msg=0x4A wParam=0 data=你好", log);
            Assert.Contains("msg=0x4A wParam=0 data=to all", log);
        }

        [Fact]
        public void FileAssociation()
        {
            string ext = ".vr" + Guid.NewGuid().ToString("N").Substring(0, 6);
            try
            {
                // A program path with a space is quoted before "%1", and the icon gets ",0"
                // appended as its index.
                Assert.Equal(1, Helpers.AnswerMessageBoxes(() => VELLATRA_SYS.RelationFile("/usr/bin/my editor", ext, "vrdoc", "text/plain", "/usr/share/vr.ico")));
                RegistryKey key = Registry.ClassesRoot.OpenSubKey(ext);
                Assert.Equal("vrdoc", key.GetValue(""));
                Assert.Equal("text/plain", key.GetValue("Content Type"));
                Assert.Equal("/usr/share/vr.ico,0", key.OpenSubKey("DefaultIcon").GetValue(""));
                Assert.Equal("\"/usr/bin/my editor\" \"%1\"", key.OpenSubKey("shell").OpenSubKey("open").OpenSubKey("command").GetValue(""));

                Assert.Equal(1, Helpers.AnswerMessageBoxes(() => VELLATRA_SYS.UnRelationFile(ext)));
                key = Registry.ClassesRoot.OpenSubKey(ext);
                // Undoing removes DefaultIcon and the command key but keeps the extension key, its
                // type name and shell\open.
                Assert.Equal(new[] { "shell" }, key.GetSubKeyNames());
                Assert.Empty(key.OpenSubKey("shell").OpenSubKey("open").GetSubKeyNames());
                Assert.Equal("vrdoc", key.GetValue(""));
                // Undone twice, the missing keys make it show the error instead.
                Assert.Equal(1, Helpers.AnswerMessageBoxes(() => VELLATRA_SYS.UnRelationFile(ext)));
            }
            finally
            {
                // With false, cleanup does not throw if the key is already gone.
                Registry.ClassesRoot.DeleteSubKeyTree(ext, false);
            }
        }

        [Fact]
        public void LongPath()
        {
            string dir = Helpers.NewDir();
            Assert.Equal(dir, VELLATRA_SYS.GetLongPath(dir));
            // An empty path returns "", but a missing path throws.
            Assert.Equal("", VELLATRA_SYS.GetLongPath(""));
            Assert.Throws<FileNotFoundException>(() => VELLATRA_SYS.GetLongPath(dir + "\\missing"));
            // A path longer than the first buffer takes the second call.
            string deep = dir + "\\" + new string('a', 120) + "\\" + new string('b', 120);
            Directory.CreateDirectory(deep);
            Assert.Equal(deep, VELLATRA_SYS.GetLongPath(deep));
        }

        [Fact]
        public void TextBoxHelpers()
        {
            using (TextBox box = new TextBox())
            {
                string log = Helpers.NativeStderr(() =>
                {
                    VELLATRA_SYS.SetHintText(box.Handle, "请输入");
                    VELLATRA_SYS.SetLineSpace(box.Handle, 300);
                    VELLATRA_SYS.ScrollLine(box.Handle, 3);
                    VELLATRA_SYS.HideCaret(box.Handle);
                });
                // The handle is written in lowercase hex without padding, as in the log.
                string hwnd = "hwnd=0x" + box.Handle.ToString("x");
                Assert.Contains("SendMessage " + hwnd + " msg=0x1501 wParam=0 text=请输入", log);
                Assert.Contains("SendMessage " + hwnd + " msg=0x447 wParam=0 dyLineSpacing=300 rule=4", log);
                Assert.Contains("SendMessage " + hwnd + " msg=0xB6 wParam=0 lParam=3", log);
                Assert.Contains("HideCaret " + hwnd, log);
            }
        }

        [Fact]
        public void WindowRectangle()
        {
            // Manual start position makes the form honour Location.
            using (Form form = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(40, 50), Size = new Size(320, 200) })
            {
                form.Show();
                // DoEvents lets the window be created and placed before its rectangle is read.
                Application.DoEvents();
                bool error;
                Assert.Equal(form.Bounds, VELLATRA_SYS.GetFormRect(form.Handle, out error));
                Assert.False(error);
            }
            bool failed;
            // An invalid handle gives Rectangle.Empty and sets the flag.
            Assert.Equal(Rectangle.Empty, VELLATRA_SYS.GetFormRect((IntPtr)0x7fffff, out failed));
            Assert.True(failed);
        }

        [Fact]
        public void DragBorderlessWindow()
        {
            string log = Helpers.NativeStderr(() => VELLATRA_FORM.Fix(false, (IntPtr)0x51));
            // 61458 is 0xF012, SC_MOVE 0xF010 plus HTCAPTION 2; Fix(true) sends nothing.
            Assert.Equal("ReleaseCapture\nSendMessage hwnd=0x51 msg=0x112 wParam=61458 lParam=0\n", log);
            Assert.Equal("", Helpers.NativeStderr(() => VELLATRA_FORM.Fix(true, (IntPtr)0x51)));
        }
    }
}
