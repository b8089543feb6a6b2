/*
 * Runs a command or batch file with arguments in a given working directory, echoes the directory
 * and command to the console, and waits for it to exit.
 */
using System;

namespace OperateFramework
{
    public class OperateTools
    {
        /// <summary>
        /// 功能描述:执行指定的CMD命令
        /// </summary>
        /// <param name="sourcePath">工作目录</param>
        /// <param name="operateCmd">执行的命令(*.cmd,*.bat)</param>
        /// <param name="refering">命令的参数</param>
        static public void operateCmd(string sourcePath,string operateCmd, string refering)
        {
            Console.WriteLine("{0}", sourcePath);
            Console.WriteLine("{0}", operateCmd);
            System.Diagnostics.ProcessStartInfo Info = new System.Diagnostics.ProcessStartInfo();
            // Only surrounding double quotes are stripped, so a quoted value such as "run.bat"
            // still resolves as a file name.
            Info.FileName = operateCmd.Trim('"');
            Info.Arguments = refering;
            Info.WorkingDirectory = sourcePath;
            System.Diagnostics.Process Proc;
            try
            {
                Proc = System.Diagnostics.Process.Start(Info);
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                Console.WriteLine("系统找不到指定的程序文件。\\r{0}", ex);
                // After logging, the same exception is rethrown, so the caller still sees the
                // start failure.
                throw;
            }

            // The caller resumes only after the started command has finished.
            Proc.WaitForExit();

        }
        
    }
}
