/*
 * Property whose edited value is a free text string.
 */
namespace Jaltatec.Bootstrapper.Configuration.Interfaces
{
	using System;

	public interface ITextProperty : IPropertyBase, ICloneable
	{
		string Text { get; set; }
	}
}
