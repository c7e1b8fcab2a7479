/*
 * Keeps a typed list of SymbolPoint items on top of CollectionBase and also exposes it through
 * ISymbolPoints. Both constructors leave the list empty, whatever flag is passed.
 */
using System.Collections;

using BriteMex.Plugin.Shared.Vsm.Data.Configuration;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
	/// <summary>
	/// Symbol Point collection used for Pictures
	/// </summary>
	public class Pictures : CollectionBase, ISymbolPoints
	{
		#region Construction
		public Pictures()
		{
			// Do Nothing, Needed for Xml Serialization
		}

		public Pictures(bool useDefault)
		{
			// Do Nothing
		}
		#endregion  

		#region Interface ISymbolPoints
		/// <summary>
		/// An index at or above Count returns null instead of throwing. A negative index still
		/// reaches List, which throws ArgumentOutOfRangeException.
		/// </summary>
		ISymbolPoint ISymbolPoints.this[int index]
		{
			get
			{
				if (index < List.Count)
					return (ISymbolPoint)List[index];
				else
					return null;
			}
		}
		#endregion

		#region Collection Related Methods

		public void Add(SymbolPoint symbolPoint)
		{
			List.Add(symbolPoint);
		}
		public void Remove(SymbolPoint symbolPoint)
		{
			List.Remove(symbolPoint);
		}

		/// <summary>
		/// Unlike the interface indexer, this one throws on any out-of-range index. With Count 3
		/// and index 3, the interface indexer returns null but this one throws.
		/// </summary>
		public SymbolPoint this[int index]
		{
			get
			{
				return (SymbolPoint)List[index];
			}
			set
			{
				List[index] = value;
			}
		}
		#endregion
	}
}
