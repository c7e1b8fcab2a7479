/*
 * Holds the current tymp view options, updated by update events. Each getter on the event returns
 * null for an option the update does not name, and the current value is then kept. The four norm
 * area overlays are handled differently: they are chosen by the event's UpdatedIds, so a named
 * overlay is stored even when its value is null. TypedClone hands out a shallow copy for callers
 * that need a snapshot.
 */
using System;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using IxbeVel.Immittance.ViewOptions.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.ViewOptions.TympScreening
{
    /// <summary>
    /// Read model of the tymp view options (screens and report graph); the nullable options stay
    /// unset until an update names them, each other option keeps its value until then.
    /// </summary>
    public sealed class TympScreeningViewOptionsQueryModel : IQueryModel<TympScreeningViewOptionsUpdatedEvent>, IQueryModel<IEvent<SettingsModelId>>, ITympScreeningViewOptions, IExpectsSettingsProvider
    {
        /// <summary>
        /// The nullable options start as null and, since a null from the event means "not named",
        /// an update can never set them back to null.
        /// </summary>
        public bool? ShowNormArea { get; private set; }
        public BaselineCompensation? BaselineCompensation { get; private set; }
        /// <summary>
        /// Non-nullable enum options start at their enum's default value until an update names
        /// them.
        /// </summary>
        public BaselineReference BaselineReference { get; private set; }
        public TympCurvePresentation TympCurvePresentation { get; private set; }
        public VerticalTympScale? VerticalTympScaleBaselined { get; private set; }
        public VerticalTympScale? VerticalTympScaleNotBaselined { get; private set; }
        public bool? UseAutoScale { get; private set; }
        public bool UseDefaultPressureScale { get; private set; }
        public bool UseTympanicWidth { get; private set; }
        /// <summary>The overlays of 226, 678, 800 and 1000 Hz; null until one is set.</summary>
        public TympNormDataOverlay[] NormAreas { get; private set; }
        /// <summary>One flag per screening signal, in MeasEnumUtil's order.</summary>
        public bool[] AlwaysShowScreeningFrequencies { get; private set; } = new bool[5];
        /// <summary>
        /// Starts false until an update names it.
        /// </summary>
        public bool UseBinauralView { get; private set; }
        /// <summary>
        /// Holds the selection state last carried by an update, or the type's default before then.
        /// </summary>
        public TympMeasurementSelectionState MyTympSelectionState { get; private set; }
        public bool InitializedFromProvider { get; private set; }

        public void Process(TympScreeningViewOptionsUpdatedEvent ev)
        {
            ShowNormArea = ev.GetShowNormArea() ?? ShowNormArea;
            BaselineCompensation = ev.GetBaselineCompensation() ?? BaselineCompensation;
            BaselineReference = ev.GetBaselineReference() ?? BaselineReference;
            TympCurvePresentation = ev.GetTympCurvePresentation() ?? TympCurvePresentation;
            VerticalTympScaleBaselined = ev.GetVerticalTympScaleBaselined() ?? VerticalTympScaleBaselined;
            VerticalTympScaleNotBaselined = ev.GetVerticalTympScaleNotBaselined() ?? VerticalTympScaleNotBaselined;
            UseAutoScale = ev.GetUseAutoScale() ?? UseAutoScale;
            UseDefaultPressureScale = ev.GetUseDefaultPressureScale() ?? UseDefaultPressureScale;
            UseTympanicWidth = ev.GetUseTympanicWidth() ?? UseTympanicWidth;
            UseBinauralView = ev.GetUseBinauralView() ?? UseBinauralView;
            // The array the event returns becomes this model's array as the same reference. A null
            // return keeps the five-element default.
            AlwaysShowScreeningFrequencies = ev.GetAlwaysShowFreqencies() ?? AlwaysShowScreeningFrequencies;
            MyTympSelectionState = ev.GetTympMeasurementSelectionState() ?? MyTympSelectionState;
            // These are the ids this update names. They decide which overlays are stored,
            // independent of the overlay values.
            var ids = ev.UpdatedIds;
            // The order here fixes the NormAreas index: 0 = 226, 1 = 678, 2 = 800, 3 = 1000 Hz,
            // and must match the overlays array below.
            var norm = new[] { TympScreeningViewOptionId.NormArea226, TympScreeningViewOptionId.NormArea678, TympScreeningViewOptionId.NormArea800, TympScreeningViewOptionId.NormArea1000 };
            var overlays = new[] { ev.GetNormArea226(), ev.GetNormArea678(), ev.GetNormArea800(), ev.GetNormArea1000() };
            for (var i = 0; i < norm.Length; i++)
            {
                if (ids.Contains(norm[i]))
                {
                    // The array is created only when the first overlay is named. For example, an
                    // update naming only NormArea800 gives [null, null, overlay, null].
                    NormAreas = NormAreas ?? new TympNormDataOverlay[norm.Length];
                    // The overlay is written into the existing array in place, so any earlier
                    // TypedClone that shares this array sees the change.
                    NormAreas[i] = overlays[i];
                }
            }

            InitializedFromProvider = true;
        }

        /// <summary>
        /// Other settings events for this model change nothing here.
        /// </summary>
        public void Process(IEvent<SettingsModelId> ev)
        {
        }

        public void Reset()
        {
            throw new NotImplementedException("TympScreeningViewOptionsQueryModel.Reset()");
        }

        public ITympScreeningViewOptions TypedClone()
        {
            // MemberwiseClone copies fields shallowly, so the clone shares the NormAreas and
            // AlwaysShowScreeningFrequencies arrays with this instance.
            return (ITympScreeningViewOptions)MemberwiseClone();
        }
    }
}
