using System.Threading;
using BrivoDor.Common;
using NLog;

namespace BrivoDor.Framework
{
    /// <summary>
    /// Lets only one copy of the program run at a time, through a named mutex that the running
    /// copy owns. The mutex is kept in GlobalDataHandler.PSDrMutex, which
    /// GlobalMethodHandler.DeleteMutex releases before the program starts itself again.
    /// </summary>
    internal static class ApplicationMutex
    {
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Name of the mutex, one per user session.
        /// </summary>
        private const string MUTEX_NAME = "BrivoDor.SingleInstance";

        /// <summary>
        /// True when another copy already holds the mutex. Otherwise this copy takes it, keeps it
        /// in GlobalDataHandler.PSDrMutex and false is returned.
        /// </summary>
        public static bool IsMultipleInstaceRunning()
        {
            bool createdNew;
            Mutex mutex = new Mutex(true, MUTEX_NAME, out createdNew);
            if (!createdNew)
            {
                logger.Log(LogLevel.Info, "ApplicationMutex: another instance holds the mutex.");
                mutex.Dispose();
                return true;
            }

            GlobalDataHandler.PSDrMutex = mutex;
            return false;
        }
    }
}
