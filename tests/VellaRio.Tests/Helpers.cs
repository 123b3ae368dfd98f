using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace VellaRio.Tests
{
    /// <summary>Shared by the tests: a fresh folder as a Windows path, and what the native stand-in writes to stderr.</summary>
    public static class Helpers
    {
        /// <summary>A new empty folder, written with backslashes as Windows users do (MONO_IOMAP=all maps them).</summary>
        public static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "vr" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(dir);
            return dir.Replace('/', '\\');
        }

        [DllImport("libc")] private static extern int dup(int fd);
        [DllImport("libc")] private static extern int dup2(int fd, int fd2);
        [DllImport("libc")] private static extern int close(int fd);

        /// <summary>Runs the action with the process's stderr sent to a file, and returns what was written.</summary>
        public static string NativeStderr(Action action)
        {
            string file = Path.GetTempFileName();
            using (FileStream fs = new FileStream(file, FileMode.Create))
            {
                int saved = dup(2);
                dup2(fs.SafeFileHandle.DangerousGetHandle().ToInt32(), 2);
                try { action(); }
                finally { dup2(saved, 2); close(saved); }
            }
            string text = File.ReadAllText(file);
            File.Delete(file);
            return text;
        }

        /// <summary>Answers OK to each message box that the action shows; returns how many there were.</summary>
        public static int AnswerMessageBoxes(Action action)
        {
            // Drops what earlier tests left in this thread's queue, such as the quit that
            // DeleteMe's Application.Exit posts.
            Application.DoEvents();
            int count = 0;
            using (Timer timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms)
                    {
                        count++;
                        f.DialogResult = DialogResult.OK;
                        break;
                    }
                };
                timer.Start();
                action();
            }
            return count;
        }
    }
}
