using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows;
using BrivoDor.Common.Utils;
using NLog;

namespace BrivoDor.Common
{
    /// <summary>
    /// Puts the string table of a language into the application's resources, where
    /// GlobalMethodHandler.GetStringFromID looks the texts up. One table is merged at a time and is
    /// replaced by the next. English (Resources/Strings/Texts.xaml) is the default; the table of
    /// another language is Resources/Strings/Texts.&lt;LCID&gt;.xaml (e.g. Texts.1031.xaml) and is
    /// used when it is compiled into the program, else English stays.
    /// </summary>
    internal static class LocalizationSupportHelper
    {
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Part of the source of every string table, by which the merged table is found.
        /// </summary>
        private const string TABLE_SOURCE_MARK = "Resources/Strings/Texts";

        /// <summary>
        /// Loads the table of <paramref name="lcid"/> (0 or 1033: English) in place of the one merged
        /// before, or adds it when none is merged yet.
        /// </summary>
        public static void SetLanguageResourceDictionary(int lcid)
        {
            string source = GetLanguageTableSource(lcid, GetCompiledResourceNames());
            logger.Log(LogLevel.Info, "LocalizationSupportHelper: LCID={0}, table={1}", lcid, source ?? "default");
            ResourceDictionary table = (source == null)
                ? SharedResourceDictionary.SharedDictionary
                : new ResourceDictionary { Source = new Uri(source, UriKind.Relative) };

            Collection<ResourceDictionary> merged = Application.Current.Resources.MergedDictionaries;
            for (int i = 0; i < merged.Count; i++)
            {
                if (merged[i].Source != null && merged[i].Source.OriginalString.Contains(TABLE_SOURCE_MARK))
                {
                    merged[i] = table;
                    return;
                }
            }
            merged.Add(table);
        }

        /// <summary>
        /// Source of the table for <paramref name="lcid"/> among the compiled resources, or null for
        /// the default English table (0, 1033, or a language without a table). LCIDs that share a
        /// language's table are mapped by GlobalMethodHandler.GetAdditionalSupportedLanguage.
        /// </summary>
        internal static string GetLanguageTableSource(int lcid, ICollection<string> compiledResources)
        {
            int language = GlobalMethodHandler.GetAdditionalSupportedLanguage(lcid);
            if (language == 0 || language == 1033)
            {
                return null;
            }

            // The WPF build stores Texts.1031.xaml as "resources/strings/texts.1031.baml".
            string compiledName = (TABLE_SOURCE_MARK + "." + language + ".baml").ToLowerInvariant();
            return compiledResources.Contains(compiledName)
                ? "/BrivoDor;component/" + TABLE_SOURCE_MARK + "." + language + ".xaml"
                : null;
        }

        /// <summary>
        /// Names of the XAML resources compiled into the program.
        /// </summary>
        internal static ICollection<string> GetCompiledResourceNames()
        {
            Assembly assembly = typeof(LocalizationSupportHelper).Assembly;
            using (Stream stream = assembly.GetManifestResourceStream(assembly.GetName().Name + ".g.resources"))
            using (ResourceReader reader = new ResourceReader(stream))
            {
                return reader.Cast<DictionaryEntry>().Select(entry => (string)entry.Key).ToList();
            }
        }
    }
}
