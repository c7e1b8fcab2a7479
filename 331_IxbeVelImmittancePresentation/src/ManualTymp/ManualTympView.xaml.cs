/*
 * Code-behind for the manual tympanometry view; it only loads its XAML markup.
 */
using System.Diagnostics.CodeAnalysis;


namespace IxbeVel.Immittance.Presentation.ManualTymp
{
    [ExcludeFromCodeCoverage]
    public partial class ManualTympView
    {
        public ManualTympView()
        {
            InitializeComponent( );
        }
    }
}
