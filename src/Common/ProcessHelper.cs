/*
 * Starts a command line without this program's elevation, as the user who owns the desktop shell.
 * StartProcessAsCurrentUser finds the shell window's process, opens its token, duplicates it into
 * a primary token and hands that to CreateProcessWithTokenW with a zeroed startup block. A failing
 * step throws a Win32Exception built from the last error. The finally block closes the shell
 * process handle and both token handles on every path, success or not.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using NLog;

namespace BrivoDor.Common
{
    /// <summary>
    /// Starts a process as the user logged on to the desktop, without the elevation of this
    /// program: the new process gets the token of the desktop shell.
    /// </summary>
    internal static class ProcessHelper
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Access rights and token kinds for the calls below: DuplicateTokenEx gets impersonation
        /// level 2 and token type 1 (primary), the token kind CreateProcessWithTokenW takes.
        /// </summary>
        private const uint PROCESS_QUERY_INFORMATION = 0x0400;
        private const uint TOKEN_DUPLICATE = 0x0002;
        private const uint TOKEN_ALL_ACCESS = 0xF01FF;
        private const int SECURITY_IMPERSONATION = 2;
        private const int TOKEN_PRIMARY = 1;

        /// <summary>
        /// Unicode marshalling, so the string fields reach the wide-character
        /// CreateProcessWithTokenW as wide strings.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct STARTUPINFO
        {
            public int cb;
            public string lpReserved;
            public string lpDesktop;
            public string lpTitle;
            public int dwX, dwY, dwXSize, dwYSize, dwXCountChars, dwYCountChars, dwFillAttribute, dwFlags;
            public short wShowWindow, cbReserved2;
            public IntPtr lpReserved2, hStdInput, hStdOutput, hStdError;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct PROCESS_INFORMATION
        {
            public IntPtr hProcess, hThread;
            public int dwProcessId, dwThreadId;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr GetShellWindow();

        [DllImport("user32.dll", SetLastError = true)]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint processId);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr OpenProcess(uint desiredAccess, bool inheritHandle, uint processId);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool OpenProcessToken(IntPtr process, uint desiredAccess, out IntPtr token);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool DuplicateTokenEx(IntPtr token, uint desiredAccess, IntPtr tokenAttributes,
            int impersonationLevel, int tokenType, out IntPtr newToken);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool CreateProcessWithTokenW(IntPtr token, uint logonFlags, string applicationName,
            StringBuilder commandLine, uint creationFlags, IntPtr environment, string currentDirectory,
            ref STARTUPINFO startupInfo, out PROCESS_INFORMATION processInformation);

        [DllImport("kernel32.dll")]
        private static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// Runs the command line (program path and arguments) as the desktop user. A failing
        /// system call throws a Win32Exception with its error code.
        /// </summary>
        public static void StartProcessAsCurrentUser(string commandLine)
        {
            IntPtr shellProcess = IntPtr.Zero, shellToken = IntPtr.Zero, userToken = IntPtr.Zero;
            try
            {
                uint shellProcessId;
                // The desktop shell's process is where the user's token is taken from.
                GetWindowThreadProcessId(GetShellWindow(), out shellProcessId);
                shellProcess = OpenProcess(PROCESS_QUERY_INFORMATION, false, shellProcessId);
                // The || chain stops at the first failing step, so Win32Exception picks up that
                // step's last error; tokens of steps never reached stay zero and the finally block
                // skips them.
                if (shellProcess == IntPtr.Zero
                    || !OpenProcessToken(shellProcess, TOKEN_DUPLICATE, out shellToken)
                    || !DuplicateTokenEx(shellToken, TOKEN_ALL_ACCESS, IntPtr.Zero, SECURITY_IMPERSONATION, TOKEN_PRIMARY, out userToken))
                {
                    throw new Win32Exception();
                }

                STARTUPINFO startupInfo = new STARTUPINFO();
                // cb must hold the structure's size; every other field stays zero.
                startupInfo.cb = Marshal.SizeOf(startupInfo);
                PROCESS_INFORMATION processInfo;
                // The command line goes in a StringBuilder because the call may write into its
                // buffer; with a null application name, the program is the first token of the
                // command line.
                if (!CreateProcessWithTokenW(userToken, 0, null, new StringBuilder(commandLine), 0, IntPtr.Zero, null,
                    ref startupInfo, out processInfo))
                {
                    throw new Win32Exception();
                }
                logger.Log(LogLevel.Info, "Started process {0} as the desktop user", processInfo.dwProcessId);
                // Only this program's handles to the new process and its thread are released; the
                // process keeps running and nothing waits for it.
                CloseHandle(processInfo.hThread);
                CloseHandle(processInfo.hProcess);
            }
            finally
            {
                // A zero entry means that step failed or was never reached, so there is nothing to
                // close.
                foreach (IntPtr handle in new[] { userToken, shellToken, shellProcess })
                {
                    if (handle != IntPtr.Zero)
                    {
                        CloseHandle(handle);
                    }
                }
            }
        }
    }
}
