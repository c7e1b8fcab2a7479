/*
 * Interface taking result table targets as object through AddTarget, plus an argument-free
 * UpdateResultTable; registered as ISingletonInScopeDependency.
 */
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.Presentation.Interface.TympScreening
{
    public interface ITympResultTableUpdaterBase : ISingletonInScopeDependency
    {
        void AddTarget(object tympResultTable);
        void UpdateResultTable();
    }
}
