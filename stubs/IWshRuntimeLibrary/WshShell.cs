// Stand-in for the Windows Script Host COM library (IWshRuntimeLibrary, the interop of wshom.ocx), which exists only
// on Windows and is served by no package registry. It holds only what 006 LnkUtility calls: WshShellClass,
// CreateShortcut and IWshShortcut's TargetPath, WindowStyle, Description, IconLocation and Save. Save writes the
// shortcut as a Shell Link (.lnk) file: header, LinkInfo with the target as local base path, and the description
// and icon location as string data.
using System;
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
        int WindowStyle { get; set; }
        string Description { get; set; }
        string IconLocation { get; set; }
        void Save();
    }

    internal class WshShortcut : IWshShortcut
    {
        private readonly string fullName;

        public WshShortcut(string fullName) { this.fullName = fullName; }

        public string TargetPath { get; set; }
        public int WindowStyle { get; set; }
        public string Description { get; set; }
        public string IconLocation { get; set; }

        public void Save()
        {
            const int HasLinkInfo = 0x2, HasName = 0x4, HasIconLocation = 0x40, IsUnicode = 0x80;
            int flags = HasLinkInfo | IsUnicode;
            if (!string.IsNullOrEmpty(Description)) flags |= HasName;
            if (!string.IsNullOrEmpty(IconLocation)) flags |= HasIconLocation;
            using (BinaryWriter w = new BinaryWriter(File.Create(fullName)))
            {
                // ShellLinkHeader (76 bytes)
                w.Write(0x4C);
                w.Write(new Guid("00021401-0000-0000-C000-000000000046").ToByteArray());
                w.Write(flags);
                w.Write(0);                       // file attributes
                w.Write(0L); w.Write(0L); w.Write(0L);
                w.Write(0);                       // file size
                w.Write(0);                       // icon index
                w.Write(WindowStyle);             // show command
                w.Write((short)0); w.Write((short)0); w.Write(0); w.Write(0);
                // LinkInfo: header, an empty VolumeID, the target as local base path, an empty suffix
                byte[] basePath = Encoding.Default.GetBytes((TargetPath ?? "") + "\0");
                const int headerSize = 0x1C, volumeIdSize = 0x11;
                w.Write(headerSize + volumeIdSize + basePath.Length + 1);
                w.Write(headerSize);
                w.Write(1);                       // VolumeIDAndLocalBasePath
                w.Write(headerSize);
                w.Write(headerSize + volumeIdSize);
                w.Write(0);
                w.Write(headerSize + volumeIdSize + basePath.Length);
                w.Write(volumeIdSize); w.Write(3); w.Write(0); w.Write(0x10); w.Write((byte)0);
                w.Write(basePath);
                w.Write((byte)0);
                // StringData: NAME_STRING, then ICON_LOCATION
                WriteString(w, Description);
                WriteString(w, IconLocation);
                w.Write(0);                       // terminal block
            }
        }

        private static void WriteString(BinaryWriter w, string s)
        {
            if (string.IsNullOrEmpty(s)) return;
            w.Write((short)s.Length);
            w.Write(Encoding.Unicode.GetBytes(s));
        }
    }
}
