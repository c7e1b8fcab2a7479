/*
 * Defines the 200_2 format of a REM session, which adds fitting-rule settings and an applied REUG
 * curve to the 200_1 session. Each setting is a TBlob200. A blob holds an object in a fixed
 * 200-byte buffer through the binary serializer, or writes it to XML as a Type attribute followed
 * by the object's own XmlSerializer content. A type is kept only when it resolves, with its
 * assembly version stripped, from a fitting-details assembly; otherwise the blob is invalid and
 * its XML content is skipped.
 */
namespace BriteMex.Data.RemHit.Rem200_2
{
	using System;
	using System.IO;
	using System.Xml;
	using System.Xml.Schema;
	using System.Xml.Serialization;

	using NorsaVel.BinarySerializer;

	using BriteMex.Data.RemHit.Rem200;
	using BriteMex.Data.RemHit.RemHit200;
	using BriteMex.Data.Common;

	public abstract class Blob : IBaseElement
	{
		private Type objectType;
		/// <summary>
		/// Fixed-size binary form, sized once by GetSize in the constructor. Each read of Content
		/// refreshes it from the object, and the Object getter deserializes from it.
		/// </summary>
		private readonly byte[] content;
		private object theObject = null; // The object to serialize
		private static readonly string[] fittingDetailsAssemblies = { "BriteMex.Plugin.Rem.Data.FittingDetails_200_2", "BriteMex.Plugin.Rem.Data.FittingDetails_200_5" };

		protected abstract int GetSize();

		public Blob()
		{
			content = new byte[GetSize()];
		}

		[Obsolete("This property is for serialization only. NOT to be used by the application")]
		[ConstantString(400)]
		public string AssemblyQualifiedName
		{
			get 
			{ 
				if (objectType != null)
				{
					return objectType.AssemblyQualifiedName;
				}
				return string.Empty;
			}
			set 
			{
				if (!string.IsNullOrEmpty(value))
				{
					string s = Blob.RemoveAssemblyVersion(value);
					objectType = Type.GetType(s);
					// Only the fitting-detail types are read; any other type counts as not found.
					if (objectType != null && Array.IndexOf(Blob.fittingDetailsAssemblies, objectType.Assembly.GetName().Name) < 0)
					{
						objectType = null;
					}
				}
				else
				{
					objectType = null;
				}
			}
		}

		[CLSCompliant(false)]
		[Obsolete("This property is for serialization only. NOT to be used by the application")]
		public byte[] Content
		{
			get 
			{
				// A set object takes precedence: it is serialized again and copied into the start
				// of the buffer, so writers always get its current state.
				if (this.theObject != null)
				{
					BinarySerializerBase serializer = new BinarySerializerBase();
					using (MemoryStream ms = new MemoryStream())
					{
						serializer.Serialize(ms, this.theObject, this.objectType);
						byte[] data = ms.ToArray();
						this.content.Initialize();
						Array.Copy(data, this.content, data.Length);
					}
				}
				return this.content;
			}
			// Assignments are ignored; the buffer changes only through the object.
			set { }
		}

		[XmlIgnore()]
		public object Object
		{
			get 
			{
				// Deserialized on first read and then kept in theObject. Without a resolved type
				// the result stays null.
				if (this.theObject == null && this.objectType != null)
				{
					BinarySerializerBase serializer = new BinarySerializerBase();
					using (MemoryStream ms = new MemoryStream(this.content))
					{
						this.theObject = serializer.Deserialize(ms, this.objectType);
					}
				}
				return this.theObject;
			}
			set 
			{
				// Both null and the EmptyBlobElement marker clear the type, so IsValid becomes
				// false and WriteXml writes nothing.
				if (value != null && !(value is EmptyBlobElement))
				{
					this.theObject = value;
					this.objectType = this.theObject.GetType();			
				}
				else
				{
					this.theObject = null;
					this.objectType = null;
				}

			}
		}

		public bool IsValid()
		{
			return this.objectType != null;
		}

		/// <summary>
		/// Cuts from "Version" through the next comma, so the type resolves whatever version was
		/// saved: "N.T, Asm, Version=x, Culture=neutral" becomes "N.T, Asm,  Culture=neutral".
		/// </summary>
		static string RemoveAssemblyVersion(string assemblyQualifiedName)
		{
			int iVersion = assemblyQualifiedName.IndexOf("Version");
			int iComma = assemblyQualifiedName.IndexOf(",", iVersion);
			return assemblyQualifiedName.Remove(iVersion)
				+ assemblyQualifiedName.Substring(iComma + 1);
		}

		/// <summary>
		/// Empty BlobElement
		/// used as empty input for the property Object
		/// otherwise the deserializer thinks the property is not present
		/// </summary>
		public class EmptyBlobElement
		{

		}

