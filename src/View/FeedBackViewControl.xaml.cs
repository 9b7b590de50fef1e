/*
 * Code-behind for a feedback list whose options show a checkbox, a radio button or neither,
 * depending on SelectionType. One answer, matched against the localised string
 * HPDU_SURVEY_QUESTION_2_ANSWER_8, has an extra text box, CommandText. The box is shown while that
 * option is selected, and its text is copied into that option's FeebBackCommand. It is cleared and
 * hidden when the option is deselected. Hyperlinks open in a browser as a standard user, with a
 * fallback to a browser listed in the registry.
 */
using BrivoDor.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace BrivoDor.View
{
  /// <summary>
  /// Interaction logic for FeedBackViewControl.xaml
  /// </summary>
  public partial class FeedBackViewControl : UserControl
  {
    public FeedBackViewControl()
    {
      InitializeComponent();

      // Hidden rather than Collapsed, so the box keeps its layout space until the special answer
      // is selected.
      CommandText.Visibility = Visibility.Hidden;
    }

    /// <summary>
    /// Plain properties written only by SetSelectedType; the XAML presumably reads them to show the
    /// matching selector.
    /// </summary>
    public Visibility CheckBoxVisibility { get; set; }
    public Visibility RadioButtonVisibility { get; set; }

    /// <summary>
    /// Determines whether the item appears with checkbox, radio button or nothing appears.
    /// </summary>
    public static readonly DependencyProperty SelectionTypeProperty = DependencyProperty.Register("SelectionType",
      typeof(SelectionType), typeof(FeedBackViewControl));

    public SelectionType SelectionType
    {
      get
      {
        return (SelectionType)GetValue(SelectionTypeProperty);
      }
      set
      {
        SetValue(SelectionTypeProperty, value);
      }
    }

    /// <summary>
    /// The change callback fires when the options collection is replaced, not when SelectionType
    /// changes. The visibilities are therefore computed from whatever SelectionType holds at that
    /// moment.
    /// </summary>
    public static readonly DependencyProperty FeedbackRetryOptionsProperty =
      DependencyProperty.Register("FeedbackRetryOptions",
        typeof(ICollection<Model.FeedBackOption>), typeof(FeedBackViewControl),
        new PropertyMetadata(SetSelectedType));

    public ICollection<Model.FeedBackOption> FeedbackRetryOptions
    {
      get
      {
        return (ICollection<Model.FeedBackOption>)GetValue(FeedbackRetryOptionsProperty);
      }
      set
      {
        SetValue(FeedbackRetryOptionsProperty, value);
      }
    }

    /// <summary>
    /// If the default launch throws Win32Exception, the link is retried through
    /// StartInOtherBrowser. Handled is set in both cases, so WPF does not navigate on its own.
    /// </summary>
    private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
      try
      {
        GlobalMethodHandler.LaunchBrowserAsStandardUser(e.Uri.AbsoluteUri, "");
      }
      catch (Win32Exception)
      {
        //Firefox fails with Win32Exception.
        StartInOtherBrowser(e.Uri.AbsoluteUri);
      }
      e.Handled = true;
    }

    /// <summary>
    /// Reads the 32-bit registry view first and falls back to the native key. Returns the browser
    /// subkey names, or null if neither key opens or reading throws.
    /// </summary>
    private string[] GetBrowsers()
    {
      string[] browsers = null;
      try
      {
        Microsoft.Win32.RegistryKey browserKeys = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Clients\StartMenuInternet");
        if (browserKeys == null)
          browserKeys = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Clients\StartMenuInternet");

        if (browserKeys != null)
        {
          browsers = browserKeys.GetSubKeyNames();
        }
      }
      catch (Exception)
      {
        browsers = null;
      }

      return browsers;

    }

    /// <summary>
    /// Prefers IEXPLORE.EXE when it is registered, otherwise the first registered browser. Each
    /// GetBrowsers call rereads the registry, and any exception, including from an empty list, is
    /// swallowed.
    /// </summary>
    private void StartInOtherBrowser(string link)
    {
      try
      {
        if (GetBrowsers() != null)
        {
          if (GetBrowsers().Contains("IEXPLORE.EXE"))
          {
            GlobalMethodHandler.LaunchBrowserAsStandardUser(link, "IEXPLORE.EXE");
          }
          else
          {
            GlobalMethodHandler.LaunchBrowserAsStandardUser(link, GetBrowsers()[0]);
          }
        }
      }
      catch (Exception)
      {
        return;
      }
    }

    /// <summary>
    /// None collapses both selectors, CheckBox shows only the checkbox and Radio shows only the
    /// radio button. Any other value leaves both visibilities as they were.
    /// </summary>
    private static void SetSelectedType(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      FeedBackViewControl feedBackControl = sender as FeedBackViewControl;

      switch (feedBackControl.SelectionType)
      {
        case SelectionType.None:
          feedBackControl.CheckBoxVisibility = Visibility.Collapsed;
          feedBackControl.RadioButtonVisibility = Visibility.Collapsed;
          break;
        case SelectionType.CheckBox:
          feedBackControl.CheckBoxVisibility = Visibility.Visible;
          feedBackControl.RadioButtonVisibility = Visibility.Collapsed;
          break;
        case SelectionType.Radio:
          feedBackControl.CheckBoxVisibility = Visibility.Collapsed;
          feedBackControl.RadioButtonVisibility = Visibility.Visible;
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// In radio mode, clears IsSelected on every option except the one bound to the checked button,
    /// so at most that one stays selected. Then it shows or clears and hides the text box,
    /// according to the special answer's own IsSelected.
    /// </summary>
    private void RadioButton_Checked(object sender, RoutedEventArgs e)
    {
      if (SelectionType == SelectionType.Radio)
      {
        System.Windows.Controls.RadioButton radioButton = sender as System.Windows.Controls.RadioButton;
        foreach (Model.FeedBackOption option in FeedbackRetryOptions)
        {
          if (radioButton.DataContext != option)
          {
            option.IsSelected = false;
          }

          if(option.FeedBackString.CompareTo(GlobalMethodHandler.GetStringFromID("HPDU_SURVEY_QUESTION_2_ANSWER_8")) == 0)
          {
            if (option.IsSelected)
            {
              CommandText.IsEnabled = true;
              CommandText.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
              CommandText.Text = "";
              CommandText.Visibility = System.Windows.Visibility.Hidden;
            }
          }
        }       
      }
    }

    /// <summary>
    /// Text is stored only on the special answer, and only while it is selected. Typing into the
    /// box therefore does not change other options.
    /// </summary>
    private void CommandText_TextChanged(object sender, TextChangedEventArgs e)
    {
      foreach (Model.FeedBackOption option in FeedbackRetryOptions)
      {
        if (option.FeedBackString.CompareTo(GlobalMethodHandler.GetStringFromID("HPDU_SURVEY_QUESTION_2_ANSWER_8")) == 0 && option.IsSelected)
        {
          option.FeebBackCommand = CommandText.Text;
        }
      }
    }

    /// <summary>
    /// Shows the text box as soon as the special answer is among the selected options. Other
    /// checkboxes do not affect it.
    /// </summary>
    private void CheckBox_Checked(object sender, RoutedEventArgs e)
    {
      foreach (Model.FeedBackOption option in FeedbackRetryOptions)
      {
        if (option.FeedBackString.CompareTo(GlobalMethodHandler.GetStringFromID("HPDU_SURVEY_QUESTION_2_ANSWER_8")) == 0 && option.IsSelected)
        {
          CommandText.IsEnabled = true;
          CommandText.Visibility = System.Windows.Visibility.Visible;
        }
      }
    }

    /// <summary>
    /// Unlike checking, unchecking any box rechecks the special answer. If that answer is no longer
    /// selected, its box is emptied and hidden.
    /// </summary>
    private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
    {
      foreach (Model.FeedBackOption option in FeedbackRetryOptions)
      {
        if (option.FeedBackString.CompareTo(GlobalMethodHandler.GetStringFromID("HPDU_SURVEY_QUESTION_2_ANSWER_8")) == 0)
        {
          if (option.IsSelected)
          {
            CommandText.Visibility = System.Windows.Visibility.Visible;
          }
          else
          {
            CommandText.Text = "";
            CommandText.Visibility = System.Windows.Visibility.Hidden;
          }
        }
      }
    }
  }
}
