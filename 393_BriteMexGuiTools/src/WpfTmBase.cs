using System;
using Control = System.Windows.Forms.Control;
using Menu = System.Windows.Forms.Menu;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using BriteMex.Plugin;

namespace BriteMex.GuiTools
{
    /// <summary>
    /// Base of the test modalities whose view is WPF. The view (by default the test modality
    /// itself, a WPF UserControl) and an optional control panel are hosted in Windows Forms hosts,
    /// which the kernel shows as FormView and ControlPanel; F1 on either host asks for help.
    /// </summary>
    public abstract class WpfTmBase : System.Windows.Controls.UserControl, ITestModality
    {
        private ElementHost formViewHost;
        private ElementHost controlPanelHost;
        private bool active;
        private EarStates earState;

        /// <summary>The WPF view shown as FormView.</summary>
        protected virtual System.Windows.Controls.UserControl WpfView
        {
            get { return this; }
        }

        /// <summary>The WPF control panel shown as ControlPanel; none by default.</summary>
        protected virtual System.Windows.Controls.UserControl WpfControlPanel
        {
            get { return null; }
        }

        public Control FormView
        {
            get
            {
                if (formViewHost == null)
                {
                    formViewHost = new ElementHost { Dock = DockStyle.Fill, Child = WpfView };
                    formViewHost.HelpRequested += formView_HelpRequested;
                }
                return formViewHost;
            }
        }

        public Control ControlPanel
        {
            get
            {
                if (controlPanelHost == null && IsControlPanelSupported && WpfControlPanel != null)
                {
                    controlPanelHost = new ElementHost { Dock = DockStyle.Fill, Child = WpfControlPanel };
                    controlPanelHost.HelpRequested += controlPanel_HelpRequested;
                }
                return controlPanelHost;
            }
        }

        public virtual Menu Menu
        {
            get { return null; }
        }

        public virtual ToolStrip ToolBar
        {
            get { return null; }
        }

        protected virtual void formView_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
        }

        protected virtual void controlPanel_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
        }

        public virtual ConnectionStates ValidConnectionStates
        {
            get { return ConnectionStates.NotSupported; }
        }

        public virtual EarStates ValidEarStates
        {
            get { return EarStates.None; }
        }

        public virtual EarStates EarState
        {
            get { return earState; }
            set { earState = value; }
        }

        /// <summary>Keys the kernel passes on while this test modality is shown; none handled here.</summary>
        public virtual void KeyDown(ref ExtKeyEventArgs e)
        {
        }

        public virtual void KeyUp(ref ExtKeyEventArgs e)
        {
        }

        /// <summary>Set by the kernel when the test modality is shown (true) or left (false).</summary>
        public virtual bool Active
        {
            get { return active; }
            set { active = value; }
        }

        public virtual bool IsControlPanelSupported
        {
            get { return WpfControlPanel != null; }
        }

        public virtual YesNo AnswerQuestion(Question question)
        {
            return YesNo.No;
        }

        public virtual object GetPrintable()
        {
            return null;
        }

        public virtual void Draw(PaintEventArgs pe)
        {
        }

        public abstract object ViewOptions { get; set; }

        public abstract object MeasurementSettings { get; set; }
    }
}
