/*
 * Code-behind for the manual tympanometry control panel view; its constructor only loads the XAML
 * markup.
 */
using System.Diagnostics.CodeAnalysis;


namespace IxbeVel.Immittance.Presentation.ManualTymp
{
    [ExcludeFromCodeCoverage]
    public partial class ManualTympControlPanel
    {
        #region Constructors

        public ManualTympControlPanel()
        {
            // Should not contain anything else but InitializeComponent( )
            InitializeComponent( );
        }

        #endregion
    }
}
