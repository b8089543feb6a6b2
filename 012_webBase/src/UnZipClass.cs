using System;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;

namespace webBase
{
    public class UnZipClass
    {

        public void UnZip(string[] args)
        {
            ZipInputStream s = new ZipInputStream(File.OpenRead(args[0]));

            string sDirectory = args[1];

            Directory.CreateDirectory(sDirectory);

            try
            {
                ZipEntry theEntry;
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    if (!IsInsideDirectory(sDirectory, sDirectory + "\\" + theEntry.Name))
                    {
                        continue;
                    }
                    String path = sDirectory + "\\" + Path.GetDirectoryName(theEntry.Name);
                    //文件夹不存在则创建
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }

                    if (theEntry.IsDirectory)
                    {
                        path = sDirectory + "\\" + theEntry.Name;
                        Directory.CreateDirectory(path); ;
                    }
                    else
                    {
                        string fileName = Path.GetFileName(theEntry.Name);
                        if (fileName != String.Empty)
                        {
                            FileStream streamWriter = File.Create(sDirectory + "\\" + theEntry.Name);
                            try
                            {
                                int size = 2048;
                                byte[] data = new byte[2048];
                                while (true)
                                {
                                    size = s.Read(data, 0, data.Length);
                                    if (size > 0)
                                    {
                                        streamWriter.Write(data, 0, size);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }

                                streamWriter.Close();
                            }
                            catch
                            {
                                streamWriter.Close();
                                throw;
                            }
                        }
                    }
                }
                s.Close();

            }
            catch
            {
                s.Close();
                throw;
            }
        }

        private static bool IsInsideDirectory(string baseDirectory, string target)
        {
            string basePath = Path.GetFullPath(baseDirectory).TrimEnd('\\', '/');
            string targetPath = Path.GetFullPath(target).TrimEnd('\\', '/');
            return targetPath.Equals(basePath, StringComparison.OrdinalIgnoreCase)
                || targetPath.StartsWith(basePath + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }
    }
}
