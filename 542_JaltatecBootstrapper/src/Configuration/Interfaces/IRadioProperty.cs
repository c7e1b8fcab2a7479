/*
 * Property edited as radio buttons: option items plus the single selected item.
 */
namespace Jaltatec.Bootstrapper.Configuration.Interfaces
{
	using System;
	using System.Collections.Generic;

	public interface IRadioProperty : IPropertyBase, ICloneable
	{
		IList<Option> Items { get; set; }

		Option SelectedItem { get; set; }
	}
}
