/*
 * Toolbar view registered as IImmittanceToolBar that shares the menu's view model interface. The
 * constructor binds the view model, loads the XAML, hides the two manual-tymp buttons and tags the
 * binaural view button. The three public setters write straight to the view model, so the bound
 * controls react through data binding.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Presentation.Interface;

namespace IxbeVel.Immittance.Presentation
{
  using IxbeVel.Immittance.Interface;

  [ExcludeFromCodeCoverage]
  [RegisterType(typeof(IImmittanceToolBar))]
  public partial class ImmittanceToolBar : IImmittanceToolBar
  {
    #region Constructors & Destructors

    public ImmittanceToolBar(IImmittanceMenuAndToolBarVm immittanceMenuAndToolBarVm)
    {
      DataContext = immittanceMenuAndToolBarVm;

      InitializeComponent();
      
      // The named buttons are assigned by InitializeComponent, so hiding them must come after that
      // call.
      ManualTympBinauralViewButton.Visibility = Visibility.Collapsed;
      ManualtTympShowImmButton.Visibility = Visibility.Collapsed;

      var tuple = new Tuple<string, bool>("AllowChecked", false);
      BinauralViewButton.Tag = tuple;
    }

    #endregion

    #region Properties

    #region IImmittanceToolBar Members

    public void SetUseTymp(bool useTymp)
    {
      // If DataContext has been replaced with an object that is not this view model type, the cast
      // yields null and the call silently does nothing.
      var vm = DataContext as IImmittanceMenuAndToolBarVm;

      if (vm != null)
      {
        vm.UseTymp = useTymp;
      }
    }

    public void ShowTympAutoScale(bool visible)
    {
      var vm = DataContext as IImmittanceMenuAndToolBarVm;

      if (vm != null)
      {
        vm.ShowTympAutoScale = visible;
      }
    }

    public void ShowTympBinauralView(bool visible)
    {
      var vm = DataContext as IImmittanceMenuAndToolBarVm;

      if (vm != null)
      {
        vm.ShowTympBinauralView = visible;
      }
    }
    #endregion
    #endregion
  }
}
