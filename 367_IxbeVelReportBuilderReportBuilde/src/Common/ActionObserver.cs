/*
 * Holds one mutable IsInStream flag, which callers read and set through IActionObserver.
 */
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilder.Common
{
    [RegisterType(typeof(IActionObserver))]
    public class ActionObserver : IActionObserver
    {
        public bool IsInStream { get; private set; }

        public void SetIsInStream(bool value)
        {
            this.IsInStream = value;
        }
    }
}
