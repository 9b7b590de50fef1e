namespace BrivoDor.Messages
{
    /// <summary>
    /// Navigation message published on the event aggregator: the shell shows the screen whose
    /// DisplayName is NextView and hands it the context.
    /// </summary>
    public class ViewMessage
    {
        /// <summary>
        /// DisplayName of the screen to show.
        /// </summary>
        public string NextView { get; set; }

        /// <summary>
        /// Data passed to the next screen.
        /// </summary>
        public object context { get; set; }
    }
}
