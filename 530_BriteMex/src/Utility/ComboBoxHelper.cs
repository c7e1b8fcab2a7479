using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriteMex.Plugin;

namespace BriteMex.Utility
{
	/// <summary>
	/// Fills a combo box with the values of T (an enum's members, or the given items), shown by
	/// T's type converter (or the given one); raises Checked with the value the user picks, and
	/// UpdateControl selects a value without raising it.
	/// </summary>
	public class ComboBoxHelper<T>
	{
		private readonly ComboBox comboBox;
		private readonly List<object> values;
		private bool updating;

		public event EventHandler<EventArgs<object>> Checked;

		/// <param name="source">null, an EnumTypeConverter for the texts, or the list of items to offer</param>
		public ComboBoxHelper(ComboBox comboBox, bool dropDownList, object source = null)
		{
			this.comboBox = comboBox;
			values = source as List<object> ?? (typeof(T).IsEnum ? Enum.GetValues(typeof(T)).Cast<object>().Distinct().ToList() : new List<object>());
			var converter = source as TypeConverter ?? TypeDescriptor.GetConverter(typeof(T));
			if (dropDownList)
				comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBox.Items.Clear();
			foreach (var value in values)
				comboBox.Items.Add(converter.ConvertToString(value));
			comboBox.SelectedIndexChanged += (s, e) =>
			{
				if (!updating && comboBox.SelectedIndex >= 0 && Checked != null)
					Checked(this, new EventArgs<object>(values[comboBox.SelectedIndex]));
			};
		}

		public void UpdateControl(T value)
		{
			updating = true;
			comboBox.SelectedIndex = values.IndexOf(value);
			updating = false;
		}

		public void RemoveItem(T value)
		{
			int index = values.IndexOf(value);
			if (index < 0)
				return;
			values.RemoveAt(index);
			comboBox.Items.RemoveAt(index);
		}
	}
}
