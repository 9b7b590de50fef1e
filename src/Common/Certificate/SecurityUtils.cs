using System;
using System.IO;
using NLog;

namespace BrivoDor.Common.Certificate
{
    /// <summary>
    /// File-system checks that keep the program's own folder safe.
    /// </summary>
    public static class SecurityUtils
    {
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Deletes the symbolic links (reparse points) found in <paramref name="directory"/>. True
        /// when there is none left: none was there or each was deleted; false when one could not be.
        /// </summary>
        public static bool DeleteSymbolicIfExist(string directory)
        {
            bool allDeleted = true;
            foreach (string entry in Directory.GetFileSystemEntries(directory))
            {
                FileAttributes attributes = File.GetAttributes(entry);
                if ((attributes & FileAttributes.ReparsePoint) == 0)
                {
                    continue;
                }

                try
                {
                    // A link to a folder is removed as a folder; the link's target stays.
                    if ((attributes & FileAttributes.Directory) != 0)
                    {
                        Directory.Delete(entry);
                    }
                    else
                    {
                        File.Delete(entry);
                    }
                }
                catch (Exception e)
                {
                    logger.Log(LogLevel.Error, "SecurityUtils:DeleteSymbolicIfExist {0}: {1}", entry, e.Message);
                    allDeleted = false;
                }
            }

            return allDeleted;
        }
    }
}
