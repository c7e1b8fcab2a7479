/*
 * Holds one each of five settings sections (general, tymp, threshold, decay, ETFP) and routes each
 * section's SettingsChanged event into one OnSettingsChanged handler on this class. Replacing a
 * section through its property setter does four things in order: it unhooks the old object, stores
 * the new one here and in the LocalSettingsFacade singleton, hooks the new one, and raises a
 * change at once. Reset goes through those same setters to install fresh defaults. Dispose unhooks
 * all five sections once. ViewSettingsBase supplies the SettingsChanged event and the delegate
 * type the handler uses.
 */
using System;
using BriteMex.Utility;


namespace BriteMex.Plugin.Immittance.ImmittanceSettings
{
	public partial class ViewSettings : IDisposable
	{
		
		/// <summary>
		/// The field initializers have already created all five sections, so each one is non-null
		/// here and can be hooked without checks.
		/// </summary>
		public ViewSettings()
		{
			this.myGeneralSettings.SettingsChanged += new ViewSettingsBase.ViewSettingsChangeEventHandler(OnSettingsChanged);
			this.myTMDecaySettings.SettingsChanged += new ViewSettingsBase.ViewSettingsChangeEventHandler(OnSettingsChanged);
			this.myTMETFPSettings.SettingsChanged += new ViewSettingsBase.ViewSettingsChangeEventHandler(OnSettingsChanged);
			this.myTMThresholdSettings.SettingsChanged += new ViewSettingsBase.ViewSettingsChangeEventHandler(OnSettingsChanged);
			this.myTMTympSettings.SettingsChanged += new ViewSettingsBase.ViewSettingsChangeEventHandler(OnSettingsChanged);
		}

		[CLSCompliant(false)]
		public GeneralSettings General
		{
			get
			{
				return this.myGeneralSettings;
			}
			// The old object is unhooked before the swap so that it can no longer notify this
			// instance. The facade receives the value even when it is null, but only a non-null
			// value is hooked and announced.
			set
			{
				if (this.myGeneralSettings != null)
				{
					this.myGeneralSettings.SettingsChanged -= new ViewSettingsBase.ViewSettingsChangeEventHandler(OnSettingsChanged);
				}
				this.myGeneralSettings = value;
				LocalSettingsFacade.Instance().TMGeneralSettings = value;
				if (this.myGeneralSettings != null)
				{
					this.myGeneralSettings.SettingsChanged += new ViewSettingsBase.ViewSettingsChangeEventHandler(OnSettingsChanged);
					// Raised directly so that listeners treat the swap itself as a change, even
					// though the new section fired no event.
					OnSettingsChanged(this.myGeneralSettings, new ViewSettingsChangeEventArgs());
				}
			}
		}

		[CLSCompliant(false)]
		public TMTympSettings Tymp
		{
			get
			{
				return myTMTympSettings;
			}
			// Follows the same sequence as General: unhook, store, publish to the facade, hook,
			// announce.
			set
			{
				if (this.myTMTympSettings != null)
				{
					this.myTMTympSettings.SettingsChanged -= new ViewSettingsBase.ViewSettingsChangeEventHandler(OnSettingsChanged);
				}
				myTMTympSettings = value;
				LocalSettingsFacade.Instance().TympSettings = value;
				if (this.myTMTympSettings != null)
				{
					this.myTMTympSettings.SettingsChanged += new ViewSettingsBase.ViewSettingsChangeEventHandler(OnSettingsChanged);
					OnSettingsChanged(this.myTMTympSettings, new ViewSettingsChangeEventArgs());
				}
			}
		}

		[CLSCompliant(false)]
		public TMThresholdSettings Threshold
		{
			get
			{
				return myTMThresholdSettings;
			}
			// Follows the same sequence as General, with the facade's ThresholdSettings kept in
			// step.
			set
			{
				if (this.myTMThresholdSettings != null)
				{
					this.myTMThresholdSettings.SettingsChanged -= new ViewSettingsBase.ViewSettingsChangeEventHandler(OnSettingsChanged);
				}
				myTMThresholdSettings = value;
				LocalSettingsFacade.Instance().ThresholdSettings = value;
				if (this.myTMThresholdSettings != null)
				{
					this.myTMThresholdSettings.SettingsChanged += new ViewSettingsBase.ViewSettingsChangeEventHandler(OnSettingsChanged);
					OnSettingsChanged(this.myTMThresholdSettings, new ViewSettingsChangeEventArgs());
				}
			}
		}

