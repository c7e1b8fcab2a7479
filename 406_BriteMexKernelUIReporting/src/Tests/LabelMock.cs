/*
 * Supplies two fixed label keys with sample values; GetLabelValue returns null for any other key.
 */
using System.Collections.Generic;

namespace BriteMex.Kernel.UI.Reporting.Tests
{
	class LabelMock
	{

		public IEnumerable<string> LabelKeys {
			get {
				return new string[] { "Name", "BirthDate" };
			}
		}
		public string GetLabelValue(string labelKey) {
			switch (labelKey) {
				case "Name":
					return "Jane Sample";
				case "BirthDate":
					return "1975-02-22";
				default:
					return null;
			}
		}
	}
}
