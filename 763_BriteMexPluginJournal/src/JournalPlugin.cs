using System;
using System.Windows.Forms;
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Data.JournalEntry100;

namespace BriteMex.Plugin.Journal
{
    /// <summary>
    /// The journal: the session's note (RTF), kept by the kernel as the session's JournalEntry
    /// action, which is saved with the session and read back as its comment. The kernel reaches it
    /// as IJournalEntry (client details, save with evaluation, the remote kernel's journal calls).
    /// </summary>
    [PluginMeta(typeof(JournalPlugin), "JournalPlugin", "JournalPluginDescription", new[] { "Journal" }, "")]
    [CLSCompliant(false)]
    public sealed class JournalPlugin : IPlugin, IConfigurable, IViewOptions,
        IMeasurementSettings, IGeneralConfiguration, IDisposable, IPseudoPlugin, IJournalEntry
    {
        // The journal entry is the kernel's own record (module 9651), in the format of
        // BriteMex.Data.JournalEntry100.
        private const int ModuleId = 9651;
        private const short Format = 100;
        private const short FormatExt = 0;

        private readonly KernelAccess kernelAccess = new KernelAccess();

        public JournalPlugin()
        {
            // Requests to the kernel go out as this plug-in's notifications, so the kernel takes
            // the journal action as this plug-in's.
            kernelAccess.Connect((sender, e) =>
            {
                if (SendNotification != null)
                {
                    SendNotification(this, e);
                }
            });
        }

        #region IJournalEntry

        /// <summary>
        /// The note of the session's newest journal action, or an empty string when the session
        /// has none. Setting it changes the action being edited (see EditingPossible).
        /// </summary>
        public string Data
        {
            get
            {
                IAction action = kernelAccess.GetNewestAction(DataType.JournalEntry);
                var data = action == null ? null : action.MeasurementData as JournalData;
                return data == null ? string.Empty : data.Text;
            }
            set
            {
                kernelAccess.ChangeData(DataType.JournalEntry, new JournalData(value), UpdateMeasurementSingle);
            }
        }

        /// <summary>
        /// True while the session's journal action is being edited.
        /// </summary>
        public bool EditingPossible
        {
            get { return kernelAccess.IsEditing(new[] { DataType.JournalEntry }); }
        }

        /// <summary>
        /// Starts editing a new journal action of the session, holding the current note when
        /// basedOnExisting, else empty.
        /// </summary>
        public void NewAction(bool basedOnExisting)
        {
            string text = basedOnExisting ? Data : string.Empty;
            DateTime now = DateTime.Now;
            var actionData = new ActionData(new ActionId(DataType.JournalEntry, now), now, Format, FormatExt,
                ModuleId, (short)PluginId.Undefined, now, string.Empty);
            kernelAccess.BeginEditing(new JournalData(text), actionData);
        }

        private static void UpdateMeasurementSingle(ICloneable measurementDataDestination, ICloneable measurementDataSource)
        {
            ((JournalData)measurementDataDestination).Text = ((JournalData)measurementDataSource).Text;
        }

        #endregion

        #region IPlugin

        public void MakeNewSession(Boolean loadingData)
        {
        }

        public ConnectionStates ConnectionState
        {
            get { return ConnectionStates.NotSupported; }
            set { }
        }

        public Device MeasurementDevice
        {
            get { return null; }
        }

        public Control[] GetWizardPages()
        {
            return null;
        }

        public void WizardOpen(bool open) { }

        public ITestModality ActiveTestModality
        {
            get { return null; }
            set { }
        }

        public void Stop()
        {
        }

        /// <summary>
        /// The journal takes no notifications.
        /// </summary>
        public void Notify(INotification notification)
        {
        }

        public event NotificationEventHandler PostNotification;
        public event NotificationEventHandler SendNotification;

        /// <summary>
        /// The journal action in the saved form: its note as a JournalEntry record.
        /// </summary>
        public NoahAction ToNoah(IAction action)
        {
            var data = action.MeasurementData as JournalData;
            if (DataTypeHelper.DataTypeWithoutInstance(action.ActionData.ActionId.DataType) != DataType.JournalEntry || data == null)
            {
                return null;
            }
            return new NoahAction(action.ActionData, new JournalEntry { Text = data.Text });
        }

        public IAction FromNoah(NoahAction noahMeasurementData)
        {
            var entry = noahMeasurementData.PublicData as JournalEntry;
            if (entry == null)
            {
                return null;
            }
            return new Action(noahMeasurementData.ActionData, new JournalData(entry.Text));
        }

        public IAction[] GetActionsForExport()
        {
            return GetActionsForPrinting();
        }

        public IAction[] GetActionsForPrinting()
        {
            return kernelAccess.GetAllActions(DataType.JournalEntry) ?? new IAction[0];
        }

        public void PrepareForSaving(IAction action) { }

        public void ActionChanged(IAction action) { }

        public void ActorsChanged(Actors actors) { }

        public void EditingEnded(DataType[] dataTypes) { }

        public EndEditingResult CanEndEditing()
        {
            return EndEditingResult.Ok;
        }

        public Object ViewOptions { get { return null; } set { } }
        public Object MeasurementSettings { get { return null; } set { } }
        public Object Configuration { get { return null; } set { } }
        public Object PersonalSettings { get { return null; } set { } }

        public void Dispose()
        {
            kernelAccess.Connect(null);
        }

        /// <summary>
        /// The journal starts no test.
        /// </summary>
        public string GetStartupTm()
        {
            return null;
        }

        #endregion
    }
}
