/*
 * Drives the level-adjustment page of a calibration for either reflex stimuli or probe tones,
 * chosen once by the reflexStimulus flag. Selecting a table row loads its correction, readings and
 * target level. While output is running, changing the selection restarts playback on the device
 * for the new row. Edits to the correction or to the final and frequency readings go both to the
 * row view model and to the matching level in the calibration read model, whose Played flags
 * decide when saving is allowed. The _myOwnChange flag marks updates made by the code itself, so
 * that loading a row neither writes back to the model nor prompts the user.
 */
namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
  using Jalvetro.Framework.DialogService.Interface;
  using NorsaVel.NumLib;
  using NorsaVel.WpfMvvm;
  using IxbeVel.Immittance.DeviceValues.Interface;
  using IxbeVel.Immittance.Interface;
  using IxbeVel.Immittance.Zodiac.Interface;
  using IxbeVel.Immittance.Zodiac.Interface.Calibration;
  using IxbeVel.Immittance.Zodiac.Interface.Calibration.Model;
  using IxbeVel.Immittance.ConfigurationSettings.Interface;
  using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
  using ValdaVan.Modules.Common.EventProcessing.Interface;
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Threading;
  using System.Threading.Tasks;
  using System.Windows;
  using System.Windows.Input;
  using System.Linq;

  /// <summary>
  /// Generic over the row type so reflex and probe-tone tables share this logic; rows are told
  /// apart at run time by testing for LevelEntryReflexVM or LevelEntryProbeToneVM.
  /// </summary>
  internal class LevelAdjustVM<LEVM> : CalibrationVMBase, IDisposable where LEVM : LevelEntryVM
  {
    /// <summary>
    /// Picks the reflex-stimulus path over the probe-tone path in every mode-dependent branch of
    /// this class, and is fixed at construction.
    /// </summary>
    private readonly bool _reflexStimulus;
    /// <summary>
    /// Selects the contralateral reflex levels in the read model and, when saving, a 25000 ms
    /// progress estimate instead of 1000 ms.
    /// </summary>
    private readonly bool _contra;
    private readonly ICalibrationReadModel _readModel;
    private readonly IDialogService _dialogService;

    /// <summary>
    /// Set while the code itself updates bound values, so the reading setters skip write-back and
    /// HLCalibration skips its confirmation, stop and command; SelectedIndex and SetHLCalibration
    /// clear it again afterwards.
    /// </summary>
    private bool _myOwnChange;

    public string IdentifierName { get; set; }

    public string TypeName { get; set; }

    /// <summary>
    /// Set when a correction changes and cleared after a successful save or a declined prompt;
    /// Leaving offers to save only while it is true.
    /// </summary>
    public bool ShowSaveDialog { get; set; }

    public ObservableLevelEntries<LEVM> Table { get; protected set; }

    public LevelAdjustVM(IEnumerable<LEVM> table, bool reflexStimulus, bool contra, IGUIMessenger messenger, IDeviceDetailsProvider deviceDetailsProvider, IZodiacDevice device, ICalibrationReadModel readModel, IDialogService dialogService)
      : base(messenger, deviceDetailsProvider, device)
    {
      this._readModel = readModel;
      this._reflexStimulus = reflexStimulus;
      this._contra = contra;
      this._dialogService = dialogService;

      this.CorrectionVM = new MultiUpdownVM();
      
      this.OutputStatus = StringResource.OutputStatusStopped;
      this.StartCommand = new DelegateCommand(this.StartCommandExecute);
      this.StopCommand = new DelegateCommand(this.StopCommandExecute);
      this.SaveCommand = new DelegateCommand(this.SaveCommandExecute);
      this.NextSignalCommand = new DelegateCommand(this.NextSignalCommandExecute);
      this.ChangeCouplerCommand = new DelegateCommand(this.ChangeCouplerCommandExecute);
      this.SelectCommand = new DelegateCommand<LEVM>(this.SelectCommandExecute);
      this.FinalReadingGotFocus = new DelegateCommand(this.FinalReadingGotFocusExecute);
      this.FrequencyReadingGotFocus = new DelegateCommand(this.FrequencyReadingGotFocusExecute);
      this.ShowRETSPL = reflexStimulus;

      this.Table = new ObservableLevelEntries<LEVM>(table);

      // Runs the full SelectedIndex setter with no row selected, which clears the readings, sets
      // the correction to 0 and shows "-" as target level; Table must already exist because the
      // setter loops over it.
      this.SelectedIndex = -1;
      this.IsRunning = false;
      this.FinalReading = double.NaN;
      this.FrequencyReading = double.NaN;
      this.ShowSaveDialog = false;

      // Goes through SetHLCalibration so the initial value raises no prompt and sends no HL
      // command.
      this.SetHLCalibration(false);
      // Subscribed only after the reset above, so setting CorrectionVM.Value to 0 there does not
      // reach the handler, which indexes Table by SelectedIndex.
      this.CorrectionVM.ValueChanged += this.CorrectionVM_ValueChanged;
      this.ShowHLOption = this._reflexStimulus;
    }

    /// <summary>
    /// Builds only the table, the correction control and the column flags; the read model, dialog
    /// service and commands are not assigned here.
    /// </summary>
    public LevelAdjustVM(IEnumerable<LEVM> table, bool reflexStimulus, bool contra)
    {
      this._reflexStimulus = reflexStimulus;
      this._contra = contra;
      this.ShowRETSPL = reflexStimulus;
      this.CorrectionVM = new MultiUpdownVM();
      this.ShowFinalReading = true;
      this.ShowMicCorr = true;
      this.Table = new ObservableLevelEntries<LEVM>(table);
    }

    /// <summary>
    /// Any of the three playing states marks output as running; every other state marks it stopped
    /// and blanks the target level.
    /// </summary>
    protected override void HandleEvent(CalibrationInfoUpdateEvent ev)
    {
      switch (ev.Info)
      {
      case CalibrationInfo.ReflexStimulusPlaying:
      case CalibrationInfo.LevelReflexStimulusPlaying:
      case CalibrationInfo.ProbeTonePlaying:
        this.IsRunning = true;
        this.OutputStatus = StringResource.OutputStatusPlaying;
        break;
      default:
        this.IsRunning = false;
        this.OutputStatus = StringResource.OutputStatusStopped;
        this.TargetLevel = "-";
        break;
      }

      // Next is offered only while playing and not on the last row: with 5 rows, index 3 enables
      // it and index 4 disables it.
      this.NextSignalEnabled = this.IsRunning && this.SelectedIndex < this.Table.Count - 1;
    }

    /// <summary>
    /// Shows a grid column at a fixed width of 85 or collapses it to 0.
    /// </summary>
    protected static GridLength ColWidth(bool shown)
    {
      return shown ? new GridLength(85) : new GridLength(0);
    }

    public GridLength ColWidthRETSPL { get; set; }

    public GridLength ColWidthMicCorr
    {
      get { return this.GetValue<GridLength>(); }
      set { this.SetValue(value); }
    }

    public GridLength ColWidthFinalReading
    {
      get { return this.GetValue<GridLength>(); }
      set { this.SetValue(value); }
    }

    public GridLength ColWidthFrequencyReading
    {
      get { return this.GetValue<GridLength>(); }
      set { this.SetValue(value); }
    }

    public int SelectedIndex
    {
      get { return this.GetValue<int>(); }

      set
      {
        // Stored first so StartPlaying and the checks below read the new index.
        this.SetValue(value);
        // Marks exactly the row at the new index as selected; -1 or an index past the end leaves
        // no row selected.
        for (int i = 0; i < this.Table.Count; i++)
          this.Table[i].Selected = value == i;

        // While output runs, moving the selection immediately plays the newly selected row.
        if (this.IsRunning)
          this.StartPlaying();

        this.NextSignalEnabled = this.IsRunning && this.SelectedIndex < this.Table.Count - 1;

        // The values below are loaded for display only; the flag keeps the reading setters from
        // writing them back.
        this._myOwnChange = true;
        if (value >= 0 && value < this.Table.Count)
        {
          this.CorrectionVM.Value = this.Table[this.SelectedIndex].Correction;
          double v = this.Table[this.SelectedIndex].FinalReading;
          // A row with no reading yet shows its TargetSPL as a suggested final reading.
          this.FinalReading = double.IsNaN(v)
                                ? this.Table[this.SelectedIndex].TargetSPL
                                : v;
          this.UpdateTargetLevel(this.Table[this.SelectedIndex].TargetSPL);
          double freq = this.Table[this.SelectedIndex].FrequencyReading;
          // Likewise an unread frequency defaults to the frequency the row's signal is expected to
          // have.
          this.FrequencyReading = double.IsNaN(freq)
                                    ? this.GetExpectedFrequency(this.Table[this.SelectedIndex])
                                    : freq;
        }
        else
        {
          this.CorrectionVM.Value = 0;
          this.FrequencyReading = double.NaN;
          this.FinalReading = double.NaN;
          this.UpdateTargetLevel(double.NaN);
        }
        this._myOwnChange = false;
      }
    }

    /// <summary>
    /// Gives the expected frequency: the number in a narrowband reflex type (Narrowband1000 gives
    /// 1000), NaN for other reflex types, or the probe tone of a probe-tone row.
    /// </summary>
    private double GetExpectedFrequency(LEVM evm)
    {
      if (this._reflexStimulus)
      {
        LevelEntryReflexVM reflexvm = evm as LevelEntryReflexVM;
        switch (reflexvm.SignalType)
        {
          case ReflexSignalType.Narrowband250: return 250;
          case ReflexSignalType.Narrowband500: return 500;
          case ReflexSignalType.Narrowband1000: return 1000;
          case ReflexSignalType.Narrowband2000: return 2000;
          case ReflexSignalType.Narrowband3000: return 3000;
          case ReflexSignalType.Narrowband4000: return 4000;
          case ReflexSignalType.Narrowband6000: return 6000;
          default: return double.NaN;
        }
      }
      return (evm as LevelEntryProbeToneVM).ProbeTone;
    }

    public bool ShowSavingProgress
    {
      get { return this.GetValue<bool>(); }
      protected set { this.SetValue(value); }
    }

    public int SavingProgress
    {
      get { return this.GetValue<int>(); }
      protected set { this.SetValue(value); }
    }

    public bool ShowHLOption
    {
      get { return this.GetValue<bool>(); }
      protected set { this.SetValue(value); }
    }

    public bool ShowRETSPL
    {
      get { return this.GetValue<bool>(); }
      protected set
      {
        this.SetValue(value);
        this.ColWidthRETSPL = ColWidth(value);
      }
    }

    public bool ShowFinalReading
    {
      get { return this.GetValue<bool>(); }
      set
      {
        this.SetValue(value);
        this.ColWidthFinalReading = ColWidth(value);
      }
    }

    public bool ShowFrequencyReading
    {
      get { return this.GetValue<bool>(); }
      set
      {
        this.SetValue(value);
        this.ColWidthFrequencyReading = ColWidth(value);
      }
    }

    public bool ShowMicCorr
    {
      get { return this.GetValue<bool>(); }
      set
      {
        this.SetValue(value);
        this.ColWidthMicCorr = ColWidth(value);
      }
    }

    public string MicCorrInfo
    {
      get { return this.GetValue<string>(); }
      set { this.SetValue(value); }
    }

    /// <summary>
    /// A null set hides the correction column, and GetMicCorr then treats every row's correction as
    /// 0.
    /// </summary>
    public void SetMicrophoneCorrections(MicrophoneCorrections miccorr)
    {
      if (miccorr != null)
      {
        this.ShowMicCorr = true;
        this.MicCorrInfo = (miccorr.GetShortInfo());
      }
      else
      {
        this.ShowMicCorr = false;
      }
    }

    public bool HLCalibration
    {
      get
      {
        return this.GetValue<bool>();
      }

      set
      {
        // A switch made by the user is confirmed first when any level was played or already has a
        // final reading; declining returns before the value is stored.
        if (!this._myOwnChange)
        {
          var levels = this.GetMyLevels();
          bool hasAtLeastOneResult = false;
          if (levels != null)
          {
            foreach (CalibrationSignalLevel item in levels)
            {
              if (item.Played || !double.IsNaN(item.FinalReading))
              {
                hasAtLeastOneResult = true;
                break;
              }
            }
          }
          if (hasAtLeastOneResult)
          {
            var result = this._dialogService.ShowMessageBox(StringResource.Question,
                StringResource.SwitchingBetweenHLSPLwarning,
                JalvetroMessageBoxButtons.YesNo);
            if (result != JalvetroMessageBoxResult.Yes)
            {
              return;
            }
          }
        }
        this.SetValue(value);
        // Only a user switch stops output and sends a CalibrationReflexLevelsHLCmd carrying the
        // new value and the quick-check and contra flags.
        if (!this._myOwnChange)
        {
          this.StopCommandExecute();
          this.Messenger.Send(new CalibrationReflexLevelsHLCmd(value, IsQuickCheck, this._contra));
        }
      }
    }

    /// <summary>
    /// Returns null when contra reflex levels have no current contra phone, or probe-tone mode has
    /// no probe calibration data; null disables saving and skips the HL prompt.
    /// </summary>
    private IEnumerable<CalibrationSignalLevel> GetMyLevels()
    {
      if (this._reflexStimulus)
      {
        if (this._contra && this._readModel.CurrentContraReflexPhone == null)
          return null;

        return this._readModel.ReflexLevels(this.IsQuickCheck, this._contra).Levels;
      }
      if (this._readModel.ProbeCalibrationData(this.IsQuickCheck) != null)
      {
        return this._readModel.ProbeToneSignalLevels(this.IsQuickCheck).Levels;
      }
      return null;
    }

    /// <summary>
    /// Sets HLCalibration without the confirmation, stop of output or HL command.
    /// </summary>
    public void SetHLCalibration(bool hl)
    {
      this._myOwnChange = true;
      this.HLCalibration = hl;
      this._myOwnChange = false;
    }

    public bool IsRunning
    {
      get { return this.GetValue<bool>(); }

      protected set
      {
        this.SetValue(value);
        // Each change of the running state recomputes whether Save is available.
        this.UpdateSaveEnabled();
      }
    }

    public bool NextSignalEnabled
    {
      get { return this.GetValue<bool>(); }
      protected set { this.SetValue(value); }
    }

    public string OutputStatus
    {
      get { return this.GetValue<string>(); }
      set { this.SetValue(value); }
    }

    public string TargetLevel
    {
      get { return this.GetValue<string>(); }
      set { this.SetValue(value); }
    }

    /// <summary>
    /// One decimal in HL mode, none otherwise: 85 shows as "85.0 dB SPL" or "85 dB SPL"; NaN shows
    /// "-".
    /// </summary>
    private void UpdateTargetLevel(double value)
    {
      if (double.IsNaN(value))
      {
        this.TargetLevel = "-";
      }
      else
      {
        this.TargetLevel = value.ToString(this.HLCalibration ? "F1" : "F0") + " dB SPL";
      }
    }

    /// <summary>
    /// Save is possible only when output is stopped and the level list exists with every entry
    /// Played; an empty non-null list also enables it, since no entry fails the check.
    /// </summary>
    private void UpdateSaveEnabled()
    {
      if (this.IsRunning)
      {
        this.SaveEnabled = false;
        return;
      }

      bool allvaluesavailable = true;

      var levels = this.GetMyLevels();
      if (levels != null)
      {
        foreach (CalibrationSignalLevel item in levels)
        {
          if (!item.Played)
          {
            allvaluesavailable = false;
            break;
          }
        }

        this.SaveEnabled = allvaluesavailable;
      }
      else
      {
        this.SaveEnabled = false;
      }
    }

    public bool SaveEnabled
    {
      get { return this.GetValue<bool>(); }
      protected set { this.SetValue(value); }
    }

    public string Coupler
    {
      get { return this.GetValue<string>(); }
      set { this.SetValue(value); }
    }

    /// <summary>
    /// True whenever CouplerChangeText is non-null.
    /// </summary>
    public bool CouplerChangeVisible
    {
      get { return this.CouplerChangeText != null; }
    }

    public string CouplerChangeText
    {
      get { return this.GetValue<string>(); }
      set { this.SetValue(value);}
    }

    /// <summary>
    /// Reassigning the shown value runs the setter with _myOwnChange clear, so a suggested value
    /// such as the TargetSPL default is committed to the row and read model once the field gets
    /// focus.
    /// </summary>
    private void FinalReadingGotFocusExecute()
    {
      this.FinalReading = this.FinalReading;
    }

    /// <summary>
    /// Commits the displayed frequency the same way, including the expected-frequency default.
    /// </summary>
    private void FrequencyReadingGotFocusExecute()
    {
      this.FrequencyReading = this.FrequencyReading;
    }

    public double FinalReading
    {
      get { return this.GetValue<double>(); }
      set
      {
        // Readings keep one decimal, e.g. 84.26 becomes 84.3, before being shown and stored.
        value = Math.Round(value, 1);
        this.SetValue(value);

        // User edits with a valid selected row go to both the row and the read-model level matched
        // by signal type or probe tone.
        if (!_myOwnChange && this.SelectedIndex >= 0 && this.SelectedIndex < this.Table.Count && Table[SelectedIndex] != null)
        { 
          if (this._reflexStimulus)
          {
            LevelEntryReflexVM evm = Table[SelectedIndex] as LevelEntryReflexVM;
            evm.FinalReading = value;
            var level = this._readModel.ReflexLevels(this.IsQuickCheck, this._contra).GetLevel(evm.SignalType);
            level.FinalReading = value;
          }
          else
          {
            LevelEntryProbeToneVM evm = Table[SelectedIndex] as LevelEntryProbeToneVM;
            evm.FinalReading = value;
            var level = this._readModel.ProbeToneSignalLevels(this.IsQuickCheck).GetLevel(evm.ProbeTone);
            level.FinalReading = value;
          }
        }
      }
    }

    public double FrequencyReading
    {
      get { return this.GetValue<double>(); }
      set
      {
        // Rounded and stored exactly as FinalReading is.
        value = Math.Round(value, 1);
        this.SetValue(value);

        if (!_myOwnChange && this.SelectedIndex >= 0 && this.SelectedIndex < this.Table.Count && Table[SelectedIndex] != null)
        { 
          if (this._reflexStimulus)
          {
            LevelEntryReflexVM evm = Table[SelectedIndex] as LevelEntryReflexVM;
            evm.FrequencyReading = value;
            var level = this._readModel.ReflexLevels(this.IsQuickCheck, this._contra).GetLevel(evm.SignalType);
            level.FrequencyReading = value;
          }
          else
          {
            LevelEntryProbeToneVM evm = Table[SelectedIndex] as LevelEntryProbeToneVM;
            evm.FrequencyReading = value;
            var level = this._readModel.ProbeToneSignalLevels(this.IsQuickCheck).GetLevel(evm.ProbeTone);
            level.FrequencyReading = value;
          }
        }
      }
    }

    public ICommand FinalReadingGotFocus
    {
      get { return this.GetValue<ICommand>(); }
      private set { this.SetValue(value); }
    }

    public ICommand FrequencyReadingGotFocus
    {
      get { return this.GetValue<ICommand>(); }
      private set { this.SetValue(value); }
    }

    public ICommand StartCommand
    {
      get { return this.GetValue<ICommand>(); }
      private set { this.SetValue(value); }
    }

    public ICommand StopCommand
    {
      get { return this.GetValue<ICommand>(); }
      private set { this.SetValue(value); }
    }

    public ICommand SaveCommand
    {
      get { return this.GetValue<ICommand>(); }
      private set { this.SetValue(value); }
    }

    public ICommand ChangeCouplerCommand
    {
      get { return this.GetValue<ICommand>(); }
      private set { this.SetValue(value); }
    }

    public ICommand NextSignalCommand
    {
      get { return this.GetValue<ICommand>(); }
      private set { this.SetValue(value); }
    }

    public ICommand SelectCommand
    {
      get { return this.GetValue<ICommand>(); }
      private set { this.SetValue(value); }
    }

    /// <summary>
    /// Defaults to the first row; IsRunning is still false then, so the setter does not play and
    /// StartPlaying is called explicitly.
    /// </summary>
    public void StartCommandExecute()
    {
      if (this.SelectedIndex < 0)
        this.SelectedIndex = 0;

      try
      {
        Application.Current.MainWindow.Cursor = Cursors.Wait;
        this.StartPlaying();
      }
      finally
      {
        // Reset in finally so the cursor is restored even if starting output throws.
        Application.Current.MainWindow.Cursor = null;
      }

    }

    /// <summary>
    /// Counts the mic correction only when its column is shown and the value is a number, otherwise
    /// 0; with the column hidden, 1.5 becomes 0.
    /// </summary>
    private double GetMicCorr(double correction)
    {
      if (ShowMicCorr && !double.IsNaN(correction))
        return correction;
      else
        return 0;
    }

    private void StartPlaying()
    {
      // No output without a valid row, which covers the -1 set by Stop.
      if (this.SelectedIndex < 0 || this.SelectedIndex >= this.Table.Count)
      {
        return;
      }

      if (this.Table[this.SelectedIndex] is LevelEntryReflexVM)
      {
        LevelEntryReflexVM evm = Table[SelectedIndex] as LevelEntryReflexVM;
        // A contralateral stimulus with probe A active moves the device to probe B before playing.
        if (this.ActiveProbe == ProbeType.A && evm.Contra)
          this.ZDev.ActiveProbe = ProbeType.B;

        // HL mode always requests 95; otherwise the level is TargetSPL minus RETSPL minus the mic
        // correction, e.g. 90 - 10 - 1.5 = 78.5.
        if (this.HLCalibration)
        {
          this.ZCal.LevelStartReflexStimulus(this.ActiveProbe, evm.Contra, evm.SignalType, 95);
        }
        else
        {
          this.ZCal.LevelStartReflexStimulus(this.ActiveProbe, evm.Contra, evm.SignalType, evm.TargetSPL - evm.RETSPL - GetMicCorr(evm.MicCorr));
        }

        // Marking the row active and the level Played is what later lets UpdateSaveEnabled enable
        // saving and makes HLCalibration ask before switching.
        evm.PlayedVM.Status = CalStatusEnum.Active;

        var level = this._readModel.ReflexLevels(this.IsQuickCheck, this._contra).GetLevel(evm.SignalType);
        level.Played = true;
      }
      else if (this.Table[this.SelectedIndex] is LevelEntryProbeToneVM)
      {
        LevelEntryProbeToneVM evm = Table[SelectedIndex] as LevelEntryProbeToneVM;
        // Probe tones have no RETSPL term, so only the mic correction is taken off the target.
        this.ZCal.LevelStartProbeTone(this.ActiveProbe, evm.ProbeTone, evm.TargetSPL - GetMicCorr(evm.MicCorr));

        evm.PlayedVM.Status = CalStatusEnum.Active;

        var level = this._readModel.ProbeToneSignalLevels(this.IsQuickCheck).GetLevel(evm.ProbeTone);
        level.Played = true;
      }
      else
      {
        throw new Exception("LevelOffSetAdjustVM.StartPlaying() says unknown state");
      }
    }

    /// <summary>
    /// Applies a new correction to the selected row, passes the new sensitivity to the device, then
    /// restarts output at the row's level so the change takes effect at once.
    /// </summary>
    private void CorrectionVM_ValueChanged(double value)
    {
      if (this.Table[this.SelectedIndex] is LevelEntryReflexVM)
      {
        LevelEntryReflexVM evm = Table[SelectedIndex] as LevelEntryReflexVM;
    
        var level = this._readModel.ReflexLevels(this.IsQuickCheck, this._contra).GetLevel(evm.SignalType);

        level.Correction_dB = value;
        // Rebuilt from SensitivityPreOffset each time, with the correction's sign flipped through
        // dBToAmp, so a new correction replaces the earlier one instead of adding to it.
        level.Sensitivity = level.SensitivityPreOffset * Functions.dBToAmp(-level.Correction_dB);

        evm.Sensitivity_dB1V = Utils.To_dB_SPL_1V(level.Sensitivity);
        evm.Correction = level.Correction_dB;
        this.ZCal.LevelSetSensitivityReflexStimulus(this.ActiveProbe, evm.Contra, evm.SignalType, level.Sensitivity);

        if (this.HLCalibration)
        {
          this.ZCal.LevelStartReflexStimulus(this.ActiveProbe, evm.Contra, evm.SignalType, 95);
        }
        else
        {
          this.ZCal.LevelStartReflexStimulus(this.ActiveProbe, evm.Contra, evm.SignalType, evm.TargetSPL - evm.RETSPL - GetMicCorr(evm.MicCorr));
        }

      }
      else if (this.Table[this.SelectedIndex] is LevelEntryProbeToneVM)
      {
        LevelEntryProbeToneVM evm = Table[SelectedIndex] as LevelEntryProbeToneVM;

        var level = this._readModel.ProbeToneSignalLevels(this.IsQuickCheck).GetLevel(evm.ProbeTone);

        level.Correction_dB = value;
        level.Sensitivity = level.SensitivityPreOffset * Functions.dBToAmp(-level.Correction_dB);

        evm.Sensitivity_dB1V = Utils.To_dB_SPL_1V(level.Sensitivity);
        evm.Correction = level.Correction_dB;
        this.ZCal.LevelSetSensitivityProbeTone(this.ActiveProbe, level.ProbeTone, level.Sensitivity);
        this.ZCal.LevelStartProbeTone(this.ActiveProbe, level.ProbeTone, level.TargetSPL - GetMicCorr(evm.MicCorr));
      }
      else
      {
        throw new Exception("LevelOffSetAdjustVM.CorrectionVM_ValueChanged() says unknown state");
      }

      // Marks unsaved changes so Leaving offers to save.
      this.ShowSaveDialog = true;
    }

    public void StopCommandExecute()
    {
      // Clearing the selection first also clears the shown readings and target level before output
      // stops.
      this.SelectedIndex = -1;
      this.ZCal.LevelStopOutput();
    }

    /// <summary>
    /// Saves sensitivities on a worker task while this thread waits, polling every 10 ms and
    /// pushing an estimated percentage to SavingProgress.
    /// </summary>
    public void SaveCommandExecute()
    {
      Application.Current.MainWindow.Cursor = Cursors.Wait;

      ManualResetEvent savingDoneSignal = new ManualResetEvent(false);

      this.ShowSavingProgress = true;
      Task saveTask = Task.Run(() =>
          {
            try
            {
              if (this._reflexStimulus)
                this.ZCal.LevelSaveReflexStimulusSensitivities(this.ActiveProbe, this._contra, this.ThisCalId);
              else
                this.ZCal.LevelSaveProbeToneSensitivities(this.ActiveProbe, this.ThisCalId);
            }
            finally
            {
              // Signalled in finally so the wait loop ends even when saving throws.
              savingDoneSignal.Set();
            }
          });

      Stopwatch watch = Stopwatch.StartNew();
      int estimatedMS = this._contra ? 25000 : 1000;
      while (!savingDoneSignal.WaitOne(10))
      {
        // Elapsed time over the estimate, wrapped by % 101 into 0..100: with contra, 12500 ms
        // gives 50 and 25250 ms wraps to 0; otherwise 500 ms gives 50.
        int percent = (int)((100 * watch.ElapsedMilliseconds / estimatedMS) % 101);
        Application.Current.Dispatcher.Invoke(()=> this.SavingProgress = percent, System.Windows.Threading.DispatcherPriority.Background);
      }

      Application.Current.MainWindow.Cursor = null;

      this.ShowSavingProgress = false;
      // Rethrows any save failure after the progress bar and cursor are reset; ShowSaveDialog then
      // stays set.
      saveTask.GetAwaiter().GetResult();
      this.ShowSaveDialog = false;
    }

    /// <summary>
    /// If output is running, the SelectedIndex setter plays the new row at once.
    /// </summary>
    public void NextSignalCommandExecute()
    {
      if (this.SelectedIndex < this.Table.Count)
        this.SelectedIndex++;
    }

    public MultiUpdownVM CorrectionVM { get; protected set; }

    private void SelectCommandExecute(LEVM result)
    {
    }

    private void ChangeCouplerCommandExecute()
    {
      // Calibration is aborted before the user is asked, so a No still leaves it aborted; Yes
      // moves the contra phone to the alternative of its current coupler.
      this.ZCal.AbortCalibration();
      var m = this._dialogService.ShowWarningMessageBox(StringResource.Warning,
                                                 StringResource.ChangeCouplerWarningQuestion,
                                                 JalvetroMessageBoxButtons.YesNo);
      if (m != JalvetroMessageBoxResult.Yes)
        return;

      this.ZCal.LevelChangeContraPhoneCalibrationCoupler(Utils.GetAlternativeCoupler(this._readModel.CurrentContraReflexPhone.Levels.Coupler));
    }

    /// <summary>
    /// Clears the selection, then offers to save pending corrections; returns true only when the
    /// save ran, and a No drops the pending-save flag.
    /// </summary>
    public override bool Leaving()
    {
      SelectedIndex = -1;
      if (this.ShowSaveDialog)
      { 
        var result = this._dialogService.ShowMessageBox(StringResource.SaveCalibration,
                                                        string.Format(StringResource.DoYouWantToSaveThe0CalibrationToThe1, this.TypeName, this.IdentifierName),
                                                        JalvetroMessageBoxButtons.YesNo);
        if (result == JalvetroMessageBoxResult.Yes)
        {
          this.SaveCommandExecute();
          return true;
        }
        else
        {
          this.ShowSaveDialog = false;
        }
      }
      return false;
    }
  }
}
