using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Windows;
using System.Runtime.InteropServices;
using System.Drawing;
using Microsoft.Win32;
using IWshRuntimeLibrary;
using Shell32;
using File = System.IO.File;

namespace VellaRio
{
    /// <summary>
    /// Static helpers for startup and desktop shortcuts, file associations, taskbar pinning,
    /// launching programs and messaging other windows.
    /// </summary>
    public class VELLATRA_SYS
    {
        /// <summary>
        /// When b is true the startup shortcut is rebuilt; when false it is only removed. szType
        /// must be at least as long as szArgs when bArgs is set.
        /// </summary>
        public static void StartUp(bool b, string sName, string sPath, bool bArgs, string[] szArgs, string[] szType)
        {
            if (b)
            {
                //添加
                WshShell shell = new WshShellClass();
                string startup = Environment.GetFolderPath(Environment.SpecialFolder.Startup) + "\\" + sName + ".lnk";
                if (File.Exists(startup))
                {
                    // An existing shortcut is deleted first, so the saved one never keeps
                    // arguments from an earlier call.
                    File.Delete(startup);
                }
                IWshShortcut shortcut = (IWshShortcut)shell.CreateShortcut(startup);
                if (bArgs)
                {
                    string allTemp = "";
                    for (int i = 0; i < szArgs.Length; i++)
                    {
                        string temp = "";
                        // Type "0" passes the argument as is; anything else wraps it in quotes so
                        // a path with spaces stays one argument.
                        if (szType[i] == "0")
                        {
                            temp = szArgs[i];
                        }
                        else
                        {
                            temp = "\"" + szArgs[i] + "\"";
                        }

                        // Each argument is preceded by a space, so the result starts with one,
                        // e.g. {"a","b c"} with types {"0","1"} gives " a \"b c\"".
                        allTemp = allTemp + " " + temp;
                    }
                    shortcut.Arguments = allTemp;
                }
                shortcut.TargetPath = sPath;
                shortcut.Description = sName;
                shortcut.Save();
            }
            else
            {
                //删除
                string startup = Environment.GetFolderPath(Environment.SpecialFolder.Startup) + "\\" + sName + ".lnk";
                if (File.Exists(startup))
                {
                    File.Delete(startup);
                }
            }
        }

        public static bool IsStartUp(string sName)
        {
            string startup = Environment.GetFolderPath(Environment.SpecialFolder.Startup) + "\\" + sName + ".lnk";
            return File.Exists(startup);
        }

        public static bool IsStartUp(string sFilePath, bool bExtension)
        {
            // The shortcut name is derived from the file path, so this only matches shortcuts
            // created under that same derived name.
            string sLnkName = VELLATRA_FILE.PathPlus(sFilePath, true, bExtension ? 3 : 1);
            string startup = Environment.GetFolderPath(Environment.SpecialFolder.Startup) + "\\" + sLnkName + ".lnk";
            bool b = File.Exists(startup);
            return b;
        }

        /// <summary>
        /// Same rules as StartUp, but the shortcut goes in the folder sPathSC instead of the
        /// Startup folder.
        /// </summary>
        public static void ShortCut(string sPathSC, string sNameSC, string sPathFile, bool bArgs, string[] szArgs, string[] szType)
        {
            WshShell shell = new WshShellClass();
            string startup = sPathSC + "\\" + sNameSC + ".lnk";
            if (File.Exists(startup))
            {
                File.Delete(startup);
            }

            IWshShortcut shortcut = (IWshShortcut)shell.CreateShortcut(startup);
            if (bArgs)
            {
                string allTemp = "";
                for (int i = 0; i < szArgs.Length; i++)
                {
                    string temp = "";
                    if (szType[i] == "0")
                    {
                        temp = szArgs[i];
                    }
                    else
                    {
                        temp = "\"" + szArgs[i] + "\"";
                    }

                    allTemp = allTemp + " " + temp;
                }

                shortcut.Arguments = allTemp;
            }
            shortcut.TargetPath = sPathFile;
            shortcut.Description = sNameSC;
            shortcut.Save();
        }

        /// <summary>
        /// The batch file loops until the target is gone, since the running program holds its file
        /// until it exits; del %0 then removes the batch file itself.
        /// </summary>
        public static void DeleteMe(string sPath)
        {
            string sPathBAT = VELLATRA_FILE.Path(0) + "\\DeleteMe.bat";
            using (StreamWriter sw = new StreamWriter(sPathBAT, false, Encoding.Default))
            {
                sw.Write(string.Format(":del\r\n del \"{0}\"\r\nif exist \"{0}\" goto del\r\ndel %0\r\n", sPath));
            }
            VELLATRA_WIN32API.WinExec(sPathBAT, 0);
            // Exit after launching the script so the file lock is released and the delete loop can
            // finish.
            Application.Exit();
        }

