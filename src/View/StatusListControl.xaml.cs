/*
 * User control exposing a bindable StatusCollection of print diagnose items as a dependency
 * property, with no default value and no change callback. It is consumed by the control's XAML.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace BrivoDor.View
{
  public partial class StatusListControl : UserControl
  {
    public static readonly DependencyProperty StatusCollectionProperty =
        DependencyProperty.Register("StatusCollection",
          typeof(ICollection<Model.PrintDiagnoseItem>), typeof(StatusListControl));

    public StatusListControl()
    {
      InitializeComponent();
     }

    public ICollection<Model.PrintDiagnoseItem> StatusCollection
    {
      get { return (ICollection<Model.PrintDiagnoseItem>)GetValue(StatusCollectionProperty); }
      set { SetValue(StatusCollectionProperty, value); }
    }
  }
}
