/*
 * Edits one set of microphone level corrections for the insert or the supra-aural side, as fixed
 * by _isInsert. The data is kept in a MicrophoneCorrections object and shown as a Table of
 * CorrectionEntryVM rows plus brand, model, serial and description. Data comes in from the
 * calibration read model through UpdateFromReadModel, both at construction and on each matching
 * CalibrationMicrophoneCorrectionUpdatedEvent. It goes out as a CalibrationMicrophoneCorrectionCmd
 * from SendUpdatesToReadModel after edits, import, sort and Dispose. MyOwnUpdate is raised while
 * loading, which blocks sends and incoming events so a load is not echoed back as a command.
 * Import and export read and write the object as XML through the dialog service.
 */
using Jalvetro.Framework.DialogService.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.ConfigurationSettings.Interface;
using IxbeVel.Immittance.Zodiac.Interface;
using IxbeVel.Immittance.Zodiac.Interface.Calibration.Model;
using NorsaVel.GenericXmlSerializer;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System;
using IxbeVel.Immittance.DeviceValues.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
	/// <summary>
	/// View model for level corrections (e.g. supra-aural or insert earphone)
	/// </summary>
	internal class LevelMicrophoneCorrectionsVM : CalibrationVMBase
	{
        private const string _fileExtension = ".acm";

		private readonly bool _isInsert;
        private readonly IDialogService _dialogService;
        private ICalibrationReadModel _readModel;

        /// <summary>
        /// True only during a load or an internal InUse change; while it is set,
        /// SendUpdatesToReadModel and HandleEvent return at once.
        /// </summary>
        protected bool MyOwnUpdate;

        /// <summary>
        /// Initialised here so the row and property setters have an object to write into even
        /// before any load.
        /// </summary>
        private MicrophoneCorrections _correction = new MicrophoneCorrections();

        /// <summary>
        /// Default constructor
        /// </summary>
        public LevelMicrophoneCorrectionsVM()
		{
            // Starts with one blank row; no read model, dialog service or commands are set up.
            Table = new ObservableCollection<CorrectionEntryVM>(new[]
            {
                new CorrectionEntryVM(double.NaN, double.NaN, this,0) ,

            });
		}

        /// <summary>
        /// Main constructor
        /// </summary>
        /// <param name="messenger"></param>
        /// <param name="deviceDetailsProvider"></param>
        /// <param name="device"></param>
        /// <param name="readModel"></param>
        /// <param name="dialogService"></param>
        /// <param name="isInsert"></param>
		public LevelMicrophoneCorrectionsVM(IGUIMessenger messenger, IDeviceDetailsProvider deviceDetailsProvider, IZodiacDevice device, ICalibrationReadModel readModel, IDialogService dialogService, bool isInsert) : base(messenger, deviceDetailsProvider, device)
		{
            _dialogService = dialogService;
            _isInsert = isInsert;

            _readModel = readModel;
            
			ExportCommand = new DelegateCommand(ExportCommandExecute);
			ImportCommand = new DelegateCommand(ImportCommandExecute);
            AddLineCommand = new DelegateCommand(AddLineCommandExecute);
            CleanupCommand = new DelegateCommand(CleanupCommandExecute);

			// Runs before the event registration, so the first load does not go through
			// HandleEvent.
			UpdateFromReadModel();

            Messenger.Register<CalibrationMicrophoneCorrectionUpdatedEvent>(this, HandleEvent);
		}

		public override void Dispose()
		{
			base.Dispose();
            // Pushes the final state when the view model is disposed.
            SendUpdatesToReadModel();
		}

        #region Messenger

        private void HandleEvent(CalibrationMicrophoneCorrectionUpdatedEvent ev)
        {            
            if (MyOwnUpdate)
            {
                return;
            }

            // Events for the other side (insert versus supra-aural) are ignored.
            if (ev.IsInsert == _isInsert)
            {
                UpdateFromReadModel();
            }
        }
#endregion

        /// <summary>
        /// Make this control represent the latest data in the read model
        /// </summary>
        private void UpdateFromReadModel()
        {
            MyOwnUpdate = true;

            var correction = _isInsert ? _readModel.MicrophoneCorrectionInsert : _readModel.MicrophoneCorrectionSupra;
            // When the read model holds nothing for this side, InUse becomes false. The previous
            // _correction, or a new empty one, stays in place so its values can still be edited.
            InUse = correction != null;
            _correction = correction ?? (_correction ?? new MicrophoneCorrections());

            int i = 0;
            // Indexes are numbered 0, 1, 2, ... in list order before NaN rows are removed, so
            // Index values can have gaps. GetLastIndex reads the last row's Index, not the row
            // count.
            var table = _correction.Corrections.Select(c => new CorrectionEntryVM(c.Frequency, c.Response, this, i++)).ToList();
                
            // remove invalid entries
            table.RemoveAll(c => double.IsNaN(c.Frequency)  || double.IsNaN(c.Correction));
            Table = new ObservableCollection<CorrectionEntryVM>(table);

            // These setters also write back into _correction and call SendUpdatesToReadModel,
            // which does nothing while MyOwnUpdate is true.
            Brand = _correction.Brand;
            Model = _correction.Model;
            Serial = _correction.Serial;
            Description = _correction.Description;

            MyOwnUpdate = false;
        }

        /// <summary>
        /// Export the model to XML
        /// </summary>
        private void ExportCommandExecute()
        {
            ISaveFileDialog dialog = _dialogService.GetSaveFileDialog();

            dialog.DefaultExt = _fileExtension;
            dialog.Filter = StringResource.MicrophoneCorrectionFileFilter + "| *" + _fileExtension;
            dialog.Title = StringResource.MicrophoneCorrectionExportDialog;

            var time = dialog.ShowDialog();
            // ShowDialog returns a nullable bool, so both false and null count as cancelled.
            if (time == true)
            {
                GenericXmlSerializer.ObjectToXmlFile(_correction, dialog.FileName);
            }
        }

        /// <summary>
        /// Import model from XML
        /// </summary>
        private void ImportCommandExecute()
        {
            IOpenFileDialog dialog = _dialogService.GetOpenFileDialog();
            dialog.DefaultExt = _fileExtension;
            dialog.Filter = StringResource.MicrophoneCorrectionFileFilter + "| *" + _fileExtension;
            dialog.Title = StringResource.MicrophoneCorrectionImportDialog;

            var time = dialog.ShowDialog();
            if (time == true)
            {
                // Only _correction is replaced here; Table and the text properties change when
                // UpdateFromReadModel next runs.
                _correction = GenericXmlSerializer.XmlFileToObject<MicrophoneCorrections>(dialog.FileName);
                if (!InUse)
                {
                    // The flag stops the InUse setter from sending, so only the single command
                    // below goes out.
                    MyOwnUpdate = true;
                    InUse = true;
                    MyOwnUpdate = false;
                }

                SendUpdatesToReadModel();
            }
        }

        /// <summary>
        /// Find index of last row in table
        /// </summary>
        /// <returns></returns>
        private int GetLastIndex()
        {
            var row = Table.LastOrDefault();
            if (row != null)
            {
                return row.Index;
            }

            // Returning -1 for an empty table makes the next added row get Index 0.
            return -1;
        }

        /// <summary>
        /// Add empty row to end of table
        /// </summary>
        private void AddLineCommandExecute()
        {
            Table.Add(new CorrectionEntryVM(double.NaN, double.NaN, this, GetLastIndex() + 1));
        }

        private int Compare(CorrectionEntryVM a, CorrectionEntryVM b)
        {
            // The difference is truncated to int, so frequencies less than 1 apart compare as
            // equal: 1000 and 1000.5 give (int)(-0.5) = 0.
            return (int) (a.Frequency - b.Frequency);
        }

        /// <summary>
        /// Sort data by frequency
        /// </summary>
        private void CleanupCommandExecute()
		{
			// Only the model list is reordered; the rows in Table keep their order until the next
			// load.
			_correction.Corrections = _correction.GetSortedCorrections();
			SendUpdatesToReadModel();
		}

		private void SendUpdatesToReadModel()
		{
			if (MyOwnUpdate)
			{
				return;
			}

			if (Messenger == null)
			{
				return;
			}

			// When InUse is false, the command carries null instead of the corrections, together
			// with the flag.
			Messenger.Send(new CalibrationMicrophoneCorrectionCmd(_isInsert, InUse ? _correction : null, InUse));
		}

        #region properties

        //The "list" commands
		public ICommand ExportCommand
        {
            get { return GetValue<ICommand>(); }
            private set { SetValue(value); }
        }

        public ICommand ImportCommand
        {
            get { return GetValue<ICommand>(); }
            private set { SetValue(value); }
        }

        public ICommand AddLineCommand
        {
            get { return GetValue<ICommand>(); }
            private set { SetValue(value); }
        }

        public ICommand CleanupCommand
        {
            get { return GetValue<ICommand>(); }
            private set { SetValue(value); }
        }
       
        public string Brand
        {
            get { return GetValue<string>(); }
            set 
            { 
                SetValue(value);
                _correction.Brand = value;
                SendUpdatesToReadModel();
            }
        }

        public string Model
        {
            get { return GetValue<string>(); }
            set 
            { 
                SetValue(value);
                _correction.Model = value;
                SendUpdatesToReadModel();
            }
        }

        public string Serial
        {
            get { return GetValue<string>(); }
            set 
            { 
                SetValue(value);
                _correction.Serial = value;
                SendUpdatesToReadModel();
            }
        }

        public string Description
        {
            get { return GetValue<string>(); }
            set 
            { 
                SetValue(value);
                _correction.Description = value;
                SendUpdatesToReadModel();
            }
        }

        public bool InUse
        {
            get { return GetValue<bool>(); }
            set 
            { 
                // Sends the new state unless MyOwnUpdate is set.
                SetValue(value);                
                SendUpdatesToReadModel();
            }
        }
        /// <summary>
		/// Called from CorrectionEntryVM if either value was changed
		/// </summary>
		/// <param name="entry"></param>
		public void EntryChanged(CorrectionEntryVM entry)
		{
			// A half-filled row is skipped, so nothing is sent until both values are filled in or
			// both are cleared. Example: a new row gets Frequency 1000 while Correction is still
			// NaN, so no command is sent. Once Correction is set, the whole table is sent.
			if (entry.IsEmpty || entry.IsValid)
			{
				if (entry.IsEmpty)
				{
					Table.Remove(entry);
				}
				// The model list is rebuilt from every remaining row in Table, in table order.
				_correction.Corrections = Table.Select(c => new Correction() { Frequency = c.Frequency, Response = c.Correction }).ToList();				
				SendUpdatesToReadModel();
			}
		}

		/// <summary>
		/// Called from CorrectionEntryVM when user hits return key
		/// </summary>
		/// <param name="entry"></param>
		public void EntryEnterKeyPressed(CorrectionEntryVM entry)
		{
			// if last line in table -> add new row to enable easy data entry
			if (GetLastIndex() == entry.Index)
			{
				AddLineCommandExecute();
			}
		}

        public ObservableCollection<CorrectionEntryVM> Table
        {
            get { return GetValue<ObservableCollection<CorrectionEntryVM>>(); }
            set { SetValue(value); }
        }
        #endregion
    }
}