		#region IXmlSerializable Members
		[Obsolete("This property is for serialization only. NOT to be used by the application")]
		public XmlSchema GetSchema()
		{
			return null;
		}

		[Obsolete("This property is for serialization only. NOT to be used by the application")]
		public void ReadXml(XmlReader reader)
		{
			// An empty element has no content; it is consumed so that the reader moves past it.
			if (reader.IsEmptyElement)
			{
				reader.Read();
				return;
			}

			string assemblyqualifiedname = reader.GetAttribute("Type");

			// This goes through the setter, so only fitting-details types are kept, and objectType
			// then chooses the branch below.
			this.AssemblyQualifiedName = assemblyqualifiedname;

			XmlSerializer xmlDeserializer;
			int index = 0;

			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (this.objectType != null)
				{
					// Steps into the child element that the type's XmlSerializer reads;
					// MoveToContent then stops on the next child or on the blob's end tag.
					reader.Read();
					xmlDeserializer = this.Serializer(this.objectType);
					this.Object = xmlDeserializer.Deserialize(reader);
					reader.MoveToContent();
				}
				else
				{
					// Skip the whole content if type cant be found
					reader.Skip();
					break;
				}
				index++;
			}

			// The end tag may already have been passed by the skip path.
			if(reader.NodeType == XmlNodeType.EndElement)
			{
				reader.ReadEndElement();
			}
		}

		[Obsolete("This property is for serialization only. NOT to be used by the application")]
		public void WriteXml(XmlWriter writer)
		{
			// With no type, the element gets neither an attribute nor content.
			if (this.objectType == null)
			{
				return;
			}

			writer.WriteAttributeString("Type", this.objectType.AssemblyQualifiedName);

			XmlSerializer xmlSerializer = this.Serializer(this.objectType);

			xmlSerializer.Serialize(writer, this.Object);
		}

		XmlSerializer Serializer(Type type)
		{
			return new XmlSerializer(type);
		}

		#endregion
	}

	/// <summary>
	/// Blob with a 200-byte buffer; it is the element type of the fitting-rule settings.
	/// </summary>
	public class TBlob200 : Blob, IXmlSerializable
	{
		protected override int GetSize()
		{
			return 200;
		}
	}

	public class TFittingRuleSettings5 : ArrayOf<TBlob200>
	{
		protected override int GetSize()
		{
			return 5;
		}
	}

	[Compression(NorsaVel.BinarySerializer.Compression.DoCompress)]
	[XmlTypeAttribute(Namespace = RemSession.nameSpace)]
	[System.Xml.Serialization.XmlRootAttribute(Namespace = RemSession.nameSpace)]
	public class RemSession : RemHit.Rem200_1.RemSession, IxbeVel.XmlActionSerializer.Interface.IFriendlyConverter
	{
		public const string nameSpace = "urn:schemas-jaldera-com:rem200_2";

		private TFittingRuleSettings5 fittingRuleSettings = new TFittingRuleSettings5();	
		private TFreqMeasPoint169 appliedREUGCurve = new TFreqMeasPoint169();

		public TFittingRuleSettings5 FittingRuleSettings
		{
			get { return this.fittingRuleSettings; }
			set { this.fittingRuleSettings = value; }
		}

		public TFreqMeasPoint169 AppliedREUGCurve
		{
			get { return this.appliedREUGCurve; }
			set { this.appliedREUGCurve = value; }
		}

		/// <summary>
		/// XmlSerializer calls this and writes AppliedREUGCurve only when the curve is valid.
		/// </summary>
		public bool ShouldSerializeAppliedREUGCurve()
		{
			return this.appliedREUGCurve.IsValid();
		}

		/// <summary>
		/// A session already in the 200_2 format is returned as the same instance, not a copy; any
		/// other format is upgraded into a new session.
		/// </summary>
		public static RemSession FromFormat200_X(RemHit.Rem200.RemSession format200)
		{
			if (format200 is RemSession)
			{
				return (RemSession) format200;
			}
			RemSession session = new RemSession();
			session.Initialize(format200);
			return session;
		}

		protected internal override void Initialize(RemHit.Rem200.RemSession format200)
		{
			if (format200 is RemSession)
			{
				// Another 200_2 session is copied as RemSession, and the base copy is not run.
				Helper.CopyElements(this, format200, typeof(RemSession));
				return;
			}

			base.Initialize(format200);
		}

		/// <summary>
		/// Gives the XML action serializer the session cast to its Rem200_2XML form.
		/// </summary>
		object IxbeVel.XmlActionSerializer.Interface.IFriendlyConverter.Convert()
		{
			return (RemHit.Rem200_2XML.RemSession) this;
		}
	}
}
