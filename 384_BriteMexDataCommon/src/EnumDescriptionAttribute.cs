using System;

namespace BriteMex.Data.Common
{
	/// <summary>
	/// The display text of an enum member, shown by LocalTypeConverter.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class EnumDescriptionAttribute : Attribute
	{
		public EnumDescriptionAttribute(string description)
		{
			Description = description;
		}

		public string Description { get; private set; }
	}
}
