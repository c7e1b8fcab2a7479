/*
 * Reads one XML dialect of audiogram data back into objects by extending the framework's
 * XmlSerializationReader with hand-written read routines for the Aud100 audiogram types. The three
 * string-to-enum readers turn attribute or element text into TSignalOutput, TAUXParm and
 * TSignalType values. The object readers all follow one cursor protocol: check xsi:type and
 * xsi:nil, create the object, reject extra attributes, then walk child elements until the matching
 * end tag. The speech, decay and SiSi audiogram readers hand each MeasCond child to
 * Read26_TMeasCond and append each point inside Curve through a per-point reader. Each reader
 * leaves the shared Reader just past its own element, so the caller can carry on with the next
 * sibling.
 */
using System.Xml.Serialization;
using System.Xml;
namespace BriteMex.Data.Audiogram.Aurical_Aud100_8 {
    public partial class XmlSerializationReader1 : System.Xml.Serialization.XmlSerializationReader {
    
    /// <summary>
    /// Maps the exact text of a TSignalOutput member name to that member. The match is ordinal and
    /// case-sensitive, so "so_ACL" gives so_ACL, while "so_acl" or " so_ACL" with a leading space
    /// falls through to the default branch.
    /// </summary>
    private BriteMex.Data.Audiogram.AudCommon.TSignalOutput Read20_TSignalOutput(string s) {
            switch (s) {
                case @"so_Unknown": return BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_Unknown;
                case @"so_NoSignalOutput": return BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_NoSignalOutput;
                case @"so_ACL": return BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_ACL;
                case @"so_ACR": return BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_ACR;
                case @"so_ACBin": return BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_ACBin;
                case @"so_BCL": return BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_BCL;
                case @"so_BCR": return BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_BCR;
                case @"so_BCBin": return BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_BCBin;
                case @"so_FFL": return BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_FFL;
                case @"so_FFR": return BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_FFR;
                case @"so_FFBin": return BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_FFBin;
                case @"so_IPL": return BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_IPL;
                case @"so_IPR": return BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_IPR;
                case @"so_IPBin": return BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_IPBin;
                case @"so_User1": return BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_User1;
                case @"so_User2": return BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_User2;
                case @"so_User3": return BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_User3;
                // Any other text, including an empty string, raises the base class's
                // unknown-constant exception, which carries the rejected text and the enum type,
                // so bad input stops the whole read instead of yielding a default member.
                default: throw CreateUnknownConstantException(s, typeof(BriteMex.Data.Audiogram.AudCommon.TSignalOutput));
            }
        }
        
        /// <summary>
        /// Same exact-name mapping for TAUXParm: each of the sixteen listed names returns its
        /// member, and the match is case-sensitive.
        /// </summary>
        private BriteMex.Data.Audiogram.AudCommon.TAUXParm Read19_TAUXParm(string s) {
            switch (s) {
                case @"ta_Unknown": return BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_Unknown;
                case @"ta_NoAUXParm": return BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_NoAUXParm;
                case @"ta_MonoSyllabicWords": return BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_MonoSyllabicWords;
                case @"ta_MultiSyllabicWords": return BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_MultiSyllabicWords;
                case @"ta_DichoticWords": return BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_DichoticWords;
                case @"ta_Freiburger": return BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_Freiburger;
                case @"ta_Reim": return BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_Reim;
                case @"ta_Numerals": return BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_Numerals;
                case @"ta_SpondaicWords": return BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_SpondaicWords;
                case @"ta_ConversationalSpeech": return BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_ConversationalSpeech;
                case @"ta_PhoneticallyBalanced": return BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_PhoneticallyBalanced;
                case @"ta_SentenceMaterial": return BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_SentenceMaterial;
                case @"ta_BodyParts": return BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_BodyParts;
                case @"ta_User1": return BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_User1;
                case @"ta_User2": return BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_User2;
                case @"ta_User3": return BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_User3;
                // Unlisted text throws instead of falling back to ta_Unknown, even though that
                // member exists.
                default: throw CreateUnknownConstantException(s, typeof(BriteMex.Data.Audiogram.AudCommon.TAUXParm));
            }
        }
        
