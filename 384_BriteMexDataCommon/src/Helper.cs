using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Text;
using IxbeVel.XmlActionSerializer.Interface;

using NorsaVel.BinarySerializer;

namespace BriteMex.Data.Common {
	public static class Helper {
		public const short NaValShort = -32767;

	
		/// <summary>
		/// The XML a record carries after its XmlStartMarker (Aud200_13, Impedance100_3): the
		/// marker, then the text as the binary serializer writes a Unicode string, its byte count
		/// and the bytes. Null when the record holds no marker.
		/// </summary>
		public static object GetXmlFromBlob(byte[] blob) {
			byte[] marker = XmlStartMarker.xmlMarkerBytes;
			for (int start = 0; start + marker.Length + 4 <= blob.Length; start++) {
				int i = 0;
				while (i < marker.Length && blob[start + i] == marker[i]) i++;
				if (i < marker.Length) continue;
				var reader = new BinaryReader(new MemoryStream(blob, start + marker.Length, blob.Length - start - marker.Length));
				int length = reader.ReadInt32();
				return new XmlMeasurementData(Encoding.Unicode.GetString(reader.ReadBytes(length)));
			}
			return null;
		}

		public static void CopyElements (object output, object input, Type type) {
			// Non-public properties are included, so private accessors are copied as well.
			BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			PropertyInfo[] propertyInfos = type.GetProperties(flags);
			
			// A list type is copied element by element into the existing output list; this needs
			// the output list to have at least as many elements as the input.
			if (type.IsSubclassOf(typeof(ListHelperBase))) {
				var inputList = (System.Collections.IList) input;
				var outputList = (System.Collections.IList) output;

				for (int i = 0; i < inputList.Count; i ++)
					outputList[i] = inputList[i];

				return;
			}
			
			foreach (PropertyInfo property in propertyInfos) {
				// Read-only views (the *All lists) and indexers have nothing to copy.
				if (!property.CanWrite || property.GetIndexParameters().Length > 0)
					continue;
				if (property.GetType().IsSubclassOf(typeof(ListHelperBase)))	{
					var iObject = (ListHelperBase) property.GetValue(input, null);
				}
				
				// Every property is copied by reference, including nested arrays and records, so
				// output and input share them afterwards.
				property.SetValue(output, property.GetValue(input, null), null);
			}
		}
		
		
		// Following is for reference ... it copy content. May have memory sharing problem.
        private static object DeepCopyStructure(object input) {
            // Round trip through the binary serializer gives a new object graph with no references
            // shared with the input.
            var serializer = new BinarySerializerBase();
            MemoryStream stream = new MemoryStream();

            serializer.Serialize(stream, input, input.GetType());

            // Rewinds so deserialization reads from the start of what was just written.
            stream.Seek(0, SeekOrigin.Begin);
            return serializer.Deserialize(stream, input.GetType());
        }
		
		
		
		
		
		// Copy result into output
		// This deep copy even includes the list helper type.
		public static void DeepCopyElements (object output, object input, Type type) {
			// The serialized copy breaks sharing before the shallow copy, so output does not share
			// nested objects with input.
			var support = DeepCopyStructure(input);
			CopyElements(output, support, type);
		}
		
	} // Helper
} // Namespace BriteMex.Data.Common
