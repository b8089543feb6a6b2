/*
 * Packs every file under a folder, including all subfolders, into one zip archive whose path
 * combines that folder with the destination prefix, the name and ".zip". ZipFile builds the
 * archive path and passes folder and archive path to ZipFileMain, which opens the output stream,
 * adds the top folder's files, then walks subfolders depth-first through getDires. Every level
 * calls ZipAllFiles with the same stream and the same checksum object. Entry names are made
 * relative by cutting _zipPath off each file path, so the root folder must be a prefix of every
 * file path found.
 */
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.IO;

namespace Web.User
{
    /// <summary>
    /// 解压缩类
    /// </summary>
    public class ZipUtility
    {
        private string _zipPath = "";
        private string _zipName = "";
        private string _zipDes="";
        /// <summary>
        /// ZipUtility构造方法
        /// </summary>
        /// <param name="zipPath">需要压缩的文件夹</param>
        /// <param name="zipName">压缩文件的名称，可以根据该字符串生成一个xxx.zip文件</param>
        public ZipUtility(String zipPath,String zipName,string zipDes)
        {
            _zipPath = zipPath;
            _zipName = zipName;
            _zipDes = zipDes;
        }
        public string ZipFile()
        {
            // Example: name "backup" and prefix "out\" give "backup.zip" and the archive path
            // folder\out\backup.zip. Only the bare file name is returned, not the full path.
            string zipFile = _zipName + ".zip";
            string filePath = Path.Combine(_zipPath, _zipDes + zipFile);
            // args[0] is the folder to read and args[1] is the archive to create.
            ZipFileMain(new String[] {_zipPath
								,filePath});
            return zipFile;
        }

        private void ZipFileMain(string[] args)
        {
            string[] filenames = Directory.GetFiles(args[0]);
            Crc32 crc = new Crc32();
            ZipOutputStream s = new ZipOutputStream(File.Create(args[1]));
            s.SetComment("privilio4.0restore");
            s.SetLevel(6); // 0 - store only to 9 - means best compression
            // The top folder's files are added before any subfolder, and this order sets the order
            // of the entries in the archive.
            ZipAllFiles(args[0], s, crc);
            s = getDires(args[0], s, crc);
            s.Finish();
            s.Close();
        }

        /// <summary>
        /// Recurses depth-first: each subfolder's own files are added, then its subfolders, all
        /// written to the one shared stream, which is handed back unchanged.
        /// </summary>
        private ZipOutputStream getDires(String DirPath, ZipOutputStream s, Crc32 crc)
        {
            foreach (string direPath in Directory.GetDirectories(DirPath))
            {
                ZipAllFiles(direPath, s, crc);
                s = getDires(direPath, s, crc);
            }
            return s;      
        }
        private ZipOutputStream ZipAllFiles(string dire, ZipOutputStream s, Crc32 crc)
        {

            string[] filenames = Directory.GetFiles(dire);
            foreach (string file in filenames)
            {
                // Each file is read whole into memory, so one file's size is limited by available
                // memory and by the largest byte array.
                FileStream fs = File.OpenRead(file);

                byte[] bytes = new byte[fs.Length];
                fs.Read(bytes, 0, bytes.Length);

                // Example: with _zipPath "C:\data" and file "C:\data\sub\a.txt", Substring gives
                // "\sub\a.txt", trimming gives "sub\a.txt", and the entry is ".\sub\a.txt".
                ZipEntry entry = new ZipEntry(Path.Combine(".", file.Substring(_zipPath.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)));
                entry.DateTime = DateTime.Now;

                entry.Size = fs.Length;
                fs.Close();
                // The one Crc32 is shared across all files, so it is reset before each file and
                // its value is taken for that file alone.
                crc.Reset();
                crc.Update(bytes);
                entry.Crc = crc.Value;
                s.PutNextEntry(entry);

                s.Write(bytes, 0, bytes.Length);
            }
            return s;
        }
        
    }
}
