// Stand-in for Windows Script Host's shortcut objects (COM "Windows Script Host Object Model").
// IWshShortcut.Save() writes, at the path given, a plain text file of this stand-in's own:
//   [Shortcut]
//   TargetPath=<target>
//   Arguments=<arguments>
//   Description=<description>
// in UTF-8, one line each, so that what was saved can be read back.
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
    public interface WshShell
    {
        object CreateShortcut(string PathLink);
    }

    public class WshShellClass : WshShell
    {
        public object CreateShortcut(string PathLink)
        {
            return new WshShortcut(PathLink);
        }
    }

    public interface IWshShortcut
    {
        string TargetPath { get; set; }
        string Arguments { get; set; }
        string Description { get; set; }
        void Save();
    }

    internal class WshShortcut : IWshShortcut
    {
        private readonly string path;

        internal WshShortcut(string path)
        {
            this.path = path;
            TargetPath = Arguments = Description = "";
        }

        public string TargetPath { get; set; }
        public string Arguments { get; set; }
        public string Description { get; set; }

        public void Save()
        {
            File.WriteAllText(path, "[Shortcut]\nTargetPath=" + TargetPath + "\nArguments=" + Arguments
                + "\nDescription=" + Description + "\n", new UTF8Encoding(false));
        }
    }
}
