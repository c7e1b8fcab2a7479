/*
 * Wraps a single value that can only be read after construction. Implicit conversions in both
 * directions let it stand in for T and back.
 */
namespace BriteMex.Plugin.Aud
{
	public struct ReadOnlyValue<T> : IReadOnlyValue<T>
	{
		private T value;
		
		#region constructor
		private ReadOnlyValue(T value)
		{
			this.value = value;
		}
		#endregion
		#region properties
		public T Value
		{
			get
			{
				return this.value;
			}
		}
		#endregion
		
		public static implicit operator T(ReadOnlyValue<T> value)
		{
			return value.value;
		}

		public static implicit operator ReadOnlyValue<T>(T value)
		{
			return new ReadOnlyValue<T>(value);
		}
	}
}
