/*
 * Lists the WiX Burn bootstrapper engine callbacks as events, each typed with the matching engine
 * argument class. They run in engine order: startup and shutdown, then detection, then planning,
 * then applying with its caching, registration and execution steps. The interface also holds a
 * settable Canceled flag and two elevation outcome events. Implementations raise these events, and
 * view models subscribe to the ones they need.
 */
namespace Jaltatec.Bootstrapper
{
	using System;

	using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

	public interface IBootstrapperEvents
	{
		event EventHandler<StartupEventArgs> Startup;

		event EventHandler<ShutdownEventArgs> Shutdown;

		event EventHandler<SystemShutdownEventArgs> SystemShutdown;

		/// <summary>
		/// Detection events report what is already present: the bundle, its updates, prior and
		/// related bundles, and each package with its compatible and related packages and MSI
		/// features, ending with DetectComplete.
		/// </summary>
		event EventHandler<DetectBeginEventArgs> DetectBegin;

		event EventHandler<DetectForwardCompatibleBundleEventArgs> DetectForwardCompatibleBundle;

		event EventHandler<DetectUpdateBeginEventArgs> DetectUpdateBegin;

		event EventHandler<DetectUpdateEventArgs> DetectUpdate;

		event EventHandler<DetectUpdateCompleteEventArgs> DetectUpdateComplete;

		event EventHandler<DetectPriorBundleEventArgs> DetectPriorBundle;

		event EventHandler<DetectRelatedBundleEventArgs> DetectRelatedBundle;

		event EventHandler<DetectPackageBeginEventArgs> DetectPackageBegin;

		event EventHandler<DetectCompatiblePackageEventArgs> DetectCompatiblePackage;

		event EventHandler<DetectRelatedMsiPackageEventArgs> DetectRelatedMsiPackage;

		event EventHandler<DetectTargetMsiPackageEventArgs> DetectTargetMsiPackage;

		event EventHandler<DetectMsiFeatureEventArgs> DetectMsiFeature;

		event EventHandler<DetectPackageCompleteEventArgs> DetectPackageComplete;

		event EventHandler<DetectCompleteEventArgs> DetectComplete;

		/// <summary>
		/// Planning events let handlers choose requested states for related bundles, each package
		/// and each MSI feature before apply starts, ending with PlanComplete.
		/// </summary>
		event EventHandler<PlanBeginEventArgs> PlanBegin;

		event EventHandler<PlanRelatedBundleEventArgs> PlanRelatedBundle;

		event EventHandler<PlanPackageBeginEventArgs> PlanPackageBegin;

		event EventHandler<PlanCompatiblePackageEventArgs> PlanCompatiblePackage;

		event EventHandler<PlanTargetMsiPackageEventArgs> PlanTargetMsiPackage;

		event EventHandler<PlanMsiFeatureEventArgs> PlanMsiFeature;

		event EventHandler<PlanPackageCompleteEventArgs> PlanPackageComplete;

		event EventHandler<PlanCompleteEventArgs> PlanComplete;

		/// <summary>
		/// Apply events cover elevation, registration, caching and execution of each package,
		/// ending with ApplyComplete.
		/// </summary>
		event EventHandler<ApplyBeginEventArgs> ApplyBegin;

		event EventHandler<ApplyPhaseCountArgs> ApplyPhaseCount;

		event EventHandler<ElevateEventArgs> Elevate;

		event EventHandler<RegisterBeginEventArgs> RegisterBegin;

		event EventHandler<RegisterCompleteEventArgs> RegisterComplete;

		event EventHandler<UnregisterBeginEventArgs> UnregisterBegin;

		event EventHandler<UnregisterCompleteEventArgs> UnregisterComplete;

		event EventHandler<CacheBeginEventArgs> CacheBegin;

		event EventHandler<CachePackageBeginEventArgs> CachePackageBegin;

		event EventHandler<CacheAcquireBeginEventArgs> CacheAcquireBegin;

		event EventHandler<CacheAcquireProgressEventArgs> CacheAcquireProgress;

		/// <summary>
		/// ResolveSource sits between acquire begin and complete because it is raised while a
		/// package's payload is being acquired.
		/// </summary>
		event EventHandler<ResolveSourceEventArgs> ResolveSource;

		event EventHandler<CacheAcquireCompleteEventArgs> CacheAcquireComplete;

		event EventHandler<CacheVerifyBeginEventArgs> CacheVerifyBegin;

		event EventHandler<CacheVerifyCompleteEventArgs> CacheVerifyComplete;

		event EventHandler<CachePackageCompleteEventArgs> CachePackageComplete;

		event EventHandler<CacheCompleteEventArgs> CacheComplete;

		event EventHandler<ExecuteBeginEventArgs> ExecuteBegin;

		event EventHandler<ExecutePackageBeginEventArgs> ExecutePackageBegin;

		event EventHandler<ExecutePatchTargetEventArgs> ExecutePatchTarget;

		/// <summary>
		/// Error lets a handler answer the engine through the argument's Result, for example to
		/// retry, ignore or cancel the failing step.
		/// </summary>
		event EventHandler<ErrorEventArgs> Error;

		event EventHandler<ProgressEventArgs> Progress;

		event EventHandler<ExecuteMsiMessageEventArgs> ExecuteMsiMessage;

		event EventHandler<ExecuteFilesInUseEventArgs> ExecuteFilesInUse;

		event EventHandler<ExecutePackageCompleteEventArgs> ExecutePackageComplete;

		event EventHandler<ExecuteCompleteEventArgs> ExecuteComplete;

		event EventHandler<RestartRequiredEventArgs> RestartRequired;

		event EventHandler<ApplyCompleteEventArgs> ApplyComplete;

		event EventHandler<ExecuteProgressEventArgs> ExecuteProgress;

		event EventHandler<LaunchApprovedExeBeginArgs> LaunchApprovedExeBegin;

		event EventHandler<LaunchApprovedExeCompleteArgs> LaunchApprovedExeComplete;

		/// <summary>
		/// A settable cancel flag kept beside the events rather than raised through them.
		/// </summary>
		bool Canceled { get; set; }

		/// <summary>
		/// ElevationSuccedded and ElevationFailed reuse ElevateEventArgs rather than a separate
		/// argument type.
		/// </summary>
		event EventHandler<ElevateEventArgs> ElevationSuccedded;

		event EventHandler<ElevateEventArgs> ElevationFailed;
	}
}
