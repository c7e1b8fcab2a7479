/*
 * Builds a report element that fills two table view models with up to two reflex decay tests for
 * one ear, taken from the current reflex model. Settings choose the ear (Ear.None becomes Both),
 * the stimulus output mode and whether to show only with content. Settings updates, content-change
 * events for the current model and active-model switches all lead to UpdateData. UpdateData picks
 * the tests, pushes them into TableElement1 and TableElement2, then recomputes HideElement.
 * Switching between print and design mode recomputes HideElement too.
 */
using System;
using System.Linq;
using System.Windows;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.DataController.Interface;
using IxbeVel.Immittance.DataController.Interface.Reflex;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.Reporting.Properties;
using IxbeVel.Immittance.Utility;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace IxbeVel.Immittance.Reporting.Decay
{
    [RegisterResource("Resources.xaml")]
    [RegisterType(typeof(IDecayTableVM))]
    public class DecayTableVM : ViewModelBase, IDecayTableVM
    {
        private readonly IReflexController _reflexController;
        private readonly IGUIMessenger _messenger;

        /// <summary>
        /// Parsed from the "ViewModes" setting. Ipsilateral or Contralateral restricts the tables
        /// to that output; any other value uses the ipsi-first, then contra filling in UpdateData.
        /// </summary>
        private StimulusOutput _stimulusOutput;

        /// <summary>
        /// Only assigns an InstanceId; the controller and messenger stay unassigned on this path.
        /// </summary>
        protected DecayTableVM()
        {
            InstanceId = Guid.NewGuid();
        }

        public DecayTableVM(IReflexController reflexRepository, IGUIMessenger messenger)
        {
            InstanceId = Guid.NewGuid();
            _reflexController = reflexRepository;
            // Both is the starting side until settings supply one.
            Ear = Ear.Both;

            _messenger = messenger;
            // The two HandleEvent overloads are picked by parameter type: content changes go to
            // the first, active-model switches to the second.
            _messenger.Register<ModelContentChangedEvent<ReflexId>>(this, HandleEvent);
            _messenger.RegisterSpecificType<ActiveModelChangedEvent<ReflexId>>(this, HandleEvent);

            // Created once here and afterwards updated in place, never replaced.
            TableElement1 = new DecayTableElementVM();
            TableElement2 = new DecayTableElementVM();
        }

        private void HandleEvent(ModelContentChangedEvent<ReflexId> modelContentChangedEvent)
        {
            var reflex = _reflexController.GetCurrentModel();
            // A change to any reflex model other than the current one leaves the tables as they
            // are.
            if (reflex == null || reflex.ModelId != modelContentChangedEvent.AggregateId)
                return;

            UpdateData(reflex);
        }

        /// <summary>
        /// The event content is not used; the current model is simply read again.
        /// </summary>
        private void HandleEvent(ActiveModelChangedEvent<ReflexId> ev)
        {
            UpdateData();
        }

        /// <summary>
        /// Initialization is the same as a settings update.
        /// </summary>
        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            var earString = settings.GetStringSetting("SideKey");
            var ear = new ReportingCommon().StringToEar(earString);
            Ear = ear == Ear.None ? Ear.Both : ear;

            // A missing setting (null) counts as false.
            ShowIfContent = settings.GetBooleanSetting("ShowOnlyIfContent") ?? false;

            // A missing or unparsable value falls back to Combined.
            if (!Enum.TryParse(settings.GetStringSetting("ViewModes"), out _stimulusOutput))
                _stimulusOutput = StimulusOutput.Combined;

            // Refreshes straight away so the tables match the new ear and mode.
            UpdateData();
        }

        private void UpdateData()
        {
            var reflex = _reflexController.GetCurrentModel();
            UpdateData(reflex);
        }

        private void UpdateData(IReflexReadModel reflex)
        {
            // With no current model the tables keep their previous contents and only the
            // visibility is recomputed.
            if (reflex == null)
            {
                EnsureShowIfContentVisiblity();
                return;
            }

            IReflexTest reflexTestOne = null, reflexTestTwo = null;

            // Single-output mode: the first two matching tests, in the order of reflex.Tests, fill
            // the two slots.
            if (_stimulusOutput == StimulusOutput.Ipsilateral || _stimulusOutput == StimulusOutput.Contralateral)
            {
                var modeFitTests = reflex.Tests.Where(t => t.Ear == Ear && t.ReflexType == ReflexType.Decay && t.StimulusOutput.Equals(_stimulusOutput)).ToArray();
                if (modeFitTests.Length > 0)
                    reflexTestOne = modeFitTests[0];
                if (modeFitTests.Length > 1)
                    reflexTestTwo = modeFitTests[1];
            }
            else
            {
                var modeFitTests = reflex.Tests.Where(t => t.Ear == Ear && t.ReflexType == ReflexType.Decay && t.StimulusOutput == StimulusOutput.Ipsilateral).ToArray();
                if (modeFitTests.Length > 0)
                    reflexTestOne = modeFitTests[0];
                if (modeFitTests.Length > 1)
                    reflexTestTwo = modeFitTests[1];
                // Contra tests fill only the slots still empty. Example: one ipsi and two contra
                // tests gives ipsi[0] and contra[0], since counter stays 0. No ipsi and two contra
                // tests gives contra[0] and contra[1].
                if (reflexTestOne == null || reflexTestTwo == null)
                {
                    int counter = 0;
                    var modeFitTests1 = reflex.Tests.Where(t => t.Ear == Ear && t.ReflexType == ReflexType.Decay && t.StimulusOutput == StimulusOutput.Contralateral).ToArray();
                    if (reflexTestOne == null && modeFitTests1.Length > counter)
                        reflexTestOne = modeFitTests1[counter++];
                    if (modeFitTests1.Length > counter)
                        reflexTestTwo = modeFitTests1[counter++];
                }
            }
            // A slot with no matching test is updated with null.
            TableElement1.Update(reflexTestOne);
            TableElement2.Update(reflexTestTwo);
            EnsureShowIfContentVisiblity();
        }

        public DecayTableElementVM TableElement1
        {
            get { return GetValue<DecayTableElementVM>(); }
            set { SetValue(value); }
        }

        public DecayTableElementVM TableElement2
        {
            get { return GetValue<DecayTableElementVM>(); }
            set { SetValue(value); }
        }

        public Ear Ear
        {
            get { return GetValue<Ear>(); }
            private set { SetValue(value); }
        }

        public string DisplayName => Resource.DecayTableElementName;
        public double MinHeight => 53;
        public double MinWidth => 100;
        public double OriginalHeight => 210;
        public double OriginalWidth => 320;

        /// <summary>
        /// A new Guid is made in both constructors, so each instance gets its own id.
        /// </summary>
        public Guid InstanceId { get; private set; }

        public bool IsPrintMode
        {
            get { return GetValue<bool>(); }
            set
            {
                SetValue(value);
                // Visibility is worked out again when print mode is set and after each UpdateData,
                // so a later change to the data or to ShowIfContent also updates HideElement.
                EnsureShowIfContentVisiblity();
            }
        }

        /// <summary>
        /// Written only by EnsureShowIfContentVisiblity, and without SetValue.
        /// </summary>
        public bool HideElement { get; private set; }

        public bool ShowIfContent
        {
            get { return GetValue<bool>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// Leaving print mode also sets HideElement to false.
        /// </summary>
        void IHandleDesignModeReportElement.SwitchToDesignMode()
        {
            IsPrintMode = false;
        }

        void IHandleDesignModeReportElement.SwitchToPrintMode()
        {
            IsPrintMode = true;
        }

        /// <summary>
        /// Hides only when both ShowIfContent and IsPrintMode are set and the ear has no ipsi or
        /// contra decay tests, or there is no current model. The model is read again from the
        /// controller. Tests of both outputs count whatever the selected mode.
        /// </summary>
        private void EnsureShowIfContentVisiblity()
        {
            if (ShowIfContent && IsPrintMode)
            {
                var reflex = _reflexController.GetCurrentModel();
                if (reflex == null)
                {
                    HideElement = true;
                    return;
                }

                var decayIpsi = reflex.Tests.Where(t => t.Ear == Ear && t.ReflexType == ReflexType.Decay && t.StimulusOutput == StimulusOutput.Ipsilateral).ToArray();
                var decayContra = reflex.Tests.Where(t => t.Ear == Ear && t.ReflexType == ReflexType.Decay && t.StimulusOutput == StimulusOutput.Contralateral).ToArray();
                HideElement = decayIpsi.Length == 0 && decayContra.Length == 0;
            }
            else
            {
                HideElement = false;
            }
        }
    }
}
