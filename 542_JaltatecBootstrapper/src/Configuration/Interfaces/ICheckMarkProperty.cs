/*
 * Cloneable property edited as a checkmark, with selection state and an expression.
 */
namespace Jaltatec.Bootstrapper.Configuration.Interfaces
{
	using System;

	public interface ICheckMarkProperty : IPropertyBase, ICloneable
	{
	    bool IsSelected { get; set; }
	    string Expression { get; set; }
	}
}
