// Stand-in for Caliburn.Micro 3's ViewModelBinder and name conventions: binds a view's named elements to its view model (WPF part).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Caliburn.Micro
{
    /// <summary>
    /// Sets a view's DataContext to its view model, binds its named elements by name and tells a screen when the
    /// view has loaded.
    /// </summary>
    internal static class ViewModelBinder
    {
        /// <summary>
        /// The model a ContentControl shows through its located view.
        /// </summary>
        private static readonly DependencyProperty ModelProperty = DependencyProperty.RegisterAttached(
            "Model", typeof(object), typeof(ViewModelBinder), new PropertyMetadata(null, OnModelChanged));

        /// <summary>
        /// Binds <paramref name="view"/> to <paramref name="model"/>.
        /// </summary>
        internal static void Bind(object model, UIElement view)
        {
            FrameworkElement element = view as FrameworkElement;
            if (element == null)
            {
                return;
            }

            element.DataContext = model;
            foreach (FrameworkElement named in NamedElements(element).ToList())
            {
                BindElement(model, named);
            }

            if (model is Screen screen)
            {
                RoutedEventHandler loaded = null;
                loaded = (sender, e) =>
                {
                    element.Loaded -= loaded;
                    screen.ViewLoaded(element);
                };
                element.Loaded += loaded;
            }
        }

        /// <summary>
        /// The named elements below <paramref name="root"/>, not looking inside nested user controls.
        /// </summary>
        private static IEnumerable<FrameworkElement> NamedElements(FrameworkElement root)
        {
            var pending = new Queue<DependencyObject>(LogicalTreeHelper.GetChildren(root).OfType<DependencyObject>());
            while (pending.Count > 0)
            {
                DependencyObject current = pending.Dequeue();
                if (current is FrameworkElement element && !string.IsNullOrEmpty(element.Name))
                {
                    yield return element;
                }
                if (current is UserControl)
                {
                    continue;
                }
                foreach (DependencyObject child in LogicalTreeHelper.GetChildren(current).OfType<DependencyObject>())
                {
                    pending.Enqueue(child);
                }
            }
        }

        /// <summary>
        /// A Button or MenuItem named for a public method calls it on Click (enabled by a Can&lt;Name&gt; property
        /// where one exists); an element named for a property binds its main property to it.
        /// </summary>
        private static void BindElement(object model, FrameworkElement element)
        {
            Type modelType = model.GetType();
            string name = element.Name;

            if (element is ButtonBase || element is MenuItem)
            {
                MethodInfo method = modelType.GetMethod(name, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    RoutedEventHandler click = (sender, e) =>
                    {
                        try
                        {
                            method.Invoke(model, null);
                        }
                        catch (TargetInvocationException error)
                        {
                            ExceptionDispatchInfo.Capture(error.InnerException).Throw();
                        }
                    };
                    if (element is ButtonBase button)
                    {
                        button.Click += click;
                    }
                    else
                    {
                        ((MenuItem)element).Click += click;
                    }

                    PropertyInfo guard = FindProperty(modelType, "Can" + name);
                    if (guard != null)
                    {
                        BindIfUnset(element, UIElement.IsEnabledProperty, guard, false);
                    }
                    return;
                }
            }

            PropertyInfo property = FindProperty(modelType, name);
            if (property == null)
            {
                return;
            }

            bool writable = property.GetSetMethod() != null;
            if (element is ToggleButton)
            {
                BindIfUnset(element, ToggleButton.IsCheckedProperty, property, writable);
            }
            else if (element is ContentControl && !(element is ButtonBase) && !(element is UserControl))
            {
                if (property.PropertyType == typeof(string) || property.PropertyType.IsValueType)
                {
                    BindIfUnset(element, ContentControl.ContentProperty, property, false);
                }
                else if (element.ReadLocalValue(ContentControl.ContentProperty) == DependencyProperty.UnsetValue)
                {
                    BindIfUnset(element, ModelProperty, property, false);
                }
            }
            else if (element is TextBox)
            {
                BindIfUnset(element, TextBox.TextProperty, property, writable);
            }
            else if (element is TextBlock)
            {
                BindIfUnset(element, TextBlock.TextProperty, property, false);
            }
            else if (element is ItemsControl && !(element is MenuItem))
            {
                BindIfUnset(element, ItemsControl.ItemsSourceProperty, property, false);
                PropertyInfo selected = element is Selector
                    ? FindProperty(modelType, "Selected" + name) ?? (name.EndsWith("s") ? FindProperty(modelType, "Selected" + name.Substring(0, name.Length - 1)) : null)
                    : null;
                if (selected != null)
                {
                    BindIfUnset(element, Selector.SelectedItemProperty, selected, selected.GetSetMethod() != null);
                }
            }
            else if (element is Image)
            {
                BindIfUnset(element, Image.SourceProperty, property, false);
            }
            else if (element is ProgressBar)
            {
                BindIfUnset(element, RangeBase.ValueProperty, property, false);
            }
        }

        /// <summary>
        /// The public instance property of that name (the most derived one where a property is hidden).
        /// </summary>
        private static PropertyInfo FindProperty(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                PropertyInfo property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null)
                {
                    return property;
                }
            }
            return null;
        }

        /// <summary>
        /// Binds <paramref name="target"/> to the view model's property unless the view already sets or binds it.
        /// </summary>
        private static void BindIfUnset(FrameworkElement element, DependencyProperty target, PropertyInfo property, bool twoWay)
        {
            if (element.ReadLocalValue(target) != DependencyProperty.UnsetValue)
            {
                return;
            }
            element.SetBinding(target, new Binding(property.Name)
            {
                Mode = twoWay ? BindingMode.TwoWay : BindingMode.OneWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
        }

        /// <summary>
        /// Shows in the ContentControl a new located, bound view of the model it now holds.
        /// </summary>
        private static void OnModelChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var contentControl = (ContentControl)target;
            if (e.NewValue == null)
            {
                contentControl.Content = null;
                return;
            }

            UIElement view = ViewLocator.LocateForModel(e.NewValue);
            Bind(e.NewValue, view);
            contentControl.Content = view;
        }
    }
}
