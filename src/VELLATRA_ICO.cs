using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.IO;

namespace VellaRio
{
    /// <summary>
    /// Gets shell icons for files, folders and drives from SHGetFileInfo.
    /// </summary>
    public class VELLATRA_ICO
    {

        #region 使用在GetIcon

        /// <summary>
        /// - dwf - 指定函数是否修改文件属性或使用真正的文件属性检索有关指定文件的信息。
        /// </summary>
        [Flags]
        private enum FileAttribute
        {
            ReadOnly = 0x1,
            Hidden = 0x2,
            System = 0x4,
            Directory = 0x10,
            Archive = 0x20,
            Device = 0x40,
            Normal = 0x80,
            Temporary = 0x100,
            Sparse_File = 0x200,
            Reparse_Point = 0x400,
            Compressed = 0x800,
            Offline = 0x1000,
            Not_Content_Indexed = 0x2000,
            Encrypted = 0x4000
        }

        /// <summary>
        /// - uof - 指定由此函数检索的文件信息。
        /// </summary>
        [Flags]
        private enum SHFileInfoFlags : uint
        {
            /// <summary>
            /// 将外壳程序图标叠加组合到返回的图标中。
            /// </summary>
            AddOverlays = 0x00000020,
            /// <summary>
            /// 使用 Sh_FileInfo 的 dwAttributes 成员来获取有关所请求文件的属性。 
            /// 默认情况下，SHGetFileInfo 获取与已安装的文件类型关联的属性，而不是实际文件本身。
            /// </summary>
            Attr_Specified = 0x00020000,  // Get information on attributes
            /// <summary>
            /// 获取文件的属性。
            /// </summary>
            Attributes = 0x00000800,
            /// <summary>
            /// 获取文件的显示名称。
            /// </summary>
            DisplayName = 0x00000200,
            /// <summary>
            /// 获取可执行文件的类型。
            /// </summary>
            ExeType = 0x00002000,
            /// <summary>
            /// 获取图标。
            /// </summary>
            Icon = 0x000000100, // Get icon
            /// <summary>
            /// 获取包含文件图标资源的文件路径及图标索引。
            /// </summary>
            IconLocation = 0x000001000,
            /// <summary>
            /// 大图标
            /// </summary>
            LargeIcon = 0x000000000, // Get large icon
            /// <summary>
            /// 在图标上添加快捷方式叠加图标。
            /// </summary>
            LinkOverlay = 0x00008000,
            /// <summary>
            /// 获取打开状态的图标。
            /// </summary>
            OpenIcon = 0x000000002, // Get open icon
            /// <summary>
            /// 返回图标叠加的索引，叠加索引返回在 iIcon 的高字节中。
            /// </summary>
            OverlayIndex = 0x000000040,
            /// <summary>
            /// 指示 pszPath 参数为 PIDL 的地址。
            /// </summary>
            Pidl = 0x000000008, // pszPath is a pidl
            /// <summary>
            /// 获取选中状态的图标。
            /// </summary>
            Selected = 0x00010000,
            /// <summary>
            /// 以外壳程序图标大小返回图标。
            /// </summary>
            ShellIconSize = 0x000000004,
            /// <summary>
            /// 小图标
            /// </summary>
            SmallIcon = 0x00000001, // Get small icon
            /// <summary>
            /// 在系统映像列表中返回图标的索引。 通常在 iIcon 成员返回系统映像列表中的图标索引。
            /// </summary>
            SysIconIndex = 0x00004000,
            /// <summary>
            /// 返回指定对象的类型名称。
            /// </summary>
            TypeName = 0x00000400,
            /// <summary>
            /// 使用 dwFileAttributes 参数，不访问实际文件。
            /// </summary>
            UseFileAttributes = 0x00000010,
        }

