/*
 * Property edited by a combobox: a list of options and the one selected.
 */
namespace Jaltatec.Bootstrapper.Configuration.Interfaces
{
	using System;
    using System.Collections.Generic;

	public interface IComboboxProperty : IPropertyBase, ICloneable
	{
		IList<Option> Items { get; set; }

        Option SelectedItem { get; set; }
	}
}
