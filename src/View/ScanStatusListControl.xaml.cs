/*
 * User control exposing a bindable StatusCollection of scan diagnose items as a dependency
 * property, with no default value and no change callback. It is consumed by the control's XAML.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace BrivoDor.View
{
  public partial class ScanStatusListControl : UserControl
  {
    public static readonly DependencyProperty StatusCollectionProperty =
        DependencyProperty.Register("StatusCollection",
          typeof(ICollection<Model.ScanDiagnoseItem>), typeof(ScanStatusListControl));

    public ScanStatusListControl()
    {
      InitializeComponent();      
    }

    public ICollection<Model.ScanDiagnoseItem> StatusCollection
    {
      get { return (ICollection<Model.ScanDiagnoseItem>)GetValue(StatusCollectionProperty); }
      set { SetValue(StatusCollectionProperty, value); }
    }
  }
}