        /// <summary>
        /// Exact-name mapping for TSignalType. The last three names (NBN, file-stream and CD-stream
        /// stimulus) are matched like the others; text that differs only in case or spacing still
        /// throws.
        /// </summary>
        private BriteMex.Data.Audiogram.AudCommon.TSignalType Read18_TSignalType(string s) {
            switch (s) {
                case @"st_Unknown": return BriteMex.Data.Audiogram.AudCommon.TSignalType.st_Unknown;
                case @"st_NoSignal": return BriteMex.Data.Audiogram.AudCommon.TSignalType.st_NoSignal;
                case @"st_Tone": return BriteMex.Data.Audiogram.AudCommon.TSignalType.st_Tone;
                case @"st_Warble": return BriteMex.Data.Audiogram.AudCommon.TSignalType.st_Warble;
                case @"st_NBN": return BriteMex.Data.Audiogram.AudCommon.TSignalType.st_NBN;
                case @"st_SN": return BriteMex.Data.Audiogram.AudCommon.TSignalType.st_SN;
                case @"st_WN": return BriteMex.Data.Audiogram.AudCommon.TSignalType.st_WN;
                case @"st_PN": return BriteMex.Data.Audiogram.AudCommon.TSignalType.st_PN;
                case @"st_AUX": return BriteMex.Data.Audiogram.AudCommon.TSignalType.st_AUX;
                case @"st_MIC": return BriteMex.Data.Audiogram.AudCommon.TSignalType.st_MIC;
                case @"st_User1": return BriteMex.Data.Audiogram.AudCommon.TSignalType.st_User1;
                case @"st_User2": return BriteMex.Data.Audiogram.AudCommon.TSignalType.st_User2;
                case @"st_User3": return BriteMex.Data.Audiogram.AudCommon.TSignalType.st_User3;
                case @"st_NBN_Stimulus": return BriteMex.Data.Audiogram.AudCommon.TSignalType.st_NBN_Stimulus;
                case @"st_FileStream_Stimulus": return BriteMex.Data.Audiogram.AudCommon.TSignalType.st_FileStream_Stimulus;
                case @"st_CdStream_Stimulus": return BriteMex.Data.Audiogram.AudCommon.TSignalType.st_CdStream_Stimulus;
                default: throw CreateUnknownConstantException(s, typeof(BriteMex.Data.Audiogram.AudCommon.TSignalType));
            }
        }
        
