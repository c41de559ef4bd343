/*
 * Starts the launcher window. With an argument, it first moves the working directory to the
 * executable's folder, so relative paths resolve there, and passes the argument on as a mod-set
 * file.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Minecraft_Launcher
{
    internal static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            if (args.Length != 0)
            {
                Directory.SetCurrentDirectory(Path.GetDirectoryName(Application.ExecutablePath));
                Application.Run(new Form1(args[0]));
            }
            else
                Application.Run(new Form1());
        }
    }
}
