/*
 * Turns audiogram session objects into XML by walking each object graph depth-first and emitting
 * elements and attributes through the XmlSerializationWriter base class. Each public method is the
 * entry point for one root type: it starts the document, writes a nil element for a null root,
 * marks the top level and hands the object to a private writer. The private writers check the
 * exact runtime type, open an element, write its attributes, recurse into child objects and
 * collections, then close the element, so that call order must be kept. The same types are written
 * by three parallel helper families, one each for the empty namespace, the aud100 namespace and
 * the aurical_aud100_8 namespace, and each family has its own copies of the enum-to-string
 * switches. Short fields equal to -32767, and enum fields equal to a fixed underlying number, are
 * left out, while undefined enum values throw.
 */
namespace BriteMex.Data.Audiogram.Aurical_Aud100_8 {
    using System.Xml.Serialization;
    using System.Xml;
    using System.Xml.Schema;
    using System;
    
    
    /// <summary>
    /// Declares no fields of its own, so all writer state lives in the XmlSerializationWriter base
    /// class. That includes the output XmlWriter, namespace handling and whatever the base keeps
    /// between WriteStartElement and WriteEndElement. The public methods are the only entry points,
    /// one per root element name. Each private writer produces at most one element or returns one
    /// enum name, and none of them keeps data between calls.
    /// </summary>
    public class XmlSerializationWriter1 : System.Xml.Serialization.XmlSerializationWriter {
        
        /// <summary>
        /// Writes a root ArrayOfTToneTHRAudiogram element in the empty namespace, with one
        /// TToneTHRAudiogram child per list entry in index order. The argument must be a
        /// TToneTHRAudiogram12 or null. Any other type fails the cast with an InvalidCastException
        /// after only the document start has been written. Items go through the empty-namespace
        /// family (Write16, Write11, Write14), not the aud100 or aurical_aud100_8 helpers used
        /// inside a session.
        /// </summary>
        public void Write74_ArrayOfTToneTHRAudiogram(object o) {
            // Opens the document on the base writer before any branch is taken, so both the nil
            // output and the full list are written into a started document.
            WriteStartDocument();
            // A null root still produces output: a single ArrayOfTToneTHRAudiogram element
            // carrying xsi:nil in the empty namespace, rather than an empty document.
            if ((o == null)) {
                WriteNullTagLiteral(@"ArrayOfTToneTHRAudiogram", @"");
                return;
            }
            // Marks the next element as the top-level element for the base writer. It runs only
            // after the null check, so the nil path never calls it.
            TopLevelElement();
            // The cast happens before the second null test. Because o is already known to be
            // non-null here, a wrong type raises InvalidCastException and never reaches the nil
            // branch.
            global::BriteMex.Data.Audiogram.Aurical_Aud100_8.TToneTHRAudiogram12 ia = ((global::BriteMex.Data.Audiogram.Aurical_Aud100_8.TToneTHRAudiogram12)(o));
            if ((((global::BriteMex.Data.Audiogram.Aurical_Aud100_8.TToneTHRAudiogram12)(ia)) == null)) {
                WriteNullTagLiteral(@"ArrayOfTToneTHRAudiogram", @"");
                return;
            }
            // Passing null as the object means the container is not tied to any instance, so it is
            // closed later with the argument-less WriteEndElement rather than WriteEndElement(o).
            WriteStartElement(@"ArrayOfTToneTHRAudiogram", @"", null, false);
            // Loops by index up to Count. An empty list gives an empty ArrayOfTToneTHRAudiogram
            // element with no children. For a list of three entries, ib takes 0, 1 and 2, and
            // three TToneTHRAudiogram children appear in that order.
            for (int ib = 0; (ib < ia.Count); ib = (ib + 1)) {
                // Indexing goes through the ArrayOf<TToneTHRAudiogram> base, so that type's
                // indexer supplies the entries. isNullable true turns a null entry into a nil
                // TToneTHRAudiogram element, which keeps later entries at their positions.
                // needType false makes Write16 throw for a subclass of TToneTHRAudiogram.
                this.Write16_TToneTHRAudiogram(@"TToneTHRAudiogram", @"", ((global::BriteMex.Data.Common.ArrayOf<global::BriteMex.Data.Audiogram.Aud100.TToneTHRAudiogram>)(ia))[ib], true, false);
            }
            WriteEndElement();
        }
        
        /// <summary>
        /// Root writer for a whole session. Unlike the other roots, the TAudioSession element and
        /// its nil form are in the urn:schemas-jaldera-com:aurical_aud100_8 namespace.
        /// </summary>
        public void Write75_TAudioSession(object o) {
            // Starts the document before the null test, so the nil element and the full session
            // both land in an opened document.
            WriteStartDocument();
            // A null session gives a nil TAudioSession element in the same aurical_aud100_8
            // namespace as the non-null element. The root therefore has one qualified name in both
            // cases.
            if ((o == null)) {
                WriteNullTagLiteral(@"TAudioSession", @"urn:schemas-jaldera-com:aurical_aud100_8");
                return;
            }
            // Called only on the non-null path, immediately before Write65 opens the root element
            // it applies to.
            TopLevelElement();
            // The cast throws InvalidCastException if o is not a TAudioSession at all. Rejection
            // of subclasses happens later inside Write65, because needType is false.
            this.Write65_TAudioSession(@"TAudioSession", @"urn:schemas-jaldera-com:aurical_aud100_8", ((global::BriteMex.Data.Audiogram.Aurical_Aud100_8.TAudioSession)(o)), true, false);
        }
        
        /// <summary>
        /// Root writer for a standalone ToneNoMaskTHRAudiogram in the empty namespace. Its nested
        /// audiograms go through the empty-namespace helpers Write66, Write16, Write11 and Write14.
        /// That differs from the ToneNoMaskTHRAudiogram block inside a session, which Write65
        /// writes in the aurical_aud100_8 namespace through Write64.
        /// </summary>
        public void Write76_ToneNoMaskTHRAudiogram(object o) {
            WriteStartDocument();
            if ((o == null)) {
                // Nil element in the empty namespace, matching the name and namespace of the
                // non-null element written below.
                WriteNullTagLiteral(@"ToneNoMaskTHRAudiogram", @"");
                return;
            }
            TopLevelElement();
            // isNullable true has no effect here, because o was already tested for null above.
            // needType false means a subclass of ToneNoMaskTHRAudiogram is rejected with
            // CreateUnknownTypeException instead of being written.
            this.Write66_ToneNoMaskTHRAudiogram(@"ToneNoMaskTHRAudiogram", @"", ((global::BriteMex.Data.Audiogram.Aurical_Aud100_8.ToneNoMaskTHRAudiogram)(o)), true, false);
        }
        
        /// <summary>
        /// Root writer for TAudioSession_Private in the empty namespace. A null argument gives a
        /// nil element; otherwise Write68 writes four base64 blobs around one nested PrivateSpeech
        /// element. An argument of another type fails the cast with InvalidCastException after the
        /// document has been started.
        /// </summary>
        public void Write77_TAudioSession_Private(object o) {
            WriteStartDocument();
            if ((o == null)) {
                WriteNullTagLiteral(@"TAudioSession_Private", @"");
                return;
            }
            TopLevelElement();
            // Write68 takes the object with isNullable true, but only the children it writes with
            // isNullable false can disappear when null.
            this.Write68_TAudioSession_Private(@"TAudioSession_Private", @"", ((global::BriteMex.Data.Audiogram.Aurical_Aud100_8.TAudioSession_Private)(o)), true, false);
        }
        
        /// <summary>
        /// Root writer for PrivateSpeech. It follows the usual sequence of starting the document,
        /// writing a nil element or marking the top level, then delegating to Write67, which writes
        /// short-valued attributes, short lists and base64 arrays.
        /// </summary>
        public void Write78_PrivateSpeech(object o) {
            WriteStartDocument();
            if ((o == null)) {
                WriteNullTagLiteral(@"PrivateSpeech", @"");
                return;
            }
            TopLevelElement();
            this.Write67_PrivateSpeech(@"PrivateSpeech", @"", ((global::BriteMex.Data.Audiogram.Aurical_Aud100_8.PrivateSpeech)(o)), true, false);
        }
        
        /// <summary>
        /// Root writer for a single Item element with its Index and Value attributes. The same
        /// Write69 writes every entry of the four Item arrays inside TPrivateSpeech, so a
        /// standalone Item and an array entry look alike.
        /// </summary>
        public void Write79_Item(object o) {
            WriteStartDocument();
            if ((o == null)) {
                WriteNullTagLiteral(@"Item", @"");
                return;
            }
            TopLevelElement();
            this.Write69_Item(@"Item", @"", ((global::BriteMex.Data.Audiogram.Aurical_Aud100_8.Item)(o)), true, false);
        }
        
        /// <summary>
        /// Root writer for Private. Write72 nests a TPrivateSpeech element and a TuningForkTest
        /// element inside it. Both are written with isNullable false, so a null member is silently
        /// dropped rather than written as nil.
        /// </summary>
        public void Write80_Private(object o) {
            WriteStartDocument();
            if ((o == null)) {
                WriteNullTagLiteral(@"Private", @"");
                return;
            }
            TopLevelElement();
            this.Write72_Private(@"Private", @"", ((global::BriteMex.Data.Audiogram.Aurical_Aud100_8.Private)(o)), true, false);
        }
        
        /// <summary>
        /// Root writer for TuningForktest. Here the element name keeps the type's spelling, whereas
        /// inside Private the same data is written under the name TuningForkTest.
        /// </summary>
        public void Write81_TuningForktest(object o) {
            WriteStartDocument();
            if ((o == null)) {
                WriteNullTagLiteral(@"TuningForktest", @"");
                return;
            }
            TopLevelElement();
            this.Write71_TuningForktest(@"TuningForktest", @"", ((global::BriteMex.Data.Audiogram.Aurical_Aud100_8.TuningForktest)(o)), true, false);
        }
        
        /// <summary>
        /// Root writer for TPrivateSpeech. Write70 writes its five attributes and up to four
        /// Item-array containers.
        /// </summary>
        public void Write82_TPrivateSpeech(object o) {
            WriteStartDocument();
            if ((o == null)) {
                WriteNullTagLiteral(@"TPrivateSpeech", @"");
                return;
            }
            TopLevelElement();
            this.Write70_TPrivateSpeech(@"TPrivateSpeech", @"", ((global::BriteMex.Data.Audiogram.Aurical_Aud100_8.TPrivateSpeech)(o)), true, false);
        }
        
        /// <summary>
        /// Root writer for Size, which behaves differently from the other roots. A null argument
        /// produces a plain empty Size element through WriteEmptyTag, with no xsi:nil.
        /// TopLevelElement is never called. Write73 takes no isNullable flag, because it has no
        /// null branch of its own.
        /// </summary>
        public void Write83_Size(object o) {
            WriteStartDocument();
            if ((o == null)) {
                // WriteEmptyTag writes the element with no attributes, content or xsi:nil. Write73
                // also writes nothing inside Size, so a null Size and a real Size instance both
                // come out as an empty Size element.
                WriteEmptyTag(@"Size", @"");
                return;
            }
            // needType false makes Write73 reject any subclass of Size.
            this.Write73_Size(@"Size", @"", ((global::BriteMex.Data.Audiogram.Aurical_Aud100_8.Size)(o)), false);
        }
        
