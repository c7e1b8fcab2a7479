/*
 * Exposes the Reur test modality to the plugin host by passing its interface members on to an
 * inner UI.Process.Reur object. That object is created in the constructor with a lazy resolver
 * taken from the DI container. Ear state, view options and measurement settings live in the shared
 * LogicSingleton.ServiceInterface configuration and runtime state. UI elements come from
 * reur.GetUi(), and the WPF control panel is wrapped and cached on first request.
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
	[System.Drawing.ToolboxBitmap(typeof(RemPlugin), "res.nav_reur_16x16.png")]
	[PluginMetaAttribute(typeof(ResourceStrings), "reur", "reurtt")]
	public class Reur : ITestModality, ITestModalityUI, IPrintable, IConfigurable, IViewOptions, IMeasurementSettings, ITestModalityId, IDisposable
	{ 
		private UI.Process.Reur reur;
		private Control controlPanelInstance;
		private readonly ILazyResolve _lazyResolver;
		WpfControlPanelHandler  wpfControlPanelHandler = new WpfControlPanelHandler();
		public Reur()
		{
			System.Diagnostics.Trace.WriteLine("> Plugin.Rem.Reur construction");
			// The resolver must be resolved first because the inner Reur constructor takes it.
			_lazyResolver = DiContainerClass.Instance.Resolve<ILazyResolve>();
			reur = new UI.Process.Reur(_lazyResolver);
			System.Diagnostics.Trace.WriteLine("< Plugin.Rem.Reur constructed");
		}

		public EarStates ValidEarStates
		{
			get
			{
				// While playing, the entries of RuntimeState.ValidEarStates are combined with OR,
				// starting from None, so one entry X gives X and no entries give None. Otherwise
				// the current measurement ear selection is returned.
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
				// Setting goes through SelectMeasurementEar rather than a field, so the getter
				// reflects its result.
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
		public System.Windows.Forms.ToolStrip ToolBar{ get{return (reur.GetUi().ToolBar);}}

		public System.Windows.Forms.Control FormView
		{
			get
			{
				// The UI is fetched and SupplySyncObject is called before the OnTopMode check, so
				// both happen even when null is returned.
				Control rslt = reur.GetUi().FormView;
				LogicSingleton.SupplySyncObject();
				return (reur.OnTopMode == true) ? null : rslt;
			} 
		}
		public System.Windows.Forms.Control ControlPanel
		{
			get
			{
				// Wrapped only on first access with the Reur help keyword; the WPF panel then
				// receives its wrapper through OwningControl, and later calls return the cached
				// wrapper.
				if (controlPanelInstance == null)
				{
					var wpfControlPanelInstance = ((IWfpControlPanel)reur.GetUi()).ControlPanel;
					controlPanelInstance = wpfControlPanelHandler.GetWpfControlPanel(
							                   wpfControlPanelInstance, HelpInfo.strHelpKeywordReur);
					((IControlPanelEx)wpfControlPanelInstance).OwningControl = controlPanelInstance;
				}
				return controlPanelInstance;
			}
		}

		public System.Windows.Forms.Menu Menu{ get{return (reur.GetUi().Menu);}}
		public Types.TestModality TestModalityId{ get { return Types.TestModality.Reur; } }
		public void Draw(PaintEventArgs pe)
		{

		}

		public object ViewOptions
		{
			get { return LogicSingleton.ServiceInterface.Configuration.ReurViewSettings; }
			set
			{
				// A null or non-ReurView value throws ArgumentException and leaves
				// ReurViewSettings unchanged.
				if (!(value is ReurView))
					throw new System.ArgumentException();
				LogicSingleton.ServiceInterface.Configuration.ReurViewSettings = (ReurView)value;
			}
		}

		public object MeasurementSettings
		{
			get { return LogicSingleton.ServiceInterface.Configuration.ReurMeasurementSettings; }
			set
			{ 
				// Same type guard as ViewOptions, here for ReurMeasurement.
				if (!(value is ReurMeasurement))
					throw new System.ArgumentException();
				LogicSingleton.ServiceInterface.Configuration.ReurMeasurementSettings = (ReurMeasurement)value;
			}
		}

		public void Dispose()
		{
			// The null check plus clearing reur lets Dispose run its body once; later calls do
			// nothing.
			if (reur != null)
			{
				System.Diagnostics.Trace.WriteLine("> Plugin.Rem.Reur disposal");
				GC.SuppressFinalize(this);

				reur.Dispose(); reur = null;
				System.Diagnostics.Trace.WriteLine("< Plugin.Rem.Reur disposed");
			}
		}
	}
}
