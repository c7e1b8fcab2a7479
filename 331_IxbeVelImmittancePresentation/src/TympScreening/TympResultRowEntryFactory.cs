/*
 * Builds the row view models for the tymp result table and the tymp compare view from ITympTest
 * data. Derived values are formatted into display strings, and "-" is used while a test is running
 * or when a value is missing or undefined. Every result row is wired to an event handler that
 * forwards table events to TympModelUpdater, which sends the model commands. Compare entries also
 * get header and unit texts that depend on the view options, the admittance unit and the available
 * probe-tone frequency.
 */
using System.Linq;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.UIElements;
using IxbeVel.Immittance.UIElements.Tymp;
using IxbeVel.Immittance.ViewOptions.Interface.General;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;
using IxbeVel.Immittance.Utility;
using IxbeVel.Immittance.ViewOptions.Interface;

namespace IxbeVel.Immittance.Presentation.TympScreening
{
    public sealed class TympResultRowEntryFactory
    {
        private readonly ITympScreeningViewOptions _tympViewOptions;
        private readonly IGeneralViewOptions _generalViewOptions;
        private readonly TympModelUpdater _modelUpdater;
        private readonly ITympController _tympController;
        /// <summary>
        /// Placeholder shown for tympanic width or ratio and for tymp type when no value can be
        /// displayed.
        /// </summary>
        private const string NoInfo = "-";
        
        internal TympResultRowEntryFactory(IGeneralViewOptions generalViewOptions, ITympScreeningViewOptions tympViewOptions, ITympController tympController, TympModelUpdater modelUpdater)
        {
            _generalViewOptions = generalViewOptions;
            _tympViewOptions = tympViewOptions;
            _tympController = tympController;
            _modelUpdater = modelUpdater;
        }

        /// <summary>
        /// isTestRunning shows placeholders for tympanic width or ratio and for tymp type, while
        /// Tpp, ECV and static admittance are still passed through unchanged.
        /// </summary>
        internal TympResultRowEntry GetResultRow(TympResultTableVM table, ITympTest test, bool isTestRunning = false)
        {
            var derivedValues = test.OriginalDerivedValues;

            double ecv = derivedValues.ECV;

            string twOrGradientString = GetTwOrGradientString(derivedValues, isTestRunning);
            var tympTypeString = GetTympTypeString(test, isTestRunning);

            // The null check keeps an empty selection from matching, because
            // GetSelectedCurveNumber can return null.
            var isNowSelected = _tympViewOptions.MyTympSelectionState.GetSelectedCurveNumber() == test.TestId && _tympViewOptions.MyTympSelectionState.GetSelectedCurveNumber() != null;
            // Bold is carried over from any row already in the table with the same curve number,
            // so rebuilding a row keeps its emphasis.
            var isBold = table.ResultsEntries.Any(r => r.CurveNumber == test.TestId && r.IsBold);

            var entry = new TympResultRowEntry(table, test.TestId, test.ProbeToneFrequency, derivedValues.Tpp, ecv,
                derivedValues.StaticAdmittance, twOrGradientString, tympTypeString, test.Ear == Ear.Right ? "R" : "L",
                test.Ear == Ear.Right, isBold, test.HighSpeedWarning) { Included = test.Included, IsSelected = isNowSelected };

            // The handler is attached to each row this method creates, so events from each row
            // reach the model updater.
            entry.TympTableEventRaised += entry_TympTableEventRaised;

            return entry;
        }

        internal TympCompareRowEntry GetValuesForTympCompare(ITympTest test)
        {
            var derivedValues = test.OriginalDerivedValues;

            double ecv = derivedValues.ECV;

            string twOrGradientString = GetTwOrGradientString(derivedValues, false);
            var tympTypeString = GetTympTypeString(test, false);

            // Compare entries have no owning table and start neither bold nor selected.
            TympCompareRowEntry tympCompareRowEntry = new TympCompareRowEntry(null, test.TestId, test.ProbeToneFrequency, derivedValues.Tpp, ecv,
                derivedValues.StaticAdmittance, twOrGradientString, tympTypeString, test.Ear == Ear.Right ? "R" : "L",
                test.Ear == Ear.Right, false, test.HighSpeedWarning) {Included = test.Included, IsSelected = false};

            UpdateValuesForTympCompare(tympCompareRowEntry, test);
            return tympCompareRowEntry;
        }

        internal void UpdateValuesForTympCompare(TympCompareRowEntry entry, ITympTest test)
        {
            entry.TwOrGradientHeaderTextTc = _tympViewOptions.UseTympanicWidth ? StringResource.TympanicWidth : StringResource.Ratio;
            // Only tympanic width has a unit (daPa); the ratio gets an empty unit text.
            entry.TwOrGradientUnitTc = _tympViewOptions.UseTympanicWidth ? StringResource.DecaPascal : string.Empty;

            // Unit strings use 226 Hz only when only 226 Hz curves are available; any other case
            // uses 1000.
            var frequency = TympResultTableUpdaterBase.IsOnly226HzTympCurvesAvailable(_tympController) ? 226 : 1000;
            // Falls back to the default unit when the general view options have no unit set.
            var unit = _generalViewOptions.Unit ?? DefaultValueConstants.DefaultUnit;
            entry.SaUnitTc = EnumUtil.AdmittanceUnitToSaUnitString(unit, frequency);
            entry.EcvUnitTc = EnumUtil.TympUnitToEcvUnitString(unit, frequency);
            entry.SaHeaderTc = EnumUtil.TympUnitToQuantityString(unit, frequency);
        }

        private string GetTwOrGradientString(TympTestDerivedValues derivedValues, bool isTestRunning)
        {
            if (isTestRunning) {
                return NoInfo;
            }

            var value = _tympViewOptions.UseTympanicWidth ? derivedValues.Tw : derivedValues.Ratio;
            if (double.IsNaN(value)) {
                return NoInfo;
            }

            // Tympanic width is shown with no decimals and the ratio with two. For example, a
            // width of 87.6 shows as "88" and a ratio of 0.456 as "0.46", using the current
            // culture.
            var format = _tympViewOptions.UseTympanicWidth ? "{0:F0}" : "{0:F2}";
            return string.Format(format, value);
        }

        private string GetTympTypeString(ITympTest test, bool isTestRunning)
        {
            if (isTestRunning) {
                return NoInfo;
            }

            // A type set by the user takes precedence over the derived type.
            var tympType = test.TympTypeUser ?? test.OriginalDerivedValues.TympType;
            if (tympType == TympType.NotDefined) {
                return NoInfo;
            }

            return TympTypeFormatter.GetString(tympType);
        }

        /// <summary>
        /// Ignores the event when no model updater was supplied or when the sender is not a
        /// TympResultRowEntry.
        /// </summary>
        void entry_TympTableEventRaised(object sender, TympTableEventArgs e)
        {
            if (_modelUpdater == null) {
                return;
            }

            var row = sender as TympResultRowEntry;
            if (row == null) {
                return;
            }

            _modelUpdater.HandleEventFromTable(row, e.TheEvent);
        }
    }
}
