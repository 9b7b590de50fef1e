namespace BrivoDor.Common
{
    /// <summary>
    /// Holds the text of the password box shown last: a PasswordBox cannot be bound, so its view
    /// writes the typed password here and view models read it (or pre-fill it) here.
    /// </summary>
    public static class PasswordHelper
    {
        /// <summary>
        /// The password typed in (or to pre-fill into) the current password box.
        /// </summary>
        public static string Password { get; set; }
    }
}
