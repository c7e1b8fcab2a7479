using System.Linq;
using Jaltatec.Bootstrapper.Mainview;

namespace Jaltatec.Bootstrapper
{
    /// <summary>
    /// Checks the bundle's install conditions (WixBalCondition in the application data) when it is
    /// made: Message is the message of the first condition that does not hold, null when all hold.
    /// </summary>
    public class SplashScreenWithConditionCheckVM : ViewModelBase
    {
        public SplashScreenWithConditionCheckVM(IApplicationDataProvider applicationDataProvider)
        {
            var failed = applicationDataProvider.ApplicationData
                .Descendants(ZalriVioBA.ManifestNamespace + "WixBalCondition")
                .FirstOrDefault(c => !applicationDataProvider.EvaluateCondition(c.Attribute("Condition")?.Value));
            Message = failed == null ? null : applicationDataProvider.FormatString(failed.Attribute("Message")?.Value);
        }

        public string Message { get; }
    }
}
