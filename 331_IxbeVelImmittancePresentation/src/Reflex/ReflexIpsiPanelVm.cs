/*
 * Holds the bindable state of a reflex stimulus panel: stimulus level and signal type selections,
 * ipsi/contra flags and a warning background. Derived panels set StimulusLevel,
 * ManualStimulusIncrement and StimulusMaxLevel from their settings and then call
 * LoadStimulusLevels. That method rebuilds the level list from 50 dB upward and snaps the current
 * level onto the step. SetBackGround marks manual levels above StimulusWarningLevel. The hardware
 * HandleEvent recomputes ContraAvailable from DeviceDetails, which derived classes assign.
 */
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using System.Collections.Generic;
using System;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Presentation.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DialogService.Interface;
using System.Windows.Controls;
using ValdaVan.Modules.Common.Logger.Interface;
using IxbeVel.Immittance.ExternalPort.Interface;
using IxbeVel.Immittance.UIElements;
using System.Windows.Input;

namespace IxbeVel.Immittance.Presentation.Reflex
{
    public class ReflexIpsiPanelVm : ViewModelBase
    {
        private const string BACKGROUND_NO_WARNING = "Transparent";
        private const string BACKGROUND_WARNING = "Yellow";
        /// <summary>
        /// Only levels strictly above this value, in a manual measurement, switch BackGround to the
        /// warning value; exactly 100 stays transparent.
        /// </summary>
        protected const double StimulusWarningLevel = 100;
        private DbStepSize _manualStimulusIncrement;
        /// <summary>
        /// Assigned by derived classes and read by the hardware HandleEvent, so it must be set
        /// before that handler runs.
        /// </summary>
        protected IDeviceDetails DeviceDetails;

        public ReflexIpsiPanelVm(string debugString = "No debug string")
        {
            DebugString = debugString;
        }

        public double StimulusMaxLevel { get; protected set; }

        public PlayButtonVm PlayButtonVm { get; protected set; }

        public Dictionary<double, string> StimulusLevels
        {
            get { return GetValue<Dictionary<double, string>>(); }
            set { SetValue(value); }
        }

        public KeyValuePair<double, string> StimulusLevel
        {
            get { return GetValue<KeyValuePair<double, string>>(); }
            set { SetValue(value); }
        }

        public ICommand StimulusLevelChangedCommand
        {
            get { return GetValue<ICommand>(); }
            protected set { SetValue(value); }
        }

        /// <summary>
        /// Kept in a plain field rather than through GetValue/SetValue; a new step changes
        /// StimulusLevels only when LoadStimulusLevels runs again.
        /// </summary>
        public DbStepSize ManualStimulusIncrement
        {
            get { return _manualStimulusIncrement; }
            protected set { _manualStimulusIncrement = value; }
        }

        public string BackGround
        {
            get { return GetValue<string>(); }
            protected set { SetValue(value); }
        }

        public bool DisableEverythingExceptStop
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Reads StimulusMaxLevel, ManualStimulusIncrement and StimulusLevel, so all three must be
        /// set first. SetBackGround runs before the snap below and sees the level as passed in.
        /// </summary>
        protected void LoadStimulusLevels()
        {
            SetBackGround();
            var dict = new Dictionary<double, string>();

            // Any step other than 1, 2 or 5 dB falls through to 10.
            var factor = (ManualStimulusIncrement == DbStepSize.OneDb) ? 1 :
                         ((ManualStimulusIncrement == DbStepSize.TwoDb) ? 2 :
                         ((ManualStimulusIncrement == DbStepSize.FiveDb) ? 5 : 10));

            // Grid points from 50 dB to the maximum inclusive: max 100 with factor 5 gives 11 (50
            // … 100); max 97 with factor 2 gives 24.5, floored to 24, ending at 96. A maximum
            // below 50 leaves the list empty.
            var numberOfItems = ((StimulusMaxLevel - 50) / factor) + 1;

            for (int i = 0; i < Math.Floor(numberOfItems); i++)
            {
                var level = (50 + (i * factor));
                dict.Add(level, string.Format("{0} dB", level));
            }
            StimulusLevels = dict;

            // Snaps the level down onto the step, e.g. 87 with factor 5 leaves 2 and becomes 85.
            // Taking the remainder from zero matches the 50 dB grid because 50 is a multiple of 1,
            // 2, 5 and 10. The level is not clamped to StimulusMaxLevel.
            var x = StimulusLevel.Key % factor;
            if (x != 0)
            {
                StimulusLevel = new KeyValuePair<double, string>(StimulusLevel.Key - x, String.Format("{0} dB", StimulusLevel.Key - x));
            }
        }

        public Dictionary<ReflexSignalType, string> ReflexSignalTypes
        {
            get { return GetValue<Dictionary<ReflexSignalType, string>>(); }
            protected set { SetValue(value); }
        }

        public KeyValuePair<ReflexSignalType, string> ReflexSignal
        {
            get { return GetValue<KeyValuePair<ReflexSignalType, string>>(); }
            set { SetValue(value); }
        }

        public ICommand ReflexSignalTypeChangedCommand
        {
            get { return GetValue<ICommand>(); }
            protected set { SetValue(value); }
        }

        /// <summary>
        /// ReflexSignalTypes must already be set. An unknown type still becomes the selection, with
        /// a null label, because TryGetValue leaves the out value null.
        /// </summary>
        protected void SetSelectedReflexSignalType(ReflexSignalType signalType)
        {
            string reflexSignalText; 
            ReflexSignalTypes.TryGetValue(signalType, out reflexSignalText);
            ReflexSignal = new KeyValuePair<ReflexSignalType, string>(signalType, reflexSignalText);
        }

        public bool IpsiSelected
        {
            get { return GetValue<bool>(); }
            protected set { SetValue(value); }
        }

        public bool ContraAvailable
        {
            get { return GetValue<bool>(); }
            protected set { SetValue(value); }
        }

        public bool IsManualMeasurement { get; set; }

        public DelegateCommand<bool> SetIpsiCommand
        {
            get { return GetValue<DelegateCommand<bool>>(); }
            protected set { SetValue(value); }
        }

        /// <summary>
        /// The event's contents are not used; availability is read fresh from
        /// DeviceDetails.HardwareInfo, and a null HardwareInfo counts as no contra phone.
        /// </summary>
        protected void HandleEvent(HardwareInfoUpdatedEvent ev)
        {
            ContraAvailable = IsContraAvailable(DeviceDetails.HardwareInfo);
            SetBackGround();
        }

        protected static bool IsContraAvailable(HardwareInfo info)
        {
            return (info != null && info.ContraPhoneAvailable);
        }

        protected void SetBackGround()
        {
            BackGround = BACKGROUND_NO_WARNING;
            if (StimulusLevel.Key > StimulusWarningLevel && IsManualMeasurement)
            {
                BackGround = BACKGROUND_WARNING;
            }

        }

        public string DebugString { get; private set; }
    }
}
