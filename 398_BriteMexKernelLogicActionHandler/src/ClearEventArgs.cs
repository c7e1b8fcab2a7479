/*
 * Carries the data types removed by a clear; the given array is exposed as is.
 */
using System;
using NorsaVel.NoahDataTypeCodes;
using BriteMex.Kernel.Logic.ActionSerializer;

namespace BriteMex.Kernel.Logic.ActionHandler
{
	public class ClearEventArgs : EventArgs
	{
		internal ClearEventArgs(DataType[] dataTypes)
		{
			ClearedDataTypes = dataTypes;
		}

        public DataType[] ClearedDataTypes { get; private set; }
	}
}
