/*
 * Converts audiogram curves between HL and SPL for one ear. It gathers that ear's fitting details
 * through the inherited FittingDetailsDataProvider members and hands them, with the curve, to the
 * injected ISplConversion. Both directions run the same guard sequence and return null instead of
 * converting when the curve or the fitting details are unusable. When the base class reports a
 * change in fitting details, an HlSplConversionChangedEvent is published through the messenger so
 * listeners can recompute converted curves for that ear.
 */
using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.RearModel.Interface;
using IxbeVel.Pmm.RearPresentation.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Hl2Spl.HlSplConverter.Interface;
using ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using IxbeVel.Pmm.CommonPresentation.Interface.Events;

namespace IxbeVel.Pmm.CommonPresentation
{
	/// <summary>
	/// Registered in DI under IHlSplConversionProvider and carries the IGlobalSingletonDependency
	/// marker.
	/// </summary>
	[RegisterType( typeof(IHlSplConversionProvider))]
	public class HlSplConversionProvider : FittingDetailsDataProvider, IHlSplConversionProvider, IGlobalSingletonDependency
	{
		/// <summary>
		/// Performs the actual HL/SPL calculation; this class only prepares its inputs and maps the
		/// result.
		/// </summary>
		private readonly ISplConversion _splConversion;
        /// <summary>
        /// Kept here as well as passed to the base constructor, because FittingDetailsChanged needs
        /// it to publish events.
        /// </summary>
        private readonly IGUIMessenger _messenger;

        public HlSplConversionProvider(
            ISplConversion splConversion,
            IGUIMessenger messenger,
            ICurrentRearController<RearLId> currentRearControllerLeft, 
            ICurrentRearController<RearRId> currentRearControllerRight,
            IReferencedAudiogramSupplier audiogramSupplier)
            : base(messenger, 
                currentRearControllerLeft, 
                currentRearControllerRight,
                audiogramSupplier)
        {
            _messenger = messenger;
            _splConversion = splConversion;
        }

        /// <summary>
        /// Override hook called from the base class; it only forwards the affected ear as an event
        /// and converts nothing itself.
        /// </summary>
        protected override void FittingDetailsChanged(IxbeVel.Pmm.Interface.Ear ear)
        {
            _messenger.Send(new HlSplConversionChangedEvent(ear));
        }

        public System.Collections.Generic.IEnumerable<CurvePoint> Spl2Hl(System.Collections.Generic.IEnumerable<CurvePoint> curveToConvert, IxbeVel.Pmm.Interface.Ear ear, IxbeVel.Pmm.Interface.FittingMode fittingMode)
        {
            if (curveToConvert == null) return null;

            // The fitting details are fetched without the ear, while GetAppliedReug and
            // GetDateOfAudiogram below take the ear.
            var fittingDetails = GetEarFittingDetails();
            if (fittingDetails == null) return null;
            // DateTime.MinValue is treated as an unset birth date; since the birth date is passed
            // to the converter, conversion is skipped rather than run with it.
            if (fittingDetails.BirthDate == DateTime.MinValue) return null;
            if (!IsFittingDetailsValid(fittingDetails)) return null;

            // Each fitting-detail value is mapped through HlSplTypeConverters into the converter's
            // own types, and the argument order must match ISplConversion.Spl2Hl.
            ICurve hlCurveIntern = _splConversion.Spl2Hl(
                ToICurve(curveToConvert),
                HlSplTypeConverters.ToTransducer(fittingDetails.Transducer),
                HlSplTypeConverters.ToCoupler(fittingDetails.Coupler),
                HlSplTypeConverters.ToEarpiece(fittingDetails.Earpiece),
                HlSplTypeConverters.ToReugOrientation(fittingDetails.ReugOrientation),
                GetAppliedReug(ear),
                HlSplTypeConverters.ToFittingMode(fittingMode),
                fittingDetails.BirthDate,
                GetDateOfAudiogram(ear));

            // Maps the converter's ICurve back to CurvePoint values for the caller.
            return FromICurve(hlCurveIntern);
        }

        public System.Collections.Generic.IEnumerable<CurvePoint> Hl2Spl(System.Collections.Generic.IEnumerable<CurvePoint> curveToConvert, IxbeVel.Pmm.Interface.Ear ear, IxbeVel.Pmm.Interface.FittingMode fittingMode, IntermediatePoints createIntermediatePoints)
        {
            if (curveToConvert == null) return null;

            var fittingDetails = GetEarFittingDetails();
            if (fittingDetails == null) return null;
            if (fittingDetails.BirthDate == DateTime.MinValue) return null;
            if (!IsFittingDetailsValid(fittingDetails)) return null;

            // Same inputs as Spl2Hl plus createIntermediatePoints, which is passed through
            // unchanged so the converter decides which extra frequencies to add.
            ICurve splCurveIntern = _splConversion.Hl2Spl(
                ToICurve(curveToConvert),
                HlSplTypeConverters.ToTransducer(fittingDetails.Transducer),
                HlSplTypeConverters.ToCoupler(fittingDetails.Coupler),
                HlSplTypeConverters.ToEarpiece(fittingDetails.Earpiece),
                HlSplTypeConverters.ToReugOrientation(fittingDetails.ReugOrientation),
                GetAppliedReug(ear),
                HlSplTypeConverters.ToFittingMode(fittingMode),
                fittingDetails.BirthDate,
                GetDateOfAudiogram(ear),
                createIntermediatePoints);

            return FromICurve(splCurveIntern);
        }
    }
}
