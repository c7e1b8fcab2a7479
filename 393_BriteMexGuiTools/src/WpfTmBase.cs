using System;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using BriteMex.Plugin;

namespace BriteMex.GuiTools
{
    /// <summary>
    /// Base of the test modalities written in WPF: the kernel takes the test screen as a Windows
    /// Forms control (FormView, an ElementHost around this control) and talks to it through
    /// ITestModality. A screen overrides what it supports; the rest has the plain answers here
    /// (no menu, no tool bar, no control panel, no print object, both ears valid).
    /// </summary>
    public abstract class WpfTmBase : UserControl, ITestModality
    {
        private ElementHost formView;
        private EarStates earState = EarStates.Left;
        private bool active;

        /// <summary>
        /// The test screen as the kernel shows it; F1 on it asks formView_HelpRequested.
        /// </summary>
        public virtual System.Windows.Forms.Control FormView
        {
            get
            {
                if (formView == null)
                {
                    formView = new ElementHost { Child = this, Dock = System.Windows.Forms.DockStyle.Fill };
                    formView.HelpRequested += formView_HelpRequested;
                }
                return formView;
            }
        }

        public virtual System.Windows.Forms.Menu Menu
        {
            get { return null; }
        }

        public virtual System.Windows.Forms.ToolStrip ToolBar
        {
            get { return null; }
        }

        /// <summary>
        /// No control panel unless IsControlPanelSupported; a screen that has one gives it here and
        /// hooks controlPanel_HelpRequested to it.
        /// </summary>
        public virtual System.Windows.Forms.Control ControlPanel
        {
            get { return null; }
        }

        public virtual bool IsControlPanelSupported
        {
            get { return false; }
        }

        public virtual object GetPrintable()
        {
            return null;
        }

        /// <summary>
        /// Nothing is drawn for printing unless the screen does.
        /// </summary>
        public virtual void Draw(System.Windows.Forms.PaintEventArgs pe)
        {
        }

        public virtual object ViewOptions
        {
            get { return null; }
            set { }
        }

        public virtual object MeasurementSettings
        {
            get { return null; }
            set { }
        }

        public virtual ConnectionStates ValidConnectionStates
        {
            get { return ConnectionStates.Connected | ConnectionStates.Disconnected; }
        }

        public virtual EarStates ValidEarStates
        {
            get { return EarStates.Left | EarStates.Right; }
        }

        public virtual EarStates EarState
        {
            get { return earState; }
            set { earState = value; }
        }

        /// <summary>
        /// The kernel sets the screen active when it is shown and inactive when another screen is.
        /// </summary>
        public virtual bool Active
        {
            get { return active; }
            set { active = value; }
        }

        public virtual void KeyDown(ref ExtKeyEventArgs e)
        {
        }

        public virtual void KeyUp(ref ExtKeyEventArgs e)
        {
        }

        /// <summary>
        /// No question is answered unless the screen does.
        /// </summary>
        public virtual YesNo AnswerQuestion(Question question)
        {
            return YesNo.No;
        }

        protected virtual void formView_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
        }

        protected virtual void controlPanel_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
        }
    }
}
