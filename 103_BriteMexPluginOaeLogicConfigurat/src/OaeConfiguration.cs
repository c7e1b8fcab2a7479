/*
 * Groups the OAE, DP-OAE, DP-IO, TE and SE view and measurement option sets, plus a plugin
 * configuration, into one object built on OaeBaseOptions. The plugin constructor gives every child
 * the same configuration source, client type and the inherited NotificationHandler, so changes in
 * a child report through this object's handler. The property setters and Reset call Initialize on
 * the instance already held instead of assigning a new one, so the fields keep their objects. Each
 * public child property carries a PropertyIdAttribute, which PropertyContainer reads by reflection
 * to index properties by id.
 */
using System;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;



namespace BriteMex.Plugin.Oae.Logic.Configuration {
	public class OaeConfiguration : OaeBaseOptions<ConfigurationId>, IOaeConfiguration, IResetable {
		OaeViewOptions						oaeViewOptions;
		OaeMeasurementOptions				oaeMeasurementOptions;
		DpOaeViewOptions					dpOaeViewOptions;
		DpOaeMeasurementOptions				dpOaeMeasurementOptions;
		DpIoViewOptions						dpIoViewOptions;
		DpIoMeasurementOptions				dpIoMeasurementOptions;
		TeViewOptions						teViewOptions;
		TeMeasurementOptions				teMeasurementOptions;
		SeViewOptions						seViewOptions;
		SeMeasurementOptions				seMeasurementOptions;
		PluginConfiguration					pluginConfiguration;


		/// <summary>
		/// Puts every child back to defaults by initializing the held instance from a freshly built
		/// default of the same type, each with the flag true.
		/// </summary>
		void IResetable.Reset() {
			oaeViewOptions					.Initialize(new OaeViewOptions(),		true);
			oaeMeasurementOptions			.Initialize(new OaeMeasurementOptions(),	true);

			dpOaeViewOptions				.Initialize(new DpOaeViewOptions(),			true);
			dpOaeMeasurementOptions			.Initialize(new DpOaeMeasurementOptions(),	true);
			dpIoViewOptions					.Initialize(new DpIoViewOptions(),			true);
			dpIoMeasurementOptions			.Initialize(new DpIoMeasurementOptions(),	true);

			teViewOptions					.Initialize(new TeViewOptions(),			true);
			teMeasurementOptions			.Initialize(new TeMeasurementOptions(),		true);
			seViewOptions					.Initialize(new SeViewOptions(),			true);
			seMeasurementOptions			.Initialize(new SeMeasurementOptions(),		true);

			pluginConfiguration				.Initialize(new PluginConfiguration(),		true);
		}

		/// <summary>
		/// Builds an instance for ClientType.Configurator with no configuration source and no
		/// parent handler, and assigns none of the child option fields.
		/// </summary>
		public OaeConfiguration() 
			: base(null, ClientType.Configurator, null) {
		}

		public OaeConfiguration(IConfigurationBase configuration, Action<System.Collections.Generic.List<ConfigPropertyInfo>> parentNotificationHandler, System.Action RefreshOptionsDialog)
			: base(configuration, ClientType.GnoffkaOptionPlugin, parentNotificationHandler) {

			// This is the same client type passed to the base, so the parent and its children
			// agree.
			ClientType clientType = ClientType.GnoffkaOptionPlugin;
			// Only OaeMeasurementOptions receives RefreshOptionsDialog. The DP-OAE, TE and SE
			// measurement options get null in that slot, and DpIoMeasurementOptions takes no such
			// argument.
			this.oaeViewOptions					= new OaeViewOptions(configuration,				clientType,	NotificationHandler);
			this.oaeMeasurementOptions			= new OaeMeasurementOptions(configuration,			clientType,	NotificationHandler, RefreshOptionsDialog);

			this.dpOaeViewOptions				= new DpOaeViewOptions(configuration,				clientType,	NotificationHandler);
			this.dpOaeMeasurementOptions		= new DpOaeMeasurementOptions(configuration,		clientType,	NotificationHandler, null);
			this.dpIoViewOptions				= new DpIoViewOptions(configuration,				clientType,	NotificationHandler);
			this.dpIoMeasurementOptions			= new DpIoMeasurementOptions(configuration,			clientType,	NotificationHandler);

			this.teViewOptions					=new TeViewOptions(configuration,					clientType,	NotificationHandler);
			this.teMeasurementOptions			= new TeMeasurementOptions(configuration,			clientType,	NotificationHandler, null);
			this.seViewOptions					= new SeViewOptions(configuration,					clientType,	NotificationHandler);
			this.seMeasurementOptions			= new SeMeasurementOptions(configuration,			clientType,	NotificationHandler, null);
			this.pluginConfiguration			= new PluginConfiguration(configuration,			clientType,	NotificationHandler);
		}

