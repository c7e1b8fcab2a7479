using System;

using BriteMex.Plugin;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Immittance.Logic
{
    using Action = BriteMex.Plugin.Immittance.Data.Action;

    /// <summary>
    /// The immittance measurement of one session: the left and the right ear's impedance action. Before the
    /// logic writes into them they are opened for write: the kernel is asked whether the actions are in use
    /// or write protected, then told that editing begins (as the audiometry measurement does).
    /// </summary>
    [CLSCompliant(false)]
    public class ImmittanceMeasurement : IMeasurement
    {
        private Action myActionL;
        private Action myActionR;
        private bool myOpenedForWrite;
        private bool myInUse;
        private bool myDisposed;

        public ImmittanceMeasurement(Action actionL, Action actionR)
        {
            myActionL = actionL;
            myActionR = actionR;
        }

        public event EventHandler Disposed;

        public Action ActionL
        {
            get { return myActionL; }
            set { myActionL = value; }
        }

        public Action ActionR
        {
            get { return myActionR; }
            set { myActionR = value; }
        }

        public bool OpenedForWrite
        {
            get { return myOpenedForWrite; }
        }

        /// <summary>Ends (false) or marks (true) the write status, e.g. when the kernel has ended the editing.</summary>
        public bool SetWriteStatus
        {
            set { myOpenedForWrite = value; }
        }

        /// <summary>Either ear's action is write protected.</summary>
        public bool WriteProtected
        {
            get
            {
                return (myActionL != null && myActionL.ActionData.WriteProtected) ||
                       (myActionR != null && myActionR.ActionData.WriteProtected);
            }
        }

        /// <summary>The kernel reported an action of this measurement in use at the last check.</summary>
        public bool InUse
        {
            get { return myInUse; }
        }

        /// <summary>
        /// Whether the action of the given ear (both for any other ear state) may be edited: neither in use
        /// nor write protected.
        /// </summary>
        public bool CanBeWriteable(EarStates ear)
        {
            foreach (Action action in ActionsOf(ear))
            {
                if (!CheckWritable(action))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Opens both actions for write; does nothing when already open. Throws InvalidOperationException
        /// when an action is in use or write protected, or the kernel refuses the editing.
        /// </summary>
        public void OpenForWrite()
        {
            if (myOpenedForWrite)
            {
                return;
            }

            OdsTrace.Instance.WriteVerbose(System.Reflection.MethodBase.GetCurrentMethod().Name);
            foreach (Action action in ActionsOf(EarStates.Both))
            {
                if (!CheckWritable(action))
                {
                    throw new InvalidOperationException(myInUse ? "Action in use" : "Action write protected");
                }
            }

            System.Collections.Generic.List<IAction> actions = new System.Collections.Generic.List<IAction>(ActionsOf(EarStates.Both));
            MyBeginEditingNotification note = new MyBeginEditingNotification(actions.ToArray());
            NotificationEngine.Instance.Execute(note);
            if (!note.Accepted)
            {
                throw new InvalidOperationException();
            }
            myOpenedForWrite = true;
        }

        /// <summary>
        /// An impedance action from its Noah form: the stored session (format 100_1, 100_2 or their common
        /// base) is converted into the session the logic works on.
        /// </summary>
        public static IAction FromNoah(NoahAction noahMeasurementData)
        {
            BriteMex.Data.Impedance100_2_XPort.TImpedanceSession xPort = new BriteMex.Data.Impedance100_2_XPort.TImpedanceSession();
            object publicData = noahMeasurementData.PublicData;
            if (publicData is BriteMex.Data.Impedance100_2.TImpedanceSession)
            {
                BriteMex.Data.Impedance100_2_XPort.TImpedanceSession.FromNoah(xPort, (BriteMex.Data.Impedance100_2.TImpedanceSession)publicData);
            }
            else if (publicData is BriteMex.Data.Impedance100_1.TImpedanceSession)
            {
                BriteMex.Data.Impedance100_2_XPort.TImpedanceSession.FromNoah(xPort, (BriteMex.Data.Impedance100_1.TImpedanceSession)publicData);
            }
            else if (publicData is BriteMex.Data.Impedance100.TImpedanceSessionBase)
            {
                BriteMex.Data.Impedance100_2_XPort.TImpedanceSession.FromNoah(xPort, (BriteMex.Data.Impedance100.TImpedanceSessionBase)publicData);
            }
            return new BriteMex.Plugin.Immittance.Data.ImpedanceAction(noahMeasurementData.ActionData, xPort);
        }

        public void Dispose()
        {
            if (!myDisposed)
            {
                myDisposed = true;
                if (Disposed != null)
                {
                    Disposed(this, EventArgs.Empty);
                }
            }
        }

        private System.Collections.Generic.IEnumerable<Action> ActionsOf(EarStates ear)
        {
            if (myActionL != null && ear != EarStates.Right)
            {
                yield return myActionL;
            }
            if (myActionR != null && ear != EarStates.Left)
            {
                yield return myActionR;
            }
        }

        private bool CheckWritable(Action action)
        {
            MyGetActionInfoNotification info = new MyGetActionInfoNotification(action.ActionData);
            NotificationEngine.Instance.Execute(info);
            myInUse = info.ActionInUse;
            return !info.ActionInUse && !info.ActionWriteProtected;
        }
    }
}
