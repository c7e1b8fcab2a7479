/*
 * A node of a doubly linked list of plugin measurement data, with debug helpers that describe the
 * node and its neighbours up to two steps either way.
 */
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;

namespace BriteMex.Kernel.Logic.ActionHandler
{
	internal class MeasurementDataListItem
	{
		/// <summary>
		/// Previous MeasurementDataListItem in list. Null if not available.
		/// </summary>
		internal MeasurementDataListItem Previous;

		/// <summary>
		/// Next MeasurementDataListItem in list. Null if not available.
		/// </summary>
		internal MeasurementDataListItem Next;

		internal MeasurementDataListItem(IPluginMeasurementData measurementData)
		{
			SetMeasurementData(measurementData);
		}

		/// <summary>
		/// Only this node's Previous is set; linking previous.Next back to this node is left to the
		/// caller.
		/// </summary>
		internal MeasurementDataListItem(IPluginMeasurementData measurementData, MeasurementDataListItem previous)
		{
			SetMeasurementData(measurementData);
			Previous = previous;
		}

		/// <summary>
		/// Internal Recorded MeasurementData
		/// </summary>
		internal IPluginMeasurementData MeasurementData { get; private set; }

		internal void SetMeasurementData(IPluginMeasurementData measData)
		{
			MeasurementData = measData;
		}

		#region Debug methods

        private string DebugString
        {
            get { return GetDebugString(); }
        }

		/// <summary>
		/// Builds text for this node, its direct neighbours and the nodes two steps away; for a
		/// node whose Previous is A, where A has no Previous, PREV shows A and PREV2 shows [NULL].
		/// </summary>
		public string GetDebugString()
		{
			string thisString = GetDebugString_This();
			string nextString = Next == null ? "[NULL]" : Next.GetDebugString_This();
			string prevString = Previous == null ? "[NULL]" : Previous.GetDebugString_This();
			string prev2String = GetDebugString_Prev2();
			string next2String = GetDebugString_Next2();
			return thisString + "...PREV:" + prevString + "...PREV2:" + prev2String
				+ "...NEXT:" + nextString + "...NEXT2:" + next2String + ".";
		}

		private string GetDebugString_Prev2()
		{
			// [] means there is no direct neighbour at all, while [NULL] means the neighbour
			// exists but has no node beyond it.
			if (Previous == null)
				return "[]";
			if (Previous.Previous == null)
				return "[NULL]";
			return Previous.Previous.GetDebugString_This();
		}

		private string GetDebugString_Next2()
		{
			if (Next == null)
				return "[]";
			if (Next.Next == null)
				return "[NULL]";
			return Next.Next.GetDebugString_This();
		}

		private string GetDebugString_This()
		{
			if (MeasurementData != null)
				return MeasurementData.ToString();
			return "[EMPTY]";
		}

		#endregion Debug methods
	}
}
