/*
 * Runs configured custom actions at points in the bootstrapper's lifecycle. The constructor
 * subscribes to the engine's startup, shutdown, detect, plan and execute events, and each handler
 * calls OnBegin or OnCompleted with the phase and, for per-package events, the package id. Those
 * methods run the matching actions in list order and stop at the first result that is not Success.
 * Only the execute-package-begin handler uses that result, cancelling the package on Failure or
 * UserExit.
 */
using System.Collections.Generic;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.Linq;
using Microsoft.Deployment.WindowsInstaller;
using Jaltatec.Installer;

namespace Jaltatec.Bootstrapper
{
    public class BootStrapperCustomActions
    {
        /// <summary>
        /// Guards Initialize so the Start-phase actions run once even if Initialize is called both
        /// directly and from the Startup event.
        /// </summary>
        bool _wasStartupExecuted;
        readonly CustomActionSession _session;
        readonly IEnumerable<ICustomAction> _actions;

        public BootStrapperCustomActions(CustomActionSession session, IEnumerable<ICustomAction> actions, IBootstrapperEvents events)
        {
            _session = session;
            _actions = actions;

            events.Startup += (sender, args) => 
            {
                Initialize();
            };

            // Shutdown has no completed counterpart, so only actions whose OnBegin phase is
            // Shutdown run for it.
            events.Shutdown += (sender, args) =>
            {
                OnBegin(BootStrapperPhase.Shutdown);
            };

            events.DetectBegin += (sender, args) =>
            {
                OnBegin(BootStrapperPhase.Detect);
            };

            events.DetectPackageBegin += (sender, args) =>
            {
                OnBegin(BootStrapperPhase.Detect, args.PackageId);
            };

            events.DetectPackageComplete += (sender, args) =>
            {
                OnCompleted(BootStrapperPhase.Detect, args.PackageId);
            };

            events.DetectComplete += (sender, args) =>
            {
                OnCompleted(BootStrapperPhase.Detect);
            }; 

            events.PlanBegin += (sender, args) =>
            {
                OnBegin(BootStrapperPhase.Plan);
            };

            events.PlanPackageBegin += (sender, args) =>
            {
                OnBegin(BootStrapperPhase.Plan, args.PackageId);
            };

            events.PlanPackageComplete += (sender, args) =>
            {
                OnCompleted(BootStrapperPhase.Plan, args.PackageId);
            };

            events.PlanComplete += (sender, args) =>
            {
                OnCompleted(BootStrapperPhase.Plan);
            };

            events.ExecuteBegin += (sender, args) =>
            {
                OnBegin(BootStrapperPhase.Execute);
            };

            events.ExecutePackageBegin += (sender, args) =>
            {
                var result = OnBegin(BootStrapperPhase.Execute, args.PackageId);
                // Any other non-success result lets the package proceed.
                if (result == ActionResult.Failure || result == ActionResult.UserExit)
                {
                    args.Result = Result.Cancel;
                }
            };

            events.ExecutePackageComplete += (sender, args) =>
            {
                OnCompleted(BootStrapperPhase.Execute, args.PackageId);
            };

            events.ExecuteComplete += (sender, args) =>
            {
                OnCompleted(BootStrapperPhase.Execute);
            };
        }

        public void Initialize()
        {
            if (!_wasStartupExecuted)
                OnBegin(BootStrapperPhase.Start);
            _wasStartupExecuted = true;
        }

        public ActionResult OnBegin(BootStrapperPhase phase, string packageId = null)
        {
            var result = ActionResult.Success;
            // Bundle-level events pass a null packageId, so they run only actions whose PackageId
            // is null, while package-level events match on the exact id. With no matching actions
            // the result stays Success.
            foreach (var action in _actions.Where(a => a.OnBegin == phase && a.PackageId == packageId))
            {
                result = action.Execute(_session);
                if (result != ActionResult.Success)
                {
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Mirrors OnBegin but selects actions by their OnCompleted phase, so one action can run at
        /// both the begin and the completed point.
        /// </summary>
        public ActionResult OnCompleted(BootStrapperPhase phase, string packageId = null)
        {
            var result = ActionResult.Success;
            foreach (var action in _actions.Where(a => a.OnCompleted == phase && a.PackageId == packageId))
            {
                result = action.Execute(_session);
                if (result != ActionResult.Success)
                {
                    break;
                }
            }
            return result;
        }
    }
}
