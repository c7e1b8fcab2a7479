using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BriteMex.Kernel.Logic.ActionSerializer;
using BriteMex.Plugin;
using NorsaVel.NoahDataTypeCodes;

namespace BriteMex.Kernel.Logic.ActionHandler
{
	/// <summary>
	/// A collection of EditingActions
	/// </summary>
	public class ActionCollection : IEnumerable
	{
		#region Private Fields

		/// <summary>
		/// Holds at most one action per data type; a newer recording of a type must replace the old
		/// one.
		/// </summary>
		System.Collections.Generic.Dictionary<DataType, EditingAction> InnerHashtable = new System.Collections.Generic.Dictionary<DataType, EditingAction>();

		#endregion

		#region Private Properties

		internal int Count
		{
			get
			{
				if (this.InnerHashtable != null)
					return InnerHashtable.Count();
				return 0;
			}
		}

		#endregion

		#region Constructors

		internal ActionCollection()
		{
		}

		#endregion

		#region Add Action

		/// <summary>
		/// Adds an action to the ActionsHandler - The Actions Handler is the default repository of the most recently recorded/imported 
		/// measurement data.
		/// </summary>
		/// <param name="action">Any Measurement Data that has been recorded prior to passing</param>
		internal void Add(EditingAction action)
		{
			// Throws if the data type is already present; use SetDictionaryEntry to replace.
			InnerHashtable.Add(action.ActionData.ActionId.DataType, action);
		}

		#endregion

		#region Remove Actions

		internal void Remove(DataType dataType)
		{
			InnerHashtable.Remove(dataType);
		}

		#endregion

		#region Get Data Actions

		/// <summary>
		/// Determines if a piece of data exists 
		/// </summary>
		/// <param name="dataType">The Data Type</param>
		/// <returns>A Boolean presence indicator</returns>
		public Boolean Contains (DataType dataType)
		{
			return InnerHashtable.ContainsKey (dataType);
		}

		/// <summary>
		/// A data Index for a given data type.
		/// </summary>
		/// <param name="dataType">The Requested Data Type</param>
		/// <returns>The Matching Instance of IEditingAction</returns>
		public IEditingAction this [DataType dataType]
		{
			get
			{
				EditingAction action = null;
				// Returns null for an absent type instead of throwing.
				if (InnerHashtable.TryGetValue (dataType, out action))
					return action;
				return null;
			}
		}

        /// <summary>
        /// Determine if any of the held actions hold measurement data that can be reused 
        /// elswhere. This is true if at least one of the actions was recorded by a measurement module 
        /// in any of the plugins and if that module can set data in Noah style format.
        /// </summary>
        internal bool HasMeasurementData
        {
            // Converts every action to the shared format until one succeeds, so a check can cost
            // one full conversion per action.
            get {
                foreach (var act in this)
                {
                    var action = act as EditingAction;
                    if (action != null)
                    {
                        // Throws if an action has no owner.
                        var nact = action.Owner.ToNoah(action);
                        if (nact != null)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

		#endregion

        #region Set Data Actions
		internal void SetDictionaryEntry(EditingAction action)
		{
			// Adds or overwrites silently, unlike Add.
			InnerHashtable[action.ActionData.ActionId.DataType] = action;
		}
		#endregion

		#region Clear
		/// <summary>
		/// Resets the handler to being empty.
		/// </summary>
		internal void Clear()
		{
			InnerHashtable.Clear();
		}
		#endregion

		#region IEnumerable Implementations
		/// <summary>
		/// Enumerates a snapshot array, so the collection may be changed while iterating.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			EditingAction[] temp = new EditingAction[InnerHashtable.Count];
			InnerHashtable.Values.CopyTo(temp, 0);
			return temp.GetEnumerator();
		}

	    public DataType[] GetOwnedDataTypes(IPlugin plugin)
	    {
	        // Compares plugins by reference equality.
	        return InnerHashtable.Values.Where(action => action.Owner == plugin).Select(action => action.ActionData.ActionId.DataType).ToArray();
	    }

	    public DataType[] GetAllDataTypes()
	    {
	        return InnerHashtable.Values.Select(action => action.ActionData.ActionId.DataType).ToArray();
	    }
	    #endregion
	}
}
