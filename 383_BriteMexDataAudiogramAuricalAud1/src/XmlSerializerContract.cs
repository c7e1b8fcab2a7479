/*
 * Tells the XML serialization runtime which generated code handles each audiogram type. Three
 * lazily built hashtables map the same ten type keys to reader method names, writer method names
 * and typed serializer instances. CanSerialize and GetSerializer answer the same question by
 * comparing System.Type values directly. Every type must appear with the same key in all three
 * tables and in both type checks, or the members disagree about what this contract supports.
 */
namespace BriteMex.Data.Audiogram.Aurical_Aud100_8 {
    using System;
    using System.Xml.Serialization;
    using System.Collections;
    using System.Xml;

    public class XmlSerializerContract : System.Xml.Serialization.XmlSerializerImplementation {
        /// <summary>
        /// Caches for the three table properties; each stays null until its property is first read
        /// and is then reused for the life of this instance.
        /// </summary>
        private System.Collections.Hashtable readMethods;
        private System.Collections.Hashtable writeMethods;
        private System.Collections.Hashtable typedSerializers;

        /// <summary>
        /// Each access returns a fresh reader, so no parsing state carries over between
        /// deserialization calls; Writer below does the same for output.
        /// </summary>
        public override System.Xml.Serialization.XmlSerializationReader Reader { get { return new XmlSerializationReader1(); } }

        public override System.Xml.Serialization.XmlSerializationWriter Writer { get { return new XmlSerializationWriter1(); } }

        public override System.Collections.Hashtable ReadMethods { get {
            // The table is filled in a local variable and stored only if the field is still null,
            // so this code never stores a partly filled table; concurrent first callers may each
            // build one, but all hold the same entries.
            if (readMethods == null) {
                System.Collections.Hashtable _tmp = new System.Collections.Hashtable();
                // Values are method names as plain strings, not delegates, so renaming a Read
                // method in the reader class is not caught at compile time.
                _tmp[@"BriteMex.Data.Audiogram.Aurical_Aud100_8.TToneTHRAudiogram12::"] = @"Read74_ArrayOfTToneTHRAudiogram";
                // Only this key carries a namespace and a True segment; the others end in two
                // colons, and lookups must use the exact string, since string keys compare by
                // ordinal equality.
                _tmp[@"BriteMex.Data.Audiogram.Aurical_Aud100_8.TAudioSession:urn:schemas-jaldera-com:aurical_aud100_8::True:"] = @"Read75_TAudioSession";
                _tmp[@"BriteMex.Data.Audiogram.Aurical_Aud100_8.ToneNoMaskTHRAudiogram::"] = @"Read76_ToneNoMaskTHRAudiogram";
                _tmp[@"BriteMex.Data.Audiogram.Aurical_Aud100_8.TAudioSession_Private::"] = @"Read77_TAudioSession_Private";
                _tmp[@"BriteMex.Data.Audiogram.Aurical_Aud100_8.PrivateSpeech::"] = @"Read78_PrivateSpeech";
                _tmp[@"BriteMex.Data.Audiogram.Aurical_Aud100_8.Item::"] = @"Read79_Item";
                _tmp[@"BriteMex.Data.Audiogram.Aurical_Aud100_8.Private::"] = @"Read80_Private";
                _tmp[@"BriteMex.Data.Audiogram.Aurical_Aud100_8.TuningForktest::"] = @"Read81_TuningForktest";
                _tmp[@"BriteMex.Data.Audiogram.Aurical_Aud100_8.TPrivateSpeech::"] = @"Read82_TPrivateSpeech";
                _tmp[@"BriteMex.Data.Audiogram.Aurical_Aud100_8.Size::"] = @"Read83_Size";
                if (readMethods == null) readMethods = _tmp;
            }
            return readMethods;
        }}

        /// <summary>
        /// Mirrors ReadMethods key for key; adding a type to one table without the other leaves
        /// reading and writing of that type out of step.
        /// </summary>
        public override System.Collections.Hashtable WriteMethods { get {
            if (writeMethods == null) {
                System.Collections.Hashtable _tmp = new System.Collections.Hashtable();
                _tmp[@"BriteMex.Data.Audiogram.Aurical_Aud100_8.TToneTHRAudiogram12::"] = @"Write74_ArrayOfTToneTHRAudiogram";
                _tmp[@"BriteMex.Data.Audiogram.Aurical_Aud100_8.TAudioSession:urn:schemas-jaldera-com:aurical_aud100_8::True:"] = @"Write75_TAudioSession";
                _tmp[@"BriteMex.Data.Audiogram.Aurical_Aud100_8.ToneNoMaskTHRAudiogram::"] = @"Write76_ToneNoMaskTHRAudiogram";
                _tmp[@"BriteMex.Data.Audiogram.Aurical_Aud100_8.TAudioSession_Private::"] = @"Write77_TAudioSession_Private";
                _tmp[@"BriteMex.Data.Audiogram.Aurical_Aud100_8.PrivateSpeech::"] = @"Write78_PrivateSpeech";
                _tmp[@"BriteMex.Data.Audiogram.Aurical_Aud100_8.Item::"] = @"Write79_Item";
                _tmp[@"BriteMex.Data.Audiogram.Aurical_Aud100_8.Private::"] = @"Write80_Private";
                _tmp[@"BriteMex.Data.Audiogram.Aurical_Aud100_8.TuningForktest::"] = @"Write81_TuningForktest";
                _tmp[@"BriteMex.Data.Audiogram.Aurical_Aud100_8.TPrivateSpeech::"] = @"Write82_TPrivateSpeech";
                _tmp[@"BriteMex.Data.Audiogram.Aurical_Aud100_8.Size::"] = @"Write83_Size";
                if (writeMethods == null) writeMethods = _tmp;
            }
            return writeMethods;
        }}