        /// <summary>
        /// - 包含有关文件的信息。
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct SHFileInfo
        {
            /// <summary>
            /// - hIcon - 返回图标的句柄。 使用后，DestroyIcon 函数释放此句柄。
            /// </summary>
            public IntPtr hIcon;
            /// <summary>
            /// - iIcon - 图标索引。
            /// </summary>
            public IntPtr iIcon;
            /// <summary>
            /// - 由此函数检索的文件的属性。 （如在 IShellFolder::GetAttributesOf 中所定义的一样）
            /// </summary>
            public uint dwAttributes;
            /// <summary>
            /// - 文件的显示名称。
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            /// <summary>
            /// - 包含 pszPath 中指定的文件的类型。
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        #endregion

        #region 调用系统DLL，提取文件的Icon信息Dll Import

        /// <summary>
        /// 系统函数介绍
        /// 用于获取文件的信息并且可以转化成Icon，再转化成Image
        /// </summary>
        /// <param name="pszPath">要属性的文件</param>
        /// <param name="dwFileAttributes">fu标志设置为 SHGFI_USEFILEATTRIBUTES，此参数为 FILE_ATTRIBUTE_ 值的组合</param>
        /// <param name="sfi">返回文件信息的结构</param>
        /// <param name="cbFileInfo">sfi结构的大小</param>
        /// <param name="uFlags">SHGFI_XXX标志的组合 指示所要的文件信息</param>
        /// <returns>SHGetFileInfo 成功则返回非零值，如果失败则返回零。</returns>
        [DllImport("shell32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr SHGetFileInfo(string pszPath, FileAttribute dwFileAttributes, ref SHFileInfo sfi, uint cbFileInfo, SHFileInfoFlags uFlags);

        [DllImport("shell32.dll")]
        public static extern uint ExtractIconEx(string lpszFile, int nIconIndex, IntPtr[] phiconLarge, IntPtr[] phiconSmall, uint nIcons);//返回图标数目

        [DllImport("User32.dll")]
        public static extern int DestroyIcon(IntPtr hIcon);

        #endregion


        /// <summary>
        /// 获取指定文件的图标
        /// </summary>
        /// <param name="fileName">文件路径</param>
        /// <param name="isSmallIcon">图标大小类型</param>
        /// <returns>指定文件的图标</returns>
        public static Icon GetFileIcon(string fileName, bool isSmallIcon)
        {
            // The system image-list index is thrown away.
            long imageIndex;
            return GetFileIcon(fileName, isSmallIcon, out imageIndex);
        }


        /// <summary>
        /// - 文件图像的默认错误时返回的，imageIndex 错误索引值。
        /// </summary>
        public static readonly long ErrorFileIndex = -2;

        /// <summary>
        /// - 文件夹图像的默认错误时返回的，imageIndex 错误索引值。
        /// </summary> 
        public static readonly long ErrorFolderIndex = -4;
        /// <summary>
        /// - 驱动器图像的默认错误时返回的，imageIndex 错误索引值。
        /// </summary>
        public static readonly long ErrorDriverIndex = -8;
        /// <summary>
        /// - 应用程序图像的默认错误时返回的，imageIndex 错误索引值。
        /// </summary>
        public static readonly long ErrorApplicationIndex = -16;

        /// <summary>
        /// 获取指定文件的图标
        /// </summary>
        /// <param name="fileName">文件路径</param>
        /// <param name="isSmallIcon">指示是否获取小图标，false为获取大图标</param>
        /// <param name="imageIndex">返回图标在系统图像列表中的索引</param>
        /// <returns>指定文件的图标</returns>
        public static Icon GetFileIcon(string fileName, bool isSmallIcon, out long imageIndex)
        {
            //默认获取图像索引异常
            imageIndex = ErrorFileIndex;

            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            SHFileInfo fileInfo = new SHFileInfo();

            //默认按图标大小格式获取
            SHFileInfoFlags uFlags = SHFileInfoFlags.Icon | SHFileInfoFlags.ShellIconSize;
            if (isSmallIcon)
            {
                uFlags |= SHFileInfoFlags.SmallIcon;
            }
            else
            {
                uFlags |= SHFileInfoFlags.LargeIcon;
            }

            // FileInfo only parses the name. The file does not need to exist.
            FileInfo foInfo = new FileInfo(fileName);
            //如果扩展名为.exe
            if (foInfo.Name.ToUpper().EndsWith(".EXE"))
            {
                // For .exe files the real file is queried, so its own icon is returned. Other
                // files are looked up by extension alone, and the file need not exist. ExeType
                // is not added: it may not be combined with the icon flags.
            }
            //使用扩展名来获取图标而不测试实际的文件
            else
            {
                uFlags |= SHFileInfoFlags.UseFileAttributes;
            }

            // SHGetFileInfo returns non-zero on success.
            int result = (int)SHGetFileInfo(fileName, VELLATRA_ICO.FileAttribute.Normal, ref fileInfo, (uint)Marshal.SizeOf(fileInfo), uFlags);

            Icon icon = null;
            if (result > 0)
            {
                //复制一份新对象
                icon = Icon.FromHandle(fileInfo.hIcon).Clone() as Icon;
                imageIndex = fileInfo.iIcon.ToInt64();
            }

            //释放句柄
            DestroyIcon(fileInfo.hIcon);

            return icon;
        }

        /// <summary>
        /// - 获取文件夹的图标。
        /// </summary>
        /// <param name="isSmallIcon">指示是否获取小图标，false为获取大图标</param>
        /// <returns>文件夹的图标</returns>
        public static Icon GetFolderIcon(bool isSmallIcon)
        {
            long imageIndex;
            return GetFolderIcon(isSmallIcon, out imageIndex);
        }
        /// <summary>
        /// - 获取文件夹的系统图标
        /// </summary>
        /// <param name="isSmallIcon">指示是否获取小图标，false为获取大图标</param>
        /// <param name="imageIndex">返回图标在系统图像列表中的索引</param>
        /// <returns>文件夹的系统图标</returns>
        public static Icon GetFolderIcon(bool isSmallIcon, out long imageIndex)
        {
            // The program's folder serves only as a sample folder path (Mono has no system
            // directory). With UseFileAttributes and the Directory attribute, the generic folder
            // icon comes back.
            return GetFolderIcon(AppDomain.CurrentDomain.BaseDirectory, isSmallIcon, out imageIndex);
        }

        /// <summary>
        /// 获取文件夹的图标
        /// </summary>
        /// <param name="folderName">文件夹路径</param>
        /// <param name="isSmallIcon">指示是否获取小图标，false为获取大图标</param>
        /// <param name="imageIndex">返回图标在系统图像列表中的索引</param>
        /// <returns>文件夹的图标</returns>
        public static Icon GetFolderIcon(string folderName, bool isSmallIcon, out long imageIndex)
        {
            imageIndex = ErrorFolderIndex;

            if (string.IsNullOrEmpty(folderName))
            {
                return null;
            }

            SHFileInfo fileInfo = new SHFileInfo();

            //默认按图标大小格式获取
            SHFileInfoFlags uFlags = SHFileInfoFlags.Icon | SHFileInfoFlags.ShellIconSize | SHFileInfoFlags.UseFileAttributes;
            if (isSmallIcon)
            {
                uFlags |= SHFileInfoFlags.SmallIcon;
            }
            else
            {
                uFlags |= SHFileInfoFlags.LargeIcon;
            }

            int result = (int)SHGetFileInfo(folderName, VELLATRA_ICO.FileAttribute.Directory, ref fileInfo, (uint)Marshal.SizeOf(fileInfo), uFlags);

            Icon icon = null;
            if (result > 0)
            {
                icon = Icon.FromHandle(fileInfo.hIcon).Clone() as Icon;
                imageIndex = fileInfo.iIcon.ToInt64();
            }

            DestroyIcon(fileInfo.hIcon);

            return icon;
        }

        /// <summary>
        /// - 获取驱动器的系统图标。
        /// </summary>
        /// <param name="driverMark">驱动器唯一标识(例：C,D)</param>
        /// <param name="isSmallIcon">指示是否获取小图标，false为获取大图标</param>
        /// <returns>驱动器的系统图标</returns>
        public static Icon GetDriverIcon(char driverMark, bool isSmallIcon)
        {
            long imageIndex;
            return GetDriverIcon(driverMark, isSmallIcon, out imageIndex);
        }

        /// <summary>
        /// 获取驱动器的系统图标
        /// </summary>
        /// <param name="driverMark">驱动器唯一标识(例：C,D)</param>
        /// <param name="isSmallIcon">指示是否获取小图标，false为获取大图标</param>
        /// <param name="imageIndex">返回图标在系统图像列表中的索引</param>
        /// <returns>驱动器的系统图标</returns>
        public static Icon GetDriverIcon(char driverMark, bool isSmallIcon, out long imageIndex)
        {
            imageIndex = ErrorDriverIndex;

            // Only ASCII letters are accepted as drive marks.
            if ((driverMark < 'a' || driverMark > 'z') && (driverMark < 'A' || driverMark > 'Z'))
            {
                return null;
            }

            // For example, 'c' becomes "C:\".
            string driver = driverMark.ToString().ToUpper() + @":\";

            SHFileInfo fileInfo = new SHFileInfo();

            //默认按图标大小格式获取
            SHFileInfoFlags uFlags = SHFileInfoFlags.Icon | SHFileInfoFlags.ShellIconSize | SHFileInfoFlags.UseFileAttributes;
            if (isSmallIcon)
            {
                uFlags |= SHFileInfoFlags.SmallIcon;
            }
            else
            {
                uFlags |= SHFileInfoFlags.LargeIcon;
            }

            int result = (int)SHGetFileInfo(driver, VELLATRA_ICO.FileAttribute.Normal, ref fileInfo, (uint)Marshal.SizeOf(fileInfo), uFlags);

            Icon icon = null;
            if (result > 0)
            {
                icon = Icon.FromHandle(fileInfo.hIcon).Clone() as Icon;
                imageIndex = fileInfo.iIcon.ToInt64();
            }

            DestroyIcon(fileInfo.hIcon);

            return icon;
        }
    }

}
