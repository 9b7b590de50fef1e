/*
 * Holds one feedback choice: a display string, an optional link text and link address, an optional
 * comment string, and a selection flag that bound views can watch through PropertyChanged.
 */
using System.ComponentModel;

namespace BrivoDor.Model
{
    public class FeedBackOption : INotifyPropertyChanged
    {
        public FeedBackOption(string feedBackString, string feedBackLink = null, string feedBackLinkUri = null, string feedBackComments = null)
        {
            FeedBackLinkUri = feedBackLinkUri;
            FeedBackLinkText = feedBackLink;
            FeedBackString = feedBackString;
            FeebBackCommand = feedBackComments;
            this.IsSelected = false;

        }

        bool _isSelected;

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
 
        protected void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion
        
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // The event fires only on a real change, so setting the same value twice raises it
                // once; the constructor's false assignment raises nothing because the field
                // already starts false.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    NotifyPropertyChanged("IsSelected");
                }
            }
        }


        public string FeedBackLinkUri { get; set; }
        public string FeedBackLinkText { get; set; }
        public string FeedBackString { get; set; }
        public string FeebBackCommand { get; set; }
    }
}