        /// <summary>
        /// Writes a Size element that never has attributes or children, so only the type check and
        /// the optional xsi:type can affect the output. It calls o.GetType() without a null test,
        /// so it depends on its caller, Write83, having handled null first.
        /// </summary>
        private void Write73_Size(string n, string ns, global::BriteMex.Data.Audiogram.Aurical_Aud100_8.Size o, bool needType) {
            // Requires the exact runtime type when needType is false. A derived class gets
            // CreateUnknownTypeException rather than being written as if it were a plain Size.
            if ((!needType && (o.GetType() != typeof(global::BriteMex.Data.Audiogram.Aurical_Aud100_8.Size)))) {
                throw this.CreateUnknownTypeException(o);
            }
            // The same object goes to WriteStartElement here and to WriteEndElement(o) below, so
            // the two calls stay paired for one instance.
            WriteStartElement(n, ns, o, false, null);
            // Every call shown passes needType false, so this branch does not run on the shown
            // paths. If it did run, it would add xsi:type naming Size in the empty namespace.
            if (needType) WriteXsiType(@"Size", @"");
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Writes one TPrivateSpeech element: five attributes first, then up to four child
        /// containers Key, NoiseArray, AidedArray and KeyEx in that fixed order, each holding Item
        /// elements. The attributes have to come before the first container, because an XmlWriter
        /// cannot add attributes once element content has started. A null array produces no
        /// container at all, while an empty array produces an empty container element.
        /// </summary>
        private void Write70_TPrivateSpeech(string n, string ns, global::BriteMex.Data.Audiogram.Aurical_Aud100_8.TPrivateSpeech o, bool isNullable, bool needType) {
            // Null handling depends on the caller. The root writer passes isNullable true and gets
            // a nil element, while Write72 passes false, so a null TPrivateSpeech simply
            // disappears from its Private parent.
            if ((o == null)) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            // Exact-type check: with needType false, an instance of a class derived from
            // TPrivateSpeech throws instead of being written with only the base members.
            if ((!needType && (o.GetType() != typeof(global::BriteMex.Data.Audiogram.Aurical_Aud100_8.TPrivateSpeech)))) {
                throw this.CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"TPrivateSpeech", @"");
            // Numeric attributes are cast to int and formatted with XmlConvert, which uses
            // invariant formatting with no digit grouping. An ID of 12345 is written as
            // ID="12345", and negative values keep their minus sign. None of these five attributes
            // is skipped for any value.
            WriteAttribute(@"ID", @"", System.Xml.XmlConvert.ToString(((int)(o.ID))));
            WriteAttribute(@"WL1", @"", System.Xml.XmlConvert.ToString(((int)(o.WL1))));
            WriteAttribute(@"WL2", @"", System.Xml.XmlConvert.ToString(((int)(o.WL2))));
            // Out is written as its string value with no conversion. In PrivateSpeech, by
            // contrast, Out is a short formatted through XmlConvert.
            WriteAttribute(@"Out", @"", ((string)(o.Out)));
            WriteAttribute(@"Srt", @"", System.Xml.XmlConvert.ToString(((int)(o.Srt))));
            // The array property is read once into a local, so the null test and the loop below
            // use the same array reference.
            global::BriteMex.Data.Audiogram.Aurical_Aud100_8.Item[] a = ((global::BriteMex.Data.Audiogram.Aurical_Aud100_8.Item[])(o.Key));
            // A null Key skips the whole Key element. An empty array still writes an empty Key
            // element, so the two cases can be told apart in the output.
            if ((((global::BriteMex.Data.Audiogram.Aurical_Aud100_8.Item[])(a)) != null)) {
                WriteStartElement(@"Key", @"", null, false);
                // Each Item is written with isNullable true, so a null slot becomes a nil Item
                // element and later items keep their positions. For an array {A, null, B}, the Key
                // element holds an Item, a nil Item, then another Item.
                for (int ia = 0; (ia < ((global::BriteMex.Data.Audiogram.Aurical_Aud100_8.Item[])(a)).Length); ia = (ia + 1)) {
                    this.Write69_Item(@"Item", @"", ((global::BriteMex.Data.Audiogram.Aurical_Aud100_8.Item)(a[ia])), true, false);
                }
                WriteEndElement();
            }
            // NoiseArray repeats the Key pattern under its own element name. All four containers
            // use Write69 and the child name Item, so only the container name tells the arrays
            // apart in the XML.
            global::BriteMex.Data.Audiogram.Aurical_Aud100_8.Item[] a0 = ((global::BriteMex.Data.Audiogram.Aurical_Aud100_8.Item[])(o.NoiseArray));
            if ((((global::BriteMex.Data.Audiogram.Aurical_Aud100_8.Item[])(a0)) != null)) {
                WriteStartElement(@"NoiseArray", @"", null, false);
                for (int ia0 = 0; (ia0 < ((global::BriteMex.Data.Audiogram.Aurical_Aud100_8.Item[])(a0)).Length); ia0 = (ia0 + 1)) {
                    this.Write69_Item(@"Item", @"", ((global::BriteMex.Data.Audiogram.Aurical_Aud100_8.Item)(a0[ia0])), true, false);
                }
                WriteEndElement();
            }
            // AidedArray comes third. The order of these four blocks is the order of the child
            // elements in the output.
            global::BriteMex.Data.Audiogram.Aurical_Aud100_8.Item[] a1 = ((global::BriteMex.Data.Audiogram.Aurical_Aud100_8.Item[])(o.AidedArray));
            if ((((global::BriteMex.Data.Audiogram.Aurical_Aud100_8.Item[])(a1)) != null)) {
                WriteStartElement(@"AidedArray", @"", null, false);
                for (int ia1 = 0; (ia1 < ((global::BriteMex.Data.Audiogram.Aurical_Aud100_8.Item[])(a1)).Length); ia1 = (ia1 + 1)) {
                    this.Write69_Item(@"Item", @"", ((global::BriteMex.Data.Audiogram.Aurical_Aud100_8.Item)(a1[ia1])), true, false);
                }
                WriteEndElement();
            }
            // KeyEx is the last container. Its loop counter is named i rather than following the
            // ia pattern, which has no effect on the output.
            global::BriteMex.Data.Audiogram.Aurical_Aud100_8.Item[] a2 = ((global::BriteMex.Data.Audiogram.Aurical_Aud100_8.Item[])(o.KeyEx));
            if ((((global::BriteMex.Data.Audiogram.Aurical_Aud100_8.Item[])(a2)) != null)) {
                WriteStartElement(@"KeyEx", @"", null, false);
                for (int i = 0; (i < ((global::BriteMex.Data.Audiogram.Aurical_Aud100_8.Item[])(a2)).Length); i = (i + 1)) {
                    this.Write69_Item(@"Item", @"", ((global::BriteMex.Data.Audiogram.Aurical_Aud100_8.Item)(a2[i])), true, false);
                }
                WriteEndElement();
            }
            // Closes the TPrivateSpeech element opened with the same object. Each container was
            // already closed with the argument-less WriteEndElement inside its own block.
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Writes one Item element with two integer attributes and no content. For example, an Item
        /// with Index 3 and Value -10 becomes an Item element with Index="3" and Value="-10". Both
        /// attributes are always written, because this writer has no -32767 check, unlike the point
        /// writers.
        /// </summary>
        private void Write69_Item(string n, string ns, global::BriteMex.Data.Audiogram.Aurical_Aud100_8.Item o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if ((!needType && (o.GetType() != typeof(global::BriteMex.Data.Audiogram.Aurical_Aud100_8.Item)))) {
                throw this.CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"Item", @"");
            WriteAttribute(@"Index", @"", System.Xml.XmlConvert.ToString(((int)(o.Index))));
            WriteAttribute(@"Value", @"", System.Xml.XmlConvert.ToString(((int)(o.Value))));
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Writes the three char fields Weber, RinneRight and RinneLeft as attributes through the
        /// base class's FromChar. FromChar writes a char as its numeric code, so 'R' appears as
        /// "82" rather than as the letter.
        /// </summary>
        private void Write71_TuningForktest(string n, string ns, global::BriteMex.Data.Audiogram.Aurical_Aud100_8.TuningForktest o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if ((!needType && (o.GetType() != typeof(global::BriteMex.Data.Audiogram.Aurical_Aud100_8.TuningForktest)))) {
                throw this.CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"TuningForktest", @"");
            // There is no default check, so a char of value zero still produces the attribute,
            // with value "0".
            WriteAttribute(@"Weber", @"", FromChar(o.Weber));
            WriteAttribute(@"RinneRight", @"", FromChar(o.RinneRight));
            WriteAttribute(@"RinneLeft", @"", FromChar(o.RinneLeft));
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Writes a Private element containing, in this order, a TPrivateSpeech child and a
        /// TuningForkTest child, and nothing else. Both children are written with isNullable false,
        /// so a null member leaves its element out instead of writing xsi:nil. A Private whose
        /// members are both null produces an empty Private element.
        /// </summary>
        private void Write72_Private(string n, string ns, global::BriteMex.Data.Audiogram.Aurical_Aud100_8.Private o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if ((!needType && (o.GetType() != typeof(global::BriteMex.Data.Audiogram.Aurical_Aud100_8.Private)))) {
                throw this.CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"Private", @"");
            // The child element is named TPrivateSpeech in the empty namespace. Write70 writes its
            // attributes and arrays inside it.
            this.Write70_TPrivateSpeech(@"TPrivateSpeech", @"", o.TPrivateSpeech, false, false);
            // The child element is named TuningForkTest with a capital T in Test, while the type
            // and its root element spell it TuningForktest. A reader has to match this exact
            // element name.
            this.Write71_TuningForktest(@"TuningForkTest", @"", o.TuningForkTest, false, false);
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Writes one PrivateSpeech element: five short attributes, then Key as a list of short
        /// elements, then NoiseArray and AidedArray as base64 text elements, then KeyEx as another
        /// list of short elements. Unlike TPrivateSpeech, whose arrays hold Item objects, this type
        /// stores plain shorts and bytes, so it calls no nested object writers.
        /// </summary>
        private void Write67_PrivateSpeech(string n, string ns, global::BriteMex.Data.Audiogram.Aurical_Aud100_8.PrivateSpeech o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if ((!needType && (o.GetType() != typeof(global::BriteMex.Data.Audiogram.Aurical_Aud100_8.PrivateSpeech)))) {
                throw this.CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"PrivateSpeech", @"");
            // Each value is cast to short before formatting, so the attribute text is the decimal
            // short value; for example, Srt 45 becomes Srt="45". There is no -32767 test here, so
            // all five attributes are always present.
            WriteAttribute(@"Id", @"", System.Xml.XmlConvert.ToString(((short)(o.Id))));
            WriteAttribute(@"WL1", @"", System.Xml.XmlConvert.ToString(((short)(o.WL1))));
            WriteAttribute(@"WL2", @"", System.Xml.XmlConvert.ToString(((short)(o.WL2))));
            WriteAttribute(@"Out", @"", System.Xml.XmlConvert.ToString(((short)(o.Out))));
            WriteAttribute(@"Srt", @"", System.Xml.XmlConvert.ToString(((short)(o.Srt))));
            // Key is an Int16 array. A null array omits the Key element, and an empty array writes
            // an empty Key element.
            global::System.Int16[] a = ((global::System.Int16[])(o.Key));
            if ((((global::System.Int16[])(a)) != null)) {
                WriteStartElement(@"Key", @"", null, false);
                for (int ia = 0; (ia < ((global::System.Int16[])(a)).Length); ia = (ia + 1)) {
                    // Each entry becomes its own short element, written raw because XmlConvert
                    // output for a short contains only digits and a minus sign. The array {10, -3}
                    // gives two short elements with the texts 10 and -3.
                    WriteElementStringRaw(@"short", @"", System.Xml.XmlConvert.ToString(((global::System.Int16)(a[ia]))));
                }
                WriteEndElement();
            }
            // Byte arrays are converted by the base class's FromByteArrayBase64 and written as raw
            // element text; the bytes {1, 2, 3} become the text AQID. No null test guards these
            // two calls, unlike Key and KeyEx, so what a null array produces is decided by the
            // base class methods.
            WriteElementStringRaw(@"NoiseArray", @"", FromByteArrayBase64(((byte[])(o.NoiseArray))));
            WriteElementStringRaw(@"AidedArray", @"", FromByteArrayBase64(((byte[])(o.AidedArray))));
            // KeyEx repeats the Key pattern after the two base64 elements, which fixes the output
            // order as Key, NoiseArray, AidedArray, KeyEx.
            global::System.Int16[] a0 = ((global::System.Int16[])(o.KeyEx));
            if ((((global::System.Int16[])(a0)) != null)) {
                WriteStartElement(@"KeyEx", @"", null, false);
                for (int ia0 = 0; (ia0 < ((global::System.Int16[])(a0)).Length); ia0 = (ia0 + 1)) {
                    WriteElementStringRaw(@"short", @"", System.Xml.XmlConvert.ToString(((global::System.Int16)(a0[ia0]))));
                }
                WriteEndElement();
            }
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Writes a TAudioSession_Private element whose children are, in order, NewComment,
        /// SpeechValues, a nested PrivateSpeech, Bekesyblob and TuningForkTest. Four of the five
        /// children are byte arrays carried as base64 text, so their inner structure does not show
        /// in the XML. Only PrivateSpeech is expanded into attributes and elements.
        /// </summary>
        private void Write68_TAudioSession_Private(string n, string ns, global::BriteMex.Data.Audiogram.Aurical_Aud100_8.TAudioSession_Private o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if ((!needType && (o.GetType() != typeof(global::BriteMex.Data.Audiogram.Aurical_Aud100_8.TAudioSession_Private)))) {
                throw this.CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"TAudioSession_Private", @"");
            // Base64 lets arbitrary bytes, including zero bytes and values that are not valid XML
            // characters, travel as ordinary element text.
            WriteElementStringRaw(@"NewComment", @"", FromByteArrayBase64(((byte[])(o.NewComment))));
            WriteElementStringRaw(@"SpeechValues", @"", FromByteArrayBase64(((byte[])(o.SpeechValues))));
            // isNullable is false, so a null PrivateSpeech is skipped and SpeechValues is followed
            // directly by Bekesyblob.
            this.Write67_PrivateSpeech(@"PrivateSpeech", @"", o.PrivateSpeech, false, false);
            WriteElementStringRaw(@"Bekesyblob", @"", FromByteArrayBase64(((byte[])(o.Bekesyblob))));
            // Here TuningForkTest is a byte array in base64, whereas Private writes a structured
            // TuningForkTest element through Write71. The same element name therefore holds two
            // different content shapes, depending on the parent.
            WriteElementStringRaw(@"TuningForkTest", @"", FromByteArrayBase64(((byte[])(o.TuningForkTest))));
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Writes a ToneNoMaskTHRAudiogram element that wraps its TToneTHRAudiogram12 list in a
        /// ToneTHRAudiograms container, all in the empty namespace. A null list skips the
        /// container, leaving the outer element with no children. An empty list writes an empty
        /// container.
        /// </summary>
        private void Write66_ToneNoMaskTHRAudiogram(string n, string ns, global::BriteMex.Data.Audiogram.Aurical_Aud100_8.ToneNoMaskTHRAudiogram o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if ((!needType && (o.GetType() != typeof(global::BriteMex.Data.Audiogram.Aurical_Aud100_8.ToneNoMaskTHRAudiogram)))) {
                throw this.CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"ToneNoMaskTHRAudiogram", @"");
            // The list is read once into ia, and its Count bounds the loop below.
            global::BriteMex.Data.Audiogram.Aurical_Aud100_8.TToneTHRAudiogram12 ia = ((global::BriteMex.Data.Audiogram.Aurical_Aud100_8.TToneTHRAudiogram12)(o.ToneTHRAudiograms));
            if ((((global::BriteMex.Data.Audiogram.Aurical_Aud100_8.TToneTHRAudiogram12)(ia)) != null)) {
                WriteStartElement(@"ToneTHRAudiograms", @"", null, false);
                for (int ib = 0; (ib < ia.Count); ib = (ib + 1)) {
                    // Uses the same item writer and cast as the root list writer Write74, so a
                    // standalone list and this nested list produce identical TToneTHRAudiogram
                    // elements.
                    this.Write16_TToneTHRAudiogram(@"TToneTHRAudiogram", @"", ((global::BriteMex.Data.Common.ArrayOf<global::BriteMex.Data.Audiogram.Aud100.TToneTHRAudiogram>)(ia))[ib], true, false);
                }
                WriteEndElement();
            }
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Writes one TToneTHRAudiogram in the empty namespace: a MeasCond child first, then a
        /// Curve container of TTonePoint elements. Write74 and Write66 share it. The aud100 and
        /// aurical_aud100_8 versions of the same type are written by Write31 and Write64, which
        /// differ only in the namespace they pass down.
        /// </summary>
        private void Write16_TToneTHRAudiogram(string n, string ns, global::BriteMex.Data.Audiogram.Aud100.TToneTHRAudiogram o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if ((!needType && (o.GetType() != typeof(global::BriteMex.Data.Audiogram.Aud100.TToneTHRAudiogram)))) {
                throw this.CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"TToneTHRAudiogram", @"");
            // MeasCond is written with isNullable false, so a null MeasCond leaves no element and
            // Curve follows directly.
            this.Write11_TMeasCond(@"MeasCond", @"", o.MeasCond, false, false);
            // Curve is a TTonePoint24 collection, read through Count and its indexer. A null curve
            // skips the Curve element.
            global::BriteMex.Data.Audiogram.AudCommon.TTonePoint24 ia = ((global::BriteMex.Data.Audiogram.AudCommon.TTonePoint24)(o.Curve));
            if ((((global::BriteMex.Data.Audiogram.AudCommon.TTonePoint24)(ia)) != null)) {
                WriteStartElement(@"Curve", @"", null, false);
                for (int ib = 0; (ib < ia.Count); ib = (ib + 1)) {
                    // Points go to Write14 with isNullable true, so a null point keeps its slot as
                    // a nil TTonePoint element.
                    this.Write14_TTonePoint(@"TTonePoint", @"", ((global::BriteMex.Data.Audiogram.AudCommon.TTonePoint)(ia[ib])), true, false);
                }
                WriteEndElement();
            }
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Writes a TTonePoint element whose five attributes are each optional. A short field equal
        /// to -32767 gets no attribute, and Status is left out when its underlying value is 0.
        /// Worked case: Freq1 1000, Intensity1 35, both Freq2 and Intensity2 -32767, and a Status
        /// with value 0 give a TTonePoint with only Freq1="1000" and Intensity1="35".
        /// </summary>
        private void Write14_TTonePoint(string n, string ns, global::BriteMex.Data.Audiogram.AudCommon.TTonePoint o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if ((!needType && (o.GetType() != typeof(global::BriteMex.Data.Audiogram.AudCommon.TTonePoint)))) {
                throw this.CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"TTonePoint", @"");
            // The -32767 comparison alone decides whether the attribute appears, so values such as
            // 0 or -32768 are still written. A missing attribute is the only trace of a -32767
            // field in the output.
            if ((o.Freq1 != -32767)) {
                WriteAttribute(@"Freq1", @"", System.Xml.XmlConvert.ToString(((short)(o.Freq1))));
            }
            if ((o.Intensity1 != -32767)) {
                WriteAttribute(@"Intensity1", @"", System.Xml.XmlConvert.ToString(((short)(o.Intensity1))));
            }
            if ((o.Freq2 != -32767)) {
                WriteAttribute(@"Freq2", @"", System.Xml.XmlConvert.ToString(((short)(o.Freq2))));
            }
            if ((o.Intensity2 != -32767)) {
                WriteAttribute(@"Intensity2", @"", System.Xml.XmlConvert.ToString(((short)(o.Intensity2))));
            }
            // Status is tested against 0, not against the 1 used for the MeasCond enums and the
            // TDLIPoint status. Each writer has its own omitted value, and unifying them would
            // change which attributes appear.
            if ((o.Status != ((global::BriteMex.Data.Audiogram.AudCommon.TPointStatus)(0)))) {
                // The Status text comes from Write13, the empty-namespace copy of the TPointStatus
                // switch.
                WriteAttribute(@"Status", @"", this.Write13_TPointStatus(((global::BriteMex.Data.Audiogram.AudCommon.TPointStatus)(o.Status))));
            }
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Maps a TPointStatus to the exact member name used as attribute text; for example,
        /// ps_NoResponse becomes "ps_NoResponse". Because it is an explicit switch, a member added
        /// to the enum cannot be written until a matching case is added here and in the other two
        /// TPointStatus copies, Write28 and Write61.
        /// </summary>
        private string Write13_TPointStatus(global::BriteMex.Data.Audiogram.AudCommon.TPointStatus v) {
            string s = null;
            switch (v) {
                case global::BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_Unknown:
                    s = @"ps_Unknown";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_NoStatus:
                    s = @"ps_NoStatus";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_AlwaysResponse:
                    s = @"ps_AlwaysResponse";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_NoResponse:
                    s = @"ps_NoResponse";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_NotMeasureable:
                    s = @"ps_NotMeasureable";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_DidNotTest:
                    s = @"ps_DidNotTest";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_CouldNotTest:
                    s = @"ps_CouldNotTest";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_User1:
                    s = @"ps_User1";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_User2:
                    s = @"ps_User2";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_User3:
                    s = @"ps_User3";
                    break;
                // Any value outside the ten listed members, such as an arbitrary integer like 42
                // cast to the enum, throws. The exception message carries the number formatted
                // with the invariant culture ("42") and the enum's full type name.
                default:
                    throw this.CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), @"BriteMex.Data.Audiogram.AudCommon.TPointStatus");
            }
            return s;
        }
        
        /// <summary>
        /// Writes a TMeasCond element made only of attributes, in pairs with suffixes 1 and 2.
        /// Short fields are omitted when equal to -32767, and enum fields when their underlying
        /// value is 1. A condition whose fields all hold those values is therefore written as an
        /// empty MeasCond element. Write26 and Write59 repeat the same attribute list for the other
        /// two namespaces.
        /// </summary>
        private void Write11_TMeasCond(string n, string ns, global::BriteMex.Data.Audiogram.Aud100.TMeasCond o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if ((!needType && (o.GetType() != typeof(global::BriteMex.Data.Audiogram.Aud100.TMeasCond)))) {
                throw this.CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"TMeasCond", @"");
            // An enum attribute is left out when the value, cast to its underlying number, equals
            // 1. Any other defined member is written by name through Write3, and an undefined
            // number throws inside Write3.
            if ((o.SignalType1 != ((global::BriteMex.Data.Audiogram.AudCommon.TSignalType)(1)))) {
                WriteAttribute(@"SignalType1", @"", this.Write3_TSignalType(((global::BriteMex.Data.Audiogram.AudCommon.TSignalType)(o.SignalType1))));
            }
            if ((o.SignalType2 != ((global::BriteMex.Data.Audiogram.AudCommon.TSignalType)(1)))) {
                WriteAttribute(@"SignalType2", @"", this.Write3_TSignalType(((global::BriteMex.Data.Audiogram.AudCommon.TSignalType)(o.SignalType2))));
            }
            // Short parameters follow the same -32767 rule as the point writers: a WarbleModFreq1
            // of 4 is written as "4", while -32767 leaves no attribute.
            if ((o.WarbleModFreq1 != -32767)) {
                WriteAttribute(@"WarbleModFreq1", @"", System.Xml.XmlConvert.ToString(((short)(o.WarbleModFreq1))));
            }
            if ((o.WarbleModFreq2 != -32767)) {
                WriteAttribute(@"WarbleModFreq2", @"", System.Xml.XmlConvert.ToString(((short)(o.WarbleModFreq2))));
            }
            if ((o.WarbleModSize1 != -32767)) {
                WriteAttribute(@"WarbleModSize1", @"", System.Xml.XmlConvert.ToString(((short)(o.WarbleModSize1))));
            }
            if ((o.WarbleModSize2 != -32767)) {
                WriteAttribute(@"WarbleModSize2", @"", System.Xml.XmlConvert.ToString(((short)(o.WarbleModSize2))));
            }
            // AUXParm values go through Write4. SignalOutput, PresentType, TransType,
            // TransCalStand, dBWeighting and Condition each have their own switch further down,
            // and all of them share the omit-when-1 rule.
            if ((o.AUXParm1 != ((global::BriteMex.Data.Audiogram.AudCommon.TAUXParm)(1)))) {
                WriteAttribute(@"AUXParm1", @"", this.Write4_TAUXParm(((global::BriteMex.Data.Audiogram.AudCommon.TAUXParm)(o.AUXParm1))));
            }
            if ((o.AUXParm2 != ((global::BriteMex.Data.Audiogram.AudCommon.TAUXParm)(1)))) {
                WriteAttribute(@"AUXParm2", @"", this.Write4_TAUXParm(((global::BriteMex.Data.Audiogram.AudCommon.TAUXParm)(o.AUXParm2))));
            }
            if ((o.SignalOutput1 != ((global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput)(1)))) {
                WriteAttribute(@"SignalOutput1", @"", this.Write5_TSignalOutput(((global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput)(o.SignalOutput1))));
            }
            if ((o.SignalOutput2 != ((global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput)(1)))) {
                WriteAttribute(@"SignalOutput2", @"", this.Write5_TSignalOutput(((global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput)(o.SignalOutput2))));
            }
            if ((o.PresentType1 != ((global::BriteMex.Data.Audiogram.AudCommon.TPresentType)(1)))) {
                WriteAttribute(@"PresentType1", @"", this.Write6_TPresentType(((global::BriteMex.Data.Audiogram.AudCommon.TPresentType)(o.PresentType1))));
            }
            if ((o.PresentType2 != ((global::BriteMex.Data.Audiogram.AudCommon.TPresentType)(1)))) {
                WriteAttribute(@"PresentType2", @"", this.Write6_TPresentType(((global::BriteMex.Data.Audiogram.AudCommon.TPresentType)(o.PresentType2))));
            }
            // The pulse, AM, FM, on/off-time and SiSi values are plain shorts with the -32767
            // rule. Each pair is written 1 then 2, so the attributes alternate between the two
            // sides of the condition.
            if ((o.PulseModFreq1 != -32767)) {
                WriteAttribute(@"PulseModFreq1", @"", System.Xml.XmlConvert.ToString(((short)(o.PulseModFreq1))));
            }
            if ((o.PulseModFreq2 != -32767)) {
                WriteAttribute(@"PulseModFreq2", @"", System.Xml.XmlConvert.ToString(((short)(o.PulseModFreq2))));
            }
            if ((o.PulseDutyCycle1 != -32767)) {
                WriteAttribute(@"PulseDutyCycle1", @"", System.Xml.XmlConvert.ToString(((short)(o.PulseDutyCycle1))));
            }
            if ((o.PulseDutyCycle2 != -32767)) {
                WriteAttribute(@"PulseDutyCycle2", @"", System.Xml.XmlConvert.ToString(((short)(o.PulseDutyCycle2))));
            }
            if ((o.AMModSize1 != -32767)) {
                WriteAttribute(@"AMModSize1", @"", System.Xml.XmlConvert.ToString(((short)(o.AMModSize1))));
            }
            if ((o.AMModSize2 != -32767)) {
                WriteAttribute(@"AMModSize2", @"", System.Xml.XmlConvert.ToString(((short)(o.AMModSize2))));
            }
            if ((o.FMModSize1 != -32767)) {
                WriteAttribute(@"FMModSize1", @"", System.Xml.XmlConvert.ToString(((short)(o.FMModSize1))));
            }
            if ((o.FMModSize2 != -32767)) {
                WriteAttribute(@"FMModSize2", @"", System.Xml.XmlConvert.ToString(((short)(o.FMModSize2))));
            }
            if ((o.OnTime1 != -32767)) {
                WriteAttribute(@"OnTime1", @"", System.Xml.XmlConvert.ToString(((short)(o.OnTime1))));
            }
            if ((o.OnTime2 != -32767)) {
                WriteAttribute(@"OnTime2", @"", System.Xml.XmlConvert.ToString(((short)(o.OnTime2))));
            }
            if ((o.OffTime1 != -32767)) {
                WriteAttribute(@"OffTime1", @"", System.Xml.XmlConvert.ToString(((short)(o.OffTime1))));
            }
            if ((o.OffTime2 != -32767)) {
                WriteAttribute(@"OffTime2", @"", System.Xml.XmlConvert.ToString(((short)(o.OffTime2))));
            }
            if ((o.SiSiParm1 != -32767)) {
                WriteAttribute(@"SiSiParm1", @"", System.Xml.XmlConvert.ToString(((short)(o.SiSiParm1))));
            }
            if ((o.SiSiParm2 != -32767)) {
                WriteAttribute(@"SiSiParm2", @"", System.Xml.XmlConvert.ToString(((short)(o.SiSiParm2))));
            }
            // TransType, TransCalStand, dBWeighting and Condition complete the enum-valued pairs.
            // An undefined number in any of them throws in its switch after the earlier attributes
            // have already been written.
            if ((o.TransType1 != ((global::BriteMex.Data.Audiogram.AudCommon.TTransType)(1)))) {
                WriteAttribute(@"TransType1", @"", this.Write7_TTransType(((global::BriteMex.Data.Audiogram.AudCommon.TTransType)(o.TransType1))));
            }
            if ((o.TransType2 != ((global::BriteMex.Data.Audiogram.AudCommon.TTransType)(1)))) {
                WriteAttribute(@"TransType2", @"", this.Write7_TTransType(((global::BriteMex.Data.Audiogram.AudCommon.TTransType)(o.TransType2))));
            }
            if ((o.TransCalStand1 != ((global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand)(1)))) {
                WriteAttribute(@"TransCalStand1", @"", this.Write8_TTransCalStand(((global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand)(o.TransCalStand1))));
            }
            if ((o.TransCalStand2 != ((global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand)(1)))) {
                WriteAttribute(@"TransCalStand2", @"", this.Write8_TTransCalStand(((global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand)(o.TransCalStand2))));
            }
            if ((o.dBWeighting1 != ((global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting)(1)))) {
                WriteAttribute(@"dBWeighting1", @"", this.Write9_TdBWeighting(((global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting)(o.dBWeighting1))));
            }
            if ((o.dBWeighting2 != ((global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting)(1)))) {
                WriteAttribute(@"dBWeighting2", @"", this.Write9_TdBWeighting(((global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting)(o.dBWeighting2))));
            }
            // The Condition pair is the last block. TMeasCond writes no child elements, so this
            // writer never nests further.
            if ((o.Condition1 != ((global::BriteMex.Data.Audiogram.AudCommon.THICondition)(1)))) {
                WriteAttribute(@"Condition1", @"", this.Write10_THICondition(((global::BriteMex.Data.Audiogram.AudCommon.THICondition)(o.Condition1))));
            }
            if ((o.Condition2 != ((global::BriteMex.Data.Audiogram.AudCommon.THICondition)(1)))) {
                WriteAttribute(@"Condition2", @"", this.Write10_THICondition(((global::BriteMex.Data.Audiogram.AudCommon.THICondition)(o.Condition2))));
            }
            // Closes MeasCond. Because it holds only attributes, an all-default condition still
            // shows up as an empty MeasCond element rather than being omitted.
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Converts a THICondition to its member name for the Condition1 and Condition2 attributes
        /// of the empty-namespace MeasCond. Eight members are accepted. Their strings equal the C#
        /// member names, and any member added to the enum makes its values throw until a case is
        /// added here and in Write25 and Write58.
        /// </summary>
        private string Write10_THICondition(global::BriteMex.Data.Audiogram.AudCommon.THICondition v) {
            string s = null;
            switch (v) {
                case global::BriteMex.Data.Audiogram.AudCommon.THICondition.hc_Unknown:
                    s = @"hc_Unknown";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.THICondition.hc_NoCondition:
                    s = @"hc_NoCondition";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.THICondition.hc_UnAided:
                    s = @"hc_UnAided";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.THICondition.hc_Aided1:
                    s = @"hc_Aided1";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.THICondition.hc_Aided2:
                    s = @"hc_Aided2";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.THICondition.hc_User1:
                    s = @"hc_User1";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.THICondition.hc_User2:
                    s = @"hc_User2";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.THICondition.hc_User3:
                    s = @"hc_User3";
                    break;
                // An undefined THICondition number is rejected with that number and the type name
                // rather than being written as a number.
                default:
                    throw this.CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), @"BriteMex.Data.Audiogram.AudCommon.THICondition");
            }
            return s;
        }
        
        /// <summary>
        /// Maps TdBWeighting members such as dw_SPL to identical text for the dBWeighting
        /// attributes of Write11. The default branch throws for any number that is not one of the
        /// nine listed members.
        /// </summary>
        private string Write9_TdBWeighting(global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting v) {
            string s = null;
            switch (v) {
                case global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_Unknown:
                    s = @"dw_Unknown";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_NodBWeighting:
                    s = @"dw_NodBWeighting";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_HTL:
                    s = @"dw_HTL";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_SPL:
                    s = @"dw_SPL";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_ABS:
                    s = @"dw_ABS";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_CSL:
                    s = @"dw_CSL";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_User1:
                    s = @"dw_User1";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_User2:
                    s = @"dw_User2";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_User3:
                    s = @"dw_User3";
                    break;
                default:
                    throw this.CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), @"BriteMex.Data.Audiogram.AudCommon.TdBWeighting");
            }
            return s;
        }
        
        /// <summary>
        /// Maps TTransCalStand to its member name for the TransCalStand attributes of Write11.
        /// Fifteen members are recognised. The _FFEQ members are separate cases, so tc_ISO389 and
        /// tc_ISO389_FFEQ produce different text.
        /// </summary>
        private string Write8_TTransCalStand(global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand v) {
            string s = null;
            switch (v) {
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_Unknown:
                    s = @"tc_Unknown";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_NoTransCalStand:
                    s = @"tc_NoTransCalStand";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO389:
                    s = @"tc_ISO389";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO389_FFEQ:
                    s = @"tc_ISO389_FFEQ";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO7566:
                    s = @"tc_ISO7566";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO7566_FFEQ:
                    s = @"tc_ISO7566_FFEQ";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO8798:
                    s = @"tc_ISO8798";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO8798_FFEQ:
                    s = @"tc_ISO8798_FFEQ";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO226:
                    s = @"tc_ISO226";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO226_FFEQ:
                    s = @"tc_ISO226_FFEQ";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ANSIS36:
                    s = @"tc_ANSIS36";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ANSIS36_FFEQ:
                    s = @"tc_ANSIS36_FFEQ";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_User1:
                    s = @"tc_User1";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_User2:
                    s = @"tc_User2";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_User3:
                    s = @"tc_User3";
                    break;
                default:
                    throw this.CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), @"BriteMex.Data.Audiogram.AudCommon.TTransCalStand");
            }
            return s;
        }
        
        /// <summary>
        /// Maps TTransType to its member name for the TransType attributes of Write11. Fourteen
        /// members are recognised, and each is written verbatim, including mixed-case names such as
        /// tt_Beoton.
        /// </summary>
        private string Write7_TTransType(global::BriteMex.Data.Audiogram.AudCommon.TTransType v) {
            string s = null;
            switch (v) {
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_Unknown:
                    s = @"tt_Unknown";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_NoTransType:
                    s = @"tt_NoTransType";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_TDH39:
                    s = @"tt_TDH39";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_HDA200:
                    s = @"tt_HDA200";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_EARTONE3A:
                    s = @"tt_EARTONE3A";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_DT48:
                    s = @"tt_DT48";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_TDH49:
                    s = @"tt_TDH49";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_B71:
                    s = @"tt_B71";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_B72:
                    s = @"tt_B72";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_Beoton:
                    s = @"tt_Beoton";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_Holmberg:
                    s = @"tt_Holmberg";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_User1:
                    s = @"tt_User1";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_User2:
                    s = @"tt_User2";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_User3:
                    s = @"tt_User3";
                    break;
                default:
                    throw this.CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), @"BriteMex.Data.Audiogram.AudCommon.TTransType");
            }
            return s;
        }
        
        /// <summary>
        /// Maps TPresentType to its member name for the PresentType attributes of Write11. Twelve
        /// members are recognised. pt_Continuos is written with exactly that spelling, so a reader
        /// has to match it character for character.
        /// </summary>
        private string Write6_TPresentType(global::BriteMex.Data.Audiogram.AudCommon.TPresentType v) {
            string s = null;
            switch (v) {
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_Unknown:
                    s = @"pt_Unknown";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_NoPresentType:
                    s = @"pt_NoPresentType";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_Continuos:
                    s = @"pt_Continuos";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_Pulse:
                    s = @"pt_Pulse";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_ABLB:
                    s = @"pt_ABLB";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_AM:
                    s = @"pt_AM";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_FM:
                    s = @"pt_FM";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_Impulse:
                    s = @"pt_Impulse";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_SiSi:
                    s = @"pt_SiSi";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_User1:
                    s = @"pt_User1";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_User2:
                    s = @"pt_User2";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_User3:
                    s = @"pt_User3";
                    break;
                default:
                    throw this.CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), @"BriteMex.Data.Audiogram.AudCommon.TPresentType");
            }
            return s;
        }
        
