/*
 * Declares two marker attributes with no members that can be applied only to properties.
 */
using System;

namespace BriteMex.Utility {
   
	[AttributeUsage(AttributeTargets.Property)]
	public class DiscardAtExportAttribute : System.Attribute {

	}

	[AttributeUsage(AttributeTargets.Property)]
	public class OptionalAtExportAttribute : System.Attribute {

	}
}
