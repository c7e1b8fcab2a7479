using Suite = BriteMex; // the old root name of these namespaces
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UILibrary;

using BriteMex.MeasureControl;
using BriteMex.Plugin.Aud.Data.Configuration;

using Label = System.Windows.Controls.Label;
using Button = System.Windows.Controls.Primitives.ButtonBase;
using Control = System.Windows.Controls.Control;
using System.Windows.Input;
using System.Drawing;
using BriteMex.License;

namespace BriteMex.Plugin.Aud.UI
{
    // The WPF visibility: BriteMex.Plugin.Visibility (an outer namespace) would be found first.
    using Visibility = System.Windows.Visibility;

	public partial class PediatricPlayerPanel : BriteMex.MeasureControl.MeasureControl
	{
		public PediatricPlayerPanel()
		{
            // Bindings in the XAML use the path ViewModel.*, so the control is its own data
            // context and the view model must exist before InitializeComponent wires those
            // bindings.
            DataContext = this;
		    ViewModel = new PediatricPanelViewModel( AudService.Instance  != null ? AudService.Instance.Configuration : null );
		    ViewModel.CommandRequest += ViewModel_CommandRequest;
            // These are subscriptions on a singleton, so the panel stays referenced by VraDevices
            // for as long as that singleton lives; nothing in this class unsubscribes.
            VraDevices.Instance.Started += vra_Started;
		    VraDevices.Instance.Stopped += vra_Stopped;
			InitializeComponent();
            // Runs after InitializeComponent because it reads buttonMaskingOn's font, width and
            // content, which exist only once the XAML is loaded.
            ResizeTheFontSizeToShowAllContent(); 
		}

        /// <summary>
        /// Shrinks the masking button's font until its caption fits the button width, measured with
        /// GDI+ rather than WPF layout.
        /// </summary>
        private void ResizeTheFontSizeToShowAllContent()
        {
            Font currentFont = new Font("Microsoft Sans Serif", 11);

            Font buttonFontSize = new Font(buttonMaskingOn.FontFamily.ToString(), (float)buttonMaskingOn.FontSize);
            StringFormat currentStringFormatting = new StringFormat() 
            { 
                Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center 
            };
            TextMeasurer measurer = new TextMeasurer();

            SizeF size = measurer.MeasureString(buttonMaskingOn.Content.ToString(), buttonFontSize, currentStringFormatting);
            System.Drawing.Size standardPSize = new System.Drawing.Size((int)buttonMaskingOn.Width, (int)buttonMaskingOn.Height);

            // Each pass scales the size by width ratio and truncates to a whole number, e.g. 12pt
            // text measuring 120 against a 90 wide button gives 12 * 0.75 = 9pt. Truncation makes
            // each pass shrink by at least the ratio, so the loop ends unless the size reaches
            // zero, which Font rejects with an exception.
            while (size.Width > standardPSize.Width)
            {
                float ratio = standardPSize.Width / size.Width;
                float newSize = (int)(buttonFontSize.Size * ratio);
                buttonFontSize = new Font(buttonMaskingOn.FontFamily.ToString(), newSize);
                size = measurer.MeasureString(buttonMaskingOn.Content.ToString(), buttonFontSize, currentStringFormatting);
            }
            // The ratio compares GDI+ pixels with the WPF width, so the result only approximates a
            // fit.
            buttonMaskingOn.FontSize = buttonFontSize.Size;
        }

        void vra_Stopped()
        {
            // A stop clears all three lamps, since the handler is not told which location was
            // active.
            ViewModel.VraLeftOn = ViewModel.VraRightOn = ViewModel.VraCenterOn = false;
        }
        
        /// <summary>
        /// Only the started location is switched on; the others keep their state until vra_Stopped
        /// clears them.
        /// </summary>
        void vra_Started(VraAction vraAction)
        {
            switch (vraAction.Location)
            {
                case VraLocation.Center:
                    ViewModel.VraCenterOn = true;
                    break;
                case VraLocation.Right:
                    ViewModel.VraRightOn = true;
                    break;
                case VraLocation.Left:
                    ViewModel.VraLeftOn = true;
                    break;
            }
        }

        void ViewModel_CommandRequest(object sender, Suite.Plugin.EventArgs<CPCommandDescriptor> e)
        {
            // Channel.Value is read unconditionally, so the view model must always send a
            // descriptor whose channel has a value.
            OnCommand(e.Value.CommandID, e.Value.Argument, e.Value.Channel.Value);
        }

        #region Public Properties

        public double VuMeterLevel1
        {
            get { return vuMeter1.Level; }
            set { vuMeter1.Level = value; }
        }

        public double VuMeterLevel2
        {
            get { return vuMeter2.Level; }
            set { vuMeter2.Level = value; }
        }

