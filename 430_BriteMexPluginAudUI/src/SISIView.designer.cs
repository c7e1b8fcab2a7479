using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI;
using BriteMex.Utility;

using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.BaseGraph;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Diagnostics;
using BriteMex.GuiTools;
using BriteMex.Plugin.Aud.UI.WpfControls;

namespace BriteMex.Plugin.Aud.UI
{
	public class SISIView : SelectableUserControlNoDlgKeys, ISISIView, IView
	{
		internal sealed class SymbolToneShape : ToneShape
		{
			private readonly OverlappingContentsCordinator _overlappingContents;
			internal SymbolToneShape(bool combined, OverlappingContentsCordinator overlappingContents)
			{
				_overlappingContents = overlappingContents;
				Combined = combined;
			}
			protected override Image GetImage(IMeasCond measCond, ITonePoint tonePoint)
			{
				return SymbolProvider.GetImage(measCond, tonePoint);
			}
			protected override int GetSymbolHash(IMeasCond measCond, ITonePoint tonePoint)
			{
				return SymbolProvider.GetSymbolHash(measCond, tonePoint);
			}
			protected override Pen GetPen(IMeasCond measCond, ITonePoint tonePoint)
			{
				return SymbolProvider.GetPen(measCond, tonePoint);
			}
			protected override bool SymbolVisibile { get { return true; } }
			protected override SizeF GetOffset(IMeasCond measCond, EarStates dispSide, ITonePoint tonePoint, short audidx, SizeF imageSize)
			{
				int contents;
				int total;
				_overlappingContents.GetContents(dispSide, tonePoint.Freq1, tonePoint.Intensity1, audidx, out contents, out total);
				SpaceStatus spaceStatus = SpaceStatus.None;
				if (contents > 0)
				{
					spaceStatus = SpaceStatus.Left;
				}
				else if (total > 1)
				{
					spaceStatus = SpaceStatus.Right;
				}

				SizeF factors = SymbolProvider.GetOffsetFactor(measCond, tonePoint, spaceStatus);
				return new SizeF(imageSize.Width * factors.Width, imageSize.Height * factors.Height);
			}
		}
		public static IToneSymbolProvider SymbolProvider { get; private set; }

		private readonly ISISITestModality _testModality;

		private readonly AudiogramGraph _audiogramGraph;
		private IList<IToneAudiogram> _toneAudiograms;
		private readonly OverlappingContentsCordinator _overlappingContents;

		private readonly IAudioDevice _audiometer;
		private EarStates _selectedEar;
		private bool _bsaMode;
		private float _toneSymbolHeight;
		private bool _initialized;
		private IConfiguration _configuration;

		public event EventHandler<global::BriteMex.Plugin.EventArgs<CPCommandDescriptor>> CommandRequest;
		public event CommandEventHandler Command = delegate { };

		protected IAudioDevice Device;
		private float? _dpiScalingFactorY;
	
