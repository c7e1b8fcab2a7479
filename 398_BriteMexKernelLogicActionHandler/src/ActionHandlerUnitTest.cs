/*
 * Tests the action handler types against one fixed setup: an ActionData of data type Rem_Left and
 * a three-int measurement array whose middle value is 42. Action and EditingAction are checked by
 * reading that middle value back through a clone of the measurement data. EditingAction is also
 * taken through Do, Undo and Redo. ActionCollection is checked for rejecting a second action of
 * the same data type and for lookup by data type, and ActorPersistence is checked with a save then
 * load. A stub plugin supplies the owner that EditingAction needs.
 */
namespace BriteMex.Kernel.Logic.ActionHandler
{
    using System;
    using NorsaVel.NoahDataTypeCodes;
    using IxbeVel.MeasurementMetaData.Interface;
    using BriteMex.LowLevelUtility;
    using BriteMex.Plugin;
    using NUnit.Framework;

    /// <summary>
    /// A unit test class for action modules.
    /// </summary>
    [TestFixture]
    public class ActionHandlerUnitTest
    {
        #region GetTests

        /// <summary>
        /// Shared by the builders and the assertions, so changing it keeps both sides consistent.
        /// </summary>
        private const DataType dt = DataType.Rem_Left;

        [Test]
        public void ActionTest()
        {
            Action action = new Action(GetActionData(), GetMeasData());

            Assert.IsNotNull(action);

            Assert.AreEqual(action.ActionData.ActionId.DataType, dt);
            // The data is cloned, cast to Array and read at index 1, which is the middle 42 that
            // GetMeasData supplies.
            Assert.AreEqual(((Array)((ICloneable)action.MeasurementData).Clone()).GetValue(1), 42);
        }

        private ActionData GetActionData()
        {
            // The ActionId takes its own DateTime.Now reading, so two calls to this method give
            // ids that may differ in time but always share dt.
            ActionData ad = new ActionData(
                new ActionId(dt, DateTime.Now),
                DateTime.Now, 42, 42, 42, 42, DateTime.Now.Date, "blabla", null);

            return ad;
        }

        private IPluginMeasurementData GetMeasData()
        {
            // Only index 1 is asserted on; the zeros around it make a wrong index fail the 42
            // checks.
            return new IntArrayWrapper(new int[] { 0, 42, 0 });
        }

        [Test]
        public void EditingActionTest()
        {
            EditingAction editAction = new EditingAction(
                new Action(GetActionData(), GetMeasData()), new Plugin(), false);

            Assert.IsNotNull(editAction);

            Assert.AreEqual(editAction.ActionData.ActionId.DataType, dt);
            Assert.AreEqual(((Array)((ICloneable)editAction.MeasurementData).Clone()).GetValue(1), 42);

            // After Do with {1, 2, 3}, index 1 is expected to read 2 instead of the original 42.
            editAction.Do(new IntArrayWrapper(new int[] { 1, 2, 3 }));

            Assert.AreEqual(((Array)((ICloneable)editAction.MeasurementData).Clone()).GetValue(1), 2);

            // Undo is expected to bring back the data the action was built with, so index 1 is 42
            // again.
            editAction.Undo();

            Assert.AreEqual(((Array)((ICloneable)editAction.MeasurementData).Clone()).GetValue(1), 42);

            // Redo reapplies the {1, 2, 3} data, so index 1 reads 2.
            editAction.Redo();

            Assert.AreEqual(((Array)((ICloneable)editAction.MeasurementData).Clone()).GetValue(1), 2);

            // After an Undo, a fresh Do with the original data is expected to take effect, so
            // Ints[1] reads 42.
            editAction.Undo();
            editAction.Do(GetMeasData());
            // The cast goes through object because MeasurementData is typed as an interface, not
            // as IntArrayWrapper.
            Assert.AreEqual(((IntArrayWrapper)(object)editAction.MeasurementData).Ints[1], 42);
        }