        #endregion

        #region State Overrides

        /// <summary>
        /// The panel is visible only when all three flags hold; otherwise it is collapsed and takes
        /// no layout space.
        /// </summary>
        protected void UpdateVisibility()
        {
            Visibility = Connected && Supported && Licensed ? Visibility.Visible : Visibility.Collapsed;
        }

        #endregion

        #region Public Methods

        public void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            ViewModel.MeasurementSettings = measSettings;

            // The demo behaviour is recomputed only when the delta reports an audiometer change,
            // not on every settings update.
            if(deltaMeasSettings.Audiometer.HasValue)
            {
                VraDevices.Instance.DemoBehaviour = measSettings.Audiometer == Audiometers.Telema || measSettings.Audiometer == Audiometers.Diagnostic || measSettings.Audiometer == Audiometers.Astera;
            }

            var symbol = WpfToneSymbolProvider.Convert(measSettings, measSettings.TonePoint);
            ViewModel.CurrentSymbol = ((WpfSymbolProviderBase)WpfToneSymbolProvider.Instance).GetCachedUIElement(symbol, Colors.White, ToneShape.PointStatus.New);


        }

        public virtual void UpdateControl(IConfiguration config)
        {
            Connected = config.RuntimeState.ConnectionState == ConnectionState.Connected;
            Supported = EnumUtil.IsAstera(config.RuntimeState.DeviceCapabilities.Audiometer);
            // A null answer from the licence check counts as not licensed.
            Licensed = AudService.Instance.FeatureLicenseCntrl.IsFeatureEnabled(ControledFeatures.Audiogram_PediatricMode) ?? false;
            // The flags are set before the view model is told and before visibility is recomputed,
            // so both see the new state.
            ViewModel.OnConfigChanged();

            UpdateVisibility();
        }

        internal void UpdateSoundStatus(Suite.Plugin.Aud.Data.SoundStatusEventArgs status)
        {
            ViewModel.UpdateSoundStatus(status);
        }

        #endregion

        #region Virtual Channel
        public void SetStimulusDescription(string description)
        {
            LabelStimulusDescription.Content = description;
        }
        #endregion



        // ----------------------------------------------------
        // Private Properties
        // ----------------------------------------------------
        #region Private Properties

        protected bool Connected { get; private set; }
        protected bool Supported { get; private set; }
        protected bool Licensed { get; private set; }
        #endregion

        public PediatricPanelViewModel ViewModel { get; set; }

