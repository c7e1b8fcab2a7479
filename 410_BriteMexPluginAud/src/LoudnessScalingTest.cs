/*
 * Describes the loudness scaling test and implements IPluginDataHandling by forwarding each data
 * call to LoudnessScalingDataHandler, mostly through its singleton Instance. View options and
 * measurement settings live in the shared "Configuration" component. Whether the test is busy
 * comes from LoudnessScalingTestHandler. Single-ear testing is offered only while the device can
 * be controlled.
 */
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using NorsaVel.NoahDataTypeCodes;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace BriteMex.Plugin.Aud {
    [PluginMeta(typeof(ResourceStrings), nameof(ResourceStrings.LoudnessScalingTest),
                nameof(ResourceStrings.LoudnessScalingTestDescription), null, "")]
    [ToolboxBitmap(typeof(LoudnessScalingTest), "res.LoudnessScaling.png")]
    internal class LoudnessScalingTest : TestModalityBase, IPluginDataHandling {

        #region IPluginImplementation Members
        [ExcludeFromCodeCoverage]
        public LoudnessScalingTest(string processName) : base(processName) {
        }

        [ExcludeFromCodeCoverage]
        public LoudnessScalingTest() : base("LoudnessScalingProcess") {
        }

        [ExcludeFromCodeCoverage]
        public override object ViewOptions {
            get { return ((IPersistConfiguration)Container.Components["Configuration"]).LoudnessScalingViewOptions; }
            set { ((IPersistConfiguration)Container.Components["Configuration"]).LoudnessScalingViewOptions = value; }
        }

        [ExcludeFromCodeCoverage]
        public override object MeasurementSettings {
            get { return ((IPersistConfiguration)Container.Components["Configuration"]).LoudnessScalingMeasurementSettings; }
            set { ((IPersistConfiguration)Container.Components["Configuration"]).LoudnessScalingMeasurementSettings = value; }
        }

        [ExcludeFromCodeCoverage]
        public override TM TestModality {
            get { return TM.LoudnessScaling; }
        }

        /// <summary>
        /// Offers right or left, never both, and only when device capabilities exist and report
        /// CanBeControlled. The short-circuit checks make a null Config or null capabilities give
        /// Undefined.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public override EarStates ValidEarStates {
            get {
                if (Config != null && Config.RuntimeState.DeviceCapabilities != null
                    && Config.RuntimeState.DeviceCapabilities.CanBeControlled)
                    return EarStates.RightOnly | EarStates.LeftOnly;
                return EarStates.Undefined;
            }
        }

        /// <summary>
        /// Ignores which question is asked and answers Yes exactly while the test handler reports a
        /// running test.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public override YesNo AnswerQuestion(Question question) {
            return LoudnessScalingTestHandler.Instance.IsTestRunning ? YesNo.Yes : YesNo.No;
        }

        /// <summary>
        /// Actions are reset through NewActions(true) on every call. The extra event fires only
        /// when a session starts without loading data, so a loading session does not raise it.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void NewSession(bool loadingData) {
            LoudnessScalingDataHandler.Instance.NewActions(true);
            if (loadingData == false)
                LoudnessScalingEventHandler.Instance.Fire_NewSessionWithoutDataLoading_Event();
        }

        [ExcludeFromCodeCoverage]
        public NoahAction ToNoah(IAction action) {
            return LoudnessScalingDataHandler.Instance.ToNoah(action);
        }
        /// <summary>
        /// FromNoah and GetActionsForPrinting call static members of the data handler, while the
        /// other forwards go through Instance.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public IAction FromNoah(NoahAction noahMeasurementData) {
            return LoudnessScalingDataHandler.FromNoah(noahMeasurementData);
        }

        [ExcludeFromCodeCoverage]
        public IAction[] GetActionsForExport() {
            return LoudnessScalingDataHandler.Instance.GetActionsForExport();
        } 

        [ExcludeFromCodeCoverage]
        public IAction[] GetActionsForPrinting() {
            return LoudnessScalingDataHandler.GetActionsForPrinting();
        }

        [ExcludeFromCodeCoverage]
        public void PrepareForSaving(IAction action) {
            LoudnessScalingDataHandler.Instance.PrepareForSaving(action);
        }

        [ExcludeFromCodeCoverage]
        public void ActionChanged(IAction action) {
            LoudnessScalingDataHandler.Instance.ActionChanged(action);
        }

        /// <summary>
        /// Actor changes need no handling for this test.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void ActorsChanged(Actors actors) {
        }

        /// <summary>
        /// Forwards the edited data types to the data handler unchanged.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void EditingEnded(DataType[] dataTypes) {
          LoudnessScalingDataHandler.Instance.EditingEnded(dataTypes);
        }

        #endregion //IPluginImplementation Members
    }
}