        [Test]
        public void ActionCollectionDuplicateTest()
        {
            // Both actions have data type Rem_Left, so the second Add is expected to throw
            // ArgumentException even though each ActionId has its own timestamp.
            Assert.Throws<ArgumentException>(() =>
            {
                ActionCollection actCol = new ActionCollection
                                              {
                                                  new EditingAction(
                                                      new Action(this.GetActionData(), this.GetMeasData()),
                                                      new Plugin(),
                                                      false)
                                              };
                actCol.Add(
                    new EditingAction(new Action(this.GetActionData(), this.GetMeasData()), new Plugin(), false));
            });
        }

        [Test]
        public void ActionCollectionTest()
        {
            ActionCollection actCol = new ActionCollection
                                          {
                                              new EditingAction(
                                                  new Action(this.GetActionData(), this.GetMeasData()),
                                                  new Plugin(),
                                                  false)
                                          };

            // The indexer takes a DataType, so the single added action is found through dt.
            Assert.IsNotNull(actCol[dt]);
        }

        [Test]
        public void UndoStackTest()
        {
        }

        #endregion

        public ActionHandlerUnitTest()
        {
        }

        [Test]
        public void PersistActorsTest()
        {
            Actors actors = GetActors();

            ActorPersistence ap = new ActorPersistence();
            ap.Save(actors);

            // The in-memory Client is replaced after Save, before Load reads back the stored copy.
            actors.Client = new Client(string.Empty, string.Empty, string.Empty, string.Empty, Gender.Female);
            Actors newActors = ap.Load();

            Assert.AreEqual(actors, newActors);
        }

        private Actors GetActors()
        {
            return new Actors(
                "abc",
                new Client(
                    "007", "Bond", "James", "2004-05-01", Gender.Male));
        }

        private class Plugin : IViewOptions, IPlugin
        {
            /// <summary>
            /// Created when the field is initialised; the constructor then fills in its name and
            /// battery level.
            /// </summary>
            private Device device = new Device();

            internal Plugin()
            {
                device.Name = "OTONeck01";
                device.BatteryLevel = BatteryLevel.High;
            }

            public Device MeasurementDevice
            {
                get { return device; }
            }

            public IAction FromNoah(NoahAction noahMeasurementData) { return null; }
            public ITestModality ActiveTestModality { get { return null; } set { } }
            public void Notify(INotification notification)
            {
            }
            public EarStates EarState { set { } get{return EarStates.NoSelection;} }
            public void ActorsChanged(Actors actors) {}
            public event NotificationEventHandler SendNotification;
            public ConnectionStates ConnectionState { get {return ConnectionStates.SimInit;} set {} }

            public object Configuration
            {
                get { return null; }
                set { }
            }

            public object PersonalSettings
            {
                get { return null; }
                set { }
            }

            public System.Windows.Forms.Control[] GetWizardPages()
            {
                return null;
            }
            public void WizardOpen(bool open) { }
            public IAction[] GetActionsForExport()
            {
                return null;
            }

            public IAction[] GetActionsForPrinting()
            {
                return null;
            }

            public void Stop()
            {
            }
            public event NotificationEventHandler PostNotification;

            public NoahAction ToNoah(IAction action)
            {
                return null;
            }

            public void ActionChanged(IAction action) { }
            public void EditingEnded(DataType[] dataTypes) {}
            /// <summary>
            /// Always answers Yes, so editing can end without a prompt from this stub.
            /// </summary>
            public EndEditingResult CanEndEditing() { return EndEditingResult.Yes;}
            public void PrepareForSaving(IAction action) { }
            public object ViewOptions { get { return null; } set { } }
            public object MeasurementSettings { get { return null; } set { } }
            public void Dispose() { }

            public string GetLabelValue(string labelKey)
            {
                // Echoes the key, so any label lookup returns its own key.
                return labelKey;
            }

            public System.Collections.Generic.IEnumerable<string> LabelKeys
            {
                // A new one-element array is built on each read.
                get { return new string[] {"Hej"}; }
            }

            public void MakeNewSession(bool loadingData)
            {

            }
        }
    }
}