        public override System.Collections.Hashtable TypedSerializers { get {
            if (typedSerializers == null) {
                System.Collections.Hashtable _tmp = new System.Collections.Hashtable();
                // Unlike the two tables above, which assign by indexer and would silently
                // overwrite a repeated key, Add throws ArgumentException on a duplicate, so a
                // copied line here fails on first access.
                _tmp.Add(@"BriteMex.Data.Audiogram.Aurical_Aud100_8.ToneNoMaskTHRAudiogram::", new ToneNoMaskTHRAudiogramSerializer());
                _tmp.Add(@"BriteMex.Data.Audiogram.Aurical_Aud100_8.TAudioSession_Private::", new TAudioSession_PrivateSerializer());
                _tmp.Add(@"BriteMex.Data.Audiogram.Aurical_Aud100_8.TAudioSession:urn:schemas-jaldera-com:aurical_aud100_8::True:", new TAudioSessionSerializer());
                _tmp.Add(@"BriteMex.Data.Audiogram.Aurical_Aud100_8.PrivateSpeech::", new PrivateSpeechSerializer());
                _tmp.Add(@"BriteMex.Data.Audiogram.Aurical_Aud100_8.Private::", new PrivateSerializer());
                _tmp.Add(@"BriteMex.Data.Audiogram.Aurical_Aud100_8.Size::", new SizeSerializer());
                _tmp.Add(@"BriteMex.Data.Audiogram.Aurical_Aud100_8.TuningForktest::", new TuningForktestSerializer());
                _tmp.Add(@"BriteMex.Data.Audiogram.Aurical_Aud100_8.TToneTHRAudiogram12::", new TToneTHRAudiogram12Serializer());
                _tmp.Add(@"BriteMex.Data.Audiogram.Aurical_Aud100_8.TPrivateSpeech::", new TPrivateSpeechSerializer());
                _tmp.Add(@"BriteMex.Data.Audiogram.Aurical_Aud100_8.Item::", new ItemSerializer());
                if (typedSerializers == null) typedSerializers = _tmp;
            }
            return typedSerializers;
        }}

        /// <summary>
        /// Matches exact types only, so a class derived from one of these returns false.
        /// </summary>
        public override System.Boolean CanSerialize(System.Type type) {
            if (type == typeof(TToneTHRAudiogram12)) return true;
            if (type == typeof(TAudioSession)) return true;
            if (type == typeof(ToneNoMaskTHRAudiogram)) return true;
            if (type == typeof(TAudioSession_Private)) return true;
            if (type == typeof(PrivateSpeech)) return true;
            if (type == typeof(Item)) return true;
            if (type == typeof(Private)) return true;
            if (type == typeof(TuningForktest)) return true;
            if (type == typeof(TPrivateSpeech)) return true;
            if (type == typeof(Size)) return true;
            return false;
        }

        /// <summary>
        /// Returns a new serializer on every call, unlike TypedSerializers, which hands out the
        /// instances cached in its table.
        /// </summary>
        public override System.Xml.Serialization.XmlSerializer GetSerializer(System.Type type) {
            if (type == typeof(TToneTHRAudiogram12)) return new TToneTHRAudiogram12Serializer();
            if (type == typeof(TAudioSession)) return new TAudioSessionSerializer();
            if (type == typeof(ToneNoMaskTHRAudiogram)) return new ToneNoMaskTHRAudiogramSerializer();
            if (type == typeof(TAudioSession_Private)) return new TAudioSession_PrivateSerializer();
            if (type == typeof(PrivateSpeech)) return new PrivateSpeechSerializer();
            if (type == typeof(Item)) return new ItemSerializer();
            if (type == typeof(Private)) return new PrivateSerializer();
            if (type == typeof(TuningForktest)) return new TuningForktestSerializer();
            if (type == typeof(TPrivateSpeech)) return new TPrivateSpeechSerializer();
            if (type == typeof(Size)) return new SizeSerializer();
            // Null for any type outside the list, which is the same set CanSerialize accepts; keep
            // both lists in step when adding a type.
            return null;
        }
    }
}