        /// <summary>
        /// Reads a TSpeechMCLAudiogram element at the reader's current position. With isNullable
        /// true, an xsi:nil element yields null. With checkType true, any xsi:type other than
        /// TSpeechMCLAudiogram in the schema namespace throws. The result always has a Curve, empty
        /// if the XML supplies no points. MeasCond is taken from the first matching child only.
        /// </summary>
        private BriteMex.Data.Audiogram.Aud100.TSpeechMCLAudiogram Read47_TSpeechMCLAudiogram(bool isNullable, bool checkType) {
            // xsi:type is read before ReadNull so that a nil element still has its declared type
            // validated before null is returned.
            System.Xml.XmlQualifiedName xsiType = checkType ? GetXsiType() : null;
            bool isNull = false;
            // When the element is marked nil, ReadNull consumes it, which is why the method can
            // return at once without further reading.
            if (isNullable) isNull = ReadNull();
            if (checkType && !(xsiType == null)) {
                // The xsi:type name and namespace are compared by reference. This only matches
                // when both strings are the same instance as the id fields, as happens with names
                // atomized in the reader's name table; equal text held in another instance would
                // count as a mismatch.
                if ((((object)xsiType.Name) != ((object)id101_TSpeechMCLAudiogram)) || (((object)xsiType.Namespace) != ((object)id79_Item))) {
                    throw CreateUnknownTypeException(xsiType);
                }
            }
            // Null is returned only after the type check, so a nil element with a wrong xsi:type
            // throws instead of returning null.
            if (isNull) return null;
            BriteMex.Data.Audiogram.Aud100.TSpeechMCLAudiogram o = new BriteMex.Data.Audiogram.Aud100.TSpeechMCLAudiogram();
            // The Curve collection is created up front, so callers get an empty collection, never
            // null, when the element is empty or has no Curve child.
            if (((object)(o.Curve)) == null) o.Curve = new BriteMex.Data.Audiogram.AudCommon.TSpeechPoint1();
            BriteMex.Data.Audiogram.AudCommon.TSpeechPoint1 a111_o_Curve = o.Curve;
            // Index 0 records that MeasCond has been read; the array size only sets how many flags
            // are available.
            bool[] paramsRead = new bool[2];
            // Every attribute other than a namespace declaration goes to UnknownNode, because this
            // type takes all of its data from child elements.
            while (Reader.MoveToNextAttribute()) {
                if (!IsXmlnsAttribute(Reader.Name)) {
                    UnknownNode((object)o);
                }
            }
            // Returns the cursor from the last attribute to the element itself; IsEmptyElement and
            // ReadStartElement below need the reader positioned on the element node.
            Reader.MoveToElement();
            // A self-closing element has no children to read: Skip moves past it and the object
            // returns with its empty Curve and MeasCond as the constructor left it.
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                return o;
            }
            // ReadStartElement steps inside the element, and MoveToContent skips whitespace,
            // comments and processing instructions so the loop starts on a real child or the end
            // tag.
            Reader.ReadStartElement();
            Reader.MoveToContent();
            // These two counters are passed to CheckReaderCount at the end of every pass, which
            // lets the base class check that each pass moves the reader forward.
            int state96 = 0;
            int state96Loop = ReaderCount;
            // Runs until the element's own end tag, or until NodeType is None at the end of input,
            // so a truncated document stops the loop instead of spinning.
            while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                    // Only the first MeasCond is taken. Once paramsRead[0] is set, a second
                    // MeasCond fails this test, does not match Curve, and goes to UnknownNode, so
                    // the first value wins.
                    if (!paramsRead[0] && ((object)Reader.LocalName == (object)id35_MeasCond && (object)Reader.NamespaceURI == (object)id79_Item)) {
                        o.MeasCond = Read26_TMeasCond(false, true);
                        paramsRead[0] = true;
                    }
                    else if ((object)Reader.LocalName == (object)id36_Curve && (object)Reader.NamespaceURI == (object)id79_Item) {
                        // Curve has no read-once flag, so several Curve children all append to the
                        // same collection. A Curve marked xsi:nil is consumed here and leaves the
                        // collection as it was.
                        if (ReadNull()) {
                            // do nothing
                        }
                        else {
                            // The object already holds a Curve from the earlier creation, so later
                            // Curve elements append to the existing collection instead of
                            // replacing it.
                            if (((object)(o.Curve)) == null) o.Curve = new BriteMex.Data.Audiogram.AudCommon.TSpeechPoint1();
                            BriteMex.Data.Audiogram.AudCommon.TSpeechPoint1 c_Curve = o.Curve;
                            // An empty Curve element adds no points and is just stepped over.
                            if (Reader.IsEmptyElement)
                            {
                                Reader.Skip();
                            }
                            else
                            {
                                // Steps inside Curve so the loop below sees each TSpeechPoint
                                // child in turn.
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int state112 = 0;
                                int state112Loop = ReaderCount;
                                // The inner loop uses its own counter pair, because
                                // CheckReaderCount tracks progress per loop.
                                while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None)
                                {
                                    if (Reader.NodeType == System.Xml.XmlNodeType.Element)
                                    {
                                        // Each TSpeechPoint child is read with nullable and type
                                        // checks on, and the result of Read44_TSpeechPoint is
                                        // handed to the collection's Add exactly as returned,
                                        // including null for a nil point.
                                        if ((object)Reader.LocalName == (object)id104_TSpeechPoint && (object)Reader.NamespaceURI == (object)id79_Item)
                                        {
                                            if (c_Curve == null) {
                                                Reader.Skip();
                                            } else c_Curve.Add(Read44_TSpeechPoint(true, true));
                                        }
                                        else {
                                            // Any other element inside Curve is reported with no
                                            // owning object; the expected-names string tells the
                                            // unknown-node handling that only TSpeechPoint belongs
                                            // here.
                                            UnknownNode((object)null, @"urn:schemas-jaldera-com:aud100:TSpeechPoint");
                                        }
                                    }
                                    else {
                                        // Text or other non-element content inside Curve goes the
                                        // same way as a foreign element.
                                        UnknownNode((object)null, @"urn:schemas-jaldera-com:aud100:TSpeechPoint");
                                    }
                                    // MoveToContent skips whitespace and comments between points,
                                    // so the loop test sees the next point or Curve's end tag.
                                    Reader.MoveToContent();
                                    CheckReaderCount(ref state112, ref state112Loop);
                                }
                                // Consumes Curve's closing tag so the outer loop continues with
                                // the sibling after Curve.
                                ReadEndElement();
                            }
                        }
                    }
                    else {
                        // Elements other than the first MeasCond or a Curve are reported against
                        // this object, listing both expected names.
                        UnknownNode((object)o, @"urn:schemas-jaldera-com:aud100:MeasCond, urn:schemas-jaldera-com:aud100:Curve");
                    }
                }
                else {
                    // Non-element content directly inside the audiogram element, such as text, is
                    // reported the same way.
                    UnknownNode((object)o, @"urn:schemas-jaldera-com:aud100:MeasCond, urn:schemas-jaldera-com:aud100:Curve");
                }
                Reader.MoveToContent();
                // Progress check for the outer loop; it needs every branch above to have moved the
                // reader past the node it looked at.
                CheckReaderCount(ref state96, ref state96Loop);
            }
            // Consumes the audiogram's own end tag, leaving the reader on whatever follows for the
            // caller.
            ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Reads a TSpeechSRTAudiogram with the same steps as the MCL reader: same xsi:type and
        /// xsi:nil handling, first MeasCond wins, and every Curve child appends TSpeechPoint items.
        /// The only differences are the expected type name and the TSpeechPoint24 collection used
        /// for Curve.
        /// </summary>
        private BriteMex.Data.Audiogram.Aud100.TSpeechSRTAudiogram Read46_TSpeechSRTAudiogram(bool isNullable, bool checkType) {
            System.Xml.XmlQualifiedName xsiType = checkType ? GetXsiType() : null;
            bool isNull = false;
            if (isNullable) isNull = ReadNull();
            if (checkType && !(xsiType == null)) {
                if ((((object)xsiType.Name) != ((object)id99_TSpeechSRTAudiogram)) || (((object)xsiType.Namespace) != ((object)id79_Item))) {
                    throw CreateUnknownTypeException(xsiType);
                }
            }
            if (isNull) return null;
            BriteMex.Data.Audiogram.Aud100.TSpeechSRTAudiogram o = new BriteMex.Data.Audiogram.Aud100.TSpeechSRTAudiogram();
            // The TSpeechPoint24 collection is created before any content is read, so an empty or
            // curve-less element still returns a non-null Curve.
            if (((object)(o.Curve)) == null) o.Curve = new BriteMex.Data.Audiogram.AudCommon.TSpeechPoint24();
            BriteMex.Data.Audiogram.AudCommon.TSpeechPoint24 a120_o_Curve = o.Curve;
            bool[] paramsRead = new bool[2];
            while (Reader.MoveToNextAttribute()) {
                if (!IsXmlnsAttribute(Reader.Name)) {
                    UnknownNode((object)o);
                }
            }
            Reader.MoveToElement();
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                return o;
            }
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int state105 = 0;
            int state105Loop = ReaderCount;
            while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                    // As in the MCL reader, paramsRead[0] lets only the first MeasCond through; a
                    // repeat goes to UnknownNode.
                    if (!paramsRead[0] && ((object)Reader.LocalName == (object)id35_MeasCond && (object)Reader.NamespaceURI == (object)id79_Item)) {
                        o.MeasCond = Read26_TMeasCond(false, true);
                        paramsRead[0] = true;
                    }
                    else if ((object)Reader.LocalName == (object)id36_Curve && (object)Reader.NamespaceURI == (object)id79_Item) {
                        // A nil Curve is consumed and skipped. Because Curve has no read-once
                        // flag, repeated Curve elements keep appending to the one collection.
                        if (ReadNull()) {
                            // do nothing
                        }
                        else {
                            if (((object)(o.Curve)) == null) o.Curve = new BriteMex.Data.Audiogram.AudCommon.TSpeechPoint24();
                            BriteMex.Data.Audiogram.AudCommon.TSpeechPoint24 c_Curve = o.Curve;
                            if (Reader.IsEmptyElement)
                            {
                                Reader.Skip();
                            }
                            else
                            {
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int state121 = 0;
                                int state121Loop = ReaderCount;
                                while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None)
                                {
                                    if (Reader.NodeType == System.Xml.XmlNodeType.Element)
                                    {
                                        // Points inside Curve are TSpeechPoint elements, read by
                                        // the same Read44_TSpeechPoint used for the MCL curve.
                                        if ((object)Reader.LocalName == (object)id104_TSpeechPoint && (object)Reader.NamespaceURI == (object)id79_Item)
                                        {
                                            if (c_Curve == null) {
                                                Reader.Skip();
                                            } else c_Curve.Add(Read44_TSpeechPoint(true, true));
                                        }
                                        else {
                                            UnknownNode((object)null, @"urn:schemas-jaldera-com:aud100:TSpeechPoint");
                                        }
                                    }
                                    else {
                                        UnknownNode((object)null, @"urn:schemas-jaldera-com:aud100:TSpeechPoint");
                                    }
                                    Reader.MoveToContent();
                                    CheckReaderCount(ref state121, ref state121Loop);
                                }
                                // Closing tag of Curve; without it the outer loop would see
                                // Curve's end tag and stop early.
                                ReadEndElement();
                            }
                        }
                    }
                    else {
                        UnknownNode((object)o, @"urn:schemas-jaldera-com:aud100:MeasCond, urn:schemas-jaldera-com:aud100:Curve");
                    }
                }
                else {
                    UnknownNode((object)o, @"urn:schemas-jaldera-com:aud100:MeasCond, urn:schemas-jaldera-com:aud100:Curve");
                }
                Reader.MoveToContent();
                CheckReaderCount(ref state105, ref state105Loop);
            }
            ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Reads a TSpeechDLAudiogram. It is the same procedure as the SRT reader, and Curve is
        /// again a TSpeechPoint24 filled through Read44_TSpeechPoint, so only the accepted xsi:type
        /// name differs.
        /// </summary>
        private BriteMex.Data.Audiogram.Aud100.TSpeechDLAudiogram Read45_TSpeechDLAudiogram(bool isNullable, bool checkType) {
            System.Xml.XmlQualifiedName xsiType = checkType ? GetXsiType() : null;
            bool isNull = false;
            if (isNullable) isNull = ReadNull();
            if (checkType && !(xsiType == null)) {
                if ((((object)xsiType.Name) != ((object)id97_TSpeechDLAudiogram)) || (((object)xsiType.Namespace) != ((object)id79_Item))) {
                    throw CreateUnknownTypeException(xsiType);
                }
            }
            if (isNull) return null;
            BriteMex.Data.Audiogram.Aud100.TSpeechDLAudiogram o = new BriteMex.Data.Audiogram.Aud100.TSpeechDLAudiogram();
            // Pre-created so the returned object's Curve is never null.
            if (((object)(o.Curve)) == null) o.Curve = new BriteMex.Data.Audiogram.AudCommon.TSpeechPoint24();
            BriteMex.Data.Audiogram.AudCommon.TSpeechPoint24 a133_o_Curve = o.Curve;
            bool[] paramsRead = new bool[2];
            while (Reader.MoveToNextAttribute()) {
                if (!IsXmlnsAttribute(Reader.Name)) {
                    UnknownNode((object)o);
                }
            }
            Reader.MoveToElement();
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                return o;
            }
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int state127 = 0;
            int state127Loop = ReaderCount;
            while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                    // First MeasCond only; it is handed to Read26_TMeasCond with nullable off, so
                    // an xsi:nil MeasCond is not turned into null by this call.
                    if (!paramsRead[0] && ((object)Reader.LocalName == (object)id35_MeasCond && (object)Reader.NamespaceURI == (object)id79_Item)) {
                        o.MeasCond = Read26_TMeasCond(false, true);
                        paramsRead[0] = true;
                    }
                    else if ((object)Reader.LocalName == (object)id36_Curve && (object)Reader.NamespaceURI == (object)id79_Item) {
                        // A Curve marked xsi:nil leaves the existing, possibly empty, collection
                        // untouched.
                        if (ReadNull()) {
                            // do nothing
                        }
                        else {
                            if (((object)(o.Curve)) == null) o.Curve = new BriteMex.Data.Audiogram.AudCommon.TSpeechPoint24();
                            BriteMex.Data.Audiogram.AudCommon.TSpeechPoint24 c_Curve = o.Curve;
                            if (Reader.IsEmptyElement)
                            {
                                Reader.Skip();
                            }
                            else
                            {
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int state134 = 0;
                                int state134Loop = ReaderCount;
                                while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None)
                                {
                                    if (Reader.NodeType == System.Xml.XmlNodeType.Element)
                                    {
                                        if ((object)Reader.LocalName == (object)id104_TSpeechPoint && (object)Reader.NamespaceURI == (object)id79_Item)
                                        {
                                            if (c_Curve == null) {
                                                Reader.Skip();
                                            } else c_Curve.Add(Read44_TSpeechPoint(true, true));
                                        }
                                        else {
                                            UnknownNode((object)null, @"urn:schemas-jaldera-com:aud100:TSpeechPoint");
                                        }
                                    }
                                    else {
                                        UnknownNode((object)null, @"urn:schemas-jaldera-com:aud100:TSpeechPoint");
                                    }
                                    Reader.MoveToContent();
                                    CheckReaderCount(ref state134, ref state134Loop);
                                }
                                ReadEndElement();
                            }
                        }
                    }
                    else {
                        UnknownNode((object)o, @"urn:schemas-jaldera-com:aud100:MeasCond, urn:schemas-jaldera-com:aud100:Curve");
                    }
                }
                else {
                    UnknownNode((object)o, @"urn:schemas-jaldera-com:aud100:MeasCond, urn:schemas-jaldera-com:aud100:Curve");
                }
                Reader.MoveToContent();
                CheckReaderCount(ref state127, ref state127Loop);
            }
            // Consumes this audiogram's end tag so the reader sits on the next sibling for the
            // caller.
            ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Reads a TDecayAudiogram. The element structure is the same as the speech audiograms, but
        /// Curve is a TDecayPoint50 whose children are TDecayPoint elements, each read by
        /// Read42_TDecayPoint.
        /// </summary>
        private BriteMex.Data.Audiogram.Aud100.TDecayAudiogram Read43_TDecayAudiogram(bool isNullable, bool checkType) {
            System.Xml.XmlQualifiedName xsiType = checkType ? GetXsiType() : null;
            bool isNull = false;
            if (isNullable) isNull = ReadNull();
            if (checkType && !(xsiType == null)) {
                if ((((object)xsiType.Name) != ((object)id95_TDecayAudiogram)) || (((object)xsiType.Namespace) != ((object)id79_Item))) {
                    throw CreateUnknownTypeException(xsiType);
                }
            }
            if (isNull) return null;
            BriteMex.Data.Audiogram.Aud100.TDecayAudiogram o = new BriteMex.Data.Audiogram.Aud100.TDecayAudiogram();
            // The TDecayPoint50 collection exists before reading starts, so empty input still
            // yields an empty, non-null Curve.
            if (((object)(o.Curve)) == null) o.Curve = new BriteMex.Data.Audiogram.AudCommon.TDecayPoint50();
            BriteMex.Data.Audiogram.AudCommon.TDecayPoint50 a146_o_Curve = o.Curve;
            bool[] paramsRead = new bool[2];
            while (Reader.MoveToNextAttribute()) {
                if (!IsXmlnsAttribute(Reader.Name)) {
                    UnknownNode((object)o);
                }
            }
            Reader.MoveToElement();
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                return o;
            }
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int state136 = 0;
            int state136Loop = ReaderCount;
            while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                    // Only the first MeasCond is read; a later one is reported as unknown.
                    if (!paramsRead[0] && ((object)Reader.LocalName == (object)id35_MeasCond && (object)Reader.NamespaceURI == (object)id79_Item)) {
                        o.MeasCond = Read26_TMeasCond(false, true);
                        paramsRead[0] = true;
                    }
                    else if ((object)Reader.LocalName == (object)id36_Curve && (object)Reader.NamespaceURI == (object)id79_Item) {
                        // A nil Curve is consumed with no points added, and repeated Curve
                        // elements append to the same collection.
                        if (ReadNull()) {
                            // do nothing
                        }
                        else {
                            if (((object)(o.Curve)) == null) o.Curve = new BriteMex.Data.Audiogram.AudCommon.TDecayPoint50();
                            BriteMex.Data.Audiogram.AudCommon.TDecayPoint50 c_Curve = o.Curve;
                            if (Reader.IsEmptyElement)
                            {
                                Reader.Skip();
                            }
                            else
                            {
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int state147 = 0;
                                int state147Loop = ReaderCount;
                                while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None)
                                {
                                    if (Reader.NodeType == System.Xml.XmlNodeType.Element)
                                    {
                                        // Each TDecayPoint child is read with nullable and type
                                        // checks on, and the returned value, null for a nil point,
                                        // is passed to Add.
                                        if ((object)Reader.LocalName == (object)id107_TDecayPoint && (object)Reader.NamespaceURI == (object)id79_Item)
                                        {
                                            if (c_Curve == null) {
                                                Reader.Skip();
                                            } else c_Curve.Add(Read42_TDecayPoint(true, true));
                                        }
                                        else {
                                            // Elements other than TDecayPoint inside Curve are
                                            // reported with TDecayPoint as the only expected name.
                                            UnknownNode((object)null, @"urn:schemas-jaldera-com:aud100:TDecayPoint");
                                        }
                                    }
                                    else {
                                        UnknownNode((object)null, @"urn:schemas-jaldera-com:aud100:TDecayPoint");
                                    }
                                    Reader.MoveToContent();
                                    CheckReaderCount(ref state147, ref state147Loop);
                                }
                                // Closes Curve so the outer loop resumes at Curve's next sibling.
                                ReadEndElement();
                            }
                        }
                    }
                    else {
                        UnknownNode((object)o, @"urn:schemas-jaldera-com:aud100:MeasCond, urn:schemas-jaldera-com:aud100:Curve");
                    }
                }
                else {
                    UnknownNode((object)o, @"urn:schemas-jaldera-com:aud100:MeasCond, urn:schemas-jaldera-com:aud100:Curve");
                }
                Reader.MoveToContent();
                CheckReaderCount(ref state136, ref state136Loop);
            }
            // Consumes the decay audiogram's end tag before returning the filled object.
            ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Reads one TDecayPoint. Freq1, Intensity1, Freq2 and Intensity2 come from attributes, and
        /// StartTimeSec and EndTimeSec come from child elements. All six are parsed as 16-bit
        /// integers, and any value the XML omits stays as the constructor set it.
        /// </summary>
        private BriteMex.Data.Audiogram.AudCommon.TDecayPoint Read42_TDecayPoint(bool isNullable, bool checkType) {
            System.Xml.XmlQualifiedName xsiType = checkType ? GetXsiType() : null;
            bool isNull = false;
            if (isNullable) isNull = ReadNull();
            if (checkType && !(xsiType == null)) {
                if ((((object)xsiType.Name) != ((object)id107_TDecayPoint)) || (((object)xsiType.Namespace) != ((object)id79_Item))) {
                    throw CreateUnknownTypeException(xsiType);
                }
            }
            if (isNull) return null;
            BriteMex.Data.Audiogram.AudCommon.TDecayPoint o = new BriteMex.Data.Audiogram.AudCommon.TDecayPoint();
            // Flags 0 to 3 track the four attributes and flags 4 and 5 the two child elements,
            // each allowing a single read.
            bool[] paramsRead = new bool[6];
            while (Reader.MoveToNextAttribute()) {
                // Attribute names are matched by reference against the id fields, in the namespace
                // held by id2_Item; the expected list names these attributes with no namespace
                // prefix.
                if (!paramsRead[0] && ((object)Reader.LocalName == (object)id38_Freq1 && (object)Reader.NamespaceURI == (object)id2_Item)) {
                    // XmlConvert.ToInt16 parses the attribute text with invariant XML rules. "250"
                    // gives 250, while "40000" exceeds the Int16 maximum of 32767 and throws an
                    // OverflowException, and "250.5" throws a FormatException, either of which
                    // aborts the read.
                    o.Freq1 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[0] = true;
                }
                else if (!paramsRead[1] && ((object)Reader.LocalName == (object)id39_Intensity1 && (object)Reader.NamespaceURI == (object)id2_Item)) {
                    // Same Int16 parsing and failure rules as Freq1.
                    o.Intensity1 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[1] = true;
                }
                else if (!paramsRead[2] && ((object)Reader.LocalName == (object)id40_Freq2 && (object)Reader.NamespaceURI == (object)id2_Item)) {
                    // Same Int16 parsing and failure rules as Freq1.
                    o.Freq2 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[2] = true;
                }
                else if (!paramsRead[3] && ((object)Reader.LocalName == (object)id41_Intensity2 && (object)Reader.NamespaceURI == (object)id2_Item)) {
                    // Same Int16 parsing and failure rules as Freq1.
                    o.Intensity2 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[3] = true;
                }
                else if (!IsXmlnsAttribute(Reader.Name)) {
                    // Any other attribute that is not a namespace declaration goes to UnknownNode
                    // with the four accepted names.
                    UnknownNode((object)o, @":Freq1, :Intensity1, :Freq2, :Intensity2");
                }
            }
            // Returns the cursor from the attributes to the element before testing for an empty
            // element.
            Reader.MoveToElement();
            // A self-closing TDecayPoint carries attributes only; the two time values keep their
            // defaults.
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                return o;
            }
            // Steps inside the point so its StartTimeSec and EndTimeSec children can be read.
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int state152 = 0;
            int state152Loop = ReaderCount;
            while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                    // Only the first StartTimeSec is accepted. paramsRead[4] is set even when the
                    // element is empty, so in a sequence of an empty StartTimeSec followed by one
                    // holding 12, the second is sent to UnknownNode and the value stays at its
                    // default.
                    if (!paramsRead[4] && ((object)Reader.LocalName == (object)id108_StartTimeSec && (object)Reader.NamespaceURI == (object)id79_Item)) {
                        // An empty StartTimeSec is skipped instead of parsed, so it does not reach
                        // ToInt16 as empty text and throw.
                        if (Reader.IsEmptyElement) {
                            Reader.Skip();
                        }
                        else {
                            // ReadElementString reads the text and moves past the end tag. The
                            // text must fit Int16; "12" gives 12, and a value over 32767 throws.
                            o.StartTimeSec = System.Xml.XmlConvert.ToInt16(Reader.ReadElementString());
                        }
                        paramsRead[4] = true;
                    }
                    else if (!paramsRead[5] && ((object)Reader.LocalName == (object)id109_EndTimeSec && (object)Reader.NamespaceURI == (object)id79_Item)) {
                        if (Reader.IsEmptyElement) {
                            Reader.Skip();
                        }
                        else {
                            // EndTimeSec follows the same rules as StartTimeSec: empty means
                            // skipped, otherwise the text is parsed as Int16, and only the first
                            // occurrence counts.
                            o.EndTimeSec = System.Xml.XmlConvert.ToInt16(Reader.ReadElementString());
                        }
                        paramsRead[5] = true;
                    }
                    else {
                        // Any other child element, or a repeated time element, is reported with
                        // the two accepted names.
                        UnknownNode((object)o, @"urn:schemas-jaldera-com:aud100:StartTimeSec, urn:schemas-jaldera-com:aud100:EndTimeSec");
                    }
                }
                else {
                    // Text or other non-element content inside the point is reported the same way.
                    UnknownNode((object)o, @"urn:schemas-jaldera-com:aud100:StartTimeSec, urn:schemas-jaldera-com:aud100:EndTimeSec");
                }
                Reader.MoveToContent();
                // Progress check for the element loop; each branch above advances the reader past
                // the node it handled.
                CheckReaderCount(ref state152, ref state152Loop);
            }
            // Consumes the point's end tag so the calling Curve loop sees the next point or
            // Curve's closing tag.
            ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Reads a TSiSiAudiogram. It follows the same steps as the other audiogram readers, with
        /// Curve held as a TSiSiPoint24 and filled from TSiSiPoint children through
        /// Read40_TSiSiPoint.
        /// </summary>
        private BriteMex.Data.Audiogram.Aud100.TSiSiAudiogram Read41_TSiSiAudiogram(bool isNullable, bool checkType) {
            System.Xml.XmlQualifiedName xsiType = checkType ? GetXsiType() : null;
            bool isNull = false;
            if (isNullable) isNull = ReadNull();
            if (checkType && !(xsiType == null)) {
                if ((((object)xsiType.Name) != ((object)id93_TSiSiAudiogram)) || (((object)xsiType.Namespace) != ((object)id79_Item))) {
                    throw CreateUnknownTypeException(xsiType);
                }
            }
            if (isNull) return null;
            BriteMex.Data.Audiogram.Aud100.TSiSiAudiogram o = new BriteMex.Data.Audiogram.Aud100.TSiSiAudiogram();
            // Curve is created before reading, so the result never carries a null Curve.
            if (((object)(o.Curve)) == null) o.Curve = new BriteMex.Data.Audiogram.AudCommon.TSiSiPoint24();
            BriteMex.Data.Audiogram.AudCommon.TSiSiPoint24 a159_o_Curve = o.Curve;
            bool[] paramsRead = new bool[2];
            while (Reader.MoveToNextAttribute()) {
                if (!IsXmlnsAttribute(Reader.Name)) {
                    UnknownNode((object)o);
                }
            }
            Reader.MoveToElement();
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                return o;
            }
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int state161 = 0;
            int state161Loop = ReaderCount;
            while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                    // Only the first MeasCond is read through Read26_TMeasCond; a second one
                    // becomes an unknown node.
                    if (!paramsRead[0] && ((object)Reader.LocalName == (object)id35_MeasCond && (object)Reader.NamespaceURI == (object)id79_Item)) {
                        o.MeasCond = Read26_TMeasCond(false, true);
                        paramsRead[0] = true;
                    }
                    else if ((object)Reader.LocalName == (object)id36_Curve && (object)Reader.NamespaceURI == (object)id79_Item) {
                        // An xsi:nil Curve adds nothing. Repeated Curve elements all feed the same
                        // TSiSiPoint24 collection, in document order.
                        if (ReadNull()) {
                            // do nothing
                        }
                        else {
                            if (((object)(o.Curve)) == null) o.Curve = new BriteMex.Data.Audiogram.AudCommon.TSiSiPoint24();
                            BriteMex.Data.Audiogram.AudCommon.TSiSiPoint24 c_Curve = o.Curve;
                            if (Reader.IsEmptyElement)
                            {
                                Reader.Skip();
                            }
                            else
                            {
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int state162 = 0;
                                int state162Loop = ReaderCount;
                                while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None)
                                {
                                    if (Reader.NodeType == System.Xml.XmlNodeType.Element)
                                    {
                                        // Each TSiSiPoint child is read with nullable and type
                                        // checks on, and the result is appended as returned.
                                        if ((object)Reader.LocalName == (object)id110_TSiSiPoint && (object)Reader.NamespaceURI == (object)id79_Item)
                                        {
                                            if (c_Curve == null) {
                                                Reader.Skip();
                                            } else c_Curve.Add(Read40_TSiSiPoint(true, true));
                                        }
                                        else {
                                            // Other elements inside Curve are reported with
                                            // TSiSiPoint as the expected name.
                                            UnknownNode((object)null, @"urn:schemas-jaldera-com:aud100:TSiSiPoint");
                                        }
                                    }
                                    else {
                                        UnknownNode((object)null, @"urn:schemas-jaldera-com:aud100:TSiSiPoint");
                                    }
                                    Reader.MoveToContent();
                                    CheckReaderCount(ref state162, ref state162Loop);
                                }
                                // Consumes Curve's end tag before the outer loop moves on.
                                ReadEndElement();
                            }
                        }
                    }
                    else {
                        UnknownNode((object)o, @"urn:schemas-jaldera-com:aud100:MeasCond, urn:schemas-jaldera-com:aud100:Curve");
                    }
                }
                else {
                    UnknownNode((object)o, @"urn:schemas-jaldera-com:aud100:MeasCond, urn:schemas-jaldera-com:aud100:Curve");
                }
                Reader.MoveToContent();
                // Progress check for the audiogram's child loop, paired with the counters set
                // before the loop.
                CheckReaderCount(ref state161, ref state161Loop);
            }
            // Consumes the SiSi audiogram's end tag so the reader is left on the next sibling for
            // the caller.
            ReadEndElement();
            return o;
        }
    }
}