		public SISIView(IAudioDevice audiometer, IConfiguration config, ISISITestModality sisiTestModality, IToneSymbolProvider symbolProvider)
		{
			InitializeComponent();
			PlaceTables(config);
			_audiometer = audiometer;
			_configuration = config;
			_testModality = sisiTestModality;
			SymbolProvider = symbolProvider;

			_audiometer.ConnectedChanged += audiometer_ConnectedChanged;
			this.sisiPlayerPanel.Device = audiometer;

			_testModality.AudiometerPanel.AddSpinUpDownEventListener(SpinUpDownFreqency_IncreaseEvent, SpinUpDownId.Frequency, true);
			_testModality.AudiometerPanel.AddSpinUpDownEventListener(SpinUpDownFreqency_DecreaseEvent, SpinUpDownId.Frequency, false);

			_testModality.AudiometerPanel.AddButtonEventListener(this.ButtonStore_Click, ButtonId.Store, ButtonEventType.Clicked);
			this.sisiPlayerPanel.Command += this.sisiPlayerPanel_Command;

			this.sisiTableBlue.SiSiPointDelete += new SiSiPointDeleteHandler(sisiTableBlue_SiSiPointDelete);
			this.sisiTableRed.SiSiPointDelete += new SiSiPointDeleteHandler(sisiTableRed_SiSiPointDelete);
			this.sisiTableBlue.SISICurveDelete += new SISICurveDeleteHandler(sisiTableBlue_SISICurveDelete);
			this.sisiTableRed.SISICurveDelete += new SISICurveDeleteHandler(sisiTableRed_SISICurveDelete);

			this.sisiTableBlue.Audiometer = _audiometer;
			this.sisiTableRed.Audiometer = _audiometer;

			this.infoTable1.TextHasChanged += new EventHandler<BriteMex.Plugin.EventArgs<string, string>>((sender, args) =>
				{
					ILeftAndRightString ls = new TwoStrings();
					ls.Right = args.Value;
					ls.Left = args.Value1;
					this.Command(this, new CommandEventArgs("SisiCommentsChangeCommand", ls));
				});

			_overlappingContents = new OverlappingContentsCordinator();
			_selectedEar = EarStates.None;

			this.SuspendLayout();

			_audiogramGraph = new AudiogramGraph { Dock = DockStyle.Fill, BackColor = graphPanel.BackColor };
			this.graphPanel.Visible = true;
			this.graphPanel.Controls.Add(_audiogramGraph);
			this._audiogramGraph.Visible = true;
			var font = new Font("Microsoft Sans Serif", 11);
			SetGraphFont(_audiogramGraph, font);

			this.ResumeLayout();
		}

		public void PlayerCommandRequest(PlayerButtonID button)
		{
			this.sisiPlayerPanel.PlayerCommandRequest(button);
		}

		public SISIPlayerPanel PlayerPanel { get { return sisiPlayerPanel; } }

		#region Framework events

		private void audiometer_ConnectedChanged(object sender, EventArgs e)
		{
			UpdateControlVisibility();
		}

		#endregion

		#region UI Update

		private void UpdateControlVisibility()
		{
			sisiPlayerPanel.Visible = _audiometer != null && _audiometer.DeviceCapabilities.CanBeControlled && _audiometer.Connected && !_audiometer.ManualEntry;
		}

		private SymbolToneShape AudToShape(int index)
		{
			var shape = new SymbolToneShape(true, _overlappingContents)
				{
					SymbolHeightInYUnit = _toneSymbolHeight,
					Tag = index,
					MeasCond = new MeasCond(_toneAudiograms[index].MeasCond) { BSAMode = _bsaMode }
				};

			foreach (var tonePoint in _toneAudiograms[index].Curve)
			{
				if (tonePoint.Intensity1 != -32767)
				{
					shape.Add(tonePoint);
					_overlappingContents.RegisterPoint(shape.MeasCond, tonePoint.Freq1, tonePoint.Intensity1, 0, SymbolProvider.IsOffset(shape.MeasCond, tonePoint));
				}
			}
			return shape;
		}

		protected static void SetGraphFont(BaseGraph.BaseGraph graph, Font font)
		{
			graph.XAxis.Font = graph.YAxis.TickMarks.Font = graph.YAxis.Font = graph.XAxis.TickMarks.Font = graph.Font = font;
			var margins = graph.Margin;
			margins.Left = 35;
			graph.Margin = margins;
		}

		protected void UpdateShapesComplete()
		{
			_audiogramGraph.PerformExplicitPaint();
		}

		public void ClearAudiogram()
		{
			ClearGraph(this._audiogramGraph.Shapes);
			_overlappingContents.ClearRegisteredPoints();
		}

		protected static void ClearGraph(ShapeCollection shapes)
		{
			for (int i = 0; i < shapes.Count; i++)
			{
				if (shapes[i].Tag != null && shapes[i].Tag is System.Int32)
				{
					shapes.RemoveAt(i);
					i--;
				}
			}
		}

		#endregion

		#region ISISIView Members

		public FrequencyRange FrequencyRange
		{
			get { return _audiogramGraph.FrequencyRange; }
			set { _audiogramGraph.FrequencyRange = value; }
		}

		internal virtual void UpdateShape(int index, ToneShape shape)
		{
			ToneView.UpdateShape(shape, _audiogramGraph.Shapes);
		}

