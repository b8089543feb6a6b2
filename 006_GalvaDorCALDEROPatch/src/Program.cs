using System;
using System.Windows.Forms;

namespace GalvaDor.CALDERO.Patch
{
    static class Program
    {
        /// <summary>
        /// Run with the current directory set to the unpacked patch folder (patchConfig.xml, Version.xml).
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new Patch());
        }
    }
}
