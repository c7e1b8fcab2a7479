/*
 * Supplies the two commands that group and ungroup elements, ready for binding in the view.
 */
using System.Windows.Input;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    public interface IGroupingHandler : IDependency
    {
        ICommand GroupCommand { get; }
        ICommand UngroupCommand { get; }
    }
}
