/*
 * Holds one option's texts and validates Value through IDataErrorInfo. A non-null Value made only
 * of allowed characters clears Error, and any other Value stores and returns the message.
 */
namespace Jaltatec.Bootstrapper.Configuration.Editors
{
	using System.ComponentModel;
	using System.Text.RegularExpressions;

	using Jaltatec.Bootstrapper.Configuration.Interfaces;

	public class OptionsVM : ViewModelBase, IOption, IDataErrorInfo
	{
		private Regex _valueValidationRegEx;

		public string this[string columnName]
		{
			get
			{
				if (columnName == "Value")
				{
					// would not allow & | (space) > < characters
					this._valueValidationRegEx = new Regex(@"^[^&| ><]+$");

					// The + in the pattern needs at least one character, so an empty Value fails:
					// "C:\Data" passes, while "a b" fails on its space.
					if (this.Value != null && this._valueValidationRegEx.IsMatch(this.Value))
					{
						this.Error = null;
						return null;
					}

					return this.Error = "Format of variable is suspicious";
				}

				return null;
			}
		}

		public string Error { get; protected set; }

		public string Description { get; set; }
		public string DisplayValue { get; set; }
		public string Value { get; set; }
	}
}
