// Stand-in for Caliburn.Micro 3's PropertyChangedBase: raises PropertyChanged (on the UI thread once one is set).
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace Caliburn.Micro
{
    /// <summary>
    /// Base class of the view models: raises <see cref="PropertyChanged"/> for the properties they name.
    /// </summary>
    public class PropertyChangedBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised when a property changes; an empty name means all properties.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for all properties.
        /// </summary>
        public void Refresh()
        {
            NotifyOfPropertyChange(string.Empty);
        }

        /// <summary>
        /// Raises PropertyChanged for the named property (the caller's name when none is given).
        /// </summary>
        public virtual void NotifyOfPropertyChange([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                Execute.OnUIThread(() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)));
            }
        }

        /// <summary>
        /// Raises PropertyChanged for the property the expression reads, e.g. <c>() => Name</c>.
        /// </summary>
        public void NotifyOfPropertyChange<TProperty>(Expression<Func<TProperty>> property)
        {
            Expression body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            NotifyOfPropertyChange(((MemberExpression)body).Member.Name);
        }
    }
}
