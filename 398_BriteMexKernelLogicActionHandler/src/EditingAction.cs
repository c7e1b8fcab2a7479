/*
 * Keeps an action's data together with a linked chain of measurement data items so edits can be
 * stepped back and forward. The constructor copies the action's data and starts the chain with the
 * action's measurement data. Do appends a new item after the current one and moves to it, or, when
 * undo is inhibited, replaces the current item's data in place. Undo and Redo move the current
 * position along the Previous and Next links.
 */
using System;
using System.Diagnostics;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;

namespace BriteMex.Kernel.Logic.ActionHandler
{
    [DebuggerDisplay("{DebugString}")]
    public class EditingAction : IEditingAction, IAction
	{
	    private readonly ActionData actionData;

        // Initially, the current measurement data of the action is also equal to the ones we start with
        // and want to save for the 'redo' operation
        private MeasurementDataListItem measData;
        private readonly bool inhibitUndo;

        /// <summary>
        /// Public callers always get undo history; only internal code can inhibit it.
        /// </summary>
        public EditingAction(IAction action, IPlugin owner) : this(action, owner, false)
	    {
	        
	    }

        internal EditingAction(IAction action, IPlugin owner, bool inhibitUndo)
	    {
	        if (owner == null)
	        {
	            throw new ArgumentNullException("owner");
	        }
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}
            actionData = action.ActionData;
			SetMeasData(action.MeasurementData);
	        Owner = owner;
	        this.inhibitUndo = inhibitUndo;
	    }
        
        public ActionData ActionData 
        {
            get
            {
                return actionData;
            }
        }

        public IPluginMeasurementData MeasurementData
        {
            get
            {
                if (measData == null)
                {
                    throw new NullReferenceException("EditingAction.MeasurementData says: measData is null");
                }
				return measData.MeasurementData;
            }
        }

		private void SetMeasData(IPluginMeasurementData measurementData)
		{
		    measData = new MeasurementDataListItem(measurementData);
		}

        internal void Do(IPluginMeasurementData measurementData)
	    {
	        if (inhibitUndo)
	        {
                // With undo inhibited the chain stays one item long, so Undo and Redo have nothing
                // to step to.
                measData.SetMeasurementData(measurementData);
                return;
	        }
	        // Setting Next discards any items that Redo could have reached after an earlier Undo.
	        measData.Next = new MeasurementDataListItem(measurementData, measData);
	        measData = measData.Next;
	    }

	    internal void Undo()
	    {
	        // No bounds check is made, so the caller must know a Previous item exists.
	        measData = measData.Previous;
	    }

	    internal void Redo()
	    {
	        measData = measData.Next;
	    }

        public IPlugin Owner { get; private set; }

	    public bool InhibitUndo
		{
			get { return inhibitUndo; }
		}

	    public string DebugString
	    {
	        get
	        {
	            // Guards the debugger display against a null action data.
	            if (actionData == null)
	            {
	                return "[actionData==null]";
	            }
	            return "DataType: " + actionData.ActionId.DataType;
	        }
	    }
	}
}
