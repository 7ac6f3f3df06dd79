// Stand-in for the MahApps.Metro library: only the tab item that the module's view derives from.
using System.Windows.Controls;

namespace MahApps.Metro.Controls
{
    public class MetroTabItem : TabItem
    {
    }
}
