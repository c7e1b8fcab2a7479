/*
 * Computes a predicted RECD curve for an ear. It converts the stored fitting details into Hl2Spl
 * types and passes them, with the birth date and the audiogram date, to the injected RECD
 * predictor. The fitting details and their validity check come from the FittingDetailsDataProvider
 * base. The FittingDetailsChanged override turns a change report for an ear into a
 * RecdPredictionChangedEvent on the GUI messenger.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.CommonPresentation.Interface.Events;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.RearModel.Interface;
using IxbeVel.Pmm.RearPresentation.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Hl2Spl.RecdPredicter.Interface;

namespace IxbeVel.Pmm.CommonPresentation
{
	[RegisterType(typeof (IRecdPredictionProvider))]
	public class RecdPredictionProvider : FittingDetailsDataProvider, IRecdPredictionProvider, IGlobalSingletonDependency
	{
		private readonly IRecdPrediction _recdPrediction;
		private readonly IGUIMessenger _messenger;

		public RecdPredictionProvider(IRecdPrediction recdPrediction, IGUIMessenger messenger, ICurrentRearController<RearLId> currentRearControllerLeft, ICurrentRearController<RearRId> currentRearControllerRight, IReferencedAudiogramSupplier audiogramSupplier) : base(messenger, currentRearControllerLeft, currentRearControllerRight, audiogramSupplier)
		{
			_recdPrediction = recdPrediction;
			_messenger = messenger;
		}

		protected override void FittingDetailsChanged(Ear ear)
		{
			_messenger.Send(new RecdPredictionChangedEvent(ear));
		}

		/// <summary>
		/// Returns null when no fitting details exist or they fail the base validity check, so
		/// callers must handle null. GetEarFittingDetails takes no ear, so here the ear only
		/// selects the audiogram date.
		/// </summary>
		public IEnumerable<CurvePoint> GetPredictedRecdForAssessment(Ear ear)
		{
			FittingRuleSetting fittingRuleSetting = GetEarFittingDetails();

			if (fittingRuleSetting == null)
			{
				return null;
			}

			if (!IsFittingDetailsValid(fittingRuleSetting))
			{
				return null;
			}

			// The predictor works on ICurve, and FromICurve from the base turns its result back
			// into CurvePoint values for the presentation side.
			var curve = _recdPrediction.GetPredictedRecdForAssessment(
				fittingRuleSetting.Transducer.ToTransducer(),
				fittingRuleSetting.Coupler.ToCoupler(), 
				fittingRuleSetting.Earpiece.ToEarpiece(),
				fittingRuleSetting.ReugOrientation.ToReugOrientation(),
			    fittingRuleSetting.BirthDate,
                GetDateOfAudiogram(ear));

		    return FromICurve(curve);
		}
	}
}
