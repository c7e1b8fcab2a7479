/*
 * Contract for supplying a group element's default settings; it extends
 * IGlobalSingletonDependency. The internal abstract class implements it only explicitly and
 * returns null.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.GroupElement
{       
    public interface IGroupElementDefaultSettingsProvider : IGlobalSingletonDependency
    {
        ReportElementSettingsVO GetDefaultSettings();
    }

    internal abstract class IGroupElementDefaultSettingsProviderContract : IGroupElementDefaultSettingsProvider
    {
        ReportElementSettingsVO IGroupElementDefaultSettingsProvider.GetDefaultSettings()
        {
            return null;
        }
    }
}
