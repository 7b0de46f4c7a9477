/*
 * Code-behind that builds the XAML-defined view when constructed.
 */
using System.Windows.Controls;

namespace Dorrira.Modules.Visions;

public partial class VisionView : UserControl
{
    public VisionView()
    {
        InitializeComponent();
    }
}
