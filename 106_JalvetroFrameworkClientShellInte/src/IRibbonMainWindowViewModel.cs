/*
 * A main window view model that also exposes the window's ribbon.
 */
using Jalvetro.Framework.ClientShell.Interface;

namespace Jalvetro.Framework.ClientShell.Interface.Ribbon;

public interface IRibbonMainWindowViewModel : IMainWindowViewModel
{
    IRibbon WindowRibbon { get; }
}
