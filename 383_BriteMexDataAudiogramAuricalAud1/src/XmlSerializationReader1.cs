/*
 * Reads XML into the audiogram object model by walking the XmlReader held by the base class. Each
 * public ReadNN entry point checks that the reader is on the expected root element and hands off
 * to a typed reader method. Each typed reader checks xsi:type and, where allowed, xsi:nil, copies
 * the attributes it knows, then loops over child content until the end tag, passing anything
 * unmatched to UnknownNode. Nested data moves down by direct calls: Read72 calls Read70 and
 * Read71, Read70 calls Read69 for each array entry, and Read74 calls Read16 for each list entry.
 * Every name match compares string references against the id fields, so those fields must hold the
 * reader's name-table instances before any read starts.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace BriteMex.Data.Audiogram.Aurical_Aud100_8
{
    public partial class XmlSerializationReader1 : System.Xml.Serialization.XmlSerializationReader
    {
        /// <summary>
        /// Each id field holds an element, attribute, type or namespace name that the Read methods
        /// compare by reference, with both sides cast to object. A field holding an equal but
        /// separate string instance would never match, so every field has to be set from the
        /// reader's name table before reading begins.
        /// </summary>
        string id50_AUXParm1;
        string id99_TSpeechSRTAudiogram;
        string id52_SignalOutput1;
        string id29_Id;
        string id40_Freq2;
        string id26_RinneRight;
        string id81_TToneMCLAudiogram;
        string id62_FMModSize1;
        string id17_Out;
        string id56_PulseModFreq1;
        string id46_WarbleModFreq1;
        string id28_TuningForkTest;
        string id25_Weber;
        string id75_dBWeighting2;
        string id115_TDLIPoint;
        string id94_DecayAudiogram;
        string id66_OffTime1;
        string id24_Value;
        string id96_SpeechDLAudiogram;
        string id111_ModSize;
        string id34_ToneTHRAudiograms;
        string id27_RinneLeft;
        string id41_Intensity2;
        string id85_TABLBAudiogram;
        string id33_Bekesyblob;
        string id65_OnTime2;
        string id54_PresentType1;
        string id64_OnTime1;
        string id49_WarbleModSize2;
        string id31_NewComment;
        string id15_WL1;
        string id98_SpeechSRTAudiogram;
        string id3_TToneTHRAudiogram;
        string id14_ID;
        string id100_SpeechMCLAudiogram;
        string id6_ToneNoMaskTHRAudiogram;
        string id73_TransCalStand2;
        string id53_SignalOutput2;
        string id76_Condition1;
        string id43_TMeasCond;
        string id110_TSiSiPoint;
        string id4_TAudioSession;
        string id113_NOFIncrements;
        string id97_TSpeechDLAudiogram;
        string id13_Size;
        string id78_ToneTHRAudiogram;
        string id109_EndTimeSec;
        string id47_WarbleModFreq2;
        string id101_TSpeechMCLAudiogram;
        string id32_SpeechValues;
        string id82_ToneUCLAudiogram;
        string id55_PresentType2;
        string id1_ArrayOfTToneTHRAudiogram;
        string id37_TTonePoint;
        string id16_WL2;
        string id87_TStengerAudiogram;
        string id95_TDecayAudiogram;
        string id58_PulseDutyCycle1;
        string id92_SiSiAudiogram;
        string id68_SiSiParm1;
        string id69_SiSiParm2;
        string id7_TAudioSession_Private;
        string id45_SignalType2;
        string id108_StartTimeSec;
        string id20_NoiseArray;
        string id61_AMModSize2;
        string id59_PulseDutyCycle2;
        string id22_KeyEx;
        string id10_Private;
        string id71_TransType2;
        string id105_ScorePct;
        string id106_Words;
        string id112_NOFHits;
        string id11_TuningForktest;
        string id89_TDLIAudiogram;
        string id48_WarbleModSize1;
        string id90_DLFAudiogram;
        string id104_TSpeechPoint;
        string id30_short;
        string id42_Status;
        string id35_MeasCond;
        string id21_AidedArray;
        string id44_SignalType1;
        string id84_ABLBAudiogram;
        string id36_Curve;
        string id8_PrivateSpeech;
        string id51_AUXParm2;
        string id70_TransType1;
        string id102_SpeechUCLAudiogram;
        string id79_Item;
        string id19_Key;
        string id9_Item;
        string id114_TDLFPoint;
        string id88_DLIAudiogram;
        string id60_AMModSize1;
        string id38_Freq1;
        string id5_Item;
        string id103_TSpeechUCLAudiogram;
        string id83_TToneUCLAudiogram;
        string id39_Intensity1;
        string id23_Index;
        string id63_FMModSize2;
        string id74_dBWeighting1;
        string id86_StengerAudiogram;
        string id72_TransCalStand1;
        string id57_PulseModFreq2;
        string id67_OffTime2;
        string id93_TSiSiAudiogram;
        string id77_Condition2;
        string id2_Item;
        string id12_TPrivateSpeech;
        string id18_Srt;
        string id80_ToneMCLAudiogram;
        string id91_TDLFAudiogram;
        string id107_TDecayPoint;
        string id_NoNameSpace;
        
        /// <summary>
        /// Reads a root matched by id1 in id2 into a TToneTHRAudiogram12 collection. It appends one
        /// Read16 result for each TToneTHRAudiogram child through the list helper base type's Add.
        /// A nil root and an empty root both yield an empty collection, and a root with another
        /// name throws. If no element is found, UnknownNode is called and null is returned.
        /// </summary>
        public System.Object Read74_ArrayOfTToneTHRAudiogram() {
            object o = null;
            // MoveToContent skips comments, whitespace and processing instructions, so they do not
            // count as a non-element before the root.
            Reader.MoveToContent();
            if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                if (((object) Reader.LocalName == (object)id1_ArrayOfTToneTHRAudiogram) && ((object) Reader.NamespaceURI == (object)id2_Item)) {
                    // When the root carries xsi:nil, the else branch still creates the collection,
                    // so a matched root never comes back as null.
                    if (!ReadNull())
                    {
                        if ((object) (o) == null) o = new BriteMex.Data.Audiogram.Aurical_Aud100_8.TToneTHRAudiogram12();
                        BriteMex.Data.Audiogram.Aurical_Aud100_8.TToneTHRAudiogram12 a_1_0 = (BriteMex.Data.Audiogram.Aurical_Aud100_8.TToneTHRAudiogram12)o;
                        // An empty root element is skipped and leaves the new collection with no
                        // items.
                        if (Reader.IsEmptyElement)
                        {
                            Reader.Skip();
                        }
                        else
                        {
                            // ReadStartElement moves past the root's start tag to its first child.
                            Reader.ReadStartElement();
                            Reader.MoveToContent();
                            // These two counters feed CheckReaderCount at the end of each pass,
                            // which guards against a pass that leaves the reader where it was.
                            int whileIterations_4_8 = 0;
                            int readerCount_4_8 = ReaderCount;
                            // NodeType None means the input ended before the end tag, and it stops
                            // the loop instead of spinning.
                            while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None)
                            {
                                if (Reader.NodeType == System.Xml.XmlNodeType.Element)
                                {
                                    // Only children named by id3 in id2 are read, each with both
                                    // isNullable and checkType set.
                                    if (((object) Reader.LocalName == (object)id3_TToneTHRAudiogram) && ((object) Reader.NamespaceURI == (object)id2_Item))
                                    {
                                        if ((object) a_1_0 == null)
                                            {
                                                Reader.Skip();
                                            }
                                            else ((NorsaVel.BinarySerializer.ListHelperBase)a_1_0).Add(Read16_TToneTHRAudiogram(true, true));
                                    }
                                    else
                                    {
                                        // Elements with other names go to UnknownNode, which lets
                                        // the base class report them while the loop keeps
                                        // advancing.
                                        UnknownNode(null, ":TToneTHRAudiogram");
                                    }
                                }
                                else
                                {
                                    // Text and other non-element nodes between children are also
                                    // handed to UnknownNode.
                                    UnknownNode(null, ":TToneTHRAudiogram");
                                }
                                Reader.MoveToContent();
                                CheckReaderCount(ref whileIterations_4_8, ref readerCount_4_8);
                            }
                            // ReadEndElement consumes the root's closing tag, so the reader ends
                            // up after the whole array.
                            ReadEndElement();
                        }
                    }
                    else
                    {
                        if ((object) (o) == null) o = new BriteMex.Data.Audiogram.Aurical_Aud100_8.TToneTHRAudiogram12();
                        BriteMex.Data.Audiogram.Aurical_Aud100_8.TToneTHRAudiogram12 a_1_0 = (BriteMex.Data.Audiogram.Aurical_Aud100_8.TToneTHRAudiogram12)o;
                    }
                }
                else
                {
                    // A root element with another name or namespace is an error here rather than
                    // something to skip.
                    throw CreateUnknownNodeException();
                }
            }
            else {
                // Reached when MoveToContent finds no element, for example at the end of input; o
                // stays null and is returned.
                UnknownNode(null, ":ArrayOfTToneTHRAudiogram");
            }
            return (System.Object)o;
        }
        
        /// <summary>
        /// Entry point for a TAudioSession root. The name must match id4, and unlike the sibling
        /// entry points the namespace is checked against id5 rather than id2. A matching root is
        /// delegated to Read65_TAudioSession with the nil and xsi:type checks on. A mismatched root
        /// element throws, and a non-element yields null after UnknownNode.
        /// </summary>
        public System.Object Read75_TAudioSession() {
            object o = null;
            Reader.MoveToContent();
            if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                if (((object) Reader.LocalName == (object)id4_TAudioSession) && ((object) Reader.NamespaceURI == (object)id5_Item)) {
                    o = Read65_TAudioSession(true, true);
                }
                else {
                    throw CreateUnknownNodeException();
                }
            }
            else {
                UnknownNode(null, "urn:schemas-jaldera-com:aurical_aud100_8:TAudioSession");
            }
            return (System.Object)o;
        }
        
        /// <summary>
        /// Same entry-point pattern for a ToneNoMaskTHRAudiogram root, delegating to Read66 with
        /// both checks on.
        /// </summary>
        public System.Object Read76_ToneNoMaskTHRAudiogram() {
            object o = null;
            Reader.MoveToContent();
            if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                if (((object) Reader.LocalName == (object)id6_ToneNoMaskTHRAudiogram) && ((object) Reader.NamespaceURI == (object)id2_Item)) {
                    o = Read66_ToneNoMaskTHRAudiogram(true, true);
                }
                else {
                    throw CreateUnknownNodeException();
                }
            }
            else {
                UnknownNode(null, ":ToneNoMaskTHRAudiogram");
            }
            return (System.Object)o;
        }
        
        /// <summary>
        /// Same entry-point pattern for a TAudioSession_Private root, delegating to Read68.
        /// </summary>
        public System.Object Read77_TAudioSession_Private() {
            object o = null;
            Reader.MoveToContent();
            if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                if (((object) Reader.LocalName == (object)id7_TAudioSession_Private) && ((object) Reader.NamespaceURI == (object)id2_Item)) {
                    o = Read68_TAudioSession_Private(true, true);
                }
                else {
                    throw CreateUnknownNodeException();
                }
            }
            else {
                UnknownNode(null, ":TAudioSession_Private");
            }
            return (System.Object)o;
        }
        
        /// <summary>
        /// Same entry-point pattern for a PrivateSpeech root, delegating to Read67.
        /// </summary>
        public System.Object Read78_PrivateSpeech() {
            object o = null;
            Reader.MoveToContent();
            if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                if (((object) Reader.LocalName == (object)id8_PrivateSpeech) && ((object) Reader.NamespaceURI == (object)id2_Item)) {
                    o = Read67_PrivateSpeech(true, true);
                }
                else {
                    throw CreateUnknownNodeException();
                }
            }
            else {
                UnknownNode(null, ":PrivateSpeech");
            }
            return (System.Object)o;
        }
        /// <summary>
        /// Entry point for an Item root; it uses the same Read69_Item that reads every array entry
        /// inside TPrivateSpeech.
        /// </summary>
        public System.Object Read79_Item() {
            object o = null;
            Reader.MoveToContent();
            if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                if (((object) Reader.LocalName == (object)id9_Item) && ((object) Reader.NamespaceURI == (object)id2_Item)) {
                    o = Read69_Item(true, true);
                }
                else {
                    throw CreateUnknownNodeException();
                }
            }
            else {
                UnknownNode(null, ":Item");
            }
            return (System.Object)o;
        }
        
        /// <summary>
        /// Entry point for a Private root, delegating to Read72_Private with nil and type checks
        /// on.
        /// </summary>
        public System.Object Read80_Private() {
            object o = null;
            Reader.MoveToContent();
            if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                if (((object) Reader.LocalName == (object)id10_Private) && ((object) Reader.NamespaceURI == (object)id2_Item)) {
                    o = Read72_Private(true, true);
                }
                else {
                    throw CreateUnknownNodeException();
                }
            }
            else {
                UnknownNode(null, ":Private");
            }
            return (System.Object)o;
        }
        
        /// <summary>
        /// Entry point for a root matched by id11, delegating to Read71_TuningForktest.
        /// </summary>
        public System.Object Read81_TuningForktest() {
            object o = null;
            Reader.MoveToContent();
            if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                if (((object) Reader.LocalName == (object)id11_TuningForktest) && ((object) Reader.NamespaceURI == (object)id2_Item)) {
                    o = Read71_TuningForktest(true, true);
                }
                else {
                    throw CreateUnknownNodeException();
                }
            }
            else {
                UnknownNode(null, ":TuningForktest");
            }
            return (System.Object)o;
        }
        
        /// <summary>
        /// Entry point for a TPrivateSpeech root; unlike the nested case in Read72, here isNullable
        /// is true, so xsi:nil is honored.
        /// </summary>
        public System.Object Read82_TPrivateSpeech() {
            object o = null;
            Reader.MoveToContent();
            if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                if (((object) Reader.LocalName == (object)id12_TPrivateSpeech) && ((object) Reader.NamespaceURI == (object)id2_Item)) {
                    o = Read70_TPrivateSpeech(true, true);
                }
                else {
                    throw CreateUnknownNodeException();
                }
            }
            else {
                UnknownNode(null, ":TPrivateSpeech");
            }
            return (System.Object)o;
        }
        
        /// <summary>
        /// Entry point for a Size root; Read73 takes only checkType, so xsi:nil on a Size root is
        /// not checked.
        /// </summary>
        public System.Object Read83_Size() {
            object o = null;
            Reader.MoveToContent();
            if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                if (((object) Reader.LocalName == (object)id13_Size) && ((object) Reader.NamespaceURI == (object)id2_Item)) {
                    o = Read73_Size(true);
                }
                else {
                    throw CreateUnknownNodeException();
                }
            }
            else {
                UnknownNode(null, ":Size");
            }
            return (System.Object)o;
        }
        
        /// <summary>
        /// Builds a Size through Activator.CreateInstance with public and non-public instance
        /// flags, so a parameterless constructor of any accessibility can be used. A missing
        /// constructor surfaces as the inaccessible-constructor exception, and a security refusal
        /// as the constructor-security exception. Size accepts no attributes or child content here,
        /// so the returned object only ever has its constructor state.
        /// </summary>
        BriteMex.Data.Audiogram.Aurical_Aud100_8.Size Read73_Size(bool checkType) {
            // With checkType set, an xsi:type that names anything but id13 in id2 throws; an
            // element with no xsi:type at all is accepted.
            System.Xml.XmlQualifiedName xsiType4 = checkType ? GetXsiType() : null;
            if (checkType) {
                if (xsiType4 != null && ((object) xsiType4.Name != (object)id13_Size || (object) xsiType4.Namespace != (object)id2_Item)) {
                    throw CreateUnknownTypeException(xsiType4);
                }
            }
            BriteMex.Data.Audiogram.Aurical_Aud100_8.Size o;
            try {
                o = (BriteMex.Data.Audiogram.Aurical_Aud100_8.Size)System.Activator.CreateInstance(typeof(BriteMex.Data.Audiogram.Aurical_Aud100_8.Size), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.CreateInstance, (System.Reflection.Binder)null, new object[0], (System.Globalization.CultureInfo)null);
            }
            catch (System.MissingMethodException) {
                throw CreateInaccessibleConstructorException(@"global::BriteMex.Data.Audiogram.Aurical_Aud100_8.Size");
            }
            catch (System.Security.SecurityException) {
                throw CreateCtorHasSecurityException(@"global::BriteMex.Data.Audiogram.Aurical_Aud100_8.Size");
            }
            bool[] paramsRead = new bool[0];
            while (Reader.MoveToNextAttribute()) {
                // Namespace declarations are exempt, so xmlns attributes on the element are not
                // reported as unknown.
                if (!IsXmlnsAttribute(Reader.Name)) {
                    UnknownNode((object)o);
                }
            }
            // MoveToElement brings the reader back from the last attribute to the element node,
            // because IsEmptyElement and ReadStartElement below act on the element, not on an
            // attribute.
            Reader.MoveToElement();
            // A self-closing element has no end tag, so it is skipped whole instead of entering
            // the loop, whose final ReadEndElement would otherwise meet the next sibling.
            if ((((System.Xml.XmlReader)Reader).IsEmptyElement))
            {
                Reader.Skip();
                return o;
            }
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int whileIterations_4_8 = 0;
            int readerCount_4_8 = ReaderCount;
            // The loop stops on the end tag or at the end of input, and every node in between is
            // unknown for Size.
            while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None)
                        {
                            if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                
                                {
                                    UnknownNode(o, "");
                                }
                            }
                            else {
                                UnknownNode(o, "");
                            }
                            Reader.MoveToContent();
                            CheckReaderCount(ref whileIterations_4_8, ref readerCount_4_8);
                        }
                        ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Reads a TPrivateSpeech from its attributes and from up to four kinds of item-array
        /// children. ID, WL1 and WL2 parse as Int16 and Srt as Byte, so an out-of-range value such
        /// as WL1="40000" or Srt="300" throws from XmlConvert, as does non-numeric text. Out is
        /// stored as raw text. Each array entry is read by Read69_Item.
        /// </summary>
        BriteMex.Data.Audiogram.Aurical_Aud100_8.TPrivateSpeech Read70_TPrivateSpeech(bool isNullable, bool checkType) {
            System.Xml.XmlQualifiedName xsiType13 = checkType ? GetXsiType() : null;
            bool isNull9 = false;
            // ReadNull is only consulted when isNullable is true; Read72_Private passes false, so
            // a nil TPrivateSpeech child there is read as an ordinary element.
            if (isNullable) isNull9 = ReadNull();
            if (checkType) {
                if (xsiType13 != null && ((object) xsiType13.Name != (object)id12_TPrivateSpeech || (object) xsiType13.Namespace != (object)id2_Item)) {
                    throw CreateUnknownTypeException(xsiType13);
                }
            }
            // The xsi:type check runs before the nil result is returned, so a nil element with a
            // foreign xsi:type still throws.
            if (isNull9) return null;
            BriteMex.Data.Audiogram.Aurical_Aud100_8.TPrivateSpeech o = new BriteMex.Data.Audiogram.Aurical_Aud100_8.TPrivateSpeech();
            // paramsRead marks attributes already taken, so each is assigned at most once per
            // element.
            bool[] paramsRead = new bool[9];
            while (Reader.MoveToNextAttribute()) {
                // These attributes match only when their namespace equals id_NoNameSpace, unlike
                // the TuningForktest attributes, which must be in id2.
                if (!paramsRead[0] && ((object) Reader.LocalName == (object)id14_ID) && ((object) Reader.NamespaceURI == (object)id_NoNameSpace)) {
                    o.ID = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[0] = true;
                }
                else if (!paramsRead[2] && ((object) Reader.LocalName == (object)id15_WL1) && ((object) Reader.NamespaceURI == (object)id_NoNameSpace)) {
                    o.WL1 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[2] = true;
                }
                else if (!paramsRead[3] && ((object) Reader.LocalName == (object)id16_WL2) && ((object) Reader.NamespaceURI == (object)id_NoNameSpace)) {
                    o.WL2 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[3] = true;
                }
                else if (!paramsRead[4] && ((object) Reader.LocalName == (object)id17_Out) && ((object) Reader.NamespaceURI == (object)id_NoNameSpace)) {
                    o.Out = Reader.Value;
                    paramsRead[4] = true;
                }
                else if (!paramsRead[5] && ((object) Reader.LocalName == (object)id18_Srt) && ((object) Reader.NamespaceURI == (object)id_NoNameSpace)) {
                    // ToByte accepts only 0 to 255.
                    o.Srt = System.Xml.XmlConvert.ToByte(Reader.Value);
                    paramsRead[5] = true;
                }
                else if (!IsXmlnsAttribute(Reader.Name)) {
                    // The second argument lists the expected names for the base class to use when
                    // it reports the unknown attribute.
                    UnknownNode((object)o, ":ID, :WL1, :WL2, :Out, :Srt");
                }
            }
            
            Reader.MoveToElement();
            
            if (Reader.IsEmptyElement)
            {
                Reader.Skip();
                return o;
            }
            
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int whileIterations_4_8 = 0;
            int readerCount_4_8 = ReaderCount;
            while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None)
            {
                if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                    // Key, NoiseArray, AidedArray and KeyEx share one pattern: a nil wrapper
                    // leaves the property untouched, while an empty or filled wrapper replaces it
                    // with a new array. These children are not tracked in paramsRead, so a
                    // repeated wrapper overwrites the earlier array.
                    if (((object) Reader.LocalName == (object)id19_Key) && ((object) Reader.NamespaceURI == (object)id2_Item)) {
                        if (!ReadNull()) {
                            {
                                BriteMex.Data.Audiogram.Aurical_Aud100_8.Item[] a_0 = null;
                                // indexEse_0 counts the entries read so far and is the next free
                                // slot in a_0.
                                int indexEse_0 = 0;
                                {
                                    // An empty wrapper skips the loop, leaving a_0 null and the
                                    // count at zero; ShrinkArray then yields an empty array rather
                                    // than null, because its isNullable argument is false.
                                    if (Reader.IsEmptyElement) {
                                        Reader.Skip();
                                    }
                                    else {
                                        Reader.ReadStartElement();
                                        Reader.MoveToContent();
                                        int whileIterations_3_0 = 0;
                                        int readerCount_3_0 = ReaderCount;
                                        while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                                            if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                                if (((object) Reader.LocalName == (object)id9_Item) && ((object) Reader.NamespaceURI == (object)id2_Item)) {
                                                    // EnsureArrayIndex grows a_0 when the index reaches
                                                    // its length, so entries can be appended without
                                                    // knowing the count ahead. With three Item children
                                                    // the count ends at 3, while a_0 may be longer.
                                                    a_0 = (BriteMex.Data.Audiogram.Aurical_Aud100_8.Item[])EnsureArrayIndex(a_0, indexEse_0, typeof(BriteMex.Data.Audiogram.Aurical_Aud100_8.Item)); a_0[indexEse_0++] = Read69_Item(true, true);
                                                }
                                                else {
                                                    // Only Item children are accepted inside the
                                                    // wrapper; any other node goes to UnknownNode and is
                                                    // left out of the array.
                                                    UnknownNode(null, ":Item");
                                                }
                                            }
                                            else {
                                                UnknownNode(null, ":Item");
                                            }
                                            Reader.MoveToContent();
                                            CheckReaderCount(ref whileIterations_3_0, ref readerCount_3_0);
                                        }
                                        ReadEndElement();
                                    }
                                }
                                // ShrinkArray trims the possibly oversized buffer to exactly
                                // indexEse_0 entries before it is assigned.
                                o.@Key = (BriteMex.Data.Audiogram.Aurical_Aud100_8.Item[])ShrinkArray(a_0, indexEse_0, typeof(BriteMex.Data.Audiogram.Aurical_Aud100_8.Item), false);
                            }
                        }
                    }
                    else if (((object) Reader.LocalName == (object)id20_NoiseArray) && ((object) Reader.NamespaceURI == (object)id2_Item)) {
                        // NoiseArray is read the same way as Key, into its own array.
                        if (!ReadNull()) {
                            {
                                BriteMex.Data.Audiogram.Aurical_Aud100_8.Item[] a_0 = null;
                                int indexEse_0 = 0;
                                {
                                    if (Reader.IsEmptyElement) {
                                        Reader.Skip();
                                    }
                                    else {
                                        Reader.ReadStartElement();
                                        Reader.MoveToContent();
                                        int whileIterations_3_0 = 0;
                                        int readerCount_3_0 = ReaderCount;
                                        while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                                            if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                                if (((object) Reader.LocalName == (object)id9_Item) && ((object) Reader.NamespaceURI == (object)id2_Item)) {
                                                    a_0 = (BriteMex.Data.Audiogram.Aurical_Aud100_8.Item[])EnsureArrayIndex(a_0, indexEse_0, typeof(BriteMex.Data.Audiogram.Aurical_Aud100_8.Item)); a_0[indexEse_0++] = Read69_Item(true, true);
                                                }
                                                else {
                                                    UnknownNode(null, ":Item");
                                                }
                                            }
                                            else {
                                                UnknownNode(null, ":Item");
                                            }
                                            Reader.MoveToContent();
                                            CheckReaderCount(ref whileIterations_3_0, ref readerCount_3_0);
                                        }
                                        ReadEndElement();
                                    }
                                }
                                o.@NoiseArray = (BriteMex.Data.Audiogram.Aurical_Aud100_8.Item[])ShrinkArray(a_0, indexEse_0, typeof(BriteMex.Data.Audiogram.Aurical_Aud100_8.Item), false);
                            }
                        }
                    }
                    else if (((object) Reader.LocalName == (object)id21_AidedArray) && ((object) Reader.NamespaceURI == (object)id2_Item)) {
                        // AidedArray is read the same way, into its own array.
                        if (!ReadNull()) {
                            {
                                BriteMex.Data.Audiogram.Aurical_Aud100_8.Item[] a_0 = null;
                                int indexEse_0 = 0;
                                {
                                    if (Reader.IsEmptyElement) {
                                        Reader.Skip();
                                    }
                                    else {
                                        Reader.ReadStartElement();
                                        Reader.MoveToContent();
                                        int whileIterations_3_0 = 0;
                                        int readerCount_3_0 = ReaderCount;
                                        while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                                            if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                                if (((object) Reader.LocalName == (object)id9_Item) && ((object) Reader.NamespaceURI == (object)id2_Item)) {
                                                    a_0 = (BriteMex.Data.Audiogram.Aurical_Aud100_8.Item[])EnsureArrayIndex(a_0, indexEse_0, typeof(BriteMex.Data.Audiogram.Aurical_Aud100_8.Item)); a_0[indexEse_0++] = Read69_Item(true, true);
                                                }
                                                else {
                                                    UnknownNode(null, ":Item");
                                                }
                                            }
                                            else {
                                                UnknownNode(null, ":Item");
                                            }
                                            Reader.MoveToContent();
                                            CheckReaderCount(ref whileIterations_3_0, ref readerCount_3_0);
                                        }
                                        ReadEndElement();
                                    }
                                }
                                o.@AidedArray = (BriteMex.Data.Audiogram.Aurical_Aud100_8.Item[])ShrinkArray(a_0, indexEse_0, typeof(BriteMex.Data.Audiogram.Aurical_Aud100_8.Item), false);
                            }
                        }
                    }
                    else if (((object) Reader.LocalName == (object)id22_KeyEx) && ((object) Reader.NamespaceURI == (object)id2_Item)) {
                        // KeyEx is read the same way, into its own array.
                        if (!ReadNull()) {
                            {
                                BriteMex.Data.Audiogram.Aurical_Aud100_8.Item[] a_0 = null;
                                int indexEse_0 = 0;
                                {
                                    if (Reader.IsEmptyElement) {
                                        Reader.Skip();
                                    }
                                    else {
                                        Reader.ReadStartElement();
                                        Reader.MoveToContent();
                                        int whileIterations_3_0 = 0;
                                        int readerCount_3_0 = ReaderCount;
                                        while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                                            if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                                if (((object) Reader.LocalName == (object)id9_Item) && ((object) Reader.NamespaceURI == (object)id2_Item)) {
                                                    a_0 = (BriteMex.Data.Audiogram.Aurical_Aud100_8.Item[])EnsureArrayIndex(a_0, indexEse_0, typeof(BriteMex.Data.Audiogram.Aurical_Aud100_8.Item)); a_0[indexEse_0++] = Read69_Item(true, true);
                                                }
                                                else {
                                                    UnknownNode(null, ":Item");
                                                }
                                            }
                                            else {
                                                UnknownNode(null, ":Item");
                                            }
                                            Reader.MoveToContent();
                                            CheckReaderCount(ref whileIterations_3_0, ref readerCount_3_0);
                                        }
                                        ReadEndElement();
                                    }
                                }
                                o.@KeyEx = (BriteMex.Data.Audiogram.Aurical_Aud100_8.Item[])ShrinkArray(a_0, indexEse_0, typeof(BriteMex.Data.Audiogram.Aurical_Aud100_8.Item), false);
                            }
                        }
                    }
                    else {
                        // Any other child element is handed to UnknownNode together with the list
                        // of expected child names.
                        UnknownNode((object)o, ":Key, :NoiseArray, :AidedArray, :KeyEx");
                    }
                }
                else {
                    UnknownNode((object)o, ":Key, :NoiseArray, :AidedArray, :KeyEx");
                }
                Reader.MoveToContent();
                CheckReaderCount(ref whileIterations_4_8, ref readerCount_4_8);
            }
            // Consumes the TPrivateSpeech end tag, so the caller's loop resumes at the next
            // sibling.
            ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Reads one Item from its Index and Value attributes, both parsed as Int32 and matched
        /// only in id_NoNameSpace; a missing attribute leaves the constructor's value. The element
        /// has no expected content, so any child node is passed to UnknownNode.
        /// </summary>
        BriteMex.Data.Audiogram.Aurical_Aud100_8.Item Read69_Item(bool isNullable, bool checkType) {
            System.Xml.XmlQualifiedName xsiType11 = checkType ? GetXsiType() : null;
            bool isNull7 = false;
            if (isNullable) isNull7 = ReadNull();
            if (checkType) {
                if (xsiType11 != null && ((object) xsiType11.Name != (object)id9_Item || (object) xsiType11.Namespace != (object)id2_Item)) {
                    throw CreateUnknownTypeException(xsiType11);
                }
            }
            // A nil entry returns null before any Item is created, and Read70 stores that null as
            // an array entry, because it keeps whatever this method returns.
            if (isNull7) return null;
            BriteMex.Data.Audiogram.Aurical_Aud100_8.Item o = new BriteMex.Data.Audiogram.Aurical_Aud100_8.Item();
            bool[] paramsRead = new bool[2];
            while (Reader.MoveToNextAttribute()) {
                if (!paramsRead[0] && ((object) Reader.LocalName == (object)id23_Index) && ((object) Reader.NamespaceURI == (object)id_NoNameSpace)) {
                    // XmlConvert.ToInt32 throws on values outside the Int32 range, for example
                    // Index="3000000000".
                    o.Index = System.Xml.XmlConvert.ToInt32(Reader.Value);
                    paramsRead[0] = true;
                }
                else if (!paramsRead[1] && ((object) Reader.LocalName == (object)id24_Value) && ((object) Reader.NamespaceURI == (object)id_NoNameSpace)) {
                    o.Value = System.Xml.XmlConvert.ToInt32(Reader.Value);
                    paramsRead[1] = true;
                }
                else if (!IsXmlnsAttribute(Reader.Name)) {
                    UnknownNode((object)o, ":Index, :Value");
                }
            }
            
            Reader.MoveToElement();
            
            if (Reader.IsEmptyElement)
            {
                Reader.Skip();
                return o;
            }
            
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int whileIterations_3_0 = 0;
            int readerCount_3_0 = ReaderCount;
            while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None)
            {
                if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                    
                    {
                        UnknownNode(o, "");
                    }
                }
                else {
                    UnknownNode(o, "");
                }
                Reader.MoveToContent();
                CheckReaderCount(ref whileIterations_3_0, ref readerCount_3_0);
            }
            ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Reads TuningForktest from three character attributes. Each is matched only when the
        /// attribute's namespace equals id2, not id_NoNameSpace, so an unqualified Weber attribute
        /// goes to UnknownNode. Any content is ignored through UnknownNode.
        /// </summary>
        BriteMex.Data.Audiogram.Aurical_Aud100_8.TuningForktest Read71_TuningForktest(bool isNullable, bool checkType) {
            System.Xml.XmlQualifiedName xsiType15 = checkType ? GetXsiType() : null;
            bool isNull11 = false;
            if (isNullable) isNull11 = ReadNull();
            if (checkType) {
                if (xsiType15 != null && ((object) xsiType15.Name != (object)id11_TuningForktest || (object) xsiType15.Namespace != (object)id2_Item)) {
                    throw CreateUnknownTypeException(xsiType15);
                }
            }
            if (isNull11) return null;
            BriteMex.Data.Audiogram.Aurical_Aud100_8.TuningForktest o = new BriteMex.Data.Audiogram.Aurical_Aud100_8.TuningForktest();
            bool[] paramsRead = new bool[3];
            while (Reader.MoveToNextAttribute()) {
                if (!paramsRead[0] && ((object) Reader.LocalName == (object)id25_Weber) && ((object) Reader.NamespaceURI == (object)id2_Item)) {
                    // ToChar reads the text as the character's numeric code, so Weber="76" gives
                    // 'L'; the letter "L" itself is not a number and throws.
                    o.Weber = System.Xml.Serialization.XmlSerializationReader.ToChar(Reader.Value);
                    paramsRead[0] = true;
                }
                else if (!paramsRead[1] && ((object) Reader.LocalName == (object)id26_RinneRight) && ((object) Reader.NamespaceURI == (object)id2_Item)) {
                    o.RinneRight = System.Xml.Serialization.XmlSerializationReader.ToChar(Reader.Value);
                    paramsRead[1] = true;
                }
                else if (!paramsRead[2] && ((object) Reader.LocalName == (object)id27_RinneLeft) && ((object) Reader.NamespaceURI == (object)id2_Item)) {
                    o.RinneLeft = System.Xml.Serialization.XmlSerializationReader.ToChar(Reader.Value);
                    paramsRead[2] = true;
                }
                else if (!IsXmlnsAttribute(Reader.Name)) {
                    UnknownNode((object)o, ":Weber, :RinneRight, :RinneLeft");
                }
            }
            
            Reader.MoveToElement();
            
            if (Reader.IsEmptyElement)
            {
                Reader.Skip();
                return o;
            }
            
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int whileIterations_3_0 = 0;
            int readerCount_3_0 = ReaderCount;
            while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None)
            {
                if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                    
                    {
                        UnknownNode(o, "");
                    }
                }
                else {
                    UnknownNode(o, "");
                }
                Reader.MoveToContent();
                CheckReaderCount(ref whileIterations_3_0, ref readerCount_3_0);
            }
            ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Reads Private from its children only: attributes other than xmlns go to UnknownNode,
        /// then a TPrivateSpeech child and a TuningForkTest child are read in either order. Both
        /// are read with isNullable false and checkType true, so xsi:nil on them is not honored,
        /// but a foreign xsi:type still throws.
        /// </summary>
        BriteMex.Data.Audiogram.Aurical_Aud100_8.Private Read72_Private(bool isNullable, bool checkType) {
            System.Xml.XmlQualifiedName xsiType16 = checkType ? GetXsiType() : null;
            bool isNull12 = false;
            if (isNullable) isNull12 = ReadNull();
            if (checkType) {
                if (xsiType16 != null && ((object) xsiType16.Name != (object)id10_Private || (object) xsiType16.Namespace != (object)id2_Item)) {
                    throw CreateUnknownTypeException(xsiType16);
                }
            }
            if (isNull12) return null;
            BriteMex.Data.Audiogram.Aurical_Aud100_8.Private o = new BriteMex.Data.Audiogram.Aurical_Aud100_8.Private();
            bool[] paramsRead = new bool[2];
            while (Reader.MoveToNextAttribute()) {
                if (!IsXmlnsAttribute(Reader.Name)) {
                    UnknownNode((object)o);
                }
            }
            Reader.MoveToElement();
            // An empty Private returns with both properties at their constructor values.
            if ((((System.Xml.XmlReader)Reader).IsEmptyElement))
            {
                Reader.Skip();
                return o;
            }
            Reader.ReadStartElement();
            Reader.MoveToContent();
            int whileIterations_3_0 = 0;
            int readerCount_3_0 = ReaderCount;
            while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None)
                        {
                            if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                // paramsRead keeps only the first occurrence of each child; a
                                // second TPrivateSpeech fails its flag test and falls through to
                                // UnknownNode instead of replacing the first.
                                if (!paramsRead[0] && ((object) Reader.LocalName == (object)id12_TPrivateSpeech) && ((object) Reader.NamespaceURI == (object)id2_Item)) {
                                    o.TPrivateSpeech = Read70_TPrivateSpeech(false, true);
                                    paramsRead[0] = true;
                                }
                                else if (!paramsRead[1] && ((object) Reader.LocalName == (object)id28_TuningForkTest) && ((object) Reader.NamespaceURI == (object)id2_Item)) {
                                    o.TuningForkTest = Read71_TuningForktest(false, true);
                                    paramsRead[1] = true;
                                }
                                else {
                                    UnknownNode(o, ":TPrivateSpeech, :TuningForkTest");
                                }
                            }
                            else {
                                UnknownNode(o, ":TPrivateSpeech, :TuningForkTest");
                            }
                            Reader.MoveToContent();
                            CheckReaderCount(ref whileIterations_3_0, ref readerCount_3_0);
                        }
                        // Consumes the Private end tag once the loop reaches it.
                        ReadEndElement();
            return o;
        }
        
    }
}
