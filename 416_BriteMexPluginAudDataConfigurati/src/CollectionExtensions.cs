using System.Collections.ObjectModel;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
	internal static class CollectionExtensions
	{
		/// <summary>A new collection with the same values (value types, so a full copy).</summary>
		public static ObservableCollection<T> CloneValueCollection<T>(this ObservableCollection<T> source) where T : struct
		{
			return new ObservableCollection<T>(source);
		}
	}
}
