/*
 * Exposes four test modalities of the Rem plugin (Recd, NoiseReduction, FreeStyle and Reor) to the
 * host through one set of plugin interfaces. Each class is a thin adapter over the process object
 * of the same name from UI.Process. Each adapter resolves an ILazyResolve from the shared DI
 * container in its constructor and passes it to that process object. The process object's GetUi()
 * then supplies the toolbar, menu, form view and WPF control panel, and the adapter wraps the
 * panel once and caches it. Ear selection, playback state and view and measurement settings live
 * behind LogicSingleton.ServiceInterface, so all four adapters read and write the same shared
 * state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;
using BriteMex.Utility;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Logic.ServiceInterface;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.UI;
using BriteMex.Plugin.Rem.UI.Process;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.SoundUtility;
using Jalvetro.Framework.DI.Interface;

namespace BriteMex.Plugin.Rem
{
    /// <summary>
    /// Host-facing adapter for the Recd modality. The attributes give its toolbox icon as an
    /// embedded resource next to RemPlugin, plus the ResourceStrings keys for its display name and
    /// tooltip. Unlike the three adapters below it, its FormView has no on-top check and never
    /// swaps in null.
    /// </summary>
    [
        ToolboxBitmap(typeof(RemPlugin), "res.nav_recd_16x16.png"),
        PluginMeta(typeof(ResourceStrings), "recd", "recdtt")
    ]
    public class Recd : ITestModality, ITestModalityUI, IPrintable, IConfigurable, IViewOptions, IMeasurementSettings, ITestModalityId, IDisposable
    {
        /// <summary>
        /// Process object that owns the real UI. Every UI getter in this class goes through it.
        /// Dispose sets it to null, so those getters are only valid before disposal.
        /// </summary>
        private UI.Process.Recd recd;

        /// <summary>
        /// Cached WinForms host for the WPF control panel. It is built on the first read of
        /// ControlPanel and returned unchanged after that.
        /// </summary>
        private Control controlPanelInstance;

        /// <summary>
        /// Wraps the WPF panel so it can sit in WinForms. Each adapter has its own handler
        /// instance.
        /// </summary>
        private WpfControlPanelHandler wpfControlPanelHandler = new WpfControlPanelHandler();

        /// <summary>
        /// Resolved once from the DI container and handed to the process object in the constructor.
        /// </summary>
        private readonly ILazyResolve _lazyResolver;

        /// <summary>
        /// Constructor.
        /// </summary>
        public Recd()
        {
            // The two trace lines bracket construction, so a failure while resolving or while
            // building the process object shows up between them in the trace output.
            Trace.WriteLine("> Plugin.Rem.Recd construction");
            // The global DI container must already hold an ILazyResolve registration when the host
            // instantiates this plugin, because the resolve happens here and not lazily.
            _lazyResolver = DiContainerClass.Instance.Resolve<ILazyResolve>();
            // The process object is created eagerly, so GetUi() can be called from any member
            // right after construction.
            recd = new UI.Process.Recd(_lazyResolver);
            Trace.WriteLine("< Plugin.Rem.Recd constructed");
        }

        #region ITestModality

        /// <summary>
        /// <see cref="ITestModality.ValidEarStates">ITestModality.ValidEarStates</see>
        /// </summary>
        public EarStates ValidEarStates
        {
            get
            {
                // While playback is in any state other than Stopped, only the ear already selected
                // for measurement is offered, which keeps the choice fixed during a run.
                if (LogicSingleton.ServiceInterface.PlayerControl.PlayingState != PlayState.Stopped)
                {
                    return LogicSingleton.ServiceInterface.RuntimeState.MeasurementEarSelection;
                }
                // When playback is stopped, the result is the bitwise OR of every entry in the
                // runtime's valid ear states. For entries A and B it is A | B, and an empty
                // collection leaves EarStates.None.
                EarStates earStates = EarStates.None;
                foreach (EarStates validEarState in LogicSingleton.ServiceInterface.RuntimeState.ValidEarStates)
                {
                    earStates |= validEarState;
                }
                return earStates;
            }
        }
        /// <summary>
        /// <see cref="ITestModality.ValidConnectionStates">ITestModality.ValidConnectionStates</see>
        /// </summary>
        public ConnectionStates ValidConnectionStates { get { return ConnectionStates.HeadphoneProbe; } }

        /// <summary>
        /// <see cref="ITestModality.IsControlPanelSupported">ITestModality.IsControlPanelSupported</see>
        /// </summary>
        public bool IsControlPanelSupported { get { return true; } }

        /// <summary>
        /// <see cref="ITestModality.AnswerQuestion">ITestModality.AnswerQuestion</see>
        /// </summary>
        public YesNo AnswerQuestion(Question question) { return YesNo.None; }

        /// <summary>
        /// <see cref="ITestModality.EarState">ITestModality.EarState</see>
        /// </summary>
        public EarStates EarState
        {
            get
            {
                // No ear state is stored here: reads come from the shared runtime state, so all
                // four modalities in this file report the same selection.
                return LogicSingleton.ServiceInterface.RuntimeState.MeasurementEarSelection;
            }
            set
            {
                // The setter keeps nothing locally. The value takes effect only through
                // SelectMeasurementEar on the shared runtime state.
                LogicSingleton.ServiceInterface.RuntimeState.SelectMeasurementEar(value);
            }
        }

        /// <summary>
        /// Gets or sets the active state.
        /// </summary>
        /// <value>If the value is true, the test modality is active (focused).</value>
        public bool Active { get; set; }

        /// <summary>
        /// Not used.
        /// </summary>
        /// <param name="e">Extended key event arguments.</param>
        public void KeyDown(ref ExtKeyEventArgs e)
        {
        }

        /// <summary>
        /// Not used.
        /// </summary>
        /// <param name="e">Extended key event arguments.</param>
        public void KeyUp(ref ExtKeyEventArgs e)
        {
        }

        /// <summary>
        /// Gets or sets the control panel options.
        /// </summary>
        public System.ICloneable ControlPanelOptions { get { return null; } set { } }

        #endregion

        #region ITestModalityUI

        /// <summary>
        /// <see cref="ITestModalityUI.ToolBar">ITestModalityUI.ToolBar</see>
        /// </summary>
        public ToolStrip ToolBar { get { return recd.GetUi().ToolBar; } }

        /// <summary>
        /// <see cref="ITestModalityUI.FormView">ITestModalityUI.FormView</see>
        /// </summary>
        public Control FormView
        {
            get
            {
                // The form view is fetched from the process UI first, and SupplySyncObject is then
                // called on every access before the view is handed back.
                Control retValue = recd.GetUi().FormView;
                LogicSingleton.SupplySyncObject();
                return retValue;
            }
        }
        /// <summary>
        /// <see cref="ITestModalityUI.ControlPanel">ITestModalityUI.ControlPanel</see>
        /// </summary>
        public Control ControlPanel
        {
            get
            {
                // Built only on the first call. Later calls return the cached wrapper without
                // calling GetUi() again.
                if (controlPanelInstance == null)
                {
                    // The as cast yields null when the UI object does not implement
                    // IWfpControlPanel, and reading ControlPanel then throws
                    // NullReferenceException. The process UI therefore has to implement that
                    // interface.
                    var control = (recd.GetUi() as UI.Components.IWfpControlPanel).ControlPanel;

                    // The WPF panel is wrapped together with the Recd help keyword. The panel's
                    // OwningControl is then set to that wrapper, so this order matters: the
                    // back-reference needs the wrapper to exist. The direct cast throws
                    // InvalidCastException if the panel does not implement IControlPanelEx.
                    controlPanelInstance = wpfControlPanelHandler.GetWpfControlPanel(control, HelpInfo.strHelpKeywordRecd);
                    ((UI.ControlPanelComponentsWpf.IControlPanelEx)control).OwningControl = controlPanelInstance;
                }
                return controlPanelInstance;
            }
        }
        /// <summary>
        /// <see cref="ITestModalityUI.Menu">ITestModalityUI.Menu</see>
        /// </summary>
        public Menu Menu { get { return recd.GetUi().Menu; } }

        /// <summary>
        /// <see cref="ITestModalityId.TestModalityId">ITestModalityId.TestModalityId</see>
        /// </summary>
        public Types.TestModality TestModalityId { get { return Types.TestModality.Recd; } }

        /// <summary>
        /// Not used.
        /// </summary>
        /// <param name="pe"></param>
        public void Draw(PaintEventArgs pe) 
        {
        }

        #endregion

        #region IViewOptions

        /// <summary>
        /// <see cref="IViewOptions.ViewOptions">IViewOptions.ViewOptions</see>
        /// </summary>
        public object ViewOptions
        {
            get
            {
                // Returns the Recd view settings from the shared configuration, typed as object to
                // fit the IViewOptions contract.
                return LogicSingleton.ServiceInterface.Configuration.RecdViewSettings;
            }
            set
            {
                // Any value that is not a RecdView, including null, is rejected with an
                // ArgumentException before the configuration is touched.
                if (!(value is RecdView))
                {
                    throw new ArgumentException();
                }
                LogicSingleton.ServiceInterface.Configuration.RecdViewSettings = (RecdView)value;
            }
        }

        #endregion

        #region IMeasurementSettings

        /// <summary>
        /// Gets or sets the measurement settings.
        /// </summary>
        public object MeasurementSettings
        {
            get
            {
                // Returns the Recd measurement settings from the shared configuration, typed as
                // object to fit the interface.
                return LogicSingleton.ServiceInterface.Configuration.RecdMeasurementSettings;
            }
            set
            {
                // Only a RecdMeasurement is accepted. Null or any other type throws
                // ArgumentException and leaves the stored settings as they were.
                if (!(value is RecdMeasurement))
                {
                    throw new ArgumentException();
                }
                LogicSingleton.ServiceInterface.Configuration.RecdMeasurementSettings = (RecdMeasurement)value;
            }
        }
        #endregion

        /// <summary>
        /// <see cref="IDisposable.Dispose">IDisposable.Dispose</see>
        /// </summary>
        public void Dispose()
        {
            // The null check makes Dispose repeatable. The first call disposes and clears the
            // process object, and any later call does nothing.
            if (recd != null)
            {
                Trace.WriteLine("> Plugin.Rem.Recd disposal");
                // SuppressFinalize is called inside the guard, so it runs only on the first
                // Dispose call.
                GC.SuppressFinalize(this);

                recd.Dispose();
                // Clearing the field is what the guard above relies on to tell that this adapter
                // is already disposed.
                recd = null;

                Trace.WriteLine("< Plugin.Rem.Recd disposed");
            }
        }
    }

    /// <summary>
    /// Adapter for the NoiseReduction modality, built the same way as Recd. It differs in FormView,
    /// which returns null while the process object reports on-top mode.
    /// </summary>
    [
        ToolboxBitmap(typeof(RemPlugin), "res.nav_noiseReduction_16x16.png"),
        PluginMeta(typeof(ResourceStrings), "nr", "nrtt")
    ]
    public class NoiseReduction : ITestModality, ITestModalityUI, IPrintable, IConfigurable, IViewOptions, IMeasurementSettings, ITestModalityId, IDisposable
    {
        /// <summary>
        /// Process object behind every UI getter here. It becomes null after Dispose.
        /// </summary>
        private UI.Process.NoiseReduction noiseReduction;

        /// <summary>
        /// WinForms wrapper of the WPF control panel, created on first access and reused after
        /// that.
        /// </summary>
        private Control controlPanelInstance;

        /// <summary>
        /// Builds the WinForms host for the WPF panel. There is one per adapter.
        /// </summary>
        private WpfControlPanelHandler wpfControlPanelHandler = new WpfControlPanelHandler();

        /// <summary>
        /// Resolved once in the constructor and passed to the process object.
        /// </summary>
        private readonly ILazyResolve _lazyResolver;

        /// <summary>
        /// Constructor.
        /// </summary>
        public NoiseReduction()
        {
            // Trace markers bracket construction, as in Recd.
            Trace.WriteLine("> Plugin.Rem.NoiseReduction construction");
            // Needs an ILazyResolve registration in the global DI container at construction time.
            _lazyResolver = DiContainerClass.Instance.Resolve<ILazyResolve>();
            // Created eagerly, so the UI getters can be used straight after construction.
            noiseReduction = new UI.Process.NoiseReduction(_lazyResolver);

            Trace.WriteLine("< Plugin.Rem.NoiseReduction constructed");
        }

        #region ITestModality

        /// <summary>
        /// <see cref="ITestModality.ValidEarStates">ITestModality.ValidEarStates</see>
        /// </summary>
        public EarStates ValidEarStates
        {
            get
            {
                // Any playback state except Stopped limits the offered ears to the current
                // measurement selection.
                if (LogicSingleton.ServiceInterface.PlayerControl.PlayingState != PlayState.Stopped)
                {
                    return LogicSingleton.ServiceInterface.RuntimeState.MeasurementEarSelection;
                }
                // When stopped, every valid ear state is OR-ed together. An empty collection gives
                // EarStates.None.
                EarStates earStates = EarStates.None;
                foreach (EarStates validEarState in LogicSingleton.ServiceInterface.RuntimeState.ValidEarStates)
                {
                    earStates |= validEarState;
                }
                return earStates;
            }
        }
        /// <summary>
        /// <see cref="ITestModality.ValidConnectionStates">ITestModality.ValidConnectionStates</see>
        /// </summary>
        public ConnectionStates ValidConnectionStates { get { return ConnectionStates.HeadphoneProbe; } }

        /// <summary>
        /// <see cref="ITestModality.IsControlPanelSupported">ITestModality.IsControlPanelSupported</see>
        /// </summary>
        public bool IsControlPanelSupported { get { return true; } }

        /// <summary>
        /// <see cref="ITestModality.AnswerQuestion">ITestModality.AnswerQuestion</see>
        /// </summary>
        public YesNo AnswerQuestion(Question question) { return YesNo.None; }

        /// <summary>
        /// <see cref="ITestModality.EarState">ITestModality.EarState</see>
        /// </summary>
        public EarStates EarState
        {
            get
            {
                // Reads the shared runtime selection, so changing it in another modality is
                // visible here too.
                return LogicSingleton.ServiceInterface.RuntimeState.MeasurementEarSelection;
            }
            set
            {
                // The value is applied only through SelectMeasurementEar. Nothing is kept in this
                // object.
                LogicSingleton.ServiceInterface.RuntimeState.SelectMeasurementEar(value);
            }
        }

        /// <summary>
        /// Gets or sets the active state.
        /// </summary>
        /// <value>If the value is true, the test modality is active (focused).</value>
        public bool Active { get; set; }

        /// <summary>
        /// Not used.
        /// </summary>
        /// <param name="e">Extended key event arguments.</param>
        public void KeyDown(ref ExtKeyEventArgs e)
        {
        }

        /// <summary>
        /// Not used.
        /// </summary>
        /// <param name="e">Extended key event arguments.</param>
        public void KeyUp(ref ExtKeyEventArgs e)
        {
        }

        /// <summary>
        /// Gets or sets the control panel options.
        /// </summary>
        public System.ICloneable ControlPanelOptions { get { return null; } set { } }

        #endregion

        #region ITestModalityUI

        /// <summary>
        /// <see cref="ITestModalityUI.ToolBar">ITestModalityUI.ToolBar</see>
        /// </summary>
        public ToolStrip ToolBar { get { return noiseReduction.GetUi().ToolBar; } }

        /// <summary>
        /// <see cref="ITestModalityUI.FormView">ITestModalityUI.FormView</see>
        /// </summary>
        public Control FormView
        {
            get
            {
                // The view is fetched and SupplySyncObject runs on every access, even when the
                // result below is null.
                Control retValue = noiseReduction.GetUi().FormView;
                LogicSingleton.SupplySyncObject();
                // In on-top mode the host receives null instead of the form view. With OnTopMode
                // false it receives the view fetched above.
                return noiseReduction.OnTopMode? null : retValue;
            }
        }
        /// <summary>
        /// <see cref="ITestModalityUI.ControlPanel">ITestModalityUI.ControlPanel</see>
        /// </summary>
        public Control ControlPanel
        {
            get
            {
                // Lazily built once, and cached after that.
                if (controlPanelInstance == null)
                {
                    // GetUi() must return an object implementing IWfpControlPanel. Otherwise the
                    // as cast gives null and the member access throws NullReferenceException.
                    var control = (noiseReduction.GetUi() as UI.Components.IWfpControlPanel).ControlPanel;

                    // The wrapper carries the NoiseReduction help keyword. It must exist before
                    // the panel's OwningControl can point back to it, and the panel must implement
                    // IControlPanelEx or the cast throws.
                    controlPanelInstance = wpfControlPanelHandler.GetWpfControlPanel(control, HelpInfo.strHelpKeywordNoiseReduction);
                    ((UI.ControlPanelComponentsWpf.IControlPanelEx)control).OwningControl = controlPanelInstance;
                }
                return controlPanelInstance;
            }
        }
        /// <summary>
        /// <see cref="ITestModalityUI.Menu">ITestModalityUI.Menu</see>
        /// </summary>
        public Menu Menu { get { return noiseReduction.GetUi().Menu; } }

        /// <summary>
        /// <see cref="ITestModalityId.TestModalityId">ITestModalityId.TestModalityId</see>
        /// </summary>
        public Types.TestModality TestModalityId { get { return Types.TestModality.NoiseReduction; } }

        /// <summary>
        /// Not used.
        /// </summary>
        /// <param name="pe"></param>
        public void Draw(PaintEventArgs pe)
        {
        }

        #endregion

        #region IViewOptions

        /// <summary>
        /// <see cref="IViewOptions.ViewOptions">IViewOptions.ViewOptions</see>
        /// </summary>
        public object ViewOptions
        {
            get
            {
                // Shared configuration holds the NoiseReduction view settings, and this getter
                // returns them as object.
                return LogicSingleton.ServiceInterface.Configuration.NoiseReductionViewSettings;
            }
            set
            {
                // Null or any type other than NoiseReductionView throws ArgumentException, and the
                // stored settings stay as they were.
                if (!(value is NoiseReductionView))
                {
                    throw new ArgumentException();
                }
                LogicSingleton.ServiceInterface.Configuration.NoiseReductionViewSettings = (NoiseReductionView)value;
            }
        }

        #endregion

        #region IMeasurementSettings

        /// <summary>
        /// Gets or sets the measurement settings.
        /// </summary>
        public object MeasurementSettings
        {
            get
            {
                // Returns the NoiseReduction measurement settings from the shared configuration.
                return LogicSingleton.ServiceInterface.Configuration.NoiseReductionMeasurementSettings;
            }
            set
            {
                // Only a NoiseReductionMeasurement passes. Null or another type throws
                // ArgumentException before anything is written.
                if (!(value is NoiseReductionMeasurement))
                {
                    throw new ArgumentException();
                }
                LogicSingleton.ServiceInterface.Configuration.NoiseReductionMeasurementSettings = (NoiseReductionMeasurement)value;
            }

        }
        #endregion

        /// <summary>
        /// <see cref="IDisposable.Dispose">IDisposable.Dispose</see>
        /// </summary>
        public void Dispose()
        {
            // Guarded so that repeated Dispose calls are harmless. Only the first one disposes the
            // process object and clears the field.
            if (noiseReduction != null)
            {
                Trace.WriteLine("> Plugin.Rem.NoiseReduction disposal");
                // Inside the guard, so it runs once at most.
                GC.SuppressFinalize(this);

                noiseReduction.Dispose();
                noiseReduction = null;

                Trace.WriteLine("< Plugin.Rem.NoiseReduction disposed");
            }
        }
    }

    /// <summary>
    /// Adapter for the FreeStyle modality. It matches NoiseReduction, including the null FormView
    /// in on-top mode, but uses FreeStyle settings and help keyword.
    /// </summary>
    [
        ToolboxBitmap(typeof(RemPlugin), "res.nav_freestyle_16x16.png"),
        PluginMeta(typeof(ResourceStrings), "freeStyle", "freeStylett")
    ]
    public class FreeStyle : ITestModality, ITestModalityUI, IPrintable, IConfigurable, IViewOptions, IMeasurementSettings, ITestModalityId, IDisposable
    {
        /// <summary>
        /// Process object that supplies toolbar, menu, form view and control panel. It is null
        /// after Dispose.
        /// </summary>
        private UI.Process.FreeStyle freeStyle;

        /// <summary>
        /// Lazily created WinForms host of the WPF control panel.
        /// </summary>
        private Control controlPanelInstance;

        /// <summary>
        /// Wraps the WPF panel for WinForms.
        /// </summary>
        private WpfControlPanelHandler wpfControlPanelHandler = new WpfControlPanelHandler();

        /// <summary>
        /// Resolved in the constructor and shared with the process object.
        /// </summary>
        private readonly ILazyResolve _lazyResolver;

        /// <summary>
        /// Constructor.
        /// </summary>
        public FreeStyle()
        {
            // Construction is traced between these markers.
            Trace.WriteLine("> Plugin.Rem.FreeStyle construction");
            // The DI container must be able to resolve ILazyResolve when this plugin is created.
            _lazyResolver = DiContainerClass.Instance.Resolve<ILazyResolve>();
            // The process object exists from construction on, so GetUi() is ready for the first
            // host call.
            freeStyle = new UI.Process.FreeStyle(_lazyResolver);

            Trace.WriteLine("< Plugin.Rem.FreeStyle constructed");
        }

        #region ITestModality

        /// <summary>
        /// <see cref="ITestModality.ValidEarStates">ITestModality.ValidEarStates</see>
        /// </summary>
        public EarStates ValidEarStates
        {
            get
            {
                // During playback (any state but Stopped) the offered ears shrink to the current
                // measurement selection.
                if (LogicSingleton.ServiceInterface.PlayerControl.PlayingState != PlayState.Stopped)
                {
                    return LogicSingleton.ServiceInterface.RuntimeState.MeasurementEarSelection;
                }
                // Otherwise the result is the OR of all valid ear states, and stays None when
                // there are none.
                EarStates earStates = EarStates.None;
                foreach (EarStates validEarState in LogicSingleton.ServiceInterface.RuntimeState.ValidEarStates)
                {
                    earStates |= validEarState;
                }
                return earStates;
            }
        }
        /// <summary>
        /// <see cref="ITestModality.ValidConnectionStates">ITestModality.ValidConnectionStates</see>
        /// </summary>
        public ConnectionStates ValidConnectionStates { get { return ConnectionStates.HeadphoneProbe; } }

        /// <summary>
        /// <see cref="ITestModality.IsControlPanelSupported">ITestModality.IsControlPanelSupported</see>
        /// </summary>
        public bool IsControlPanelSupported { get { return true; } }

        /// <summary>
        /// <see cref="ITestModality.AnswerQuestion">ITestModality.AnswerQuestion</see>
        /// </summary>
        public YesNo AnswerQuestion(Question question) { return YesNo.None; }

        /// <summary>
        /// <see cref="ITestModality.EarState">ITestModality.EarState</see>
        /// </summary>
        public EarStates EarState
        {
            get
            {
                // Reads and writes go to the shared runtime state rather than to a field of this
                // class.
                return LogicSingleton.ServiceInterface.RuntimeState.MeasurementEarSelection;
            }
            set
            {
                LogicSingleton.ServiceInterface.RuntimeState.SelectMeasurementEar(value);
            }
        }

        /// <summary>
        /// Gets or sets the active state.
        /// </summary>
        /// <value>If the value is true, the test modality is active (focused).</value>
        public bool Active { get; set; }

        /// <summary>
        /// Not used.
        /// </summary>
        /// <param name="e">Extended key event arguments.</param>
        public void KeyDown(ref ExtKeyEventArgs e)
        {
        }

        /// <summary>
        /// Not used.
        /// </summary>
        /// <param name="e">Extended key event arguments.</param>
        public void KeyUp(ref ExtKeyEventArgs e)
        {
        }

        /// <summary>
        /// Gets or sets the control panel options.
        /// </summary>
        public System.ICloneable ControlPanelOptions { get { return null; } set { } }
        #endregion

        #region ITestModalityUI

        /// <summary>
        /// <see cref="ITestModalityUI.ToolBar">ITestModalityUI.ToolBar</see>
        /// </summary>
        public ToolStrip ToolBar { get { return freeStyle.GetUi().ToolBar; } }

        /// <summary>
        /// <see cref="ITestModalityUI.FormView">ITestModalityUI.FormView</see>
        /// </summary>
        public Control FormView
        {
            get
            {
                // As in the other adapters, the view is read and SupplySyncObject is called before
                // the on-top check.
                Control retValue = freeStyle.GetUi().FormView;
                LogicSingleton.SupplySyncObject();
                // Returns null in on-top mode, and otherwise the form view read above.
                return freeStyle.OnTopMode ? null : retValue;
            }
        }
        /// <summary>
        /// <see cref="ITestModalityUI.ControlPanel">ITestModalityUI.ControlPanel</see>
        /// </summary>
        public Control ControlPanel
        {
            get
            {
                // Built on the first call and reused after that. GetUi() is not consulted again
                // once the wrapper exists.
                if (controlPanelInstance == null)
                {
                    // The UI object must implement IWfpControlPanel, or this line throws
                    // NullReferenceException after the as cast.
                    var control = (freeStyle.GetUi() as UI.Components.IWfpControlPanel).ControlPanel;

                    // Wraps the panel with the FreeStyle help keyword, then points the panel's
                    // OwningControl at the new wrapper. That cast throws InvalidCastException if
                    // the panel lacks IControlPanelEx.
                    controlPanelInstance = wpfControlPanelHandler.GetWpfControlPanel(control, HelpInfo.strHelpKeywordFreeStyle);
                    ((UI.ControlPanelComponentsWpf.IControlPanelEx)control).OwningControl = controlPanelInstance;
                }
                return controlPanelInstance;
            }
        }
        /// <summary>
        /// <see cref="ITestModalityUI.Menu">ITestModalityUI.Menu</see>
        /// </summary>
        public Menu Menu { get { return freeStyle.GetUi().Menu; } }

        /// <summary>
        /// <see cref="ITestModalityId.TestModalityId">ITestModalityId.TestModalityId</see>
        /// </summary>
        public Types.TestModality TestModalityId { get { return Types.TestModality.FreeStyle; } }

        /// <summary>
        /// Not used.
        /// </summary>
        /// <param name="pe"></param>
        public void Draw(PaintEventArgs pe)
        {
        }

        #endregion

        #region IViewOptions

        /// <summary>
        /// <see cref="IViewOptions.ViewOptions">IViewOptions.ViewOptions</see>
        /// </summary>
        public object ViewOptions
        {
            get
            {
                // FreeStyle view settings come from the shared configuration, returned as object.
                return LogicSingleton.ServiceInterface.Configuration.FreeStyleViewSettings;
            }
            set
            {
                // Rejects null and every type except FreeStyleView with ArgumentException, leaving
                // the configuration untouched.
                if (!(value is FreeStyleView))
                {
                    throw new ArgumentException();
                }
                LogicSingleton.ServiceInterface.Configuration.FreeStyleViewSettings = (FreeStyleView)value;
            }
        }

        #endregion

        #region IMeasurementSettings

        /// <summary>
        /// Gets or sets the measurement settings.
        /// </summary>
        public object MeasurementSettings
        {
            get
            {
                // FreeStyle measurement settings come from the shared configuration.
                return LogicSingleton.ServiceInterface.Configuration.FreeStyleMeasurementSettings;
            }
            set
            {
                // Accepts only FreeStyleMeasurement. Anything else, null included, throws
                // ArgumentException.
                if (!(value is FreeStyleMeasurement))
                {
                    throw new ArgumentException();
                }
                LogicSingleton.ServiceInterface.Configuration.FreeStyleMeasurementSettings = (FreeStyleMeasurement)value;
            }
        }
        #endregion

        /// <summary>
        /// <see cref="IDisposable.Dispose">IDisposable.Dispose</see>
        /// </summary>
        public void Dispose()
        {
            // Only the first Dispose call gets past this check. It disposes and clears the process
            // object, and later calls are no-ops.
            if (freeStyle != null)
            {
                Trace.WriteLine("> Plugin.Rem.FreeStyle disposal");
                // Runs once at most, because it sits inside the guard.
                GC.SuppressFinalize(this);

                freeStyle.Dispose();
                freeStyle = null;

                Trace.WriteLine("< Plugin.Rem.FreeStyle disposed");
            }
        }
    }

    /// <summary>
    /// Adapter for the Reor modality, using the attribute's resource keys for its name and tooltip.
    /// It follows FreeStyle, hides the form view in on-top mode, and adds an overridable help
    /// handler.
    /// </summary>
    [
        ToolboxBitmap(typeof(RemPlugin), "res.nav_reor_16x16.png"),
        PluginMeta(typeof(ResourceStrings), "occlusion", "occlusiontt")
    ]
    public class Reor : ITestModality, ITestModalityUI, IPrintable, IConfigurable, IViewOptions, IMeasurementSettings, ITestModalityId, IDisposable
    {
        /// <summary>
        /// Process object behind the UI getters. Dispose clears it.
        /// </summary>
        private UI.Process.Reor reor;

        /// <summary>
        /// Cached WinForms wrapper of the WPF control panel.
        /// </summary>
        private Control controlPanelInstance;

        /// <summary>
        /// Creates the WinForms host for the WPF panel.
        /// </summary>
        private WpfControlPanelHandler wpfControlPanelHandler = new WpfControlPanelHandler();

        /// <summary>
        /// Resolved once from the DI container and passed to the process object.
        /// </summary>
        private readonly ILazyResolve _lazyResolver;

        /// <summary>
        /// Constructor.
        /// </summary>
        public Reor()
        {
            // Trace markers around construction, as in the other adapters.
            Trace.WriteLine("> Plugin.Rem.Reor construction");
            // Requires an ILazyResolve registration in the global container when the host creates
            // the plugin.
            _lazyResolver = DiContainerClass.Instance.Resolve<ILazyResolve>();
            // Eager creation makes GetUi() available to every member from the start.
            reor = new UI.Process.Reor(_lazyResolver);

            Trace.WriteLine("< Plugin.Rem.Reor constructed");
        }

        #region ITestModality

        /// <summary>
        /// <see cref="ITestModality.ValidEarStates">ITestModality.ValidEarStates</see>
        /// </summary>
        public EarStates ValidEarStates
        {
            get
            {
                // While playback is not Stopped, only the ear already chosen for measurement is
                // returned.
                if (LogicSingleton.ServiceInterface.PlayerControl.PlayingState != PlayState.Stopped)
                {
                    return LogicSingleton.ServiceInterface.RuntimeState.MeasurementEarSelection;
                }
                // When stopped, all valid ear states are combined with bitwise OR. An empty list
                // yields EarStates.None.
                EarStates earStates = EarStates.None;
                foreach (EarStates validEarState in LogicSingleton.ServiceInterface.RuntimeState.ValidEarStates)
                {
                    earStates |= validEarState;
                }
                return earStates;
            }
        }
        /// <summary>
        /// <see cref="ITestModality.ValidConnectionStates">ITestModality.ValidConnectionStates</see>
        /// </summary>
        public ConnectionStates ValidConnectionStates { get { return ConnectionStates.HeadphoneProbe; } }

        /// <summary>
        /// <see cref="ITestModality.IsControlPanelSupported">ITestModality.IsControlPanelSupported</see>
        /// </summary>
        public bool IsControlPanelSupported { get { return true; } }

        /// <summary>
        /// <see cref="ITestModality.AnswerQuestion">ITestModality.AnswerQuestion</see>
        /// </summary>
        public YesNo AnswerQuestion(Question question) { return YesNo.None; }

        /// <summary>
        /// <see cref="ITestModality.EarState">ITestModality.EarState</see>
        /// </summary>
        public EarStates EarState
        {
            get
            {
                // Shared runtime selection, read and written with no local copy.
                return LogicSingleton.ServiceInterface.RuntimeState.MeasurementEarSelection;
            }
            set
            {
                LogicSingleton.ServiceInterface.RuntimeState.SelectMeasurementEar(value);
            }
        }

        /// <summary>
        /// Gets or sets the active state.
        /// </summary>
        /// <value>If the value is true, the test modality is active (focused).</value>
        public bool Active { get; set; }

        /// <summary>
        /// Not used.
        /// </summary>
        /// <param name="e">Extended key event arguments.</param>
        public void KeyDown(ref ExtKeyEventArgs e)
        {
        }

        /// <summary>
        /// Not used.
        /// </summary>
        /// <param name="e">Extended key event arguments.</param>
        public void KeyUp(ref ExtKeyEventArgs e)
        {
        }

        /// <summary>
        /// Gets or sets the control panel options.
        /// </summary>
        public System.ICloneable ControlPanelOptions { get { return null; } set { } }

        #endregion

        #region ITestModalityUI

        /// <summary>
        /// <see cref="ITestModalityUI.ToolBar">ITestModalityUI.ToolBar</see>
        /// </summary>
        public ToolStrip ToolBar { get { return reor.GetUi().ToolBar; } }

        /// <summary>
        /// <see cref="ITestModalityUI.FormView">ITestModalityUI.FormView</see>
        /// </summary>
        public Control FormView
        {
            get
            {
                // Fetches the view and calls SupplySyncObject on each access, before the on-top
                // check decides what to return.
                Control retValue = reor.GetUi().FormView;
                LogicSingleton.SupplySyncObject();
                // Null while in on-top mode, and otherwise the view read above.
                return reor.OnTopMode ? null : retValue;
            }
        }
        /// <summary>
        /// <see cref="ITestModalityUI.ControlPanel">ITestModalityUI.ControlPanel</see>
        /// </summary>
        public Control ControlPanel
        {
            get
            {
                // Created on first access and cached. Later reads skip GetUi().
                if (controlPanelInstance == null)
                {
                    // GetUi() has to provide IWfpControlPanel, since a failed as cast leads to
                    // NullReferenceException here.
                    var control = (reor.GetUi() as UI.Components.IWfpControlPanel).ControlPanel;

                    // The wrapper is tied to the Reor help keyword. Only after it exists can the
                    // panel's OwningControl be set, and the panel must implement IControlPanelEx
                    // or the cast throws.
                    controlPanelInstance = wpfControlPanelHandler.GetWpfControlPanel(control, HelpInfo.strHelpKeywordReor);
                    ((UI.ControlPanelComponentsWpf.IControlPanelEx)control).OwningControl = controlPanelInstance;
                }
                return controlPanelInstance;
            }
        }

        /// <summary>
        /// Passes a help request to HelpLogger.ShowHelp with this object's ToString() text, the
        /// help namespace from LogicSingleton, the Reor help keyword and the original event
        /// arguments. Because it is protected virtual, a subclass can replace it.
        /// </summary>
        protected virtual void ControlPanel_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            HelpLogger.ShowHelp(ToString(), LogicSingleton.GetHelpNamespace(), HelpInfo.strHelpKeywordReor, hlpevent);
        }

        /// <summary>
        /// <see cref="ITestModalityUI.Menu">ITestModalityUI.Menu</see>
        /// </summary>
        public Menu Menu { get { return reor.GetUi().Menu; } }

        /// <summary>
        /// <see cref="ITestModalityId.TestModalityId">ITestModalityId.TestModalityId</see>
        /// </summary>
        public Types.TestModality TestModalityId { get { return Types.TestModality.Reor; } }

        /// <summary>
        /// Not used.
        /// </summary>
        /// <param name="pe"></param>
        public void Draw(PaintEventArgs pe)
        {
        }

        #endregion

        #region IViewOptions

        /// <summary>
        /// <see cref="IViewOptions.ViewOptions">IViewOptions.ViewOptions</see>
        /// </summary>
        public object ViewOptions
        {
            get
            {
                // Reor view settings from the shared configuration, returned as object.
                return LogicSingleton.ServiceInterface.Configuration.ReorViewSettings;
            }
            set
            {
                // Null or any type other than ReorView throws ArgumentException before the
                // configuration changes.
                if (!(value is ReorView))
                {
                    throw new ArgumentException();
                }
                LogicSingleton.ServiceInterface.Configuration.ReorViewSettings = (ReorView)value;
            }
        }

        #endregion

        #region IMeasurementSettings

        /// <summary>
        /// Gets or sets the measurement settings.
        /// </summary>
        public object MeasurementSettings
        {
            get
            {
                // Reor measurement settings from the shared configuration.
                return LogicSingleton.ServiceInterface.Configuration.ReorMeasurementSettings;
            }
            set
            {
                // Only a ReorMeasurement is stored. Everything else throws ArgumentException.
                if (!(value is ReorMeasurement))
                {
                    throw new ArgumentException();
                }
                LogicSingleton.ServiceInterface.Configuration.ReorMeasurementSettings = (ReorMeasurement)value;
            }
        }
        #endregion

        /// <summary>
        /// <see cref="IDisposable.Dispose">IDisposable.Dispose</see>
        /// </summary>
        public void Dispose()
        {
            // Repeat calls are no-ops, because the first call disposes and nulls the process
            // object.
            if (reor != null)
            {
                Trace.WriteLine("> Plugin.Rem.Reor disposal");
                // Runs once at most, inside the guard.
                GC.SuppressFinalize(this);

                reor.Dispose();
                reor = null;

                Trace.WriteLine("< Plugin.Rem.Reor disposed");
            }
        }

    }

}