        public static void StartWithArgu1(string sPath, string sArgu, string sType)
        {
            string str = "";

            // A quoted argument keeps a path with spaces as one argument.
            if (sType == "0")//0是入参 1是路径
            {
                str = sArgu;
            }
            else
            {
                str = "\"" + sArgu + "\"";
            }

            System.Diagnostics.Process pr = new System.Diagnostics.Process();
            pr.StartInfo.FileName = sPath;
            pr.StartInfo.Arguments = str;
            pr.StartInfo.UseShellExecute = true;
            pr.Start();
        }

        /// <summary>
        /// szType is only read when iAllType is neither 0 nor 1.
        /// </summary>
        public static void StartWithArguN(string sPath, string[] szArgu, string[] szType, int iAllType)//iAllType 0是全入参 1是全路径 其他是自定义
        {
            string str = "";

            if (iAllType == 0)
            {
                for (int i = 0; i < szArgu.Length; i++)
                {
                    str = str + szArgu[i] + " ";
                }
            }
            else if(iAllType == 1)
            {
                for (int i = 0; i < szArgu.Length; i++)
                {
                    str = str + "\"" + szArgu[i] + "\"" + " ";
                }
            }
            else
            {
                for (int i = 0; i < szArgu.Length; i++)
                {
                    string temp = "";
                    if (szType[i] == "0")//0是入参 1是路径
                    {
                        temp = szArgu[i];
                    }
                    else
                    {
                        temp = "\"" + szArgu[i] + "\"";
                    }

                    str = str + temp + " ";
                }
            }
            
            // Drops the trailing space; with an empty szArgu, str stays empty.
            if (str.Length > 0)
            {
                str = str.Substring(0, str.Length-1);
            }

            System.Diagnostics.Process pr = new System.Diagnostics.Process();
            pr.StartInfo.FileName = sPath;
            pr.StartInfo.Arguments = str;
            pr.StartInfo.UseShellExecute = true;
            pr.Start();
        }

        public static void SendMsgStr(string sProcessName, string sMsg)
        {
            Process[] ps = Process.GetProcesses();
            for (int i = 0; i < ps.Length; i++)
            {
                // Every process with this name gets the message, not just the first.
                if (ps[i].ProcessName == sProcessName)//发送消息的进程名
                {
                    IntPtr ptr = ps[i].MainWindowHandle;
                    byte[] arr = Encoding.Default.GetBytes(sMsg);
                    VELLATRA_WIN32API.COPYDATASTRUCT cdata;
                    cdata.dwData = (IntPtr)100;
                    cdata.lpData = sMsg;
                    // The size counts the bytes in the default ANSI code page plus one for the
                    // terminating null.
                    cdata.cbData = arr.Length + 1;
                    // SendMessage blocks until the receiving window handles WM_COPYDATA. A process
                    // with no main window has a zero handle here.
                    VELLATRA_WIN32API.SendMessage(ptr, VELLATRA_WIN32API.WM_COPYDATA, 0, ref cdata);
                }
            }
        }

        public static void SendMsgHandle(IntPtr hWnd, string sMsg)
        {
            byte[] arr = Encoding.Default.GetBytes(sMsg);
            VELLATRA_WIN32API.COPYDATASTRUCT cdata;
            cdata.dwData = (IntPtr)100;
            cdata.lpData = sMsg;
            cdata.cbData = arr.Length + 1;
            VELLATRA_WIN32API.SendMessage(hWnd, VELLATRA_WIN32API.WM_COPYDATA, 0, ref cdata);
        }

        /// <summary>
        /// 结束资源管理器进程以刷新图标
        /// </summary>
        public static void RefreshExplorer()
        {
            Process[] p = Process.GetProcessesByName("explorer");
            foreach (Process p1 in p)
            {
                // Killing explorer makes the shell restart and reload the changed icons; the
                // taskbar disappears until it does.
                p1.Kill();
            }
        }

