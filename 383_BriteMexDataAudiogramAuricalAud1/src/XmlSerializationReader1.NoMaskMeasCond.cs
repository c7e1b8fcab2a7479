/*
 * Builds an Aud100.TMeasCond object from one XML element: Read11_TMeasCond reads the element's 34
 * attributes and then consumes and discards any child content. The enum-valued attributes go
 * through the string-switch helpers Read3 to Read10. Each helper maps exact attribute text to an
 * AudCommon enum member and throws for anything else. The numeric attributes are parsed as Int16.
 * All methods share the inherited Reader and its position, plus the interned name fields (id2_Item
 * and id43 to id77). These fields are compared by reference, so they only match when they hold the
 * same string instances the reader hands back.
 */
namespace BriteMex.Data.Audiogram.Aurical_Aud100_8 {
    using System.Xml.Serialization;
    using System.Xml;
	    
    public partial class XmlSerializationReader1 : System.Xml.Serialization.XmlSerializationReader {
        
        /// <summary>
        /// Expects Reader on the start tag of the element; returns a new TMeasCond, or null for a
        /// nil element when isNullable is set. On return the reader is past the element's end tag.
        /// If isNullable is set, an element carrying xsi:nil yields null. If checkType is set and
        /// an xsi:type is present, that type must be exactly TMeasCond in the id2_Item namespace,
        /// or an exception is thrown before anything is built.
        /// </summary>
        private BriteMex.Data.Audiogram.Aud100.TMeasCond Read11_TMeasCond(bool isNullable, bool checkType) {
            // The xsi:type attribute is only looked up when the caller asks for type checking;
            // otherwise xsiType stays null and the type check below is skipped entirely.
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            bool isNull = false;
            if ((isNullable == true)) {
                // ReadNull inspects the current element for a nil marker; the result is held until
                // after the type check, so a nil element with a wrong xsi:type still throws rather
                // than returning null.
                isNull = this.ReadNull();
            }
            if (((checkType == true) 
                        && (xsiType != null))) {
                // Both comparisons are by reference, cast to object, not by string content. A name
                // spelled identically but not taken from the same name table would count as a
                // mismatch and throw.
                if ((((object)(xsiType.Name) != (object)this.id43_TMeasCond) 
                            || ((object)(xsiType.Namespace) != (object)this.id2_Item))) {
                    throw this.CreateUnknownTypeException(xsiType);
                }
            }
            // Only reached after the type check passed, so a nil element of the right type, or
            // with no xsi:type, yields null and nothing else of the element is read here.
            if ((isNull == true)) {
                return null;
            }
            // Fields that no attribute sets keep whatever values the TMeasCond constructor gives
            // them, so absent attributes are not errors.
            BriteMex.Data.Audiogram.Aud100.TMeasCond o = new BriteMex.Data.Audiogram.Aud100.TMeasCond();
            // One flag per attribute name, indexed 0 to 33 in the same order as the else-if chain
            // below. A flag stops a second match from overwriting a field; a repeated name would
            // fall through the chain to the unknown-node branch instead.
            bool[] paramsRead = new bool[34];
            // Attributes may come in any order; each one is tested against the chain until a name
            // and namespace pair match an unread flag. Every attribute must be in the id2_Item
            // namespace to be recognised.
            while (Reader.MoveToNextAttribute()) {
                if (((paramsRead[0] == false) 
                            && (((object)(Reader.LocalName) == (object)this.id44_SignalType1) 
                            && ((object)(Reader.NamespaceURI) == (object)this.id2_Item)))) {
                    // Enum text is passed to the matching ReadN helper, which throws for any text
                    // not in its case list. For example, SignalType1="st_Tone" sets o.SignalType1
                    // to TSignalType.st_Tone and marks flag 0.
                    o.SignalType1 = this.Read3_TSignalType(Reader.Value);
                    paramsRead[0] = true;
                }
                else if (((paramsRead[1] == false) 
                            && (((object)(Reader.LocalName) == (object)this.id45_SignalType2) 
                            && ((object)(Reader.NamespaceURI) == (object)this.id2_Item)))) {
                    // Each numbered pair (1 and 2) maps onto two separate fields of the same type,
                    // parsed by the same helper; only the flag index and name field differ.
                    o.SignalType2 = this.Read3_TSignalType(Reader.Value);
                    paramsRead[1] = true;
                }
                else if (((paramsRead[2] == false) 
                            && (((object)(Reader.LocalName) == (object)this.id46_WarbleModFreq1) 
                            && ((object)(Reader.NamespaceURI) == (object)this.id2_Item)))) {
                    // XmlConvert.ToInt16 takes the whole text as an integer in -32768..32767. For
                    // example, "5" gives 5, while "40000" throws OverflowException and "5.0"
                    // throws FormatException. Either exception aborts the whole read.
                    o.WarbleModFreq1 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[2] = true;
                }
                else if (((paramsRead[3] == false) 
                            && (((object)(Reader.LocalName) == (object)this.id47_WarbleModFreq2) 
                            && ((object)(Reader.NamespaceURI) == (object)this.id2_Item)))) {
                    // Same Int16 parse as above into the second field of the pair, guarded by flag
                    // 3.
                    o.WarbleModFreq2 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[3] = true;
                }
                else if (((paramsRead[4] == false) 
                            && (((object)(Reader.LocalName) == (object)this.id48_WarbleModSize1) 
                            && ((object)(Reader.NamespaceURI) == (object)this.id2_Item)))) {
                    // Flags 4 and 5 cover the size pair; values are stored as read with no range
                    // check beyond Int16.
                    o.WarbleModSize1 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[4] = true;
                }
                else if (((paramsRead[5] == false) 
                            && (((object)(Reader.LocalName) == (object)this.id49_WarbleModSize2) 
                            && ((object)(Reader.NamespaceURI) == (object)this.id2_Item)))) {
                    o.WarbleModSize2 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[5] = true;
                }
                else if (((paramsRead[6] == false) 
                            && (((object)(Reader.LocalName) == (object)this.id50_AUXParm1) 
                            && ((object)(Reader.NamespaceURI) == (object)this.id2_Item)))) {
                    // The AUX pair uses the TAUXParm mapping, so text such as "ta_Numerals" is
                    // accepted while any spelling not in that switch throws.
                    o.AUXParm1 = this.Read4_TAUXParm(Reader.Value);
                    paramsRead[6] = true;
                }
                else if (((paramsRead[7] == false) 
                            && (((object)(Reader.LocalName) == (object)this.id51_AUXParm2) 
                            && ((object)(Reader.NamespaceURI) == (object)this.id2_Item)))) {
                    o.AUXParm2 = this.Read4_TAUXParm(Reader.Value);
                    paramsRead[7] = true;
                }
                else if (((paramsRead[8] == false) 
                            && (((object)(Reader.LocalName) == (object)this.id52_SignalOutput1) 
                            && ((object)(Reader.NamespaceURI) == (object)this.id2_Item)))) {
                    // The output pair uses the TSignalOutput mapping, for example "so_ACL" becomes
                    // TSignalOutput.so_ACL.
                    o.SignalOutput1 = this.Read5_TSignalOutput(Reader.Value);
                    paramsRead[8] = true;
                }
                else if (((paramsRead[9] == false) 
                            && (((object)(Reader.LocalName) == (object)this.id53_SignalOutput2) 
                            && ((object)(Reader.NamespaceURI) == (object)this.id2_Item)))) {
                    o.SignalOutput2 = this.Read5_TSignalOutput(Reader.Value);
                    paramsRead[9] = true;
                }
                else if (((paramsRead[10] == false) 
                            && (((object)(Reader.LocalName) == (object)this.id54_PresentType1) 
                            && ((object)(Reader.NamespaceURI) == (object)this.id2_Item)))) {
                    // The presentation pair uses the TPresentType mapping; its accepted strings
                    // are matched exactly as written in that helper's case labels.
                    o.PresentType1 = this.Read6_TPresentType(Reader.Value);
                    paramsRead[10] = true;
                }
                else if (((paramsRead[11] == false) 
                            && (((object)(Reader.LocalName) == (object)this.id55_PresentType2) 
                            && ((object)(Reader.NamespaceURI) == (object)this.id2_Item)))) {
                    o.PresentType2 = this.Read6_TPresentType(Reader.Value);
                    paramsRead[11] = true;
                }
                else if (((paramsRead[12] == false) 
                            && (((object)(Reader.LocalName) == (object)this.id56_PulseModFreq1) 
                            && ((object)(Reader.NamespaceURI) == (object)this.id2_Item)))) {
                    // Flags 12 to 25 all follow the same Int16 pattern, each guarding one numeric
                    // field.
                    o.PulseModFreq1 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[12] = true;
                }
                else if (((paramsRead[13] == false) 
                            && (((object)(Reader.LocalName) == (object)this.id57_PulseModFreq2) 
                            && ((object)(Reader.NamespaceURI) == (object)this.id2_Item)))) {
                    o.PulseModFreq2 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[13] = true;
                }
                else if (((paramsRead[14] == false) 
                            && (((object)(Reader.LocalName) == (object)this.id58_PulseDutyCycle1) 
                            && ((object)(Reader.NamespaceURI) == (object)this.id2_Item)))) {
                    o.PulseDutyCycle1 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[14] = true;
                }
                else if (((paramsRead[15] == false) 
                            && (((object)(Reader.LocalName) == (object)this.id59_PulseDutyCycle2) 
                            && ((object)(Reader.NamespaceURI) == (object)this.id2_Item)))) {
                    o.PulseDutyCycle2 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[15] = true;
                }
                else if (((paramsRead[16] == false) 
                            && (((object)(Reader.LocalName) == (object)this.id60_AMModSize1) 
                            && ((object)(Reader.NamespaceURI) == (object)this.id2_Item)))) {
                    // The AM and FM size pairs, flags 16 to 19, are parsed identically; they are
                    // not validated against each other or against the presentation type here.
                    o.AMModSize1 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[16] = true;
                }
                else if (((paramsRead[17] == false) 
                            && (((object)(Reader.LocalName) == (object)this.id61_AMModSize2) 
                            && ((object)(Reader.NamespaceURI) == (object)this.id2_Item)))) {
                    o.AMModSize2 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[17] = true;
                }
                else if (((paramsRead[18] == false) 
                            && (((object)(Reader.LocalName) == (object)this.id62_FMModSize1) 
                            && ((object)(Reader.NamespaceURI) == (object)this.id2_Item)))) {
                    o.FMModSize1 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[18] = true;
                }
                else if (((paramsRead[19] == false) 
                            && (((object)(Reader.LocalName) == (object)this.id63_FMModSize2) 
                            && ((object)(Reader.NamespaceURI) == (object)this.id2_Item)))) {
                    o.FMModSize2 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[19] = true;
                }
                else if (((paramsRead[20] == false) 
                            && (((object)(Reader.LocalName) == (object)this.id64_OnTime1) 
                            && ((object)(Reader.NamespaceURI) == (object)this.id2_Item)))) {
                    // On and off times, flags 20 to 23, are independent Int16 values; nothing here
                    // relates OnTime to OffTime.
                    o.OnTime1 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[20] = true;
                }
                else if (((paramsRead[21] == false) 
                            && (((object)(Reader.LocalName) == (object)this.id65_OnTime2) 
                            && ((object)(Reader.NamespaceURI) == (object)this.id2_Item)))) {
                    o.OnTime2 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[21] = true;
                }
                else if (((paramsRead[22] == false) 
                            && (((object)(Reader.LocalName) == (object)this.id66_OffTime1) 
                            && ((object)(Reader.NamespaceURI) == (object)this.id2_Item)))) {
                    o.OffTime1 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[22] = true;
                }
                else if (((paramsRead[23] == false) 
                            && (((object)(Reader.LocalName) == (object)this.id67_OffTime2) 
                            && ((object)(Reader.NamespaceURI) == (object)this.id2_Item)))) {
                    o.OffTime2 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[23] = true;
                }
                else if (((paramsRead[24] == false) 
                            && (((object)(Reader.LocalName) == (object)this.id68_SiSiParm1) 
                            && ((object)(Reader.NamespaceURI) == (object)this.id2_Item)))) {
                    // The SiSi pair, flags 24 and 25, is the last numeric group; everything after
                    // it is enum-valued.
                    o.SiSiParm1 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[24] = true;
                }
                else if (((paramsRead[25] == false) 
                            && (((object)(Reader.LocalName) == (object)this.id69_SiSiParm2) 
                            && ((object)(Reader.NamespaceURI) == (object)this.id2_Item)))) {
                    o.SiSiParm2 = System.Xml.XmlConvert.ToInt16(Reader.Value);
                    paramsRead[25] = true;
                }
                else if (((paramsRead[26] == false) 
                            && (((object)(Reader.LocalName) == (object)this.id70_TransType1) 
                            && ((object)(Reader.NamespaceURI) == (object)this.id2_Item)))) {
                    // The transducer pair uses the TTransType mapping, for example "tt_B71"
                    // becomes TTransType.tt_B71.
                    o.TransType1 = this.Read7_TTransType(Reader.Value);
                    paramsRead[26] = true;
                }
                else if (((paramsRead[27] == false) 
                            && (((object)(Reader.LocalName) == (object)this.id71_TransType2) 
                            && ((object)(Reader.NamespaceURI) == (object)this.id2_Item)))) {
                    o.TransType2 = this.Read7_TTransType(Reader.Value);
                    paramsRead[27] = true;
                }
                else if (((paramsRead[28] == false) 
                            && (((object)(Reader.LocalName) == (object)this.id72_TransCalStand1) 
                            && ((object)(Reader.NamespaceURI) == (object)this.id2_Item)))) {
                    // The calibration-standard pair uses the TTransCalStand mapping, which
                    // includes the variants with and without the _FFEQ suffix as separate members.
                    o.TransCalStand1 = this.Read8_TTransCalStand(Reader.Value);
                    paramsRead[28] = true;
                }
                else if (((paramsRead[29] == false) 
                            && (((object)(Reader.LocalName) == (object)this.id73_TransCalStand2) 
                            && ((object)(Reader.NamespaceURI) == (object)this.id2_Item)))) {
                    o.TransCalStand2 = this.Read8_TTransCalStand(Reader.Value);
                    paramsRead[29] = true;
                }
                else if (((paramsRead[30] == false) 
                            && (((object)(Reader.LocalName) == (object)this.id74_dBWeighting1) 
                            && ((object)(Reader.NamespaceURI) == (object)this.id2_Item)))) {
                    // The weighting pair uses the TdBWeighting mapping; note the field names begin
                    // with a lowercase letter and must match the name fields exactly.
                    o.dBWeighting1 = this.Read9_TdBWeighting(Reader.Value);
                    paramsRead[30] = true;
                }
                else if (((paramsRead[31] == false) 
                            && (((object)(Reader.LocalName) == (object)this.id75_dBWeighting2) 
                            && ((object)(Reader.NamespaceURI) == (object)this.id2_Item)))) {
                    o.dBWeighting2 = this.Read9_TdBWeighting(Reader.Value);
                    paramsRead[31] = true;
                }
                else if (((paramsRead[32] == false) 
                            && (((object)(Reader.LocalName) == (object)this.id76_Condition1) 
                            && ((object)(Reader.NamespaceURI) == (object)this.id2_Item)))) {
                    // The last pair, flags 32 and 33, uses the THICondition mapping. After this,
                    // every field of TMeasCond that can come from an attribute has been covered.
                    o.Condition1 = this.Read10_THICondition(Reader.Value);
                    paramsRead[32] = true;
                }
                else if (((paramsRead[33] == false) 
                            && (((object)(Reader.LocalName) == (object)this.id77_Condition2) 
                            && ((object)(Reader.NamespaceURI) == (object)this.id2_Item)))) {
                    o.Condition2 = this.Read10_THICondition(Reader.Value);
                    paramsRead[33] = true;
                }
                else if ((IsXmlnsAttribute(Reader.Name) == false)) {
                    UnknownNode(o, ":SignalType1, :SignalType2, :WarbleModFreq1, :WarbleModFreq2, :" +
                            "WarbleModSize1, :WarbleModSize2, :AUXParm1, :AUXParm2, :SignalOutput1, :Signal" +
                            "Output2, :PresentType1, :PresentType2, :PulseModFreq1, :PulseModFreq2, :PulseD" +
                            "utyCycle1, :PulseDutyCycle2, :AMModSize1, :AMModSize2, :FMModSize1, :FMModSize2" +
                            ", :OnTime1, :OnTime2, :OffTime1, :OffTime2, :SiSiParm1, :SiSiParm2, :TransType1" +
                            ", :TransType2, :TransCalStand1, :TransCalStand2, :dBWeighting1, :dBWeighting2," +
                            " :Condition1, :Condition2");
                }
            }
            // Returns the reader from the last attribute to the element node itself, so
            // IsEmptyElement, Skip and ReadStartElement below act on the element rather than an
            // attribute.
            Reader.MoveToElement();
            if ((Reader.IsEmptyElement == true)) {
                // A self-closing element has no content or end tag, so Skip consumes it whole and
                // the object is returned with only attribute-derived values set.
                Reader.Skip();
                return o;
            }
            // Steps past the start tag into the content; MoveToContent then skips whitespace,
            // comments and processing instructions to the first meaningful node.
            Reader.ReadStartElement();
            Reader.MoveToContent();
            // The iteration counter and the captured ReaderCount feed CheckReaderCount. That call
            // throws if the loop keeps running while the reader stops advancing, so a stalled
            // reader cannot spin forever.
            int whileIterations0 = 0;
            int readerCount0 = ReaderCount;
            // Runs until the element's end tag, or until None at end of input. Every child node
            // inside is treated as unexpected because TMeasCond carries all its data in
            // attributes.
            while (((Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (Reader.NodeType != System.Xml.XmlNodeType.None))) {
                // Both branches do the same thing, so elements and text alike are passed to
                // UnknownNode with no expected names. UnknownNode is relied on to move the reader
                // past the node before MoveToContent runs.
                if ((Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    UnknownNode(o, "");
                }
                else {
                    UnknownNode(o, "");
                }
                Reader.MoveToContent();
                // Called once per loop pass, after the reader has been moved, so the guard sees
                // whether this pass actually advanced.
                CheckReaderCount(ref whileIterations0, ref readerCount0);
            }
            // Consumes the closing tag matching the ReadStartElement above, leaving the reader
            // positioned after the whole element for the caller.
            ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Case-sensitive exact match of attribute text to a THICondition member; for example
        /// "hc_Aided1" returns hc_Aided1. "HC_AIDED1", an empty string or a numeric value all reach
        /// the default and throw an unknown-constant exception naming the type.
        /// </summary>
        private BriteMex.Data.Audiogram.AudCommon.THICondition Read10_THICondition(string s) {
            switch (s) {
                case "hc_Unknown":
                    return BriteMex.Data.Audiogram.AudCommon.THICondition.hc_Unknown;
                case "hc_NoCondition":
                    return BriteMex.Data.Audiogram.AudCommon.THICondition.hc_NoCondition;
                case "hc_UnAided":
                    return BriteMex.Data.Audiogram.AudCommon.THICondition.hc_UnAided;
                case "hc_Aided1":
                    return BriteMex.Data.Audiogram.AudCommon.THICondition.hc_Aided1;
                case "hc_Aided2":
                    return BriteMex.Data.Audiogram.AudCommon.THICondition.hc_Aided2;
                case "hc_User1":
                    return BriteMex.Data.Audiogram.AudCommon.THICondition.hc_User1;
                case "hc_User2":
                    return BriteMex.Data.Audiogram.AudCommon.THICondition.hc_User2;
                case "hc_User3":
                    return BriteMex.Data.Audiogram.AudCommon.THICondition.hc_User3;
                default:
                    throw CreateUnknownConstantException(s, typeof(BriteMex.Data.Audiogram.AudCommon.THICondition));
            }
        }
        
        /// <summary>
        /// Maps weighting text to TdBWeighting by exact match, for example "dw_SPL" gives dw_SPL.
        /// Any other text, including surrounding whitespace, throws.
        /// </summary>
        private BriteMex.Data.Audiogram.AudCommon.TdBWeighting Read9_TdBWeighting(string s) {
            switch (s) {
                case "dw_Unknown":
                    return BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_Unknown;
                case "dw_NodBWeighting":
                    return BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_NodBWeighting;
                case "dw_HTL":
                    return BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_HTL;
                case "dw_SPL":
                    return BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_SPL;
                case "dw_ABS":
                    return BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_ABS;
                case "dw_CSL":
                    return BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_CSL;
                case "dw_User1":
                    return BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_User1;
                case "dw_User2":
                    return BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_User2;
                case "dw_User3":
                    return BriteMex.Data.Audiogram.AudCommon.TdBWeighting.dw_User3;
                default:
                    throw CreateUnknownConstantException(s, typeof(BriteMex.Data.Audiogram.AudCommon.TdBWeighting));
            }
        }
        
        /// <summary>
        /// Maps calibration-standard text to TTransCalStand by exact match. "tc_ISO389" and
        /// "tc_ISO389_FFEQ" are distinct cases returning distinct members, and unlisted text
        /// throws.
        /// </summary>
        private BriteMex.Data.Audiogram.AudCommon.TTransCalStand Read8_TTransCalStand(string s) {
            switch (s) {
                case "tc_Unknown":
                    return BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_Unknown;
                case "tc_NoTransCalStand":
                    return BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_NoTransCalStand;
                case "tc_ISO389":
                    return BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO389;
                case "tc_ISO389_FFEQ":
                    return BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO389_FFEQ;
                case "tc_ISO7566":
                    return BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO7566;
                case "tc_ISO7566_FFEQ":
                    return BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO7566_FFEQ;
                case "tc_ISO8798":
                    return BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO8798;
                case "tc_ISO8798_FFEQ":
                    return BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO8798_FFEQ;
                case "tc_ISO226":
                    return BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO226;
                case "tc_ISO226_FFEQ":
                    return BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ISO226_FFEQ;
                case "tc_ANSIS36":
                    return BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ANSIS36;
                case "tc_ANSIS36_FFEQ":
                    return BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_ANSIS36_FFEQ;
                case "tc_User1":
                    return BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_User1;
                case "tc_User2":
                    return BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_User2;
                case "tc_User3":
                    return BriteMex.Data.Audiogram.AudCommon.TTransCalStand.tc_User3;
                default:
                    throw CreateUnknownConstantException(s, typeof(BriteMex.Data.Audiogram.AudCommon.TTransCalStand));
            }
        }
        
        /// <summary>
        /// Maps transducer text to TTransType by exact match, for example "tt_HDA200" gives
        /// tt_HDA200. Unlisted text throws, so a new transducer name needs a matching case here.
        /// </summary>
        private BriteMex.Data.Audiogram.AudCommon.TTransType Read7_TTransType(string s) {
            switch (s) {
                case "tt_Unknown":
                    return BriteMex.Data.Audiogram.AudCommon.TTransType.tt_Unknown;
                case "tt_NoTransType":
                    return BriteMex.Data.Audiogram.AudCommon.TTransType.tt_NoTransType;
                case "tt_TDH39":
                    return BriteMex.Data.Audiogram.AudCommon.TTransType.tt_TDH39;
                case "tt_HDA200":
                    return BriteMex.Data.Audiogram.AudCommon.TTransType.tt_HDA200;
                case "tt_EARTONE3A":
                    return BriteMex.Data.Audiogram.AudCommon.TTransType.tt_EARTONE3A;
                case "tt_DT48":
                    return BriteMex.Data.Audiogram.AudCommon.TTransType.tt_DT48;
                case "tt_TDH49":
                    return BriteMex.Data.Audiogram.AudCommon.TTransType.tt_TDH49;
                case "tt_B71":
                    return BriteMex.Data.Audiogram.AudCommon.TTransType.tt_B71;
                case "tt_B72":
                    return BriteMex.Data.Audiogram.AudCommon.TTransType.tt_B72;
                case "tt_Beoton":
                    return BriteMex.Data.Audiogram.AudCommon.TTransType.tt_Beoton;
                case "tt_Holmberg":
                    return BriteMex.Data.Audiogram.AudCommon.TTransType.tt_Holmberg;
                case "tt_User1":
                    return BriteMex.Data.Audiogram.AudCommon.TTransType.tt_User1;
                case "tt_User2":
                    return BriteMex.Data.Audiogram.AudCommon.TTransType.tt_User2;
                case "tt_User3":
                    return BriteMex.Data.Audiogram.AudCommon.TTransType.tt_User3;
                default:
                    throw CreateUnknownConstantException(s, typeof(BriteMex.Data.Audiogram.AudCommon.TTransType));
            }
        }
        
        /// <summary>
        /// Maps presentation text to TPresentType by exact match. Input must use the spelling in
        /// the case labels exactly, for example "pt_Continuos", or it throws.
        /// </summary>
        private BriteMex.Data.Audiogram.AudCommon.TPresentType Read6_TPresentType(string s) {
            switch (s) {
                case "pt_Unknown":
                    return BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_Unknown;
                case "pt_NoPresentType":
                    return BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_NoPresentType;
                case "pt_Continuos":
                    return BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_Continuos;
                case "pt_Pulse":
                    return BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_Pulse;
                case "pt_ABLB":
                    return BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_ABLB;
                case "pt_AM":
                    return BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_AM;
                case "pt_FM":
                    return BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_FM;
                case "pt_Impulse":
                    return BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_Impulse;
                case "pt_SiSi":
                    return BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_SiSi;
                case "pt_User1":
                    return BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_User1;
                case "pt_User2":
                    return BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_User2;
                case "pt_User3":
                    return BriteMex.Data.Audiogram.AudCommon.TPresentType.pt_User3;
                default:
                    throw CreateUnknownConstantException(s, typeof(BriteMex.Data.Audiogram.AudCommon.TPresentType));
            }
        }
        
        /// <summary>
        /// Maps signal-output text to TSignalOutput by exact match, for example "so_BCR" gives
        /// so_BCR. Unlisted text throws an unknown-constant exception.
        /// </summary>
        private BriteMex.Data.Audiogram.AudCommon.TSignalOutput Read5_TSignalOutput(string s) {
            switch (s) {
                case "so_Unknown":
                    return BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_Unknown;
                case "so_NoSignalOutput":
                    return BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_NoSignalOutput;
                case "so_ACL":
                    return BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_ACL;
                case "so_ACR":
                    return BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_ACR;
                case "so_ACBin":
                    return BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_ACBin;
                case "so_BCL":
                    return BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_BCL;
                case "so_BCR":
                    return BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_BCR;
                case "so_BCBin":
                    return BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_BCBin;
                case "so_FFL":
                    return BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_FFL;
                case "so_FFR":
                    return BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_FFR;
                case "so_FFBin":
                    return BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_FFBin;
                case "so_IPL":
                    return BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_IPL;
                case "so_IPR":
                    return BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_IPR;
                case "so_IPBin":
                    return BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_IPBin;
                case "so_User1":
                    return BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_User1;
                case "so_User2":
                    return BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_User2;
                case "so_User3":
                    return BriteMex.Data.Audiogram.AudCommon.TSignalOutput.so_User3;
                default:
                    throw CreateUnknownConstantException(s, typeof(BriteMex.Data.Audiogram.AudCommon.TSignalOutput));
            }
        }
        
        /// <summary>
        /// Maps AUX text to TAUXParm by exact match, for example "ta_SpondaicWords" gives
        /// ta_SpondaicWords. Unlisted text throws.
        /// </summary>
        private BriteMex.Data.Audiogram.AudCommon.TAUXParm Read4_TAUXParm(string s) {
            switch (s) {
                case "ta_Unknown":
                    return BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_Unknown;
                case "ta_NoAUXParm":
                    return BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_NoAUXParm;
                case "ta_MonoSyllabicWords":
                    return BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_MonoSyllabicWords;
                case "ta_MultiSyllabicWords":
                    return BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_MultiSyllabicWords;
                case "ta_DichoticWords":
                    return BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_DichoticWords;
                case "ta_Freiburger":
                    return BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_Freiburger;
                case "ta_Reim":
                    return BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_Reim;
                case "ta_Numerals":
                    return BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_Numerals;
                case "ta_SpondaicWords":
                    return BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_SpondaicWords;
                case "ta_ConversationalSpeech":
                    return BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_ConversationalSpeech;
                case "ta_PhoneticallyBalanced":
                    return BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_PhoneticallyBalanced;
                case "ta_SentenceMaterial":
                    return BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_SentenceMaterial;
                case "ta_BodyParts":
                    return BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_BodyParts;
                case "ta_User1":
                    return BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_User1;
                case "ta_User2":
                    return BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_User2;
                case "ta_User3":
                    return BriteMex.Data.Audiogram.AudCommon.TAUXParm.ta_User3;
                default:
                    throw CreateUnknownConstantException(s, typeof(BriteMex.Data.Audiogram.AudCommon.TAUXParm));
            }
        }
        
        /// <summary>
        /// Maps signal-type text to TSignalType by exact match, for example "st_Warble" gives
        /// st_Warble. The three _Stimulus strings are accepted alongside the basic signal types,
        /// and any other text throws.
        /// </summary>
        private BriteMex.Data.Audiogram.AudCommon.TSignalType Read3_TSignalType(string s) {
            switch (s) {
                case "st_Unknown":
                    return BriteMex.Data.Audiogram.AudCommon.TSignalType.st_Unknown;
                case "st_NoSignal":
                    return BriteMex.Data.Audiogram.AudCommon.TSignalType.st_NoSignal;
                case "st_Tone":
                    return BriteMex.Data.Audiogram.AudCommon.TSignalType.st_Tone;
                case "st_Warble":
                    return BriteMex.Data.Audiogram.AudCommon.TSignalType.st_Warble;
                case "st_NBN":
                    return BriteMex.Data.Audiogram.AudCommon.TSignalType.st_NBN;
                case "st_SN":
                    return BriteMex.Data.Audiogram.AudCommon.TSignalType.st_SN;
                case "st_WN":
                    return BriteMex.Data.Audiogram.AudCommon.TSignalType.st_WN;
                case "st_PN":
                    return BriteMex.Data.Audiogram.AudCommon.TSignalType.st_PN;
                case "st_AUX":
                    return BriteMex.Data.Audiogram.AudCommon.TSignalType.st_AUX;
                case "st_MIC":
                    return BriteMex.Data.Audiogram.AudCommon.TSignalType.st_MIC;
                case "st_User1":
                    return BriteMex.Data.Audiogram.AudCommon.TSignalType.st_User1;
                case "st_User2":
                    return BriteMex.Data.Audiogram.AudCommon.TSignalType.st_User2;
                case "st_User3":
                    return BriteMex.Data.Audiogram.AudCommon.TSignalType.st_User3;
                case "st_NBN_Stimulus":
                    return BriteMex.Data.Audiogram.AudCommon.TSignalType.st_NBN_Stimulus;
                case "st_FileStream_Stimulus":
                    return BriteMex.Data.Audiogram.AudCommon.TSignalType.st_FileStream_Stimulus;
                case "st_CdStream_Stimulus":
                    return BriteMex.Data.Audiogram.AudCommon.TSignalType.st_CdStream_Stimulus;
                default:
                    throw CreateUnknownConstantException(s, typeof(BriteMex.Data.Audiogram.AudCommon.TSignalType));
            }
        }
    }
}
