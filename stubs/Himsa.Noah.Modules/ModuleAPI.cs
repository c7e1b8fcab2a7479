// Stand-in for the Noah 4 host's module API: connection of a registered module, launch information, current patient and session, host notifications.
namespace Himsa.Noah.Modules
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;

    public enum NotificationType
    {
        PatientUpdated,
        ModuleDisconnect,
        ModuleDisconnectRequest,
    }

    public class NotifyEventArgs : EventArgs
    {
        public NotifyEventArgs(NotificationType notification)
        {
            Notification = notification;
        }

        public NotificationType Notification { get; private set; }
    }

    public class EventPublisher
    {
        public event EventHandler Notify;

        internal void Publish(NotificationType notification)
        {
            if (Notify != null)
                Notify(this, new NotifyEventArgs(notification));
        }
    }

    /// <summary>What the host asks a connected module before it disconnects it or switches patient.</summary>
    public interface ICallbackHandler
    {
        bool AcceptToDisconnect();
        bool CanSwitchPatient();
    }

    public interface INoahProperties
    {
        bool? ModulesCanSetPatient { get; }
    }

    public class NoahProperties : INoahProperties
    {
        public FileVersionInfo ClientVersion { get; internal set; }
        public int? MaxBigBlobSize { get; internal set; }
        public bool? ModulesCanSetPatient { get; internal set; }
    }

    /// <summary>How the host started the module: the action to open, an IMC client, a print request.</summary>
    public class LaunchInfo
    {
        public object IMCClient { get; internal set; }
        public bool Print { get; internal set; }
        public Action Action { get; internal set; }
        public int? ModuleId { get; internal set; }
    }

    /// <summary>
    /// A module's connection to the host. This host has no patient database of its own: it holds
    /// one current patient at most (none until one is set), which a connected module may select;
    /// actions saved during a connection stay in its session, one of that patient's sessions.
    /// </summary>
    public class ModuleAPI : IDisposable
    {
        private ICallbackHandler callbackHandler;
        private int connectedModuleId;

        /// <summary>A host that was never installed (no module registry) cannot be loaded, as when its assembly is absent.</summary>
        public ModuleAPI()
        {
            if (!System.IO.File.Exists(ModuleRegistry.FilePath))
                throw new System.IO.FileNotFoundException("The Noah host is not installed", ModuleRegistry.FilePath);
            EventPublisher = new EventPublisher();
            LanguageId = CultureInfo.CurrentUICulture.LCID;
        }

        /// <summary>The host's current patient, as its user selected it (null: none).</summary>
        public static Patient SelectedPatient { get; set; }

        public EventPublisher EventPublisher { get; private set; }
        public Patient CurrentPatient { get { return SelectedPatient; } }
        public Session CurrentSession { get; private set; }
        public User CurrentUser { get; private set; }
        public int ModuleAlias { get; set; }
        public int LanguageId { get; private set; }

        /// <summary>The modules registered with the host.</summary>
        public IEnumerable<Module> Modules
        {
            get
            {
                return ModuleRegistry.Load().Select(r => new Module
                {
                    ModuleId = (r.ManufacturerId << 16) | (r.ManufacturerModuleId & 0xFFFF),
                    Name = r.ModuleName,
                    CanShow = (r.ActionShow ?? new List<Registration.DataType>())
                        .Select(d => new DataType { Code = d.DataTypeCode, Format = d.DataFmtStd }).ToList(),
                }).ToList();
            }
        }

        /// <summary>Only a module registered with the host can connect; id is manufacturer id (high word) and module id (low word).</summary>
        public void Connect(int id, ICallbackHandler callbackHandler)
        {
            if (!ModuleRegistry.Load().Any(r => r.ManufacturerId == (id >> 16) && r.ManufacturerModuleId == (short)(id & 0xFFFF)))
                throw new InvalidOperationException(string.Format("Module 0x{0:X8} is not registered with Noah", id));

            this.callbackHandler = callbackHandler;
            connectedModuleId = id;
            CurrentSession = new Session();
            CurrentSession.Actions.ModuleId = id;
            if (SelectedPatient != null)
                SelectedPatient.Sessions.Add(CurrentSession);
            CurrentUser = new User { Initials = string.Empty, Name = Environment.UserName };
        }

        public void Disconnect()
        {
            if (connectedModuleId == 0)
                return;
            connectedModuleId = 0;
            callbackHandler = null;
            CurrentSession = null;
            EventPublisher.Publish(NotificationType.ModuleDisconnect);
        }

        /// <summary>The module was started by the user, not by the host: nothing to open, no IMC client.</summary>
        public LaunchInfo GetLaunchInfo()
        {
            if (connectedModuleId == 0)
                throw new InvalidOperationException("Not connected to Noah");
            return new LaunchInfo();
        }

        /// <summary>The host's patient selection: the current patient, if there is one.</summary>
        public bool SetPatientByInfo(object patientInfo, out int result)
        {
            result = 0;
            return SelectedPatient != null;
        }

        public static NoahProperties GetNoahProperties()
        {
            return new NoahProperties
            {
                ClientVersion = FileVersionInfo.GetVersionInfo(typeof(ModuleAPI).Assembly.Location),
                MaxBigBlobSize = int.MaxValue,
                ModulesCanSetPatient = true,
            };
        }

        public void Dispose()
        {
            Disconnect();
        }
    }
}

namespace NoahDataInterfaces
{
    using System;

    /// <summary>Thrown by Connect when no user is logged in to the host.</summary>
    [Serializable]
    public class NoahUserLoginException : Exception
    {
        public NoahUserLoginException(string message) : base(message)
        {
        }
    }
}