        /// <summary>
        /// 将指定文件模式与指定程序相关联
        /// </summary>
        /// <param name="sPathEXE">要打开当前文件的程序路径</param>
        /// <param name="sFileType">文件类型（.XXX）</param>
        /// <param name="sType">类型名称（notepad）</param>
        /// <param name="sContent">内容类型（text/plain）</param>
        /// <param name="sPathICO">图标路径</param>
        public static void RelationFile(string sPathEXE, string sFileType, string sType, string sContent, string sPathICO)
        {
            try
            {
                RegistryKey regkey = Registry.ClassesRoot;
                regkey = regkey.CreateSubKey(sFileType);//括号内为类型名
                regkey.SetValue("", sType);
                // ",0" selects the first icon resource in the file.
                regkey.CreateSubKey("DefaultIcon").SetValue("", sPathICO + ",0");//设置图标 0表示图标为第一个图标 为1时表示图标为二个图标
                regkey.SetValue("Content Type", sContent);
                regkey = regkey.CreateSubKey("shell\\open\\command");
                // The program and %1 are quoted, so a path with spaces stays one argument.
                regkey.SetValue("", "\"" + sPathEXE + "\" \"%1\"");
                regkey.Close();
                // Explorer is only restarted after the user closes the message box.
                if (MessageBox.Show("设置关联完毕！") == DialogResult.OK)
                {
                    //刷新图标
                    RefreshExplorer();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 删除与指定文件模式的关联
        /// </summary>
        /// <param name="sFileType">文件类型扩展名</param>
        public static void UnRelationFile(string sFileType)
        {
            try
            {
                RegistryKey regkey1 = Registry.ClassesRoot;
                // Only the open command and DefaultIcon are removed; the extension key, its
                // default value and Content Type stay. CreateSubKey also creates the key if it is
                // missing.
                regkey1 = regkey1.CreateSubKey(sFileType + @"\shell\open"); regkey1.DeleteSubKey("command");
                RegistryKey regkey2 = Registry.ClassesRoot;
                regkey2 = regkey2.CreateSubKey(sFileType); regkey2.DeleteSubKey("DefaultIcon");
                regkey2.Close();
                regkey1.Close();
                if (MessageBox.Show("取消关联完毕！") == DialogResult.OK)
                {
                    //刷新图标
                    RefreshExplorer();
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        public static string GetLongPath(string shortPath)
        {
            if (String.IsNullOrEmpty(shortPath)) return shortPath;
            var buffer = new StringBuilder(255);
            // The return value is the length copied, or the required size when the buffer is too
            // small, or 0 on failure.
            var count = VELLATRA_WIN32API.GetLongPathName(shortPath, buffer, buffer.Capacity);
            if (count > 0 && count < buffer.Capacity)
            {
                return buffer.ToString(0, count);
            }

            if (count > 0)
            {
                // A second call with a buffer of the reported size holds the full path.
                buffer = new StringBuilder(count);
                count = VELLATRA_WIN32API.GetLongPathName(shortPath, buffer, buffer.Capacity);
                return buffer.ToString(0, count);
            }

            // Zero means the path could not be resolved.
            throw new FileNotFoundException();
        }

        public static void SetHintText(IntPtr hWnd, string sHintString)
        {
            VELLATRA_WIN32API.SendMessage(hWnd, VELLATRA_WIN32API.EM_SETCUEBANNER, 0, sHintString);
        }

        public static void SetLineSpace(IntPtr hWnd, int iLineSpacing)
        {
            VELLATRA_WIN32API.PARAFORMAT2 para2 = new VELLATRA_WIN32API.PARAFORMAT2();
            para2.cbSize = Marshal.SizeOf(para2);
            // Rule 4 makes dyLineSpacing an exact spacing in twips.
            para2.bLineSpacingRule = 4;
            para2.dyLineSpacing = iLineSpacing;
            para2.dwMask = VELLATRA_WIN32API.PFM_LINESPACING;
            VELLATRA_WIN32API.SendMessage(hWnd, VELLATRA_WIN32API.EM_SETPARAFORMAT, 0, ref para2);
        }

        public static void ScrollLine(IntPtr hWnd, int iScrollLines)
        {
            VELLATRA_WIN32API.SendMessage(hWnd, VELLATRA_WIN32API.EM_LINESCROLL, 0, iScrollLines);
        }

        public static void HideCaret(IntPtr hWnd)
        {
            VELLATRA_WIN32API.HideCaret(hWnd);
        }

        public static bool QuickLaunch(string sPath, bool isLock)
        {
            var shellApp = new Shell();
            var folder = shellApp.NameSpace(Path.GetDirectoryName(sPath));
            var folderItem = folder.ParseName(Path.GetFileName(sPath));
            // The verb is matched by its displayed name, so this only works where the shell menu
            // text is exactly these strings.
            string verb = isLock ? "锁定到任务栏(&K)" : "从任务栏脱离(&K)";
            foreach (FolderItemVerb item in folderItem.Verbs())
            {
                if (item.Name == verb)
                {
                    item.DoIt();
                    return true;
                }
            }
            return false;
        }

        public static string ShortCut(string sPath, bool isUseHost, string sName, string URL)
        {
            try
            {
                Uri uri = new Uri(URL);
                // With isUseHost the file is named after the URL host; an invalid URL throws in
                // new Uri and its message is returned.
                string sPathFile = sPath + "\\" + (isUseHost ? uri.Host : sName) + ".url";

                using (StreamWriter sw = new StreamWriter(sPathFile, false, Encoding.Default))
                {
                    sw.WriteLine("[InternetShortcut]");
                    sw.WriteLine("URL=" + URL);
                    sw.Flush();
                }

                // null means success; otherwise the exception message is returned.
                return null;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        
        
        /// <summary>
        /// 在Win10下实现快速启动栏的脱离和锁定
        /// 注：操作后请按Win+T后按方向键检查一下，确认快速启动的状态。
        /// </summary>
        /// <param name="sPath">文件完整绝对路径</param>
        /// <returns>成功返回空字符串，失败返回报错信息。</returns>
        public static string QuickLaunch4Win10(string sPath)
        {
            // The script copies the taskbar pin handler from the CommandStore into a temporary
            // verb under HKCU, invokes it on the file, then deletes the key again.
            string sScript = "If WScript.Arguments.Count < 1 Then WScript.Quit\r\n" +
                "Set objFSO = CreateObject(\"Scripting.FileSystemObject\")\r\n" +
                "objFile= WScript.Arguments.Item(0)\r\n" +
                "sKey1= \"HKCU\\Software\\Classes\\*\\shell\\{:}\\\\\"\r\n" +
                "sKey2= Replace(sKey1, \"\\\\\", \"\\ExplorerCommandHandler\")\r\n" +
                "With WScript.CreateObject(\"WScript.Shell\")\r\n" +
                "KeyValue = .RegRead(\"HKLM\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Explorer\" & _\r\n" +
                "\"\\CommandStore\\shell\\Windows.taskbarpin\\ExplorerCommandHandler\")\r\n" +
                ".RegWrite sKey2, KeyValue, \"REG_SZ\"\r\n" +
                "With WScript.CreateObject(\"Shell.Application\")\r\n" +
                "With .Namespace(objFSO.GetParentFolderName(objFile))\r\n" +
                "With .ParseName(objFSO.GetFileName(objFile))\r\n" +
                ".InvokeVerb(\"{:}\")\r\n" +
                "End With\r\n" +
                "End With\r\n" +
                "End With\r\n" +
                ".Run(\"Reg.exe delete \"\"\" & Replace(sKey1, \"\\\\\", \"\") & \"\"\" /F\"), 0, True\r\n" +
                "End With\r\n";
            // A time-stamped name keeps scripts from separate calls apart, down to one second.
            string sNameVBS = DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
            try
            {
                string sPathVBS = VELLATRA_FILE.Path(0) + "\\" + sNameVBS + ".VBS";
            // 创建脚本
            if (File.Exists(sPathVBS))
                {
                    File.Delete(sPathVBS);
                }
            StreamWriter sw = new StreamWriter(sPathVBS, false, Encoding.Default);
                sw.Write(sScript);
                sw.Close();
                // 开始启动
                System.Diagnostics.ProcessStartInfo proInfo = new System.Diagnostics.ProcessStartInfo(sPathVBS, "\"" + sPath + "\"");
                proInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Minimized;
                System.Diagnostics.Process pro = new System.Diagnostics.Process();
                pro.StartInfo = proInfo;
                pro.Start();
                // The wait lets the script finish before it is deleted; an exception skips the
                // delete and leaves the script behind.
                pro.WaitForExit();
                //删除脚本
                File.Delete(sPathVBS);
                return "";
            }
            catch (Exception ex)
            {
                //拾取出错信息
                return ex.Message;
            }
        }

        public static System.Drawing.Rectangle GetFormRect(IntPtr HWND, out bool error)
        {
            Rectangle r = new Rectangle();
            VELLATRA_WIN32API.RECT m;
            // On failure the returned rectangle is empty and error is true.
            if (!VELLATRA_WIN32API.GetWindowRect(HWND, out m))
            {
                error = true;
            }
            else
            {
                r.X = m.Left;
                r.Y = m.Top;
                r.Width = m.Right - m.Left;
                r.Height = m.Bottom - m.Top;
                error = false;
            }
            return r;
        }

        public static void KillProcessByName(string sName)
        {
            try
            {
                Process[] ps = Process.GetProcessesByName(sName);
                foreach (var p in ps)
                {
                    // Only processes whose main window does not accept a close message are killed.
                    // A process that exits meanwhile or denies access is passed over.
                    try
                    {
                        if (!p.CloseMainWindow())// CloseMainWindow()也是向进程发送消息，但是只有前台的进程才是有效的。
                            p.Kill();
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }
    }
}
