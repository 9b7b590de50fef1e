using System;
using System.Windows.Input;

namespace BrivoDor.Common
{
    /// <summary>
    /// A command whose sole purpose is to relay its functionality to other objects by invoking delegates. 
    /// The default return value for the CanExecute method is true. 
    /// <see cref="RaiseCanExecuteChanged"/> needs to be called whenever <see cref="CanExecute"/> is expected to return a different value.
    /// </summary>
    internal class RelayCommand
        : ICommand
    {
        #region Fields

        /// <summary>
        /// The action to execute
        /// </summary>
        readonly Action<object> _execute;
        /// <summary>
        /// The defining predicate that determines if the associated control is enabled.
        /// </summary>
        readonly Predicate<object> _canExecute;

        #endregion

        #region Constructors


        /// <summary>
        /// Initializes a new instance of the <see cref="RelayCommand"/> class.  
        /// This constructor queries the command manager to determine if the command should be enabled/disabled.
        /// </summary>
        /// <param name="execute">The action to execute</param>
        /// <exception cref="ArgumentNullException">If execute is null.</exception>
        public RelayCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RelayCommand"/> class.
        /// </summary>
        /// <param name="execute">The action to execute</param>
        /// <param name="canExecute">The defining predicate that determines if the associated control is enabled.</param>
        /// <exception cref="ArgumentNullException">If execute is null.</exception>
        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            // A command without an action is rejected here, so Execute never has to check for
            // null.
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }

            _execute = execute;
            this._canExecute = canExecute;
        }

        #endregion // Constructors

        #region ICommand Members

        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <param name="parameter">Data used by the command.  Alternatively, if the command does not use parameters, 
        /// this object can be set to a null reference.</param>
        /// <returns>Returns true if canExecute is null else returns the result of canExecute.</returns>
        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            // Without a predicate the command is always enabled.
            return this._canExecute == null ? true : this._canExecute(parameter);
        }
        /// <summary>
        /// Occurs when changes occur that affect whether or not the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // This forwards to CommandManager.RequerySuggested. WPF raises that on input and focus
            // changes and holds the handlers only weakly, so subscribers must keep their own
            // reference. CommandManager.InvalidateRequerySuggested forces a re-query.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">Data used by the command. If the command does not require data to be passed, this object can be set to null.</param>
        public void Execute(object parameter)
        {
            // CanExecute is not consulted here, and exceptions from the delegate reach the caller.
            _execute(parameter);
        }
        #endregion
    }
}
