/*
 * Turns print-template keys for the speech-map graph into text: the date of the recorded curves
 * and the HTML color and legend text of up to six curves per ear. A caller first assigns Data with
 * the actions of a print set. Each ear's recorded FFT data is then looked up lazily from the first
 * action of that ear's display data type, and it stays cached until Data is replaced by a
 * different collection. GetValue reads the "Key" entry of an attribute table, parses it into the
 * private enum and dispatches to the date, color or text lookup. The two small classes bind
 * SpeechMapBase to one ear each.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using NorsaVel.NoahDataTypeCodes;
using System.Resources;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary;
using BriteMex.Plugin.Vsm.Data.Configuration;

namespace BriteMex.Plugin.Vsm.UI.PrintObjects
{
    /// <summary>
    /// Fixes the ear to Left and the graph type to SpeechMap; everything else is inherited from
    /// SpeechMapBase.
    /// </summary>
    public class SM_SpeechMapLeft : SpeechMapBase
    {
        public SM_SpeechMapLeft() : base(EarStates.Left, GraphType.SpeechMap)
        {
        }
    }

    /// <summary>
    /// Right-ear counterpart of SM_SpeechMapLeft, differing only in the EarStates value passed to
    /// the base.
    /// </summary>
    public class SM_SpeechMapRight : SpeechMapBase
    {
        public SM_SpeechMapRight() : base(EarStates.Right, GraphType.SpeechMap)
        {
        }
    }

    /// <summary>
    /// gets the key string as defined in the constants and returns the respective value
    /// </summary>
    internal class KeyValueProvider : IKeyValueProvider
    {
        /// <summary>
        /// The member names are the accepted key strings: SupportedKeys publishes them and GetValue
        /// parses incoming keys against them, so renaming a member changes the key templates must
        /// use. The digit 1 to 6 in a name is the 1-based legend number passed to the lookups.
        /// </summary>
        private enum ValueKeys
        {
            SM_CurvesDateLeft,
            SM_CurvesDateRight,

            SM_LegendColor1Left,
            SM_LegendColor1Right,
            SM_LegendColor2Left,
            SM_LegendColor2Right,
            SM_LegendColor3Left,
            SM_LegendColor3Right,
            SM_LegendColor4Left,
            SM_LegendColor4Right,
            SM_LegendColor5Left,
            SM_LegendColor5Right,
            SM_LegendColor6Left,
            SM_LegendColor6Right,
            SM_LegendText1Left,
            SM_LegendText1Right,
            SM_LegendText2Left,
            SM_LegendText2Right,
            SM_LegendText3Left,
            SM_LegendText3Right,
            SM_LegendText4Left,
            SM_LegendText4Right,
            SM_LegendText5Left,
            SM_LegendText5Right,
            SM_LegendText6Left,
            SM_LegendText6Right
        }

        private IEnumerable<IAction> data;

        /// <summary>
        /// Per-ear cache; null means not yet found, so when no matching action exists the search
        /// runs again on every call.
        /// </summary>
        private RecordedFftDataOneEar ourFftDataLeft;
        private RecordedFftDataOneEar ourFftDataRight;

        /// <summary>
        /// Actions of a print set
        /// </summary>
        public IEnumerable<IAction> Data
        {
            get { return data; }
            set
            {
                // Reference comparison: reassigning the same collection keeps the caches, while
                // any other collection clears both so curves from an earlier print set are not
                // reported.
                if (data != value)
                {
                    data = value;
                    ourFftDataLeft = null;
                    ourFftDataRight = null;
                }
            }
        }

        /// <summary>
        /// find and retrieve the recorded fft data of the measurement plugin from the data set
        /// </summary>
        /// <returns>one side data</returns>
        private RecordedFftDataOneEar GetRecordedFftData(EarStates side)
        {
            // The left and right branches differ only in the data type searched and the cache
            // filled; any other EarStates value returns null, which every lookup turns into an
            // empty string.
            if (side == EarStates.Left)
            {
                if (ourFftDataLeft == null && data != null)
                {
                    foreach (var action in data)
                    {
                        // The first matching action wins; later actions of the same type are
                        // ignored.
                        if (action.ActionData.ActionId.DataType == DataType.MeasurementData1ForDisplay)
                        {
                            // The casts are hard casts, so measurement data that does not
                            // implement ICloneable, or whose clone is not IPluginMeasurementData,
                            // throws InvalidCastException here.
                            var clone = (IPluginMeasurementData) ((ICloneable) action.MeasurementData).Clone();
                            ourFftDataLeft = RecordedFftDataOneEar.FromPluginMeasurementData(clone);
                            break;
                        }
                    }
                }
                return ourFftDataLeft;
            }
            if (side == EarStates.Right)
            {
                if (ourFftDataRight == null && data != null)
                {
                    foreach (var action in data)
                    {
                        if (action.ActionData.ActionId.DataType == DataType.MeasurementData2ForDisplay)
                        {
                            var clone = (IPluginMeasurementData) ((ICloneable) action.MeasurementData).Clone();
                            ourFftDataRight = RecordedFftDataOneEar.FromPluginMeasurementData(clone);
                            break;
                        }
                    }
                }
                return ourFftDataRight;
            }
            return null;
        }

        private string GetValue(string keyString)
        {
            var result = string.Empty;

            // With ignoreCase true, "sm_legendtext1left" is accepted. An empty key, for example
            // when the table has no "Key" row, throws ArgumentException. A numeric string parses
            // by value: "3" yields SM_LegendColor1Right, while "99" yields an undefined value that
            // matches no case and returns an empty string.
            var key = (ValueKeys)Enum.Parse(typeof (ValueKeys), keyString, true);
            switch (key)
            {
                case ValueKeys.SM_CurvesDateLeft:
                    result = GetCurvesDate(EarStates.Left);
                    break;
                case ValueKeys.SM_CurvesDateRight:
                    result = GetCurvesDate(EarStates.Right);
                    break;
                case ValueKeys.SM_LegendColor1Left:
                    result = GetLegendColor(EarStates.Left, 1);
                    break;
                case ValueKeys.SM_LegendColor1Right:
                    result = GetLegendColor(EarStates.Right, 1);
                    break;
                case ValueKeys.SM_LegendColor2Left:
                    result = GetLegendColor(EarStates.Left, 2);
                    break;
                case ValueKeys.SM_LegendColor2Right:
                    result = GetLegendColor(EarStates.Right, 2);
                    break;
                case ValueKeys.SM_LegendColor3Left:
                    result = GetLegendColor(EarStates.Left, 3);
                    break;
                case ValueKeys.SM_LegendColor3Right:
                    result = GetLegendColor(EarStates.Right, 3);
                    break;
                case ValueKeys.SM_LegendColor4Left:
                    result = GetLegendColor(EarStates.Left, 4);
                    break;
                case ValueKeys.SM_LegendColor4Right:
                    result = GetLegendColor(EarStates.Right, 4);
                    break;
                case ValueKeys.SM_LegendColor5Left:
                    result = GetLegendColor(EarStates.Left, 5);
                    break;
                case ValueKeys.SM_LegendColor5Right:
                    result = GetLegendColor(EarStates.Right, 5);
                    break;
                case ValueKeys.SM_LegendColor6Left:
                    result = GetLegendColor(EarStates.Left, 6);
                    break;
                case ValueKeys.SM_LegendColor6Right:
                    result = GetLegendColor(EarStates.Right, 6);
                    break;
                case ValueKeys.SM_LegendText1Left:
                    result = GetLegendText(EarStates.Left, 1);
                    break;
                case ValueKeys.SM_LegendText1Right:
                    result = GetLegendText(EarStates.Right, 1);
                    break;
                case ValueKeys.SM_LegendText2Left:
                    result = GetLegendText(EarStates.Left, 2);
                    break;
                case ValueKeys.SM_LegendText2Right:
                    result = GetLegendText(EarStates.Right, 2);
                    break;
                case ValueKeys.SM_LegendText3Left:
                    result = GetLegendText(EarStates.Left, 3);
                    break;
                case ValueKeys.SM_LegendText3Right:
                    result = GetLegendText(EarStates.Right, 3);
                    break;
                case ValueKeys.SM_LegendText4Left:
                    result = GetLegendText(EarStates.Left, 4);
                    break;
                case ValueKeys.SM_LegendText4Right:
                    result = GetLegendText(EarStates.Right, 4);
                    break;
                case ValueKeys.SM_LegendText5Left:
                    result = GetLegendText(EarStates.Left, 5);
                    break;
                case ValueKeys.SM_LegendText5Right:
                    result = GetLegendText(EarStates.Right, 5);
                    break;
                case ValueKeys.SM_LegendText6Left:
                    result = GetLegendText(EarStates.Left, 6);
                    break;
                case ValueKeys.SM_LegendText6Right:
                    result = GetLegendText(EarStates.Right, 6);
                    break;
            }
            // Reached with an empty string for any parsed value that has no case.
            return result;
        }

        /// <summary>
        /// interprets the value keys and returns the respective values
        /// </summary>
        /// <param name="valueKeys">
        /// [,0] = Key
        /// [,1] = value of the key
        /// </param>
        /// <returns>value that fits to the keys</returns>
        public string GetValue(string[,] valueKeys)
        {
            // Only the row named exactly "Key" (case-sensitive) is used; other rows in the table
            // are ignored.
            var keyString = GetAttribute("Key", valueKeys);
            return GetValue(keyString);
        }

        private string GetAttribute(string name, string[,] attributes)
        {
            if (attributes != null)
            {
                // Scans rows in order and returns the value of the first matching name; a null
                // table or no match gives an empty string.
                for (int i = 0; i < attributes.GetLength(0); i++)
                {
                    if (attributes[i, 0] == name)
                    {
                        return attributes[i, 1];
                    }
                }
            }
            return string.Empty;
        }

        private string GetLegendText(EarStates side, int legendNumber)
        {
            // The lookup is repeated below but is cheap after the first hit, because
            // GetRecordedFftData returns its cached value.
            if (GetRecordedFftData(side) == null)
                return String.Empty;

            RecordedFftDataOneEar data = GetRecordedFftData(side);

            // Only binaural curves are considered. The legend number is 1-based: with four curves,
            // legends 1 to 4 map to indices 0 to 3, and legends 5 and 6 return an empty string.
            if (legendNumber <= data[MeasurementType.Binaural].Count)
            {
                return GetRecordedFftData(side)[MeasurementType.Binaural][legendNumber - 1].Legend.LegendText;
            }
            return string.Empty;
        }

        private string GetLegendColor(EarStates side, int legendNumber)
        {
            if (GetRecordedFftData(side) == null)
                return string.Empty;

            RecordedFftDataOneEar data = GetRecordedFftData(side);

            if (legendNumber <= data[MeasurementType.Binaural].Count)
            {
                // ColorTranslator.ToHtml writes an ARGB color such as (255, 0, 128) as "#FF0080",
                // but a named known color comes out as its name instead of a hex code.
                return ColorTranslator.ToHtml(data[MeasurementType.Binaural][legendNumber - 1].Legend.Color);
            }
            return string.Empty;
        }

        private string GetCurvesDate(EarStates side)
        {
            if (GetRecordedFftData(side) == null)
                return string.Empty;

            RecordedFftDataOneEar data = GetRecordedFftData(side);

            var retValue = string.Empty;
            
            
            // Curves are scanned in list order, skipping null and invalid entries. The first valid
            // curve's timestamp is reduced to its date and formatted with the current culture's
            // short date pattern, so the same date prints differently under different locales.
            for (int i = 0; i < data[MeasurementType.Binaural].Count; i++)
            {
                // Only the first valid curve date counts
                if (data[MeasurementType.Binaural][i] != null && data[MeasurementType.Binaural][i].Valid)
                {
                    return data[MeasurementType.Binaural][i].Legend.Timestamp.Date.ToShortDateString();
                }
            }

            // If there is no valid date we return an empty string.
            return retValue;
        }

        /// <summary>
        /// Returns all 26 enum names in declaration order, which are exactly the keys GetValue can
        /// dispatch.
        /// </summary>
        public IEnumerable<string> SupportedKeys
        {
            get { return Enum.GetNames(typeof (ValueKeys)); }
        }
    }
}