		[CLSCompliant(false)]
		public TMDecaySettings Decay
		{
			get
			{
				return myTMDecaySettings;
			}
			// Follows the same sequence as General, with the facade's DecaySettings kept in step.
			set
			{
				if (this.myTMDecaySettings != null)
				{
					this.myTMDecaySettings.SettingsChanged -= new ViewSettingsBase.ViewSettingsChangeEventHandler(OnSettingsChanged);
				}
				myTMDecaySettings = value;
				LocalSettingsFacade.Instance().DecaySettings = value;
				if (this.myTMDecaySettings != null)
				{
					this.myTMDecaySettings.SettingsChanged += new ViewSettingsBase.ViewSettingsChangeEventHandler(OnSettingsChanged);
					OnSettingsChanged(this.myTMDecaySettings, new ViewSettingsChangeEventArgs());
				}
			}
		}

		[CLSCompliant(false)]
		public TMETFPSettings ETFP
		{
			get
			{
				return myTMETFPSettings;
			}
			// Follows the same sequence as General, with the facade's ETFPSettings kept in step.
			set
			{
				if (this.myTMETFPSettings != null)
				{
					this.myTMETFPSettings.SettingsChanged -= new ViewSettingsBase.ViewSettingsChangeEventHandler(OnSettingsChanged);
				}
				myTMETFPSettings = value;
				LocalSettingsFacade.Instance().ETFPSettings = value;
				if (this.myTMETFPSettings != null)
				{
					this.myTMETFPSettings.SettingsChanged += new ViewSettingsBase.ViewSettingsChangeEventHandler(OnSettingsChanged);
					OnSettingsChanged(this.myTMETFPSettings, new ViewSettingsChangeEventArgs());
				}
			}
		}

		#region IDisposable Members

		/// <summary>
		/// The myDisposed flag turns repeated calls into no-ops. Only the event links are released;
		/// the section objects stay referenced here and in the facade.
		/// </summary>
		public void Dispose()
		{
			if (!this.myDisposed)
			{
				this.myGeneralSettings.SettingsChanged -= new ViewSettingsBase.ViewSettingsChangeEventHandler(OnSettingsChanged);
				this.myTMDecaySettings.SettingsChanged -= new ViewSettingsBase.ViewSettingsChangeEventHandler(OnSettingsChanged);
				this.myTMETFPSettings.SettingsChanged -= new ViewSettingsBase.ViewSettingsChangeEventHandler(OnSettingsChanged);
				this.myTMThresholdSettings.SettingsChanged -= new ViewSettingsBase.ViewSettingsChangeEventHandler(OnSettingsChanged);
				this.myTMTympSettings.SettingsChanged -= new ViewSettingsBase.ViewSettingsChangeEventHandler(OnSettingsChanged);
				this.myDisposed = true;
			}
		}

		#endregion

		///<summary>
		/// Method reset all views.
		///</summary>
		internal void Reset()
		{
			if (this.General != null)
			{
				this.General = new GeneralSettings();
			}
			if (this.Decay != null)
			{
				this.Decay = new TMDecaySettings();
			}
			if (this.ETFP != null)
			{
				this.ETFP = new TMETFPSettings();
			}
			if (this.Threshold != null)
			{
				this.Threshold = new TMThresholdSettings();
			}
			if (this.Tymp != null)
			{
				this.Tymp = new TMTympSettings();
			}
		}

		private bool myDisposed = false;

		private GeneralSettings myGeneralSettings = new GeneralSettings();

		private TMTympSettings myTMTympSettings = new TMTympSettings();

		private TMThresholdSettings myTMThresholdSettings = new TMThresholdSettings();

		private TMDecaySettings myTMDecaySettings = new TMDecaySettings();

		private TMETFPSettings myTMETFPSettings = new TMETFPSettings();
	}

	/// <summary>
	/// Carries no data; the sender alone tells the handler which section changed.
	/// </summary>
	public class ViewSettingsChangeEventArgs : EventArgs
	{
		public ViewSettingsChangeEventArgs()
		{
		}
	}

	/// <summary>
	/// Base for settings objects that announce edits. A derived class calls OnSettingsChanged,
	/// which raises SettingsChanged with the object itself as the sender.
	/// </summary>
	public abstract class ViewSettingsBase : GlobalizedObject
	{
		protected ViewSettingsBase()
		{
		}

		public event ViewSettingsChangeEventHandler SettingsChanged;
		protected void OnSettingsChanged(ViewSettingsChangeEventArgs arg)
		{
			// With no subscribers the event is null, and invoking it would throw, so the check
			// skips raising it.
			if (null != this.SettingsChanged)
			{
				this.SettingsChanged(this, arg);
			}
		}
		
		public delegate void ViewSettingsChangeEventHandler(object sender, ViewSettingsChangeEventArgs arg);
	}
}
