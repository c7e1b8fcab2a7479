/*
 * Interface whose single method returns a WPF ToolBar from System.Windows.Controls, registered
 * through IDependency.
 */
using System.Windows.Controls;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.Presentation.Interface
{
    public interface IManualTympToolBar : IDependency
    {
        ToolBar GetToolbar();
    }
}
