/*
 * Shows the ETFP tube openings of one ear as a table of opening and closing pressures. Positive
 * and negative openings are each sorted by time, and the first four of each are written into fixed
 * string properties. Settings choose the ear, the table type and the show-only-if-content flag,
 * and every settings change triggers a refresh. Messenger events for model content changes and
 * active model changes also trigger a refresh, which reads the current model from the ETFP
 * controller. Each refresh ends by recomputing HideElement, which can be true only in print mode
 * with show-only-if-content on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.DataController.Interface;
using IxbeVel.Immittance.DataController.Interface.ETFP;
using IxbeVel.Immittance.DataModel.Interface.ETFP;
using IxbeVel.Immittance.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace IxbeVel.Immittance.Reporting.Etfp
{
    [RegisterType(typeof(IETFPOpeningTableVM))]
    [RegisterResource("Resources.xaml")]
    public class ETFPOpeningTableVM : ViewModelBase, IETFPOpeningTableVM, IHandleShowOnlyIfContent, IHandleDesignModeReportElement
    {
        /// <summary>
        /// Queried for the current model on every refresh and visibility check; nothing caches the
        /// model.
        /// </summary>
        private readonly IETFPController _etfpController;
        private readonly IGUIMessenger _messenger;

        /// <summary>
        /// Selects which test of the model is shown. It has to be set before UpdateValues runs,
        /// which SettingsUpdated ensures.
        /// </summary>
        public Ear Ear
        {
            get { return GetValue<Ear>("Ear"); }
            internal set { SetValue("Ear", value); }
        }

        public EtfpOpeningTableType EtfpOpeningTableType
        {
            get { return GetValue<EtfpOpeningTableType>("EtfpOpeningTableType"); }
            private set { SetValue("EtfpOpeningTableType", value); }
        }

        public ETFPOpeningTableVM(IETFPController etfpController, IGUIMessenger messenger)
            :base()
        {
            // A fresh identity for each instance, never changed afterwards.
            InstanceId = Guid.NewGuid();
            _etfpController = etfpController;
            _messenger = messenger;
            // Right is the side used until settings arrive.
            Ear = Ear.Right;
            _messenger.Register<ModelContentChangedEvent<ETFPId>>(this, HandleEvent);
            _messenger.RegisterSpecificType<ActiveModelChangedEvent<ETFPId>>(this, HandleEvent);
            // Placeholder written into every cell without a value. Changing it later doesn't
            // refresh cells that are already formatted.
            NotMesured = "";
        }

        /// <summary>
        /// Ignores events when no model is current or when the event's aggregate differs from the
        /// current model. This keeps edits to another ETFP model from rewriting this table.
        /// </summary>
        private void HandleEvent(ModelContentChangedEvent<ETFPId> modelContentChangedEvent)
        {
            var etfpReadModel = _etfpController.GetCurrentModel();
            if (etfpReadModel == null || etfpReadModel.ModelId != modelContentChangedEvent.AggregateId)
            {
                return;
            }
            UpdateValues(etfpReadModel);
        }

        /// <summary>
        /// The newly active model is fetched from the controller; the event data itself isn't used.
        /// </summary>
        private void HandleEvent(ActiveModelChangedEvent<ETFPId> ev)
        {
            UpdateValues();
        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            // A side string that converts to NotSet is replaced by Right. A missing bool reads as
            // false. Type text that Enum.TryParse rejects, including null, becomes
            // EtfpOpeningTable.
            string sideString = settings.GetStringSetting(ETFPOpeningTableDefinitionProvider.SideKey);
            var side = new ReportingCommon().StringToEar(sideString);
            Ear = side == Ear.NotSet ? Ear.Right : side;
            ShowIfContent = settings.GetBooleanSetting(ETFPOpeningTableDefinitionProvider.ShowOnlyIfContent) ?? false;
            string etfptype = settings.GetStringSetting(ETFPOpeningTableDefinitionProvider.EtfpOpeningTableTypeKey);
            EtfpOpeningTableType tableType;
            EtfpOpeningTableType = (EtfpOpeningTableType)(Enum.TryParse(etfptype, out tableType) ? tableType : EtfpOpeningTableType.EtfpOpeningTable);
            // Refreshes after Ear and ShowIfContent are set, because both the test lookup and the
            // visibility check read them.
            UpdateValues();
        }

        private void UpdateValues()
        {
            var etfp = _etfpController.GetCurrentModel();
            UpdateValues(etfp);
        }

        /// <summary>
        /// With no model, or no test for Ear, all sixteen cells get the placeholder.
        /// SingleOrDefault throws InvalidOperationException if more than one test has the same ear.
        /// </summary>
        private void UpdateValues(IETFPReadModel etfp)
        {
            if (etfp == null)
            {
                FormatAllNotMeasured();
                EnsureShowIfContentVisiblity();
                return;
            }
            var etfpTest = etfp.Tests.SingleOrDefault(t => t.Ear == Ear);
            if (etfpTest == null)
            {
                FormatAllNotMeasured();
                EnsureShowIfContentVisiblity();
                return;
            }
            // Splits openings by sign and sorts each side by ascending Time, so index 0 is the
            // earliest opening.
            var positiveOpenings = etfpTest.TubeOpenings.Where(o => o.IsPositive)
                .OrderBy(p => p.Time)
                .ToList();
            var negativeOpenings = etfpTest.TubeOpenings.Where(o => !o.IsPositive)
                .OrderBy(p => p.Time)
                .ToList();

            // Slots map by index: 0 goes to Open/Close, 1 to 1/2, 2 to 3/4 and 3 to 5/6. With
            // three positive openings, Pos5 and Pos6 get the placeholder, and any opening past the
            // fourth isn't shown.
            FormatOpening(
                positiveOpenings.Count > 0 ? positiveOpenings[0] : null,
                s => PosOpen = s,
                s => PosClose = s);

            FormatOpening(
                positiveOpenings.Count > 1 ? positiveOpenings[1] : null,
                s => Pos1 = s,
                s => Pos2 = s);
            FormatOpening(
                positiveOpenings.Count > 2 ? positiveOpenings[2] : null,
                s => Pos3 = s,
                s => Pos4 = s);
            FormatOpening(
                positiveOpenings.Count > 3 ? positiveOpenings[3] : null,
                s => Pos5 = s,
                s => Pos6 = s);

            FormatOpening(
                negativeOpenings.Count > 0 ? negativeOpenings[0] : null,
                s => NegOpen = s,
                s => NegClose = s);

            FormatOpening(
                negativeOpenings.Count > 1 ? negativeOpenings[1] : null,
                s => Neg1 = s,
                s => Neg2 = s);

            FormatOpening(
                negativeOpenings.Count > 2 ? negativeOpenings[2] : null,
                s => Neg3 = s,
                s => Neg4 = s);

            FormatOpening(
                negativeOpenings.Count > 3 ? negativeOpenings[3] : null,
                s => Neg5 = s,
                s => Neg6 = s);
            // Runs last so HideElement reflects the model just rendered.
            EnsureShowIfContentVisiblity();
        }

        public string NotMesured { get; set; }
        /// <summary>
        /// Fills every cell, so no value from a previous model survives a refresh without data.
        /// </summary>
        private void FormatAllNotMeasured()
        {
            PosOpen = NotMesured;
            PosClose = NotMesured;
            Pos1 = NotMesured;
            Pos2 = NotMesured;
            Pos3 = NotMesured;
            Pos4 = NotMesured;
            Pos5 = NotMesured;
            Pos6 = NotMesured;
            NegOpen = NotMesured;
            NegClose = NotMesured;
            Neg1 = NotMesured;
            Neg2 = NotMesured;
            Neg3 = NotMesured;
            Neg4 = NotMesured;
            Neg5 = NotMesured;
            Neg6 = NotMesured;
        }

        /// <summary>
        /// Open and close are handled independently. A null opening, a missing point or a NaN
        /// pressure each leaves that half as the placeholder. F0 rounds to a whole number, so a
        /// pressure of 152.6 is shown as "153". Both setters are called every time.
        /// </summary>
        private void FormatOpening(ETFPTubeOpening opening, Action<string> aOpen, Action<string> aClose)
        {
            string open = NotMesured;
            string close = NotMesured;
            if (opening != null)
            {
                if (opening.Open != null)
                {
                    if (!double.IsNaN(opening.Open.Value.Pressure))
                    {
                        open = string.Format("{0:F0}", opening.Open.Value.Pressure);
                    }
                }
                if (opening.Close != null)
                {
                    if (!double.IsNaN(opening.Close.Value.Pressure))
                    {
                        close = string.Format("{0:F0}", opening.Close.Value.Pressure);
                    }
                }
            }
            aOpen(open);
            aClose(close);
        }

        /// <summary>
        /// OtoflexEtfpOpeningTable gets the Otoflex name; every other type, including the fallback
        /// from SettingsUpdated, gets the generic name.
        /// </summary>
        public string DisplayName
        {
            get
            {
                switch (EtfpOpeningTableType)
                {
                    case EtfpOpeningTableType.OtoflexEtfpOpeningTable:
                        return Properties.Resource.OtoflexETFPOpeningTableElementName;
                    default:
                        return Properties.Resource.ETFPOpeningTableElementName;
                }
            }
        }

        /// <summary>
        /// Fixed sizes. OriginalWidth is 120 × 5 = 600.
        /// </summary>
        public double MinHeight { get { return 40; } }
        public double MinWidth { get { return 80; } }
        public double OriginalHeight { get { return 120; } }
        public double OriginalWidth { get { return OriginalHeight * 5; } }
        public Guid InstanceId { get; private set; }

        public string PosOpen
        {
            get { return GetValue<string>("PosOpen"); }
            set { SetValue("PosOpen", value); }
        }

        public string PosClose
        {
            get { return GetValue<string>("PosClose"); }
            set { SetValue("PosClose", value); }
        }

        public string Pos1
        {
            get { return GetValue<string>("Pos1"); }
            set { SetValue("Pos1", value); }
        }

        public string Pos2
        {
            get { return GetValue<string>("Pos2"); }
            set { SetValue("Pos2", value); }
        }

        public string Pos3
        {
            get { return GetValue<string>("Pos3"); }
            set { SetValue("Pos3", value); }
        }

        public string Pos4
        {
            get { return GetValue<string>("Pos4"); }
            set { SetValue("Pos4", value); }
        }

        public string Pos5
        {
            get { return GetValue<string>("Pos5"); }
            set { SetValue("Pos5", value); }
        }

        public string Pos6
        {
            get { return GetValue<string>("Pos6"); }
            set { SetValue("Pos6", value); }
        }

        public string NegOpen
        {
            get { return GetValue<string>("NegOpen"); }
            set { SetValue("NegOpen", value); }
        }

        public string NegClose
        {
            get { return GetValue<string>("NegClose"); }
            set { SetValue("NegClose", value); }
        }

        public string Neg1
        {
            get { return GetValue<string>("Neg1"); }
            set { SetValue("Neg1", value); }
        }

        public string Neg2
        {
            get { return GetValue<string>("Neg2"); }
            set { SetValue("Neg2", value); }
        }

        public string Neg3
        {
            get { return GetValue<string>("Neg3"); }
            set { SetValue("Neg3", value); }
        }

        public string Neg4
        {
            get { return GetValue<string>("Neg4"); }
            set { SetValue("Neg4", value); }
        }

        public string Neg5
        {
            get { return GetValue<string>("Neg5"); }
            set { SetValue("Neg5", value); }
        }

        public string Neg6
        {
            get { return GetValue<string>("Neg6"); }
            set { SetValue("Neg6", value); }
        }

        /// <summary>
        /// Setting it recomputes HideElement immediately, so switching modes applies the hide rule
        /// without a data refresh.
        /// </summary>
        public bool IsPrintMode
        {
            get { return GetValue<bool>("IsPrintMode"); }
            set
            {
                SetValue("IsPrintMode", value);
                EnsureShowIfContentVisiblity();
            }
        }

        /// <summary>
        /// Recomputed when IsPrintMode is set and after each UpdateValues, so also when the data or
        /// the ShowIfContent setting changes; not raised as a property change.
        /// </summary>
        public bool HideElement { get; private set; }
        public bool ShowIfContent { get { return GetValue<bool>("ShowIfContent"); } private set { SetValue("ShowIfContent", value); } }

        /// <summary>
        /// Design mode never hides the element, because EnsureShowIfContentVisiblity requires print
        /// mode.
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
        /// The element is hidden only when ShowIfContent and IsPrintMode are both true and either
        /// no model is current or it has no test for Ear. It fetches the model again instead of
        /// using the one just rendered.
        /// </summary>
        private void EnsureShowIfContentVisiblity()
        {
            if (ShowIfContent && IsPrintMode)
            {
                var etfp = _etfpController.GetCurrentModel();
                if (etfp == null)
                {
                    HideElement = true;
                    return;
                }

                HideElement = IsEtfpTestCollectionNullOrEmpty(etfp.Tests, Ear);
            }
            else
            {
                HideElement = false;
            }
        }

        /// <summary>
        /// Returns true when no test matches the ear; it has the same duplicate-ear exception as
        /// SingleOrDefault in UpdateValues.
        /// </summary>
        private bool IsEtfpTestCollectionNullOrEmpty(IList<IETFPTest> tests, Ear ear)
        {
            return tests.SingleOrDefault(t => t.Ear == ear) == null;
        }
    }
}
