using System.Windows.Input;
using Caliburn.Micro;

namespace BrivoDor.ViewModels
{
    /// <summary>
    /// One printer service offered by PrinterServicesViewModel: its picture, header, description and the
    /// command its button runs. IsEnabled is changed after the item is bound, so it raises PropertyChanged.
    /// </summary>
    public class PrinterServiceItem : PropertyChangedBase
    {
        private bool _isEnabled;

        /// <summary>
        /// Creates the item with the button's starting state.
        /// </summary>
        public PrinterServiceItem(string imagePath, string headerText, string description, ICommand buttonCommand, bool isEnabled)
        {
            ImagePath = imagePath;
            HeaderText = headerText;
            Description = description;
            ButtonCommand = buttonCommand;
            _isEnabled = isEnabled;
        }

        /// <summary>
        /// Pack path of the service's picture.
        /// </summary>
        public string ImagePath { get; private set; }

        /// <summary>
        /// Name of the service.
        /// </summary>
        public string HeaderText { get; private set; }

        /// <summary>
        /// What the service does.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Runs the service.
        /// </summary>
        public ICommand ButtonCommand { get; private set; }

        /// <summary>
        /// Whether the printer supports the service and no other service is running.
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                NotifyOfPropertyChange(() => IsEnabled);
            }
        }
    }
}
