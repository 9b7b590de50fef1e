/*
 * Control subclass with no members; what it shows comes from its template.
 */
using System.Windows.Controls;

namespace BrivoDor.Common.Controls
{
    public class WaitDialogControl : Control
    {
        public WaitDialogControl()
        {
        }
    }
}
