/*
 * Describes the Oldenburg test and implements IPluginDataHandling, forwarding data calls to
 * OldenburgDataHandler and the shared OtherInfoDataHandler. Activating the test loads its actions,
 * saves the runtime ACP flag and forces ACP off. When an audiometer is connected, activation also
 * resets both channels and the locks. Deactivating restores the saved ACP flag. The test keeps no
 * view options or measurement settings of its own.
 */
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Plugin.Aud.Data.OtherInfoDataHandler;
using BriteMex.Plugin.Aud.Logic;
using NorsaVel.NoahDataTypeCodes;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace BriteMex.Plugin.Aud {
    [PluginMeta(typeof(ResourceStrings), nameof(ResourceStrings.OldenburgTest),
                nameof(ResourceStrings.OldenburgTestDescription), null, "")]
    [ToolboxBitmap(typeof(OldenburgTest), "res.navigator-oldenburg.png")]
    internal class OldenburgTest : TestModalityBase, IPluginDataHandling {

        #region IPluginImplementation Members
        [ExcludeFromCodeCoverage]
        public OldenburgTest(string processName) : base(processName) {
        }

        [ExcludeFromCodeCoverage]
        public OldenburgTest() : base("OldenburgProcess") {
        }

        /// <summary>
        /// Holds the ACP value saved on activation. Null means nothing is saved, so a deactivation
        /// without a prior activation leaves ACP alone.
        /// </summary>
        private bool? wasAcpActive;

        public override bool Active {
            get { return base.Active; }
            [ExcludeFromCodeCoverage]
            set {
                base.Active = value;
                if (value) {
                    OldenburgDataHandler.Instance.GetActionsFromKernel();
                    // The value is saved before it is overwritten, so the later restore puts back
                    // the value that was in effect.
                    wasAcpActive = Service.Configuration.RuntimeState.ACPActive;
                    Service.Configuration.RuntimeState.ACPActive = false;
                    ApplyInitialSettings();
                } else if (wasAcpActive.HasValue) {
                    // restore ACP setting
                    Service.Configuration.RuntimeState.ACPActive = wasAcpActive.Value;
                    // Cleared so that a second deactivation does not restore again.
                    wasAcpActive = null;
                }
            }
        }

        [ExcludeFromCodeCoverage]
        private void ApplyInitialSettings() {
            // Does nothing while disconnected, so activating offline changes no device settings.
            if (Service.Configuration.RuntimeState.ConnectionState == ConnectionState.Connected) {
                // Turns both channels off and not reversed and releases the level and stimulus
                // locks; the settings reach the audiometer in a single call.
                MeasurementSettings settings = new MeasurementSettings(false);
                settings.Channel1On = false;
                settings.Channel1Reverse = false;
                settings.Channel2On = false;
                settings.Channel2Reverse = false;
                settings.LevelLock = false;
                settings.StimLock = false;
                AudPlugin.GetService().Audiometer.SetMeasurementSettings(settings);
            }
        }

        [ExcludeFromCodeCoverage]
        public void NewSession(bool loadingData) {
            OldenburgDataHandler.Instance.CreateNewAction();
        }

        /// <summary>
        /// Conversion to and from Noah format uses the shared OtherInfoDataHandler statics, not
        /// OldenburgDataHandler.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public NoahAction ToNoah(IAction action) {
            return OtherInfoDataHandler.ToNoah(action);
        }

        [ExcludeFromCodeCoverage]
        public IAction FromNoah(NoahAction noahMeasurementData) {
            return OtherInfoDataHandler.FromNoah(noahMeasurementData);
        }

        [ExcludeFromCodeCoverage]
        public IAction[] GetActionsForExport() {
            return OldenburgDataHandler.Instance.GetActionsForExport();
        }

        [ExcludeFromCodeCoverage]
        public IAction[] GetActionsForPrinting() {
            return OldenburgDataHandler.Instance.GetActionsForPrinting();
        }

        /// <summary>
        /// No preparation is needed before saving, and the action is left unchanged.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void PrepareForSaving(IAction action) {   
        }

        [ExcludeFromCodeCoverage]
        public void ActionChanged(IAction action) {
            OldenburgDataHandler.Instance.ActionChanged(action);
        }

        [ExcludeFromCodeCoverage]
        public void ActorsChanged(Actors actors) {
        }

        [ExcludeFromCodeCoverage]
        public void EditingEnded(DataType[] dataTypes) {
            OldenburgDataHandler.Instance.EditingEnded(dataTypes);
        }

        #endregion //IPluginImplementation Members

        #region TestModalityBase Members
        /// <summary>
        /// This test keeps no settings or view options: reads give null and writes are ignored.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public override object MeasurementSettings {
            get { return null; }
            set { } //Not needed
        }

        [ExcludeFromCodeCoverage]
        public override object ViewOptions {
            get { return null; }
            set { } //Not needed
        }

        [ExcludeFromCodeCoverage]
        public override TM TestModality {
            get { return TM.Oldenburg; }
        }
        #endregion //TestModalityBase Members
    }
}
