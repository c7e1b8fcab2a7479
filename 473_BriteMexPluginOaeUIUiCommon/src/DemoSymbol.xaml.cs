#region Using

using System.Windows;
using System.Windows.Controls;
using BriteMex.MeasureControl;

#endregion

namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    /// <summary>
    /// Interaction logic for DemoSymbol.xaml
    /// </summary>
    public partial class DemoSymbol : MeasureControl.MeasureControl
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="DemoSymbol"/> class.
        /// Default constructor.
        /// </summary>
        public DemoSymbol()
        {
            // Loads the symbol's XAML; there is no other logic.
            this.InitializeComponent();
        }
        #endregion
    }
}
