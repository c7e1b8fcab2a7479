/*
 * A WinForms control stacks a hosted WPF audiometer status panel above a panel that holds one tone
 * graph view. The view is either the split or the combined variant, chosen from the configuration
 * at construction and rebuilt by ChangeView, which carries audiograms, actions and checked dates
 * over to the new instance. Commands raised by the view and by the box container are re-raised to
 * subscribers as ToneTmCommand, except the compare selection command, which is handled here. A
 * timer makes the masking symbols blink. The MaskingAssistant, FrequencyRange, BinauralMode and
 * SplitView setters raise ViewChanged only when the value actually changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using BriteMex.GuiTools;
using BriteMex.MeasureControl;
using IConfiguration = BriteMex.Plugin.Aud.Data.Configuration.IConfiguration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
    public class ToneTestModality : MeasureFormControl, IToneTestModality, ICommonTestModality
    {
        /// <summary>
        /// Runs once: on the first time the view becomes visible it unsubscribes itself, marks the
        /// box container initialized, and posts the container refresh to the message queue so it
        /// runs after the current message has been handled.
        /// </summary>
        private void _toneView_VisibleChanged(object sender, System.EventArgs e)
        {
            if (_boxContainer != null && _toneView.Visible)
            {
                _toneView.VisibleChanged -= _toneView_VisibleChanged;
                _boxContainer.Initialized = true;
                BeginInvoke(new MethodInvoker(() => _boxContainer.UpdateControl(_config)));
            }
        }

        /// <summary>
        /// One null element, so a WaitCallback passed to Postpone receives null as its state
        /// argument.
        /// </summary>
        private static readonly object[] EmptyArgs = new object[1];
        private ToneView _toneView;
        private IAudiometerPanelTone _audiometerPanelTone;
        private readonly IToneSymbolProvider _symbolProvider;
        private readonly TestModalityHelpProvider testModalityHelpProvider;
        private readonly IConfiguration _config;
        private readonly ILanguageSpecificSettings _languageSpecificSettings;
        private IAudioDevice _audiometer;
        private GraphViewMode _currentView;
        private UserViewBoxContainerTone _boxContainer;
        private bool _symbolVisible;
        private bool _flipFlop;
        private WinTimer _timer;
        private IContainer components;
        private WpfHost<AudiometerPanelWpf> containsAudiometerPanel;
        private Panel toneViewPanel;
        /// <summary>
        /// Defers a callback to the UI thread: a thread-pool item calls Invoke, which blocks that
        /// pool thread until the callback has finished on mainThread. The callback therefore never
        /// runs inside the caller's current call stack.
        /// </summary>
        internal static void Postpone(System.ComponentModel.ISynchronizeInvoke mainThread, WaitCallback callback)
        {
            ThreadPool.QueueUserWorkItem(delegate
            {
                mainThread.Invoke(callback, EmptyArgs);
            });
        }

        public IToneView ToneView => _toneView;

        public event EventHandler<System.EventArgs> ToneTmCommand;

        public void UpdateOverlaysSelection(IOverlaySelection overlaySelection)
        {
            _toneView.UpdateOverlaysSelection(overlaySelection);
        }

        /// <summary>
        /// Order matters: InitializeComponent must create the hosts before the WPF view model is
        /// read, and the box container must exist before the view that receives it is built. The
        /// ERAChanged subscription made here is removed again in Dispose.
        /// </summary>
        public ToneTestModality(IToneSymbolProvider symbolProvider, ILanguageSpecificSettings languageSpecificSettings, IAudioDevice audiometer, IConfiguration config)
        {
            _config = config;
            _currentView = config.ToneViewOptions.SplitView;
            _symbolProvider = symbolProvider;
            _config.PluginConfiguration.ERAConversion.ERAChanged += ERAConversion_ERAChanged;
            _languageSpecificSettings = languageSpecificSettings;
            _audiometer = audiometer;

            InitializeComponent();

            AutoScrollMinSize = DpiTools.Instance.GetDpiScaledMinScrollSize();

            _boxContainer = new UserViewBoxContainerTone(config);

            // Create/init _audiometerPanelTone based on WPF
            _audiometerPanelTone = (IAudiometerPanelTone)containsAudiometerPanel.WpfElement.GetViewModel();
            // Switch the shared WPF panel into tone mode before it receives the configuration.
            _audiometerPanelTone.SetIsToneToTrue();
            _audiometerPanelTone.PossiblySetConfiguration(config);

            containsAudiometerPanel.Dock = DockStyle.Top;

            if (!toneViewPanel.Controls.Contains(_toneView))
            {
                if (_config.ToneViewOptions.SplitView == GraphViewMode.Separate)
                {
                    toneViewPanel.Controls.Add(_toneView = new ToneViewSplit(symbolProvider, _boxContainer, languageSpecificSettings, config, audiometer, this));
                }
                else
                {
                    toneViewPanel.Controls.Add(_toneView = new ToneViewCombined(symbolProvider, _boxContainer, languageSpecificSettings, config, audiometer, this));
                }
                _toneView.CommandRequest += toneView_CommandRequest;
                _toneView.UICommandRequest += toneView_UICommandRequest;

                _toneView.Dock = DockStyle.Fill;
                _toneView.Visible = true;

                // Start the status panel in the same binaural mode as the freshly built view; the
                // BinauralMode setter keeps the two in step afterwards.
                _audiometerPanelTone.BinauralMode = _toneView.BinauralMode;
            }

            testModalityHelpProvider = new TestModalityHelpProvider(this, TM.Tone, audiometer);
            testModalityHelpProvider.SetHelp(Controls);
            TabStop = true;

            // For masking symbols
            components = new Container();
            // The timer is added to components so that Dispose(true) also disposes it.
            components.Add(_timer = WinTimer.CreateDefaultTimer(timer_Tick));

            // Connect a handler for any changes in the boxContainer
            _boxContainer.Command += boxContainer_Command;

            // Apply the initial compare selection, then hook the one-shot visibility handler last,
            // once the view is fully wired.
            _toneView.CompareSelectBoxChange();
            _toneView.VisibleChanged += _toneView_VisibleChanged;
        }

        /// <summary>
        /// Components, including the blink timer, are disposed only when disposing is true, but the
        /// ERAChanged handler is removed in every case. The view is a child of toneViewPanel, so
        /// base.Dispose disposes it through the control tree; here its handlers are only detached.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if (_toneView != null)
            {
                _toneView.CommandRequest -= toneView_CommandRequest;
                _toneView.UICommandRequest -= toneView_UICommandRequest;

                _toneView = null;
            }

            _config.PluginConfiguration.ERAConversion.ERAChanged -= ERAConversion_ERAChanged;

            _audiometer = null;

            if (_boxContainer != null)
            {
                _boxContainer.Command -= boxContainer_Command;
                _boxContainer.Dispose();
                _boxContainer = null;
            }

            base.Dispose(disposing);
        }

        #region Tone View

        /// <summary>
        /// Both view handlers re-raise the event with this control as sender and the original event
        /// args unchanged.
        /// </summary>
        private void toneView_CommandRequest(object sender, EventArgs<CPCommandDescriptor> e)
        {
            if (ToneTmCommand != null)
            {
                ToneTmCommand(this, e);
            }
        }
        
        private void toneView_UICommandRequest(object sender, CommandEventArgs e)
        {
            if (ToneTmCommand != null)
            {
                ToneTmCommand(this, e);
            }
        }

        #endregion

        #region Box Container

        /// <summary>
        /// While ToneTmCommand has no subscriber, nothing happens, not even the local compare
        /// refresh. CompareSelectCommand is consumed here and never forwarded.
        /// </summary>
        private void boxContainer_Command(object sender, CommandEventArgs e)
        {
            if (ToneTmCommand != null)
            {
                if (e.CommandName == "CompareSelectCommand")
                {
                    CompareSelectionChanged();
                }
                else
                {
                    ToneTmCommand(this, e);
                }
            }
        }

        #endregion

        private void CompareSelectionChanged()
        {
            _toneView.CompareSelectBoxChange();
        }

        /// <summary>
        /// A change of the ERA conversion setting makes the current view redraw with the new
        /// conversion type.
        /// </summary>
        private void ERAConversion_ERAChanged(object sender, EventArgs<EraChangedEventArgs> e)
        {
            _toneView.TriggerConversionTypeChange();
        }

        #region Masking

        #region Non Ild masking

        /// <summary>
        /// _flipFlop toggles on every tick. With the masking assistant off, _symbolVisible stays
        /// true. With it on, _symbolVisible follows _flipFlop, giving true, false, true, and so on.
        /// A redraw happens only when the value differs from the previous tick, so a steady state
        /// costs nothing.
        /// </summary>
        private void timer_Tick(object sender, System.EventArgs e)
        {
            bool old = _symbolVisible;
            _flipFlop = !_flipFlop;
            _symbolVisible = (false == MaskingAssistant) || _flipFlop;

            if ((old != _symbolVisible) && _toneView != null)
                _toneView.RedrawMasking(_symbolVisible);
        }

        #endregion

        #endregion

        /// <summary>
        /// Passes the visibility on to the current view.
        /// </summary>
        public void GraphVisible(bool visible)
        {
            if (visible && IsHandleCreated)
            {
                _toneView.GraphVisible(true);
            }
            else
            {
                _toneView.GraphVisible(visible);
            }
        }

        #region IToneTestModality Members

        public bool ShowMeasurementStatusPanel
        {
            get {return containsAudiometerPanel.Visible;}
            // Only hiding is animated, as a slide; showing the panel takes effect at once.
            set 
            {
                MeasurementPanelSlider.SlidePanel(containsAudiometerPanel, value);
            }
        }
        
        public bool MaskingAssistant
        {
            get {return _toneView.MaskingAssistant;}
            set
            {
                if (_toneView.MaskingAssistant == value)
                {
                    return;
                }
                _toneView.MaskingAssistant = value;
                OnViewChanged();
            }
        }

        public FrequencyRange FrequencyRange
        {
            get {return _toneView.FrequencyRange;}
            set
            {
                if (_toneView.FrequencyRange == value)
                {
                    return;
                }
                _toneView.FrequencyRange = value;
                OnViewChanged();
            }
        }

        /// <summary>
        /// ViewChanged is raised before the WPF panel is updated, so subscribers see the new mode
        /// in the view but may still see the old one in the panel.
        /// </summary>
        public BinauralMode BinauralMode
        {
            get
            {
                return _toneView.BinauralMode;
            }
            set
            {
                if (value != _toneView.BinauralMode)
                {
                    _toneView.BinauralMode = value;
                    OnViewChanged();
                    if (_audiometerPanelTone != null)
                    {
                        _audiometerPanelTone.BinauralMode = value;
                    }
                }
            }
        }

        public string Notes
        {
            get
            {
                return _toneView.Notes;
            }
            set
            {
                _toneView.Notes = value;
            }
        }
        public IAudiometerPanelTone AudiometerPanel
        {
            get
            {
                return _audiometerPanelTone;
            }
        }

        /// <summary>
        /// The getter returns the mode last applied here; the setter rebuilds the graph view when
        /// the mode differs.
        /// </summary>
        public GraphViewMode SplitView
        {
            get {return _currentView;}
            set {ChangeView(value);}
        }

        public bool ShowMaskingLevel
        {
            get {return _toneView.ShowMaskingLevel;}
            set {_toneView.ShowMaskingLevel = value;}
        }
        public event EventHandler ViewChanged;

        /// <summary>
        /// Subscribers receive null as event args.
        /// </summary>
        private void OnViewChanged()
        {
            if (ViewChanged != null)
            {
                ViewChanged(this, null);
            }
        }

        #region ChangeView

        /// <summary>
        /// Replaces the graph view with the other variant. The new mode is written to the
        /// configuration before the new view is built, which the new view receives. Audiograms and
        /// actions are copied from the old view before it is disposed. The old view's handlers are
        /// detached and it is removed from the panel first, so it raises no further commands.
        /// </summary>
        private void ChangeView(GraphViewMode newViewMode)
        {
            if (_currentView == newViewMode)
            {
                return;
            }

            _currentView = newViewMode;
            // Hides the old graph while it is being swapped out.
            _toneView.GraphVisible(false);

            var oldView = _toneView;
            var checkedDates = oldView.CheckedActionsTime; //remenber the checked dates

            _config.ToneViewOptions.SplitView = newViewMode;

            _toneView.CommandRequest -= toneView_CommandRequest;
            _toneView.UICommandRequest -= toneView_UICommandRequest;
            var oldViewParent = toneViewPanel;
            oldViewParent.Controls.Remove(oldView);

            if (newViewMode == GraphViewMode.Separate)
            {
                _toneView = new ToneViewSplit(_symbolProvider, _boxContainer, _languageSpecificSettings, _config, _audiometer, this);
            }
            else
            {
                _toneView = new ToneViewCombined(_symbolProvider, _boxContainer, _languageSpecificSettings, _config, _audiometer, this);
            }
            toneViewPanel.Controls.Add(_toneView);

            _toneView.UpdateMultiWeberControl_Enabled();
            _toneView.CommandRequest += toneView_CommandRequest;
            _toneView.UICommandRequest += toneView_UICommandRequest;
            _toneView.CurrentAudiograms = oldView.CurrentAudiograms;
            _toneView.AllActions = oldView.AllActions;
            oldView.Dispose();

            _toneView.Dock = DockStyle.Fill;
            _toneView.GraphVisible(true);

            // With a connected device, the current measurement settings set the new view's
            // stimulus marker, masking disk and signal output. Otherwise the third argument true
            // is passed with null settings and tone point.
            if (_audiometer.Connected)
            {
                IMeasurementSettings measSetting;
                _audiometer.GetMeasurementSettings(out measSetting);
                _toneView.UpdateView(measSetting.MeasCond);
                ToneView.DrawStimMarkerAndMaskingDisk(measSetting.MeasCond, measSetting.TonePoint, false);
                ToneView.CurrentSignalOutput = MeasCondHelper.GetStimulusOutput(measSetting.MeasCond);
            }
            else
                ToneView.DrawStimMarkerAndMaskingDisk(null, null, true);

            OnViewChanged();
            // Restored last, after the ViewChanged subscribers have run, so the remembered checked
            // dates are what remains selected.
            _toneView.CheckedActionsTime = checkedDates; //keep checked dates
        }

        #endregion

        public virtual void RefreshView()
        {
        }

        /// <summary>
        /// Never Call directly - only from IGuiTest. Otherwise, call IAudiogramManager.UpdateViews()
        /// </summary>
        public void UpdateView()
        {
            _toneView.UpdateView();
        }

        /// <summary>
        /// The box container is refreshed first, then the view redraws and takes the new
        /// configuration.
        /// </summary>
        public void UpdateControl(IConfiguration config)
        {
            if (_boxContainer != null)
            {
                _boxContainer.UpdateControl(config);
            }
            _toneView.UpdateView();
            _toneView.UpdateControl(config);
        }

        /// <summary>
        /// The warning text on the status panel is derived from the settings and the device's
        /// manual-entry flag; the box container receives both the full and the delta settings.
        /// </summary>
        public void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            TestModalityUtil.SetWarningTextFromTone(AudiometerPanel, measSettings, _audiometer.ManualEntry);
            _boxContainer.UpdateControl(measSettings, deltaMeasSettings);
        }

        #endregion

        /// <summary>
        /// The box container and then the graph view are updated with the same audiogram.
        /// </summary>
        public void UpdateViews(IAudioMeasurement audiogram)
        {
            _boxContainer.UpdateViews(audiogram);
            _toneView.UpdateViews(audiogram);
        }

        /// <summary>
        /// The fill panel is added before the top panel. WinForms docks controls from the last
        /// added to the first, so the 85-pixel status panel claims the top edge and the graph panel
        /// fills the rest.
        /// </summary>
        private void InitializeComponent()
        {
            containsAudiometerPanel = new WpfHost<AudiometerPanelWpf>();
            toneViewPanel = new Panel();
            SuspendLayout();
            //
            // containsAudiometerPanel
            //
            containsAudiometerPanel.Dock = DockStyle.Top;
            containsAudiometerPanel.Location = new Point(0, 0);
            containsAudiometerPanel.Name = "containsAudiometerPanel";
            containsAudiometerPanel.Size = new Size(800, 85);
            containsAudiometerPanel.TabIndex = 0;
            //
            // toneViewPanel
            //
            toneViewPanel.Dock = DockStyle.Fill;
            toneViewPanel.Location = new Point(0, 85);
            toneViewPanel.Name = "toneViewPanel";
            toneViewPanel.Size = new Size(800, 515);
            toneViewPanel.TabIndex = 1;
            toneViewPanel.TabStop = true;
            //
            // ToneTestModality
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoScroll = true;
            BackColor = Color.Transparent;
            Controls.Add(toneViewPanel);
            Controls.Add(containsAudiometerPanel);
            Name = "ToneTestModality";
            Size = new Size(800, 600);
            ResumeLayout(false);
        }
    }

    /// <summary>
    /// Hides a panel with the Win32 AnimateWindow call so that it slides out instead of vanishing.
    /// </summary>
    internal static class MeasurementPanelSlider
    {
        private static class NativeMethods
        {
            [DllImport("user32")]
            internal static extern bool AnimateWindow(IntPtr hWnd, int dwTime, AnimateStyles dwFlags);

            /// <summary>
            /// Flag values passed straight to AnimateWindow; they can be combined with bitwise OR.
            /// </summary>
            [System.Flags]
            internal enum AnimateStyles : int
            {
                Slide = 0x40000,
                Activate = 0x20000,
                Blend = 0x80000,
                Hide = 0x10000,
                Center = 0x00000010,
                HOR_Positive = 0x00000001,
                HOR_Negative = 0x00000002,
                VER_Positive = 0x00000004,
                VER_Negative = 0x00000008
            }
        }

        /// <summary>
        /// Animates only when a visible panel with a parent is being hidden: Slide, Hide and
        /// VER_Negative move it out from bottom to top over 100 ms. Visible is set afterwards in
        /// every case, so the control's own state matches the native window that AnimateWindow has
        /// already hidden.
        /// </summary>
        internal static void SlidePanel(Panel panel, bool newVisibility)
        {
            if (panel.Parent != null && panel.Visible && !newVisibility)
            {
                NativeMethods.AnimateWindow(panel.Handle, 100,
                    NativeMethods.AnimateStyles.Slide |
                    NativeMethods.AnimateStyles.Hide |
                    NativeMethods.AnimateStyles.VER_Negative);
            }

            panel.Visible = newVisibility;
        }
    }
}
