namespace BrivoDor.ViewModels
{
    /// <summary>
    /// Marker of the main window's view model, the root the application shows first.
    /// </summary>
    public interface IShell
    {
    }
}
