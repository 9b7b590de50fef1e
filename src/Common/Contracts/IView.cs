/*
 * Declares a view contract exposing a settable owning WPF window.
 */
using System.Windows;

namespace BrivoDor.Common.Contracts
{
    public interface IView
    {       
        Window Owner { get; set; }        
    }
}
