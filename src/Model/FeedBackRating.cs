/*
 * Holds the text and value for one feedback rating prompt: a title, three header captions and an
 * integer rating. Each property raises PropertyChanged only when its new value differs from the
 * stored one, so a bound view refreshes just for real changes.
 */
using System;
using System.ComponentModel;

namespace BrivoDor.Model
{
    public class FeedBackRating : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public FeedBackRating() { }
        /// <summary>
        /// Writes the backing fields directly, so building an item raises no PropertyChanged
        /// events, and the rating is stored as given with no range check.
        /// </summary>
        public FeedBackRating(string titleText, string headerLeft, string headerCenter, string headerRight, int rating)
        {
            _titleText = titleText;
            _headerLeft = headerLeft;
            _headerCenter = headerCenter;
            _headerRight = headerRight;
            _rateValue = rating;
        }

        private string _titleText;
        private string _headerLeft;
        private string _headerCenter;
        private string _headerRight;
        private int _rateValue;

        /// <summary>
        /// The null-conditional call means raising a change with no subscribers does nothing
        /// instead of throwing.
        /// </summary>
        protected void NotifyPropertyChanged(String info)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
        }
        public string TitleText
        {
            get { return _titleText; }
            set
            {
                // String != compares contents ordinally, so setting the same text again, or null
                // over null, raises no event.
                if (_titleText != value)
                {
                    _titleText = value;
                    NotifyPropertyChanged("TitleText");
                }
            }
        }

        public string HeaderLeft
        {
            get { return _headerLeft; }
            set
            {
                if (_headerLeft != value)
                {
                    _headerLeft = value;
                    NotifyPropertyChanged("HeaderLeft");
                }
            }
        }

        public string HeaderCenter
        {
            get { return _headerCenter; }
            set
            {
                if (_headerCenter != value)
                {
                    _headerCenter = value;
                    NotifyPropertyChanged("HeaderCenter");
                }
            }
        }

        public string HeaderRight
        {
            get { return _headerRight; }
            set
            {
                if (_headerRight != value)
                {
                    _headerRight = value;
                    NotifyPropertyChanged("HeaderRight");
                }
            }
        }

        public int RateValue
        {
            get { return _rateValue; }
            set
            {
                // Plain integer comparison, so setting RateValue from 3 to 3 stays silent while 3
                // to 4 raises "RateValue".
                if (_rateValue != value)
                {
                    _rateValue = value;
                    NotifyPropertyChanged("RateValue");
                }
            }
        }
    }
}
