/*
 * Property whose edited value is a selected path string.
 */
namespace Jaltatec.Bootstrapper.Configuration.Interfaces
{
	using System;

	public interface IPathProperty : IPropertyBase, ICloneable
    {
		string SelectedPath { get; set; }
    }
}