		public IList<IToneAudiogram> ToneAudiograms
		{
			get
			{
				return _toneAudiograms;
			}
			set
			{
				_toneAudiograms = value;

				ClearAudiogram();

				if (_toneAudiograms != null)
				{
					int count = _toneAudiograms.Count;
					for (int i = 0; i < count; i++)
					{
						UpdateShape(i, AudToShape(i));
					}
				}

				UpdateShapesComplete();
			}
		}

		public void ToneAudiogramChanged(int index)
		{
			// every curve's overlap counts are registered anew, as the setter does
			ToneAudiograms = ToneAudiograms;
		}

		public void GraphVisible(bool visible)
		{
			_audiogramGraph.Visible = visible;
		}

		public void OpenGraphContextMenu(GraphContextMenuMode menuMode)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		#endregion

		#region Events

		private void sisiPlayerPanel_Command(object sender, CommandEventArgs e)
		{
			OnCommandRequest((CPCommandDescriptor)e.Tag);
		}

		private void ButtonStore_Click(object sender, EventArgs e)
		{
			OnCommandRequest(new CPCommandDescriptor(CPCommandID.StoreAction));
		}

		void sisiTableBlue_SISICurveDelete(object obj, EventArgs e)
		{
			DeleteSISICurve(EarStates.Left);
		}

		void sisiTableRed_SISICurveDelete(object obj, EventArgs e)
		{
			DeleteSISICurve(EarStates.Right);
		}

		void sisiTableRed_SiSiPointDelete(object obj, SiSiPointToDeleteEventArgs SiSiPointToDelete)
		{
			DeleteSISIPoints(SiSiPointToDelete.Indx, EarStates.Right);
		}

		private void sisiTableBlue_SiSiPointDelete(object obj, SiSiPointToDeleteEventArgs SiSiPointToDelete)
		{
			DeleteSISIPoints(SiSiPointToDelete.Indx, EarStates.Left);
		}

		void DeleteSISIPoints(int indx, EarStates earState)
		{
			DeletePoint(indx, earState);
		}

		void DeleteSISICurve(EarStates earstates)
		{
			this.infoTable1.ValidateChildren();
			DeleteCurve(earstates);
		}

		#endregion

		private void OnCommandRequest(CPCommandDescriptor descriptor)
		{
			if (this.CommandRequest != null)
			{
				this.CommandRequest(this, new global::BriteMex.Plugin.EventArgs<CPCommandDescriptor>(descriptor));
			}
		}

		void SpinUpDownFreqency_DecreaseEvent(object sender, BriteMex.Plugin.EventArgs<bool> e)
		{
			ChangeMeasurementSetting(e.Value ? MeasurementSettingsChange.DWFrequencyLeft : MeasurementSettingsChange.DWFrequencyRight);
		}

		void SpinUpDownFreqency_IncreaseEvent(object sender, BriteMex.Plugin.EventArgs<bool> e)
		{
			ChangeMeasurementSetting(e.Value ? MeasurementSettingsChange.UPFrequencyLeft : MeasurementSettingsChange.UPFrequencyRight);
		}

		private void ChangeMeasurementSetting(MeasurementSettingsChange change)
		{
			try
			{
				_audiometer.ChangeMeasurementSetting(change);
			}
			catch (Exception ex)
			{
				ExceptionHandler.ShowExceptionDialog(ex);
			}
		}

		#region Properties

		public virtual EarStates SelectedEar
		{
			get { return _selectedEar; }
			set
			{
				if (_selectedEar != value)
				{
					_selectedEar = value;
				}
			}
		}

		public TSignalOutput CurrentSignalOutput
		{
			get
			{
				throw new Exception("The method or operation is not implemented.");
			}
			set
			{
				throw new Exception("The method or operation is not implemented.");
			}
		}

		public BinauralMode BinauralMode
		{
			get
			{
				throw new Exception("The method or operation is not implemented.");
			}
			set
			{
				throw new Exception("The method or operation is not implemented.");
			}
		}

		public String Notes { get { return string.Empty; } set { } }

		public String NotesPrefix { get { return string.Empty; } set { } }

		public void SetPta(PtaInfo ptaInfo)
		{
		}

		public void SetCptAma(int cptAmaLeft, int cptAmaRight)
		{
		}

		public void SetSii(int SiiLeft, int SiiRight)
		{
		}

