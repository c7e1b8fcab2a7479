/*
 * Hosts one of two Bekesy content views, fixed-frequency or sweep, in ContentView, chosen by the
 * configuration's ShowFixedTest flag. Each content view is created on first use and reused when
 * the flag changes. Setting Configuration or calling UpdateControl picks the view and passes the
 * configuration down to it, and UpdateView forwards a refresh. CanEndEditing aborts a running
 * Bekesy test before letting editing end.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BriteMex.GuiTools;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    public partial class WPFBekesyView : WPFCommonView, IWPFView
    {
        public static readonly DependencyProperty ContentViewProperty =
            DependencyProperty.Register("ContentView", typeof( UIElement ), typeof( WPFBekesyView ) );


        /// <summary>
        /// Lazy creates each view the first time it is selected and then keeps it, so switching
        /// back shows the same instance with its earlier state.
        /// </summary>
        private Lazy<BekesyFixedFrequency> BekesyFixedFrequencyInstance = new Lazy<BekesyFixedFrequency>(() => new BekesyFixedFrequency());
        private Lazy<BekesySweepFrequency> BekesySweepFrequencyInstance = new Lazy<BekesySweepFrequency>(() => new BekesySweepFrequency());

        private IConfiguration configuration;

        public WPFBekesyView()
        {
            InitializeComponent();
        }

        public UIElement ContentView
        {
            get { return (UIElement)GetValue( ContentViewProperty ); }
            set { SetValue( ContentViewProperty, value ); }
        }

        public IConfiguration Configuration
        {
            get { return configuration; }
            set
            {
                this.configuration = value;
                // UpdateControl already stores the configuration and pushes it to the content
                // view, so the next line repeats that assignment.
                UpdateControl(this.configuration);
                ( (IBekesyContentView)this.ContentView ).Configuration = configuration;
            }
        }

        public override void UpdateControl( IConfiguration config )
        {
            this.configuration = config;

            var showFixed = config.BekesyViewOptions.ShowFixedTest;

            SetupContentView( showFixed );
        }

        public override void UpdateView( IAudioMeasurement audiogram )
        {
            // ContentView stays null until UpdateControl or the Configuration setter first runs.
            if ( this.ContentView != null )
            {
                ( (IBekesyContentView)this.ContentView ).UpdateView();
            }
        }

        private void SetupContentView( bool showFixed )
        {
            if ( showFixed )
            {
                this.ContentView = this.BekesyFixedFrequencyInstance.Value;
            }
            else
            {
                this.ContentView = this.BekesySweepFrequencyInstance.Value;
            }

            ( (IBekesyContentView)this.ContentView ).Configuration = this.configuration;
        }

        /// <summary>
        /// Both paths return Success. The only difference is whether a running test is aborted
        /// first.
        /// </summary>
        public EndEditingResult CanEndEditing()
        {
            // Allow CanEndEditing to pass if the test is stopped
            if ( ! BekesyTestHandler.Instance.IsTestRunning )
            {
                return EndEditingResult.Success;
            }

            BekesyTestHandler.Instance.AbortTest();

            return EndEditingResult.Success;
        }
    }
}
