namespace BrivoDor.Common.Contracts
{
    /// <summary>
    /// An abstraction for the view model in the context of a UI framework.
    /// </summary>
    public interface IViewModel
    {
        /// <summary>
        /// Gets or sets the msg.
        /// </summary>
        /// <value>The msg.</value>
        object Message { get; set; }
    }
}
