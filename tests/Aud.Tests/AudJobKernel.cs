using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using BriteMex.Kernel.Data.Types;
using NorsaVel.NoahDataTypeCodes;
using ActionListSerializer = BriteMex.Kernel.Logic.ActionSerializer.ActionListSerializer;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI;
using IxbeVel.MeasurementMetaData.Interface;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// The audiometry plug-in's parts as its Configurator joins them (configuration and service in one
    /// container; AudPlugin itself cannot be created under Mono), the demo audiometer connected, and the
    /// kernel's side of the session: its answers to the plug-in's notifications as its strategies give
    /// them (editing granted, a command run on a copy of the edited action, which then goes back to the
    /// plug-in as AudPlugin.ActionChanged hands it on), and the session file written and read with the
    /// kernel's serializer (*.gnd) from the plug-in's ToNoah/FromNoah.
    /// </summary>
    sealed class AudJobKernel : ITrayControl, IDisposable
    {
        readonly Container _container = new Container();
        /// <summary>The plug-in's container (the Configurator's), for the processes a test joins to it.</summary>
        public Container Container { get { return _container; } }
        public readonly AudService Service;
        /// <summary>The session's actions, one per data type (the audiogram's, the loudness scaling's, ...).</summary>
        public readonly System.Collections.Generic.Dictionary<DataType, IAction> Actions = new System.Collections.Generic.Dictionary<DataType, IAction>();
        /// <summary>The audiogram action.</summary>
        public IAction Edited { get { return Actions.Values.FirstOrDefault(a => a.MeasurementData is AudioMeasurement); } }
        /// <summary>The actions the last Open gave back.</summary>
        public IAction[] Opened;
        /// <summary>The test modality whose screen is shown.</summary>
        public TM ActiveTm = TM.Tone;
        /// <summary>The warnings the plug-in showed (each closed as the user would: OK).</summary>
        public readonly System.Collections.Generic.List<string> Dialogs = new System.Collections.Generic.List<string>();
        readonly System.Windows.Forms.Timer _closer = new System.Windows.Forms.Timer { Interval = 200 };

        /// <param name="resolver">The kernel's resolver as the plug-in is handed it (IDiDependent.SetResolver); none: the test resolver.</param>
        public AudJobKernel(IDiResolver resolver = null)
        {
            // The plug-in runs on the kernel window's thread (its synchronizer takes this one, as at a new start).
            System.Threading.SynchronizationContext.SetSynchronizationContext(new System.Windows.Forms.WindowsFormsSynchronizationContext());
            // Mono's context posts to one control of its own, made on the first thread that used Windows Forms (an
            // earlier fixture's, which pumps no more): made again on this thread, as at a new start.
            var posted = typeof(System.Windows.Forms.WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.NonPublic | BindingFlags.Static);
            if (posted != null && ((System.Windows.Forms.Control)posted.GetValue(null)).InvokeRequired)
            {
                var control = new System.Windows.Forms.Control();
                control.CreateControl();
                posted.SetValue(null, control);
            }
            Synchronizer.Nullify();
            DiContainerClass.SetResolver(resolver ?? new DiResolverStub());
            AudKernelAccess.Instance.Connect((s, e) => NotificationEngine.Instance.Execute(e.Notification));
            NotificationEngine.Instance.NotifyKernel += Answer;
            IConfiguration config = new Configuration();
            _container.Add((IComponent)config, "Configuration");
            Service = AudService.CleanInstance;
            _container.Add(Service, "Services");
            Service.InitializeComponent();
            Service.Audiometer.Connect();
            // The active screen's process runs the service's command requests (the kernel's ear buttons).
            Service.CommandRequest += (s, e) =>
            {
                var request = e as BriteMex.Plugin.EventArgs<CPCommandDescriptor>;
                if (request != null)
                    Command(ActiveTm, request.Value);
            };
            _closer.Tick += (s, e) =>
            {
                foreach (var box in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    var text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    Dialogs.Add(text == null ? box.Text : (string)text.GetValue(box));
                    box.Close();
                }
            };
            _closer.Start();
        }

        /// <summary>A test screen shown: the plug-in's activation of it (AudService.ActiveTestModality) fetches the session's audiogram.</summary>
        public void Show(TM tm)
        {
            ActiveTm = tm;
            typeof(AudService).GetMethod("FetchAudiogram", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Service, null);
        }

        public bool CurrentTrayMode { get { return false; } }

        void Answer(object sender, NotificationEventArgs e)
        {
            var n = e.Notification;
            var global = n as GetGlobalValueNotification;
            if (global != null && global.Key == GlobalValue.RunningMode)
                global.Value = new RunningMode(true, this);
            var info = n as GetActionInfoNotification;
            if (info != null)
            {
                info.Response(info.ActionData == null || !Actions.ContainsKey(info.ActionData.ActionId.DataType), true);
                info.Response(ActionVerificationStatus.Ok);
            }
            var list = n as GetActionListNotification;
            IAction listed;
            if (list != null)
                list.Response(Actions.TryGetValue(list.DataType, out listed) ? new[] { listed } : null);
            var begin = n as BeginEditingNotification;
            if (begin != null)
            {
                var a = begin.Actions[0];
                Actions[a.ActionData.ActionId.DataType] = new BriteMex.Plugin.Action(a.ActionData, PluginMeasurementData.CreateFrom((ICloneable)((ICloneable)a.MeasurementData).Clone()));
                begin.Response(true);
            }
            var command = n as ICommandNotification;
            if (command != null)
            {
                // A copy of each listed data type's action, kept when the command has run.
                var types = command.GetDataTypeList();
                var data = types.Select(t => (ICloneable)((ICloneable)Actions[t].MeasurementData).Clone()).ToArray();
                command.Invoke(data);
                for (int i = 0; i < types.Length; i++)
                {
                    Actions[types[i]] = new BriteMex.Plugin.Action(Actions[types[i]].ActionData, PluginMeasurementData.CreateFrom(data[i]));
                    Service.ActionChanged(new[] { Actions[types[i]] }, ActionChangeReason.ModifyAction);
                }
            }
            var end = n as EndEditingNotification;
            if (end != null)
                end.Response(true);
        }

        /// <summary>A control-panel command of the test screen, run as its ControlPanelProcess runs it.</summary>
        public void Command(TM tm, CPCommandID id, object argument = null, VirtualChannel? channel = null)
        {
            Command(tm, new CPCommandDescriptor(id, argument, channel));
        }

        /// <summary>A command a screen's view model raised, run as its ControlPanelProcess runs it.</summary>
        public void Command(TM tm, CPCommandDescriptor command)
        {
            var type = typeof(ProcessBase).Assembly.GetType("BriteMex.Plugin.Aud.UI.AudiometerControlCommands");
            var commands = Activator.CreateInstance(type, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { Service.Audiometer, Service.Configuration, tm }, null);
            type.GetMethod("Execute", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(commands, new object[] { command });
        }

        /// <summary>File, Save: the session's actions as the plug-in gives them (ToNoah: its service, else the loudness-scaling screen's handler) in a session file.</summary>
        public string Save()
        {
            var file = Path.Combine(Path.GetTempPath(), "AudJob.gnd");
            using (var s = File.Create(file))
                ActionListSerializer.Serialize(Actions.Values.Select(a => Service.ToNoah(a) ?? LoudnessScalingDataHandler.Instance.ToNoah(a)).ToArray(), new Actors("AB", new Client("1", "Demo", "Client", "", Gender.Unknown)), DateTime.Now, s);
            return file;
        }

        /// <summary>File, Open: the session file read and each action given back to the plug-in (FromNoah); the audiogram returned.</summary>
        public AudioMeasurement Open(string file)
        {
            Actors actors;
            DateTime date;
            NoahAction[] actions;
            using (var s = File.OpenRead(file))
                ActionListSerializer.Deserialize(s, File.ReadAllText(file), out actors, out date, out actions);
            Opened = actions.Select(a => Service.FromNoah(a) ?? LoudnessScalingDataHandler.FromNoah(a)).ToArray();
            return Opened.Select(a => a.MeasurementData).OfType<AudioMeasurement>().SingleOrDefault();
        }

        public void Dispose()
        {
            _closer.Dispose();
            NotificationEngine.Instance.NotifyKernel -= Answer;
            Service.Audiometer.Disconnect();
            _container.Dispose();
            AudService.ClearInstance();
            Synchronizer.Nullify();
        }
    }
}
