/*
 * Serializes and deserializes an object graph to a compact binary stream. It walks public
 * read-write properties through reflection and hands every leaf value to a shared IPrimitive
 * strategy. The same walk runs in both directions: Serialize installs a PrimitiveWriter that
 * writes each value and returns null, and Deserialize installs a PrimitiveReader that reads a
 * value of the same type and returns it to be stored back, as SetBack signals. Base-class
 * properties come before derived ones, and a CompressionAttribute on a class switches the strategy
 * into or out of a deflate section. The strategy sits in a field only for one call, so an instance
 * handles one call at a time, and Close must run after the walk so a writer can emit its buffered
 * compressed data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Serialization;

namespace NorsaVel.BinarySerializer
{
	public class BinarySerializerBase
	{
		#region PrimitiveReader
		
		/// <summary>
		/// Reads primitives from the stream. Once compression is switched on, it reads from an
		/// in-memory copy of the inflated remainder; when switched off, it returns to the plain
		/// tail at the end of the original stream.
		/// </summary>
		private class PrimitiveReader : IPrimitive
		{
			private bool compression;
			/// <summary>
			/// Holds the original plain reader while _reader points at the inflated memory stream;
			/// once non-null it also marks that a compressed section was already entered, so later
			/// requests to enter compression are ignored.
			/// </summary>
			private BinaryReader uncompressedXmlChunkReader;
			/// <summary>
			/// Byte length of the plain tail that follows the deflate data, taken from the stream's
			/// last four bytes.
			/// </summary>
			private int uncompressedLength;
			private BinaryReader _reader;

		    readonly BinarySerializerBase _logHandler;

		    internal PrimitiveReader(BinarySerializerBase logHandler, BinaryReader reader)
			{
				_reader = reader;
		        _logHandler = logHandler;
			}

			bool IPrimitive.Compression
			{
				get { return compression; }
				set
				{
					bool newValue = value;
					if(!newValue && compression)
					{
						// The writer ends the stream with an Int32 holding the plain tail's
						// length, so it is read from the last four bytes and the reader seeks back
						// over the tail; e.g. a 1000-byte stream ending in 40 puts the tail at
						// bytes 956 to 995.
						this.uncompressedXmlChunkReader.BaseStream.Position = this.uncompressedXmlChunkReader.BaseStream.Length - 4;
						this.uncompressedLength = this.uncompressedXmlChunkReader.ReadInt32();
                        this.uncompressedXmlChunkReader.BaseStream.Position = this.uncompressedXmlChunkReader.BaseStream.Length - this.uncompressedLength - 4;
						this._reader = uncompressedXmlChunkReader;
					}
					if(newValue && !compression)
					{
                        //if the compression warehouse has allready been created, just ignore this one
                        if(this.uncompressedXmlChunkReader != null) return;

                        //save the stream reader's position and create compression reader
                        long plainLength = this._reader.BaseStream.Position;
                        _logHandler.LogVerbose(String.Format("Entered decompression mode after reading of {0} bytes",plainLength));
                        // leaveOpen is true so closing the deflate stream leaves the caller's
                        // stream open; everything from the current position is inflated in 16 KB
                        // chunks until the deflate data ends.
                        DeflateStream uncompressStream = 
                            new DeflateStream(this._reader.BaseStream, 
                                CompressionMode.Decompress, true);

                        //uncompress the rest of the data into memory stream
                        MemoryStream memStream = new MemoryStream();
                        int buffer = 16384;
                        byte[] bytes = new byte[buffer];
                        int count;
                        while ((count = uncompressStream.Read(bytes, 0, buffer)) > 0)
                            memStream.Write(bytes, 0, count);

                        uncompressStream.Close();
                        // An empty result throws EndOfStreamException, which Deserialize catches,
                        // so the object keeps whatever was read up to this point.
                        if (memStream.Length == 0)
                        {
                            _logHandler.LogError("Decompression returned 0 bytes, public extension ignored");
                            throw new EndOfStreamException("Decompression returned 0 bytes");
                        }
                        _logHandler.LogVerbose(String.Format("Total uncompressed BLOB size is {0} bytes",plainLength+memStream.Length));

                        //save original stream reader and create new reader on memorystream
                        this.uncompressedXmlChunkReader = this._reader;
                        memStream.Position = 0;
                        // From here all primitive reads come from the inflated bytes, starting at
                        // their beginning.
                        this._reader = new BinaryReader(memStream);
					}
					compression = newValue;
				}
			}
			void IPrimitive.Close()
			{
			}

			/// <summary>
			/// The incoming value only chooses which type to read, by its runtime type name; its
			/// content is ignored and the value read from the stream is returned.
			/// </summary>
			ValueType IPrimitive.ReflectPrimitive(ValueType value)
			{
				string type = value.GetType().Name;
				switch(type)
				{
					case "Boolean" : value = _reader.ReadBoolean(); break;
					case "Byte"    : value = _reader.ReadByte(); break;
					case "SByte"   : value = _reader.ReadSByte(); break;
					case "Int16"   : value = _reader.ReadInt16(); break; 
					case "UInt16"  : value = _reader.ReadUInt16(); break;
					case "Int32"   : value = _reader.ReadInt32();  break;
					case "UInt32"  : value = _reader.ReadUInt32(); break;
					case "Int64"   : value = _reader.ReadInt64(); break;
					case "UInt64"  : value = _reader.ReadUInt64(); break;
					case "Char"    : value = _reader.ReadChar(); break;
					case "Double"  : value = _reader.ReadDouble();  break;
					case "Single"  : value = _reader.ReadSingle();  break;
					case "Decimal" : value = _reader.ReadDecimal(); break;
					// Any other primitive type, such as IntPtr, throws.
					default: throw new ArgumentException ("unhandled primitive type: " + type);
				}
				return value;
			}

			/// <summary>
			/// True tells the walk to store returned values back into the object being filled.
			/// </summary>
			public bool SetBack
			{
				get{return true;}
			}
		}
		#endregion

		#region PrimitiveWriter
		/// <summary>
		/// Writes primitives. A compressed section is buffered in memory and only deflated into the
		/// target stream by Close, followed by any plain tail and that tail's length.
		/// </summary>
		private class PrimitiveWriter : IPrimitive
		{
			private BinaryWriter _writer;

            readonly BinarySerializerBase _logHandler;

            /// <summary>
            /// The original target writer, saved when compression is first entered; non-null means
            /// Close has buffered data to flush and blocks any second compressed section.
            /// </summary>
            private BinaryWriter uncompressedWriterMem;
            /// <summary>
            /// Buffer holding the bytes written while compression was on, set aside once
            /// compression is switched off.
            /// </summary>
            private BinaryWriter compressedWriterMem;


			private bool compression; 
			internal PrimitiveWriter(BinarySerializerBase loghandler, BinaryWriter writer)
			{
			    _logHandler = loghandler;
				_writer = writer;
			}

			public bool Compression
			{
				get
				{
					return compression;
				}
				set
				{
					bool newValue = value;
					if(!newValue && compression)
					{
						// Switching off parks the compressed buffer and starts a fresh buffer for
						// the plain tail, which Close writes after the deflate data.
						compressedWriterMem = _writer;
						_writer = new BinaryWriter(new MemoryStream());
					}
					if(newValue && !compression)
					{
						//compression was entered once already: the rest stays in the plain stream, as the reader expects
						if(uncompressedWriterMem != null) return;

						// The logged length is the number of plain bytes already in the target,
						// which is where the deflate data will begin.
						_logHandler.LogVerbose(String.Format("Entered Compression mode after writing of {0} bytes", _writer.BaseStream.Length));
						uncompressedWriterMem = _writer;
						_writer = new BinaryWriter(new MemoryStream());
					}
					compression = newValue;
				}
			}

			void IPrimitive.Close()
			{
				// Without a compressed section every byte already went straight to the target
				// stream, so there is nothing to flush.
				if(uncompressedWriterMem == null) return;
				
				if(compressedWriterMem != null)
				{
                    _logHandler.LogVerbose(String.Format("Total uncompressed BLOB size is {0} bytes", uncompressedWriterMem.BaseStream.Length + compressedWriterMem.BaseStream.Length, _writer.BaseStream.Length));
				}
				else
				{
                    _logHandler.LogVerbose(String.Format("Total uncompressed BLOB size is {0} bytes", uncompressedWriterMem.BaseStream.Length + _writer.BaseStream.Length));
				}
				

				// Layout written: plain prefix, deflate data, plain tail, then an Int32 tail
				// length that PrimitiveReader reads from the end; e.g. a 40-byte tail is followed
				// by the Int32 40.
				if(compressedWriterMem != null)
				{
					byte[] bigBytes = ((MemoryStream)(compressedWriterMem.BaseStream)).ToArray();
					// leaveOpen keeps the target usable, and closing the deflate stream flushes
					// its final block before the tail is appended.
					Stream zipWriter = new DeflateStream(uncompressedWriterMem.BaseStream, CompressionMode.Compress, true);
					zipWriter.Write(bigBytes, 0, bigBytes.Length);
					zipWriter.Close();
					int position1 = (int) uncompressedWriterMem.BaseStream.Position;
					uncompressedWriterMem.Write(((MemoryStream) _writer.BaseStream).ToArray());
					int position2 = (int) uncompressedWriterMem.BaseStream.Position;
					//we write the offset where the plain data stream starts. We know the length of the compressed data by uncompressing it
					//and the length of the whole array. Thus, knowing the position, we have all the needed information.
					uncompressedWriterMem.Write(position2-position1);
				}
				else
				{
					// Compression was never switched off, so the whole buffer is deflated to the
					// end of the target with no tail and no length trailer.
					byte[] bigBytes = ((MemoryStream) _writer.BaseStream).ToArray();
					Stream zipWriter = new DeflateStream(uncompressedWriterMem.BaseStream, CompressionMode.Compress, true);
					zipWriter.Write(bigBytes, 0, bigBytes.Length);
					zipWriter.Close();
				}
			}

			/// <summary>
			/// Writes the value with the BinaryWriter overload that matches its runtime type name
			/// and always returns null, because nothing is stored back while writing.
			/// </summary>
			public ValueType ReflectPrimitive(ValueType value)
			{
				switch(value.GetType().Name)
				{
					case "Boolean" : _writer.Write((bool)value);   break;
					case "Byte"    : _writer.Write((byte)value);   break;
					case "SByte"   : _writer.Write((sbyte)value);  break;
					case "Int16"   : _writer.Write((short)value);  break; 
					case "UInt16"  : _writer.Write((ushort)value); break;
					case "Int32"   : _writer.Write((int)value);    break;
					case "UInt32"  : _writer.Write((uint)value);   break;
					case "Int64"   : _writer.Write((long)value);   break;
					case "UInt64"  : _writer.Write((ulong)value);  break;
					case "Char"    : _writer.Write((char)value);   break;
					case "Double"  : _writer.Write((double)value); break;
					case "Single"  : _writer.Write((float)value);  break;
					case "Decimal" : _writer.Write((decimal)value);break;
					default: throw new ArgumentException ("unhandled primitive type: " + value.GetType().Name);
				}
				return null;
			}

			/// <summary>
			/// False: the walk must leave properties untouched during serialization.
			/// </summary>
			public bool SetBack
			{
				get{return false;}
			}
		}

		#endregion

		/// <summary>
		/// The contract both directions share: ReflectPrimitive moves one value, SetBack tells
		/// whether returned values are stored, Compression toggles the deflate section and Close
		/// finishes the stream.
		/// </summary>
		private interface IPrimitive
		{
			ValueType ReflectPrimitive(ValueType value);
			bool SetBack{get;}
			
			bool Compression{get;set;}
			void Close();
		}
		/// <summary>
		/// Set only for the duration of Serialize or Deserialize and cleared in their finally
		/// blocks.
		/// </summary>
		private IPrimitive _primitiveStrategy;
		private bool _logSerializationInfo = true;

        /// <summary>
        /// Creates a BinarySerializerBase with logging of serialialition
        /// </summary>
        public BinarySerializerBase()
        {
            _logSerializationInfo = true;
        }

        /// <summary>
        /// Creates a BinarySerializerBase
        /// </summary>
        /// <param name="logSerializationInfo">
        /// set to true if logging of the serialization should be performed
        /// </param>
        public BinarySerializerBase(bool logSerializationInfo)
		{
			_logSerializationInfo = logSerializationInfo;
		}

	    /// <summary>
		/// This function reverts to either Serialize or Deserialize, depening on the primitive strategy injected
		/// </summary>
		/// <param name="graph">The object to be serialized or deserialized</param>
		/// <param name="objType">Type of object</param>
	    /// <param name="derivedCompression">
        /// Is specially used when a derived class is compressed by default. In that case this
        /// variable will contain the compression setting on the derived compiled type
        /// </param>
		protected virtual void ReflectObject(object graph, Type objType, Compression? derivedCompression)
		{

			//First check for Attributes this will define if the Type should be compressed
			object[] compressionAttributes = objType.GetCustomAttributes(typeof(CompressionAttribute), false);
		    // Only the type's own attribute counts, because inherit is false; without one, the
		    // compression state is left as it was.
		    Compression? defaultCompression = null;
			if(compressionAttributes.Length > 0)
			{
                defaultCompression = ((CompressionAttribute)compressionAttributes[0]).Compression;
			}

            // CompressAsDerivedClass takes the setting passed down from the derived type, so a
            // base class follows its subclass; with no derived setting it stays
            // CompressAsDerivedClass, which turns compression off below.
            if (defaultCompression != null)
            {
                // is this a default compression on a derived class
                if (defaultCompression == Compression.CompressAsDerivedClass && derivedCompression != null)
                    defaultCompression = derivedCompression;
            }

            // if this type has a base type that is not object, process this first
			Type baseType = objType.BaseType;
            // Base types are walked first and recursively, so base-class properties precede
            // derived ones in the stream; this type's setting is handed down as
            // derivedCompression.
            if(baseType != null)
			if(baseType !=  typeof(object))
				this.ReflectObject(graph, baseType, defaultCompression);

            // Applied only after the base classes, so each type's attribute governs its own
            // declared properties; when a derived type has no attribute, the base class's setting
            // stays in effect.
            if (defaultCompression != null)
			    _primitiveStrategy.Compression = (defaultCompression.Value == Compression.DoCompress);


			// DeclaredOnly keeps inherited properties from being handled twice, since the
			// base-type recursion covers them; the stream layout follows the order reflection
			// returns.
			PropertyInfo[] properties = objType.GetProperties(BindingFlags.Instance | BindingFlags.Public|BindingFlags.DeclaredOnly);
			foreach(PropertyInfo prop in properties)
			{
				// Read-only, write-only and XmlIgnore properties are neither written nor read.
				if(   prop.CanRead 
					&& prop.CanWrite 
					&& prop.GetCustomAttributes(typeof(XmlIgnoreAttribute), true).Length == 0 
                  )
				{
					object objVal = prop.GetValue(graph, null);
					if(objVal != null)
					{
						// A non-null result is stored back; lists and class instances are filled
						// in place and return null.
						object fromStrategy = this.ReflectType(objVal, prop, prop.PropertyType);
						if(fromStrategy != null)
						{
							prop.SetValue(graph, fromStrategy, null);
						}

					}
					else
					{
						// A null string is handled as empty, so it still takes its place in the
						// stream; during deserialization this is how a fresh instance's null
						// strings get read.
						if(prop.PropertyType == typeof(string))
						{
							string fromStrategy = this.ReflectString(string.Empty, prop);

							if(fromStrategy != null)
							{
								prop.SetValue(graph, fromStrategy, null);
							}
						}
						else
						{
							// Any other null property is skipped in both directions and takes no
							// bytes; when deserializing, such properties are only filled if the
							// type's constructor creates them.
							this.LogWarning("Value: " + prop + " was <null>"); 
						}
					}
				}
			}
		}


        /// <summary>
        /// Internal logging function, does nothing but may be overwritten 
        /// in subclasses
        /// </summary>
        /// <param name="logStatement"></param>
        protected virtual void LogWarning(string logStatement)
        {
        }
        /// <summary>
        /// Internal logging function, does nothing but may be overwritten 
        /// in subclasses
        /// </summary>
        /// <param name="logStatement"></param>
        protected virtual void LogError(string logStatement)
        {
        }
        /// <summary>
        /// Internal logging function, does nothing but may be overwritten 
        /// in subclasses
        /// </summary>
        /// <param name="p"></param>
        protected virtual void LogVerbose(string p)
        {
        }

        /// <summary>
        /// Dispatches one value by its declared type. A value comes back for storing only from the
        /// reader strategy or as a struct copy; lists and class instances are filled in place.
        /// </summary>
        private object ReflectType(
            object graph, 
            PropertyInfo propertyInfo, 
            Type type)
		{
            // Decimal is not a primitive in reflection, so it is listed separately.
            if(type.IsPrimitive || type == typeof(decimal)) return this.ReflectPrimitive((ValueType) graph);
            if(type.IsEnum) return this.ReflectEnum((ValueType) graph);

		    // Tested on the runtime object and before the DateTime, Guid and string checks, so
		    // arrays land here too.
		    if(graph is IList)
			{
				this.ReflectList((IList) graph, type);
			    return null;
			}
            if (type == typeof(DateTime)) return ReflectDateTime((DateTime)graph);
            if (type == typeof(Guid)) return ReflectGuid((Guid) graph);
            if (type == typeof(string)) return ReflectString((string) graph, propertyInfo);
            if (type == typeof(object))
            {
                throw new ArgumentException("It is not possible to Serialize properties of type object. All properties must have a strong type");
            }
            if (type.IsClass || type.IsValueType)
			{
				this.ReflectObject(graph, type, null);
                // A struct arrives boxed and its properties were set on the box, so in read mode
                // the box is returned for the caller to store; a class instance was changed in
                // place and needs nothing stored.
                return type.IsValueType && _primitiveStrategy.SetBack ? graph : null;
			}
		    throw new ArgumentException(String.Format(
				CultureInfo.InvariantCulture, "Unexpected type: {0}", type.Name), "graph");
		}

		/// <summary>
		/// Stored as the OLE Automation date double, which keeps millisecond precision at best; the
		/// writer's null result makes this return null.
		/// </summary>
		private ValueType ReflectDateTime(DateTime dt)
		{
			ValueType result = this.ReflectPrimitive( dt.ToOADate());
			if(result != null)
			{
				return DateTime.FromOADate((double) result);
			}
			return null;
		}
		/// <summary>
		/// Moved as the 16 bytes from ToByteArray with no count prefix; in read mode the array is
		/// overwritten byte by byte and rebuilt into the returned Guid.
		/// </summary>
		private Guid ReflectGuid(Guid guid)
		{
			byte[] result = guid.ToByteArray();
			this.ReflectList(result, result.GetType(),result.Length);
			return new Guid(result);
		}


		/// <summary>
		/// Enums travel as Int16, two bytes, and a value outside -32768..32767 makes
		/// Convert.ToInt16 throw OverflowException; on read the number's text, e.g. "3", is parsed
		/// back into the enum type.
		/// </summary>
		private ValueType ReflectEnum(ValueType value)
		{
			Type t = value.GetType();
			short i = Convert.ToInt16(value, CultureInfo.InvariantCulture);
			ValueType primitiveResult = this.ReflectPrimitive(i);
			if(primitiveResult != null)
			{
				return (ValueType) Enum.Parse(t, primitiveResult.ToString());
			}
			return null;
		}

		/// <summary>
		/// Chooses the element count. An IVariableList writes its Count as Int32 first, and the
		/// reader takes the count from the stream. An IConstantList uses Capacity with no prefix.
		/// Any other list, arrays included, uses its current Count, so the reader's list must
		/// already hold that many elements.
		/// </summary>
		private void ReflectList(IList objectList, Type type)
		{
			IConstantList constantList = objectList as IConstantList;
			IVariableList variableList = objectList as IVariableList;
			if(variableList != null)
			{
				ValueType value = this.ReflectPrimitive(variableList.Count);
				if(value != null)
				{
					this.ReflectList(objectList, type,(int) value);
				}
				else
				{
					this.ReflectList(objectList, type,variableList.Count);
				}
			}
			else if(constantList != null)
			{
				this.ReflectList(objectList, type, constantList.Capacity);
			}
			else
			{
				this.ReflectList(objectList,type, objectList.Count);
			}
		}

		/// <summary>
		/// The element type comes from the public Item indexer's type, or, for arrays, which expose
		/// no public Item property, from GetElementType; e.g. byte[] gives byte.
		/// </summary>
		private void ReflectList(IList objectList, Type type, int count)
		{
			PropertyInfo indexerInfo = type.GetProperty("Item", 
                                            BindingFlags.Instance|
                                            BindingFlags.Public);
            if(indexerInfo != null)
            {
                type = indexerInfo.PropertyType;
            }
			else
			{
				type = type.GetElementType();
			}

			for(int i = 0; i < count; i++)
			{
				object current = objectList[i];
				// The indexer is passed as the property info, so string elements take their size
				// attributes from it.
				object result = this.ReflectType(current, indexerInfo, type);
				// In read mode each slot gets the value read or, when the element was filled in
				// place, its own instance again.
				if(_primitiveStrategy.SetBack)
				{
					if(result != null)
					{
						objectList[i] = result;
					}
					else
					{
						objectList[i] = current;
					}

				}
			}
		}

		/// <summary>
		/// This method handled string reflection. There are two types of strings that we need to handle
		/// First the regular string that ends with a /0 after the string. 
		/// Second is a string that has a fixed size. This is a special case that is useful for
		/// systems using 20 bytes names etc.
		/// 
		/// This method first determines the following 
		/// 1) encoding
		/// 2) does the string has a fixed size, if so truncate or pad the string to make the size fit
		/// </summary>
		/// <param name="str">Input string to reflect</param>
		/// <param name="propertyInfo">The refelection info for the string property, to get and evt. size attributes</param>
		/// <returns></returns>
		private string ReflectString(string str, PropertyInfo propertyInfo)
		{
            ConstantStringAttribute constantStringAttribute = null;
            ToEndOfStreamStringAttribute toEndOfStreamString = null;

            // Attributes come from the property, or from the list indexer when the string is a
            // list element; a null propertyInfo means none.
            object[] constantAttributes = propertyInfo == null ? new object[0] : propertyInfo.GetCustomAttributes(typeof(ConstantStringAttribute), true);
            if (constantAttributes.Length > 0)
			{
                constantStringAttribute = constantAttributes[0] as ConstantStringAttribute;
			}
            object[] endOfStreamAttributes = propertyInfo == null ? new object[0] : propertyInfo.GetCustomAttributes(typeof(ToEndOfStreamStringAttribute), true);
            if (endOfStreamAttributes.Length > 0)
            {
                toEndOfStreamString = endOfStreamAttributes[0] as ToEndOfStreamStringAttribute;
            }

            // in the case where there are no attributes, the default is a unicode zero terminated
			if(constantStringAttribute == null && toEndOfStreamString == null)
			{
                // No attribute means a ConstantString of size 0 with CharSet.Auto, which the
                // branches below encode as UTF-8.
                constantStringAttribute = new ConstantStringAttribute(0);
			    if(str == null)
			    {
			        str = "";
			    }
			}
            // Reached only when the property carries both attributes.
            if (constantStringAttribute != null && toEndOfStreamString != null)
            {
                throw new ArgumentException("String property '" + propertyInfo.Name +
                                            "' cannot have a ConstantStringAttribute and a ToEndOfStreamStringAttribute");
            }
            // Raw bytes with no length or terminator, encoded with the attribute's Encoding, so
            // such a property must be the last thing in the stream.
            if (toEndOfStreamString != null)
            {
                List<byte> byteList = new List<byte>();
                if (this._primitiveStrategy.SetBack)
                {
                    byte currentByte = 0;
                    // Reads byte by byte until the stream ends; the EndOfStreamException is the
                    // only exit from the loop.
                    while (true)
                    {
                        try
                        {
                            byte decodeResult = (byte)this._primitiveStrategy.ReflectPrimitive(currentByte);
                            byteList.Add(decodeResult);
                        }
                        catch (EndOfStreamException)
                        {
                            break;
                        }
                    }
                    return toEndOfStreamString.Encoding.GetString(byteList.ToArray());
                }
                else
                {
                    byte[] bytes = toEndOfStreamString.Encoding.GetBytes(str);
                    foreach (byte encodeByte in bytes)
                    {
                        this._primitiveStrategy.ReflectPrimitive(encodeByte);
                    }
                    return null;
                }

            }


			byte[] data; 


			// Fixed size: pad with '\0' or cut to exactly Size characters; e.g. Size 5 turns "AB"
			// into "AB\0\0\0" and "ABCDEFG" into "ABCDE". In read mode, padding the incoming value
			// fixes how many bytes are read.
			if(constantStringAttribute.Size > 0)
			{
				str = str.PadRight(constantStringAttribute.Size,'\0').Substring(0,constantStringAttribute.Size);
			}

			ByteList list = new ByteList();

            // Size 0: the encoded bytes go through ReflectList as a ByteList, so the list branch
            // matching ByteList decides how the length is carried; in read mode the list ends up
            // holding the bytes read.
            if (constantStringAttribute.Size == 0)
            {
                if (constantStringAttribute.CharSet == CharSet.Unicode)
                    data = Encoding.Unicode.GetBytes(str);
                else
                    data = Encoding.UTF8.GetBytes(str);
                list.FromArray(data);
                ReflectList(list, list.GetType());
                data = list.ToArray();
            }
            else
            {
                // Fixed size: Unicode takes two bytes per character, e.g. 10 bytes for Size 5,
                // other charsets use Encoding.Default, and the bytes move with no count prefix.
                switch (constantStringAttribute.CharSet)
                {
                    case CharSet.Unicode:
                        data = Encoding.Unicode.GetBytes(str);
                        break;
                    default:
                        data = Encoding.Default.GetBytes(str);
                        break;
                }

                ReflectList(data, data.GetType(), data.Length);
            }
		
			string result = null;

			// Only the reader decodes, using the same encoding chosen for writing, and then cuts
			// at the first '\0' so the padding disappears.
			if(_primitiveStrategy.SetBack)
			{
                switch (constantStringAttribute.CharSet)
                {
                    case CharSet.Unicode:
                        result = Encoding.Unicode.GetString(data);
                        break;
                    default:
                        if (constantStringAttribute.Size == 0)
                        {
                            result = Encoding.UTF8.GetString(data);
                        }
                        else
                        {
                            result = Encoding.Default.GetString(data);
                        }
                        break;

                }
                result = TrimToNullTermination(result);
            }
			
			return result;
		}

		/// <summary>
		/// Returns the text before the first '\0', e.g. "AB\0\0\0" gives "AB", or the whole string
		/// when there is none.
		/// </summary>
		private string TrimToNullTermination(string newStr)
		{
			int index = newStr.IndexOf('\0');
			if(index >= 0)
			{
				return newStr.Substring(0,index);
			}
            return newStr;
		}
		private ValueType ReflectPrimitive(ValueType value)
		{
			return _primitiveStrategy.ReflectPrimitive(value);
		}

		/// <summary>
		/// Serialize an object to a given stream
		/// </summary>
		/// <param name="serializationStream">Stream to serialize object to</param>
		/// <param name="obj">Object to serialize</param>
		/// <param name="type">Type of object to serialize to</param>
		public void Serialize(Stream serializationStream, object obj, Type type)
		{
            // The BinaryWriter is never disposed, so the caller's stream stays open afterwards.
            _primitiveStrategy = new PrimitiveWriter(this, new BinaryWriter(serializationStream));
			try
			{
                ReflectObject(obj, type, null);
				// Close must follow the walk, because a writer holding a compressed section only
				// writes it to the stream here.
				_primitiveStrategy.Close();
				if(_logSerializationInfo)
				{
					LogVerbose(String.Format("Serialize Called on type {0}. Stream length was {1}. Compression was {2}", type, serializationStream.Length, _primitiveStrategy.Compression? "active" : "not active" ));
				}
			}
			finally
			{
				// Cleared even on failure, so the next call starts with its own strategy.
				_primitiveStrategy = null;

			}
		}

        /// <summary>
        /// Serialize an object to a given stream
        /// </summary>
        /// <param name="serializationStream">Stream to serialize object to</param>
        /// <param name="obj">Object to serialize</param>
        [Obsolete("Use Serialize(System.IO.Stream serializationStream, object obj, Type type) in stead")]
        public void Serialize(Stream serializationStream, object obj)
        {
            // obj must be non-null, and its runtime type decides which properties are written.
            Serialize(serializationStream, obj, obj.GetType());
        }

        /// <summary>
        /// Deserialize an object from a given stream
        /// </summary>
        /// <param name="serializationStream">Stream to read object from</param>
        /// <param name="type">Type of object to deserialize to</param>
        /// <returns>Deserialized object</returns>
        public object Deserialize(Stream serializationStream, Type type)
		{
		    _primitiveStrategy = 
                new PrimitiveReader(this, new BinaryReader(serializationStream));

			try
			{
				long serializationStreamLength = serializationStream.Length;
				
				// The type needs a parameterless constructor, and anything that constructor sets
				// stays unless the stream overwrites it.
				object o = Activator.CreateInstance(type);
				// A stream that ends early is not an error: reading stops and the partly filled
				// object is returned.
				try
				{
					this.ReflectObject(o, type, null);
				}
                catch (EndOfStreamException)
				{
					
				}
				// Close does nothing for the reader, but this keeps both directions on the same
				// sequence of calls.
				_primitiveStrategy.Close();
			    LogVerbose(String.Format("Deserialize Called on type {0}. Stream length is {1}. Compression was {2}", type, 
					serializationStreamLength, _primitiveStrategy.Compression? "active" : "not active" ));
				return o;
			}
			finally
			{
				_primitiveStrategy = null;
			}
		}
	}
}