        private void button_Click(object sender, RoutedEventArgs e)
        {
            var channel = ViewModel.StimulusChannel;
            var channel2 = ViewModel.MaskingChannel;
            // The handler is attached at the outer StackPanel as ButtonBase.Click, so it receives
            // clicks from every button, including those inside storeResponsePanel, and dispatches
            // on the originating element's name. Renaming a button in XAML silently disables its
            // case.
            var destination = (Control) e.OriginalSource;
	        var pedSettings = BaseOptionsSingleton<AudNotificationID, PediatricMeasurementSettings>.Instance;
            switch (destination.Name)
            {
                case "buttonLevelDown":

                    // In the test selecton screen we should change the 1w softtouch encoder in stimchannel to change the level
                    OnCommand(CPCommandID.ToneDecrement, false, channel);
                    break;

                case "buttonLevelUp":
                    // In the test selecton screen we should change the 1w softtouch encoder in stimchannel to change the level
                    OnCommand(CPCommandID.ToneDecrement, true, channel);
                    break;

                case "buttonMaskLevelDown":

                    // In the test selecton screen we should change the 1w softtouch encoder in maskchannel to change the level

                    OnCommand(CPCommandID.ToneDecrement, false, channel2);
                    break;

                case "buttonMaskLevelUp":
                    // In the test selecton screen we should change the 1w softtouch encoder in maskchannel to change the level                    
                        OnCommand(CPCommandID.ToneDecrement, true, channel2);
                    break;

                case "buttonStimulusOn":
                    // Stimulus button is handled through the command interface, since
                    // it is important that the UI and the CP agree on the play state of
                    // the audiometer, particularly with regard to the hardware button thereon
                    // (on the lower right). We cannot maintain any privately known state pertaining
                    // to the play button, since this may be set by the hardware, thereby bypassing
                    // the 'ToggleButton' we are using. If the hardware button is pushed, then
                    // the UI, if left to it's own devices will fall out of sync with the actual
                    // play state.
                    break;
                case "buttonMaskingOn":
                    // Masking button is handled through the command interface, since
                    // it is important that the UI and the CP agree on the play state of
                    // the audiometer, particularly with regard to the hardware button thereon
                    // (on the lower right). We cannot maintain any privately known state pertaining
                    // to the play button, since this may be set by the hardware, thereby bypassing
                    // the 'ToggleButton' we are using. If the hardware button is pushed, then
                    // the UI, if left to it's own devices will fall out of sync with the actual
                    // play state.
                    break;

                case "buttonVraLeft":
                    // Start is attempted only when the click has just checked the button. If it
                    // throws or leaves the device inactive, the finally block unchecks the button
                    // so it never shows a lamp that is not running; any exception still
                    // propagates.
                    if (buttonVraLeft.IsChecked == true)
                    {
                        try
                        {
                            VraDevices.Instance.Start(pedSettings.VraConfiguration.Effect, pedSettings.VraConfiguration.Pattern, VraLocation.Left);
                        }
                        finally
                        {
                            if (!VraDevices.Instance.IsActive)
                                buttonVraLeft.IsChecked = false;
                        }
                    }
                    else
                    {
                        // Unchecking any one location button stops the VRA devices as a whole.
                        VraDevices.Instance.Stop(true);
                    }
                    break;

                case "buttonVraRight":

                    if (buttonVraRight.IsChecked == true)
                    {
                        try
                        {
                            VraDevices.Instance.Start(pedSettings.VraConfiguration.Effect, pedSettings.VraConfiguration.Pattern, VraLocation.Right);
                        }
                        finally
                        {
                            if (!VraDevices.Instance.IsActive)
                                buttonVraRight.IsChecked = false;
                        }
                    }
                    else
                    {
                        VraDevices.Instance.Stop(true);
                    }
                    break;

                case "buttonVraC":

                    if (buttonVraC.IsChecked == true)
                    {
                        try
                        {
                            VraDevices.Instance.Start(pedSettings.VraConfiguration.Effect, pedSettings.VraConfiguration.Pattern, VraLocation.Center);
                        }
                        finally
                        {
                            if (!VraDevices.Instance.IsActive)
                                buttonVraC.IsChecked = false;
                        }
                    }
                    else
                    {
                        VraDevices.Instance.Stop(true);
                    }
                    break;

                case "buttonStoreHeard":
                    // Store buttons act as momentary buttons: they are unchecked at once and each
                    // click records one response.
                    storeResponsePanel.buttonStoreHeard.IsChecked = false;
                    PediatricResponseDataHandler.Instance.StoreResponse(PediatricResponseType.Heard);
                    break;
                case "buttonStoreMaybeHeard":
                    storeResponsePanel.buttonStoreMaybeHeard.IsChecked = false;
                    PediatricResponseDataHandler.Instance.StoreResponse(PediatricResponseType.MaybeHeard);
                    break;
                case "buttonStoreNotHeard":
                    storeResponsePanel.buttonStoreNotHeard.IsChecked = false;
					PediatricResponseDataHandler.Instance.StoreResponse(PediatricResponseType.NotHeard);
                    break;
            }

        }

        public event EventHandler<Suite.Plugin.EventArgs<CPCommandDescriptor>> Command;
        public event EventHandler<EventArgs> UICommand;

        // ----------------------------------------------------
        // Protected Virtual Methods
        // ----------------------------------------------------
        #region Protected Virtual Methods

        protected void OnCommand(CPCommandID commandId, object argument, Channel channel)
        {
            if (Command != null)
                Command(this, new Suite.Plugin.EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(commandId, argument, channel)));
        }
        protected void OnCommand(CPCommandID commandId, object argument, VirtualChannel channel)
        {
            if (Command != null)
                Command(this, new Suite.Plugin.EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(commandId, argument, channel)));
        }
        protected void OnUICommand(EventArgs e)
        {
            if (UICommand != null)
                UICommand(this, e);
        }

        #endregion

        private void mouseEnterOrLeave(object sender, MouseEventArgs e)
        {
	        // Hover control only works when silence mode is shown; otherwise entering or leaving a
	        // button does nothing.
	        if (!AudService.Instance.Configuration.GeneralViewOptions.OnScreenControls.ShowSilenceMode)
	        {
				return;
	        }
            if (sender is ButtonBase)
            {
                ButtonBase button = sender as ButtonBase;
                if ((sender as ButtonBase).Name == "buttonMaskingOn")
                {
                    // Stimulus and masking toggle on both enter and leave, so passing across the
                    // button switches on and back off.
                    ViewModel.MaskingOn = !ViewModel.MaskingOn; ;
                }
                if (button.Name == "buttonStimulusOn")
                {
                     ViewModel.StimulusOn = !ViewModel.StimulusOn;
                }
            }
            // RepeatButton derives from ButtonBase, so the level buttons also pass the first
            // check, but their names match neither toggle, and on hover they act as one click.
            if (sender is RepeatButton)
            {
                button_Click(sender, e);
            }
           
        }
    }
}
