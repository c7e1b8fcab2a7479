/*
 * An abstract internal implementation of IRibbonMainWindowViewModel whose explicit members return
 * default values. WindowRibbon and Title return null, the four size properties return 0.0, and
 * CanWindowClose returns false.
 */
using Jalvetro.Framework.ClientShell.Interface.Ribbon;

namespace Jalvetro.Framework.ClientShell.Interface.Ribbon;

internal abstract class IRibbonMainWindowViewModelContract : IRibbonMainWindowViewModel
{
    IRibbon IRibbonMainWindowViewModel.WindowRibbon
    {
        get { return default(IRibbon); }
    }

    string IMainWindowViewModel.Title
    {
        get { return default(string); }
    }

    double IMainWindowViewModel.MinWidth
    {
        get { return default(double); }
    }

    double IMainWindowViewModel.MinHeight
    {
        get { return default(double); }
    }

    double IMainWindowViewModel.InitialWidth
    {
        get { return default(double); }
    }

    double IMainWindowViewModel.InitialHeight
    {
        get { return default(double); }
    }

    /// <summary>
    /// Returning false means a window asking this implementation is not allowed to close.
    /// </summary>
    bool IMainWindowViewModel.CanWindowClose()
    {
        return default(bool);
    }

    protected IRibbonMainWindowViewModelContract()
    {
    }
}
