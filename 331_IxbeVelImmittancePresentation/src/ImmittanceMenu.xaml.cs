/*
 * Menu view registered as IImmittanceMenu, whose constructor sets the injected menu-and-toolbar
 * view model as DataContext before loading its XAML.
 */
using System.Diagnostics.CodeAnalysis;

using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Presentation.Interface;

namespace IxbeVel.Immittance.Presentation
{
  [ExcludeFromCodeCoverage]
  [RegisterType(typeof(IImmittanceMenu))]
  public partial class ImmittanceMenu : IImmittanceMenu
  {
    #region Constructors & Destructors

    public ImmittanceMenu(IImmittanceMenuAndToolBarVm viewModel)
    {
      DataContext = viewModel;
      InitializeComponent();
    }

    #endregion
  }
}
