/*
 * Deserializes one TAudioSession element from an XmlReader positioned on its start tag, and
 * returns a session whose fourteen audiogram collections are filled from matching child container
 * elements. Read65_TAudioSession first checks an optional xsi:type, handles xsi:nil and sends
 * stray attributes to UnknownNode. It then walks the session's children in any order, opening each
 * recognised container and passing its item elements one by one to a per-type reader (Read31
 * through Read48, or Read64), whose results are added to the matching collection. Names are
 * compared by reference against id fields shared across the partial class, so a match depends on
 * those fields holding the same string instances that Reader's name table returns. On return the
 * reader sits just past the session's end tag.
 */
using System.Xml;
using System.Xml.Serialization;
using BriteMex.Data.Audiogram.Aud100;
namespace BriteMex.Data.Audiogram.Aurical_Aud100_8{
    public partial class XmlSerializationReader1 : System.Xml.Serialization.XmlSerializationReader {

        /// <summary>
        /// Reads a TAudioSession from the current element. isNullable lets an element with
        /// xsi:nil="true" produce null. checkType makes an xsi:type attribute be checked against
        /// the session type. The method returns null only on the nil path; otherwise it returns a
        /// new session, even for an empty element or one whose children are all unknown.
        /// </summary>
        TAudioSession Read65_TAudioSession(bool isNullable, bool checkType) {
            // GetXsiType is consulted only when checkType is set and gives null when no xsi:type
            // attribute is present. With checkType false, any xsi:type on the element is never
            // inspected here.
            System.Xml.XmlQualifiedName xsiType = checkType ? GetXsiType() : null;
            bool isNull = false;
            // When the element carries xsi:nil="true", ReadNull consumes the whole element and
            // returns true. The type check below still runs before that null is returned, so a nil
            // element with a foreign xsi:type still throws.
            if (isNullable) isNull = ReadNull();
            if (checkType)
            {
            // Accepts a missing xsi:type, or one whose name and namespace are exactly
            // id4_TAudioSession and id5_Item, compared by reference. The empty block is the accept
            // path. Any other xsi:type, including a derived type name, falls to
            // CreateUnknownTypeException and is thrown, so this method reads only the base session
            // type.
            if (xsiType == null || ((object) ((System.Xml.XmlQualifiedName)(xsiType)).Name == (object) id4_TAudioSession && (object) ((System.Xml.XmlQualifiedName)(xsiType)).Namespace == (object) id5_Item)) {
            }
            else
                throw CreateUnknownTypeException((System.Xml.XmlQualifiedName) xsiType);
            }
            // A nil session returns before any object is built, so callers passing isNullable true
            // must be ready for null.
            if (isNull) return null;
            // The session is created before attributes and children are read, so the UnknownNode
            // calls below can report it as the owning object.
            TAudioSession o = new TAudioSession();
            // Each of the fourteen collection properties gets an instance here if it is still
            // null. Because later steps only ever assign new instances, the returned session never
            // exposes a null collection. For example, an empty session element, or one whose
            // containers are all absent or nil, comes back with fourteen empty collections rather
            // than nulls.
            if ((object)(o.ToneTHRAudiogram) == null) o.ToneTHRAudiogram = new BriteMex.Data.Audiogram.Aud100.TToneTHRAudiogram6();
            BriteMex.Data.Audiogram.Aud100.TToneTHRAudiogram6 a_0_0_loc_1__loc_0_ = (BriteMex.Data.Audiogram.Aud100.TToneTHRAudiogram6)o.ToneTHRAudiogram;
            if ((object)(o.ToneMCLAudiogram) == null) o.ToneMCLAudiogram = new BriteMex.Data.Audiogram.Aud100.TToneMCLAudiogram6();
            BriteMex.Data.Audiogram.Aud100.TToneMCLAudiogram6 a_0_0_loc_2__loc_0_ = (BriteMex.Data.Audiogram.Aud100.TToneMCLAudiogram6)o.ToneMCLAudiogram;
            if ((object)(o.ToneUCLAudiogram) == null) o.ToneUCLAudiogram = new BriteMex.Data.Audiogram.Aud100.TToneUCLAudiogram6();
            BriteMex.Data.Audiogram.Aud100.TToneUCLAudiogram6 a_0_0_loc_3__loc_0_ = (BriteMex.Data.Audiogram.Aud100.TToneUCLAudiogram6)o.ToneUCLAudiogram;
            if ((object)(o.ABLBAudiogram) == null) o.ABLBAudiogram = new BriteMex.Data.Audiogram.Aud100.TABLBAudiogram1();
            BriteMex.Data.Audiogram.Aud100.TABLBAudiogram1 a_0_0_loc_4__loc_0_ = (BriteMex.Data.Audiogram.Aud100.TABLBAudiogram1)o.ABLBAudiogram;
            if ((object)(o.StengerAudiogram) == null) o.StengerAudiogram = new BriteMex.Data.Audiogram.Aud100.TStengerAudiogram1();
            BriteMex.Data.Audiogram.Aud100.TStengerAudiogram1 a_0_0_loc_5__loc_0_ = (BriteMex.Data.Audiogram.Aud100.TStengerAudiogram1)o.StengerAudiogram;
            if ((object)(o.DLIAudiogram) == null) o.DLIAudiogram = new BriteMex.Data.Audiogram.Aud100.TDLIAudiogram2();
            BriteMex.Data.Audiogram.Aud100.TDLIAudiogram2 a_0_0_loc_6__loc_0_ = (BriteMex.Data.Audiogram.Aud100.TDLIAudiogram2)o.DLIAudiogram;
            if ((object)(o.DLFAudiogram) == null) o.DLFAudiogram = new BriteMex.Data.Audiogram.Aud100.TDLFAudiogram2();
            BriteMex.Data.Audiogram.Aud100.TDLFAudiogram2 a_0_0_loc_7__loc_0_ = (BriteMex.Data.Audiogram.Aud100.TDLFAudiogram2)o.DLFAudiogram;
            if ((object)(o.SiSiAudiogram) == null) o.SiSiAudiogram = new BriteMex.Data.Audiogram.Aud100.TSiSiAudiogram2();
            BriteMex.Data.Audiogram.Aud100.TSiSiAudiogram2 a_0_0_loc_8__loc_0_ = (BriteMex.Data.Audiogram.Aud100.TSiSiAudiogram2)o.SiSiAudiogram;
            if ((object)(o.DecayAudiogram) == null) o.DecayAudiogram = new BriteMex.Data.Audiogram.Aud100.TDecayAudiogram2();
            BriteMex.Data.Audiogram.Aud100.TDecayAudiogram2 a_0_0_loc_9__loc_0_ = (BriteMex.Data.Audiogram.Aud100.TDecayAudiogram2)o.DecayAudiogram;
            if ((object)(o.SpeechDLAudiogram) == null) o.SpeechDLAudiogram = new BriteMex.Data.Audiogram.Aud100.TSpeechDLAudiogram12();
            BriteMex.Data.Audiogram.Aud100.TSpeechDLAudiogram12 a_0_0_loc_10__loc_0_ = (BriteMex.Data.Audiogram.Aud100.TSpeechDLAudiogram12)o.SpeechDLAudiogram;
            if ((object)(o.SpeechSRTAudiogram) == null) o.SpeechSRTAudiogram = new BriteMex.Data.Audiogram.Aud100.TSpeechSRTAudiogram12();
            BriteMex.Data.Audiogram.Aud100.TSpeechSRTAudiogram12 a_0_0_loc_11__loc_0_ = (BriteMex.Data.Audiogram.Aud100.TSpeechSRTAudiogram12)o.SpeechSRTAudiogram;
            if ((object)(o.SpeechMCLAudiogram) == null) o.SpeechMCLAudiogram = new BriteMex.Data.Audiogram.Aud100.TSpeechMCLAudiogram12();
            BriteMex.Data.Audiogram.Aud100.TSpeechMCLAudiogram12 a_0_0_loc_12__loc_0_ = (BriteMex.Data.Audiogram.Aud100.TSpeechMCLAudiogram12)o.SpeechMCLAudiogram;
            if ((object)(o.SpeechUCLAudiogram) == null) o.SpeechUCLAudiogram = new BriteMex.Data.Audiogram.Aud100.TSpeechUCLAudiogram12();
            BriteMex.Data.Audiogram.Aud100.TSpeechUCLAudiogram12 a_0_0_loc_13__loc_0_ = (BriteMex.Data.Audiogram.Aud100.TSpeechUCLAudiogram12)o.SpeechUCLAudiogram;
            // ToneNoMaskTHRAudiogram is typed TToneTHRAudiogram12, unlike ToneTHRAudiogram's
            // TToneTHRAudiogram6, so the masked and unmasked tone threshold data never share a
            // collection.
            if ((object)(o.ToneNoMaskTHRAudiogram) == null) o.ToneNoMaskTHRAudiogram = new TToneTHRAudiogram12();
            TToneTHRAudiogram12 a_0_0_loc_14__loc_0_ = (TToneTHRAudiogram12)o.ToneNoMaskTHRAudiogram;
            // Walks every attribute on the session element. Namespace declarations are allowed;
            // any other attribute goes to UnknownNode, because this type maps no attributes and
            // nothing from them is stored in the session.
            while (Reader.MoveToNextAttribute()) {
                if (!IsXmlnsAttribute(Reader.Name)) {
                    UnknownNode((object)o);
                }
            }
            // Walking the attributes leaves the reader on the last attribute. MoveToElement
            // returns it to the start tag, which IsEmptyElement and ReadStartElement below both
            // need.
            Reader.MoveToElement();
            // A self-closing session has no separate end tag, so the child loop and ReadEndElement
            // must not run for it. Skip consumes it, and the session is returned with only its
            // pre-created empty collections.
            if (Reader.IsEmptyElement) {
                Reader.Skip();
                return o;
            }
            // Consumes the start tag. MoveToContent then skips whitespace, comments and processing
            // instructions, so the loop starts on the first child element, text node or the end
            // tag.
            Reader.ReadStartElement();
            Reader.MoveToContent();
            // whileIterations0 and readerCount0 belong to this loop level only. CheckReaderCount
            // at the bottom of the loop uses them to let the base class detect a pass that left
            // the reader in place, instead of looping forever.
            int whileIterations0 = 0;
            int readerCount0 = ReaderCount;
            // Stops at the session's end tag, or at None if the input ends early. Children are
            // matched in whatever order they appear, and unmatched nodes do not stop the loop.
            while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                    // A container matches only when both its local name and its namespace are the
                    // same instances as id78_ToneTHRAudiogram and id79_Item. Thirteen of the
                    // fourteen containers use id79_Item; only ToneNoMaskTHRAudiogram uses the
                    // session's own id5_Item.
                    if (((object) Reader.LocalName == (object)id78_ToneTHRAudiogram && (object) Reader.NamespaceURI == (object)id79_Item)) {
                        // A nil container is consumed by ReadNull and leaves the collection as it
                        // was, so xsi:nil on a container never turns the property into null.
                        if (!ReadNull()) {
                            // Items are added to the existing collection, not a fresh one. If
                            // ToneTHRAudiogram appears twice, first with two items and then with
                            // three, the collection ends with five items in document order.
                            if ((object)(o.ToneTHRAudiogram) == null) o.ToneTHRAudiogram = new BriteMex.Data.Audiogram.Aud100.TToneTHRAudiogram6();
                            BriteMex.Data.Audiogram.Aud100.TToneTHRAudiogram6 a_13_0_loc_0 = (BriteMex.Data.Audiogram.Aud100.TToneTHRAudiogram6)o.ToneTHRAudiogram;
                            // An empty container element adds nothing. Skip moves past it so the
                            // outer loop sees the next sibling.
                            if (Reader.IsEmptyElement) {
                                Reader.Skip();
                            }
                            else {
                                // Opens the container and scans its children with the same loop
                                // pattern as the session. It has its own counters, so the progress
                                // check applies to this level alone.
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int whileIterations1 = 0;
                                int readerCount1 = ReaderCount;
                                while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                                    if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                        // Only elements named id3_TToneTHRAudiogram in id79_Item
                                        // count as items here. The same local name in id5_Item is
                                        // not accepted in this container and goes to UnknownNode.
                                        if (((object) Reader.LocalName == (object)id3_TToneTHRAudiogram && (object) Reader.NamespaceURI == (object)id79_Item)) {
                                            // Each item is read by Read31_TToneTHRAudiogram with
                                            // isNullable and checkType both true, so nil and
                                            // xsi:type on an individual item are left to that
                                            // reader. Its result is then added to the collection.
                                            if (((object) a_13_0_loc_0 == null)) Reader.Skip(); else a_13_0_loc_0.Add(Read31_TToneTHRAudiogram(true, true));
                                        }
                                        else {
                                            // Unexpected elements inside the container go to
                                            // UnknownNode with the one qualified item name that
                                            // was expected. Nothing is added for them, and the
                                            // loop carries on with the next node.
                                            UnknownNode((object) null, @"urn:schemas-jaldera-com:aud100:TToneTHRAudiogram");
                                        }
                                    }
                                    else {
                                        // Text or other non-element content between items is also
                                        // routed to UnknownNode, which moves the reader past it.
                                        UnknownNode((object) null, @"urn:schemas-jaldera-com:aud100:TToneTHRAudiogram");
                                    }
                                    // After each item or unknown node, the reader moves on to the
                                    // next content node, so the loop test sees an element or end
                                    // tag rather than whitespace.
                                    Reader.MoveToContent();
                                    // Progress check for the ToneTHRAudiogram item loop, using
                                    // only its own counters.
                                    CheckReaderCount(ref whileIterations1, ref readerCount1);
                                }
                                // Consumes the container's end tag. The outer loop then resumes
                                // with the session's next child.
                                ReadEndElement();
                            }
                        }
                    }
                    else if (((object) Reader.LocalName == (object)id80_ToneMCLAudiogram && (object) Reader.NamespaceURI == (object)id79_Item)) {
                        // ToneMCLAudiogram container in id79_Item. It mirrors the ToneTHRAudiogram
                        // branch, filling TToneMCLAudiogram6 through Read32_TToneMCLAudiogram, and
                        // a nil container keeps the collection already in place.
                        if (!ReadNull()) {
                            if ((object)(o.ToneMCLAudiogram) == null) o.ToneMCLAudiogram = new BriteMex.Data.Audiogram.Aud100.TToneMCLAudiogram6();
                            BriteMex.Data.Audiogram.Aud100.TToneMCLAudiogram6 a_14_0_loc_0 = (BriteMex.Data.Audiogram.Aud100.TToneMCLAudiogram6)o.ToneMCLAudiogram;
                            // An empty ToneMCLAudiogram element leaves its collection present but
                            // empty.
                            if (Reader.IsEmptyElement) {
                                Reader.Skip();
                            }
                            else {
                                // Inner counters whileIterations2 and readerCount2 are separate
                                // from the session loop's counters, so a stalled item loop is
                                // caught by its own CheckReaderCount call.
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int whileIterations2 = 0;
                                int readerCount2 = ReaderCount;
                                while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                                    if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                        if (((object) Reader.LocalName == (object)id81_TToneMCLAudiogram && (object) Reader.NamespaceURI == (object)id79_Item)) {
                                            // The item reader must consume the whole item element.
                                            // The loop only calls MoveToContent afterwards, so a
                                            // reader left on the same item would have it matched
                                            // again.
                                            if (((object) a_14_0_loc_0 == null)) Reader.Skip(); else a_14_0_loc_0.Add(Read32_TToneMCLAudiogram(true, true));
                                        }
                                        else {
                                            // The expected name passed here is this container's
                                            // item name only, not the session-level list.
                                            UnknownNode((object) null, @"urn:schemas-jaldera-com:aud100:TToneMCLAudiogram");
                                        }
                                    }
                                    else {
                                        UnknownNode((object) null, @"urn:schemas-jaldera-com:aud100:TToneMCLAudiogram");
                                    }
                                    Reader.MoveToContent();
                                    CheckReaderCount(ref whileIterations2, ref readerCount2);
                                }
                                // Ends the ToneMCLAudiogram container; items read so far remain in
                                // the collection.
                                ReadEndElement();
                            }
                        }
                    }
                    else if (((object) Reader.LocalName == (object)id82_ToneUCLAudiogram && (object) Reader.NamespaceURI == (object)id79_Item)) {
                        // ToneUCLAudiogram container: items named id83_TToneUCLAudiogram are read
                        // by Read33_TToneUCLAudiogram and added to TToneUCLAudiogram6.
                        if (!ReadNull()) {
                            if ((object)(o.ToneUCLAudiogram) == null) o.ToneUCLAudiogram = new BriteMex.Data.Audiogram.Aud100.TToneUCLAudiogram6();
                            BriteMex.Data.Audiogram.Aud100.TToneUCLAudiogram6 a_15_0_loc_0 = (BriteMex.Data.Audiogram.Aud100.TToneUCLAudiogram6)o.ToneUCLAudiogram;
                            // An empty ToneUCLAudiogram element leaves its collection present but
                            // empty.
                            if (Reader.IsEmptyElement) {
                                Reader.Skip();
                            }
                            else {
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int whileIterations3 = 0;
                                int readerCount3 = ReaderCount;
                                while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                                    if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                        if (((object) Reader.LocalName == (object)id83_TToneUCLAudiogram && (object) Reader.NamespaceURI == (object)id79_Item)) {
                                            // Items keep document order, so the first item element
                                            // inside ToneUCLAudiogram becomes index 0 of the
                                            // collection.
                                            if (((object) a_15_0_loc_0 == null)) Reader.Skip(); else a_15_0_loc_0.Add(Read33_TToneUCLAudiogram(true, true));
                                        }
                                        else {
                                            UnknownNode((object) null, @"urn:schemas-jaldera-com:aud100:TToneUCLAudiogram");
                                        }
                                    }
                                    else {
                                        // Non-element content in this container is passed over
                                        // through UnknownNode.
                                        UnknownNode((object) null, @"urn:schemas-jaldera-com:aud100:TToneUCLAudiogram");
                                    }
                                    Reader.MoveToContent();
                                    CheckReaderCount(ref whileIterations3, ref readerCount3);
                                }
                                // Closes the ToneUCLAudiogram container.
                                ReadEndElement();
                            }
                        }
                    }
                    else if (((object) Reader.LocalName == (object)id84_ABLBAudiogram && (object) Reader.NamespaceURI == (object)id79_Item)) {
                        // ABLBAudiogram container, typed TABLBAudiogram1 and filled by
                        // Read34_TABLBAudiogram, using the same nil, empty and append rules as the
                        // tone containers.
                        if (!ReadNull()) {
                            if ((object)(o.ABLBAudiogram) == null) o.ABLBAudiogram = new BriteMex.Data.Audiogram.Aud100.TABLBAudiogram1();
                            BriteMex.Data.Audiogram.Aud100.TABLBAudiogram1 a_16_0_loc_0 = (BriteMex.Data.Audiogram.Aud100.TABLBAudiogram1)o.ABLBAudiogram;
                            if (Reader.IsEmptyElement) {
                                Reader.Skip();
                            }
                            else {
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int whileIterations4 = 0;
                                int readerCount4 = ReaderCount;
                                while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                                    if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                        // Item names are checked per container. A
                                        // TStengerAudiogram element placed inside ABLBAudiogram
                                        // does not match here; it goes to UnknownNode and is added
                                        // to neither collection.
                                        if (((object) Reader.LocalName == (object)id85_TABLBAudiogram && (object) Reader.NamespaceURI == (object)id79_Item)) {
                                            if (((object) a_16_0_loc_0 == null)) Reader.Skip(); else a_16_0_loc_0.Add(Read34_TABLBAudiogram(true, true));
                                        }
                                        else {
                                            UnknownNode((object) null, @"urn:schemas-jaldera-com:aud100:TABLBAudiogram");
                                        }
                                    }
                                    else {
                                        UnknownNode((object) null, @"urn:schemas-jaldera-com:aud100:TABLBAudiogram");
                                    }
                                    Reader.MoveToContent();
                                    // Progress check scoped to the ABLBAudiogram item loop.
                                    CheckReaderCount(ref whileIterations4, ref readerCount4);
                                }
                                // Closes the ABLBAudiogram container.
                                ReadEndElement();
                            }
                        }
                    }
                    else if (((object) Reader.LocalName == (object)id86_StengerAudiogram && (object) Reader.NamespaceURI == (object)id79_Item)) {
                        // StengerAudiogram container: TStengerAudiogram1 is filled by
                        // Read35_TStengerAudiogram.
                        if (!ReadNull()) {
                            if ((object)(o.StengerAudiogram) == null) o.StengerAudiogram = new BriteMex.Data.Audiogram.Aud100.TStengerAudiogram1();
                            BriteMex.Data.Audiogram.Aud100.TStengerAudiogram1 a_18_0_loc_0 = (BriteMex.Data.Audiogram.Aud100.TStengerAudiogram1)o.StengerAudiogram;
                            if (Reader.IsEmptyElement) {
                                Reader.Skip();
                            }
                            else {
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int whileIterations5 = 0;
                                int readerCount5 = ReaderCount;
                                while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                                    if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                        if (((object) Reader.LocalName == (object)id87_TStengerAudiogram && (object) Reader.NamespaceURI == (object)id79_Item)) {
                                            // Each matching item is appended. A repeated
                                            // StengerAudiogram container extends the same
                                            // collection rather than replacing it.
                                            if (((object) a_18_0_loc_0 == null)) Reader.Skip(); else a_18_0_loc_0.Add(Read35_TStengerAudiogram(true, true));
                                        }
                                        else {
                                            UnknownNode((object) null, @"urn:schemas-jaldera-com:aud100:TStengerAudiogram");
                                        }
                                    }
                                    else {
                                        UnknownNode((object) null, @"urn:schemas-jaldera-com:aud100:TStengerAudiogram");
                                    }
                                    Reader.MoveToContent();
                                    // Progress check for the StengerAudiogram item loop.
                                    CheckReaderCount(ref whileIterations5, ref readerCount5);
                                }
                                // Closes the StengerAudiogram container.
                                ReadEndElement();
                            }
                        }
                    }
                    else if (((object) Reader.LocalName == (object)id88_DLIAudiogram && (object) Reader.NamespaceURI == (object)id79_Item)) {
                        // DLIAudiogram container: TDLIAudiogram2 is filled by
                        // Read37_TDLIAudiogram.
                        if (!ReadNull()) {
                            if ((object)(o.DLIAudiogram) == null) o.DLIAudiogram = new BriteMex.Data.Audiogram.Aud100.TDLIAudiogram2();
                            BriteMex.Data.Audiogram.Aud100.TDLIAudiogram2 a_19_0_loc_0 = (BriteMex.Data.Audiogram.Aud100.TDLIAudiogram2)o.DLIAudiogram;
                            if (Reader.IsEmptyElement) {
                                Reader.Skip();
                            }
                            else {
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int whileIterations6 = 0;
                                int readerCount6 = ReaderCount;
                                while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                                    if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                        if (((object) Reader.LocalName == (object)id89_TDLIAudiogram && (object) Reader.NamespaceURI == (object)id79_Item)) {
                                            // Only id89_TDLIAudiogram elements in id79_Item are
                                            // read as items; any other element inside DLIAudiogram
                                            // is reported and skipped.
                                            if (((object) a_19_0_loc_0 == null)) Reader.Skip(); else a_19_0_loc_0.Add(Read37_TDLIAudiogram(true, true));
                                        }
                                        else {
                                            UnknownNode((object) null, @"urn:schemas-jaldera-com:aud100:TDLIAudiogram");
                                        }
                                    }
                                    else {
                                        UnknownNode((object) null, @"urn:schemas-jaldera-com:aud100:TDLIAudiogram");
                                    }
                                    Reader.MoveToContent();
                                    // Progress check for the DLIAudiogram item loop.
                                    CheckReaderCount(ref whileIterations6, ref readerCount6);
                                }
                                // Closes the DLIAudiogram container.
                                ReadEndElement();
                            }
                        }
                    }
                    else if (((object) Reader.LocalName == (object)id90_DLFAudiogram && (object) Reader.NamespaceURI == (object)id79_Item)) {
                        // DLFAudiogram container: TDLFAudiogram2 is filled by
                        // Read39_TDLFAudiogram.
                        if (!ReadNull()) {
                            if ((object)(o.DLFAudiogram) == null) o.DLFAudiogram = new BriteMex.Data.Audiogram.Aud100.TDLFAudiogram2();
                            BriteMex.Data.Audiogram.Aud100.TDLFAudiogram2 a_20_0_loc_0 = (BriteMex.Data.Audiogram.Aud100.TDLFAudiogram2)o.DLFAudiogram;
                            if (Reader.IsEmptyElement) {
                                Reader.Skip();
                            }
                            else {
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int whileIterations7 = 0;
                                int readerCount7 = ReaderCount;
                                while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                                    if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                        if (((object) Reader.LocalName == (object)id91_TDLFAudiogram && (object) Reader.NamespaceURI == (object)id79_Item)) {
                                            // Items are added one per matching element, in the
                                            // order they appear.
                                            if (((object) a_20_0_loc_0 == null)) Reader.Skip(); else a_20_0_loc_0.Add(Read39_TDLFAudiogram(true, true));
                                        }
                                        else {
                                            UnknownNode((object) null, @"urn:schemas-jaldera-com:aud100:TDLFAudiogram");
                                        }
                                    }
                                    else {
                                        UnknownNode((object) null, @"urn:schemas-jaldera-com:aud100:TDLFAudiogram");
                                    }
                                    Reader.MoveToContent();
                                    // Progress check for the DLFAudiogram item loop.
                                    CheckReaderCount(ref whileIterations7, ref readerCount7);
                                }
                                // Closes the DLFAudiogram container.
                                ReadEndElement();
                            }
                        }
                    }
                    else if (((object) Reader.LocalName == (object)id92_SiSiAudiogram && (object) Reader.NamespaceURI == (object)id79_Item)) {
                        // SiSiAudiogram container: TSiSiAudiogram2 is filled by
                        // Read41_TSiSiAudiogram.
                        if (!ReadNull()) {
                            if ((object)(o.SiSiAudiogram) == null) o.SiSiAudiogram = new BriteMex.Data.Audiogram.Aud100.TSiSiAudiogram2();
                            BriteMex.Data.Audiogram.Aud100.TSiSiAudiogram2 a_21_0_loc_0 = (BriteMex.Data.Audiogram.Aud100.TSiSiAudiogram2)o.SiSiAudiogram;
                            if (Reader.IsEmptyElement) {
                                Reader.Skip();
                            }
                            else {
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int whileIterations8 = 0;
                                int readerCount8 = ReaderCount;
                                while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                                    if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                        if (((object) Reader.LocalName == (object)id93_TSiSiAudiogram && (object) Reader.NamespaceURI == (object)id79_Item)) {
                                            // Each matching item goes through
                                            // Read41_TSiSiAudiogram with nil and type checks
                                            // enabled, then is added.
                                            if (((object) a_21_0_loc_0 == null)) Reader.Skip(); else a_21_0_loc_0.Add(Read41_TSiSiAudiogram(true, true));
                                        }
                                        else {
                                            UnknownNode((object) null, @"urn:schemas-jaldera-com:aud100:TSiSiAudiogram");
                                        }
                                    }
                                    else {
                                        UnknownNode((object) null, @"urn:schemas-jaldera-com:aud100:TSiSiAudiogram");
                                    }
                                    Reader.MoveToContent();
                                    // Progress check for the SiSiAudiogram item loop.
                                    CheckReaderCount(ref whileIterations8, ref readerCount8);
                                }
                                // Closes the SiSiAudiogram container.
                                ReadEndElement();
                            }
                        }
                    }
                    else if (((object) Reader.LocalName == (object)id94_DecayAudiogram && (object) Reader.NamespaceURI == (object)id79_Item)) {
                        // DecayAudiogram container: TDecayAudiogram2 is filled by
                        // Read43_TDecayAudiogram.
                        if (!ReadNull()) {
                            if ((object)(o.DecayAudiogram) == null) o.DecayAudiogram = new BriteMex.Data.Audiogram.Aud100.TDecayAudiogram2();
                            BriteMex.Data.Audiogram.Aud100.TDecayAudiogram2 a_22_0_loc_0 = (BriteMex.Data.Audiogram.Aud100.TDecayAudiogram2)o.DecayAudiogram;
                            if (Reader.IsEmptyElement) {
                                Reader.Skip();
                            }
                            else {
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int whileIterations9 = 0;
                                int readerCount9 = ReaderCount;
                                while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                                    if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                        if (((object) Reader.LocalName == (object)id95_TDecayAudiogram && (object) Reader.NamespaceURI == (object)id79_Item)) {
                                            // Each matching item is read by Read43_TDecayAudiogram
                                            // and appended after any items from earlier
                                            // DecayAudiogram containers.
                                            if (((object) a_22_0_loc_0 == null)) Reader.Skip(); else a_22_0_loc_0.Add(Read43_TDecayAudiogram(true, true));
                                        }
                                        else {
                                            UnknownNode((object) null, @"urn:schemas-jaldera-com:aud100:TDecayAudiogram");
                                        }
                                    }
                                    else {
                                        UnknownNode((object) null, @"urn:schemas-jaldera-com:aud100:TDecayAudiogram");
                                    }
                                    Reader.MoveToContent();
                                    // Progress check for the DecayAudiogram item loop.
                                    CheckReaderCount(ref whileIterations9, ref readerCount9);
                                }
                                // Closes the DecayAudiogram container.
                                ReadEndElement();
                            }
                        }
                    }
                    else if (((object) Reader.LocalName == (object)id96_SpeechDLAudiogram && (object) Reader.NamespaceURI == (object)id79_Item)) {
                        // SpeechDLAudiogram container: TSpeechDLAudiogram12 is filled by
                        // Read45_TSpeechDLAudiogram. The speech containers follow the same rules
                        // as the tone containers.
                        if (!ReadNull()) {
                            if ((object)(o.SpeechDLAudiogram) == null) o.SpeechDLAudiogram = new BriteMex.Data.Audiogram.Aud100.TSpeechDLAudiogram12();
                            BriteMex.Data.Audiogram.Aud100.TSpeechDLAudiogram12 a_23_0_loc_0 = (BriteMex.Data.Audiogram.Aud100.TSpeechDLAudiogram12)o.SpeechDLAudiogram;
                            if (Reader.IsEmptyElement) {
                                Reader.Skip();
                            }
                            else {
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int whileIterations10 = 0;
                                int readerCount10 = ReaderCount;
                                while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                                    if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                        if (((object) Reader.LocalName == (object)id97_TSpeechDLAudiogram && (object) Reader.NamespaceURI == (object)id79_Item)) {
                                            // Items must be named id97_TSpeechDLAudiogram in
                                            // id79_Item; any other element here is routed to
                                            // UnknownNode.
                                            if (((object) a_23_0_loc_0 == null)) Reader.Skip(); else a_23_0_loc_0.Add(Read45_TSpeechDLAudiogram(true, true));
                                        }
                                        else {
                                            UnknownNode((object) null, @"urn:schemas-jaldera-com:aud100:TSpeechDLAudiogram");
                                        }
                                    }
                                    else {
                                        UnknownNode((object) null, @"urn:schemas-jaldera-com:aud100:TSpeechDLAudiogram");
                                    }
                                    Reader.MoveToContent();
                                    // Progress check for the SpeechDLAudiogram item loop.
                                    CheckReaderCount(ref whileIterations10, ref readerCount10);
                                }
                                // Closes the SpeechDLAudiogram container.
                                ReadEndElement();
                            }
                        }
                    }
                    else if (((object) Reader.LocalName == (object)id98_SpeechSRTAudiogram && (object) Reader.NamespaceURI == (object)id79_Item)) {
                        // SpeechSRTAudiogram container: TSpeechSRTAudiogram12 is filled by
                        // Read46_TSpeechSRTAudiogram.
                        if (!ReadNull()) {
                            if ((object)(o.SpeechSRTAudiogram) == null) o.SpeechSRTAudiogram = new BriteMex.Data.Audiogram.Aud100.TSpeechSRTAudiogram12();
                            BriteMex.Data.Audiogram.Aud100.TSpeechSRTAudiogram12 a_24_0_loc_0 = (BriteMex.Data.Audiogram.Aud100.TSpeechSRTAudiogram12)o.SpeechSRTAudiogram;
                            if (Reader.IsEmptyElement) {
                                Reader.Skip();
                            }
                            else {
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int whileIterations11 = 0;
                                int readerCount11 = ReaderCount;
                                while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                                    if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                        if (((object) Reader.LocalName == (object)id99_TSpeechSRTAudiogram && (object) Reader.NamespaceURI == (object)id79_Item)) {
                                            // Each matching item is read by
                                            // Read46_TSpeechSRTAudiogram and added in document
                                            // order.
                                            if (((object) a_24_0_loc_0 == null)) Reader.Skip(); else a_24_0_loc_0.Add(Read46_TSpeechSRTAudiogram(true, true));
                                        }
                                        else {
                                            UnknownNode((object) null, @"urn:schemas-jaldera-com:aud100:TSpeechSRTAudiogram");
                                        }
                                    }
                                    else {
                                        UnknownNode((object) null, @"urn:schemas-jaldera-com:aud100:TSpeechSRTAudiogram");
                                    }
                                    Reader.MoveToContent();
                                    // Progress check for the SpeechSRTAudiogram item loop.
                                    CheckReaderCount(ref whileIterations11, ref readerCount11);
                                }
                                // Closes the SpeechSRTAudiogram container.
                                ReadEndElement();
                            }
                        }
                    }
                    else if (((object) Reader.LocalName == (object)id100_SpeechMCLAudiogram && (object) Reader.NamespaceURI == (object)id79_Item)) {
                        // SpeechMCLAudiogram container: TSpeechMCLAudiogram12 is filled by
                        // Read47_TSpeechMCLAudiogram.
                        if (!ReadNull()) {
                            if ((object)(o.SpeechMCLAudiogram) == null) o.SpeechMCLAudiogram = new BriteMex.Data.Audiogram.Aud100.TSpeechMCLAudiogram12();
                            BriteMex.Data.Audiogram.Aud100.TSpeechMCLAudiogram12 a_25_0_loc_0 = (BriteMex.Data.Audiogram.Aud100.TSpeechMCLAudiogram12)o.SpeechMCLAudiogram;
                            if (Reader.IsEmptyElement) {
                                Reader.Skip();
                            }
                            else {
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int whileIterations12 = 0;
                                int readerCount12 = ReaderCount;
                                while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                                    if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                        if (((object) Reader.LocalName == (object)id101_TSpeechMCLAudiogram && (object) Reader.NamespaceURI == (object)id79_Item)) {
                                            // Each matching item is read by
                                            // Read47_TSpeechMCLAudiogram and appended.
                                            if (((object) a_25_0_loc_0 == null)) Reader.Skip(); else a_25_0_loc_0.Add(Read47_TSpeechMCLAudiogram(true, true));
                                        }
                                        else {
                                            UnknownNode((object) null, @"urn:schemas-jaldera-com:aud100:TSpeechMCLAudiogram");
                                        }
                                    }
                                    else {
                                        UnknownNode((object) null, @"urn:schemas-jaldera-com:aud100:TSpeechMCLAudiogram");
                                    }
                                    Reader.MoveToContent();
                                    // Progress check for the SpeechMCLAudiogram item loop.
                                    CheckReaderCount(ref whileIterations12, ref readerCount12);
                                }
                                // Closes the SpeechMCLAudiogram container.
                                ReadEndElement();
                            }
                        }
                    }
                    else if (((object) Reader.LocalName == (object)id102_SpeechUCLAudiogram && (object) Reader.NamespaceURI == (object)id79_Item)) {
                        // SpeechUCLAudiogram container: TSpeechUCLAudiogram12 is filled by
                        // Read48_TSpeechUCLAudiogram.
                        if (!ReadNull()) {
                            if ((object)(o.SpeechUCLAudiogram) == null) o.SpeechUCLAudiogram = new BriteMex.Data.Audiogram.Aud100.TSpeechUCLAudiogram12();
                            BriteMex.Data.Audiogram.Aud100.TSpeechUCLAudiogram12 a_26_0_loc_0 = (BriteMex.Data.Audiogram.Aud100.TSpeechUCLAudiogram12)o.SpeechUCLAudiogram;
                            if (Reader.IsEmptyElement) {
                                Reader.Skip();
                            }
                            else {
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int whileIterations13 = 0;
                                int readerCount13 = ReaderCount;
                                while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                                    if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                        if (((object) Reader.LocalName == (object)id103_TSpeechUCLAudiogram && (object) Reader.NamespaceURI == (object)id79_Item)) {
                                            // Each matching item is read by
                                            // Read48_TSpeechUCLAudiogram and appended.
                                            if (((object) a_26_0_loc_0 == null)) Reader.Skip(); else a_26_0_loc_0.Add(Read48_TSpeechUCLAudiogram(true, true));
                                        }
                                        else {
                                            UnknownNode((object) null, @"urn:schemas-jaldera-com:aud100:TSpeechUCLAudiogram");
                                        }
                                    }
                                    else {
                                        UnknownNode((object) null, @"urn:schemas-jaldera-com:aud100:TSpeechUCLAudiogram");
                                    }
                                    Reader.MoveToContent();
                                    // Progress check for the SpeechUCLAudiogram item loop.
                                    CheckReaderCount(ref whileIterations13, ref readerCount13);
                                }
                                // Closes the SpeechUCLAudiogram container.
                                ReadEndElement();
                            }
                        }
                    }
                    else if (((object) Reader.LocalName == (object)id6_ToneNoMaskTHRAudiogram && (object) Reader.NamespaceURI == (object)id5_Item)) {
                        // ToneNoMaskTHRAudiogram is the only container matched in id5_Item, the
                        // session's own namespace. A ToneNoMaskTHRAudiogram element in id79_Item
                        // matches no branch and ends up in UnknownNode.
                        if (!ReadNull()) {
                            // Same lazy creation as the other containers, but producing
                            // TToneTHRAudiogram12.
                            if ((object)(o.ToneNoMaskTHRAudiogram) == null) o.ToneNoMaskTHRAudiogram = new TToneTHRAudiogram12();
                            TToneTHRAudiogram12 a_27_0_loc_0 = (TToneTHRAudiogram12)o.ToneNoMaskTHRAudiogram;
                            if (Reader.IsEmptyElement) {
                                Reader.Skip();
                            }
                            else {
                                Reader.ReadStartElement();
                                Reader.MoveToContent();
                                int whileIterations14 = 0;
                                int readerCount14 = ReaderCount;
                                while (Reader.NodeType != System.Xml.XmlNodeType.EndElement && Reader.NodeType != System.Xml.XmlNodeType.None) {
                                    if (Reader.NodeType == System.Xml.XmlNodeType.Element) {
                                        // Items here share the local name id3_TToneTHRAudiogram
                                        // with the ToneTHRAudiogram container's items but must be
                                        // in id5_Item. The namespace alone decides which
                                        // collection and which item reader apply.
                                        if (((object) Reader.LocalName == (object)id3_TToneTHRAudiogram && (object) Reader.NamespaceURI == (object)id5_Item)) {
                                            // Read64_TToneTHRAudiogram, not Read31, reads these
                                            // items, matching the TToneTHRAudiogram12 collection
                                            // type.
                                            if (((object) a_27_0_loc_0 == null)) Reader.Skip(); else a_27_0_loc_0.Add(Read64_TToneTHRAudiogram(true, true));
                                        }
                                        else {
                                            // The expected name reported here is in the session's
                                            // own namespace, not in the one the other thirteen
                                            // containers use.
                                            UnknownNode((object) null, @"urn:schemas-jaldera-com:aurical_aud100_8:TToneTHRAudiogram");
                                        }
                                    }
                                    else {
                                        UnknownNode((object) null, @"urn:schemas-jaldera-com:aurical_aud100_8:TToneTHRAudiogram");
                                    }
                                    Reader.MoveToContent();
                                    // Progress check for the ToneNoMaskTHRAudiogram item loop.
                                    CheckReaderCount(ref whileIterations14, ref readerCount14);
                                }
                                // Closes the ToneNoMaskTHRAudiogram container.
                                ReadEndElement();
                            }
                        }
                    }
                    else {
                        // Any child element that matches none of the fourteen name and namespace
                        // pairs is reported with the full list of accepted names and skipped. It
                        // neither ends the loop nor changes the session.
                        UnknownNode((object) o, @"urn:schemas-jaldera-com:aud100:ToneTHRAudiogram, urn:schemas-jaldera-com:aud100:ToneMCLAudiogram, urn:schemas-jaldera-com:aud100:ToneUCLAudiogram, urn:schemas-jaldera-com:aud100:ABLBAudiogram, urn:schemas-jaldera-com:aud100:StengerAudiogram, urn:schemas-jaldera-com:aud100:DLIAudiogram, urn:schemas-jaldera-com:aud100:DLFAudiogram, urn:schemas-jaldera-com:aud100:SiSiAudiogram, urn:schemas-jaldera-com:aud100:DecayAudiogram, urn:schemas-jaldera-com:aud100:SpeechDLAudiogram, urn:schemas-jaldera-com:aud100:SpeechSRTAudiogram, urn:schemas-jaldera-com:aud100:SpeechMCLAudiogram, urn:schemas-jaldera-com:aud100:SpeechUCLAudiogram, urn:schemas-jaldera-com:aurical_aud100_8:ToneNoMaskTHRAudiogram");
                    }
                }
                else {
                    // Text or other non-element content directly inside the session is also passed
                    // to UnknownNode, with the same list of accepted names.
                    UnknownNode((object) o, @"urn:schemas-jaldera-com:aud100:ToneTHRAudiogram, urn:schemas-jaldera-com:aud100:ToneMCLAudiogram, urn:schemas-jaldera-com:aud100:ToneUCLAudiogram, urn:schemas-jaldera-com:aud100:ABLBAudiogram, urn:schemas-jaldera-com:aud100:StengerAudiogram, urn:schemas-jaldera-com:aud100:DLIAudiogram, urn:schemas-jaldera-com:aud100:DLFAudiogram, urn:schemas-jaldera-com:aud100:SiSiAudiogram, urn:schemas-jaldera-com:aud100:DecayAudiogram, urn:schemas-jaldera-com:aud100:SpeechDLAudiogram, urn:schemas-jaldera-com:aud100:SpeechSRTAudiogram, urn:schemas-jaldera-com:aud100:SpeechMCLAudiogram, urn:schemas-jaldera-com:aud100:SpeechUCLAudiogram, urn:schemas-jaldera-com:aurical_aud100_8:ToneNoMaskTHRAudiogram");
                }
                // Moves past whitespace after each child, so the loop test sees the next element,
                // end tag or None.
                Reader.MoveToContent();
                // Progress check for the session-level loop, kept separate from the container
                // loops' counters.
                CheckReaderCount(ref whileIterations0, ref readerCount0);
            }
            // Consumes the session's end tag, leaving the caller's reader on the node that follows
            // it.
            ReadEndElement();
            // The returned session has every collection non-null, each holding the items from all
            // its matching containers in document order.
            return o;
        }
    }
}
