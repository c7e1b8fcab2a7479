/*
 * Builds the legend table printed under the tone comparison graph: one row per compared action,
 * plus two lines describing the active condition and transducer filters. The factory creates a
 * ToneView from the given view options and all actions. It reads that view's comparison selection
 * to decide which actions become rows. It also turns the selection's aided mode and test type into
 * display text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    /// <summary>
    /// XML version of the legend-table to be printed under the Tone comparison graph
    /// </summary>
    public class ToneCompareLegendTableXML
    {
        [XmlArray()]
        public List<CompareActionsXML> CompareActions { get; set; }
        [XmlAttribute]
        public String TransducerFilter { get; set; }
        [XmlAttribute]
        public String ConditionFilter { get; set; }

        /// <summary>
        /// Private, so tables are created only through the factory; the row list starts empty
        /// rather than null.
        /// </summary>
        private ToneCompareLegendTableXML()
        {
            CompareActions = new List<CompareActionsXML>();
        }

        public static ToneCompareLegendTableXML GetToneCompareLegendTableXML(IEnumerable<BriteMex.Plugin.IAction> actions, int maxRows, IToneViewOptions viewOptions)
        {
            // A limit of zero or less means no limit.
            if (maxRows <= 0)
            {
                maxRows = Int32.MaxValue;
            }
            
            List<BriteMex.Plugin.IAction> filteredActions = actions.ToList();
            var toneCompareLegendTableXML = new ToneCompareLegendTableXML();
            var toneView = new ToneView(viewOptions);
            toneView.AllActions = actions.ToArray();
            // Positions refer to the full action list, so a row's Index and color match the
            // action's place in the comparison graph, not its row number. For example, checked
            // positions 0 and 3 give rows with Index 0 and 3.
            for (int i = 0; i < filteredActions.Count; ++i)
            {
                // Once maxRows rows exist, later checked actions are skipped, but the loop still
                // runs to the end.
                if (toneCompareLegendTableXML.CompareActions.Count < maxRows && toneView.CompareSelection.CheckedIndices.Contains(i))
                {
                    // The calibration date and serial number are looked up separately for each
                    // row's action.
                    var audiogram = ServiceUtil.GetAudiogramFrom(new List<BriteMex.Plugin.IAction> {filteredActions[i]});
                    var date = DeviceDataProvider.Instance.GetCalibrationDate(audiogram, true);
                    var serialNo = DeviceDataProvider.Instance.GetSerialNumber(audiogram);
                    var compareActionXml = CompareActionsXML.GetCompareActionsXML(
                        filteredActions[i], i, serialNo, 
                        date, ToneView.CompareColor(i).Name);
                    toneCompareLegendTableXML.CompareActions.Add(compareActionXml);
                }
            }

            string conditionFilter = StringResource.Condition + ": ";
            // Any aided mode other than these four throws ArgumentOutOfRangeException, and so does
            // any test type not listed below.
            switch (toneView.CompareSelection.AidedMode)
            {
                case AidedMode.All:
                    conditionFilter += StringResource.All;
                    break;
                case AidedMode.Unaided:
                    conditionFilter += StringResource.UnAided;
                    break;
                case AidedMode.Aided1:
                    conditionFilter += StringResource.Aided1;
                    break;
                case AidedMode.Aided2:
                    conditionFilter += StringResource.Aided2;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            toneCompareLegendTableXML.ConditionFilter = conditionFilter;

            string transducerFilter = StringResource.Transducer + ": ";
            switch (toneView.CompareSelection.TestType)
            {
                // All lists the three transducers by name, separated by commas.
                case TestType.All:
                    transducerFilter += StringResource.AirConductor + ", " + StringResource.BoneConductor + ", " + StringResource.SoundField;
                    break;
                case TestType.AirConduction:
                    transducerFilter += StringResource.AirConductor;
                    break;
                case TestType.BoneConduction:
                    transducerFilter += StringResource.BoneConductor;
                    break;
                case TestType.SoundField:
                    transducerFilter += StringResource.SoundField;
                    break;
                case TestType.MostComfortableLevel:
                    transducerFilter += StringResource.MostComfortableLevel;
                    break;
                case TestType.UnComfortableLevel:
                    transducerFilter += StringResource.UnComfortableLevel;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            toneCompareLegendTableXML.TransducerFilter = transducerFilter;

            return toneCompareLegendTableXML;
        }
    }

    
}