		#endregion

		#region UpdateView

		public void UpdateControls(IMeasurementSettings meas, IDeltaMeasurementSettings delta)
		{
			if (delta.SisiPoint.Freq1.HasValue || delta.MeasCond.SignalOutput1.HasValue)
			{
				UpdateThresHoldLabel(meas, delta);
			}
			if (delta.SisiPoint.NoOfHits.HasValue || delta.SisiPoint.NoOfIncrements.HasValue)
			{
				this.sisiPlayerPanel.TotalCount = SpeechCountToString(meas.SisiPoint.NoOfHits, meas.SisiPoint.NoOfIncrements);
				this.sisiPlayerPanel.TotalScore = SpeechScoreToString(meas.SisiPoint.NoOfHits, meas.SisiPoint.NoOfIncrements) + "%";
			}


			this.sisiPlayerPanel.UpdateControls(meas, delta);
		}

		private void UpdateThresHoldLabel(IMeasurementSettings meas, IDeltaMeasurementSettings delta)
		{
			bool isFound = false;
			if (this.ToneAudiograms != null)
			{
				for (int i = 0; i < this.ToneAudiograms.Count; i++)
				{
					if (this.ToneAudiograms[i].MeasCond.ToneMeasurementType == ToneMeasurementType.Sisi && this.ToneAudiograms[i].MeasCond.Condition1 == THICondition.Start && this.ToneAudiograms[i].MeasCond.SignalOutput1.GetSide() == this.SelectedEar && this.ToneAudiograms[i].MeasCond.SignalOutput1.IsAir())
					{
						for (int j = 0; j < this.ToneAudiograms[i].CurvePoints.Count; j++)
						{
							if (this.ToneAudiograms[i].Curve[j].Freq1 == meas.TonePoint.Freq1)
							{
								thresholdLabel.Text = Convert.ToString(this.ToneAudiograms[i].Curve[j].Intensity1 / 10) + " dB";
								isFound = true;
							}
						}
					}
				}

			}
			if (!isFound)
			{
				thresholdLabel.Text = "-";
			}
		}

		public void Activate(bool activate) { }

		public void UpdateViews(IAudioMeasurement audiogram)
		{
			if (audiogram.Tone.AudiogramList.Count == 0)
			{
				this.thresholdLabel.Text = string.Empty;
				this.ClearAudiogram();
			}
			this.sisiTableBlue.UpdateViews(SisiAudiograms[EarStates.Left]);
			this.sisiTableRed.UpdateViews(SisiAudiograms[EarStates.Right]);
			this.infoTable1.LeftText = SisiAudiograms[EarStates.Left].Comment;
			this.infoTable1.RightText = SisiAudiograms[EarStates.Right].Comment;
		}

		public void UpdateControls(IConfiguration config)
		{
			_configuration = config;
			UpdateControlVisibility();
			ShowHideOnScreenControls();
			_bsaMode = config.PluginConfiguration.Localization.EnableBSA;

			PlaceTables(config);
			UpdateSymbolHeight();
		}

		protected virtual void UpdateSymbolHeight()
		{
			_toneSymbolHeight = ToneShape.SymbolSizeCombined * GeneralViewOptions.Instance.RelativeSymbolSize / 100f;
			ToneAudiograms = ToneAudiograms;
		}

		private void ShowHideOnScreenControls()
		{
			var visible = _audiometer != null && _audiometer.Connected && _audiometer.DeviceCapabilities.CanBeControlled && GeneralViewOptions.Instance.OnScreenControls.ShowOnScreenControls && !_audiometer.ManualEntry;

			this._testModality.AudiometerPanel.ControlsVisible = visible;
			this._testModality.AudiometerPanel.LeftEnableSilentMode = this._testModality.AudiometerPanel.RightEnableSilentMode = GeneralViewOptions.Instance.OnScreenControls.ShowSilenceMode;
		}

		public static String SpeechScoreToString(short? score, short totalCount)
		{
			if (score.HasValue && totalCount != 0)
			{
				if (score.Value > totalCount)
				{
					score = totalCount;
				}
				return Math.Round((double)score.Value / (double)totalCount * 100f).ToString(System.Globalization.CultureInfo.InvariantCulture);
			}
			return "0";
		}

