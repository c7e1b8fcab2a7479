/*
 * Reads the audiogram, point and private-session elements of this XML format into their data
 * objects. Every reader follows the same order: ReadTypeAndNull on the start tag, then
 * ReadAttributes while the reader is still on the element, then ReadChildren, which consumes the
 * body and the end tag. Each element reader hands ReadChildren a callback that tests the current
 * element with IsElement and, on a match, reads it whole; when the callback returns false, the
 * node goes to UnknownNode. Shared helpers such as ReadMeasCondAndCurve, ReadModSizeAndStatus and
 * ReadShortList hold the patterns that several types repeat.
 */
namespace BriteMex.Data.Audiogram.Aurical_Aud100_8 {
    using System;
    using BriteMex.Data.Common;
    using BriteMex.Data.Audiogram.AudCommon;
    using Aud100 = BriteMex.Data.Audiogram.Aud100;

    /// <summary>
    /// The readers the other parts call but do not hold, each the mirror of its writer in
    /// XmlSerializationWriter1 (Write16, Write14, Write29, Write35 to Write40, Write66 to Write68):
    /// the same element and attribute names in the same namespaces, a short attribute the writer
    /// leaves out keeping the constructor's value, unknown nodes reported as in the other parts.
    /// </summary>
    public partial class XmlSerializationReader1 {

        /// <summary>
        /// Checks xsi:type against the expected type and reads xsi:nil; true when the element is nil.
        /// </summary>
        private bool ReadTypeAndNull(string typeName, string typeNamespace, bool isNullable, bool checkType) {
            // xsi:type is read only when checkType is set, and xsi:nil only when isNullable is
            // set; with both false the method returns false and the element is read as an object.
            System.Xml.XmlQualifiedName xsiType = checkType ? GetXsiType() : null;
            bool isNull = isNullable && ReadNull();
            // Names are compared as references, not as contents, so typeName and typeNamespace
            // must be the same string instances the reader's name table returns; an xsi:type
            // naming any other type throws.
            if (xsiType != null && ((object)xsiType.Name != (object)typeName || (object)xsiType.Namespace != (object)typeNamespace)) {
                throw CreateUnknownTypeException(xsiType);
            }
            return isNull;
        }

        /// <summary>
        /// Offers each attribute without a namespace to readAttribute (true when it took it);
        /// the others, apart from xmlns declarations, are reported.
        /// </summary>
        private void ReadAttributes(object o, string expected, Func<string, string, bool> readAttribute) {
            while (Reader.MoveToNextAttribute()) {
                // The && keeps attributes in any other namespace away from readAttribute; the
                // callback receives the local name and the raw text.
                bool taken = (object)Reader.NamespaceURI == (object)id2_Item && readAttribute(Reader.LocalName, Reader.Value);
                if (!taken && !IsXmlnsAttribute(Reader.Name)) {
                    UnknownNode(o, expected);
                }
            }
            // Moves back to the element so that ReadChildren can test IsEmptyElement and read the
            // start tag; this is why ReadAttributes must run before ReadChildren.
            Reader.MoveToElement();
        }

