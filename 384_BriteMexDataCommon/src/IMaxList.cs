/*
 * Extends the generic list contract with a read-only integer Capacity property.
 */
namespace BriteMex.Data.Common
{
	public interface IMaxList<T>:System.Collections.Generic.IList<T> 
	{
		int Capacity
		{
			get;
		}
	}
}
