/*
 * Turns XML into speech UCL audiogram objects, covering the measurement conditions and the
 * speech-point curve, plus several enum types these readers use. Read48_TSpeechUCLAudiogram walks
 * the element's children: it hands a MeasCond child to Read26_TMeasCond and reads each
 * TSpeechPoint inside Curve through Read44_TSpeechPoint, adding the results to one list. The point
 * and condition readers take their values only from attributes, and report any child content as
 * unknown. The string readers map an attribute's text to an enum member by an exact,
 * case-sensitive match and throw on anything else. All of them share the base class's Reader
 * cursor, so each must leave it just past the element it read.
 */
using System.Xml.Serialization;

namespace BriteMex.Data.Audiogram.Aurical_Aud100_8 {
    /// <remarks/>
    public partial class XmlSerializationReader1: System.Xml.Serialization.XmlSerializationReader {

        /// <summary>
        /// Matches the text exactly and case-sensitively, so "ta_reim" or " ta_Reim" with a space
        /// does not match ta_Reim and ends in the default branch.
        /// </summary>
        private global::BriteMex.Data.Audiogram.AudCommon.TAUXParm Read52_TAUXParm(string s) {
            switch (s) {
                case @"ta_Unknown": return global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_Unknown;
                case @"ta_NoAUXParm": return global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_NoAUXParm;
                case @"ta_MonoSyllabicWords": return global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_MonoSyllabicWords;
                case @"ta_MultiSyllabicWords": return global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_MultiSyllabicWords;
                case @"ta_DichoticWords": return global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_DichoticWords;
                case @"ta_Freiburger": return global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_Freiburger;
                case @"ta_Reim": return global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_Reim;
                case @"ta_Numerals": return global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_Numerals;
                case @"ta_SpondaicWords": return global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_SpondaicWords;
                case @"ta_ConversationalSpeech": return global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_ConversationalSpeech;
                case @"ta_PhoneticallyBalanced": return global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_PhoneticallyBalanced;
                case @"ta_SentenceMaterial": return global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_SentenceMaterial;
                case @"ta_BodyParts": return global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_BodyParts;
                case @"ta_User1": return global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_User1;
                case @"ta_User2": return global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_User2;
                case @"ta_User3": return global::BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_User3;
                // Any text without a case, including an empty string or a value such as
                // "ta_User4", throws the exception the base class builds for an unknown enum
                // constant, and this stops the whole deserialization.
                default: throw CreateUnknownConstantException(s, typeof(global::BriteMex.Data.Audiogram.AudCommon.TAUXParm));
            }
        }

        /// <summary>
        /// Maps signal-type text to a TSignalType member by an exact, case-sensitive match. The
        /// condition reader in this file calls Read18_TSignalType for its SignalType attributes,
        /// not this method.
        /// </summary>
        private global::BriteMex.Data.Audiogram.AudCommon.TSignalType Read51_TSignalType(string s) {
            switch (s) {
                case @"st_Unknown": return global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_Unknown;
                case @"st_NoSignal": return global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_NoSignal;
                case @"st_Tone": return global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_Tone;
                case @"st_Warble": return global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_Warble;
                case @"st_NBN": return global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_NBN;
                case @"st_SN": return global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_SN;
                case @"st_WN": return global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_WN;
                case @"st_PN": return global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_PN;
                case @"st_AUX": return global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_AUX;
                case @"st_MIC": return global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_MIC;
                case @"st_User1": return global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_User1;
                case @"st_User2": return global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_User2;
                case @"st_User3": return global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_User3;
                case @"st_NBN_Stimulus": return global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_NBN_Stimulus;
                case @"st_FileStream_Stimulus": return global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_FileStream_Stimulus;
                case @"st_CdStream_Stimulus": return global::BriteMex.Data.Audiogram.AudCommon.TSignalType.st_CdStream_Stimulus;
                // Any text not listed above throws instead of falling back to st_Unknown. To
                // accept a new spelling, it has to be added as a case here.
                default: throw CreateUnknownConstantException(s, typeof(global::BriteMex.Data.Audiogram.AudCommon.TSignalType));
            }
        }