		public SisiAudiograms SisiAudiograms { get; set; }

		static String SpeechCountToString(short score, short totalCount)
		{
			return score.ToString(System.Globalization.CultureInfo.InvariantCulture) + "/" + totalCount.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		public static String SpeechScoreToString(short score, short totalCount)
		{
			if (totalCount == 0)
			{
				return "0";
			}
			return Math.Round(((double)score) / (double)totalCount * 100).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
		#endregion

		#region Private and protected functions

		void DeletePoint(int index, EarStates earStates)
		{
			if (!CheckConnection())
			{
				return;
			}

			var sisiAudiogram = SisiAudiograms[earStates];
			var measCond = sisiAudiogram.MeasCond;
			ISisiPoint sisiPoint = sisiAudiogram.Curve[index];
			IMeasurementSettings meas;
			_audiometer.GetMeasurementSettings(out meas);
			var measurementSettings = new MeasurementSettings(measCond, (TonePoint)meas.TonePoint, null, new SisiPoint(sisiPoint), null, null, false);

			_audiometer.DeleteData(measurementSettings);
		}

		void DeleteCurve(EarStates earStates)
		{
			if (!CheckConnection())
			{
				return;
			}

			var sisiAudiogram = SisiAudiograms[earStates];
			var measCond = sisiAudiogram.MeasCond;
			IMeasurementSettings meas;
			_audiometer.GetMeasurementSettings(out meas);
			var measurementSettings = new MeasurementSettings(measCond, (TonePoint)meas.TonePoint, null, null, null, null, false);

			_audiometer.DeleteCurve(measurementSettings);
		}

		void PlaceTables(IConfiguration config)
		{
			if (config.PluginConfiguration.LookPatientInTheEye)
			{
				this.sisiTableRed.Location = new Point(2 * 8, 9);
				this.sisiTableBlue.Location = new Point((int)(this.sisiTableRed.Right + 7 * this.DpiScalingFactorY), 9);
			}
			else
			{
				this.sisiTableBlue.Location = new Point(2 * 8, 9);
				this.sisiTableRed.Location = new Point((int)(this.sisiTableBlue.Right + 7 * this.DpiScalingFactorY), 9);
			}
			if (!this._initialized)
			{
				this._initialized = true;
				this.RightSidePanel.Location = new Point((config.PluginConfiguration.LookPatientInTheEye ? this.sisiTableBlue.Right : this.sisiTableRed.Right) + 0x7, this.RightSidePanel.Location.Y);
			}
		}

		private bool CheckConnection()
		{
			return _audiometer.Connected && _audiometer.DeviceCapabilities.CanBeControlled;
		}

		protected float DpiScalingFactorY
		{
			get
			{
				if (!this._dpiScalingFactorY.HasValue)
				{
					using (Graphics graphics = this.CreateGraphics())
					{
						this._dpiScalingFactorY = graphics.DpiY / 96f;
						graphics.Dispose();
					}
				}
				return this._dpiScalingFactorY.Value;
			}
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_audiometer.ConnectedChanged -= audiometer_ConnectedChanged;
				_testModality.AudiometerPanel.RemoveSpinUpDownEventListener(SpinUpDownFreqency_IncreaseEvent, SpinUpDownId.Frequency, true);
				_testModality.AudiometerPanel.RemoveSpinUpDownEventListener(SpinUpDownFreqency_DecreaseEvent, SpinUpDownId.Frequency, false);
				_testModality.AudiometerPanel.RemoveButtonEventListener(this.ButtonStore_Click, ButtonId.Store, ButtonEventType.Clicked);
				this.sisiPlayerPanel.Command -= this.sisiPlayerPanel_Command;
				this.sisiTableBlue.SiSiPointDelete -= new SiSiPointDeleteHandler(sisiTableBlue_SiSiPointDelete);
				this.sisiTableRed.SiSiPointDelete -= new SiSiPointDeleteHandler(sisiTableRed_SiSiPointDelete);
				this.sisiTableBlue.SISICurveDelete -= new SISICurveDeleteHandler(sisiTableBlue_SISICurveDelete);
				this.sisiTableRed.SISICurveDelete -= new SISICurveDeleteHandler(sisiTableRed_SISICurveDelete);
				if (this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SISIView));
			this.graphPanel = new System.Windows.Forms.Panel();
			this.groupBoxThreshold = new System.Windows.Forms.GroupBox();
			this.thresholdLabel = new System.Windows.Forms.Label();
			this.RightSidePanel = new System.Windows.Forms.Panel();
			this.sisiPlayerPanel = new SISIPlayerPanel();
			this.infoTable1 = new InfoTable();
			this.sisiTableBlue = new BriteMex.Plugin.Aud.UI.SISITableForms("sisi.blue");
			this.sisiTableRed = new BriteMex.Plugin.Aud.UI.SISITableForms("sisi.red");
			this.groupBoxThreshold.SuspendLayout();
			this.RightSidePanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// graphPanel
			// 
			this.graphPanel.BackColor = System.Drawing.SystemColors.Window;
			resources.ApplyResources(this.graphPanel, "graphPanel");
			this.graphPanel.Name = "graphPanel";
			// 
			// groupBoxThreshold
			// 
			resources.ApplyResources(this.groupBoxThreshold, "groupBoxThreshold");
			this.groupBoxThreshold.Controls.Add(this.thresholdLabel);
			this.groupBoxThreshold.Name = "groupBoxThreshold";
			this.groupBoxThreshold.TabStop = false;
			// 
			// thresholdLabel
			// 
			resources.ApplyResources(this.thresholdLabel, "thresholdLabel");
			this.thresholdLabel.Name = "thresholdLabel";
			// 
			// RightSidePanel
			// 
			this.RightSidePanel.Controls.Add(this.graphPanel);
			this.RightSidePanel.Controls.Add(this.groupBoxThreshold);
			this.RightSidePanel.Controls.Add(this.sisiPlayerPanel);
			resources.ApplyResources(this.RightSidePanel, "RightSidePanel");
			this.RightSidePanel.Name = "RightSidePanel";
			// 
			// sisiPlayerPanel
			// 
			resources.ApplyResources(this.sisiPlayerPanel, "sisiPlayerPanel");
			this.sisiPlayerPanel.BackColor = System.Drawing.Color.Transparent;
			this.sisiPlayerPanel.Name = "sisiPlayerPanel";
			this.sisiPlayerPanel.TotalCount = "";
			this.sisiPlayerPanel.TotalScore = "";
			// 
			// infoTable1
			// 
			resources.ApplyResources(this.infoTable1, "infoTable1");
			this.infoTable1.Name = "infoTable1";
			this.infoTable1.Priority = 0;
			this.infoTable1.Type = BriteMex.Plugin.Aud.BoxType.Text;
			// 
			// sisiTableBlue
			// 
			this.sisiTableBlue.Audiometer = null;
			resources.ApplyResources(this.sisiTableBlue, "sisiTableBlue");
			this.sisiTableBlue.Name = "sisiTableBlue";
			this.sisiTableBlue.Position = BriteMex.Plugin.Aud.UI.TablePosition.Left;
			// 
			// sisiTableRed
			// 
			this.sisiTableRed.Audiometer = null;
			resources.ApplyResources(this.sisiTableRed, "sisiTableRed");
			this.sisiTableRed.Name = "sisiTableRed";
			this.sisiTableRed.Position = BriteMex.Plugin.Aud.UI.TablePosition.Right;
			// 
			// SISIView
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Window;

			this.Controls.Add(this.infoTable1);
			this.Controls.Add(this.RightSidePanel);
			this.Controls.Add(this.sisiTableBlue);
			this.Controls.Add(this.sisiTableRed);
			this.Name = "SISIView";
			this.groupBoxThreshold.ResumeLayout(false);
			this.RightSidePanel.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel graphPanel;
		private System.Windows.Forms.GroupBox groupBoxThreshold;
		private System.Windows.Forms.Label thresholdLabel;
		private SISIPlayerPanel sisiPlayerPanel;
		private SISITableForms sisiTableRed;
		private SISITableForms sisiTableBlue;
		private System.Windows.Forms.Panel RightSidePanel;
		private InfoTable infoTable1;
		#endregion
	}
}
