/*
 * User control whose image path, header text, description, button command and button-enabled flag
 * are dependency properties. These can be bound from XAML and drive the control's template.
 * IsButtonEnabled defaults to true; the other properties default to null until set or bound.
 */
using System.Windows;
using System.Windows.Input;

namespace BrivoDor.View
{
  public partial class ImageWithHeaderAndDescriptionControl : System.Windows.Controls.UserControl
  {

    public ImageWithHeaderAndDescriptionControl()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Defaults to true, so the button is enabled unless a binding or setter turns it off.
    /// </summary>
    public static readonly DependencyProperty IsButtonEnabledProperty =
      DependencyProperty.Register("IsButtonEnabled", typeof(bool),
        typeof(ImageWithHeaderAndDescriptionControl), new PropertyMetadata(true));

    public bool IsButtonEnabled
    {
      get
      {
        return (bool)GetValue(IsButtonEnabledProperty);
      }
      set
      {
        SetValue(IsButtonEnabledProperty, value);
      }
    }

    public static readonly DependencyProperty ImagePathProperty =
      DependencyProperty.Register("ImagePath",
         typeof(string), typeof(ImageWithHeaderAndDescriptionControl)
        );

    public string ImagePath
    {
      get
      {
        return (string)GetValue(ImagePathProperty);
      }
      set
      {
        SetValue(ImagePathProperty, value);
      }
    }

    /// <summary>
    /// Registered with no default, so the button has no command until one is bound.
    /// </summary>
    public static readonly DependencyProperty ButtonCommandProperty =
      DependencyProperty.Register("ButtonCommand",
        typeof(ICommand), typeof(ImageWithHeaderAndDescriptionControl));

    public ICommand ButtonCommand
    {
      get { return (ICommand)GetValue(ButtonCommandProperty); }
      set { SetValue(ButtonCommandProperty, value); }
    }

    public static readonly DependencyProperty HeaderTextProperty =
      DependencyProperty.Register("HeaderText",
        typeof(string), typeof(ImageWithHeaderAndDescriptionControl));

    public string HeaderText
    {
      get { return (string)GetValue(HeaderTextProperty); }
      set { SetValue(HeaderTextProperty, value); }
    }

    public static readonly DependencyProperty DescriptionProperty =
      DependencyProperty.Register("Description",
        typeof(string), typeof(ImageWithHeaderAndDescriptionControl));



    public string Description
    {
      get { return (string)GetValue(DescriptionProperty); }
      set { SetValue(DescriptionProperty, value); }
    }

  }
}
