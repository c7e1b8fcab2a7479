/*
 * Shows one button that displays a Stenger result and reports clicks as a command. The modality
 * passed to the constructor decides whether UpdateControl(IAudioMeasurement) reads the tone or the
 * speech result, which sets the button text. UpdateControl(IConfiguration) enables the button only
 * while the connection state is Active. A click passes the box's own Tag to OnCommand.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
    public class StengerBoxForms : UserViewBox
    {
        /// <summary>
        /// Set once in the constructor. TM.Tone selects the tone result, and any other value
        /// selects the speech result.
        /// </summary>
        private readonly TM modality;

        private IContainer components;
        private GroupBox GroupBoxStenger;
        private UserViewBoxButton StengerButton;

        public StengerBoxForms(TM modality)
        {
            // Must run before the event wiring below, because StengerButton is null until
            // InitializeComponent creates it.
            InitializeComponent();

            this.StengerButton.MouseLeave += this.onMouseLeaving;
            this.StengerButton.Click += this.stengerButton_Click;
            this.StengerButton.MouseEnter += this.onMouseEntering;

            this.type_ = BoxType.Stenger;
            this.priority_ = 4;
            this.modality = modality;
        }

        public override void UpdateControl(IAudioMeasurement measData)
        {
            BriteMex.Data.Audiogram.Aud200_2.StengerResult stengerResult;

            if (modality == TM.Tone)
            {
                stengerResult = measData.StengerTone;
            }
            else
            {
                stengerResult = measData.StengerSpeech;
            }

            // A result outside these three cases leaves the previous button text unchanged.
            switch (stengerResult)
            {
                case BriteMex.Data.Audiogram.Aud200_2.StengerResult.NotAvailable:
                    StengerButton.Text = "";
                    break;

                case BriteMex.Data.Audiogram.Aud200_2.StengerResult.Plus:
                    StengerButton.Text = StringResource.Plus;
                    break;

                case BriteMex.Data.Audiogram.Aud200_2.StengerResult.Minus:
                    StengerButton.Text = StringResource.Minus;
                    break;
            }
        }

        private void stengerButton_Click(object sender, EventArgs e)
        {
            // This is the box's Tag ("StengerCommand"), not the button's Tag.
            var input = Tag;

            this.OnCommand(input);
        }

        public override void UpdateControl(IConfiguration config)
        {
            // Evaluated on every configuration update, so the button is disabled whenever the
            // state is anything other than Active.
            StengerButton.Enabled = config.RuntimeState.ConnectionState == ConnectionState.Active;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(StengerBoxForms));
            this.GroupBoxStenger = new GroupBox();
            this.StengerButton = new UserViewBoxButton();
            this.GroupBoxStenger.SuspendLayout();
            this.SuspendLayout();

            // GroupBoxStenger
            this.GroupBoxStenger.BackColor = Color.Transparent;
            this.GroupBoxStenger.Controls.Add(this.StengerButton);
            resources.ApplyResources(this.GroupBoxStenger, "GroupBoxStenger");
            this.GroupBoxStenger.Name = "GroupBoxStenger";
            this.GroupBoxStenger.TabStop = false;

            // StengerButton
            this.StengerButton.FlatAppearance.BorderColor = SystemColors.Control;
            resources.ApplyResources(this.StengerButton, "StengerButton");
            this.StengerButton.Name = "StengerButton";
            this.StengerButton.Tag = StringResource.NoSignal;
            this.StengerButton.UseVisualStyleBackColor = true;

            // StengerBoxForms
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.GroupBoxStenger);
            this.Name = "StengerBoxForms";
            this.Tag = "StengerCommand";
            this.GroupBoxStenger.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
