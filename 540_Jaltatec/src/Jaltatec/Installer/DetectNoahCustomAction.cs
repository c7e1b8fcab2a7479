/*
 * A Windows Installer custom action that checks whether a module API is present and writes "true"
 * or "false" into a session property. The entry point wraps the raw Session in CustomActionSession
 * and calls Execute. Execute stores that session in a static field, so IsNoahSystemAvailable can
 * be called later without one. Detection runs three checks in order, and the first one that
 * succeeds returns true.
 */
using System;
using System.Reflection;
using Microsoft.Deployment.WindowsInstaller;

namespace Jaltatec.Installer {
    public partial class DetectNoahCustomAction : ICustomAction {
        /// <summary>
        /// Shared by every instance, so the session from the most recent Execute call is the one
        /// used by later parameterless checks.
        /// </summary>
        static ICustomActionSession _customActionSession = null;
        
        [CustomAction]
        public static ActionResult DetectNoah(Session session) {
            return new DetectNoahCustomAction().Execute(new CustomActionSession(session));
        }

        public ActionResult Execute(ICustomActionSession session) {
            _customActionSession = session;
            
            session.Log("Begin DetectNoah");
            // The property name is PackageId upper-cased plus the suffix, and PadRight(1, '_')
            // turns an empty id into "_". For example, "abc" gives ABCIS_NOAH_INSTALLED, "" gives
            // _IS_NOAH_INSTALLED, and a null id gives IS_NOAH_INSTALLED.
            session[$"{PackageId?.ToUpper().PadRight(1, '_')}IS_NOAH_INSTALLED"] =
                IsNoahSystemAvailable(session) ? "true" : "false";
            return ActionResult.Success;
        }

        /// <summary>
        /// With no argument and no stored session, this returns false without trying any check.
        /// </summary>
        public static bool IsNoahSystemAvailable(ICustomActionSession session = null) {
            if (session == null) {
                session = _customActionSession;
            }

            if (session == null) {
                return false;
            }

            try {
                var assQuery = $"ModuleAPI, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355";
                // ReflectionOnlyLoad resolves the assembly by its full display name without
                // running its code. A failure throws, and the catch moves on to the next check.
                var ver =Assembly.ReflectionOnlyLoad(assQuery);
                session.Log($"DetectNoah found {ver.FullName}");
                return true;
            }
            catch (Exception ) {
                
            }
            
            try {
                var assQuery = $"OTObase.Integration.ModuleAPI, Version=1.0.0.0, Culture=neutral, PublicKeyToken=1210c80a24e6d70b";
                var ver =Assembly.ReflectionOnlyLoad(assQuery);
                session.Log($"DetectNoah found {ver.FullName}");
                return true;
            }
            catch ( Exception ) {
                
            }
            
            // then continue with NOAH 3
            try {
                // Only whether construction throws matters here, and the instance is discarded.
                new NOAH3Support();
                session.Log($"DetectNoah found NOAH3Support");
                return true;
            }
            catch (Exception) {
                // NOAH not found
            }
            
            session.Log($"DetectNoah not found NOAH3Support");

            return false;
        }

        public string PackageId { get; set; }
        
        /// <summary>
        /// Lets callers holding a raw Session use the same path as the static entry point.
        /// </summary>
        public ActionResult Execute(Session session) {
            return Execute(new CustomActionSession(session));
        }

        /// <summary>
        /// OnCompleted has no initializer, so it defaults to None.
        /// </summary>
        public BootStrapperPhase OnBegin { get; set; } = BootStrapperPhase.OnStartup;
        public BootStrapperPhase OnCompleted { get; set; }
    }
}
