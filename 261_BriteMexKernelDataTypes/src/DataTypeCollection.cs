/*
 * A serializable list of DataType entries whose XML type name is DataTypes.
 */
namespace BriteMex.Kernel.Data.Types
{
	using System;
	using System.Collections.Generic;
	using System.Xml.Serialization;
	using NorsaVel.NoahDataTypeCodes;

	[Serializable()]
	[XmlType("DataTypes")]
    public class DataTypeCollection : List<DataType>
	{}
}