        /// <summary>
        /// Maps TSignalOutput to its member name for the SignalOutput attributes of Write11.
        /// Seventeen members are recognised. The L, R and Bin suffixes are separate members with
        /// separate text.
        /// </summary>
        private string Write5_TSignalOutput(global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput v) {
            string s = null;
            switch (v) {
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_Unknown:
                    s = @"so_Unknown";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_NoSignalOutput:
                    s = @"so_NoSignalOutput";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_ACL:
                    s = @"so_ACL";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_ACR:
                    s = @"so_ACR";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_ACBin:
                    s = @"so_ACBin";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_BCL:
                    s = @"so_BCL";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_BCR:
                    s = @"so_BCR";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_BCBin:
                    s = @"so_BCBin";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_FFL:
                    s = @"so_FFL";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_FFR:
                    s = @"so_FFR";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_FFBin:
                    s = @"so_FFBin";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_IPL:
                    s = @"so_IPL";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_IPR:
                    s = @"so_IPR";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_IPBin:
                    s = @"so_IPBin";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_User1:
                    s = @"so_User1";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_User2:
                    s = @"so_User2";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_User3:
                    s = @"so_User3";
                    break;
                default:
                    throw this.CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), @"BriteMex.Data.Audiogram.AudCommon.TSignalOutput");
            }
            return s;
        }
        
        /// <summary>
        /// Maps TAUXParm to its member name for the AUXParm attributes of Write11. Sixteen members
        /// are recognised, and each is written as its exact C# name, for example ta_SpondaicWords.
        /// </summary>
        private string Write4_TAUXParm(global::BriteMex.Data.Audiogram.AudCommon.TAUXParm v) {
            string s = null;
            switch (v) {
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_Unknown:
                    s = @"ta_Unknown";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_NoAUXParm:
                    s = @"ta_NoAUXParm";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_MonoSyllabicWords:
                    s = @"ta_MonoSyllabicWords";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_MultiSyllabicWords:
                    s = @"ta_MultiSyllabicWords";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_DichoticWords:
                    s = @"ta_DichoticWords";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_Freiburger:
                    s = @"ta_Freiburger";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_Reim:
                    s = @"ta_Reim";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_Numerals:
                    s = @"ta_Numerals";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_SpondaicWords:
                    s = @"ta_SpondaicWords";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_ConversationalSpeech:
                    s = @"ta_ConversationalSpeech";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_PhoneticallyBalanced:
                    s = @"ta_PhoneticallyBalanced";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_SentenceMaterial:
                    s = @"ta_SentenceMaterial";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_BodyParts:
                    s = @"ta_BodyParts";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_User1:
                    s = @"ta_User1";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_User2:
                    s = @"ta_User2";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_User3:
                    s = @"ta_User3";
                    break;
                default:
                    throw this.CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), @"BriteMex.Data.Audiogram.AudCommon.TAUXParm");
            }
            return s;
        }
        
        /// <summary>
        /// Maps TSignalType to its member name for the SignalType attributes of Write11. Sixteen
        /// members are recognised. st_NBN and st_NBN_Stimulus are distinct cases with different
        /// text.
        /// </summary>
        private string Write3_TSignalType(global::BriteMex.Data.Audiogram.AudCommon.TSignalType v) {
            string s = null;
            switch (v) {
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_Unknown:
                    s = @"st_Unknown";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_NoSignal:
                    s = @"st_NoSignal";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_Tone:
                    s = @"st_Tone";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_Warble:
                    s = @"st_Warble";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_NBN:
                    s = @"st_NBN";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_SN:
                    s = @"st_SN";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_WN:
                    s = @"st_WN";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_PN:
                    s = @"st_PN";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_AUX:
                    s = @"st_AUX";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_MIC:
                    s = @"st_MIC";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_NBN_Stimulus:
                    s = @"st_NBN_Stimulus";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_FileStream_Stimulus:
                    s = @"st_FileStream_Stimulus";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_CdStream_Stimulus:
                    s = @"st_CdStream_Stimulus";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_User1:
                    s = @"st_User1";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_User2:
                    s = @"st_User2";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_User3:
                    s = @"st_User3";
                    break;
                default:
                    throw this.CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), @"BriteMex.Data.Audiogram.AudCommon.TSignalType");
            }
            return s;
        }
        
        /// <summary>
        /// Writes a whole session as a series of optional container elements in a fixed order. The
        /// ToneTHR, ToneMCL, ToneUCL, ABLB, Stenger, DLI, DLF, SiSi, Decay, SpeechDL, SpeechSRT,
        /// SpeechMCL and SpeechUCL containers come first, in the aud100 namespace.
        /// ToneNoMaskTHRAudiogram comes last, in the aurical_aud100_8 namespace. Each container
        /// appears only when the session's matching ShouldSerialize method returns true and the
        /// collection is non-null. The session element has no attributes, so a session that fails
        /// every condition is written as an empty TAudioSession element.
        /// </summary>
        private void Write65_TAudioSession(string n, string ns, global::BriteMex.Data.Audiogram.Aurical_Aud100_8.TAudioSession o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if ((!needType && (o.GetType() != typeof(global::BriteMex.Data.Audiogram.Aurical_Aud100_8.TAudioSession)))) {
                throw this.CreateUnknownTypeException(o);
            }
            // The session element takes its name and namespace from the caller, which for the root
            // is TAudioSession in aurical_aud100_8. Most of the children below switch to the
            // aud100 namespace.
            WriteStartElement(n, ns, o, false, null);
            // If xsi:type were requested, it would name TAudioSession in aurical_aud100_8. Write75
            // passes needType false, so it is not written.
            if (needType) WriteXsiType(@"TAudioSession", @"urn:schemas-jaldera-com:aurical_aud100_8");
            // ShouldSerializeToneTHRAudiogram is checked first, so when it returns false the
            // ToneTHRAudiogram property is never read. In that case even a non-empty collection is
            // left out.
            if (o.ShouldSerializeToneTHRAudiogram()) {
                global::BriteMex.Data.Audiogram.Aud100.TToneTHRAudiogram6 ia6 = ((global::BriteMex.Data.Audiogram.Aud100.TToneTHRAudiogram6)(o.ToneTHRAudiogram));
                // The property is read once into ia6 and then tested. A null collection gives no
                // container even when ShouldSerialize returned true.
                if ((((global::BriteMex.Data.Audiogram.Aud100.TToneTHRAudiogram6)(ia6)) != null)) {
                    // The container is in aud100 while its parent is in aurical_aud100_8, so the
                    // output mixes two namespaces from this point on.
                    WriteStartElement(@"ToneTHRAudiogram", @"urn:schemas-jaldera-com:aud100", null, false);
                    for (int ib6 = 0; (ib6 < ia6.Count); ib6 = (ib6 + 1)) {
                        // Items use Write31, the aud100 family, so their MeasCond and Curve
                        // children and every point are also written in aud100. A null item becomes
                        // a nil TToneTHRAudiogram element.
                        this.Write31_TToneTHRAudiogram(@"TToneTHRAudiogram", @"urn:schemas-jaldera-com:aud100", ((global::BriteMex.Data.Audiogram.Aud100.TToneTHRAudiogram)(ia6[ib6])), true, false);
                    }
                    WriteEndElement();
                }
            }
            // ToneMCLAudiogram follows the same two-step gate, then writes its items through
            // Write32 under a ToneMCLAudiogram container in aud100.
            if (o.ShouldSerializeToneMCLAudiogram()) {
                global::BriteMex.Data.Audiogram.Aud100.TToneMCLAudiogram6 ia7 = ((global::BriteMex.Data.Audiogram.Aud100.TToneMCLAudiogram6)(o.ToneMCLAudiogram));
                if ((((global::BriteMex.Data.Audiogram.Aud100.TToneMCLAudiogram6)(ia7)) != null)) {
                    WriteStartElement(@"ToneMCLAudiogram", @"urn:schemas-jaldera-com:aud100", null, false);
                    for (int ib7 = 0; (ib7 < ia7.Count); ib7 = (ib7 + 1)) {
                        this.Write32_TToneMCLAudiogram(@"TToneMCLAudiogram", @"urn:schemas-jaldera-com:aud100", ((global::BriteMex.Data.Audiogram.Aud100.TToneMCLAudiogram)(ia7[ib7])), true, false);
                    }
                    WriteEndElement();
                }
            }
            // ToneUCLAudiogram repeats the pattern with Write33. Its output position is fixed by
            // where this block sits in the method.
            if (o.ShouldSerializeToneUCLAudiogram()) {
                global::BriteMex.Data.Audiogram.Aud100.TToneUCLAudiogram6 ia8 = ((global::BriteMex.Data.Audiogram.Aud100.TToneUCLAudiogram6)(o.ToneUCLAudiogram));
                if ((((global::BriteMex.Data.Audiogram.Aud100.TToneUCLAudiogram6)(ia8)) != null)) {
                    WriteStartElement(@"ToneUCLAudiogram", @"urn:schemas-jaldera-com:aud100", null, false);
                    for (int ib8 = 0; (ib8 < ia8.Count); ib8 = (ib8 + 1)) {
                        this.Write33_TToneUCLAudiogram(@"TToneUCLAudiogram", @"urn:schemas-jaldera-com:aud100", ((global::BriteMex.Data.Audiogram.Aud100.TToneUCLAudiogram)(ia8[ib8])), true, false);
                    }
                    WriteEndElement();
                }
            }
            // ABLBAudiogram entries go to Write34. Its curve type is TTonePoint192 rather than the
            // TTonePoint24 of the other tone audiograms, but its points go through the same
            // Write29.
            if (o.ShouldSerializeABLBAudiogram()) {
                global::BriteMex.Data.Audiogram.Aud100.TABLBAudiogram1 ia9 = ((global::BriteMex.Data.Audiogram.Aud100.TABLBAudiogram1)(o.ABLBAudiogram));
                if ((((global::BriteMex.Data.Audiogram.Aud100.TABLBAudiogram1)(ia9)) != null)) {
                    WriteStartElement(@"ABLBAudiogram", @"urn:schemas-jaldera-com:aud100", null, false);
                    for (int ib9 = 0; (ib9 < ia9.Count); ib9 = (ib9 + 1)) {
                        this.Write34_TABLBAudiogram(@"TABLBAudiogram", @"urn:schemas-jaldera-com:aud100", ((global::BriteMex.Data.Audiogram.Aud100.TABLBAudiogram)(ia9[ib9])), true, false);
                    }
                    WriteEndElement();
                }
            }
            // StengerAudiogram entries go to Write35, which also writes tone points, so the
            // Stenger curves look like the tone threshold curves apart from the element names.
            if (o.ShouldSerializeStengerAudiogram()) {
                global::BriteMex.Data.Audiogram.Aud100.TStengerAudiogram1 ia10 = ((global::BriteMex.Data.Audiogram.Aud100.TStengerAudiogram1)(o.StengerAudiogram));
                if ((((global::BriteMex.Data.Audiogram.Aud100.TStengerAudiogram1)(ia10)) != null)) {
                    WriteStartElement(@"StengerAudiogram", @"urn:schemas-jaldera-com:aud100", null, false);
                    for (int ib10 = 0; (ib10 < ia10.Count); ib10 = (ib10 + 1)) {
                        this.Write35_TStengerAudiogram(@"TStengerAudiogram", @"urn:schemas-jaldera-com:aud100", ((global::BriteMex.Data.Audiogram.Aud100.TStengerAudiogram)(ia10[ib10])), true, false);
                    }
                    WriteEndElement();
                }
            }
            // DLIAudiogram entries go to Write37, whose points can carry ModSize and Status as
            // child elements rather than attributes.
            if (o.ShouldSerializeDLIAudiogram()) {
                global::BriteMex.Data.Audiogram.Aud100.TDLIAudiogram2 ia11 = ((global::BriteMex.Data.Audiogram.Aud100.TDLIAudiogram2)(o.DLIAudiogram));
                if ((((global::BriteMex.Data.Audiogram.Aud100.TDLIAudiogram2)(ia11)) != null)) {
                    WriteStartElement(@"DLIAudiogram", @"urn:schemas-jaldera-com:aud100", null, false);
                    for (int ib11 = 0; (ib11 < ia11.Count); ib11 = (ib11 + 1)) {
                        this.Write37_TDLIAudiogram(@"TDLIAudiogram", @"urn:schemas-jaldera-com:aud100", ((global::BriteMex.Data.Audiogram.Aud100.TDLIAudiogram)(ia11[ib11])), true, false);
                    }
                    WriteEndElement();
                }
            }
            // DLFAudiogram entries go to Write39. Its points always write ModSize and Status
            // children, unlike DLI points.
            if (o.ShouldSerializeDLFAudiogram()) {
                global::BriteMex.Data.Audiogram.Aud100.TDLFAudiogram2 ia12 = ((global::BriteMex.Data.Audiogram.Aud100.TDLFAudiogram2)(o.DLFAudiogram));
                if ((((global::BriteMex.Data.Audiogram.Aud100.TDLFAudiogram2)(ia12)) != null)) {
                    WriteStartElement(@"DLFAudiogram", @"urn:schemas-jaldera-com:aud100", null, false);
                    for (int ib12 = 0; (ib12 < ia12.Count); ib12 = (ib12 + 1)) {
                        this.Write39_TDLFAudiogram(@"TDLFAudiogram", @"urn:schemas-jaldera-com:aud100", ((global::BriteMex.Data.Audiogram.Aud100.TDLFAudiogram)(ia12[ib12])), true, false);
                    }
                    WriteEndElement();
                }
            }
            // SiSiAudiogram entries go to Write41, whose points carry up to seven short
            // attributes.
            if (o.ShouldSerializeSiSiAudiogram()) {
                global::BriteMex.Data.Audiogram.Aud100.TSiSiAudiogram2 ia13 = ((global::BriteMex.Data.Audiogram.Aud100.TSiSiAudiogram2)(o.SiSiAudiogram));
                if ((((global::BriteMex.Data.Audiogram.Aud100.TSiSiAudiogram2)(ia13)) != null)) {
                    WriteStartElement(@"SiSiAudiogram", @"urn:schemas-jaldera-com:aud100", null, false);
                    for (int ib13 = 0; (ib13 < ia13.Count); ib13 = (ib13 + 1)) {
                        this.Write41_TSiSiAudiogram(@"TSiSiAudiogram", @"urn:schemas-jaldera-com:aud100", ((global::BriteMex.Data.Audiogram.Aud100.TSiSiAudiogram)(ia13[ib13])), true, false);
                    }
                    WriteEndElement();
                }
            }
            // DecayAudiogram entries go to Write43, whose points end with optional StartTimeSec
            // and EndTimeSec child elements.
            if (o.ShouldSerializeDecayAudiogram()) {
                global::BriteMex.Data.Audiogram.Aud100.TDecayAudiogram2 ia14 = ((global::BriteMex.Data.Audiogram.Aud100.TDecayAudiogram2)(o.DecayAudiogram));
                if ((((global::BriteMex.Data.Audiogram.Aud100.TDecayAudiogram2)(ia14)) != null)) {
                    WriteStartElement(@"DecayAudiogram", @"urn:schemas-jaldera-com:aud100", null, false);
                    for (int ib14 = 0; (ib14 < ia14.Count); ib14 = (ib14 + 1)) {
                        this.Write43_TDecayAudiogram(@"TDecayAudiogram", @"urn:schemas-jaldera-com:aud100", ((global::BriteMex.Data.Audiogram.Aud100.TDecayAudiogram)(ia14[ib14])), true, false);
                    }
                    WriteEndElement();
                }
            }
            // This and the next three containers hold speech audiograms. Their items all use
            // TSpeechPoint curves, written by Write44 after a shared Write26 MeasCond.
            if (o.ShouldSerializeSpeechDLAudiogram()) {
                global::BriteMex.Data.Audiogram.Aud100.TSpeechDLAudiogram12 ia15 = ((global::BriteMex.Data.Audiogram.Aud100.TSpeechDLAudiogram12)(o.SpeechDLAudiogram));
                if ((((global::BriteMex.Data.Audiogram.Aud100.TSpeechDLAudiogram12)(ia15)) != null)) {
                    WriteStartElement(@"SpeechDLAudiogram", @"urn:schemas-jaldera-com:aud100", null, false);
                    for (int ib15 = 0; (ib15 < ia15.Count); ib15 = (ib15 + 1)) {
                        this.Write45_TSpeechDLAudiogram(@"TSpeechDLAudiogram", @"urn:schemas-jaldera-com:aud100", ((global::BriteMex.Data.Audiogram.Aud100.TSpeechDLAudiogram)(ia15[ib15])), true, false);
                    }
                    WriteEndElement();
                }
            }
            // SpeechSRTAudiogram entries go to Write46. Their Curve is a TSpeechPoint24, yet each
            // point is written by the same Write44.
            if (o.ShouldSerializeSpeechSRTAudiogram()) {
                global::BriteMex.Data.Audiogram.Aud100.TSpeechSRTAudiogram12 ia16 = ((global::BriteMex.Data.Audiogram.Aud100.TSpeechSRTAudiogram12)(o.SpeechSRTAudiogram));
                if ((((global::BriteMex.Data.Audiogram.Aud100.TSpeechSRTAudiogram12)(ia16)) != null)) {
                    WriteStartElement(@"SpeechSRTAudiogram", @"urn:schemas-jaldera-com:aud100", null, false);
                    for (int ib16 = 0; (ib16 < ia16.Count); ib16 = (ib16 + 1)) {
                        this.Write46_TSpeechSRTAudiogram(@"TSpeechSRTAudiogram", @"urn:schemas-jaldera-com:aud100", ((global::BriteMex.Data.Audiogram.Aud100.TSpeechSRTAudiogram)(ia16[ib16])), true, false);
                    }
                    WriteEndElement();
                }
            }
            // SpeechMCLAudiogram entries go to Write47, which uses a TSpeechPoint1 curve.
            if (o.ShouldSerializeSpeechMCLAudiogram()) {
                global::BriteMex.Data.Audiogram.Aud100.TSpeechMCLAudiogram12 ia17 = ((global::BriteMex.Data.Audiogram.Aud100.TSpeechMCLAudiogram12)(o.SpeechMCLAudiogram));
                if ((((global::BriteMex.Data.Audiogram.Aud100.TSpeechMCLAudiogram12)(ia17)) != null)) {
                    WriteStartElement(@"SpeechMCLAudiogram", @"urn:schemas-jaldera-com:aud100", null, false);
                    for (int ib17 = 0; (ib17 < ia17.Count); ib17 = (ib17 + 1)) {
                        this.Write47_TSpeechMCLAudiogram(@"TSpeechMCLAudiogram", @"urn:schemas-jaldera-com:aud100", ((global::BriteMex.Data.Audiogram.Aud100.TSpeechMCLAudiogram)(ia17[ib17])), true, false);
                    }
                    WriteEndElement();
                }
            }
            // SpeechUCLAudiogram entries go to Write48, the last aud100 container before the
            // aurical_aud100_8 block.
            if (o.ShouldSerializeSpeechUCLAudiogram()) {
                global::BriteMex.Data.Audiogram.Aud100.TSpeechUCLAudiogram12 ia18 = ((global::BriteMex.Data.Audiogram.Aud100.TSpeechUCLAudiogram12)(o.SpeechUCLAudiogram));
                if ((((global::BriteMex.Data.Audiogram.Aud100.TSpeechUCLAudiogram12)(ia18)) != null)) {
                    WriteStartElement(@"SpeechUCLAudiogram", @"urn:schemas-jaldera-com:aud100", null, false);
                    for (int ib18 = 0; (ib18 < ia18.Count); ib18 = (ib18 + 1)) {
                        this.Write48_TSpeechUCLAudiogram(@"TSpeechUCLAudiogram", @"urn:schemas-jaldera-com:aud100", ((global::BriteMex.Data.Audiogram.Aud100.TSpeechUCLAudiogram)(ia18[ib18])), true, false);
                    }
                    WriteEndElement();
                }
            }
            // The last container is different. It is named ToneNoMaskTHRAudiogram, lives in
            // aurical_aud100_8, and holds a TToneTHRAudiogram12 rather than an aud100 collection
            // type.
            if (o.ShouldSerializeToneNoMaskTHRAudiogram()) {
                global::BriteMex.Data.Audiogram.Aurical_Aud100_8.TToneTHRAudiogram12 ia19 = ((global::BriteMex.Data.Audiogram.Aurical_Aud100_8.TToneTHRAudiogram12)(o.ToneNoMaskTHRAudiogram));
                if ((((global::BriteMex.Data.Audiogram.Aurical_Aud100_8.TToneTHRAudiogram12)(ia19)) != null)) {
                    // The container's namespace matches its parent session, unlike the thirteen
                    // aud100 containers above it.
                    WriteStartElement(@"ToneNoMaskTHRAudiogram", @"urn:schemas-jaldera-com:aurical_aud100_8", null, false);
                    for (int ib19 = 0; (ib19 < ia19.Count); ib19 = (ib19 + 1)) {
                        // Indexing goes through ArrayOf<TToneTHRAudiogram> as in Write74, but
                        // items go to Write64, so MeasCond, Curve and every point stay in
                        // aurical_aud100_8. The same list written through Write76 would use the
                        // empty namespace instead.
                        this.Write64_TToneTHRAudiogram(@"TToneTHRAudiogram", @"urn:schemas-jaldera-com:aurical_aud100_8", ((global::BriteMex.Data.Common.ArrayOf<global::BriteMex.Data.Audiogram.Aud100.TToneTHRAudiogram>)(ia19))[ib19], true, false);
                    }
                    WriteEndElement();
                }
            }
            // Closes the session element. Every container opened above was already closed by its
            // own argument-less WriteEndElement.
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Aurical_aud100_8 copy of the TToneTHRAudiogram writer: MeasCond through Write59 and
        /// Curve points through Write62, with every element in that namespace. Its only caller is
        /// the ToneNoMaskTHRAudiogram block of Write65.
        /// </summary>
        private void Write64_TToneTHRAudiogram(string n, string ns, global::BriteMex.Data.Audiogram.Aud100.TToneTHRAudiogram o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if ((!needType && (o.GetType() != typeof(global::BriteMex.Data.Audiogram.Aud100.TToneTHRAudiogram)))) {
                throw this.CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"TToneTHRAudiogram", @"urn:schemas-jaldera-com:aurical_aud100_8");
            // A null MeasCond is left out, because isNullable is false.
            this.Write59_TMeasCond(@"MeasCond", @"urn:schemas-jaldera-com:aurical_aud100_8", o.MeasCond, false, false);
            global::BriteMex.Data.Audiogram.AudCommon.TTonePoint24 ia = ((global::BriteMex.Data.Audiogram.AudCommon.TTonePoint24)(o.Curve));
            if ((((global::BriteMex.Data.Audiogram.AudCommon.TTonePoint24)(ia)) != null)) {
                // Curve is skipped if null and written empty if the collection has no points. A
                // null point inside it becomes a nil TTonePoint element.
                WriteStartElement(@"Curve", @"urn:schemas-jaldera-com:aurical_aud100_8", null, false);
                for (int ib = 0; (ib < ia.Count); ib = (ib + 1)) {
                    this.Write62_TTonePoint(@"TTonePoint", @"urn:schemas-jaldera-com:aurical_aud100_8", ((global::BriteMex.Data.Audiogram.AudCommon.TTonePoint)(ia[ib])), true, false);
                }
                WriteEndElement();
            }
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Aurical_aud100_8 copy of the TTonePoint writer, with the same omission rules as Write14
        /// and Write29. A field of -32767 drops its short attribute, and a Status with underlying
        /// value 0 is not written. Attributes carry no namespace, so only the element's namespace
        /// differs between the three copies.
        /// </summary>
        private void Write62_TTonePoint(string n, string ns, global::BriteMex.Data.Audiogram.AudCommon.TTonePoint o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if ((!needType && (o.GetType() != typeof(global::BriteMex.Data.Audiogram.AudCommon.TTonePoint)))) {
                throw this.CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"TTonePoint", @"urn:schemas-jaldera-com:aurical_aud100_8");
            if ((o.Freq1 != -32767)) {
                WriteAttribute(@"Freq1", @"", System.Xml.XmlConvert.ToString(((short)(o.Freq1))));
            }
            if ((o.Intensity1 != -32767)) {
                WriteAttribute(@"Intensity1", @"", System.Xml.XmlConvert.ToString(((short)(o.Intensity1))));
            }
            if ((o.Freq2 != -32767)) {
                WriteAttribute(@"Freq2", @"", System.Xml.XmlConvert.ToString(((short)(o.Freq2))));
            }
            if ((o.Intensity2 != -32767)) {
                WriteAttribute(@"Intensity2", @"", System.Xml.XmlConvert.ToString(((short)(o.Intensity2))));
            }
            // The Status text comes from Write61, this family's own copy of the TPointStatus
            // switch.
            if ((o.Status != ((global::BriteMex.Data.Audiogram.AudCommon.TPointStatus)(0)))) {
                WriteAttribute(@"Status", @"", this.Write61_TPointStatus(((global::BriteMex.Data.Audiogram.AudCommon.TPointStatus)(o.Status))));
            }
            WriteEndElement(o);
        }
        
        /// <summary>
        /// TPointStatus switch used only by Write62. Its cases and default match Write13 and
        /// Write28, which is why the three families write the same status text.
        /// </summary>
        private string Write61_TPointStatus(global::BriteMex.Data.Audiogram.AudCommon.TPointStatus v) {
            string s = null;
            switch (v) {
                case global::BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_Unknown:
                    s = @"ps_Unknown";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_NoStatus:
                    s = @"ps_NoStatus";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_AlwaysResponse:
                    s = @"ps_AlwaysResponse";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_NoResponse:
                    s = @"ps_NoResponse";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_NotMeasureable:
                    s = @"ps_NotMeasureable";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_DidNotTest:
                    s = @"ps_DidNotTest";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_CouldNotTest:
                    s = @"ps_CouldNotTest";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_User1:
                    s = @"ps_User1";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_User2:
                    s = @"ps_User2";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_User3:
                    s = @"ps_User3";
                    break;
                default:
                    throw this.CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), @"BriteMex.Data.Audiogram.AudCommon.TPointStatus");
            }
            return s;
        }
        
        /// <summary>
        /// Aurical_aud100_8 copy of the measurement-condition writer, used only by Write64. The
        /// attribute list, order and omission rules are the same as in Write11 and Write26. Only
        /// the element namespace and the enum helper copies, Write51 to Write58, differ.
        /// </summary>
        private void Write59_TMeasCond(string n, string ns, global::BriteMex.Data.Audiogram.Aud100.TMeasCond o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if ((!needType && (o.GetType() != typeof(global::BriteMex.Data.Audiogram.Aud100.TMeasCond)))) {
                throw this.CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"TMeasCond", @"urn:schemas-jaldera-com:aurical_aud100_8");
            // Uses the same omit-when-1 test as the other MeasCond writers. A condition whose
            // fields all hold the omitted values produces an empty MeasCond element in
            // aurical_aud100_8.
            if ((o.SignalType1 != ((global::BriteMex.Data.Audiogram.AudCommon.TSignalType)(1)))) {
                WriteAttribute(@"SignalType1", @"", this.Write51_TSignalType(((global::BriteMex.Data.Audiogram.AudCommon.TSignalType)(o.SignalType1))));
            }
            if ((o.SignalType2 != ((global::BriteMex.Data.Audiogram.AudCommon.TSignalType)(1)))) {
                WriteAttribute(@"SignalType2", @"", this.Write51_TSignalType(((global::BriteMex.Data.Audiogram.AudCommon.TSignalType)(o.SignalType2))));
            }
            // The -32767 rule applies to every short in this list, exactly as in Write11 and
            // Write26.
            if ((o.WarbleModFreq1 != -32767)) {
                WriteAttribute(@"WarbleModFreq1", @"", System.Xml.XmlConvert.ToString(((short)(o.WarbleModFreq1))));
            }
            if ((o.WarbleModFreq2 != -32767)) {
                WriteAttribute(@"WarbleModFreq2", @"", System.Xml.XmlConvert.ToString(((short)(o.WarbleModFreq2))));
            }
            if ((o.WarbleModSize1 != -32767)) {
                WriteAttribute(@"WarbleModSize1", @"", System.Xml.XmlConvert.ToString(((short)(o.WarbleModSize1))));
            }
            if ((o.WarbleModSize2 != -32767)) {
                WriteAttribute(@"WarbleModSize2", @"", System.Xml.XmlConvert.ToString(((short)(o.WarbleModSize2))));
            }
            if ((o.AUXParm1 != ((global::BriteMex.Data.Audiogram.AudCommon.TAUXParm)(1)))) {
                WriteAttribute(@"AUXParm1", @"", this.Write52_TAUXParm(((global::BriteMex.Data.Audiogram.AudCommon.TAUXParm)(o.AUXParm1))));
            }
            if ((o.AUXParm2 != ((global::BriteMex.Data.Audiogram.AudCommon.TAUXParm)(1)))) {
                WriteAttribute(@"AUXParm2", @"", this.Write52_TAUXParm(((global::BriteMex.Data.Audiogram.AudCommon.TAUXParm)(o.AUXParm2))));
            }
            if ((o.SignalOutput1 != ((global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput)(1)))) {
                WriteAttribute(@"SignalOutput1", @"", this.Write53_TSignalOutput(((global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput)(o.SignalOutput1))));
            }
            if ((o.SignalOutput2 != ((global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput)(1)))) {
                WriteAttribute(@"SignalOutput2", @"", this.Write53_TSignalOutput(((global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput)(o.SignalOutput2))));
            }
            if ((o.PresentType1 != ((global::BriteMex.Data.Audiogram.AudCommon.TPresentType)(1)))) {
                WriteAttribute(@"PresentType1", @"", this.Write54_TPresentType(((global::BriteMex.Data.Audiogram.AudCommon.TPresentType)(o.PresentType1))));
            }
            if ((o.PresentType2 != ((global::BriteMex.Data.Audiogram.AudCommon.TPresentType)(1)))) {
                WriteAttribute(@"PresentType2", @"", this.Write54_TPresentType(((global::BriteMex.Data.Audiogram.AudCommon.TPresentType)(o.PresentType2))));
            }
            if ((o.PulseModFreq1 != -32767)) {
                WriteAttribute(@"PulseModFreq1", @"", System.Xml.XmlConvert.ToString(((short)(o.PulseModFreq1))));
            }
            if ((o.PulseModFreq2 != -32767)) {
                WriteAttribute(@"PulseModFreq2", @"", System.Xml.XmlConvert.ToString(((short)(o.PulseModFreq2))));
            }
            if ((o.PulseDutyCycle1 != -32767)) {
                WriteAttribute(@"PulseDutyCycle1", @"", System.Xml.XmlConvert.ToString(((short)(o.PulseDutyCycle1))));
            }
            if ((o.PulseDutyCycle2 != -32767)) {
                WriteAttribute(@"PulseDutyCycle2", @"", System.Xml.XmlConvert.ToString(((short)(o.PulseDutyCycle2))));
            }
            if ((o.AMModSize1 != -32767)) {
                WriteAttribute(@"AMModSize1", @"", System.Xml.XmlConvert.ToString(((short)(o.AMModSize1))));
            }
            if ((o.AMModSize2 != -32767)) {
                WriteAttribute(@"AMModSize2", @"", System.Xml.XmlConvert.ToString(((short)(o.AMModSize2))));
            }
            if ((o.FMModSize1 != -32767)) {
                WriteAttribute(@"FMModSize1", @"", System.Xml.XmlConvert.ToString(((short)(o.FMModSize1))));
            }
            if ((o.FMModSize2 != -32767)) {
                WriteAttribute(@"FMModSize2", @"", System.Xml.XmlConvert.ToString(((short)(o.FMModSize2))));
            }
            if ((o.OnTime1 != -32767)) {
                WriteAttribute(@"OnTime1", @"", System.Xml.XmlConvert.ToString(((short)(o.OnTime1))));
            }
            if ((o.OnTime2 != -32767)) {
                WriteAttribute(@"OnTime2", @"", System.Xml.XmlConvert.ToString(((short)(o.OnTime2))));
            }
            if ((o.OffTime1 != -32767)) {
                WriteAttribute(@"OffTime1", @"", System.Xml.XmlConvert.ToString(((short)(o.OffTime1))));
            }
            if ((o.OffTime2 != -32767)) {
                WriteAttribute(@"OffTime2", @"", System.Xml.XmlConvert.ToString(((short)(o.OffTime2))));
            }
            if ((o.SiSiParm1 != -32767)) {
                WriteAttribute(@"SiSiParm1", @"", System.Xml.XmlConvert.ToString(((short)(o.SiSiParm1))));
            }
            if ((o.SiSiParm2 != -32767)) {
                WriteAttribute(@"SiSiParm2", @"", System.Xml.XmlConvert.ToString(((short)(o.SiSiParm2))));
            }
            if ((o.TransType1 != ((global::BriteMex.Data.Audiogram.AudCommon.TTransType)(1)))) {
                WriteAttribute(@"TransType1", @"", this.Write55_TTransType(((global::BriteMex.Data.Audiogram.AudCommon.TTransType)(o.TransType1))));
            }
            if ((o.TransType2 != ((global::BriteMex.Data.Audiogram.AudCommon.TTransType)(1)))) {
                WriteAttribute(@"TransType2", @"", this.Write55_TTransType(((global::BriteMex.Data.Audiogram.AudCommon.TTransType)(o.TransType2))));
            }
            if ((o.TransCalStand1 != ((global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand)(1)))) {
                WriteAttribute(@"TransCalStand1", @"", this.Write56_TTransCalStand(((global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand)(o.TransCalStand1))));
            }
            if ((o.TransCalStand2 != ((global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand)(1)))) {
                WriteAttribute(@"TransCalStand2", @"", this.Write56_TTransCalStand(((global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand)(o.TransCalStand2))));
            }
            if ((o.dBWeighting1 != ((global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting)(1)))) {
                WriteAttribute(@"dBWeighting1", @"", this.Write57_TdBWeighting(((global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting)(o.dBWeighting1))));
            }
            if ((o.dBWeighting2 != ((global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting)(1)))) {
                WriteAttribute(@"dBWeighting2", @"", this.Write57_TdBWeighting(((global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting)(o.dBWeighting2))));
            }
            if ((o.Condition1 != ((global::BriteMex.Data.Audiogram.AudCommon.THICondition)(1)))) {
                WriteAttribute(@"Condition1", @"", this.Write58_THICondition(((global::BriteMex.Data.Audiogram.AudCommon.THICondition)(o.Condition1))));
            }
            if ((o.Condition2 != ((global::BriteMex.Data.Audiogram.AudCommon.THICondition)(1)))) {
                WriteAttribute(@"Condition2", @"", this.Write58_THICondition(((global::BriteMex.Data.Audiogram.AudCommon.THICondition)(o.Condition2))));
            }
            WriteEndElement(o);
        }
        
        /// <summary>
        /// THICondition names for the aurical_aud100_8 MeasCond. Its cases are identical to Write10
        /// and Write25, and any number outside the eight members throws.
        /// </summary>
        private string Write58_THICondition(global::BriteMex.Data.Audiogram.AudCommon.THICondition v) {
            string s = null;
            switch (v) {
                case global::BriteMex.Data.Audiogram.AudCommon.THICondition.hc_Unknown:
                    s = @"hc_Unknown";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.THICondition.hc_NoCondition:
                    s = @"hc_NoCondition";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.THICondition.hc_UnAided:
                    s = @"hc_UnAided";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.THICondition.hc_Aided1:
                    s = @"hc_Aided1";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.THICondition.hc_Aided2:
                    s = @"hc_Aided2";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.THICondition.hc_User1:
                    s = @"hc_User1";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.THICondition.hc_User2:
                    s = @"hc_User2";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.THICondition.hc_User3:
                    s = @"hc_User3";
                    break;
                default:
                    throw this.CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), @"BriteMex.Data.Audiogram.AudCommon.THICondition");
            }
            return s;
        }
        
        /// <summary>
        /// TdBWeighting names for the aurical_aud100_8 family. An undefined number such as 99
        /// throws, with "99" and the type name in the message.
        /// </summary>
        private string Write57_TdBWeighting(global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting v) {
            string s = null;
            switch (v) {
                case global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_Unknown:
                    s = @"dw_Unknown";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_NodBWeighting:
                    s = @"dw_NodBWeighting";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_HTL:
                    s = @"dw_HTL";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_SPL:
                    s = @"dw_SPL";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_ABS:
                    s = @"dw_ABS";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_CSL:
                    s = @"dw_CSL";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_User1:
                    s = @"dw_User1";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_User2:
                    s = @"dw_User2";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_User3:
                    s = @"dw_User3";
                    break;
                default:
                    throw this.CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), @"BriteMex.Data.Audiogram.AudCommon.TdBWeighting");
            }
            return s;
        }
        
        /// <summary>
        /// TTransCalStand names for the aurical_aud100_8 family. The fifteen cases match Write8 and
        /// Write23, including the separate _FFEQ members.
        /// </summary>
        private string Write56_TTransCalStand(global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand v) {
            string s = null;
            switch (v) {
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_Unknown:
                    s = @"tc_Unknown";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_NoTransCalStand:
                    s = @"tc_NoTransCalStand";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO389:
                    s = @"tc_ISO389";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO389_FFEQ:
                    s = @"tc_ISO389_FFEQ";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO7566:
                    s = @"tc_ISO7566";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO7566_FFEQ:
                    s = @"tc_ISO7566_FFEQ";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO8798:
                    s = @"tc_ISO8798";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO8798_FFEQ:
                    s = @"tc_ISO8798_FFEQ";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO226:
                    s = @"tc_ISO226";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO226_FFEQ:
                    s = @"tc_ISO226_FFEQ";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ANSIS36:
                    s = @"tc_ANSIS36";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ANSIS36_FFEQ:
                    s = @"tc_ANSIS36_FFEQ";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_User1:
                    s = @"tc_User1";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_User2:
                    s = @"tc_User2";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_User3:
                    s = @"tc_User3";
                    break;
                default:
                    throw this.CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), @"BriteMex.Data.Audiogram.AudCommon.TTransCalStand");
            }
            return s;
        }
        
        /// <summary>
        /// TTransType names used by Write59. Fourteen defined members are written verbatim, the
        /// same as in Write7 and Write22.
        /// </summary>
        private string Write55_TTransType(global::BriteMex.Data.Audiogram.AudCommon.TTransType v) {
            string s = null;
            switch (v) {
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_Unknown:
                    s = @"tt_Unknown";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_NoTransType:
                    s = @"tt_NoTransType";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_TDH39:
                    s = @"tt_TDH39";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_HDA200:
                    s = @"tt_HDA200";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_EARTONE3A:
                    s = @"tt_EARTONE3A";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_DT48:
                    s = @"tt_DT48";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_TDH49:
                    s = @"tt_TDH49";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_B71:
                    s = @"tt_B71";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_B72:
                    s = @"tt_B72";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_Beoton:
                    s = @"tt_Beoton";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_Holmberg:
                    s = @"tt_Holmberg";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_User1:
                    s = @"tt_User1";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_User2:
                    s = @"tt_User2";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_User3:
                    s = @"tt_User3";
                    break;
                default:
                    throw this.CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), @"BriteMex.Data.Audiogram.AudCommon.TTransType");
            }
            return s;
        }
        
        /// <summary>
        /// TPresentType names used by Write59. The text matches the other two copies exactly,
        /// including the pt_Continuos spelling.
        /// </summary>
        private string Write54_TPresentType(global::BriteMex.Data.Audiogram.AudCommon.TPresentType v) {
            string s = null;
            switch (v) {
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_Unknown:
                    s = @"pt_Unknown";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_NoPresentType:
                    s = @"pt_NoPresentType";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_Continuos:
                    s = @"pt_Continuos";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_Pulse:
                    s = @"pt_Pulse";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_ABLB:
                    s = @"pt_ABLB";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_AM:
                    s = @"pt_AM";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_FM:
                    s = @"pt_FM";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_Impulse:
                    s = @"pt_Impulse";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_SiSi:
                    s = @"pt_SiSi";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_User1:
                    s = @"pt_User1";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_User2:
                    s = @"pt_User2";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_User3:
                    s = @"pt_User3";
                    break;
                default:
                    throw this.CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), @"BriteMex.Data.Audiogram.AudCommon.TPresentType");
            }
            return s;
        }
        
        /// <summary>
        /// TSignalOutput names used by Write59. Seventeen members are recognised, matching Write5
        /// and Write20.
        /// </summary>
        private string Write53_TSignalOutput(global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput v) {
            string s = null;
            switch (v) {
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_Unknown:
                    s = @"so_Unknown";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_NoSignalOutput:
                    s = @"so_NoSignalOutput";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_ACL:
                    s = @"so_ACL";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_ACR:
                    s = @"so_ACR";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_ACBin:
                    s = @"so_ACBin";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_BCL:
                    s = @"so_BCL";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_BCR:
                    s = @"so_BCR";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_BCBin:
                    s = @"so_BCBin";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_FFL:
                    s = @"so_FFL";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_FFR:
                    s = @"so_FFR";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_FFBin:
                    s = @"so_FFBin";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_IPL:
                    s = @"so_IPL";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_IPR:
                    s = @"so_IPR";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_IPBin:
                    s = @"so_IPBin";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_User1:
                    s = @"so_User1";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_User2:
                    s = @"so_User2";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_User3:
                    s = @"so_User3";
                    break;
                default:
                    throw this.CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), @"BriteMex.Data.Audiogram.AudCommon.TSignalOutput");
            }
            return s;
        }
        
        /// <summary>
        /// TAUXParm names used by Write59. Sixteen members are recognised, each written as its
        /// exact C# name.
        /// </summary>
        private string Write52_TAUXParm(global::BriteMex.Data.Audiogram.AudCommon.TAUXParm v) {
            string s = null;
            switch (v) {
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_Unknown:
                    s = @"ta_Unknown";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_NoAUXParm:
                    s = @"ta_NoAUXParm";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_MonoSyllabicWords:
                    s = @"ta_MonoSyllabicWords";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_MultiSyllabicWords:
                    s = @"ta_MultiSyllabicWords";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_DichoticWords:
                    s = @"ta_DichoticWords";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_Freiburger:
                    s = @"ta_Freiburger";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_Reim:
                    s = @"ta_Reim";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_Numerals:
                    s = @"ta_Numerals";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_SpondaicWords:
                    s = @"ta_SpondaicWords";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_ConversationalSpeech:
                    s = @"ta_ConversationalSpeech";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_PhoneticallyBalanced:
                    s = @"ta_PhoneticallyBalanced";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_SentenceMaterial:
                    s = @"ta_SentenceMaterial";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_BodyParts:
                    s = @"ta_BodyParts";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_User1:
                    s = @"ta_User1";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_User2:
                    s = @"ta_User2";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_User3:
                    s = @"ta_User3";
                    break;
                default:
                    throw this.CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), @"BriteMex.Data.Audiogram.AudCommon.TAUXParm");
            }
            return s;
        }
        
        /// <summary>
        /// TSignalType names used by Write59. The three _Stimulus members are distinct from each
        /// other and from st_NBN.
        /// </summary>
        private string Write51_TSignalType(global::BriteMex.Data.Audiogram.AudCommon.TSignalType v) {
            string s = null;
            switch (v) {
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_Unknown:
                    s = @"st_Unknown";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_NoSignal:
                    s = @"st_NoSignal";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_Tone:
                    s = @"st_Tone";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_Warble:
                    s = @"st_Warble";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_NBN:
                    s = @"st_NBN";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_SN:
                    s = @"st_SN";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_WN:
                    s = @"st_WN";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_PN:
                    s = @"st_PN";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_AUX:
                    s = @"st_AUX";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_MIC:
                    s = @"st_MIC";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_NBN_Stimulus:
                    s = @"st_NBN_Stimulus";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_FileStream_Stimulus:
                    s = @"st_FileStream_Stimulus";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_CdStream_Stimulus:
                    s = @"st_CdStream_Stimulus";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_User1:
                    s = @"st_User1";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_User2:
                    s = @"st_User2";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_User3:
                    s = @"st_User3";
                    break;
                default:
                    throw this.CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), @"BriteMex.Data.Audiogram.AudCommon.TSignalType");
            }
            return s;
        }
        
        /// <summary>
        /// Writes a TSpeechUCLAudiogram in aud100: the shared MeasCond from Write26, then a Curve
        /// of TSpeechPoint elements. Its curve type is TSpeechPoint1, like TSpeechMCLAudiogram,
        /// while the SRT and DL audiograms use TSpeechPoint24. All of them write their points
        /// through Write44.
        /// </summary>
        private void Write48_TSpeechUCLAudiogram(string n, string ns, global::BriteMex.Data.Audiogram.Aud100.TSpeechUCLAudiogram o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if ((!needType && (o.GetType() != typeof(global::BriteMex.Data.Audiogram.Aud100.TSpeechUCLAudiogram)))) {
                throw this.CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"TSpeechUCLAudiogram", @"urn:schemas-jaldera-com:aud100");
            // Write26 is the aud100 MeasCond writer, shared by every aud100 audiogram writer in
            // this class.
            this.Write26_TMeasCond(@"MeasCond", @"urn:schemas-jaldera-com:aud100", o.MeasCond, false, false);
            // The curve is read through Count and an indexer, and each entry is cast to
            // TSpeechPoint before it is written.
            global::BriteMex.Data.Audiogram.AudCommon.TSpeechPoint1 ia = ((global::BriteMex.Data.Audiogram.AudCommon.TSpeechPoint1)(o.Curve));
            if ((((global::BriteMex.Data.Audiogram.AudCommon.TSpeechPoint1)(ia)) != null)) {
                WriteStartElement(@"Curve", @"urn:schemas-jaldera-com:aud100", null, false);
                for (int ib = 0; (ib < ia.Count); ib = (ib + 1)) {
                    this.Write44_TSpeechPoint(@"TSpeechPoint", @"urn:schemas-jaldera-com:aud100", ((global::BriteMex.Data.Audiogram.AudCommon.TSpeechPoint)(ia[ib])), true, false);
                }
                WriteEndElement();
            }
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Writes a TSpeechPoint with four optional short attributes: Intensity1, Intensity2,
        /// ScorePct and Words, each dropped when equal to -32767. A point with ScorePct 80, Words
        /// 25 and both intensities at -32767 is written with just ScorePct="80" and Words="25".
        /// Unlike tone points, it has no frequency or status.
        /// </summary>
        private void Write44_TSpeechPoint(string n, string ns, global::BriteMex.Data.Audiogram.AudCommon.TSpeechPoint o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if ((!needType && (o.GetType() != typeof(global::BriteMex.Data.Audiogram.AudCommon.TSpeechPoint)))) {
                throw this.CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"TSpeechPoint", @"urn:schemas-jaldera-com:aud100");
            if ((o.Intensity1 != -32767)) {
                WriteAttribute(@"Intensity1", @"", System.Xml.XmlConvert.ToString(((short)(o.Intensity1))));
            }
            if ((o.Intensity2 != -32767)) {
                WriteAttribute(@"Intensity2", @"", System.Xml.XmlConvert.ToString(((short)(o.Intensity2))));
            }
            if ((o.ScorePct != -32767)) {
                WriteAttribute(@"ScorePct", @"", System.Xml.XmlConvert.ToString(((short)(o.ScorePct))));
            }
            // Words is the last attribute. A speech point with all four fields at -32767 becomes
            // an empty TSpeechPoint element, which is still written, so the point's position in
            // the curve is kept.
            if ((o.Words != -32767)) {
                WriteAttribute(@"Words", @"", System.Xml.XmlConvert.ToString(((short)(o.Words))));
            }
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Aud100 measurement-condition writer. Its attribute order and omission rules match
        /// Write11 and Write59, with the enum text coming from Write18 to Write25.
        /// </summary>
        private void Write26_TMeasCond(string n, string ns, global::BriteMex.Data.Audiogram.Aud100.TMeasCond o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if ((!needType && (o.GetType() != typeof(global::BriteMex.Data.Audiogram.Aud100.TMeasCond)))) {
                throw this.CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"TMeasCond", @"urn:schemas-jaldera-com:aud100");
            // The SignalType pair comes first, followed by the warble, AUX, output, presentation,
            // pulse, AM, FM, timing, SiSi, transducer, calibration, weighting and condition pairs.
            // The order of these blocks is the order of the attributes in the element.
            if ((o.SignalType1 != ((global::BriteMex.Data.Audiogram.AudCommon.TSignalType)(1)))) {
                WriteAttribute(@"SignalType1", @"", this.Write18_TSignalType(((global::BriteMex.Data.Audiogram.AudCommon.TSignalType)(o.SignalType1))));
            }
            if ((o.SignalType2 != ((global::BriteMex.Data.Audiogram.AudCommon.TSignalType)(1)))) {
                WriteAttribute(@"SignalType2", @"", this.Write18_TSignalType(((global::BriteMex.Data.Audiogram.AudCommon.TSignalType)(o.SignalType2))));
            }
            if ((o.WarbleModFreq1 != -32767)) {
                WriteAttribute(@"WarbleModFreq1", @"", System.Xml.XmlConvert.ToString(((short)(o.WarbleModFreq1))));
            }
            if ((o.WarbleModFreq2 != -32767)) {
                WriteAttribute(@"WarbleModFreq2", @"", System.Xml.XmlConvert.ToString(((short)(o.WarbleModFreq2))));
            }
            if ((o.WarbleModSize1 != -32767)) {
                WriteAttribute(@"WarbleModSize1", @"", System.Xml.XmlConvert.ToString(((short)(o.WarbleModSize1))));
            }
            if ((o.WarbleModSize2 != -32767)) {
                WriteAttribute(@"WarbleModSize2", @"", System.Xml.XmlConvert.ToString(((short)(o.WarbleModSize2))));
            }
            if ((o.AUXParm1 != ((global::BriteMex.Data.Audiogram.AudCommon.TAUXParm)(1)))) {
                WriteAttribute(@"AUXParm1", @"", this.Write19_TAUXParm(((global::BriteMex.Data.Audiogram.AudCommon.TAUXParm)(o.AUXParm1))));
            }
            if ((o.AUXParm2 != ((global::BriteMex.Data.Audiogram.AudCommon.TAUXParm)(1)))) {
                WriteAttribute(@"AUXParm2", @"", this.Write19_TAUXParm(((global::BriteMex.Data.Audiogram.AudCommon.TAUXParm)(o.AUXParm2))));
            }
            if ((o.SignalOutput1 != ((global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput)(1)))) {
                WriteAttribute(@"SignalOutput1", @"", this.Write20_TSignalOutput(((global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput)(o.SignalOutput1))));
            }
            if ((o.SignalOutput2 != ((global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput)(1)))) {
                WriteAttribute(@"SignalOutput2", @"", this.Write20_TSignalOutput(((global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput)(o.SignalOutput2))));
            }
            if ((o.PresentType1 != ((global::BriteMex.Data.Audiogram.AudCommon.TPresentType)(1)))) {
                WriteAttribute(@"PresentType1", @"", this.Write21_TPresentType(((global::BriteMex.Data.Audiogram.AudCommon.TPresentType)(o.PresentType1))));
            }
            if ((o.PresentType2 != ((global::BriteMex.Data.Audiogram.AudCommon.TPresentType)(1)))) {
                WriteAttribute(@"PresentType2", @"", this.Write21_TPresentType(((global::BriteMex.Data.Audiogram.AudCommon.TPresentType)(o.PresentType2))));
            }
            if ((o.PulseModFreq1 != -32767)) {
                WriteAttribute(@"PulseModFreq1", @"", System.Xml.XmlConvert.ToString(((short)(o.PulseModFreq1))));
            }
            if ((o.PulseModFreq2 != -32767)) {
                WriteAttribute(@"PulseModFreq2", @"", System.Xml.XmlConvert.ToString(((short)(o.PulseModFreq2))));
            }
            if ((o.PulseDutyCycle1 != -32767)) {
                WriteAttribute(@"PulseDutyCycle1", @"", System.Xml.XmlConvert.ToString(((short)(o.PulseDutyCycle1))));
            }
            if ((o.PulseDutyCycle2 != -32767)) {
                WriteAttribute(@"PulseDutyCycle2", @"", System.Xml.XmlConvert.ToString(((short)(o.PulseDutyCycle2))));
            }
            if ((o.AMModSize1 != -32767)) {
                WriteAttribute(@"AMModSize1", @"", System.Xml.XmlConvert.ToString(((short)(o.AMModSize1))));
            }
            if ((o.AMModSize2 != -32767)) {
                WriteAttribute(@"AMModSize2", @"", System.Xml.XmlConvert.ToString(((short)(o.AMModSize2))));
            }
            if ((o.FMModSize1 != -32767)) {
                WriteAttribute(@"FMModSize1", @"", System.Xml.XmlConvert.ToString(((short)(o.FMModSize1))));
            }
            if ((o.FMModSize2 != -32767)) {
                WriteAttribute(@"FMModSize2", @"", System.Xml.XmlConvert.ToString(((short)(o.FMModSize2))));
            }
            if ((o.OnTime1 != -32767)) {
                WriteAttribute(@"OnTime1", @"", System.Xml.XmlConvert.ToString(((short)(o.OnTime1))));
            }
            if ((o.OnTime2 != -32767)) {
                WriteAttribute(@"OnTime2", @"", System.Xml.XmlConvert.ToString(((short)(o.OnTime2))));
            }
            if ((o.OffTime1 != -32767)) {
                WriteAttribute(@"OffTime1", @"", System.Xml.XmlConvert.ToString(((short)(o.OffTime1))));
            }
            if ((o.OffTime2 != -32767)) {
                WriteAttribute(@"OffTime2", @"", System.Xml.XmlConvert.ToString(((short)(o.OffTime2))));
            }
            if ((o.SiSiParm1 != -32767)) {
                WriteAttribute(@"SiSiParm1", @"", System.Xml.XmlConvert.ToString(((short)(o.SiSiParm1))));
            }
            if ((o.SiSiParm2 != -32767)) {
                WriteAttribute(@"SiSiParm2", @"", System.Xml.XmlConvert.ToString(((short)(o.SiSiParm2))));
            }
            if ((o.TransType1 != ((global::BriteMex.Data.Audiogram.AudCommon.TTransType)(1)))) {
                WriteAttribute(@"TransType1", @"", this.Write22_TTransType(((global::BriteMex.Data.Audiogram.AudCommon.TTransType)(o.TransType1))));
            }
            if ((o.TransType2 != ((global::BriteMex.Data.Audiogram.AudCommon.TTransType)(1)))) {
                WriteAttribute(@"TransType2", @"", this.Write22_TTransType(((global::BriteMex.Data.Audiogram.AudCommon.TTransType)(o.TransType2))));
            }
            if ((o.TransCalStand1 != ((global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand)(1)))) {
                WriteAttribute(@"TransCalStand1", @"", this.Write23_TTransCalStand(((global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand)(o.TransCalStand1))));
            }
            if ((o.TransCalStand2 != ((global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand)(1)))) {
                WriteAttribute(@"TransCalStand2", @"", this.Write23_TTransCalStand(((global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand)(o.TransCalStand2))));
            }
            if ((o.dBWeighting1 != ((global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting)(1)))) {
                WriteAttribute(@"dBWeighting1", @"", this.Write24_TdBWeighting(((global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting)(o.dBWeighting1))));
            }
            if ((o.dBWeighting2 != ((global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting)(1)))) {
                WriteAttribute(@"dBWeighting2", @"", this.Write24_TdBWeighting(((global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting)(o.dBWeighting2))));
            }
            if ((o.Condition1 != ((global::BriteMex.Data.Audiogram.AudCommon.THICondition)(1)))) {
                WriteAttribute(@"Condition1", @"", this.Write25_THICondition(((global::BriteMex.Data.Audiogram.AudCommon.THICondition)(o.Condition1))));
            }
            if ((o.Condition2 != ((global::BriteMex.Data.Audiogram.AudCommon.THICondition)(1)))) {
                WriteAttribute(@"Condition2", @"", this.Write25_THICondition(((global::BriteMex.Data.Audiogram.AudCommon.THICondition)(o.Condition2))));
            }
            WriteEndElement(o);
        }
        
        /// <summary>
        /// THICondition names for Write26. Eight members are accepted, and the rest throw with
        /// their number.
        /// </summary>
        private string Write25_THICondition(global::BriteMex.Data.Audiogram.AudCommon.THICondition v) {
            string s = null;
            switch (v) {
                case global::BriteMex.Data.Audiogram.AudCommon.THICondition.hc_Unknown:
                    s = @"hc_Unknown";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.THICondition.hc_NoCondition:
                    s = @"hc_NoCondition";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.THICondition.hc_UnAided:
                    s = @"hc_UnAided";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.THICondition.hc_Aided1:
                    s = @"hc_Aided1";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.THICondition.hc_Aided2:
                    s = @"hc_Aided2";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.THICondition.hc_User1:
                    s = @"hc_User1";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.THICondition.hc_User2:
                    s = @"hc_User2";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.THICondition.hc_User3:
                    s = @"hc_User3";
                    break;
                default:
                    throw this.CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), @"BriteMex.Data.Audiogram.AudCommon.THICondition");
            }
            return s;
        }
        
        /// <summary>
        /// TdBWeighting names for Write26. Nine members are accepted, and the rest throw.
        /// </summary>
        private string Write24_TdBWeighting(global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting v) {
            string s = null;
            switch (v) {
                case global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_Unknown:
                    s = @"dw_Unknown";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_NodBWeighting:
                    s = @"dw_NodBWeighting";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_HTL:
                    s = @"dw_HTL";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_SPL:
                    s = @"dw_SPL";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_ABS:
                    s = @"dw_ABS";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_CSL:
                    s = @"dw_CSL";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_User1:
                    s = @"dw_User1";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_User2:
                    s = @"dw_User2";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_User3:
                    s = @"dw_User3";
                    break;
                default:
                    throw this.CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), @"BriteMex.Data.Audiogram.AudCommon.TdBWeighting");
            }
            return s;
        }
        
        /// <summary>
        /// TTransCalStand names for Write26. A case added to this switch also needs to be added to
        /// Write8 and Write56 for all three namespaces to accept the new member.
        /// </summary>
        private string Write23_TTransCalStand(global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand v) {
            string s = null;
            switch (v) {
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_Unknown:
                    s = @"tc_Unknown";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_NoTransCalStand:
                    s = @"tc_NoTransCalStand";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO389:
                    s = @"tc_ISO389";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO389_FFEQ:
                    s = @"tc_ISO389_FFEQ";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO7566:
                    s = @"tc_ISO7566";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO7566_FFEQ:
                    s = @"tc_ISO7566_FFEQ";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO8798:
                    s = @"tc_ISO8798";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO8798_FFEQ:
                    s = @"tc_ISO8798_FFEQ";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO226:
                    s = @"tc_ISO226";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO226_FFEQ:
                    s = @"tc_ISO226_FFEQ";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ANSIS36:
                    s = @"tc_ANSIS36";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ANSIS36_FFEQ:
                    s = @"tc_ANSIS36_FFEQ";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_User1:
                    s = @"tc_User1";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_User2:
                    s = @"tc_User2";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_User3:
                    s = @"tc_User3";
                    break;
                default:
                    throw this.CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), @"BriteMex.Data.Audiogram.AudCommon.TTransCalStand");
            }
            return s;
        }
        
        /// <summary>
        /// TTransType names for Write26. The same fourteen members appear in Write7 and Write55.
        /// </summary>
        private string Write22_TTransType(global::BriteMex.Data.Audiogram.AudCommon.TTransType v) {
            string s = null;
            switch (v) {
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_Unknown:
                    s = @"tt_Unknown";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_NoTransType:
                    s = @"tt_NoTransType";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_TDH39:
                    s = @"tt_TDH39";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_HDA200:
                    s = @"tt_HDA200";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_EARTONE3A:
                    s = @"tt_EARTONE3A";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_DT48:
                    s = @"tt_DT48";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_TDH49:
                    s = @"tt_TDH49";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_B71:
                    s = @"tt_B71";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_B72:
                    s = @"tt_B72";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_Beoton:
                    s = @"tt_Beoton";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_Holmberg:
                    s = @"tt_Holmberg";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_User1:
                    s = @"tt_User1";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_User2:
                    s = @"tt_User2";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_User3:
                    s = @"tt_User3";
                    break;
                default:
                    throw this.CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), @"BriteMex.Data.Audiogram.AudCommon.TTransType");
            }
            return s;
        }
        
        /// <summary>
        /// TPresentType names for Write26. The same twelve members appear in Write6 and Write54.
        /// </summary>
        private string Write21_TPresentType(global::BriteMex.Data.Audiogram.AudCommon.TPresentType v) {
            string s = null;
            switch (v) {
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_Unknown:
                    s = @"pt_Unknown";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_NoPresentType:
                    s = @"pt_NoPresentType";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_Continuos:
                    s = @"pt_Continuos";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_Pulse:
                    s = @"pt_Pulse";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_ABLB:
                    s = @"pt_ABLB";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_AM:
                    s = @"pt_AM";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_FM:
                    s = @"pt_FM";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_Impulse:
                    s = @"pt_Impulse";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_SiSi:
                    s = @"pt_SiSi";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_User1:
                    s = @"pt_User1";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_User2:
                    s = @"pt_User2";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_User3:
                    s = @"pt_User3";
                    break;
                default:
                    throw this.CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), @"BriteMex.Data.Audiogram.AudCommon.TPresentType");
            }
            return s;
        }
        
        /// <summary>
        /// TSignalOutput names for Write26. The same seventeen members appear in Write5 and
        /// Write53.
        /// </summary>
        private string Write20_TSignalOutput(global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput v) {
            string s = null;
            switch (v) {
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_Unknown:
                    s = @"so_Unknown";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_NoSignalOutput:
                    s = @"so_NoSignalOutput";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_ACL:
                    s = @"so_ACL";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_ACR:
                    s = @"so_ACR";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_ACBin:
                    s = @"so_ACBin";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_BCL:
                    s = @"so_BCL";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_BCR:
                    s = @"so_BCR";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_BCBin:
                    s = @"so_BCBin";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_FFL:
                    s = @"so_FFL";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_FFR:
                    s = @"so_FFR";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_FFBin:
                    s = @"so_FFBin";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_IPL:
                    s = @"so_IPL";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_IPR:
                    s = @"so_IPR";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_IPBin:
                    s = @"so_IPBin";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_User1:
                    s = @"so_User1";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_User2:
                    s = @"so_User2";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_User3:
                    s = @"so_User3";
                    break;
                default:
                    throw this.CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), @"BriteMex.Data.Audiogram.AudCommon.TSignalOutput");
            }
            return s;
        }
        
        /// <summary>
        /// TAUXParm names for Write26. The same sixteen members appear in Write4 and Write52.
        /// </summary>
        private string Write19_TAUXParm(global::BriteMex.Data.Audiogram.AudCommon.TAUXParm v) {
            string s = null;
            switch (v) {
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_Unknown:
                    s = @"ta_Unknown";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_NoAUXParm:
                    s = @"ta_NoAUXParm";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_MonoSyllabicWords:
                    s = @"ta_MonoSyllabicWords";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_MultiSyllabicWords:
                    s = @"ta_MultiSyllabicWords";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_DichoticWords:
                    s = @"ta_DichoticWords";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_Freiburger:
                    s = @"ta_Freiburger";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_Reim:
                    s = @"ta_Reim";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_Numerals:
                    s = @"ta_Numerals";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_SpondaicWords:
                    s = @"ta_SpondaicWords";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_ConversationalSpeech:
                    s = @"ta_ConversationalSpeech";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_PhoneticallyBalanced:
                    s = @"ta_PhoneticallyBalanced";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_SentenceMaterial:
                    s = @"ta_SentenceMaterial";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_BodyParts:
                    s = @"ta_BodyParts";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_User1:
                    s = @"ta_User1";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_User2:
                    s = @"ta_User2";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_User3:
                    s = @"ta_User3";
                    break;
                default:
                    throw this.CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), @"BriteMex.Data.Audiogram.AudCommon.TAUXParm");
            }
            return s;
        }
        
        /// <summary>
        /// TSignalType names for Write26. The same sixteen members appear in Write3 and Write51.
        /// </summary>
        private string Write18_TSignalType(global::BriteMex.Data.Audiogram.AudCommon.TSignalType v) {
            string s = null;
            switch (v) {
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_Unknown:
                    s = @"st_Unknown";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_NoSignal:
                    s = @"st_NoSignal";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_Tone:
                    s = @"st_Tone";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_Warble:
                    s = @"st_Warble";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_NBN:
                    s = @"st_NBN";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_SN:
                    s = @"st_SN";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_WN:
                    s = @"st_WN";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_PN:
                    s = @"st_PN";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_AUX:
                    s = @"st_AUX";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_MIC:
                    s = @"st_MIC";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_NBN_Stimulus:
                    s = @"st_NBN_Stimulus";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_FileStream_Stimulus:
                    s = @"st_FileStream_Stimulus";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_CdStream_Stimulus:
                    s = @"st_CdStream_Stimulus";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_User1:
                    s = @"st_User1";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_User2:
                    s = @"st_User2";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_User3:
                    s = @"st_User3";
                    break;
                default:
                    throw this.CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), @"BriteMex.Data.Audiogram.AudCommon.TSignalType");
            }
            return s;
        }
        
        /// <summary>
        /// Aud100 TSpeechMCLAudiogram writer, with the same shape as Write48: a shared MeasCond,
        /// then a TSpeechPoint1 curve written through Write44.
        /// </summary>
        private void Write47_TSpeechMCLAudiogram(string n, string ns, global::BriteMex.Data.Audiogram.Aud100.TSpeechMCLAudiogram o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if ((!needType && (o.GetType() != typeof(global::BriteMex.Data.Audiogram.Aud100.TSpeechMCLAudiogram)))) {
                throw this.CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"TSpeechMCLAudiogram", @"urn:schemas-jaldera-com:aud100");
            this.Write26_TMeasCond(@"MeasCond", @"urn:schemas-jaldera-com:aud100", o.MeasCond, false, false);
            // A null curve skips the Curve element, and an empty one writes an empty Curve.
            global::BriteMex.Data.Audiogram.AudCommon.TSpeechPoint1 ia = ((global::BriteMex.Data.Audiogram.AudCommon.TSpeechPoint1)(o.Curve));
            if ((((global::BriteMex.Data.Audiogram.AudCommon.TSpeechPoint1)(ia)) != null)) {
                WriteStartElement(@"Curve", @"urn:schemas-jaldera-com:aud100", null, false);
                for (int ib = 0; (ib < ia.Count); ib = (ib + 1)) {
                    this.Write44_TSpeechPoint(@"TSpeechPoint", @"urn:schemas-jaldera-com:aud100", ((global::BriteMex.Data.Audiogram.AudCommon.TSpeechPoint)(ia[ib])), true, false);
                }
                WriteEndElement();
            }
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Aud100 TSpeechSRTAudiogram writer. The curve type is TSpeechPoint24, but each point
        /// still goes through Write44, so every point looks the same as in the other speech
        /// audiograms.
        /// </summary>
        private void Write46_TSpeechSRTAudiogram(string n, string ns, global::BriteMex.Data.Audiogram.Aud100.TSpeechSRTAudiogram o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if ((!needType && (o.GetType() != typeof(global::BriteMex.Data.Audiogram.Aud100.TSpeechSRTAudiogram)))) {
                throw this.CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"TSpeechSRTAudiogram", @"urn:schemas-jaldera-com:aud100");
            this.Write26_TMeasCond(@"MeasCond", @"urn:schemas-jaldera-com:aud100", o.MeasCond, false, false);
            global::BriteMex.Data.Audiogram.AudCommon.TSpeechPoint24 ia = ((global::BriteMex.Data.Audiogram.AudCommon.TSpeechPoint24)(o.Curve));
            if ((((global::BriteMex.Data.Audiogram.AudCommon.TSpeechPoint24)(ia)) != null)) {
                WriteStartElement(@"Curve", @"urn:schemas-jaldera-com:aud100", null, false);
                for (int ib = 0; (ib < ia.Count); ib = (ib + 1)) {
                    this.Write44_TSpeechPoint(@"TSpeechPoint", @"urn:schemas-jaldera-com:aud100", ((global::BriteMex.Data.Audiogram.AudCommon.TSpeechPoint)(ia[ib])), true, false);
                }
                WriteEndElement();
            }
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Aud100 TSpeechDLAudiogram writer. It is structurally identical to Write46 apart from the
        /// type check and the xsi:type name.
        /// </summary>
        private void Write45_TSpeechDLAudiogram(string n, string ns, global::BriteMex.Data.Audiogram.Aud100.TSpeechDLAudiogram o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if ((!needType && (o.GetType() != typeof(global::BriteMex.Data.Audiogram.Aud100.TSpeechDLAudiogram)))) {
                throw this.CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"TSpeechDLAudiogram", @"urn:schemas-jaldera-com:aud100");
            this.Write26_TMeasCond(@"MeasCond", @"urn:schemas-jaldera-com:aud100", o.MeasCond, false, false);
            global::BriteMex.Data.Audiogram.AudCommon.TSpeechPoint24 ia = ((global::BriteMex.Data.Audiogram.AudCommon.TSpeechPoint24)(o.Curve));
            if ((((global::BriteMex.Data.Audiogram.AudCommon.TSpeechPoint24)(ia)) != null)) {
                WriteStartElement(@"Curve", @"urn:schemas-jaldera-com:aud100", null, false);
                for (int ib = 0; (ib < ia.Count); ib = (ib + 1)) {
                    this.Write44_TSpeechPoint(@"TSpeechPoint", @"urn:schemas-jaldera-com:aud100", ((global::BriteMex.Data.Audiogram.AudCommon.TSpeechPoint)(ia[ib])), true, false);
                }
                WriteEndElement();
            }
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Writes a TDecayAudiogram: a MeasCond, then a Curve of TDecayPoint elements. This is the
        /// only curve whose points end with child elements after their attributes.
        /// </summary>
        private void Write43_TDecayAudiogram(string n, string ns, global::BriteMex.Data.Audiogram.Aud100.TDecayAudiogram o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if ((!needType && (o.GetType() != typeof(global::BriteMex.Data.Audiogram.Aud100.TDecayAudiogram)))) {
                throw this.CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"TDecayAudiogram", @"urn:schemas-jaldera-com:aud100");
            this.Write26_TMeasCond(@"MeasCond", @"urn:schemas-jaldera-com:aud100", o.MeasCond, false, false);
            // TDecayPoint50 is read through Count and its indexer, like the other curve
            // collections, so the loop runs over however many points it holds.
            global::BriteMex.Data.Audiogram.AudCommon.TDecayPoint50 ia = ((global::BriteMex.Data.Audiogram.AudCommon.TDecayPoint50)(o.Curve));
            if ((((global::BriteMex.Data.Audiogram.AudCommon.TDecayPoint50)(ia)) != null)) {
                WriteStartElement(@"Curve", @"urn:schemas-jaldera-com:aud100", null, false);
                for (int ib = 0; (ib < ia.Count); ib = (ib + 1)) {
                    this.Write42_TDecayPoint(@"TDecayPoint", @"urn:schemas-jaldera-com:aud100", ((global::BriteMex.Data.Audiogram.AudCommon.TDecayPoint)(ia[ib])), true, false);
                }
                WriteEndElement();
            }
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Writes a TDecayPoint: four optional short attributes, then StartTimeSec and EndTimeSec
        /// as optional child elements in aud100. All six are dropped when equal to -32767. With
        /// StartTimeSec 0 and EndTimeSec 60, both children are written, with the texts 0 and 60.
        /// </summary>
        private void Write42_TDecayPoint(string n, string ns, global::BriteMex.Data.Audiogram.AudCommon.TDecayPoint o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if ((!needType && (o.GetType() != typeof(global::BriteMex.Data.Audiogram.AudCommon.TDecayPoint)))) {
                throw this.CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"TDecayPoint", @"urn:schemas-jaldera-com:aud100");
            if ((o.Freq1 != -32767)) {
                WriteAttribute(@"Freq1", @"", System.Xml.XmlConvert.ToString(((short)(o.Freq1))));
            }
            if ((o.Intensity1 != -32767)) {
                WriteAttribute(@"Intensity1", @"", System.Xml.XmlConvert.ToString(((short)(o.Intensity1))));
            }
            if ((o.Freq2 != -32767)) {
                WriteAttribute(@"Freq2", @"", System.Xml.XmlConvert.ToString(((short)(o.Freq2))));
            }
            if ((o.Intensity2 != -32767)) {
                WriteAttribute(@"Intensity2", @"", System.Xml.XmlConvert.ToString(((short)(o.Intensity2))));
            }
            // The time values are child elements, not attributes, so they have to come after all
            // four attributes. An XmlWriter rejects attributes once an element has content.
            if ((o.StartTimeSec != -32767)) {
                WriteElementStringRaw(@"StartTimeSec", @"urn:schemas-jaldera-com:aud100", System.Xml.XmlConvert.ToString(((short)(o.StartTimeSec))));
            }
            if ((o.EndTimeSec != -32767)) {
                WriteElementStringRaw(@"EndTimeSec", @"urn:schemas-jaldera-com:aud100", System.Xml.XmlConvert.ToString(((short)(o.EndTimeSec))));
            }
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Writes a TSiSiAudiogram: a MeasCond plus a Curve of TSiSiPoint elements taken from a
        /// TSiSiPoint24 collection.
        /// </summary>
        private void Write41_TSiSiAudiogram(string n, string ns, global::BriteMex.Data.Audiogram.Aud100.TSiSiAudiogram o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if ((!needType && (o.GetType() != typeof(global::BriteMex.Data.Audiogram.Aud100.TSiSiAudiogram)))) {
                throw this.CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"TSiSiAudiogram", @"urn:schemas-jaldera-com:aud100");
            this.Write26_TMeasCond(@"MeasCond", @"urn:schemas-jaldera-com:aud100", o.MeasCond, false, false);
            global::BriteMex.Data.Audiogram.AudCommon.TSiSiPoint24 ia = ((global::BriteMex.Data.Audiogram.AudCommon.TSiSiPoint24)(o.Curve));
            if ((((global::BriteMex.Data.Audiogram.AudCommon.TSiSiPoint24)(ia)) != null)) {
                WriteStartElement(@"Curve", @"urn:schemas-jaldera-com:aud100", null, false);
                for (int ib = 0; (ib < ia.Count); ib = (ib + 1)) {
                    this.Write40_TSiSiPoint(@"TSiSiPoint", @"urn:schemas-jaldera-com:aud100", ((global::BriteMex.Data.Audiogram.AudCommon.TSiSiPoint)(ia[ib])), true, false);
                }
                WriteEndElement();
            }
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Writes a TSiSiPoint with up to seven short attributes: four frequency and intensity
        /// values plus ModSize, NOFHits and NOFIncrements, each omitted at -32767. With ModSize 1,
        /// NOFHits 18, NOFIncrements 20 and the rest at -32767, only those three attributes appear.
        /// </summary>
        private void Write40_TSiSiPoint(string n, string ns, global::BriteMex.Data.Audiogram.AudCommon.TSiSiPoint o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if ((!needType && (o.GetType() != typeof(global::BriteMex.Data.Audiogram.AudCommon.TSiSiPoint)))) {
                throw this.CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"TSiSiPoint", @"urn:schemas-jaldera-com:aud100");
            if ((o.Freq1 != -32767)) {
                WriteAttribute(@"Freq1", @"", System.Xml.XmlConvert.ToString(((short)(o.Freq1))));
            }
            if ((o.Intensity1 != -32767)) {
                WriteAttribute(@"Intensity1", @"", System.Xml.XmlConvert.ToString(((short)(o.Intensity1))));
            }
            if ((o.Freq2 != -32767)) {
                WriteAttribute(@"Freq2", @"", System.Xml.XmlConvert.ToString(((short)(o.Freq2))));
            }
            if ((o.Intensity2 != -32767)) {
                WriteAttribute(@"Intensity2", @"", System.Xml.XmlConvert.ToString(((short)(o.Intensity2))));
            }
            // ModSize here is an attribute, while in DLI and DLF points it is a child element, so
            // the same field name appears in two different XML shapes.
            if ((o.ModSize != -32767)) {
                WriteAttribute(@"ModSize", @"", System.Xml.XmlConvert.ToString(((short)(o.ModSize))));
            }
            if ((o.NOFHits != -32767)) {
                WriteAttribute(@"NOFHits", @"", System.Xml.XmlConvert.ToString(((short)(o.NOFHits))));
            }
            if ((o.NOFIncrements != -32767)) {
                WriteAttribute(@"NOFIncrements", @"", System.Xml.XmlConvert.ToString(((short)(o.NOFIncrements))));
            }
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Writes a TDLFAudiogram: a MeasCond plus a Curve of TDLFPoint elements.
        /// </summary>
        private void Write39_TDLFAudiogram(string n, string ns, global::BriteMex.Data.Audiogram.Aud100.TDLFAudiogram o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if ((!needType && (o.GetType() != typeof(global::BriteMex.Data.Audiogram.Aud100.TDLFAudiogram)))) {
                throw this.CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"TDLFAudiogram", @"urn:schemas-jaldera-com:aud100");
            this.Write26_TMeasCond(@"MeasCond", @"urn:schemas-jaldera-com:aud100", o.MeasCond, false, false);
            global::BriteMex.Data.Audiogram.AudCommon.TDLFPoint24 ia = ((global::BriteMex.Data.Audiogram.AudCommon.TDLFPoint24)(o.Curve));
            if ((((global::BriteMex.Data.Audiogram.AudCommon.TDLFPoint24)(ia)) != null)) {
                WriteStartElement(@"Curve", @"urn:schemas-jaldera-com:aud100", null, false);
                for (int ib = 0; (ib < ia.Count); ib = (ib + 1)) {
                    this.Write38_TDLFPoint(@"TDLFPoint", @"urn:schemas-jaldera-com:aud100", ((global::BriteMex.Data.Audiogram.AudCommon.TDLFPoint)(ia[ib])), true, false);
                }
                WriteEndElement();
            }
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Writes a TDLFPoint: four optional short attributes, then ModSize and Status as child
        /// elements that are always written. A ModSize of -32767 therefore appears as the text
        /// -32767. In TDLIPoint, both children are optional.
        /// </summary>
        private void Write38_TDLFPoint(string n, string ns, global::BriteMex.Data.Audiogram.AudCommon.TDLFPoint o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if ((!needType && (o.GetType() != typeof(global::BriteMex.Data.Audiogram.AudCommon.TDLFPoint)))) {
                throw this.CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"TDLFPoint", @"urn:schemas-jaldera-com:aud100");
            if ((o.Freq1 != -32767)) {
                WriteAttribute(@"Freq1", @"", System.Xml.XmlConvert.ToString(((short)(o.Freq1))));
            }
            if ((o.Intensity1 != -32767)) {
                WriteAttribute(@"Intensity1", @"", System.Xml.XmlConvert.ToString(((short)(o.Intensity1))));
            }
            if ((o.Freq2 != -32767)) {
                WriteAttribute(@"Freq2", @"", System.Xml.XmlConvert.ToString(((short)(o.Freq2))));
            }
            if ((o.Intensity2 != -32767)) {
                WriteAttribute(@"Intensity2", @"", System.Xml.XmlConvert.ToString(((short)(o.Intensity2))));
            }
            // ModSize is written as raw XmlConvert text, and -32767 is not filtered here.
            WriteElementStringRaw(@"ModSize", @"urn:schemas-jaldera-com:aud100", System.Xml.XmlConvert.ToString(((short)(o.ModSize))));
            // Status uses WriteElementString, which escapes its text, and is written whatever its
            // value. An undefined status throws inside Write28.
            WriteElementString(@"Status", @"urn:schemas-jaldera-com:aud100", this.Write28_TPointStatus(((global::BriteMex.Data.Audiogram.AudCommon.TPointStatus)(o.Status))));
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Aud100 TPointStatus switch, shared by Write29 for tone points and by Write36 and Write38
        /// for DLI and DLF points.
        /// </summary>
        private string Write28_TPointStatus(global::BriteMex.Data.Audiogram.AudCommon.TPointStatus v) {
            string s = null;
            switch (v) {
                case global::BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_Unknown:
                    s = @"ps_Unknown";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_NoStatus:
                    s = @"ps_NoStatus";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_AlwaysResponse:
                    s = @"ps_AlwaysResponse";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_NoResponse:
                    s = @"ps_NoResponse";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_NotMeasureable:
                    s = @"ps_NotMeasureable";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_DidNotTest:
                    s = @"ps_DidNotTest";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_CouldNotTest:
                    s = @"ps_CouldNotTest";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_User1:
                    s = @"ps_User1";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_User2:
                    s = @"ps_User2";
                    break;
                case global::BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_User3:
                    s = @"ps_User3";
                    break;
                default:
                    throw this.CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), @"BriteMex.Data.Audiogram.AudCommon.TPointStatus");
            }
            return s;
        }
        
        /// <summary>
        /// Writes a TDLIAudiogram: a MeasCond plus a Curve of TDLIPoint elements.
        /// </summary>
        private void Write37_TDLIAudiogram(string n, string ns, global::BriteMex.Data.Audiogram.Aud100.TDLIAudiogram o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if ((!needType && (o.GetType() != typeof(global::BriteMex.Data.Audiogram.Aud100.TDLIAudiogram)))) {
                throw this.CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"TDLIAudiogram", @"urn:schemas-jaldera-com:aud100");
            this.Write26_TMeasCond(@"MeasCond", @"urn:schemas-jaldera-com:aud100", o.MeasCond, false, false);
            global::BriteMex.Data.Audiogram.AudCommon.TDLIPoint24 ia = ((global::BriteMex.Data.Audiogram.AudCommon.TDLIPoint24)(o.Curve));
            if ((((global::BriteMex.Data.Audiogram.AudCommon.TDLIPoint24)(ia)) != null)) {
                WriteStartElement(@"Curve", @"urn:schemas-jaldera-com:aud100", null, false);
                for (int ib = 0; (ib < ia.Count); ib = (ib + 1)) {
                    this.Write36_TDLIPoint(@"TDLIPoint", @"urn:schemas-jaldera-com:aud100", ((global::BriteMex.Data.Audiogram.AudCommon.TDLIPoint)(ia[ib])), true, false);
                }
                WriteEndElement();
            }
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Writes a TDLIPoint: four optional short attributes, then optional ModSize and Status
        /// child elements.
        /// </summary>
        private void Write36_TDLIPoint(string n, string ns, global::BriteMex.Data.Audiogram.AudCommon.TDLIPoint o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if ((!needType && (o.GetType() != typeof(global::BriteMex.Data.Audiogram.AudCommon.TDLIPoint)))) {
                throw this.CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"TDLIPoint", @"urn:schemas-jaldera-com:aud100");
            if ((o.Freq1 != -32767)) {
                WriteAttribute(@"Freq1", @"", System.Xml.XmlConvert.ToString(((short)(o.Freq1))));
            }
            if ((o.Intensity1 != -32767)) {
                WriteAttribute(@"Intensity1", @"", System.Xml.XmlConvert.ToString(((short)(o.Intensity1))));
            }
            if ((o.Freq2 != -32767)) {
                WriteAttribute(@"Freq2", @"", System.Xml.XmlConvert.ToString(((short)(o.Freq2))));
            }
            if ((o.Intensity2 != -32767)) {
                WriteAttribute(@"Intensity2", @"", System.Xml.XmlConvert.ToString(((short)(o.Intensity2))));
            }
            // Unlike TDLFPoint, ModSize is dropped here when it equals -32767.
            if ((o.ModSize != -32767)) {
                WriteElementStringRaw(@"ModSize", @"urn:schemas-jaldera-com:aud100", System.Xml.XmlConvert.ToString(((short)(o.ModSize))));
            }
            // Status is left out when its underlying value is 1. Tone points leave it out at 0,
            // and DLF points never leave it out, so a status with value 0 is written here.
            if ((o.Status != ((global::BriteMex.Data.Audiogram.AudCommon.TPointStatus)(1)))) {
                WriteElementString(@"Status", @"urn:schemas-jaldera-com:aud100", this.Write28_TPointStatus(((global::BriteMex.Data.Audiogram.AudCommon.TPointStatus)(o.Status))));
            }
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Writes a TStengerAudiogram: a MeasCond plus a TTonePoint24 Curve whose points go through
        /// Write29.
        /// </summary>
        private void Write35_TStengerAudiogram(string n, string ns, global::BriteMex.Data.Audiogram.Aud100.TStengerAudiogram o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if ((!needType && (o.GetType() != typeof(global::BriteMex.Data.Audiogram.Aud100.TStengerAudiogram)))) {
                throw this.CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"TStengerAudiogram", @"urn:schemas-jaldera-com:aud100");
            this.Write26_TMeasCond(@"MeasCond", @"urn:schemas-jaldera-com:aud100", o.MeasCond, false, false);
            global::BriteMex.Data.Audiogram.AudCommon.TTonePoint24 ia = ((global::BriteMex.Data.Audiogram.AudCommon.TTonePoint24)(o.Curve));
            if ((((global::BriteMex.Data.Audiogram.AudCommon.TTonePoint24)(ia)) != null)) {
                WriteStartElement(@"Curve", @"urn:schemas-jaldera-com:aud100", null, false);
                for (int ib = 0; (ib < ia.Count); ib = (ib + 1)) {
                    this.Write29_TTonePoint(@"TTonePoint", @"urn:schemas-jaldera-com:aud100", ((global::BriteMex.Data.Audiogram.AudCommon.TTonePoint)(ia[ib])), true, false);
                }
                WriteEndElement();
            }
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Aud100 TTonePoint writer, shared by the ToneTHR, ToneMCL, ToneUCL, ABLB and Stenger
        /// audiograms. Its rules match Write14 and Write62: -32767 drops a short attribute, and
        /// Status is dropped at underlying value 0.
        /// </summary>
        private void Write29_TTonePoint(string n, string ns, global::BriteMex.Data.Audiogram.AudCommon.TTonePoint o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if ((!needType && (o.GetType() != typeof(global::BriteMex.Data.Audiogram.AudCommon.TTonePoint)))) {
                throw this.CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"TTonePoint", @"urn:schemas-jaldera-com:aud100");
            if ((o.Freq1 != -32767)) {
                WriteAttribute(@"Freq1", @"", System.Xml.XmlConvert.ToString(((short)(o.Freq1))));
            }
            if ((o.Intensity1 != -32767)) {
                WriteAttribute(@"Intensity1", @"", System.Xml.XmlConvert.ToString(((short)(o.Intensity1))));
            }
            if ((o.Freq2 != -32767)) {
                WriteAttribute(@"Freq2", @"", System.Xml.XmlConvert.ToString(((short)(o.Freq2))));
            }
            if ((o.Intensity2 != -32767)) {
                WriteAttribute(@"Intensity2", @"", System.Xml.XmlConvert.ToString(((short)(o.Intensity2))));
            }
            // The Status text comes from Write28, the same switch the DLI and DLF points use.
            if ((o.Status != ((global::BriteMex.Data.Audiogram.AudCommon.TPointStatus)(0)))) {
                WriteAttribute(@"Status", @"", this.Write28_TPointStatus(((global::BriteMex.Data.Audiogram.AudCommon.TPointStatus)(o.Status))));
            }
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Writes a TABLBAudiogram. Its curve is a TTonePoint192 collection, but each point is
        /// written by the same Write29 used for TTonePoint24 curves.
        /// </summary>
        private void Write34_TABLBAudiogram(string n, string ns, global::BriteMex.Data.Audiogram.Aud100.TABLBAudiogram o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if ((!needType && (o.GetType() != typeof(global::BriteMex.Data.Audiogram.Aud100.TABLBAudiogram)))) {
                throw this.CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"TABLBAudiogram", @"urn:schemas-jaldera-com:aud100");
            this.Write26_TMeasCond(@"MeasCond", @"urn:schemas-jaldera-com:aud100", o.MeasCond, false, false);
            // Count bounds the loop, so each point in the collection becomes exactly one
            // TTonePoint element.
            global::BriteMex.Data.Audiogram.AudCommon.TTonePoint192 ia = ((global::BriteMex.Data.Audiogram.AudCommon.TTonePoint192)(o.Curve));
            if ((((global::BriteMex.Data.Audiogram.AudCommon.TTonePoint192)(ia)) != null)) {
                WriteStartElement(@"Curve", @"urn:schemas-jaldera-com:aud100", null, false);
                for (int ib = 0; (ib < ia.Count); ib = (ib + 1)) {
                    this.Write29_TTonePoint(@"TTonePoint", @"urn:schemas-jaldera-com:aud100", ((global::BriteMex.Data.Audiogram.AudCommon.TTonePoint)(ia[ib])), true, false);
                }
                WriteEndElement();
            }
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Writes a TToneUCLAudiogram, with the same structure as Write31 and Write32.
        /// </summary>
        private void Write33_TToneUCLAudiogram(string n, string ns, global::BriteMex.Data.Audiogram.Aud100.TToneUCLAudiogram o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if ((!needType && (o.GetType() != typeof(global::BriteMex.Data.Audiogram.Aud100.TToneUCLAudiogram)))) {
                throw this.CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"TToneUCLAudiogram", @"urn:schemas-jaldera-com:aud100");
            this.Write26_TMeasCond(@"MeasCond", @"urn:schemas-jaldera-com:aud100", o.MeasCond, false, false);
            global::BriteMex.Data.Audiogram.AudCommon.TTonePoint24 ia = ((global::BriteMex.Data.Audiogram.AudCommon.TTonePoint24)(o.Curve));
            if ((((global::BriteMex.Data.Audiogram.AudCommon.TTonePoint24)(ia)) != null)) {
                WriteStartElement(@"Curve", @"urn:schemas-jaldera-com:aud100", null, false);
                for (int ib = 0; (ib < ia.Count); ib = (ib + 1)) {
                    this.Write29_TTonePoint(@"TTonePoint", @"urn:schemas-jaldera-com:aud100", ((global::BriteMex.Data.Audiogram.AudCommon.TTonePoint)(ia[ib])), true, false);
                }
                WriteEndElement();
            }
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Writes a TToneMCLAudiogram, with the same structure as Write31 and Write33.
        /// </summary>
        private void Write32_TToneMCLAudiogram(string n, string ns, global::BriteMex.Data.Audiogram.Aud100.TToneMCLAudiogram o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if ((!needType && (o.GetType() != typeof(global::BriteMex.Data.Audiogram.Aud100.TToneMCLAudiogram)))) {
                throw this.CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"TToneMCLAudiogram", @"urn:schemas-jaldera-com:aud100");
            this.Write26_TMeasCond(@"MeasCond", @"urn:schemas-jaldera-com:aud100", o.MeasCond, false, false);
            global::BriteMex.Data.Audiogram.AudCommon.TTonePoint24 ia = ((global::BriteMex.Data.Audiogram.AudCommon.TTonePoint24)(o.Curve));
            if ((((global::BriteMex.Data.Audiogram.AudCommon.TTonePoint24)(ia)) != null)) {
                WriteStartElement(@"Curve", @"urn:schemas-jaldera-com:aud100", null, false);
                for (int ib = 0; (ib < ia.Count); ib = (ib + 1)) {
                    this.Write29_TTonePoint(@"TTonePoint", @"urn:schemas-jaldera-com:aud100", ((global::BriteMex.Data.Audiogram.AudCommon.TTonePoint)(ia[ib])), true, false);
                }
                WriteEndElement();
            }
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Aud100 TToneTHRAudiogram writer, used by the ToneTHRAudiogram block of Write65. It
        /// writes the same type as Write16 and Write64, differing only in the namespace it passes
        /// to the element, MeasCond, Curve and point writers.
        /// </summary>
        private void Write31_TToneTHRAudiogram(string n, string ns, global::BriteMex.Data.Audiogram.Aud100.TToneTHRAudiogram o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if ((!needType && (o.GetType() != typeof(global::BriteMex.Data.Audiogram.Aud100.TToneTHRAudiogram)))) {
                throw this.CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"TToneTHRAudiogram", @"urn:schemas-jaldera-com:aud100");
            this.Write26_TMeasCond(@"MeasCond", @"urn:schemas-jaldera-com:aud100", o.MeasCond, false, false);
            global::BriteMex.Data.Audiogram.AudCommon.TTonePoint24 ia = ((global::BriteMex.Data.Audiogram.AudCommon.TTonePoint24)(o.Curve));
            if ((((global::BriteMex.Data.Audiogram.AudCommon.TTonePoint24)(ia)) != null)) {
                WriteStartElement(@"Curve", @"urn:schemas-jaldera-com:aud100", null, false);
                for (int ib = 0; (ib < ia.Count); ib = (ib + 1)) {
                    this.Write29_TTonePoint(@"TTonePoint", @"urn:schemas-jaldera-com:aud100", ((global::BriteMex.Data.Audiogram.AudCommon.TTonePoint)(ia[ib])), true, false);
                }
                WriteEndElement();
            }
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Required override of the base class. This writer registers no callbacks, so every type
        /// it meets has to be handled by the explicit methods above.
        /// </summary>
        protected override void InitCallbacks() {
        }
    }
}
