using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using System.Windows.Media;

namespace IxbeVel.Pmm.ReurConfigurationModel.Interface {
	/// <summary>
	/// This interface represents the configuration.
	/// </summary>
	public interface IReurConfiguration : IConfiguration<ValdaVan.Modules.Common.ConfigurationRepository.Interface.ViewSettingsCategory> {
		/// <summary>
		/// The color of the curve.
		/// </summary>
		Color? CurveColor { get; }
	}
}
