/*
 * Adapts the Rear test modality to the plugin host's interfaces by passing calls on to an inner
 * UI.Process.Rear. Ear selection, view settings and measurement settings are read from and written
 * to the shared LogicSingleton.ServiceInterface state, not to fields of this class. Toolbar, form
 * view, menu and control panel all come from rear.GetUi(), and the control panel is wrapped once
 * and cached. Dispose releases the inner object.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Logic.ServiceInterface;
using BriteMex.Plugin.Rem.UI.Components;
using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;
using BriteMex.Plugin.Rem.UI.Process;
using BriteMex.SoundUtility;
using BriteMex.Utility;
using Jalvetro.Framework.DI.Interface;

namespace BriteMex.Plugin.Rem
{
	[System.Drawing.ToolboxBitmap(typeof(RemPlugin), "res.nav_rear_16x16.png")]
	[PluginMetaAttribute(typeof(ResourceStrings), "rear", "reartt")]
	public class Rear : ITestModality, ITestModalityUI, IPrintable, IConfigurable, IViewOptions, IMeasurementSettings, ITestModalityId, IDisposable
	{
		private UI.Process.Rear rear;
		private Control controlPanelInstance;
		private readonly ILazyResolve _lazyResolver;
		WpfControlPanelHandler  wpfControlPanelHandler = new WpfControlPanelHandler();
		public Rear()
		{
			System.Diagnostics.Trace.WriteLine("> Plugin.Rem.Rear construction");
			// The resolver is taken from the container before the inner Rear is built, because its
			// constructor needs it.
			_lazyResolver = DiContainerClass.Instance.Resolve<ILazyResolve>();
			rear = new UI.Process.Rear(_lazyResolver);
			System.Diagnostics.Trace.WriteLine("< Plugin.Rem.Rear constructed");
		}
		public EarStates ValidEarStates
		{
			get
			{
				// While playing, the result combines every entry in RuntimeState.ValidEarStates
				// with OR: entries A and B give A|B, and an empty collection gives None. In any
				// other play state it returns the current measurement ear selection.
				switch (LogicSingleton.ServiceInterface.PlayerControl.PlayingState)
				{
					case  PlayState.Playing:
						EarStates rslt = EarStates.None;
						foreach (var d in LogicSingleton.ServiceInterface.RuntimeState.ValidEarStates)
							rslt |= d;
						return rslt;
					default:
						return LogicSingleton.ServiceInterface.RuntimeState.MeasurementEarSelection;
				}
			}
		}

		public ConnectionStates ValidConnectionStates { get { return ConnectionStates.Speaker | ConnectionStates.Headphone; } }
		public bool IsControlPanelSupported { get { return true; } }
		public YesNo AnswerQuestion(Question question)
		{
			return YesNo.Yes;
		}
		public EarStates EarState
		{
			get
			{
				return LogicSingleton.ServiceInterface.RuntimeState.MeasurementEarSelection;
            }
            set
            {
				// Writes go through SelectMeasurementEar, so the getter returns whatever that
				// method stores.
				LogicSingleton.ServiceInterface.RuntimeState.SelectMeasurementEar(value);
            }
		}
		public bool Active { get; set; }
		public void KeyDown(ref ExtKeyEventArgs e)
		{
		}
		public void KeyUp(ref ExtKeyEventArgs e)
		{
		}
		public System.ICloneable ControlPanelOptions
		{
			get
			{
				return null;
			}
			set
			{ 
			}
		}
		public System.Windows.Forms.ToolStrip ToolBar{ get{return (rear.GetUi().ToolBar);}}

		public System.Windows.Forms.Control FormView
		{
			get
			{
				// GetUi and SupplySyncObject run on every read, even when OnTopMode is true and
				// null is returned instead of the form view.
				Control rslt = rear.GetUi().FormView;
				LogicSingleton.SupplySyncObject();
				return (rear.OnTopMode == true) ? null : rslt;
			} 
		}
		public System.Windows.Forms.Control ControlPanel
		{
			get {
				// Built on first access and reused afterwards. The WPF panel is wrapped with the
				// Rear help keyword, then given a back-reference to its wrapper through
				// OwningControl.
				if (controlPanelInstance == null)
				{
                    var wpfControlPanelInstance = ((IWfpControlPanel)rear.GetUi()).ControlPanel;
                    controlPanelInstance = wpfControlPanelHandler.GetWpfControlPanel(
                        wpfControlPanelInstance, HelpInfo.strHelpKeywordRear);
                    ((IControlPanelEx)wpfControlPanelInstance).OwningControl = controlPanelInstance;
				}
                    return controlPanelInstance;
				}
		}

		public System.Windows.Forms.Menu Menu{ get{return (rear.GetUi().Menu);}}
		public Types.TestModality TestModalityId{ get { return Types.TestModality.Rear; } }
		public void Draw(PaintEventArgs pe)
		{

		}

		public object ViewOptions
		{
			get { return LogicSingleton.ServiceInterface.Configuration.RearViewSettings; }
			set
			{
				// The is test fails for null and for any other type, so both throw
				// ArgumentException before the configuration changes.
				if (!(value is RearView))
					throw new System.ArgumentException();
				LogicSingleton.ServiceInterface.Configuration.RearViewSettings = (RearView)value;
			}
		}

		public object MeasurementSettings
		{
			get { return LogicSingleton.ServiceInterface.Configuration.RearMeasurementSettings; }
			set
			{ 
				// Same guard as ViewOptions: only a RearMeasurement, never null, reaches the
				// shared configuration.
				if (!(value is RearMeasurement))
					throw new System.ArgumentException();
				LogicSingleton.ServiceInterface.Configuration.RearMeasurementSettings = (RearMeasurement)value;
			}
		}

		public void Dispose()
		{
			// Because rear is set to null after disposal, a second Dispose call skips this block.
			if (rear != null)
			{
				System.Diagnostics.Trace.WriteLine("> Plugin.Rem.Rear disposal");
				GC.SuppressFinalize(this);

				rear.Dispose(); rear = null;
				System.Diagnostics.Trace.WriteLine("< Plugin.Rem.Rear disposed");
			}
		}
	}
}
