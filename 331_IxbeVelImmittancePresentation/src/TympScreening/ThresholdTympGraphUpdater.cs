/*
 * Registers the threshold tymp graph updater and gives TympGraphUpdaterBase a
 * ThresholdTympViewOptionsHelper in place of the user's screening settings. The constructor looks
 * those settings up by id in the repository, casts them, and wraps them. The wrapper forwards only
 * the measurement selection state to them and returns constants for everything else. Those
 * constants are baselined compensation, an unbaselined reference, the same vertical scale in both
 * modes, a single peaked curve and empty norm overlays.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using IxbeVel.Immittance.Presentation.Interface.TympScreening;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using IxbeVel.Immittance.UIElements.Tymp;
using IxbeVel.Immittance.ViewOptions.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;
using System.Windows;

namespace IxbeVel.Immittance.Presentation.TympScreening
{
	[RegisterType(typeof(IThresholdTympGraphUpdater))]
	public sealed class ThresholdTympGraphUpdater : TympGraphUpdaterBase, IThresholdTympGraphUpdater
	{
		/// <summary>
		/// The repository lookup and cast run before the base constructor, and a settings object of
		/// the wrong type throws InvalidCastException.
		/// </summary>
		public ThresholdTympGraphUpdater(ISettingsRepository settingsRepo, ITympController tympController, IGUIMessenger messenger, ILogger logger)
			: base(settingsRepo, new ThresholdTympViewOptionsHelper(
				(ITympScreeningViewOptions)settingsRepo.GetSettings(TympScreeningViewOptionsModelId.UniqueId)),
				tympController, messenger, logger)
		{
		}
	}

	internal class ThresholdTympViewOptionsHelper : ITympScreeningViewOptions
	{
		private ITympScreeningViewOptions _primaryViewOptions;

		public ThresholdTympViewOptionsHelper(ITympScreeningViewOptions primaryViewOptions)
		{
			_primaryViewOptions = primaryViewOptions;
		}

		#region ITympScreeningViewOptions Members

		bool[] ITympScreeningViewOptions.AlwaysShowScreeningFrequencies
		{
			get { return new bool[0]; }
		}

		BaselineCompensation? ITympScreeningViewOptions.BaselineCompensation
		{
			get { return BaselineCompensation.Baselined; }
		}

		BaselineReference ITympScreeningViewOptions.BaselineReference
		{
			// The compensation and the reference are fixed independently of each other. Neither
			// reflects the user's settings.
			get { return BaselineReference.NotBaselined; }
		}

		TympMeasurementSelectionState ITympScreeningViewOptions.MyTympSelectionState
		{
			// The one member that reads the wrapped settings, and it does so on each access rather
			// than caching the value.
			get { return _primaryViewOptions.MyTympSelectionState; }
		}

		TympNormDataOverlay[] ITympScreeningViewOptions.NormAreas
		{
			get
			{
				// Four references to one overlay built with null values, allocated afresh on each
				// property read.
				var emptyOverlay = new TympNormDataOverlay(null, null, null);
				return new[] { emptyOverlay, emptyOverlay, emptyOverlay, emptyOverlay };
			}
		}

		bool? ITympScreeningViewOptions.ShowNormArea
		{
			get { return false; }
		}

		TympCurvePresentation ITympScreeningViewOptions.TympCurvePresentation
		{
			get { return TympCurvePresentation.SingleCurvePeak; }
		}

		bool? ITympScreeningViewOptions.UseAutoScale
		{
			get { return true; }
		}

		bool ITympScreeningViewOptions.UseBinauralView
		{
			get { return false; }
		}

		bool ITympScreeningViewOptions.UseDefaultPressureScale
		{
			get { return true; }
		}

		bool ITympScreeningViewOptions.UseTympanicWidth
		{
			get { return true; }
		}

		VerticalTympScale? ITympScreeningViewOptions.VerticalTympScaleBaselined
		{
			get { return VerticalTympScale.Dpapa; }
		}

		VerticalTympScale? ITympScreeningViewOptions.VerticalTympScaleNotBaselined
		{
			get { return VerticalTympScale.Dpapa; }
		}

		ITympScreeningViewOptions ITympScreeningViewOptions.TypedClone()
		{
			// The new helper shares the original's primary settings reference, with no copy made.
			return new ThresholdTympViewOptionsHelper(_primaryViewOptions);
		}

		#endregion
	}
}
