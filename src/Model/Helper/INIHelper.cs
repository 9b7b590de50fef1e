using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BrivoDor.Model.Helper
{
    /// <summary>
    /// Reads and writes INI files ("[section]" lines followed by "key=value" lines). Section and
    /// key names compare without regard to case.
    /// </summary>
    internal static class INIHelper
    {
        /// <summary>
        /// Value of the key in the section, trimmed; empty when the file, section or key is missing.
        /// </summary>
        public static string ReadValue(string section, string key, string iniPath)
        {
            foreach (string pair in ReadKeyValuePairs(section, iniPath))
            {
                int index = pair.IndexOf('=');
                if (string.Equals(pair.Substring(0, index).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return pair.Substring(index + 1).Trim();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// The "key=value" lines of the section; none when the file or section is missing.
        /// </summary>
        public static string[] ReadKeyValuePairs(string section, string iniPath)
        {
            if (!File.Exists(iniPath))
            {
                return new string[0];
            }
            List<string> lines = File.ReadAllLines(iniPath).Select(line => line.Trim()).ToList();
            int start = FindSection(lines, section);
            if (start < 0)
            {
                return new string[0];
            }
            return lines.Skip(start + 1).TakeWhile(line => !line.StartsWith("[")).Where(line => line.Contains("=") && !line.StartsWith(";")).ToArray();
        }

        /// <summary>
        /// Sets the key in the section, adding the key, the section or the file when missing.
        /// </summary>
        public static void WriteValue(string section, string key, string value, string iniPath)
        {
            List<string> lines = File.Exists(iniPath) ? File.ReadAllLines(iniPath).ToList() : new List<string>();
            int start = FindSection(lines, section);
            if (start < 0)
            {
                lines.Add("[" + section + "]");
                start = lines.Count - 1;
            }
            int end = start + 1;
            while (end < lines.Count && !lines[end].Trim().StartsWith("["))
            {
                int index = lines[end].IndexOf('=');
                if (index > 0 && string.Equals(lines[end].Substring(0, index).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    lines[end] = key + "=" + value;
                    File.WriteAllLines(iniPath, lines);
                    return;
                }
                end++;
            }
            lines.Insert(end, key + "=" + value);
            File.WriteAllLines(iniPath, lines);
        }

        private static int FindSection(List<string> lines, string section)
        {
            return lines.FindIndex(line => string.Equals(line.Trim(), "[" + section + "]", StringComparison.OrdinalIgnoreCase));
        }
    }
}
