#nullable enable

using System.Collections.Generic;
using System.Linq;
using NorsaVel.NoahDataTypeCodes;
using BriteMex.GuiTools;
using BriteMex.LoudnessScaling.DataUtil;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.Forms;
using BriteMex.Plugin.Aud.UI.PrintObjects;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    #region Using

    // ReSharper disable SwitchStatementMissingSomeCases
    #endregion

    /// <summary>
    /// Provides key value pairs of a certain audio measurement based on the current set view options
    /// </summary>
    internal partial class KeyValueProvider : IViewOptionEx, IKeyValueProvider
    {
        /// <summary>
        /// The Decibell 10.
        /// </summary>
        private const int DB10 = 10;

        /// <summary>
        ///  The 2 ear sides right and left
        /// </summary>
        private readonly Plugin.EarStates[] _sides = { Plugin.EarStates.Right, Plugin.EarStates.Left };

        /// <summary>
        ///  Cache for value keys from view options
        /// </summary>
        private string[,] _valueKeys;

        /// <summary>
        /// The audio measurements repository
        /// </summary>
        private readonly AudioMeasurementRepository myAudioMeasurementRepo;

        /// <summary>
        /// The _audio measurement.
        /// </summary>
        private IAudioMeasurement _audioMeasurement;

        /// <summary>
        /// The _bsa predicate provider.
        /// </summary>
        private IBsaPredicateProvider _bsaPredicateProvider;

        /// <summary>
        /// The container which wraps the measurement data.
        /// </summary>
        private IEnumerable<Plugin.IAction> _data;

        /// <summary>
        /// The _general view options
        /// </summary>
        private IGeneralViewOptions? _generalViewOptions;

        /// <summary>
        /// The _speech view options
        /// </summary>
        private ISpeechViewOptions? _speechViewOptions;

        /// <summary>
        /// The _tone view options
        /// </summary>
        private IToneViewOptions? _toneViewOptions;

        /// <summary>
        /// The DB 10 constant
        /// </summary>
        private const short db10 = 10;

        /// <summary>
        /// The container which wraps the measurement data.
        /// </summary>
        public IEnumerable<Plugin.IAction> Data
        {
            get => _data;
            set
            {
                _data = value;
                // Assigning null is the signal that the measurements were removed, so the
                // repository is cleared as well; assigning any non-null sequence, even an empty
                // one, leaves stored measurements untouched.
                if (_data is null)
                {
                    myAudioMeasurementRepo.ClearAllMeasurements();
                }
            }
        }

        /// <summary>
        /// Gets all the loudness scaling data from the measurements.
        /// </summary>
        /// <returns></returns>
        private IEnumerable<LoudnessScalingData> GetLoudnessScalingData()
        {
            // Without Data there are no actions to filter, so an empty list is returned rather
            // than null, letting callers enumerate without a check.
            if (Data == null)
            {
                return new List<LoudnessScalingData>();
            }

            // Only actions whose data type is a loudness-scaling kind pass, but the "as" cast
            // still yields null for any such action whose MeasurementData is not a
            // LoudnessScalingData, so callers may receive null entries. The result is materialised
            // with ToList so later enumeration does not re-run the filter over Data.
            return Data.Where(IsLoudnessScaling).Select(lsAction => lsAction.MeasurementData as LoudnessScalingData).ToList();
        }

        /// <summary>
        /// Determines whether the specified action is loudness scaling.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <returns>
        ///   <c>true</c> if [is loudness scaling] [the specified action]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsLoudnessScaling(Plugin.IAction action)
        {
            // Null entries in Data are skipped here instead of failing on ActionData.
            if (action is null)
            {
                return false;
            }
            // The left and right loudness-scaling data types (any instance) count as loudness
            // scaling, as 423's data handler identifies them; any other data type is excluded.
            DataType dataType = DataTypeHelper.DataTypeWithoutInstance(action.ActionData.ActionId.DataType);
            return dataType == DataType.LoudnessScalingLeft || dataType == DataType.LoudnessScalingRight;
        }
    }
}
