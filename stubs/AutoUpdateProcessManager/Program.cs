// Stand-in for HPPSDrAutoUpdateProcessManager.exe, the product's update helper: started by the program with the
// downloaded new program, it waits until the program has ended, puts the new one in its place and starts it.
using System;
using System.Diagnostics;
using System.IO;

namespace AutoUpdateProcessManager
{
    /// <summary>
    /// Replaces BrivoDor.exe, which sits beside this helper, with the downloaded file.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Takes the downloaded file's path as its one argument; waits for every running BrivoDor to end,
        /// copies the file over BrivoDor.exe, deletes the download and starts the program.
        /// </summary>
        private static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("Usage: HPPSDrAutoUpdateProcessManager <downloaded program>");
                return 1;
            }

            string program = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BrivoDor.exe");
            foreach (Process running in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(program)))
            {
                running.WaitForExit();
            }

            File.Copy(args[0], program, true);
            File.Delete(args[0]);
            Process.Start(program);
            return 0;
        }
    }
}