        /// <summary>
        /// Reads one speech UCL audiogram element and returns an object that always has a Curve
        /// list, even when the XML has no Curve, an empty Curve or a nil Curve. Returns null only
        /// when isNullable is true and the element is marked nil.
        /// </summary>
        private global::BriteMex.Data.Audiogram.Aud100.TSpeechUCLAudiogram Read48_TSpeechUCLAudiogram(bool isNullable, bool checkType) {
            // The xsi:type is read first, while the reader is still on the element's start tag,
            // before any attribute walking moves it.
            System.Xml.XmlQualifiedName xsiType = checkType ? GetXsiType() : null;
            bool isNull = false;
            // ReadNull checks for xsi:nil. When it finds it, it consumes the element, which is why
            // the method returns before it touches the reader again.
            if (isNullable) isNull = ReadNull();
            if (checkType && xsiType != null) {
                // The names are compared by reference, not by content, so a match depends on both
                // strings being the same atomized instance. A nil element with a wrong xsi:type
                // still throws here, because this check runs before the null return.
                if (!(((object)(xsiType.Name) == (object)id103_TSpeechUCLAudiogram) && ((object)(xsiType.Namespace) == (object)id79_Item))) {
                    throw CreateUnknownTypeException(xsiType);
                }
            }
            // Returns null here, after the type check and before any object is built.
            if (isNull) return null;
            global::BriteMex.Data.Audiogram.Aud100.TSpeechUCLAudiogram o = new global::BriteMex.Data.Audiogram.Aud100.TSpeechUCLAudiogram();
            // Creating the list up front keeps Curve non-null for callers on every non-nil path,
            // including an early return for an empty element.
            if (((global::BriteMex.Data.Audiogram.AudCommon.TSpeechPoint1) o.@Curve) == null) {
                o.@Curve = new global::BriteMex.Data.Audiogram.AudCommon.TSpeechPoint1();
            }
            // Marks which single-occurrence children have been read. Slot 0 stands for MeasCond,
            // so a second MeasCond element fails that test and ends up as an unknown node.
            bool[] paramsRead = new bool[2];
            // This element carries no data attributes. Each attribute other than an xmlns
            // declaration is reported through UnknownNode and then skipped.
            while (Reader.MoveToNextAttribute()) {
                if (!IsXmlnsAttribute(Reader.Name)) {
                    UnknownNode((object)o);
                }
            }
            // The reader must go back from the last attribute to the element node before
            // IsEmptyElement and ReadStartElement give correct results.
            Reader.MoveToElement();
            // A self-closing element has no children. Skip moves past it, and the object returns
            // with its default MeasCond and the empty Curve made above.
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                return o;
            }
            Reader.ReadStartElement();
            Reader.MoveToContent();
            // This counter and the saved ReaderCount go to CheckReaderCount at the bottom of the
            // loop, so the base class can notice a loop that no longer moves the reader forward.
            int whileIterations2 = 0;
            int readerCount2 = ReaderCount;
            // Runs until the parent's end tag. It also stops at None, so a document that ends
            // early leaves the loop instead of spinning.
            while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                    // The condition reader is called with isNullable false, so an xsi:nil on
                    // MeasCond is not honoured here. The xsi:type is still checked.
                    if (!(paramsRead[0]) && ((object) Reader.LocalName == (object)id35_MeasCond && (object) Reader.NamespaceURI == (object)id79_Item)) {
                        o.@MeasCond = Read26_TMeasCond(false, true);
                        paramsRead[0] = true;
                    }
                    else if (((object) Reader.LocalName == (object)id36_Curve && (object) Reader.NamespaceURI == (object)id79_Item)) {
                        // A nil Curve is consumed by ReadNull and leaves the empty list made
                        // earlier, not a null. Curve has no paramsRead guard, so several Curve
                        // elements all add their points to the same list, in document order.
                        if (!ReadNull()) {
                            if (((global::BriteMex.Data.Audiogram.AudCommon.TSpeechPoint1) o.@Curve) == null) {
                                o.@Curve = new global::BriteMex.Data.Audiogram.AudCommon.TSpeechPoint1();
                            }
                            // Points are added to the existing list object, not to a fresh one, so
                            // anything already in Curve stays there.
                            global::BriteMex.Data.Audiogram.AudCommon.TSpeechPoint1 curve = (global::BriteMex.Data.Audiogram.AudCommon.TSpeechPoint1)o.@Curve;
                            // An empty Curve element adds nothing. Skip moves past it, and the
                            // outer loop then goes on with the next sibling.
                            if (Reader.IsEmptyElement) {
                                Reader.Skip();
                            }
                            else {
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int whileIterations3 = 0;
                                int readerCount3 = ReaderCount;
                                // Inner loop over the Curve element's children, ending at the
                                // Curve end tag. It has its own counters, so the outer loop's
                                // progress check stays separate.
                                while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                                    if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                        // Only TSpeechPoint elements in the expected namespace
                                        // become points. Any other child element, text or comment
                                        // goes to UnknownNode and is skipped.
                                        if ((object) Reader.LocalName == (object)id104_TSpeechPoint && (object) Reader.NamespaceURI == (object)id79_Item) {
                                            if (curve == null) {
                                                Reader.Skip();
                                            }
                                            else {
                                                ((global::NorsaVel.BinarySerializer.ListHelperBase)curve).Add(Read44_TSpeechPoint(true, true));
                                            }
                                        }
                                        else {
                                            // The second argument only names the expected element
                                            // for the unknown-node report. It does not change how
                                            // the node is skipped.
                                            UnknownNode(null, @"urn:schemas-jaldera-com:aud100:TSpeechPoint");
                                        }
                                    }
                                    else {
                                        UnknownNode(null, @"urn:schemas-jaldera-com:aud100:TSpeechPoint");
                                    }
                                    Reader.MoveToContent();
                                    // Checks that this pass of the inner loop moved the reader,
                                    // which guards against looping forever on a node that is never
                                    // consumed.
                                    CheckReaderCount(ref whileIterations3, ref readerCount3);
                                }
                                // Consumes the Curve end tag, so the outer loop resumes at the
                                // next child of the audiogram element.
                                ReadEndElement();
                            }
                        }
                    }
                    else {
                        // Elements other than MeasCond and Curve, and a repeated MeasCond, are
                        // reported with both expected names and skipped. The object keeps the
                        // first MeasCond it read.
                        UnknownNode((object)o, @"urn:schemas-jaldera-com:aud100:MeasCond, urn:schemas-jaldera-com:aud100:Curve");
                    }
                }
                else {
                    UnknownNode((object)o, @"urn:schemas-jaldera-com:aud100:MeasCond, urn:schemas-jaldera-com:aud100:Curve");
                }
                Reader.MoveToContent();
                // Checks progress for the outer loop, in the same way as the inner one.
                CheckReaderCount(ref whileIterations2, ref readerCount2);
            }
            // Consumes the audiogram's end tag. The caller then finds the reader on the node after
            // this element.
            ReadEndElement();
            return o;
        }

        /// <summary>
        /// Reads one speech point. All four values come from attributes, so a point with no
        /// attributes keeps each field at the type's default value.
        /// </summary>
        private global::BriteMex.Data.Audiogram.AudCommon.TSpeechPoint Read44_TSpeechPoint(bool isNullable, bool checkType) {
            System.Xml.XmlQualifiedName xsiType = checkType ? GetXsiType() : null;
            bool isNull = false;
            // The curve loop calls this with isNullable true. A nil TSpeechPoint therefore returns
            // null, and that null is what gets added to the Curve list.
            if (isNullable) isNull = ReadNull();
            if (checkType && xsiType != null) {
                if (!(((object)(xsiType.Name) == (object)id104_TSpeechPoint) && ((object)(xsiType.Namespace) == (object)id79_Item))) {
                    throw CreateUnknownTypeException(xsiType);
                }
            }
            // As in the audiogram reader, a wrong xsi:type throws before a nil element returns
            // null.
            if (isNull) return null;
            global::BriteMex.Data.Audiogram.AudCommon.TSpeechPoint o = new global::BriteMex.Data.Audiogram.AudCommon.TSpeechPoint();
            // One flag per attribute in the order Intensity1, Intensity2, ScorePct, Words. A flag
            // that is already set makes a matching name fall through to the unknown-attribute
            // branch.
            bool[] paramsRead = new bool[4];
            while (Reader.MoveToNextAttribute()) {
                if (!(paramsRead[0]) && ((object) Reader.LocalName == (object)id39_Intensity1 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    // XmlConvert.ToInt16 accepts only whole numbers from -32768 to 32767. For
                    // example, "40000" throws an OverflowException and "12.5" throws a
                    // FormatException, and either one aborts the read.
                    o.@Intensity1 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[0] = true;
                }
                else if (!(paramsRead[1]) && ((object) Reader.LocalName == (object)id41_Intensity2 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    o.@Intensity2 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[1] = true;
                }
                else if (!(paramsRead[2]) && ((object) Reader.LocalName == (object)id105_ScorePct && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    o.@ScorePct = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[2] = true;
                }
                else if (!(paramsRead[3]) && ((object) Reader.LocalName == (object)id106_Words && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    o.@Words = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[3] = true;
                }
                else if (!IsXmlnsAttribute(Reader.Name)) {
                    // Unrecognised attributes, other than xmlns declarations, are reported with
                    // the list of expected names. They do not stop the read.
                    UnknownNode((object)o, @":Intensity1, :Intensity2, :ScorePct, :Words");
                }
            }
            Reader.MoveToElement();
            // Most points are expected to be self-closing, since all their data sits in
            // attributes. The point is returned right after Skip.
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                return o;
            }
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int whileIterations4 = 0;
            int readerCount4 = ReaderCount;
            // A point element has no known children. Every child node is reported as unknown and
            // skipped, so content placed there is dropped and not stored.
            while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                    UnknownNode((object)o, @"");
                }
                else {
                    UnknownNode((object)o, @"");
                }
                Reader.MoveToContent();
                CheckReaderCount(ref whileIterations4, ref readerCount4);
            }
            // Consumes the point's end tag and leaves the reader on the next sibling inside Curve.
            ReadEndElement();
            return o;
        }

        /// <summary>
        /// Reads a measurement-condition element into a TMeasCond. Its 34 attributes come in pairs
        /// ending in 1 and 2, and each is parsed into a short or an enum. A missing attribute
        /// leaves its field at the default.
        /// </summary>
        private global::BriteMex.Data.Audiogram.Aud100.TMeasCond Read26_TMeasCond(bool isNullable, bool checkType) {
            System.Xml.XmlQualifiedName xsiType = checkType ? GetXsiType() : null;
            bool isNull = false;
            if (isNullable) isNull = ReadNull();
            if (checkType && xsiType != null) {
                if (!(((object)(xsiType.Name) == (object)id43_TMeasCond) && ((object)(xsiType.Namespace) == (object)id79_Item))) {
                    throw CreateUnknownTypeException(xsiType);
                }
            }
            if (isNull) return null;
            global::BriteMex.Data.Audiogram.Aud100.TMeasCond o = new global::BriteMex.Data.Audiogram.Aud100.TMeasCond();
            // Holds 34 flags, one per attribute, in the order of the branches below. If an
            // attribute is added, this size and the index it uses must both match the new branch.
            bool[] paramsRead = new bool[34];
            // The attributes are checked in a chain where the first match wins. Every branch tests
            // both the local name and the namespace by reference.
            while (Reader.MoveToNextAttribute()) {
                if (!(paramsRead[0]) && ((object) Reader.LocalName == (object)id44_SignalType1 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    // The enum readers Read18 to Read25 throw on text they do not recognise. One
                    // bad attribute value therefore fails the whole condition and, through it, the
                    // audiogram that contains it.
                    o.@SignalType1 = Read18_TSignalType(Reader.Value);
                    paramsRead[0] = true;
                }
                else if (!(paramsRead[1]) && ((object) Reader.LocalName == (object)id45_SignalType2 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    o.@SignalType2 = Read18_TSignalType(Reader.Value);
                    paramsRead[1] = true;
                }
                else if (!(paramsRead[2]) && ((object) Reader.LocalName == (object)id46_WarbleModFreq1 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    // The numeric attributes all use ToInt16, so their values must be whole
                    // numbers within the short range. Decimals or larger values throw, they are
                    // not rounded or clamped.
                    o.@WarbleModFreq1 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[2] = true;
                }
                else if (!(paramsRead[3]) && ((object) Reader.LocalName == (object)id47_WarbleModFreq2 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    o.@WarbleModFreq2 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[3] = true;
                }
                else if (!(paramsRead[4]) && ((object) Reader.LocalName == (object)id48_WarbleModSize1 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    o.@WarbleModSize1 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[4] = true;
                }
                else if (!(paramsRead[5]) && ((object) Reader.LocalName == (object)id49_WarbleModSize2 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    o.@WarbleModSize2 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[5] = true;
                }
                else if (!(paramsRead[6]) && ((object) Reader.LocalName == (object)id50_AUXParm1 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    // Both AUXParm attributes go through Read19_TAUXParm, not through
                    // Read52_TAUXParm in this file.
                    o.@AUXParm1 = Read19_TAUXParm(Reader.Value);
                    paramsRead[6] = true;
                }
                else if (!(paramsRead[7]) && ((object) Reader.LocalName == (object)id51_AUXParm2 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    o.@AUXParm2 = Read19_TAUXParm(Reader.Value);
                    paramsRead[7] = true;
                }
                else if (!(paramsRead[8]) && ((object) Reader.LocalName == (object)id52_SignalOutput1 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    o.@SignalOutput1 = Read20_TSignalOutput(Reader.Value);
                    paramsRead[8] = true;
                }
                else if (!(paramsRead[9]) && ((object) Reader.LocalName == (object)id53_SignalOutput2 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    o.@SignalOutput2 = Read20_TSignalOutput(Reader.Value);
                    paramsRead[9] = true;
                }
                else if (!(paramsRead[10]) && ((object) Reader.LocalName == (object)id54_PresentType1 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    o.@PresentType1 = Read21_TPresentType(Reader.Value);
                    paramsRead[10] = true;
                }
                else if (!(paramsRead[11]) && ((object) Reader.LocalName == (object)id55_PresentType2 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    o.@PresentType2 = Read21_TPresentType(Reader.Value);
                    paramsRead[11] = true;
                }
                else if (!(paramsRead[12]) && ((object) Reader.LocalName == (object)id56_PulseModFreq1 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    o.@PulseModFreq1 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[12] = true;
                }
                else if (!(paramsRead[13]) && ((object) Reader.LocalName == (object)id57_PulseModFreq2 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    o.@PulseModFreq2 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[13] = true;
                }
                else if (!(paramsRead[14]) && ((object) Reader.LocalName == (object)id58_PulseDutyCycle1 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    o.@PulseDutyCycle1 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[14] = true;
                }
                else if (!(paramsRead[15]) && ((object) Reader.LocalName == (object)id59_PulseDutyCycle2 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    o.@PulseDutyCycle2 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[15] = true;
                }
                else if (!(paramsRead[16]) && ((object) Reader.LocalName == (object)id60_AMModSize1 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    o.@AMModSize1 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[16] = true;
                }
                else if (!(paramsRead[17]) && ((object) Reader.LocalName == (object)id61_AMModSize2 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    o.@AMModSize2 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[17] = true;
                }
                else if (!(paramsRead[18]) && ((object) Reader.LocalName == (object)id62_FMModSize1 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    o.@FMModSize1 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[18] = true;
                }
                else if (!(paramsRead[19]) && ((object) Reader.LocalName == (object)id63_FMModSize2 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    o.@FMModSize2 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[19] = true;
                }
                else if (!(paramsRead[20]) && ((object) Reader.LocalName == (object)id64_OnTime1 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    o.@OnTime1 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[20] = true;
                }
                else if (!(paramsRead[21]) && ((object) Reader.LocalName == (object)id65_OnTime2 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    o.@OnTime2 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[21] = true;
                }
                else if (!(paramsRead[22]) && ((object) Reader.LocalName == (object)id66_OffTime1 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    o.@OffTime1 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[22] = true;
                }
                else if (!(paramsRead[23]) && ((object) Reader.LocalName == (object)id67_OffTime2 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    o.@OffTime2 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[23] = true;
                }
                else if (!(paramsRead[24]) && ((object) Reader.LocalName == (object)id68_SiSiParm1 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    o.@SiSiParm1 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[24] = true;
                }
                else if (!(paramsRead[25]) && ((object) Reader.LocalName == (object)id69_SiSiParm2 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    o.@SiSiParm2 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[25] = true;
                }
                else if (!(paramsRead[26]) && ((object) Reader.LocalName == (object)id70_TransType1 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    // The transducer fields use the enum readers in this file: Read22 for
                    // TransType and Read23 for TransCalStand.
                    o.@TransType1 = Read22_TTransType(Reader.Value);
                    paramsRead[26] = true;
                }
                else if (!(paramsRead[27]) && ((object) Reader.LocalName == (object)id71_TransType2 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    o.@TransType2 = Read22_TTransType(Reader.Value);
                    paramsRead[27] = true;
                }
                else if (!(paramsRead[28]) && ((object) Reader.LocalName == (object)id72_TransCalStand1 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    o.@TransCalStand1 = Read23_TTransCalStand(Reader.Value);
                    paramsRead[28] = true;
                }
                else if (!(paramsRead[29]) && ((object) Reader.LocalName == (object)id73_TransCalStand2 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    o.@TransCalStand2 = Read23_TTransCalStand(Reader.Value);
                    paramsRead[29] = true;
                }
                else if (!(paramsRead[30]) && ((object) Reader.LocalName == (object)id74_dBWeighting1 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    o.@dBWeighting1 = Read24_TdBWeighting(Reader.Value);
                    paramsRead[30] = true;
                }
                else if (!(paramsRead[31]) && ((object) Reader.LocalName == (object)id75_dBWeighting2 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    o.@dBWeighting2 = Read24_TdBWeighting(Reader.Value);
                    paramsRead[31] = true;
                }
                else if (!(paramsRead[32]) && ((object) Reader.LocalName == (object)id76_Condition1 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    o.@Condition1 = Read25_THICondition(Reader.Value);
                    paramsRead[32] = true;
                }
                else if (!(paramsRead[33]) && ((object) Reader.LocalName == (object)id77_Condition2 && (object) Reader.NamespaceURI == (object)id2_Item)) {
                    o.@Condition2 = Read25_THICondition(Reader.Value);
                    paramsRead[33] = true;
                }
                else if (!IsXmlnsAttribute(Reader.Name)) {
                    // An unrecognised attribute, or a repeated one whose flag is already set, is
                    // reported with the full list of expected names and skipped. Reading goes on
                    // with the next attribute.
                    UnknownNode((object)o, @":SignalType1, :SignalType2, :WarbleModFreq1, :WarbleModFreq2, :WarbleModSize1, :WarbleModSize2, :AUXParm1, :AUXParm2, :SignalOutput1, :SignalOutput2, :PresentType1, :PresentType2, :PulseModFreq1, :PulseModFreq2, :PulseDutyCycle1, :PulseDutyCycle2, :AMModSize1, :AMModSize2, :FMModSize1, :FMModSize2, :OnTime1, :OnTime2, :OffTime1, :OffTime2, :SiSiParm1, :SiSiParm2, :TransType1, :TransType2, :TransCalStand1, :TransCalStand2, :dBWeighting1, :dBWeighting2, :Condition1, :Condition2");
                }
            }
            Reader.MoveToElement();
            // Most conditions are expected to be self-closing. This returns the object filled from
            // its attributes.
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                return o;
            }
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int whileIterations5 = 0;
            int readerCount5 = ReaderCount;
            // Any child content of a condition element is reported as unknown and skipped. Only
            // attributes carry data for this type.
            while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                    UnknownNode((object)o, @"");
                }
                else {
                    UnknownNode((object)o, @"");
                }
                Reader.MoveToContent();
                CheckReaderCount(ref whileIterations5, ref readerCount5);
            }
            ReadEndElement();
            return o;
        }

        /// <summary>
        /// Maps condition text to a THICondition member by an exact match. Read26_TMeasCond uses it
        /// for Condition1 and Condition2.
        /// </summary>
        private global::BriteMex.Data.Audiogram.AudCommon.THICondition Read25_THICondition(string s) {
            switch (s) {
                case @"hc_Unknown": return global::BriteMex.Data.Audiogram.AudCommon.THICondition.hc_Unknown;
                case @"hc_NoCondition": return global::BriteMex.Data.Audiogram.AudCommon.THICondition.hc_NoCondition;
                case @"hc_UnAided": return global::BriteMex.Data.Audiogram.AudCommon.THICondition.hc_UnAided;
                case @"hc_Aided1": return global::BriteMex.Data.Audiogram.AudCommon.THICondition.hc_Aided1;
                case @"hc_Aided2": return global::BriteMex.Data.Audiogram.AudCommon.THICondition.hc_Aided2;
                case @"hc_User1": return global::BriteMex.Data.Audiogram.AudCommon.THICondition.hc_User1;
                case @"hc_User2": return global::BriteMex.Data.Audiogram.AudCommon.THICondition.hc_User2;
                case @"hc_User3": return global::BriteMex.Data.Audiogram.AudCommon.THICondition.hc_User3;
                // Text without a case throws instead of falling back to hc_Unknown.
                default: throw CreateUnknownConstantException(s, typeof(global::BriteMex.Data.Audiogram.AudCommon.THICondition));
            }
        }

        /// <summary>
        /// Maps dB-weighting text to a TdBWeighting member by an exact match. It serves the
        /// dBWeighting1 and dBWeighting2 attributes.
        /// </summary>
        private global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting Read24_TdBWeighting(string s) {
            switch (s) {
                case @"dw_Unknown": return global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_Unknown;
                case @"dw_NodBWeighting": return global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_NodBWeighting;
                case @"dw_HTL": return global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_HTL;
                case @"dw_SPL": return global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_SPL;
                case @"dw_ABS": return global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_ABS;
                case @"dw_CSL": return global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_CSL;
                case @"dw_User1": return global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_User1;
                case @"dw_User2": return global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_User2;
                case @"dw_User3": return global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_User3;
                default: throw CreateUnknownConstantException(s, typeof(global::BriteMex.Data.Audiogram.AudCommon.TdBWeighting));
            }
        }

        /// <summary>
        /// Maps calibration-standard text to a TTransCalStand member by an exact match. The _FFEQ
        /// spellings are separate members and need their own cases.
        /// </summary>
        private global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand Read23_TTransCalStand(string s) {
            switch (s) {
                case @"tc_Unknown": return global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_Unknown;
                case @"tc_NoTransCalStand": return global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_NoTransCalStand;
                case @"tc_ISO389": return global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO389;
                case @"tc_ISO389_FFEQ": return global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO389_FFEQ;
                case @"tc_ISO7566": return global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO7566;
                case @"tc_ISO7566_FFEQ": return global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO7566_FFEQ;
                case @"tc_ISO8798": return global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO8798;
                case @"tc_ISO8798_FFEQ": return global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO8798_FFEQ;
                case @"tc_ISO226": return global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO226;
                case @"tc_ISO226_FFEQ": return global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO226_FFEQ;
                case @"tc_ANSIS36": return global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ANSIS36;
                case @"tc_ANSIS36_FFEQ": return global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ANSIS36_FFEQ;
                case @"tc_User1": return global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_User1;
                case @"tc_User2": return global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_User2;
                case @"tc_User3": return global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_User3;
                default: throw CreateUnknownConstantException(s, typeof(global::BriteMex.Data.Audiogram.AudCommon.TTransCalStand));
            }
        }

        /// <summary>
        /// Maps transducer-type text to a TTransType member by an exact, case-sensitive match. Any
        /// other spelling throws at the default branch.
        /// </summary>
        private global::BriteMex.Data.Audiogram.AudCommon.TTransType Read22_TTransType(string s) {
            switch (s) {
                case @"tt_Unknown": return global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_Unknown;
                case @"tt_NoTransType": return global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_NoTransType;
                case @"tt_TDH39": return global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_TDH39;
                case @"tt_HDA200": return global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_HDA200;
                case @"tt_EARTONE3A": return global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_EARTONE3A;
                case @"tt_DT48": return global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_DT48;
                case @"tt_TDH49": return global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_TDH49;
                case @"tt_B71": return global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_B71;
                case @"tt_B72": return global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_B72;
                case @"tt_Beoton": return global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_Beoton;
                case @"tt_Holmberg": return global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_Holmberg;
                case @"tt_User1": return global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_User1;
                case @"tt_User2": return global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_User2;
                case @"tt_User3": return global::BriteMex.Data.Audiogram.AudCommon.TTransType.tt_User3;
                default: throw CreateUnknownConstantException(s, typeof(global::BriteMex.Data.Audiogram.AudCommon.TTransType));
            }
        }

        /// <summary>
        /// Maps presentation-type text to a TPresentType member. The case "pt_Continuos" must match
        /// the XML text exactly as written, so a differently spelled value throws.
        /// </summary>
        private global::BriteMex.Data.Audiogram.AudCommon.TPresentType Read21_TPresentType(string s) {
            switch (s) {
                case @"pt_Unknown": return global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_Unknown;
                case @"pt_NoPresentType": return global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_NoPresentType;
                case @"pt_Continuos": return global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_Continuos;
                case @"pt_Pulse": return global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_Pulse;
                case @"pt_ABLB": return global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_ABLB;
                case @"pt_AM": return global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_AM;
                case @"pt_FM": return global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_FM;
                case @"pt_Impulse": return global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_Impulse;
                case @"pt_SiSi": return global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_SiSi;
                case @"pt_User1": return global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_User1;
                case @"pt_User2": return global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_User2;
                case @"pt_User3": return global::BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_User3;
                // Like every enum reader here, it raises the base class's unknown-constant
                // exception for unmatched text, including an empty attribute value.
                default: throw CreateUnknownConstantException(s, typeof(global::BriteMex.Data.Audiogram.AudCommon.TPresentType));
            }
        }
    }
}
