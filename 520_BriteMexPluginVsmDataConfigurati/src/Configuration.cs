/*
 * Holds one settings object per measurement kind (VSM, HIS, HLS, speech mapping, occlusion,
 * audiogram) and per view, creating each lazily on first read and relaying its change events. Each
 * property setter either adopts the assigned object, when none is held yet or null is assigned, or
 * copies the values into the held one through Initialize, so handlers already attached stay valid.
 * Each measurement and view Changed handler ends by sending an OptionsChangedNotification through
 * SendNotification. The same channel fetches the global severity overlay and forwards VSM actor
 * requests. Several accessors publish the shared ReadOnlyConfiguration singleton into static
 * fields of CommonMeasurement and VsmView, and Dispose clears them; CheckRange is the range check
 * used by the simulation-time setters.
 */
using System;
using System.Text;
using System.Xml.Serialization;

using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;

using BriteMex.Utility;
using BriteMex.SoundUtility;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Vsm.Data.Configuration {
	public class Configuration: IConfiguration, IDisposable {
        #region IDisposable members
        /// <summary>
        /// Detaches from the severity overlay and nulls the process-wide static references to the
        /// read-only configuration, so anything reading them afterwards sees null until they are
        /// assigned again.
        /// </summary>
        public void Dispose() {
            if (severityOverlay != null) {
                severityOverlay.SeverityOverlayDataChanged -= new EventHandler(severityOverlay_SeverityOverlayDataChanged);
            }

            BriteMex.Plugin.Shared.Vsm.Data.Configuration.ReadOnlyConfiguration.Instance = null;
            CommonMeasurement.ReadOnlyConfiguration = null;
            CommonMeasurement.ReadOnlyConfiguration = null;
            CommonMeasurement.ReadOnlyConfiguration = null;
            VsmView.ReadOnlyConfiguration = null;
        }
        #endregion

        #region store configuration values
        /// <summary>
        /// Obtained lazily through SendNotification in the SeverityOverlay getter; null until a
        /// host answers the lookup.
        /// </summary>
        ISeverityOverlay severityOverlay;

		/// <summary>
		/// Backing fields for the lazy properties below; null means not created yet, and Reset
		/// skips any that are still null.
		/// </summary>
		HisMeasurement hisMeasurementSettings;
		HlsMeasurement hlsMeasurementSettings;
		SpeechMappingMeasurement speechMappingMeasurementSettings;
		VsmMeasurement vsmMeasurementSettings;
		OcclusionMeasurement occlusionMeasurementSettings;
		AudiogramMeasurement audiogramMeasurementSettings;

		/// <summary>
		/// View settings; changes to these raise the matching per-view event as well as the options
		/// notification.
		/// </summary>
		VsmView vsmViewSettings;
		HisView hisViewSettings;
		HlsView hlsViewSettings;
		SpeechMappingView speechMappingViewSettings;
		OcclusionView occlusionViewSettings;
        AudiogramView audiogramViewSettings;

		/// <summary>
		/// Has no change handler, so edits to the persisted configuration produce no notification
		/// from this class.
		/// </summary>
		PersistedConfiguration persistedConfiguration;

		/// <summary>
		/// Raised with this object as sender; VsmViewSettings changes raise all five of these view
		/// events together.
		/// </summary>
		public event EventHandler HisViewSettingsChanged;
		public event EventHandler HlsViewSettingsChanged;
        public event EventHandler SpeechMappingViewSettingsChanged;
		public event EventHandler OcclusionViewSettingsChanged;
        public event EventHandler AudiogramViewSettingsChanged;
        public event EventHandler SeverityOverlayConfigurationChanged;

		#endregion

		#region public properties

		public Configuration() {
		}

		/// <summary>
		/// Lazy getter: the first read builds a default object and routes it through the setter,
		/// which attaches the Changed and RequestActors handlers. Setter rule shared by the
		/// properties below: while nothing is held, or when null is assigned, the field takes the
		/// value directly; otherwise the values are copied into the existing instance with
		/// Initialize, so the instance and its subscriptions survive.
		/// </summary>
		public VsmMeasurement VsmMeasurementSettings {
			get {
				if (vsmMeasurementSettings == null) {
					VsmMeasurementSettings = new VsmMeasurement();
				}
				return vsmMeasurementSettings;
			}
            set {
                if (vsmMeasurementSettings == null || value == null) {
                    vsmMeasurementSettings = value;
                    if (value != null) {
                        vsmMeasurementSettings.Changed += new EventHandler(vsmMeasurementSettings_Changed);
                        vsmMeasurementSettings.RequestActors += new NotificationEventHandler(vsmMeasurementSettings_RequestActors);
                    }
                } else {
                    // Copying instead of replacing means callers holding the old reference see the
                    // new values.
                    vsmMeasurementSettings.Initialize(value);
                }
            }
		}

		/// <summary>
		/// Same lazy and copy-on-assign pattern as VsmMeasurementSettings, but the getter attaches
		/// only Changed and first publishes the read-only configuration to CommonMeasurement.
		/// </summary>
		public HisMeasurement HisMeasurementSettings {
			get {
				if (hisMeasurementSettings == null) {
					// The static is assigned before the new HisMeasurement is constructed, so it
					// is already in place when that constructor runs.
					CommonMeasurement.ReadOnlyConfiguration = (BriteMex.Plugin.Shared.Vsm.Data.Configuration.ReadOnlyConfiguration) ReadOnlyConfiguration;
					hisMeasurementSettings = new HisMeasurement();
					hisMeasurementSettings.Changed += new EventHandler(hisMeasurementSettings_Changed);
				}
				return hisMeasurementSettings;
			}
            set {
                // When null is assigned, the field is cleared and the next get builds a fresh
                // default object.
                if (hisMeasurementSettings == null || value == null) {
                    hisMeasurementSettings = value;
                    if (value != null) {
                        CommonMeasurement.ReadOnlyConfiguration = (BriteMex.Plugin.Shared.Vsm.Data.Configuration.ReadOnlyConfiguration) ReadOnlyConfiguration;
                        hisMeasurementSettings.Changed += new EventHandler(hisMeasurementSettings_Changed);
                    }
                } else {
                    hisMeasurementSettings.Initialize(value);
                }
            }
        }

		public HlsMeasurement HlsMeasurementSettings {
			get {
				if (hlsMeasurementSettings == null)	{
					CommonMeasurement.ReadOnlyConfiguration = (BriteMex.Plugin.Shared.Vsm.Data.Configuration.ReadOnlyConfiguration) ReadOnlyConfiguration;
					hlsMeasurementSettings = new HlsMeasurement();
					hlsMeasurementSettings.Changed += new EventHandler(hlsMeasurementSettings_Changed);
				}
				return hlsMeasurementSettings;
			}
			set {
				if (hlsMeasurementSettings == null || value == null) {
					hlsMeasurementSettings = value;
					if (value != null) {
						CommonMeasurement.ReadOnlyConfiguration = (BriteMex.Plugin.Shared.Vsm.Data.Configuration.ReadOnlyConfiguration) ReadOnlyConfiguration;
						hlsMeasurementSettings.Changed += new EventHandler(hlsMeasurementSettings_Changed);
					}
				} else {
					hlsMeasurementSettings.Initialize(value);
				}
			}
		}

		public SpeechMappingMeasurement SpeechMappingMeasurementSettings {
			get {
				if (speechMappingMeasurementSettings == null) {
					CommonMeasurement.ReadOnlyConfiguration = (BriteMex.Plugin.Shared.Vsm.Data.Configuration.ReadOnlyConfiguration) ReadOnlyConfiguration;
					speechMappingMeasurementSettings = new SpeechMappingMeasurement();
					speechMappingMeasurementSettings.Changed += new EventHandler(speechMappingMeasurementSettings_Changed);
				}
				return speechMappingMeasurementSettings;
			}
			set {
				if (speechMappingMeasurementSettings == null || value == null) {
					speechMappingMeasurementSettings = value;
					if (value != null) {
						CommonMeasurement.ReadOnlyConfiguration = (BriteMex.Plugin.Shared.Vsm.Data.Configuration.ReadOnlyConfiguration) ReadOnlyConfiguration;
						speechMappingMeasurementSettings.Changed += new EventHandler(speechMappingMeasurementSettings_Changed);
					}
				} else {
					speechMappingMeasurementSettings.Initialize(value);
				}
			}
		}
		
		/// <summary>
		/// Occlusion and audiogram measurements follow the same pattern without touching the shared
		/// static.
		/// </summary>
		public OcclusionMeasurement OcclusionMeasurementSettings {
			get {
				if (occlusionMeasurementSettings == null) {					
					occlusionMeasurementSettings = new OcclusionMeasurement();
					occlusionMeasurementSettings.Changed += new EventHandler(occlusionMeasurementSettings_Changed);
				}
				return occlusionMeasurementSettings;
			}
			set {
				if (occlusionMeasurementSettings == null || value == null) {					
					occlusionMeasurementSettings = value;
					if (value != null) {						
						occlusionMeasurementSettings.Changed += new EventHandler(occlusionMeasurementSettings_Changed);
					}
				} else {
					occlusionMeasurementSettings.Initialize(value);
				}
			}
        }

        public AudiogramMeasurement AudiogramMeasurementSettings {
            get {
                if (audiogramMeasurementSettings == null) {
                    audiogramMeasurementSettings = new AudiogramMeasurement();
                    audiogramMeasurementSettings.Changed += new EventHandler(audiogramMeasurementSettings_Changed);
                }
                return audiogramMeasurementSettings;
            }
            set {
                if (audiogramMeasurementSettings == null || value == null) {
                    audiogramMeasurementSettings = value;
                    if (value != null) {
                        audiogramMeasurementSettings.Changed += new EventHandler(audiogramMeasurementSettings_Changed);
                    }
                } else {
                    audiogramMeasurementSettings.Initialize(value);
                }
            }
        }

		/// <summary>
		/// Publishes the read-only configuration to VsmView before creating or adopting the view,
		/// then attaches vsmViewSettings_Changed, which fans out to every per-view event.
		/// </summary>
		public VsmView VsmViewSettings {
			get {
				if (vsmViewSettings == null) {
					VsmView.ReadOnlyConfiguration = (BriteMex.Plugin.Shared.Vsm.Data.Configuration.ReadOnlyConfiguration) ReadOnlyConfiguration;					
					vsmViewSettings = new VsmView();
					vsmViewSettings.Changed += new EventHandler(vsmViewSettings_Changed);
				}
				return vsmViewSettings;
			}
            set {
                if (vsmViewSettings == null || value == null) {
                    vsmViewSettings = value;
                    if (vsmViewSettings != null) {
                        VsmView.ReadOnlyConfiguration = (BriteMex.Plugin.Shared.Vsm.Data.Configuration.ReadOnlyConfiguration) ReadOnlyConfiguration;
                        vsmViewSettings.Changed += new EventHandler(vsmViewSettings_Changed);
                    }
                } else {
                    vsmViewSettings.Initialize(value);
                }
            }
		}

		public HisView HisViewSettings {
			get {
				if (hisViewSettings == null) {
					hisViewSettings = new HisView();
					hisViewSettings.Changed += new EventHandler(hisViewSettings_Changed);
				}
				return hisViewSettings;
			}
			set {
                if (hisViewSettings == null || value == null) {
                    hisViewSettings = value;
                    if (hisViewSettings != null) {
                        hisViewSettings.Changed += new EventHandler(hisViewSettings_Changed);
                    }
                } else {
                    hisViewSettings.Initialize(value);
                }
            }
		}

		public HlsView HlsViewSettings {
			get {
				if (hlsViewSettings == null) {
					hlsViewSettings = new HlsView();					
					hlsViewSettings.Changed += new EventHandler(hlsViewSettings_Changed);
				}
				return hlsViewSettings;
			}
			set {
                if (hlsViewSettings == null || value == null) {
                    hlsViewSettings = value;
                    if (hlsViewSettings != null) {
                        hlsViewSettings.Changed += new EventHandler(hlsViewSettings_Changed);
                    }
                } else {
                    hlsViewSettings.Initialize(value);
                }
            }
		}

		public SpeechMappingView SpeechMappingViewSettings {
			get {
				if (speechMappingViewSettings == null) {
					speechMappingViewSettings = new SpeechMappingView();
					speechMappingViewSettings.Changed += new EventHandler(speechMappingViewSettings_Changed);
				}
				return speechMappingViewSettings;
			}
			set {
				if (speechMappingViewSettings == null || value == null) {   
                    speechMappingViewSettings = value;
                    if (speechMappingViewSettings != null) {
                        speechMappingViewSettings.Changed += new EventHandler(speechMappingViewSettings_Changed);
                    }
                } else {
                    speechMappingViewSettings.Initialize(value);
                }
            }
		}

		public OcclusionView OcclusionViewSettings {
			get {
				if (occlusionViewSettings == null) {
					occlusionViewSettings = new OcclusionView();					
					occlusionViewSettings.Changed += new EventHandler(occlusionViewSettings_Changed);
				}
				return occlusionViewSettings;
			}
			set {				
				if (occlusionViewSettings == null || value == null) {   
                    occlusionViewSettings = value;
                    if (occlusionViewSettings != null) {
                        occlusionViewSettings.Changed += new EventHandler(occlusionViewSettings_Changed);
                    }
                } else {
                    occlusionViewSettings.Initialize(value);
                }
            }
		}

        /// <summary>
        /// No change handler is attached here, so AudiogramViewSettingsChanged is raised only
        /// through vsmViewSettings_Changed.
        /// </summary>
        public AudiogramView AudiogramViewSettings {
            get {
                if (audiogramViewSettings == null) {
                    audiogramViewSettings = new AudiogramView();
                }
                return audiogramViewSettings;
            }
            set {
                // Same replace-or-copy rule as the other properties, but nothing is subscribed on
                // the adopted object.
                if (audiogramViewSettings == null || value == null) {
                    audiogramViewSettings = value;
                } else {
                    audiogramViewSettings.Initialize(value);
                }
            }
        }

		public PersistedConfiguration PersistedConfiguration {
			get {
				if (persistedConfiguration == null) {
					persistedConfiguration = new PersistedConfiguration();
				}
				return persistedConfiguration;
			}
			// A non-null value is adopted when nothing is held, null clears the field, and a
			// non-null value onto an existing object is copied in with Initialize.
			set {
				if (persistedConfiguration == null || value == null) {
					if (value != null) {
						persistedConfiguration = value;
                        return;
					} else if (persistedConfiguration != null && value == null) {
						persistedConfiguration = value;
					}
				} else {
					persistedConfiguration.Initialize(value);
				}
			}
		}

		/// <summary>
		/// Returns the shared singleton instance rather than a per-object copy; Dispose sets that
		/// singleton to null.
		/// </summary>
		public IReadOnlyConfiguration ReadOnlyConfiguration {
			get {
				return BriteMex.Plugin.Shared.Vsm.Data.Configuration.ReadOnlyConfiguration.Instance;
			}
		}

        /// <summary>
        /// Fetched once, on the first read after a SendNotification subscriber exists. Without a
        /// subscriber this returns the cached field, which stays null.
        /// </summary>
        public ISeverityOverlay SeverityOverlay {
            get {
                if (SendNotification != null) {
                    if (severityOverlay == null) {
                        // The subscriber is expected to fill notification.Value synchronously
                        // during the SendNotification call, because the value is read right after
                        // it returns.
                        GetGlobalValueNotification notification = new GetGlobalValueNotification(GlobalValue.SeverityOverlay, null);
                        SendNotification(this, new NotificationEventArgs(notification));
                        // The result is cached and subscribed once, so later reads return the same
                        // overlay without asking the host again.
                        severityOverlay = (ISeverityOverlay) notification.Value;
                        severityOverlay.SeverityOverlayDataChanged += new EventHandler(severityOverlay_SeverityOverlayDataChanged);
                    }
                }
                return severityOverlay;
            }
        }

        /// <summary>
        /// Passes the overlay's own sender and arguments through unchanged rather than this object.
        /// </summary>
        private void severityOverlay_SeverityOverlayDataChanged(object sender, EventArgs e) {
            if (SeverityOverlayConfigurationChanged != null) {
                SeverityOverlayConfigurationChanged(sender, e); 
            }
        }

		/// <summary>
		/// Raises the HIS view event first and then the general options notification; the other
		/// per-view handlers use the same order.
		/// </summary>
		private void hisViewSettings_Changed(object sender, EventArgs e) {
            OnHisViewSettingsChanged();
            OnOptionsChanged();
        }

		private void OnHisViewSettingsChanged() {
			if (HisViewSettingsChanged != null) {
				HisViewSettingsChanged(this, EventArgs.Empty);
			}
		}

		private void OnHlsViewSettingsChanged() {
			if (HlsViewSettingsChanged != null) {
				HlsViewSettingsChanged(this, EventArgs.Empty);
			}
		}

        private void OnSpeechMappingViewSettingsChanged() {
			if (SpeechMappingViewSettingsChanged != null) {
				SpeechMappingViewSettingsChanged(this, EventArgs.Empty);
			}
		}

		private void OnOcclusionViewSettingsChanged() {
			if (OcclusionViewSettingsChanged != null) {
				OcclusionViewSettingsChanged(this, EventArgs.Empty);
			}
		}

        private void OnAudiogramViewSettingsChanged() {
            if (AudiogramViewSettingsChanged != null) {
                AudiogramViewSettingsChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A VSM view change counts as a change to every view, so all five view events fire,
        /// followed by a single options notification.
        /// </summary>
        private void vsmViewSettings_Changed(object sender, EventArgs e) {
            OnHisViewSettingsChanged();
            OnHlsViewSettingsChanged();
            OnSpeechMappingViewSettingsChanged();
            OnOcclusionViewSettingsChanged();
            OnAudiogramViewSettingsChanged();
            OnOptionsChanged();
        }

		/// <summary>
		/// Restores defaults by copying freshly constructed objects into the existing instances, so
		/// references and subscriptions held elsewhere stay valid. Objects not yet created are left
		/// null and get defaults on first read; occlusion measurement and view settings are not
		/// touched here.
		/// </summary>
		public void Reset() {
			if (persistedConfiguration != null) { 
				persistedConfiguration.Initialize(new PersistedConfiguration());
			}
			if (vsmMeasurementSettings != null) {
				vsmMeasurementSettings.Initialize(new VsmMeasurement());
			}
			if (vsmViewSettings != null) {
				vsmViewSettings.Initialize(new VsmView());
			}
			if (audiogramMeasurementSettings != null) {
				audiogramMeasurementSettings.Initialize(new AudiogramMeasurement());
			}
            if (audiogramViewSettings != null) {
                audiogramViewSettings.Initialize(new AudiogramView());
            }
			if (hlsMeasurementSettings != null) {
				hlsMeasurementSettings.Initialize(new HlsMeasurement());
			}
			if (hlsViewSettings != null) {
				hlsViewSettings.Initialize(new HlsView());
			}
			if (hisMeasurementSettings != null) {
				hisMeasurementSettings.Initialize(new HisMeasurement());
			}
			if (hisViewSettings != null) {
				hisViewSettings.Initialize(new HisView());
			}
			if (speechMappingMeasurementSettings != null) {
				speechMappingMeasurementSettings.Initialize(new SpeechMappingMeasurement());
			}
			if (speechMappingViewSettings != null) {
				speechMappingViewSettings.Initialize(new SpeechMappingView());
			}
		}

		private void hlsViewSettings_Changed(object sender, EventArgs e) {
            OnHlsViewSettingsChanged();
            OnOptionsChanged();
        }

        private void speechMappingViewSettings_Changed(object sender, EventArgs e) {
            OnSpeechMappingViewSettingsChanged();
            OnOptionsChanged();
        }

        private void occlusionViewSettings_Changed(object sender, EventArgs e) {
            OnOcclusionViewSettingsChanged();
            OnOptionsChanged();
        }

        /// <summary>
        /// Does nothing when no host has subscribed to SendNotification.
        /// </summary>
        private void OnOptionsChanged() {
            if (SendNotification != null) {
                SendNotification(this, new NotificationEventArgs(new OptionsChangedNotification()));
            }
        }

		#endregion

        /// <summary>
        /// Measurement changes only produce the options notification; no per-view event is raised
        /// for them.
        /// </summary>
        private void vsmMeasurementSettings_Changed(object sender, EventArgs e) {
            OnOptionsChanged();
        }

        private void hisMeasurementSettings_Changed(object sender, EventArgs e) {
            OnOptionsChanged();
        }

        private void hlsMeasurementSettings_Changed(object sender, EventArgs e) {
            OnOptionsChanged();
        }

        private void speechMappingMeasurementSettings_Changed(object sender, EventArgs e) {
            OnOptionsChanged();
        }

        private void occlusionMeasurementSettings_Changed(object sender, EventArgs e) {
            OnOptionsChanged();
        }

        private void audiogramMeasurementSettings_Changed(object sender, EventArgs e) {
            OnOptionsChanged();
        }

		/// <summary>
		/// Relays the actor request with the original arguments but with this configuration as
		/// sender, so the host can fill in data the measurement asked for.
		/// </summary>
		private void vsmMeasurementSettings_RequestActors(object sender, NotificationEventArgs e) {
			if (SendNotification != null) {
				SendNotification(this, e);
			}
		}

        /// <summary>
        /// Single outgoing channel to the host: options-changed notifications, the severity overlay
        /// lookup and relayed actor requests all go through it.
        /// </summary>
        public event NotificationEventHandler SendNotification;

		#region Helper functions

		/// <summary>
		/// Always throws; the message is the localized "strMinMax" text formatted with the minimum
		/// and maximum, while tableName, parameter and value do not appear in it.
		/// </summary>
		public static void ThrowRangeException(string tableName, string parameter, object value, object minValue, object maxValue) {
			string formatString = string.Format(OdsResourceManager.Instance.GetString("strMinMax"), minValue, maxValue);
			throw new ArgumentOutOfRangeException(null, formatString);
		}

		/// <summary>
		/// Bounds are inclusive: with minValue 3 and maxValue 300, the values 3 and 300 pass and
		/// 2.9 throws. A NaN value compares false both ways and passes.
		/// </summary>
		public static void CheckRange(string tableName, string parameter, double value, double minValue, double maxValue) {
			if (value < minValue || value > maxValue) {
				Configuration.ThrowRangeException(tableName, parameter, value, minValue, maxValue);
			}
		}

		#endregion
		
	}
}
