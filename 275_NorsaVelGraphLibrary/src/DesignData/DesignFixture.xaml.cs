/*
 * Code-behind for a WPF user control; its constructor only loads the XAML.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace NorsaVel.GraphLibrary.DesignData
{
    public partial class DesignFixture : UserControl
    {
        public DesignFixture()
        {
            InitializeComponent();
        }
    }
}