		/// <summary>
		/// The setter passes the value to Initialize on the held object rather than swapping the
		/// reference. PropertyId.oaeViewOptions is the key under which PropertyContainer files this
		/// property.
		/// </summary>
		[PropertyIdAttribute(PropertyId.oaeViewOptions)]
		public OaeViewOptions OaeViewOptions {
			get { return oaeViewOptions; }
			set { oaeViewOptions.Initialize(value); }
		}

		[PropertyIdAttribute(PropertyId.oaeMeasurementOptions)]
		public OaeMeasurementOptions OaeMeasurementOptions {
			get { return oaeMeasurementOptions; }
			set { oaeMeasurementOptions.Initialize(value); }
		}

		[PropertyIdAttribute(PropertyId.dpOaeViewOptions)]
		public DpOaeViewOptions DpOaeViewOptions {
			get { return dpOaeViewOptions; }
			set { dpOaeViewOptions.Initialize(value); }
		}

		[PropertyIdAttribute(PropertyId.dpOaeMeasurementOptions)]
		public DpOaeMeasurementOptions DpOaeMeasurementOptions {
			get { return dpOaeMeasurementOptions; }
			set { dpOaeMeasurementOptions.Initialize(value); }
		}

		/// <summary>
		/// Unlike the DpIoMeasurementOptions setter, this passes the field by ref to
		/// SetPropertyValue together with its PropertyId. The base method can therefore store a
		/// different instance in the field instead of initializing the existing one.
		/// </summary>
		public void SetCompleteDpIoMeasurementOptions(DpIoMeasurementOptions value) {
			SetPropertyValue(ref dpIoMeasurementOptions, value, PropertyId.dpIoMeasurementOptions);
		}

		[PropertyIdAttribute(PropertyId.dpIoMeasurementOptions)]
		public DpIoMeasurementOptions DpIoMeasurementOptions {
			get { return dpIoMeasurementOptions; }
			set { dpIoMeasurementOptions.Initialize(value); }
		}

		[PropertyIdAttribute(PropertyId.teMeasurementOptions)]
		public TeMeasurementOptions TeMeasurementOptions {
			get { return teMeasurementOptions; }
			set { teMeasurementOptions.Initialize(value); }
		}

		[PropertyIdAttribute(PropertyId.teViewOptions)]
		public TeViewOptions TeViewOptions {
			get { return teViewOptions; }
			set { teViewOptions.Initialize(value); }
		}

		[PropertyIdAttribute(PropertyId.seMeasurementOptions)]
		public SeMeasurementOptions SeMeasurementOptions {
			get { return seMeasurementOptions; }
			set { seMeasurementOptions.Initialize(value); }
		}

		[PropertyIdAttribute(PropertyId.seViewOptions)]
		public SeViewOptions SeViewOptions {
			get { return seViewOptions; }
			set { seViewOptions.Initialize(value); }
		}

		[PropertyIdAttribute(PropertyId.pluginConfiguration)]
		public PluginConfiguration PluginConfiguration {
			get { return pluginConfiguration; }
			set { pluginConfiguration.Initialize(value); }
		}

		/// <summary>
		/// Although it is declared last, this property follows the same pattern, and its
		/// PropertyId, not its position, decides the key it is found under.
		/// </summary>
		[PropertyIdAttribute(PropertyId.dpIoViewOptions)]
		public DpIoViewOptions DpIoViewOptions {
			get { return dpIoViewOptions; }
			set { dpIoViewOptions.Initialize(value); }
		}


		public override object Clone() {
			System.Diagnostics.Debug.Assert(false, "fix cloning because range in string informations get lost for clone.");
			return base.Clone<OaeConfiguration>(this);
		}
	}
}
