/*
 * Code-behind for the tymp result values view; its constructor only loads the XAML-defined layout.
 */
using IxbeVel.Immittance.Interface;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.Immittance.UIElements.Tymp
{
    [ExcludeFromCodeCoverage]
    public partial class TympResultValues
    {
        public TympResultValues()
        {
            InitializeComponent();
        }
    }
}
