/*
 * Base record type. TopInterpret reads the 8-byte type and size prefix and finds the handler
 * registered for that type. It copies the start position, type and size into that handler through
 * Init, makes it context.Record, and lets its Interpret parse the payload.
 */
namespace ValdaVan.Modules.Common.EmfSymbols.Convert
{
	public class EMFRecord
	{
		#region accessors
		public EMFRecordType RecordType { get { return (EMFRecordType)type; } }
		public int Size { get { return size; } set { size = value; } }
		public long Seek { get { return seek; } }
		#endregion

		public EMFRecord()
		{
		}

		public void Init(EMFRecord r)
		{
			seek = r.seek;
			type = r.type;
			size = r.size;
		}

		public override string ToString()
		{
			return string.Format("Type: {0}; Size: {1}", RecordType, size);
		}

		public void TopInterpret(Context context)
		{
			seek = context.EMFBinaryReader.BaseStream.Position;
			type = context.EMFBinaryReader.ReadInt32();
			size = context.EMFBinaryReader.ReadInt32();
			EMFRecord ser;
			// Unknown types throw, which ends the conversion.
			if (context.RecordMap.TryGetValue(RecordType, out ser))
			{
				context.Record = ser;
				context.Record.Init(this);
				context.Record.Interpret(context);
			}
			else
				throw new System.Exception("Unknown Redord type: " + RecordType.ToString());
		}

		public virtual void Interpret(Context context)
		{
		}

		#region private part
		long seek;
		int type;
		int size;

		#endregion
	}

}