        /// <summary>
        /// Offers each child element to readChild, which reads it whole and returns true, or
        /// returns false so that it is reported and skipped; then reads the end tag.
        /// </summary>
        private void ReadChildren(object o, string expected, Func<bool> readChild) {
            // An empty element such as <X/> has no end tag, so it is skipped whole and readChild
            // is never called.
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                return;
            }
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int whileIterations = 0;
            int readerCount = ReaderCount;
            while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                // Text, comments and other non-element nodes never reach readChild. Like the
                // elements readChild declines, they go to UnknownNode, which reports the node and
                // moves past it.
                if (!(Reader.NodeType == System.Xml.XmlNodeType.Element && readChild())) {
                    UnknownNode(o, expected);
                }
                Reader.MoveToContent();
                // CheckReaderCount stops the loop with an error once the reader stops advancing,
                // so readChild must consume every element it returns true for.
                CheckReaderCount(ref whileIterations, ref readerCount);
            }
            ReadEndElement();
        }

        private bool IsElement(string localName, string ns) {
            // Another reference comparison: localName and ns must be atomized strings from the
            // reader's own name table.
            return (object)Reader.LocalName == (object)localName && (object)Reader.NamespaceURI == (object)ns;
        }

        /// <summary>
        /// The four short attributes every point starts with.
        /// </summary>
        private static bool ReadBasePointAttribute(BasePoint o, string name, string value) {
            // Returns false for any other name, so the caller can try its own names or let the
            // attribute be reported. XmlConvert.ToInt16 throws on text that is not an Int16, for
            // example "40000".
            switch (name) {
                case "Freq1": o.Freq1 = System.Xml.XmlConvert.ToInt16(value); return true;
                case "Intensity1": o.Intensity1 = System.Xml.XmlConvert.ToInt16(value); return true;
                case "Freq2": o.Freq2 = System.Xml.XmlConvert.ToInt16(value); return true;
                case "Intensity2": o.Intensity2 = System.Xml.XmlConvert.ToInt16(value); return true;
                default: return false;
            }
        }

        /// <summary>
        /// An audiogram element: the first MeasCond, then the points of every Curve appended in order.
        /// </summary>
        private void ReadMeasCondAndCurve<TPoint>(object o, string ns, Action readMeasCond, ArrayOf<TPoint> curve, string pointName, Func<TPoint> readPoint) where TPoint : class, IBaseElement, new() {
            // An audiogram element takes no attributes, so every attribute it carries is reported.
            ReadAttributes(o, null, (name, value) => false);
            bool measCondRead = false;
            ReadChildren(o, ns + ":MeasCond, " + ns + ":Curve", () => {
                // measCondRead lets only the first MeasCond through; a second one fails the Curve
                // test below and is reported.
                if (!measCondRead && IsElement(id35_MeasCond, ns)) {
                    readMeasCond();
                    measCondRead = true;
                    return true;
                }
                if (!IsElement(id36_Curve, ns)) {
                    return false;
                }
                // ReadNull consumes a Curve marked xsi:nil and adds nothing; when there are
                // several Curve elements, all of them append to the same list.
                if (!ReadNull()) {
                    ReadChildren(null, ns + ":" + pointName, () => {
                        if (!IsElement(pointName, ns)) {
                            return false;
                        }
                        // readPoint reads with isNullable true, so a nil point is appended as
                        // null.
                        curve.Add(readPoint());
                        return true;
                    });
                }
                return true;
            });
        }

        private TTonePoint ReadTTonePoint(string typeNamespace, bool isNullable, bool checkType) {
            if (ReadTypeAndNull(id37_TTonePoint, typeNamespace, isNullable, checkType)) return null;
            TTonePoint o = new TTonePoint();
            // Status is converted by Read61_TPointStatus, the four shared names go to
            // ReadBasePointAttribute, and any other attribute is reported.
            ReadAttributes(o, ":Freq1, :Intensity1, :Freq2, :Intensity2, :Status", (name, value) => {
                if (name != "Status") return ReadBasePointAttribute(o, name, value);
                o.Status = Read61_TPointStatus(value);
                return true;
            });
            // A tone point has no child elements, so every child is reported and skipped.
            ReadChildren(o, "", () => false);
            return o;
        }

        /// <summary>A tone point without a namespace (Write14).</summary>
        private TTonePoint Read14_TTonePoint(bool isNullable, bool checkType) {
            return ReadTTonePoint(id2_Item, isNullable, checkType);
        }

        /// <summary>A tone point in the aud100 namespace (Write29).</summary>
        private TTonePoint Read29_TTonePoint(bool isNullable, bool checkType) {
            return ReadTTonePoint(id79_Item, isNullable, checkType);
        }

        /// <summary>A tone threshold audiogram without a namespace, as the no-mask list holds them (Write16).</summary>
        private Aud100.TToneTHRAudiogram Read16_TToneTHRAudiogram(bool isNullable, bool checkType) {
            if (ReadTypeAndNull(id3_TToneTHRAudiogram, id2_Item, isNullable, checkType)) return null;
            Aud100.TToneTHRAudiogram o = new Aud100.TToneTHRAudiogram();
            // The list is created only when the constructor has not already made one;
            // ReadMeasCondAndCurve appends to it and never replaces it.
            if (o.Curve == null) o.Curve = new TTonePoint24();
            // Points are read in the audiogram's own namespace: Read14 is paired with id2_Item
            // here, while Read35 below pairs id79_Item with Read29.
            ReadMeasCondAndCurve(o, id2_Item, () => o.MeasCond = Read11_TMeasCond(false, true), o.Curve, id37_TTonePoint, () => Read14_TTonePoint(true, true));
            return o;
        }

        private Aud100.TStengerAudiogram Read35_TStengerAudiogram(bool isNullable, bool checkType) {
            if (ReadTypeAndNull(id87_TStengerAudiogram, id79_Item, isNullable, checkType)) return null;
            Aud100.TStengerAudiogram o = new Aud100.TStengerAudiogram();
            if (o.Curve == null) o.Curve = new TTonePoint24();
            ReadMeasCondAndCurve(o, id79_Item, () => o.MeasCond = Read26_TMeasCond(false, true), o.Curve, id37_TTonePoint, () => Read29_TTonePoint(true, true));
            return o;
        }

        /// <summary>
        /// A DLI or DLF point: the four attributes, then ModSize and Status as elements in the
        /// aud100 namespace.
        /// </summary>
        private void ReadModSizeAndStatus(BasePoint o, Action<short> setModSize, Action<TPointStatus> setStatus) {
            ReadAttributes(o, ":Freq1, :Intensity1, :Freq2, :Intensity2", (name, value) => ReadBasePointAttribute(o, name, value));
            // Each of the two elements is taken once, in either order; a repeat fails both tests
            // and is reported.
            bool modSizeRead = false;
            bool statusRead = false;
            ReadChildren(o, "urn:schemas-jaldera-com:aud100:ModSize, urn:schemas-jaldera-com:aud100:Status", () => {
                if (!modSizeRead && IsElement(id111_ModSize, id79_Item)) {
                    // An empty ModSize or Status element is skipped, which leaves the
                    // constructor's value in place; ReadElementString consumes a full element.
                    if (Reader.IsEmptyElement) Reader.Skip(); else setModSize(System.Xml.XmlConvert.ToInt16(Reader.ReadElementString()));
                    modSizeRead = true;
                    return true;
                }
                if (!statusRead && IsElement(id42_Status, id79_Item)) {
                    if (Reader.IsEmptyElement) Reader.Skip(); else setStatus(Read61_TPointStatus(Reader.ReadElementString()));
                    statusRead = true;
                    return true;
                }
                return false;
            });
        }

        private TDLIPoint Read36_TDLIPoint(bool isNullable, bool checkType) {
            if (ReadTypeAndNull(id115_TDLIPoint, id79_Item, isNullable, checkType)) return null;
            TDLIPoint o = new TDLIPoint();
            // DLI and DLF points differ only in their type, so both go through
            // ReadModSizeAndStatus with setters for their own fields.
            ReadModSizeAndStatus(o, v => o.ModSize = v, v => o.Status = v);
            return o;
        }

        private Aud100.TDLIAudiogram Read37_TDLIAudiogram(bool isNullable, bool checkType) {
            if (ReadTypeAndNull(id89_TDLIAudiogram, id79_Item, isNullable, checkType)) return null;
            Aud100.TDLIAudiogram o = new Aud100.TDLIAudiogram();
            if (o.Curve == null) o.Curve = new TDLIPoint24();
            ReadMeasCondAndCurve(o, id79_Item, () => o.MeasCond = Read26_TMeasCond(false, true), o.Curve, id115_TDLIPoint, () => Read36_TDLIPoint(true, true));
            return o;
        }

        private TDLFPoint Read38_TDLFPoint(bool isNullable, bool checkType) {
            if (ReadTypeAndNull(id114_TDLFPoint, id79_Item, isNullable, checkType)) return null;
            TDLFPoint o = new TDLFPoint();
            ReadModSizeAndStatus(o, v => o.ModSize = v, v => o.Status = v);
            return o;
        }

        private Aud100.TDLFAudiogram Read39_TDLFAudiogram(bool isNullable, bool checkType) {
            if (ReadTypeAndNull(id91_TDLFAudiogram, id79_Item, isNullable, checkType)) return null;
            Aud100.TDLFAudiogram o = new Aud100.TDLFAudiogram();
            if (o.Curve == null) o.Curve = new TDLFPoint24();
            ReadMeasCondAndCurve(o, id79_Item, () => o.MeasCond = Read26_TMeasCond(false, true), o.Curve, id114_TDLFPoint, () => Read38_TDLFPoint(true, true));
            return o;
        }

        private TSiSiPoint Read40_TSiSiPoint(bool isNullable, bool checkType) {
            if (ReadTypeAndNull(id110_TSiSiPoint, id79_Item, isNullable, checkType)) return null;
            TSiSiPoint o = new TSiSiPoint();
            // Unlike the DLI point, a SiSi point keeps ModSize in an attribute and has no Status;
            // all seven values are Int16, and the element has no children.
            ReadAttributes(o, ":Freq1, :Intensity1, :Freq2, :Intensity2, :ModSize, :NOFHits, :NOFIncrements", (name, value) => {
                switch (name) {
                    case "ModSize": o.ModSize = System.Xml.XmlConvert.ToInt16(value); return true;
                    case "NOFHits": o.NOFHits = System.Xml.XmlConvert.ToInt16(value); return true;
                    case "NOFIncrements": o.NOFIncrements = System.Xml.XmlConvert.ToInt16(value); return true;
                    default: return ReadBasePointAttribute(o, name, value);
                }
            });
            ReadChildren(o, "", () => false);
            return o;
        }

        /// <summary>
        /// The no-mask thresholds: the TToneTHRAudiogram entries of ToneThrAudiograms, a nil entry
        /// kept as null so that the later ones keep their positions.
        /// </summary>
        private ToneNoMaskTHRAudiogram Read66_ToneNoMaskTHRAudiogram(bool isNullable, bool checkType) {
            if (ReadTypeAndNull(id6_ToneNoMaskTHRAudiogram, id2_Item, isNullable, checkType)) return null;
            ToneNoMaskTHRAudiogram o = new ToneNoMaskTHRAudiogram();
            ReadAttributes(o, null, (name, value) => false);
            ReadChildren(o, ":ToneTHRAudiograms", () => {
                if (!IsElement(id34_ToneTHRAudiograms, id2_Item)) {
                    return false;
                }
                // A nil ToneTHRAudiograms element adds nothing and leaves the list as it was,
                // which is null if no earlier element created it.
                if (!ReadNull()) {
                    // The list is created only on the first non-nil element, so repeated
                    // ToneTHRAudiograms elements all append to one list.
                    if (o.ToneTHRAudiograms == null) o.ToneTHRAudiograms = new TToneTHRAudiogram12();
                    TToneTHRAudiogram12 list = o.ToneTHRAudiograms;
                    ReadChildren(null, ":TToneTHRAudiogram", () => {
                        if (!IsElement(id3_TToneTHRAudiogram, id2_Item)) {
                            return false;
                        }
                        ((NorsaVel.BinarySerializer.ListHelperBase)list).Add(Read16_TToneTHRAudiogram(true, true));
                        return true;
                    });
                }
                return true;
            });
            return o;
        }

        /// <summary>The short elements of a Key or KeyEx list, in order.</summary>
        private short[] ReadShortList() {
            System.Collections.Generic.List<short> values = new System.Collections.Generic.List<short>();
            ReadChildren(null, ":short", () => {
                if (!IsElement(id30_short, id2_Item)) {
                    return false;
                }
                // ReadElementString consumes the element, and its text must be a valid Int16, so
                // empty text or "40000" throws.
                values.Add(System.Xml.XmlConvert.ToInt16(Reader.ReadElementString()));
                return true;
            });
            // An empty Key or KeyEx element gives an empty array, not null.
            return values.ToArray();
        }

        /// <summary>
        /// Base64 element text; an empty element gives an empty array, as the writer's null and
        /// empty arrays both write an empty element.
        /// </summary>
        private byte[] ReadBase64Element() {
            // Passing false reads the content instead of treating the element as nil, and the
            // element is consumed, so the caller's readChild may return true.
            return ToByteArrayBase64(false);
        }

        private PrivateSpeech Read67_PrivateSpeech(bool isNullable, bool checkType) {
            if (ReadTypeAndNull(id8_PrivateSpeech, id2_Item, isNullable, checkType)) return null;
            PrivateSpeech o = new PrivateSpeech();
            ReadAttributes(o, ":Id, :WL1, :WL2, :Out, :Srt", (name, value) => {
                switch (name) {
                    case "Id": o.Id = System.Xml.XmlConvert.ToInt16(value); return true;
                    case "WL1": o.WL1 = System.Xml.XmlConvert.ToInt16(value); return true;
                    case "WL2": o.WL2 = System.Xml.XmlConvert.ToInt16(value); return true;
                    // Out and Srt are bytes, so text outside 0 to 255, for example "300", throws.
                    case "Out": o.Out = System.Xml.XmlConvert.ToByte(value); return true;
                    case "Srt": o.Srt = System.Xml.XmlConvert.ToByte(value); return true;
                    default: return false;
                }
            });
            ReadChildren(o, ":Key, :NoiseArray, :AidedArray, :KeyEx", () => {
                // Children may come in any order; a repeated child replaces the value read before
                // it.
                if (IsElement(id19_Key, id2_Item)) o.Key = ReadShortList();
                else if (IsElement(id20_NoiseArray, id2_Item)) o.NoiseArray = ReadBase64Element();
                else if (IsElement(id21_AidedArray, id2_Item)) o.AidedArray = ReadBase64Element();
                else if (IsElement(id22_KeyEx, id2_Item)) o.KeyEx = ReadShortList();
                else return false;
                return true;
            });
            return o;
        }

        private TAudioSession_Private Read68_TAudioSession_Private(bool isNullable, bool checkType) {
            if (ReadTypeAndNull(id7_TAudioSession_Private, id2_Item, isNullable, checkType)) return null;
            TAudioSession_Private o = new TAudioSession_Private();
            // Like the audiograms, the session element takes no attributes.
            ReadAttributes(o, null, (name, value) => false);
            // PrivateSpeech is read with isNullable false, so an xsi:nil on it is not checked and
            // a PrivateSpeech object is built anyway.
            ReadChildren(o, ":NewComment, :SpeechValues, :PrivateSpeech, :Bekesyblob, :TuningForkTest", () => {
                if (IsElement(id31_NewComment, id2_Item)) o.NewComment = ReadBase64Element();
                else if (IsElement(id32_SpeechValues, id2_Item)) o.SpeechValues = ReadBase64Element();
                else if (IsElement(id8_PrivateSpeech, id2_Item)) o.PrivateSpeech = Read67_PrivateSpeech(false, true);
                else if (IsElement(id33_Bekesyblob, id2_Item)) o.Bekesyblob = ReadBase64Element();
                else if (IsElement(id28_TuningForkTest, id2_Item)) o.TuningForkTest = ReadBase64Element();
                else return false;
                return true;
            });
            return o;
        }
    }
}
