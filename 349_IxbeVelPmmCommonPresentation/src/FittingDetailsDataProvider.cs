/*
 * Abstract base for views that show fitting details from the current left and right Rear test
 * data. The constructor registers messenger handlers so that both a current-Rear change and a
 * model-content change for either ear call the subclass hook FittingDetailsChanged with that ear.
 * The protected helpers read the two controllers live. They pick the fitting rule setting of the
 * newest measurement across both ears and check that its settings are defined. They also fetch
 * each ear's applied curve and referenced audiogram date, and convert between curve-point lists
 * and ICurve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorsaVel.DataModel.Interface;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.Interface.Hl2Spl;
using IxbeVel.Pmm.RearModel.Interface;
using IxbeVel.Pmm.RearPresentation.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface;
using CurvePoint = IxbeVel.Pmm.CommonPresentation.Interface.CurvePoint;
using Transducer = IxbeVel.Pmm.RearModel.Interface.Transducer;
using Coupler = IxbeVel.Pmm.RearModel.Interface.Coupler;
using Earpiece = IxbeVel.Pmm.RearModel.Interface.Earpiece;
using ReugOrientation = IxbeVel.Pmm.RearModel.Interface.ReugOrientation;

namespace IxbeVel.Pmm.CommonPresentation
{
    public abstract class FittingDetailsDataProvider
    {
        private readonly ICurrentRearController<RearLId> _currentRearControllerLeft;
        private readonly ICurrentRearController<RearRId> _currentRearControllerRight;
        private readonly IReferencedAudiogramSupplier _audiogramSupplier;


        /// <summary>
        /// Read from the controller on every access, so it reflects the current test and may be
        /// null.
        /// </summary>
        protected RearTest RearTestLeft => _currentRearControllerLeft.CurrentRearData;
        protected RearTest RearTestRight => _currentRearControllerRight.CurrentRearData;


        /// <summary>
        /// The handlers are registered with this instance as recipient, so messages reach the
        /// object as soon as construction ends.
        /// </summary>
        protected FittingDetailsDataProvider(IGUIMessenger messenger,
            ICurrentRearController<RearLId> currentRearControllerLeft,
            ICurrentRearController<RearRId> currentRearControllerRight,
            IReferencedAudiogramSupplier audiogramSupplier)
        {
            _currentRearControllerLeft = currentRearControllerLeft;
            _currentRearControllerRight = currentRearControllerRight;
            _audiogramSupplier = audiogramSupplier;

            // subscribe to events
            messenger.Register<CurrentRearChangedEvent<RearLId>>(this, CurrentLeftRearChanged);
            messenger.Register<CurrentRearChangedEvent<RearRId>>(this, CurrentRightRearChanged);

            // Both event kinds route to the same per-ear handler, so a subclass gets one
            // FittingDetailsChanged call per event received, even when one change raises both.
            messenger.Register<ModelContentChangedEvent<RearLId>>(this, CurrentLeftRearChanged);
            messenger.Register<ModelContentChangedEvent<RearRId>>(this, CurrentRightRearChanged);
        }

        private void CurrentLeftRearChanged(ModelContentChangedEvent<RearLId> obj)
        {
            FittingDetailsChanged(Ear.Left);
        }

        private void CurrentLeftRearChanged(CurrentRearChangedEvent<RearLId> ev)
        {
            FittingDetailsChanged(Ear.Left);
        }
        private void CurrentRightRearChanged(ModelContentChangedEvent<RearRId> obj)
        {
            FittingDetailsChanged(Ear.Right);
        }
        private void CurrentRightRearChanged(CurrentRearChangedEvent<RearRId> ev)
        {
            FittingDetailsChanged(Ear.Right);
        }

        /// <summary>
        /// Subclass hook invoked from the messenger handlers with the ear whose data changed.
        /// </summary>
        protected abstract void FittingDetailsChanged(Ear ear);
        protected FittingRuleSetting GetEarFittingDetails()
        {
            // Takes the newest measurement of each ear by TimeOfMeasurement. It is null when the
            // test, its measurement list, or the list's contents are missing.
            var firstLeft = RearTestLeft?.Measurements?.OrderByDescending(x => x.TimeOfMeasurement).FirstOrDefault();
            var firstRight = RearTestRight?.Measurements?.OrderByDescending(x => x.TimeOfMeasurement).FirstOrDefault();

            if (firstLeft == null && firstRight == null)
                return null;
            if (firstLeft == null)
                return firstRight.FittingRuleSetting;
            if (firstRight == null)
                return firstLeft.FittingRuleSetting;

            // When both ears have measurements, the later one supplies the setting. On equal times
            // the right ear wins.
            return firstLeft.TimeOfMeasurement > firstRight.TimeOfMeasurement ? firstLeft.FittingRuleSetting : firstRight.FittingRuleSetting;
        }
        protected bool IsFittingDetailsValid(FittingRuleSetting fittingRuleSetting)
        {
            if (fittingRuleSetting == null)
            {
                return false;
            }
            // Valid only if transducer, coupler, earpiece and orientation are all set to something
            // other than Undefined.
            return
                fittingRuleSetting.Transducer != Transducer.Undefined
                && fittingRuleSetting.Coupler != Coupler.Undefined
                && fittingRuleSetting.Earpiece != Earpiece.Undefined
                && fittingRuleSetting.ReugOrientation != ReugOrientation.Undefined;
        }
        /// <summary>
        /// Null when the requested ear has no current test. Otherwise ToICurve gives an empty curve
        /// if the applied curve is null.
        /// </summary>
        protected ICurve GetAppliedReug(Ear ear)
        {
            if (ear == Ear.Left && RearTestLeft != null)
            {
                return ToICurve(RearTestLeft?.AppliedReugCurve);
            }
            if (ear == Ear.Right && RearTestRight != null)
            {
                return ToICurve(RearTestRight?.AppliedReugCurve);
            }
            return null;
        }

        /// <summary>
        /// The referenced audiogram id is itself a date here. The result is null when the requested
        /// ear has no current test.
        /// </summary>
        protected DateTime? GetDateOfAudiogram(Ear ear)
        {
            DateTime? date = null;
            if (ear == Ear.Left && RearTestLeft != null)
            {
                date = RearTestLeft.ReferencedAudiogramDataId;
            }
            else if (ear == Ear.Right && RearTestRight != null)
            {
                date = RearTestRight.ReferencedAudiogramDataId;
            }
            return date;
        }

        /// <summary>
        /// A null input gives an empty HlCurve, never null, so callers can draw it without a check.
        /// </summary>
        protected ICurve ToICurve(IEnumerable<CurvePoint> meansurement)
        {
            var pots = new List<ScalePoint>();
            if (meansurement == null)
                return new HlCurve(pots);
            foreach (var point in meansurement)
            {
                pots.Add(new ScalePoint(point.Frequency, point.Level));
            }
            return new HlCurve(pots);
        }

        /// <summary>
        /// Uses each point's Output as the level, so the curve shows output values.
        /// </summary>
        protected ICurve ToICurve(IEnumerable<MeasurementPoint> meansurement)
        {
            var pots = new List<ScalePoint>();
            if (meansurement == null)
                return new HlCurve(pots);
            foreach (var point in meansurement)
            {
                pots.Add(new ScalePoint(point.Frequency, point.Output));
            }
            return new HlCurve(pots);
        }

        /// <summary>
        /// Unlike ToICurve, a null curve gives null here rather than an empty list.
        /// </summary>
        protected IEnumerable<CurvePoint> FromICurve(ICurve curve)
        {
            if (curve == null)
                return null;

            var pots = new List<CurvePoint>();
            foreach (var point in curve)
            {
                pots.Add(new CurvePoint(point.Frequency, point.Level));
            }
            return pots;
        }



    }
}
