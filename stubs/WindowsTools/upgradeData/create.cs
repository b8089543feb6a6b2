// Stand-in for the vendor's database upgrader of one version, upgradeData\<version>\create, which each patch ships and
// this tree does not hold. Install it as upgradeData/<version>/create of a package folder (e.g. unit/). 006's
// UpgradeTool.DatabaseUpgrade starts it with that folder as working directory:
//   create <database> <server> ad <uid> <pwd> "<folder>\UpgradeState.txt"
// (the parts of the site's connection string; "ad" is passed by every caller and not used here) and then reads the
// state file: missing = not run, empty = upgraded, any text = the error. The exit code is not read.
// The version's database change is the *.sql scripts in the folder (T-SQL batches separated by GO lines, in name
// order); they run against <database> on <server>, and the first failing batch stops the run with its error.
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Text;

namespace UpgradeDataCreate
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 6)
            {
                Console.Error.WriteLine("usage: create <database> <server> ad <uid> <pwd> <state file>");
                return 2;
            }
            string state = args[5];
            string error = "";
            try
            {
                string conn = "server=" + args[1] + ";database=" + args[0] + ";uid=" + args[3] + ";pwd=" + args[4];
                string[] scripts = Directory.GetFiles(Directory.GetCurrentDirectory(), "*.sql");
                Array.Sort(scripts, StringComparer.Ordinal);
                using (SqlConnection con = new SqlConnection(conn))
                {
                    con.Open();
                    foreach (string script in scripts)
                    {
                        foreach (string batch in Batches(File.ReadAllText(script)))
                        {
                            try
                            {
                                new SqlCommand(batch, con).ExecuteNonQuery();
                            }
                            catch (SqlException e)
                            {
                                throw new Exception(Path.GetFileName(script) + ": " + e.Message);
                            }
                        }
                        Console.WriteLine("applied " + Path.GetFileName(script));
                    }
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            File.WriteAllText(state, error);
            if (error != "") Console.Error.WriteLine(error);
            return error == "" ? 0 : 1;
        }

        // The batches of a script: the text between lines that hold only GO.
        static IEnumerable<string> Batches(string script)
        {
            StringBuilder batch = new StringBuilder();
            foreach (string line in script.Replace("\r\n", "\n").Split('\n'))
            {
                if (line.Trim().Equals("GO", StringComparison.OrdinalIgnoreCase))
                {
                    if (batch.ToString().Trim() != "") yield return batch.ToString();
                    batch.Length = 0;
                }
                else
                {
                    batch.Append(line).Append('\n');
                }
            }
            if (batch.ToString().Trim() != "") yield return batch.ToString();
        }
    }
}
