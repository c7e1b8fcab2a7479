/*
 * Handles the speech results table of an audiometer UI: it turns row events from the view model
 * into audiometer settings, changes to the stored predefined speech conditions, and commands
 * raised to listeners. Concrete subclasses supply the three abstract update methods, and the base
 * class gives them shared plumbing. ApplyMeasurementSettings builds a condition from the chosen
 * row, keeps the last air-conduction transducer pair in the shared SpeechTestHandler singleton,
 * and reroutes air transducers to the requested ear before sending settings to the device.
 * FixupPredefinedRows keeps the predefined rows in step with the persisted conditions.
 * MatchesMeascond and GetEarstates decide whether a measurement condition fits a predefined row.
 * Configuration must be set before any handler that reads it runs.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.Speech.View;
using BriteMex.Plugin.Aud.UI.Speech.ViewModel;
using System.Windows;


namespace BriteMex.Plugin.Aud.UI.Speech
{
    /// <summary>
    /// Base for speech table handlers; the view model and audiometer are fixed at construction,
    /// while Configuration is assigned later through its public setter.
    /// </summary>
    public abstract class SpeechTableHandlerBase
    {
        public abstract void UpdateControl(IConfiguration config);

        public abstract void UpdateControl(IMeasurementSettings meas, IDeltaMeasurementSettings deltaMeas);

        public abstract void UpdateView(IAudioMeasurement audiogram);

        private readonly IAudioDeviceSimple _audiometer;
        private readonly ISpeechDataSource _speechDataSource;

        /// <summary>
        /// Shared with subclasses; its ResultList and sort header feed the row fixup and sorting
        /// helpers below.
        /// </summary>
        protected readonly SpeechResultVM TheViewModel;

        protected SpeechTableHandlerBase(SpeechResultVM viewModel, IAudioDeviceSimple audiometer, ISpeechDataSource speechDataSource)
        {
            _audiometer = audiometer;
            _speechDataSource = speechDataSource;

            TheViewModel = viewModel;
            // Subscribing here means row and result list changes re-run FixupEnablePinning for as
            // long as the view model raises events.
            viewModel.PropertyChanged += viewModel_PropertyChanged;
        }

        protected IAudioDeviceSimple Audiometer => _audiometer;

        protected ISpeechDataSource SpeechDataSource => _speechDataSource;

        public IConfiguration Configuration { get; set; }

        /// <summary>
        /// Reads through Configuration, so it throws if Configuration has not been assigned yet.
        /// </summary>
        internal IEnumerable<PersistedMeasCond> ThePersistedMeasConds => Configuration.SpeechMeasurementSettings.SpeechMeasConds.MeasConds;

        /// <summary>
        /// Forwards a row's edited info text as a description change for that row's speech
        /// measurement id, but only while the audiometer is connected and able to store speech
        /// data; otherwise the edit is silently dropped.
        /// </summary>
        protected void InfoChanged(object sender, SpeechRowItemArgs e)
        {
            if (!Audiometer.Connected || !Audiometer.CanStoreSpeechData)
            {
                return;
            }

            var speechRowEntry = e.SelectedItem;
            var descriptionChange = new SpeechDescriptionChange(speechRowEntry.IdSpeechMeasurement_fk, speechRowEntry.Info);
            FireCommand(this, new CommandEventArgs("SpeechCommonDescriptionCommand", descriptionChange));
        }

        /// <summary>
        /// Applies the selected row's condition to the audiometer. The previous device settings
        /// supply the fallback word list and file, the last air-conduction pair and the tone and
        /// speech points. Air outputs are then moved to the ear implied by the row's outputs,
        /// keeping the transducer type last used.
        /// </summary>
        protected void ApplyMeasurementSettings(object sender, SpeechRowItemArgs e)
        {
            var speechRowEntry = e.SelectedItem;

            IMeasurementSettings thePreviousMeasurementSettings;
            Audiometer.GetMeasurementSettings(out thePreviousMeasurementSettings);

            // For a predefined row the condition comes fresh from configuration; the file and word
            // list fall back to the previous device settings when the row's file cannot be found.
            MeasCond fullMeasCond = UpdateMeasCondWithRow(thePreviousMeasurementSettings.MeasCond, speechRowEntry, Configuration);

            // Only an air-conduction previous setting updates the remembered pair, so a bone
            // measurement leaves the last air transducers in place.
            var wasPreviousMeasurementAirMeasurement = MeasCondHelper.IsAir(thePreviousMeasurementSettings.MeasCond.SignalOutput1);

            if (wasPreviousMeasurementAirMeasurement)
            {
                SpeechTestHandler.Instance.LastAcTransducer[0] = thePreviousMeasurementSettings.MeasCond.SignalOutput1;
                SpeechTestHandler.Instance.LastAcTransducer[1] = thePreviousMeasurementSettings.MeasCond.SignalOutput2;
            }

            // Slot 0 still unset means no air setting has been seen yet; the row's own air outputs
            // are used, or else Ac4 and Ac3, which GetRouting maps to Right and Left.
            if (SpeechTestHandler.Instance.LastAcTransducer[0] == null)
            {
                // When the user does a bone measurement without touching the Ac Preference and then goes into speech test
                // We need to default the transducer to left or right.
                if (MeasCondHelper.IsAir(fullMeasCond.SignalOutput1))
                {
                    SpeechTestHandler.Instance.LastAcTransducer[0] = fullMeasCond.SignalOutput1;
                    SpeechTestHandler.Instance.LastAcTransducer[1] = fullMeasCond.SignalOutput2;
                }
                else
                {
                    SpeechTestHandler.Instance.LastAcTransducer[0] = TSignalOutput.Ac4;
                    SpeechTestHandler.Instance.LastAcTransducer[1] = TSignalOutput.Ac3;
                }
            }

            // The subset produced here gets its outputs overwritten just below; only the
            // transducer outputs are chosen in this method.
            var desiredMeasCond = PersistedMeasConds.GetApplySubsetForSpeech(fullMeasCond);

            TSignalOutput? primaryTransducer;
            // Example: the last air transducer is Ac3bc and the row asks for Ac4. GetRouting(Ac4)
            // is Right, so the primary output becomes Ac4bc. The transducer family is kept and the
            // side comes from the row. A bone output is used as it is.
            if (MeasCondHelper.IsAir(fullMeasCond.SignalOutput1))
            {
                primaryTransducer = GetTransducerWithRouting(SpeechTestHandler.Instance.LastAcTransducer[0], fullMeasCond.SignalOutput1);
            }
            else
            {
                primaryTransducer = fullMeasCond.SignalOutput1;
            }

            desiredMeasCond.SignalOutput1 = primaryTransducer;


            TSignalOutput? secondaryTransducer;
            if (MeasCondHelper.IsAir(fullMeasCond.SignalOutput2))
            {
                secondaryTransducer = GetTransducerWithRouting(SpeechTestHandler.Instance.LastAcTransducer[1], fullMeasCond.SignalOutput2);
            }
            else
            {
                secondaryTransducer = fullMeasCond.SignalOutput2;
            }

            desiredMeasCond.SignalOutput2 = secondaryTransducer;

            // New TonePoint and SpeechPoint objects are built from the previous settings so the
            // tone and speech levels carry over unchanged.
            var desiredMeasurementSettings = new MeasurementSettings(desiredMeasCond, 
                                                                     new TonePoint(thePreviousMeasurementSettings.TonePoint),
                                                                     new SpeechPoint(thePreviousMeasurementSettings.SpeechPoint));

            Audiometer.SetMeasurementSettings(desiredMeasurementSettings);


            // This reads desiredMeasCond after the device call. If its primary output now differs
            // from the one requested, is an air output, and the requested one was not air, the air
            // output is rerouted to the requested output's side and the settings are sent a second
            // time.
            if(desiredMeasCond.SignalOutput1 != primaryTransducer && MeasCondHelper.IsAir(desiredMeasCond.SignalOutput1) && !MeasCondHelper.IsAir(primaryTransducer))
            {
                desiredMeasCond.SignalOutput1 = GetTransducerWithRouting(SpeechTestHandler.Instance.LastAcTransducer[0], primaryTransducer);
                Audiometer.SetMeasurementSettings(desiredMeasurementSettings);
                
            }

            // Same check for the secondary output, using remembered slot 1. It can cause another
            // resend after the primary one.
            if(desiredMeasCond.SignalOutput2 != secondaryTransducer && MeasCondHelper.IsAir(desiredMeasCond.SignalOutput2) && !MeasCondHelper.IsAir(secondaryTransducer))
            {
                desiredMeasCond.SignalOutput2 = GetTransducerWithRouting(SpeechTestHandler.Instance.LastAcTransducer[1], secondaryTransducer);
                Audiometer.SetMeasurementSettings(desiredMeasurementSettings);
            }

        }

        /// <summary>
        /// Returns the transducer family of desiredTransducer with the side taken from
        /// desiredRouting, or null if either is null. When the routing side is Unknown, as for the
        /// Otheraudio values and the single-output types, desiredTransducer comes back unchanged.
        /// Any value not listed throws.
        /// </summary>
        TSignalOutput? GetTransducerWithRouting(TSignalOutput? desiredTransducer, TSignalOutput? desiredRouting)
        {
            if (!desiredTransducer.HasValue || !desiredRouting.HasValue)
            {
                return null;
            }

            switch (desiredTransducer)
            {
                // Each family group lists its left, right and both-ear members plus one Otheraudio
                // value. That Otheraudio value maps into the family once a side is known.
                case TSignalOutput.Ac3:
                case TSignalOutput.Ac4:
                case TSignalOutput.Ac5:
                case TSignalOutput.OtheraudioAc3:
                    switch (GetRouting(desiredRouting))
                    {
                        case Routing.Left:
                            return TSignalOutput.Ac3;
                        case Routing.Right:
                            return TSignalOutput.Ac4;
                        case Routing.Binarural:
                            return TSignalOutput.Ac5;
                        default:
                            return desiredTransducer; 
                    }
                case TSignalOutput.Ac3bc:
                case TSignalOutput.Ac4bc:
                case TSignalOutput.Bingabg6bc:
                case TSignalOutput.OtheraudioAc5:
                    switch (GetRouting(desiredRouting))
                    {
                        case Routing.Left:
                            return TSignalOutput.Ac3bc;
                        case Routing.Right:
                            return TSignalOutput.Ac4bc;
                        case Routing.Binarural:
                            return TSignalOutput.Bingabg6bc;
                        default:
                            return desiredTransducer;
                    }
                case TSignalOutput.Abg1:
                case TSignalOutput.Abg2:
                case TSignalOutput.Abg3:
                case TSignalOutput.OtheraudioAcbonecontour7:
                    switch (GetRouting(desiredRouting))
                    {
                        case Routing.Left:
                            return TSignalOutput.Abg1;
                        case Routing.Right:
                            return TSignalOutput.Abg2;
                        case Routing.Binarural:
                            return TSignalOutput.Abg3;
                        default:
                            return desiredTransducer;
                    }
                case TSignalOutput.Aar1:
                case TSignalOutput.Aar2:
                case TSignalOutput.Aar3:
                case TSignalOutput.OtheraudioAR1:
                    switch (GetRouting(desiredRouting))
                    {
                        case Routing.Left:
                            return TSignalOutput.Aar1;
                        case Routing.Right:
                            return TSignalOutput.Aar2;
                        case Routing.Binarural:
                            return TSignalOutput.Aar3;
                        default:
                            return desiredTransducer;
                    }
                case TSignalOutput.Spl1:
                case TSignalOutput.Spl2:
                case TSignalOutput.Spl3:
                case TSignalOutput.OtheraudioSPL3343:
                    switch (GetRouting(desiredRouting))
                    {
                        case Routing.Left:
                            return TSignalOutput.Spl1;
                        case Routing.Right:
                            return TSignalOutput.Spl2;
                        case Routing.Binarural:
                            return TSignalOutput.Spl3;
                        default:
                            return desiredTransducer;
                    }
                    
                // These transducers have no left, right or both variants, so they are returned as
                // given whatever the routing.
                case TSignalOutput.Spr1:
                    return TSignalOutput.Spr1;

                case TSignalOutput.Dfpl:
                    return TSignalOutput.Dfpl;
                
                case TSignalOutput.Dfpl_Row_Base:
                    return TSignalOutput.Dfpl_Row_Base;

                case TSignalOutput.Aa:
                    return TSignalOutput.Aa;

                case TSignalOutput.Ffl:
                    return TSignalOutput.Ffl;

                default:
                    // Any TSignalOutput added to the enum must be placed in a group here and in
                    // GetRouting, or applying settings will throw.
                    throw new System.ArgumentOutOfRangeException($"ChangeTransducerTypeRetainRouting says: {desiredTransducer} is not a valid transducer.");
            }
        }

        /// <summary>
        /// Maps a transducer to its ear side. Members ending in 1 or 3 (Ac3, Ac3bc, Abg1, Aar1,
        /// Spl1) are Left; the next ones are Right; the third of each family is Binarural.
        /// Otheraudio and single-output values give Unknown, and null gives Unknown instead of
        /// throwing.
        /// </summary>
        Routing GetRouting(TSignalOutput? transducer)
        {
            if (!transducer.HasValue)
            {

                return Routing.Unknown;
            }

            switch (transducer)
            {
                case TSignalOutput.Ac3:
                case TSignalOutput.Ac3bc:
                case TSignalOutput.Abg1:
                case TSignalOutput.Aar1:
                case TSignalOutput.Spl1:
                    return Routing.Left;
                
                case TSignalOutput.Ac4:
                case TSignalOutput.Ac4bc:
                case TSignalOutput.Abg2:
                case TSignalOutput.Aar2:
                case TSignalOutput.Spl2:
                    return Routing.Right;

                case TSignalOutput.Ac5:
                case TSignalOutput.Bingabg6bc:
                case TSignalOutput.Abg3:
                case TSignalOutput.Aar3:
                case TSignalOutput.Spl3:
                    return Routing.Binarural;

                case TSignalOutput.OtheraudioSPL3343:
                case TSignalOutput.OtheraudioAc3:
                case TSignalOutput.OtheraudioAc5:
                case TSignalOutput.OtheraudioAcbonecontour7:
                case TSignalOutput.OtheraudioAR1:
                    return Routing.Unknown;

                case TSignalOutput.Spr1:
                case TSignalOutput.Dfpl:
                case TSignalOutput.Aa:
                case TSignalOutput.Dfpl_Row_Base:
                case TSignalOutput.Ffl:
                    return Routing.Unknown;
                default: 
                    throw new System.ArgumentOutOfRangeException($"GetRouting says: {transducer} is not a valid transducer.");
            }
        }

        /// <summary>
        /// Unknown makes GetTransducerWithRouting keep the requested transducer instead of picking
        /// a side variant.
        /// </summary>
        private enum Routing
        {
            Unknown,
            Left,
            Right,
            Binarural
        }

        /// <summary>
        /// Moves a predefined row's persisted condition one place down. The current result list ids
        /// are passed along, and rows that are not predefined are ignored. Virtual so subclasses
        /// can change reordering.
        /// </summary>
        protected virtual void PreDefDown(object sender, SpeechRowItemArgs e)
        {
            var speechRowEntry = e.SelectedItem;
            if (!speechRowEntry.IsPredefined)
            {
                return;
            }

            // Rows hold the predefined id, not its position, so the position in the persisted list
            // is looked up first.
            int index = Configuration.SpeechMeasurementSettings.SpeechMeasConds.GetIndex(speechRowEntry.IdPredefined_fk);
            Configuration.SpeechMeasurementSettings.SpeechMeasConds.MoveDown(index, e.ResultListIds);
        }

        protected virtual void PreDefUp(object sender, SpeechRowItemArgs e)
        {
            var speechRowEntry = e.SelectedItem;
            if (!speechRowEntry.IsPredefined)
            {
                return;
            }
            int index = Configuration.SpeechMeasurementSettings.SpeechMeasConds.GetIndex(speechRowEntry.IdPredefined_fk);
            Configuration.SpeechMeasurementSettings.SpeechMeasConds.MoveUp(index, e.ResultListIds);
        }

        /// <summary>
        /// Toggles predefined status. A predefined row is removed from the configuration by its id.
        /// Any other row is added, using the row's own condition for a measurement row or, for a
        /// blank row, the condition the audiometer currently has.
        /// </summary>
        protected void PreDefToggle(object sender, SpeechRowItemArgs e)
        {
            var speechRowEntry = e.SelectedItem;
            if (!speechRowEntry.IsPredefined)
            {
                    IMeasCond measCond;
                    if (speechRowEntry.IsMeasurement)
                    {
                        measCond = (MeasCond) speechRowEntry.MyTag;
                    }
                    else
                    {
                        IMeasurementSettings measurementSettings;
                        Audiometer.GetMeasurementSettings(out measurementSettings);
                        measCond = measurementSettings.MeasCond;
                    }
                    Configuration.SpeechMeasurementSettings.AddSpeechMeasCond(measCond);
                    return;
            }

            Configuration.SpeechMeasurementSettings.RemoveSpeechMeasCond(speechRowEntry.IdPredefined_fk);
        }

        /// <summary>
        /// Copies the current audiometer stimulus into the persisted condition of a predefined row.
        /// It then rebuilds the row's tag from the stored condition so the row shows what was
        /// saved.
        /// </summary>
        protected virtual void PreDefAssignStimulus(object sender, SpeechRowItemArgs e)
        {
            var speechRowEntry = e.SelectedItem;
            if (!speechRowEntry.IsPredefined)
            {
                return;
            }

            int index = Configuration.SpeechMeasurementSettings.SpeechMeasConds.GetIndex(speechRowEntry.IdPredefined_fk);

            var measurementSettings = Audiometer.GetMeasurementSettings();
            Configuration.SpeechMeasurementSettings.SpeechMeasConds.AssignStimulus(index, measurementSettings.MeasCond);
            e.SelectedItem.MyTag = Configuration.SpeechMeasurementSettings.SpeechMeasConds.MeasConds[index].ToMeasCond();
        }

        /// <summary>
        /// Same flow as PreDefAssignStimulus, but the persisted condition takes the transducer of
        /// the current audiometer condition instead of the stimulus.
        /// </summary>
        protected void PreDefAssignAcTransducer(object sender, SpeechRowItemArgs e)
        {
            var speechRowEntry = e.SelectedItem;
            if (!speechRowEntry.IsPredefined)
            {
                return;
            }

            int index = Configuration.SpeechMeasurementSettings.SpeechMeasConds.GetIndex(speechRowEntry.IdPredefined_fk);

            IMeasurementSettings measurementSettings = Audiometer.GetMeasurementSettings();
            Configuration.SpeechMeasurementSettings.SpeechMeasConds.AssignTransducer(index, measurementSettings.MeasCond);
            e.SelectedItem.MyTag = Configuration.SpeechMeasurementSettings.SpeechMeasConds.MeasConds[index].ToMeasCond();
        }

        protected virtual void OnRowSelectionChanged(object sender, SpeechRowItemArgs e)
        {
            var speechRowEntry = e.SelectedItem;
            UpdateTestHandler(speechRowEntry);
        }

        /// <summary>
        /// A null selection, for example when a selection is cleared, does nothing; otherwise the
        /// shared test handler is told what to display.
        /// </summary>
        protected void UpdateTestHandler(SpeechRowEntry selectedRow)
        {
            if (selectedRow == null)
            {
                return;
            }

            var speechMeasurement = GetSpeechMeasurementToDisplay(selectedRow);
            SpeechTestHandler.Instance.DisplaySpeechMeasurement(speechMeasurement);
        }

        /// <summary>
        /// Finds the data source measurement whose Index equals the row's measurement id. A missing
        /// measurement or an empty or null curve both give null, so rows without curve points show
        /// nothing.
        /// </summary>
        private ISpeechMeasurement GetSpeechMeasurementToDisplay(SpeechRowEntry speechRow)
        {
            var theSpeechMeasurement = SpeechDataSource.SpeechMeasurements.FirstOrDefault(speechMeasurement => speechMeasurement.Index == speechRow.IdSpeechMeasurement_fk);

            if (theSpeechMeasurement?.Curve != null && theSpeechMeasurement.Curve.Count > 0)
            {
                return theSpeechMeasurement;
            }
            return null;
        }



         /// <summary>
         /// Handles property names raised by the view model. Single row changes come with the row
         /// as sender, and a ResultList change walks every row. Other names are ignored.
         /// </summary>
         private void viewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
             if (e == null)
             {
                 return;
             }

             switch (e.PropertyName)
             {
                 // The following conditions deal with changes to a single row.
                 case "Row_InResultList":
                 case "Row_MyTag":
                 case "Row_IdPreDefined_fk":  // This flag is raised when we add a predefined row.
                     var row = sender as SpeechRowEntry;
                     if (row!= null)
                     {
                         FixupEnablePinning(row);
                     }
                     break;

                 case "ResultList":           // This flag is raised when we add a changes to a ResultList.  We have to check all the rows because we 
                                              // mightnot have ant idea as to what has actually changed.

                     foreach (var rowEntry in TheViewModel.ResultList)
                     {
                         FixupEnablePinning(rowEntry);
                     }
                     break;

                 default:
                     return;
             }
         }

         /// <summary>
         /// Every row reaching this method gets pinning switched on, whatever its state.
         /// </summary>
         void FixupEnablePinning(SpeechRowEntry row)
        {
            row.EnablePinning = true;

        }

        public event CommandEventHandler Command;

        /// <summary>
        /// Called by InfoChanged with the command name and payload. Virtual so subclasses can
        /// intercept commands before they reach listeners.
        /// </summary>
        protected virtual void FireCommand(object sender, CommandEventArgs e)
        {
            if (Command != null)
            {
                Command(sender, e);
            }
        }

        public event System.EventHandler<EventArgs<CPCommandDescriptor>> CommandRequest;

        /// <summary>
        /// Raises CommandRequest with this handler as sender, unlike FireCommand, which passes on
        /// the sender it is given.
        /// </summary>
        protected virtual void FireCommandRequest(EventArgs<CPCommandDescriptor> eventArgs)
        {
            if (CommandRequest != null)
            {
                CommandRequest(this, eventArgs);
            }
        }

        protected void TurnOnApplySettings()
        {
            TheViewModel.TurnOnApplySettings();
        }

        protected void TurnOffApplySettings()
        {
            TheViewModel.TurnOffApplySettings();
        }

        /// <summary>
        /// Rebuilds the rows from the given measurements, sorts them by the view model's current
        /// sort header, and lets the view model apply only the differences to its list.
        /// </summary>
        protected void FixUpMeasurements(IEnumerable<ISpeechMeasurement> speechMeasurements)
        {
            var rowEntries = GetRowEntries(speechMeasurements);

            var headerEntries = TheViewModel.GetSortHeader();
            var sortedRowEntries = RowEntriesSorter.SortResults(rowEntries, headerEntries);

            TheViewModel.UpdateChangesOnly(sortedRowEntries);
        }

        private List<SpeechRowEntry> GetRowEntries(IEnumerable<ISpeechMeasurement> speechMeasurements)
        {
            // The existing blank row, if any, is handed to the calculator together with predefined
            // rows built fresh from the persisted conditions.
            var emptyRow = TheViewModel.ResultList.FirstOrDefault(rowEntry => rowEntry.IsBlank);

            var predefinedRows = GetPredefinedRows(ThePersistedMeasConds);
            var rowEntriesCalculator = new RowEntriesCalculator(emptyRow, predefinedRows);
            var rowEntries = rowEntriesCalculator.GetRowEntries(speechMeasurements);

            return rowEntries;
        }

        /// <summary>
        /// Runs the predefined fixup directly on the view model's live collection, so rows are
        /// added and removed in place.
        /// </summary>
        internal List<SpeechRowEntry> FixupPredefinedRows_ResultList(IEnumerable<PersistedMeasCond> persistedMeasConds)
        {
            return FixupPredefinedRows(TheViewModel, persistedMeasConds);
        }

        /// <summary>
        /// Runs the same fixup on a new empty collection, so every predefined row is freshly
        /// created from its persisted condition.
        /// </summary>
        private List<SpeechRowEntry> GetPredefinedRows( IEnumerable<PersistedMeasCond> persistedMeasConds)
        {
            var rowEntries = new SpeechRowEntries(new System.Collections.ObjectModel.ObservableCollection<SpeechRowEntry>());
            return FixupPredefinedRows(rowEntries, persistedMeasConds);
        }

        /// <summary>
        /// Adds or refreshes one row for each persisted condition, matched on the predefined id. It
        /// then removes predefined rows that hold no measurement and whose id has no persisted
        /// condition, and returns the rows sorted by the view model's header. Example: with five
        /// rows and two persisted ids, a third orphaned predefined row is removed.
        /// </summary>
        private List<SpeechRowEntry> FixupPredefinedRows(IRowCollection rowEntries, IEnumerable<PersistedMeasCond> persistedMeasConds)
        {
            var pmcs = persistedMeasConds.ToList();

            foreach(var pmc in pmcs)
            {
                var preDefRow = rowEntries.QueryRows(row => row.IdPredefined_fk == pmc.SpeechRowId).FirstOrDefault();
                // The validated condition is applied to new and existing rows alike, so persisted
                // changes always overwrite the row's displayed condition.
                var measCond = pmc.ToValidatedMeasCond();

                if (preDefRow == null)
                {
                    var newPreDefRow = new SpeechRowEntry {IdPredefined_fk = pmc.SpeechRowId};
                    newPreDefRow.ApplyMeascondToResult(measCond);
                    // Count is read before adding, so the new row's Index is the position it will
                    // take at the end.
                    newPreDefRow.Index = rowEntries.Count;
                    rowEntries.AddToRows(newPreDefRow);
                    continue;
                }

                preDefRow.ApplyMeascondToResult(measCond);
            }

            // The index is taken over the full collection before filtering, so it matches the
            // position used when removing a row.
            var indexForeignKeys = rowEntries.Rows
                                                 .Select((rowEntry, index) => new { Index = index, RowEntry = rowEntry })
                                                 .Where(item => item.RowEntry.IsPredefined && !item.RowEntry.IsMeasurement)
                                                 .Select(item => new { Index = item.Index, ForeignKey = item.RowEntry.IdPredefined_fk })
                                                 .ToList();

            // Left outer join: a predefined id with no persisted condition pairs with null, and
            // only those entries are kept for removal.
            var extraIndexForeignKeys = from indexForeignKey in indexForeignKeys
                                 join pmc in pmcs on indexForeignKey.ForeignKey equals pmc.SpeechRowId into pmcgroup
                                 from pmc in pmcgroup.DefaultIfEmpty()
                                 where pmc == null
                                 select indexForeignKey;

            // Removing from the highest index down keeps the lower indices valid. Example: with
            // orphans at 2 and 5, taking 5 out first leaves 2 still pointing at the right row.
            foreach (var indexForeignKey in extraIndexForeignKeys.OrderByDescending(index => index.Index))
            {
                rowEntries.RemoveFromRows(indexForeignKey.Index);
            }
            
            var headerEntries = TheViewModel.GetSortHeader();
            return RowEntriesSorter.SortResults(rowEntries.Rows, headerEntries);

        }

        /// <summary>
        /// True only for a predefined row that holds no measurement yet and whose tag condition
        /// matches, so it can be filled by a new measurement.
        /// </summary>
        internal static bool IsEmptyPredefinedAndMatchesMeasCond(SpeechRowEntry rowEntry, IMeasCond measCond)
        {
            if (!rowEntry.IsPredefined || rowEntry.IsMeasurement)
            {
                return false;
            }
            return MatchesMeascond(rowEntry, measCond);
        }

        /// <summary>
        /// Assumes the row's tag holds an IMeasCond; the cast throws if the tag is some other type.
        /// </summary>
        protected static bool MatchesMeascond(SpeechRowEntry rowEntry, IMeasCond measCond)
        {
            var preDefinedMeasCond = (IMeasCond) rowEntry.MyTag;
            
            return MatchesMeascond(measCond, preDefinedMeasCond);
        }

        /// <summary>
        /// Compares conditions step by step and stops at the first difference: measurement type,
        /// ear states, stimulus transducer group, Condition1, and for SnrLoss only whether each is
        /// in quiet mode. Other SNR modes count as equal to each other, and a null on either side
        /// gives false.
        /// </summary>
        public static bool MatchesMeascond(IMeasCond measCond, IMeasCond preDefMeasCond)
        {
            if (preDefMeasCond == null ||
                measCond == null ||
                preDefMeasCond.SpeechMeasurementType != measCond.SpeechMeasurementType)
            {
                return false;
            }

            var earstateForPreDefinedMeasCond = GetEarstates(preDefMeasCond);
            var earstateForMeasCond = GetEarstates(measCond);

            if (earstateForPreDefinedMeasCond != earstateForMeasCond)
            {
                return false;
            }

            // The stimulus outputs are compared as transducer selections, not as exact outputs, so
            // the two conditions can use different routings of one headphone type.
            var preDefStimulusTransducer = MeasCondHelper.GetTransducerViaStimulusOutput(preDefMeasCond);  
            var stimulusTransducer = MeasCondHelper.GetTransducerViaStimulusOutput(measCond);  
            var isStimulusCorrect = DoStimulusTransducersMatch(preDefStimulusTransducer, stimulusTransducer);

            if (!isStimulusCorrect)
            {
                return false;
            }

            if (preDefMeasCond.Condition1 != measCond.Condition1)
            {
                return false;
            }

            if(preDefMeasCond.SpeechMeasurementType == SpeechMeasurementType.SnrLoss)
            {
                var isPreDefMeasCondInQuietMode = preDefMeasCond.SpeechMeasurementSnrMode == SnrMode.Quiet;
                var isMeasCondInQuietMode = measCond.SpeechMeasurementSnrMode == SnrMode.Quiet;

                if (isPreDefMeasCondInQuietMode != isMeasCondInQuietMode)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// UserSelectable, TdhEu and TdhUs count as one interchangeable group; Insert and FreeField
        /// need an exact match. Example: predefined TdhEu matches TdhUs, but Insert does not match
        /// TdhEu. Any other predefined value throws.
        /// </summary>
        static bool DoStimulusTransducersMatch(TransducerSelection preDefStimulusTransducer, TransducerSelection stimulusTransducer)
        {
            switch (preDefStimulusTransducer)
            {
                case TransducerSelection.UserSelectable:
                case TransducerSelection.TdhEu:
                case TransducerSelection.TdhUs:
                    return stimulusTransducer == TransducerSelection.UserSelectable || 
                           stimulusTransducer == TransducerSelection.TdhEu ||
                           stimulusTransducer == TransducerSelection.TdhUs;
                case TransducerSelection.Insert:
                case TransducerSelection.FreeField:
                    return preDefStimulusTransducer == stimulusTransducer;

                default:
                    throw new System.ArgumentOutOfRangeException("Unknown TransducerSelection :" + preDefStimulusTransducer);
            }
        }

        /// <summary>
        /// Returns the stimulus side as ear flags. When routing is contralateral and the other
        /// channel also carries the stimulus signal, the other side is OR-ed in, so stimulus in
        /// both ears gives both flags.
        /// </summary>
        public static EarStates GetEarstates(IMeasCond mc)
        {
            EarStates strme = MeasCondHelper.GetStimulusSide(mc);
            var SignalNotInStme = MeasCondHelper.GetOtherChannel(MeasCondHelper.GetStimulusChannel(mc));
            EarStates earstates = strme;
            if (MeasCondHelper.IsContralateralRouting(mc) && MeasCondHelper.IsChannelStimulusSignal(SignalNotInStme, mc))
            {
                EarStates signalNotInStments = MeasCondHelper.GetOtherSide(mc);
                earstates = strme | signalNotInStments;
            }
            return earstates;
        }

        // Choose either from speechRow or from configuration.SpeechMeasurementSettings
        // take FileSelection and WordListName from fullMeasCond if the selected file is not available
        private static MeasCond UpdateMeasCondWithRow(IMeasCond fullMeasCond, SpeechRowEntry speechRow, IConfiguration config)
        {
            // For a row that is not predefined the condition is taken from its tag; predefined
            // rows are rebuilt from configuration so stored edits win.
            var measCond = (MeasCond) speechRow.MyTag;
            if (speechRow.IsPredefined)
            {
                int preDefinedRowIndex = config.SpeechMeasurementSettings.SpeechMeasConds.GetIndex(speechRow.IdPredefined_fk);
                measCond = config.SpeechMeasurementSettings.SpeechMeasConds.MeasConds[preDefinedRowIndex].ToMeasCond();
            }

            // The file falls back only when the selection is neither in a word list nor a file on
            // disk. Word list name and file are then taken together from the current condition so
            // they stay in step.
            if (!SpeechMaterialHelper.IsFileSelectionInWordlist(measCond.FileSelection) &&
                !System.IO.File.Exists(measCond.FileSelection))
            {
                measCond.WordListName = fullMeasCond.WordListName;
                measCond.FileSelection = fullMeasCond.FileSelection;
            }

            return measCond;
        }

        /// <summary>
        /// Returns the row bound to a grid cell, or null when the sender is not a framework element
        /// or its data context is not a speech row.
        /// </summary>
        internal static SpeechRowEntry GetDataContext(object sender)
        {
            var gridCell = sender as FrameworkElement;
            if (gridCell == null)
            {
                return null;
            }

            return gridCell.DataContext as SpeechRowEntry;
        }
    }
}
