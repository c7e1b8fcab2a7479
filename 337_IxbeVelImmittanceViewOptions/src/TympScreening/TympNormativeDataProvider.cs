using System.Collections.Generic;
using System.IO;
using System.Linq;
using IxbeVel.Common.ApplicationConfiguration.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.ViewOptions.TympScreening
{
    /// <summary>
    /// The tymp norm areas a user can pick (the tymp graph report element's norm settings): the
    /// norm data files of the installation's normdata\Tympanometry folder, the folder the plug-in's
    /// norm options offer (455 NormAreas). An overlay without a title is named by its file, the
    /// name before the first dot.
    /// </summary>
    [RegisterType(typeof(ITympNormativeDataProvider))]
    public class TympNormativeDataProvider : ITympNormativeDataProvider
    {
        private static readonly string NormDataFolder = Path.Combine("normdata", "Tympanometry");

        private readonly IApplicationDataConfiguration _configuration;

        public TympNormativeDataProvider(IApplicationDataConfiguration configuration)
        {
            _configuration = configuration;
        }

        public IEnumerable<ITympNormDataOverlay> GetNormDataOptions()
        {
            var options = new List<ITympNormDataOverlay>();
            foreach (var file in _configuration.GetConfigurationOptions(NormDataFolder))
            {
                var overlay = _configuration.GetConfiguration<TympNormDataOverlay>(NormDataFolder, file);
                if (overlay != null)
                {
                    overlay.Title = overlay.Title ?? file.Split('.').First();
                    options.Add(overlay);
                }
            }

            return options;
        }
    }
}
