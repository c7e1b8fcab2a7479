/*
 * Holds one Path string as a data record whose XML namespace and converter registration both carry
 * the short module id 9609; Path is marked ConstantString(30) for the binary serializer, unlike
 * the length 0 the image strings use.
 */
using NorsaVel.BinarySerializer;

namespace BriteMex.Data.VideoOtoscopy_0
{
	[BriteMex.Data.Common.ActionConverter(NorsaVel.NoahDataTypeCodes.DataType.UniversalFileExtension, BriteMex.Data.Common.NoahDataPart.Public, 0, 0, OldOTOcamData.OldOTOcamDataModuleShortId)]
	[System.Xml.Serialization.XmlRoot(Namespace = OldOTOcamData.nameSpace)]
	[System.Xml.Serialization.XmlType(Namespace = OldOTOcamData.nameSpace)]
	public class OldOTOcamData
	{
		public const int OldOTOcamDataModuleLongId = 6301065;
		public const int OldOTOcamDataModuleShortId = 9609;
		public const string nameSpace = "urn:schemas-jaldera-com:othermeasurement_0_0_9609";
		[ConstantString(30)]
		public string Path { get; set; }
	}

}
