/*
 * Both the group and the ungroup command are exposed as null through explicit IGroupingHandler
 * implementations. No state is kept and no command object is created.
 */
using System.Windows.Input;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    /// <summary>
    /// Contract ensuring all properties contain no side-effects
    /// </summary>
    internal abstract class IGroupingHandlerContract : IGroupingHandler
    {
        #region IGroupingHandler members

        ICommand IGroupingHandler.GroupCommand { get { return null; } }

        ICommand IGroupingHandler.UngroupCommand { get { return null; } }

        #endregion
    }
}
