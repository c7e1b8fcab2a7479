using System;
using BriteMex.Data.Common;

namespace BriteMex.Kernel.Logic.ActionSerializer
{
	/// <summary>
	/// Lightweight object containing informations about a datatype.
	/// </summary>
	public class DataInfo
	{
		/// <summary>
		/// Pairs a converter type with whether its data is XML or binary.
		/// </summary>
		internal DataInfo(Type type, ContentType content)
		{
			DataType = type;
			Content = content;
		}

		public Type DataType { get; set; }

		public ContentType Content { get; set; }
	}
}
