/*
 * Code-behind for the MultiPropertyList user control; its constructor only loads the XAML-defined
 * content through InitializeComponent.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;


namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
    /// <summary>
    /// Interaction logic for MultiPropertyList.xaml
    /// </summary>
    public partial class MultiPropertyList : UserControl
    {
        #region Construct and initialize

        public MultiPropertyList()
        {
            this.InitializeComponent();
        }


        #endregion
    }
}
