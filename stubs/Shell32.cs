// Stand-in for the shell's automation objects (COM "Microsoft Shell Controls And Automation"),
// as a Chinese-language shell shows them: a file's verbs include "锁定到任务栏(&K)" while it is not
// pinned to the taskbar and "从任务栏脱离(&K)" while it is. The pinned files are kept here, for the
// life of the process.
using System;
using System.Collections.Generic;
using System.IO;

namespace Shell32
{
    public class Shell
    {
        public Folder NameSpace(object vDir)
        {
            return new Folder(vDir.ToString());
        }
    }

    public class Folder
    {
        private readonly string dir;

        internal Folder(string dir)
        {
            this.dir = dir;
        }

        public FolderItem ParseName(string bName)
        {
            string path = Path.Combine(dir, bName);
            return File.Exists(path) ? new FolderItem(Path.GetFullPath(path)) : null;
        }
    }

    public class FolderItem
    {
        internal static readonly HashSet<string> Pinned = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly string path;

        internal FolderItem(string path)
        {
            this.path = path;
        }

        public FolderItemVerb[] Verbs()
        {
            return new[] { Pinned.Contains(path) ? new FolderItemVerb("从任务栏脱离(&K)", () => Pinned.Remove(path))
                                                 : new FolderItemVerb("锁定到任务栏(&K)", () => Pinned.Add(path)) };
        }
    }

    public class FolderItemVerb
    {
        private readonly Func<bool> action;

        internal FolderItemVerb(string name, Func<bool> action)
        {
            Name = name;
            this.action = action;
        }

        public string Name { get; }

        public void DoIt()
        {
            action();
        }
    }
}
