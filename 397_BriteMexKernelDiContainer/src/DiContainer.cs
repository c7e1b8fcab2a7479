/*
 * Builds the dependency-injection container and supplies the kernel-wide singleton services it
 * registers: a lazy resolver, fan-out hubs for configuration and data consumers, and a reporting
 * provider that routes report templates by file extension. CreateContainer either loads an
 * implementation cache file or scans the install directory, then hands the result and a
 * resource-dictionary handler to the container. The consumer hubs keep lists of registered
 * consumers, relay each consumer's update requests through their own events, and push incoming
 * configuration or data only to consumers that declare matching types. ExternalReportingProvider
 * picks an IReporting implementation per template extension. ReportingClient is one such
 * implementation, and it performs each print as a synchronous remote call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Jalvetro.Framework.Libraries.UnityShell;
using Jalvetro.Framework.DI.Interface.Initialize;
using BriteMex.Utility;
using BriteMex.DiDependentTypes;
using Jalvetro.Framework.DI.Interface;
using BriteMex.Plugin;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.NoahDataTypeCodes;

namespace BriteMex.Kernel.DiContainer
{
	public static class DiContainer
	{
		/// <summary>
		/// Only the public key this assembly was signed with is admitted, both for the directory
		/// scan and for the container itself. The cache file decides the path. While
		/// dependencyCache.bin exists in the install directory it is loaded as is, whatever
		/// assemblies are installed now. Only when it is absent is the directory scanned, so
		/// deleting the file forces a fresh scan.
		/// </summary>
		public static IContainer CreateContainer()
		{
			var cachefilepath = System.IO.Path.Combine(InstalledInfo.BaseDirectory, "dependencyCache.bin");
			bool updateCache = !File.Exists(cachefilepath);

			var signaturePublicKey = typeof(DiContainer).Assembly.GetName().GetPublicKey();
			var enabledPublicKey = new List<byte[]> { signaturePublicKey };

			var container = new JalvetroUnityContainer(enabledPublicKey);

			var resourceDictionaryRegistrationHandler = new ResourceDictionaryRegistrationHandler();

			Tuple<Dictionary<string, RegistrationGroup>, Dictionary<string, List<string>>> all;

			if (updateCache)
				all = JalvetroUnityContainer.GenerateImplementationCache(InstalledInfo.BaseDirectory, enabledPublicKey);
			else
				all = JalvetroUnityContainer.LoadImplementationCache(cachefilepath);

			container.Initialize(resourceDictionaryRegistrationHandler, all);
			return container;
		}
	}

	/// <summary>
	/// Merges resource dictionaries given by URI into the current WPF application's resources. When
	/// no application object exists it creates one first, so registration also works in a process
	/// that has not started WPF.
	/// </summary>
	class ResourceDictionaryRegistrationHandler : IResourceDictionaryRegistrationHandler
	{
		public void Register(Uri resourceDictionaryUri)
		{
			// A null URI is rejected with NullReferenceException rather than
			// ArgumentNullException, so callers catching argument exceptions will not see it.
			if (resourceDictionaryUri == null)
				throw new NullReferenceException("Immittance2.ResourceDictionaryRegistrationHandler says: Input Uri is null!");

			// Make sure that Application.Current exist when Register is called.
			MakeSureThat_ApllicationCurrent_Exists();

			// Setting Source loads the XAML dictionary at once, so a bad URI fails here, before
			// anything is added to the merged list.
			var resdict = new System.Windows.ResourceDictionary();
			resdict.Source = resourceDictionaryUri;

			// Dictionaries added later take precedence in resource lookup, so registration order
			// decides which duplicate key wins.
			var dictionaryList = System.Windows.Application.Current.Resources.MergedDictionaries;
			dictionaryList.Add(resdict);
		}

		private void MakeSureThat_ApllicationCurrent_Exists()
		{
			if (System.Windows.Application.Current != null)
				return; // Application.Current exists

			// WPF allows only one Application per AppDomain, hence the check above; the
			// constructor itself sets Application.Current.
			new System.Windows.Application();
			// OnExplicitShutdown keeps this application alive until Shutdown is called, instead of
			// ending it when windows close.
			System.Windows.Application.Current.ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown;
		}
	}

	[RegisterType(typeof(ILazyResolve))]
	public class LazyResolver : ILazyResolve, IGlobalSingletonDependency
	{
		/// <summary>
		/// Must be set through SetResolver before either Resolve overload is used; until then both
		/// calls throw NullReferenceException.
		/// </summary>
		IDiResolver _resolver;
		public T Resolve<T>()
		{		
			return _resolver.Resolve<T>();
		}

		public void SetResolver(IDiResolver resolver)
		{
			_resolver = resolver;
		}

		public object Resolve(Type interfaceType)
		{
			return _resolver.Resolve(interfaceType);
		}
	}

	[RegisterType(typeof(IExternalConfigurationConsumers))]
	public class ExternalConfigurationConsumers : IExternalConfigurationConsumers, IGlobalSingletonDependency
	{
		/// <summary>
		/// Consumers are kept in registration order and are never removed or unsubscribed.
		/// </summary>
		readonly List<IExternalConfigurationConsumer> _externalConfigurationConsumers = new List<IExternalConfigurationConsumer>();

		event EventHandler<Plugin.EventArgs<IEnumerable<string>>> _requestConfigurationUpdate;

		event EventHandler<Plugin.EventArgs<IEnumerable<string>>> IExternalConfigurationConsumers.RequestConfigurationUpdate
		{
			add { this._requestConfigurationUpdate += value; }
			remove { this._requestConfigurationUpdate -= value; }
		}


		event EventHandler<Plugin.IsConfigurationTypeSupportedEventArgs> _isConfigurationTypeSupportedEventHandler;


		event EventHandler<Plugin.IsConfigurationTypeSupportedEventArgs> IExternalConfigurationConsumers.IsConfigurationTypeSupportedEventHandler
		{
			add { this._isConfigurationTypeSupportedEventHandler += value; }
			remove { this._isConfigurationTypeSupportedEventHandler -= value; }
		}

		/// <summary>
		/// Relays a consumer's own update request through this hub's event, keeping the original
		/// consumer as sender.
		/// </summary>
		void item_RequestConfigurationUpdate(object sender, Plugin.EventArgs<IEnumerable<string>> e)
		{
			if (this._requestConfigurationUpdate != null)
				this._requestConfigurationUpdate(sender, e);
		}

		void IExternalConfigurationConsumers.UpdateConfigurations(IEnumerable<KeyValuePair<string, object>> configurations)
		{
			foreach (var consumer in _externalConfigurationConsumers)
			{
				// Each consumer receives only the pairs whose key is among its consumed types. For
				// example, keys A and C sent to a consumer of A and B yield just A. The Where is
				// deferred and is evaluated again when the consumer enumerates it.
				IEnumerable<KeyValuePair<string, object>> myConsuming = configurations.Where(x =>
					{
						return consumer.ConsumedConfigurationTypes.Contains(x.Key);
					});

				// Consumers with no matching key are skipped entirely.
				if (myConsuming.Count() > 0)
					consumer.UpdateConfigurations(myConsuming, false);
			}
		}

		// Return true if Configuration consumed!
		bool IExternalConfigurationConsumers.RegisterConsumer(IExternalConfigurationConsumer configurationConsumer)
		{
			// The consumer is stored and subscribed even when the method returns false. Support is
			// decided by this hub's IsConfigurationTypeSupported subscribers, which may set the
			// flag on the shared event args, starting from false. With no subscriber the result
			// stays false.
			_externalConfigurationConsumers.Add(configurationConsumer);

			var e = new Plugin.IsConfigurationTypeSupportedEventArgs(configurationConsumer.ConsumedConfigurationTypes, false);
			if (_isConfigurationTypeSupportedEventHandler != null)
				this._isConfigurationTypeSupportedEventHandler(this, e);

			configurationConsumer.RequestConfigurationUpdate += new EventHandler<Plugin.EventArgs<IEnumerable<string>>>(item_RequestConfigurationUpdate);

			return e.IsConfigurationTypeSupported;
		}

		IEnumerable<string> IExternalConfigurationConsumers.ConsumedConfigurationTypes
		{
			get
			{
				// Concatenates all consumers' types and removes duplicates, so consumers of {A, B}
				// and {B} give A, B. The list is rebuilt on every read.
				List<string> answer = new List<string>();
				foreach (var consumer in _externalConfigurationConsumers)
				{
					answer.AddRange(consumer.ConsumedConfigurationTypes);
				}
				return answer.Distinct();
			}
		}

	}


	[RegisterType(typeof(IExternalDataConsumers))]
	public class ExternalDataConsumers : IExternalDataConsumers, IGlobalSingletonDependency
	{
		/// <summary>
		/// Registering the same consumer twice adds it twice, so it then receives each data batch
		/// twice and its requests are relayed twice.
		/// </summary>
		readonly List<IExternalDataConsumer> _externalDataConsumers = new List<IExternalDataConsumer>();

		/// <summary>
		/// Grows as a chain of deferred Union calls, one per registration. It is evaluated on each
		/// enumeration, reading each consumer's ConsumedDataTypes anew and dropping duplicates.
		/// </summary>
		IEnumerable<DataType> _consumedDataTypes = new List<DataType>();

		/// <summary>
		/// Holds types requested by consumers while ResetAll runs; they are re-raised once,
		/// de-duplicated, after the reset.
		/// </summary>
		List<DataType> _pendingUpdateRequests = new List<DataType>();

		bool _insideReset = false;

		void item_RequestDataUpdate(object sender, Plugin.EventArgs<IEnumerable<DataType>> e)
		{
			// Inside a reset the request is both recorded and forwarded at once, so listeners see
			// it now and again after ResetAll finishes.
			if (_insideReset)
			{
				_pendingUpdateRequests.AddRange(e.Value);
			}

			RequestUpdate(sender, e);
		}

		void RequestUpdate(object sender, Plugin.EventArgs<IEnumerable<DataType>> e)
		{
			if (this._requestDataUpdate != null)
				this._requestDataUpdate(sender, e);
		}

		event EventHandler<Plugin.EventArgs<IEnumerable<DataType>>> _requestDataUpdate;

		event EventHandler<Plugin.EventArgs<IEnumerable<DataType>>> IExternalDataConsumers.RequestDataUpdate
		{
			add { this._requestDataUpdate += value; }
			remove { this._requestDataUpdate -= value; }
		}

		void IExternalDataConsumers.UpdateData(IEnumerable<IPublishedAction> data)
		{
			var consumers = new List<IExternalDataConsumer>();

			foreach (var consumer in _externalDataConsumers)
			{
				IEnumerable<IAction> myData = data.Where(x =>
					{
						// A published action is delivered only if its data type is consumed and it
						// carries measurement data.
						return consumer.ConsumedDataTypes.Contains(x.ActionData.ActionId.DataType) && x.MeasurementData != null;
					});

				// Consumers with nothing matching get neither UpdateData nor DataUpdated.
				if (myData.Count() > 0)
				{
					consumer.UpdateData(myData);
					consumers.Add(consumer);
				}
			}

			// All matching consumers get UpdateData before any of them gets DataUpdated, so
			// DataUpdated handlers see every consumer already updated by this batch.
			foreach (var consumer in consumers)
				consumer.DataUpdated();
		}

		void IExternalDataConsumers.ResetAll()
		{
			// The flag routes requests raised during the consumers' resets into
			// _pendingUpdateRequests. The finally clears it even when a reset throws, but pending
			// requests are then not re-raised, because the exception leaves the method.
			_insideReset = true;

			try
			{
				// Avoid that _externalDataConsumers changed inside IExternalDataConsumer.Reset
				foreach (var consumer in _externalDataConsumers.ToArray())
					consumer.ResetAll();
			}
			finally
			{
				_insideReset = false;
			}

			if (_pendingUpdateRequests.Any())
			{
				// Two consumers each requesting type X during the reset produce a single request
				// for X, with this hub as sender.
				var pendingRequests = _pendingUpdateRequests.Distinct().ToList();
				_pendingUpdateRequests.Clear();
				RequestUpdate(this, new Plugin.EventArgs<IEnumerable<DataType>>(pendingRequests));
			}
		}

		void IExternalDataConsumers.RegisterConsumer(IExternalDataConsumer dataConsumer)
		{
			_externalDataConsumers.Add(dataConsumer);
			_consumedDataTypes = _consumedDataTypes.Union(dataConsumer.ConsumedDataTypes);

			dataConsumer.RequestDataUpdate += new EventHandler<Plugin.EventArgs<IEnumerable<DataType>>>(item_RequestDataUpdate);
		}

		IEnumerable<DataType> IExternalDataConsumers.ConsumedDataTypes
		{
			get { return _consumedDataTypes; }
		}
	}

	[RegisterType(typeof(IExternalReportingProvider))]
	public class ExternalReportingProvider : IExternalReportingProvider, IGlobalSingletonDependency
	{
		readonly IxbeVel.ReportBuilder.ReportBuilder.Interface.IReporting[] _reportings;
		public ExternalReportingProvider(IxbeVel.ReportBuilder.ReportBuilder.Interface.IReporting[] reportings)
		{
			_reportings = reportings;
		}

		// Map template extension to IReporting implementation
		// that handles that extension.
		private Dictionary<string, IxbeVel.ReportBuilder.ReportBuilder.Interface.IReporting> _extensionDictionary;
		/// <summary>
		/// Built once, on first access. Keys are lowercased extensions, and when two
		/// implementations claim the same extension the later one in _reportings wins. Later
		/// changes to an implementation's extensions are not picked up.
		/// </summary>
		private Dictionary<string, IxbeVel.ReportBuilder.ReportBuilder.Interface.IReporting> ExtensionDictionary
		{
			get
			{
				if (_extensionDictionary == null)
				{
					_extensionDictionary = new Dictionary<string, IxbeVel.ReportBuilder.ReportBuilder.Interface.IReporting>();
					foreach (var reporting in _reportings)
					{
						foreach (string ext in reporting.SupportedReportTemplateExtensions)
							_extensionDictionary[ext.ToLower()] = reporting;
					}
				}
				return _extensionDictionary;
			}
		}

		System.Collections.Generic.IEnumerable<string> IExternalReportingProvider.SupportedReportTemplateExtensions
		{
			get { return ExtensionDictionary.Keys; }
		}

		string IExternalReportingProvider.GetTitle(string reportTemplateName)
		{
			var reporting = GetReporting(reportTemplateName);
			// Unsupported templates get a fixed placeholder text rather than an error;
			// GetDescription does the same.
			if (reporting == null)
				return "Template Not Supported";
			return reporting.GetTitle(reportTemplateName);
		}

		string IExternalReportingProvider.GetDescription(string reportTemplateName)
		{
			var reporting = GetReporting(reportTemplateName);
			if (reporting == null)
				return "Template Not Supported";
			return reporting.GetDescription(reportTemplateName);
		}

		bool IExternalReportingProvider.Print(string reportTemplateName, IPrintConditions printConditions)
		{
			var reporting = GetReporting(reportTemplateName);
			if (reporting == null)
			{
				_lastError = new InvalidOperationException(string.Format("Template Not Supported: {0}", reportTemplateName));
				return false;
			}

			var printConditionsForPrint = Parse(printConditions);

			var successfulPrint = reporting.Print(reportTemplateName, printConditionsForPrint);
			// _lastError is overwritten with whatever the chosen implementation reports after the
			// call; PrintToPdf does the same.
			_lastError = reporting.GetLastError;

			return successfulPrint;
		}

		System.IO.Stream IExternalReportingProvider.PrintToPdf(string reportTemplateName, IPrintConditions printConditions)
		{
			var reporting = GetReporting(reportTemplateName);
			if (reporting == null)
			{
				_lastError = new InvalidOperationException(string.Format("Template Not Supported: {0}", reportTemplateName));
				return null;
			}

			var printConditionsForPrint = Parse(printConditions);

			var stream = reporting.PrintToPdfStream(reportTemplateName, printConditionsForPrint);
			_lastError = reporting.GetLastError;

			return stream;
		}

		IxbeVel.ReportBuilder.ReportBuilder.Interface.PrintConditions Parse(IPrintConditions printConditions)
		{
			// Copies the conditions field by field, with the print mode translated by the overload
			// below; the fourth constructor argument is fixed to false.
			return new IxbeVel.ReportBuilder.ReportBuilder.Interface.PrintConditions(Parse(printConditions.PrintMode),
				printConditions.Anonymous,
				printConditions.Preliminary,
				false,
				printConditions.UseTemplateDefinedSettings,
				printConditions.TargetPath);
		}

		System.Exception IExternalReportingProvider.GetLastError
		{
			get { return _lastError; }
		}

		private IxbeVel.ReportBuilder.ReportBuilder.Interface.IReporting GetReporting(string reportTemplateName)
		{
			// Lookup uses the extension without its dot, lowercased: "Sales.OTODOT" gives
			// ".OTODOT", then "OTODOT", then "otodot".
			var extension = Path.GetExtension(reportTemplateName).Replace(".", "");
			if (!ExtensionDictionary.ContainsKey(extension.ToLower()))
				return null;
			return ExtensionDictionary[extension.ToLower()];
		}

		System.Exception _lastError;

		private IxbeVel.ReportBuilder.ReportBuilder.Interface.PrintMode Parse(PrintMode printMode)
		{
			// Maps members by name. The alias members share values with the five main ones, so
			// they convert too. Any other numeric value, such as (PrintMode)7, throws
			// ArgumentException.
			switch (printMode)
			{
				case PrintMode.PrintToDefaultPrinter:
					return IxbeVel.ReportBuilder.ReportBuilder.Interface.PrintMode.PrintToDefaultPrinter;
				case PrintMode.PrintWithPrinterSelection:
					return IxbeVel.ReportBuilder.ReportBuilder.Interface.PrintMode.PrintWithPrinterSelection;
				case PrintMode.PrintPreview:
					return IxbeVel.ReportBuilder.ReportBuilder.Interface.PrintMode.PrintPreview;
				case PrintMode.PrintToPdf:
					return IxbeVel.ReportBuilder.ReportBuilder.Interface.PrintMode.PrintToPdf;
				case PrintMode.PrintToXps:
					return IxbeVel.ReportBuilder.ReportBuilder.Interface.PrintMode.PrintToXps;
				default:
					throw new ArgumentException("Printmode not supported: " + printMode);
			}
		}
	}

	public interface IPrintConditions
	{
		PrintMode PrintMode { get; }
		bool Anonymous { get; }
		bool Preliminary { get; }
		bool BlackAndWhite { get; }
		bool UseTemplateDefinedSettings { get; }
		string TargetPath { get; }
	}

	/// <summary>
	/// The last four members are aliases with equal underlying values, so Export == PrintToPdf, and
	/// switch cases naming both would collide.
	/// </summary>
	public enum PrintMode
	{
		/// <summary>
		/// 1. print to default printer, no pop-up dialog
		/// </summary>
		PrintToDefaultPrinter,
		/// <summary>
		/// 2. print with printer selection, pop-up dialog
		/// </summary>
		PrintWithPrinterSelection,
		/// <summary>
		/// 3. print preview, pop-up window
		/// </summary>
		PrintPreview, // 3. print preview, pop-up window
		/// <summary>
		/// 4. print to pdf, no pop-up window
		/// </summary>
		PrintToPdf, // 4. print to pdf, no pop-up window
		/// <summary>
		///  5. print to XPS, no pop-up window
		/// </summary>
		PrintToXps,  // 5. print to XPS, no pop-up window

		// The names the kernel service's reporting provider (401) uses.
		Print = PrintToDefaultPrinter,
		PrintSelect = PrintWithPrinterSelection,
		Preview = PrintPreview,
		Export = PrintToPdf
	}

	/// <summary>
	/// Prints by forwarding each request synchronously to a remote report generator on the
	/// "ReportServerQueue" queue. Title and description are formatted locally from the template
	/// name.
	/// </summary>
	public class ReportingClient : IxbeVel.ReportBuilder.ReportBuilder.Interface.IReporting, IxbeVel.ReportBuilder.ReportBuilder.Interface.IReportingCommon, ICompositionDependency
	{
		ValdaVan.Modules.Common.RemoteCall.RebusClient.Interface.IRemoteCallClient _remoteCallClient;
		public ReportingClient(ValdaVan.Modules.Common.RemoteCall.RebusClient.Interface.IRemoteCallClient remoteCallClient)
		{
			_remoteCallClient = remoteCallClient;
		}

		public string GetTitle(string reportTemplateName)
		{
			return string.Format("TODO <TITLE> : _{0}", reportTemplateName);
		}

		public string GetDescription(string reportTemplateName)
		{
			return string.Format("TODO <DESCRIPTION> : _{0}", reportTemplateName);
		}

		public bool Print(string reportTemplateName, IxbeVel.ReportBuilder.ReportBuilder.Interface.PrintConditions printConditions)
		{
			// The file is read outside the try, so I/O errors reach the caller instead of
			// GetLastError.
			var reportTemplateContent = File.ReadAllBytes(reportTemplateName);
			return Print(reportTemplateContent, printConditions);
		}

		public bool Print(byte[] reportTemplateContent, IxbeVel.ReportBuilder.ReportBuilder.Interface.PrintConditions printConditions) 
		{
			try
			{
				// Sends the template bytes and the conditions as arguments to the remote Print
				// method of IReportingGenerator.
				var remoteResponse = _remoteCallClient.CallSync(
					"ReportServerQueue",
					typeof(IxbeVel.ReportBuilder.ReportBuilder.Interface.IReportingGenerator),
					"Print",
					reportTemplateContent,
					printConditions);

				// A non-Ok status becomes an exception so it takes the same path as transport
				// errors: it is recorded in GetLastError and reported as false.
				if(remoteResponse.RemoteCallStatus != ValdaVan.Modules.Common.RemoteCall.Interface.RemoteCallStatus.Ok)
					throw new InvalidOperationException(string.Format("Failed to call {0} remote. status : {1}", "Print", remoteResponse.RemoteCallStatus));

				// A missing or non-bool ReturnValue makes the cast throw, which is also caught and
				// yields false.
				return (bool)remoteResponse.ReturnValue;
			}
			catch (Exception e)
			{
				GetLastError = e;
				return false;
			}
		}

		public Stream PrintToPdfStream(string reportTemplateName, IxbeVel.ReportBuilder.ReportBuilder.Interface.PrintConditions printConditions) 
		{
			try
			{
				// Unlike Print, this sends only the template name, not file content.
				var remoteResponse = _remoteCallClient.CallSync(
					"ReportServerQueue",
					typeof(IxbeVel.ReportBuilder.ReportBuilder.Interface.IReportingGenerator),
					"PrintToPdfStream",
					reportTemplateName,
					printConditions);

				if (remoteResponse.RemoteCallStatus != ValdaVan.Modules.Common.RemoteCall.Interface.RemoteCallStatus.Ok)
					throw new InvalidOperationException(string.Format("Failed to call {0} remote. status : {1}", "PrintToPdfStream", remoteResponse.RemoteCallStatus));

				return (Stream)remoteResponse.ReturnValue;
			}
			catch (Exception e)
			{
				GetLastError = e;
				// Failure is signalled by null, with the cause in GetLastError.
				return null;
			}
		}

		public IEnumerable<string> SupportedReportTemplateExtensions
		{
			// Already lowercase, matching the lowercased keys ExternalReportingProvider builds; a
			// new list is returned on each read.
			get { return new List<string>{"otodot"}; }
		}

		/// <summary>
		/// Set only on failure and never cleared by a success, so it can still hold an older error.
		/// </summary>
		public Exception GetLastError
		{
			get;
			private set;
		}

		public string DebugString
		{
			get; set;
		}
	}
}
