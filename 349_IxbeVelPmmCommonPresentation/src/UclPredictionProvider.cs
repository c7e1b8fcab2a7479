/*
 * Predicts UCL curves for an ear by handing the given threshold and measured UCL curves, together
 * with the stored fitting details, to the injected IUclPrediction. Fitting details come from the
 * FittingDetailsDataProvider base. The FittingDetailsChanged override announces changes as a
 * UclPredictionChangedEvent for the ear. SimpleUclPredictionProvider registers itself as
 * IUclPrediction, and its implementation applies the threshold rule without using the fitting
 * details.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.CommonPresentation.Interface.Events;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.RearModel.Interface;
using IxbeVel.Pmm.RearPresentation.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Hl2Spl.UclPredicter.Interface;

namespace IxbeVel.Pmm.CommonPresentation
{
	[RegisterType(typeof (IUclPredictionProvider))]
	public class UclPredictionProvider : FittingDetailsDataProvider, IUclPredictionProvider, IGlobalSingletonDependency
	{
		private readonly IGUIMessenger _messenger;
		private readonly IUclPrediction _uclPrediction;

		public UclPredictionProvider(IUclPrediction uclPrediction, IGUIMessenger messenger, ICurrentRearController<RearLId> currentRearControllerLeft, ICurrentRearController<RearRId> currentRearControllerRight,IReferencedAudiogramSupplier audiogramSupplier) : base(messenger,currentRearControllerLeft,currentRearControllerRight,audiogramSupplier)
		{
			_messenger = messenger;
			_uclPrediction = uclPrediction;
		}

		protected override void FittingDetailsChanged(Ear ear)
		{
			_messenger.Send(new UclPredictionChangedEvent(ear));
		}

		/// <summary>
		/// Null comes back without a threshold curve, without fitting details, or when they fail
		/// validation. A measured UCL curve does not short-circuit here; it is passed on to the
		/// predictor.
		/// </summary>
		public IEnumerable<CurvePoint> GetPredictedUcl(IEnumerable<CurvePoint> htlCurve, IEnumerable<CurvePoint> uclCurve, Ear ear, FittingMode fittingMode)
		{
			if (htlCurve == null)
			{
				return null;
			}

			FittingRuleSetting fittingRuleSetting = GetEarFittingDetails();

			if (fittingRuleSetting == null)
			{
				return null;
			}

			if (!IsFittingDetailsValid(fittingRuleSetting))
			{
				return null;
			}

			// Point sequences are wrapped with ToICurve, and the predictor's result is turned back
			// into points by FromICurve. A null measured curve stays null. fittingMode goes
			// through ToFittingMode, so RealEar arrives as Direct.
			var curve = _uclPrediction.GetPredictedUcl(
				ToICurve(htlCurve), 
				uclCurve != null ? ToICurve(uclCurve) : null, 
				fittingRuleSetting.Transducer.ToTransducer(), 
				fittingRuleSetting.Coupler.ToCoupler(), 
				fittingRuleSetting.Earpiece.ToEarpiece(),
				fittingRuleSetting.ReugOrientation.ToReugOrientation(), 
				GetAppliedReug(ear), 
				fittingMode.ToFittingMode(),
                fittingRuleSetting.BirthDate,
                GetDateOfAudiogram(ear));

		    return FromICurve(curve);
		}
	}
}
