using System;
using System.Collections;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;

namespace BriteMex.Data.Common
{
	/// <summary>
	/// A text of one-byte characters in a fixed number of bytes (GetSize), zero-padded, as the
	/// binary records hold it. In XML it is the plain text.
	/// </summary>
	public abstract class ByteCharString : ListHelperBase, IBaseElement, IXmlSerializable
	{
		private readonly byte[] bytes;

		protected ByteCharString()
		{
			bytes = new byte[GetSize()];
		}

		protected abstract int GetSize();

		public byte this[int index]
		{
			get { return bytes[index]; }
			set { bytes[index] = value; }
		}

		public override int Count { get { return bytes.Length; } }
		public override int Capacity { get { return bytes.Length; } }

		/// <summary>
		/// Number of characters before the first zero byte.
		/// </summary>
		public int Lenght
		{
			get
			{
				int length = Array.IndexOf(bytes, (byte)0);
				return length < 0 ? bytes.Length : length;
			}
		}

		public string Text
		{
			get { return Encoding.Default.GetString(bytes, 0, Lenght); }
			set
			{
				Array.Clear(bytes, 0, bytes.Length);
				if (value == null) return;
				byte[] text = Encoding.Default.GetBytes(value);
				Array.Copy(text, bytes, Math.Min(text.Length, bytes.Length));
			}
		}

		public bool IsValid()
		{
			return Lenght > 0;
		}

		public override string ToString()
		{
			return Text;
		}

		protected override object get(int index) { return this[index]; }
		protected override void set(int index, object value) { this[index] = (byte)value; }

		public override IEnumerator GetEnumerator() { return bytes.GetEnumerator(); }

		XmlSchema IXmlSerializable.GetSchema() { return null; }

		void IXmlSerializable.ReadXml(XmlReader reader)
		{
			Text = reader.ReadElementContentAsString();
		}

		void IXmlSerializable.WriteXml(XmlWriter writer)
		{
			writer.WriteString(Text);
		}
	}
}
