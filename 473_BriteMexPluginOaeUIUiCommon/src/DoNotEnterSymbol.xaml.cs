/*
 * A MeasureControl whose content is defined entirely in its XAML; the constructor only loads it.
 */
using System.Windows;
using System.Windows.Controls;
using BriteMex.MeasureControl;

namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    public partial class DoNotEnterSymbol : MeasureControl.MeasureControl
    {
        #region Constructors
        public DoNotEnterSymbol()
        {
            InitializeComponent();
        }

        #endregion
    }
}
