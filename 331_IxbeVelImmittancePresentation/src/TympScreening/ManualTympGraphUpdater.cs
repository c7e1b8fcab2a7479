/*
 * Builds the manual tymp graph updater, whose view options mix fixed values with two values taken
 * live from the manual tymp settings, and redraws when those two settings change. The constructor
 * fetches both the screening and the manual settings from the repository and wraps them in
 * ManualTympViewOptionsHelper for the base class. Selection state comes from the screening
 * settings, while curve presentation and binaural view come from the manual settings. Unlike the
 * other updaters, this one turns the default pressure scale off. PressureScaleCalculator decides
 * from the visible curves' pressure range whether a default pressure scale fits. GetMinPressure
 * must run before GetMaxPressure because it fills the curve list that the second method reads.
 */
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using IxbeVel.Immittance.Presentation.Interface.TympScreening;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using IxbeVel.Immittance.UIElements.Tymp;
using System.Windows;
using IxbeVel.Immittance.ViewOptions.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.ManualTymp;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;

namespace IxbeVel.Immittance.Presentation.TympScreening
{
	[RegisterType(typeof(IManualTympGraphUpdater))]
	public sealed class ManualTympGraphUpdater : TympGraphUpdaterBase, IManualTympGraphUpdater
	{
		/// <summary>
		/// Both casts throw InvalidCastException if the stored settings do not implement the
		/// expected interface.
		/// </summary>
		public ManualTympGraphUpdater(ISettingsRepository settingsRepo, ITympController tympController, IGUIMessenger messenger, ILogger logger)
			: base(settingsRepo, new ManualTympViewOptionsHelper(
				(ITympScreeningViewOptions)settingsRepo.GetSettings(TympScreeningViewOptionsModelId.UniqueId),
				(IManualTympViewOptions)settingsRepo.GetSettings(ManualTympViewOptionsModelId.UniqueId)),
				tympController, messenger, logger)
		{
		}

		/// <summary>
		/// The event subscription is added before the base subscriptions are set up, and
		/// HandleEvent is registered against this instance.
		/// </summary>
		protected override void SetupMessenger(IGUIMessenger messenger)
		{
			messenger.Register<ManualTympViewOptionsUpdatedEvent>(this, HandleEvent);
			base.SetupMessenger(messenger);
		}

		/// <summary>
		/// Only the curve-presentation and binaural ids trigger a redraw, and all other ids are
		/// ignored. UpdateCurves runs once per matching id, so an event listing both ids redraws
		/// twice.
		/// </summary>
		private void HandleEvent(ManualTympViewOptionsUpdatedEvent ev)
		{
			foreach (var id in ev.UpdatedIds)
			{
				switch (id)
				{
					case ManualTympViewOptionId.TympCurvePresentation:
					case ManualTympViewOptionId.UseBinaural:
						UpdateCurves();
						break;
				}
			}
		}
	}

	internal class ManualTympViewOptionsHelper : ITympScreeningViewOptions
	{
		private IManualTympViewOptions _manualTympViewOptions;
		private ITympScreeningViewOptions _primaryViewOptions;

		public ManualTympViewOptionsHelper(ITympScreeningViewOptions primaryViewOptions, IManualTympViewOptions manualTympViewOptions)
		{
			_primaryViewOptions = primaryViewOptions;
			_manualTympViewOptions = manualTympViewOptions;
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
			get { return BaselineReference.NotBaselined; }
		}

		TympMeasurementSelectionState ITympScreeningViewOptions.MyTympSelectionState
		{
			get { return _primaryViewOptions.MyTympSelectionState; }
		}

		TympNormDataOverlay[] ITympScreeningViewOptions.NormAreas
		{
			get
			{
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
			// This is read from the manual settings on every access, so a redraw after the update
			// event sees the current value.
			get { return _manualTympViewOptions.TympCurvePresentation; }
		}

		bool? ITympScreeningViewOptions.UseAutoScale
		{
			get { return true; }
		}

		bool ITympScreeningViewOptions.UseBinauralView
		{
			get { return _manualTympViewOptions.UseBinauralView; }
		}

		bool ITympScreeningViewOptions.UseDefaultPressureScale
		{
			// With this false, GetPressureScale returns false at once and never inspects the
			// curves.
			get { return false; }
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
			return new ManualTympViewOptionsHelper(_primaryViewOptions, _manualTympViewOptions);
		}

		#endregion
	}

	internal sealed class PressureScaleCalculator
	{
		private readonly TympGraphVm _viewModel;
		private readonly ITympScreeningViewOptions _tympScreeningVo;
		private List<TympCurveShape> _visibleCurves;

		internal PressureScaleCalculator(TympGraphVm viewModel, ITympScreeningViewOptions tympScreeningVo)
		{
			_viewModel = viewModel;
			_tympScreeningVo = tympScreeningVo;
		}

		/// <summary>
		/// The checks short-circuit, and the bounds are inclusive. For example, visible curves
		/// spanning -400 to 200 give true, a minimum of -500 gives false without computing the
		/// maximum, and a maximum of 300 gives false. With no visible curves, both bounds are 0 and
		/// the result is true.
		/// </summary>
		internal bool GetPressureScale()
		{
			bool usePressureScale = _tympScreeningVo.UseDefaultPressureScale;

			if (usePressureScale) 
				usePressureScale = !(GetMinPressure(_viewModel) < -450d);
			if (usePressureScale) 
				usePressureScale = GetMaxPressure(_viewModel) <= 250d;

			return usePressureScale;
		}

		private double GetMinPressure(TympGraphVm vm)
		{
			// This caches the visible curves for GetMaxPressure, so both bounds come from the same
			// snapshot of shapes.
			var visibleCurves = vm.GetShapes<TympCurveShape>().Where(curve => curve.IsVisibleShape).ToList();
			_visibleCurves = visibleCurves;
			if (!visibleCurves.Any()) return 0;
			return visibleCurves.Min(curve => curve.GetMinX());
		}

		private double GetMaxPressure(TympGraphVm vm)
		{
			// This relies on the list cached by GetMinPressure earlier in the same
			// GetPressureScale call.
			if (!_visibleCurves.Any()) return 0;
			return _visibleCurves.Max(curve => curve.GetMaxX());
		}
	}
}
