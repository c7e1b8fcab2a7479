/*
 * Defines the contract for installer custom actions and a session abstraction they run against.
 * CustomActionSession forwards every logging, condition, formatting and property call to a wrapped
 * Windows Installer Session. This lets an action's Execute accept any ICustomActionSession
 * implementation. BootStrapperPhase lists the phases an action can be tied to through OnBegin and
 * OnCompleted.
 */
using Microsoft.Deployment.WindowsInstaller;

namespace Jaltatec.Installer {
    public enum BootStrapperPhase {
        /// <summary>
        /// None has value 0, so it is what an unset phase property holds.
        /// </summary>
        None,
        OnStartup,
        Detect,
        Plan,
        Apply,
        Shutdown,
        // The bootstrapper names the startup and apply phases Start and Execute.
        Start = OnStartup,
        Execute = Apply
    }

    public class CustomActionSession : ICustomActionSession {
        readonly Session _session;
    
    
        /// <summary>
        /// The session is stored as given, with no null check, and every member below delegates to
        /// it.
        /// </summary>
        public CustomActionSession(Session session) {
            _session = session;
        }
        

        public void Log(string msg) {
            _session.Log(msg);
        }

        public void Log(string format, params object[] args) {
            _session.Log(format, args);
        }
        
        public bool EvaluateCondition(string condition) {
            return _session.EvaluateCondition(condition);
        }

        public bool EvaluateCondition(string condition, bool defaultValue) {
            return _session.EvaluateCondition(condition, defaultValue);
        }

        public string Format(string format) {
            return _session.Format(format);
        }

        /// <summary>
        /// Reads and writes installer properties by name, which is how an action such as DetectNoah
        /// publishes its result.
        /// </summary>
        public string this[string property] {
            get => _session[property];
            set => _session[property] = value;
        }
    }

    public interface ICustomAction {
        ActionResult Execute(ICustomActionSession session);

        /// <summary>
        /// PackageId is settable so a caller can set the property-name prefix before calling
        /// Execute.
        /// </summary>
        string PackageId { get; set; }

        BootStrapperPhase OnBegin { get; }
        BootStrapperPhase OnCompleted { get; }

    }

    public interface ICustomActionSession {
        void Log(string msg);
        void Log(string format, params object[] args);
        bool EvaluateCondition(string condition);
        bool EvaluateCondition(string condition, bool defaultValue);
        string Format(string format);
        string this[string property] { get; set; }
    }


    
}
