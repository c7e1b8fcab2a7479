/*
 * Injected dependency whose LoadContent returns setting content as a string.
 */
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface
{
    public interface ISettingContentProvider : IDependency
    {
        string LoadContent();
    }
}
