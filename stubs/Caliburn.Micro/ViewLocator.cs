// Stand-in for Caliburn.Micro 3's ViewLocator: finds and creates the view of a view model by name (WPF part).
using System;
using System.Windows;
using System.Windows.Controls;

namespace Caliburn.Micro
{
    /// <summary>
    /// Finds the view of a view model: <c>N.ViewModels.XViewModel</c> → <c>N.Views.XView</c>, else <c>N.View.XView</c>,
    /// in the view model's assembly.
    /// </summary>
    internal static class ViewLocator
    {
        /// <summary>
        /// Creates a new view for <paramref name="model"/>; a text telling what is missing when no view is found.
        /// </summary>
        internal static UIElement LocateForModel(object model)
        {
            Type modelType = model.GetType();
            string name = modelType.FullName;
            if (name.EndsWith("ViewModel", StringComparison.Ordinal))
            {
                name = name.Substring(0, name.Length - "Model".Length);
            }

            Type viewType = modelType.Assembly.GetType(name.Replace(".ViewModels.", ".Views."))
                ?? modelType.Assembly.GetType(name.Replace(".ViewModels.", ".View."));
            if (viewType == null)
            {
                return new TextBlock { Text = "Cannot find view for " + modelType + "." };
            }
            return (UIElement)Activator.CreateInstance(viewType, true);
        }
    }
}
