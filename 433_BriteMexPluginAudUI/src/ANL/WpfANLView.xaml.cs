/*
 * Hosts the ANL test view and wires it to its view model. Configuration, settings and measurement
 * updates go to the base view first and then to the view model. When the view model asks for a
 * folder, the view shows a folder browser and writes the chosen path back into the event
 * arguments. It also follows the audiometer's ConnectCompleted and tells the view model once a
 * connection succeeds.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using NorsaVel.WpfMvvm;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.AudiometerPanel;

namespace BriteMex.Plugin.Aud.UI.ANL
{
    /// <summary>
    /// Interaction logic for WpfANLView.xaml
    /// </summary>
    public partial class WpfANLView : WPFCommonView
    {
        public WpfANLView()
        {
            InitializeComponent();
            // DataContext must already be a WpfANLViewVM when InitializeComponent returns, since
            // the VM cast runs right here.
            VM.OpenFileDialogEvent += VM_OpenFileDialogEvent;
        }
        void VM_OpenFileDialogEvent(object sender, OpenFileDialogArgs e)
        {
            // Dir is both the start folder and the answer; a cancelled dialog leaves it null, not
            // the old path.
            e.Dir = OpenFileBrowser(e.Dir);
        }

        private WpfANLViewVM VM
        {
            get { return (WpfANLViewVM)DataContext; }
        }
        public override void Activate(bool activate)
        {
            base.Activate(activate);
        }

        public override IAudioDevice Audiometer
        {
            get { return base.Audiometer; }

            set
            {
                // Assigning the same device again is a no-op, which keeps ConnectCompleted from
                // being subscribed twice.
                if (Audiometer == value)
                    return;
                VM.Audiometer = value;

                // The old device is unhooked before it is replaced, so a device that was swapped
                // out no longer notifies this view.
                if (base.Audiometer != null)
                    Audiometer.ConnectCompleted -= Value_ConnectCompleted;
                base.Audiometer = value;

                if (value != null)
                    value.ConnectCompleted += Value_ConnectCompleted;
            }
        }
        void Value_ConnectCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // Reads the current device rather than sender; a completion that ends without a
            // connection is not forwarded.
            var value = Audiometer;

            if (value.Connected)
            {
                VM.AudiometerConnected();

            }
        }

        public override void UpdateControl(IConfiguration config)
        {

            // Base first, then the view model, the same order as the other two update overrides.
            base.UpdateControl(config);
            VM.UpdateControl(config);
        }

        public override void UpdateControl(IMeasurementSettings meas, IDeltaMeasurementSettings deltaMeas)
        {
            base.UpdateControl(meas, deltaMeas);
            VM.UpdateControl(meas, deltaMeas);
        }

        public override void UpdateView(IAudioMeasurement audiogram)
        {
            base.UpdateView(audiogram);
            VM.UpdateView(audiogram);
        }


        public string OpenFileBrowser(string InitialPath)
        {
            var dialog = new FolderBrowserDialog()
            {
                ShowNewFolderButton = false,
                Description = AudStringResources.Browse
            };
            // The root is moved to My Computer only when a start path is given, so that path lies
            // inside the browsable tree.
            if (!string.IsNullOrEmpty(InitialPath))
            {
                dialog.RootFolder = Environment.SpecialFolder.MyComputer;
                dialog.SelectedPath = InitialPath;
            }

            // Cancel or any other non-OK result yields null.
            if (GuiTools.WpfUtil.ShowFormsDialog(this, dialog) != System.Windows.Forms.DialogResult.OK)
                return null;
            return dialog.SelectedPath;
        }
    }
}
