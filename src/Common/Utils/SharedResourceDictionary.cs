using System;
using System.Windows;

namespace BrivoDor.Common.Utils
{
    /// <summary>
    /// Manages a ResourceDictionaries from the BrivoDor.
    /// <para>It makes the dictionaries accessible of the main program for translations.</para>
    /// </summary>
    internal static class SharedResourceDictionary
    {
        #region private member(s)

        /// <summary>
        /// Holds a reference to the shared dictionary
        /// </summary>
        static ResourceDictionary _sharedDictionary;

        
        #endregion

        #region properties

        /// <summary>
        /// Gets the shared dictionary.
        /// </summary>
        /// <value>Shareddictionary</value>
        internal static ResourceDictionary SharedDictionary
        {
            get
            {
                // Loaded on first access from
                // "/BrivoDor;component/Resources/Strings/Texts.xaml". If loading fails
                // the field stays null and every later access tries again.
                if (_sharedDictionary == null)
                {
                    try
                    {
                        var uri = new Uri(
                            string.Format("/{0};component/Resources/Strings/Texts.xaml", "BrivoDor"),
                            UriKind.Relative);

                        _sharedDictionary = new ResourceDictionary { Source = uri };
                    }                    
                    catch
                    {
                        // ignore, resource not found
                    }
                }

                return _sharedDictionary;
            }
        }
        #endregion

    }
}
