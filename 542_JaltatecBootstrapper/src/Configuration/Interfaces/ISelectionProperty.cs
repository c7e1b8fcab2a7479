/*
 * Property allowing several choices: its option items and the subset currently selected.
 */
namespace Jaltatec.Bootstrapper.Configuration.Interfaces
{
	using System;
    using System.Collections.Generic;

	public interface ISelectionProperty : IPropertyBase, ICloneable
	{
        IList<Option> Items { get; set; }

        IList<Option> SelectedItems { get; set; }
	}
}
