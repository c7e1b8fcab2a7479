/*
 * Maps each Product element of the installer XML onto plain strings, flags and string lists.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolviVan
{
	[Serializable()]
	[XmlType(TypeName = "Product")]
	public class RawProduct
	{
		public string Name { get; set; }
		public string SetupPath { get; set; }
		public string CopyFilesLocation { get; set; }
		public string CopyLocal { get; set; }
		public string CopyLocalRemove { get; set; }
		public string Action { get; set; }
		public bool GenerateRestorePoint { get; set; }
		public bool AbortOnFailure { get; set; }
		/// <summary>
		/// Each list reads from a wrapper element holding one string child per entry.
		/// </summary>
		public List<string> Options { get; set; }
		public List<string> Properties { get; set; }
		public List<string> ExecuteOnPostInstall { get; set; }
	}
}
