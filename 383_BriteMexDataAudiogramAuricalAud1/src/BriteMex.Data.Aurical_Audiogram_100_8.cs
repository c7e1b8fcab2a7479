/*
 * Reads a tone-threshold audiogram out of XML into object form, one private method per type,
 * inside a partial reader class whose other part supplies the interned name fields and the
 * remaining enum readers. Read64_TToneTHRAudiogram reads the outer element. It hands the
 * measurement-condition child to Read59_TMeasCond and reads each point in the curve child with
 * Read62_TTonePoint. Attribute text goes to the small string-to-enum readers, which throw on any
 * spelling they do not list. Every method expects the shared Reader to sit on the element it
 * reads, and leaves it just past that element's end, so the caller's loop can carry on from there.
 */
namespace BriteMex.Data.Audiogram.Aurical_Aud100_8 {
    using System.Xml.Serialization;

    public partial class XmlSerializationReader1 : System.Xml.Serialization.XmlSerializationReader {
        
        /// <summary>
        /// Builds a TToneTHRAudiogram from the current element. A MeasCond child is read once,
        /// through Read59_TMeasCond. Every Curve child adds its TTonePoint entries to one shared
        /// list. The result is null only when isNullable is set and the element is marked nil; a
        /// type mismatch throws instead.
        /// </summary>
        private BriteMex.Data.Audiogram.Aud100.TToneTHRAudiogram Read64_TToneTHRAudiogram(bool isNullable, bool checkType) {
            // The xsi:type attribute is looked up only when checkType is set; otherwise xsiType
            // stays null and the type test below is skipped.
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            bool isNull = false;
            // With isNullable false, an xsi:nil mark is not checked here, so a nil element is read
            // as an ordinary one.
            if (isNullable) {
                isNull = this.ReadNull();
            }
            // The string comparisons here are by reference, not by content, so they match only
            // when the reader hands back the same string instances the id fields hold.
            if ((checkType && (xsiType != null))) {
                if ((((object)(xsiType.Name) != (object)(this.id3_TToneTHRAudiogram)) 
                            || ((object)(xsiType.Namespace) != (object)(this.id5_Item)))) {
                    throw this.CreateUnknownTypeException(xsiType);
                }
            }
            // The nil return comes after the type test, so a nil element that also declares a
            // foreign xsi:type still throws rather than returning null.
            if (isNull) {
                return null;
            }
            BriteMex.Data.Audiogram.Aud100.TToneTHRAudiogram o = new BriteMex.Data.Audiogram.Aud100.TToneTHRAudiogram();
            // The curve list is created before any content is read, so the result always has a
            // non-null Curve. This holds even for an empty element or one with no Curve child.
            if ((o.Curve == null)) {
                o.Curve = new BriteMex.Data.Audiogram.AudCommon.TTonePoint24();
            }
            BriteMex.Data.Audiogram.AudCommon.TTonePoint24 a_3 = o.Curve;
            // One flag per child that may occur only once; slot 0 guards MeasCond.
            bool[] paramsRead = new bool[2];
            // The outer element takes no attributes of its own: namespace declarations pass
            // silently, and every other attribute goes to UnknownNode.
            while (this.Reader.MoveToNextAttribute()) {
                if (!this.IsXmlnsAttribute(this.Reader.Name)) {
                    this.UnknownNode(((object)(o)));
                }
            }
            // The attribute walk leaves the reader on the last attribute, so it must return to the
            // element before IsEmptyElement and ReadStartElement will work on it.
            this.Reader.MoveToElement();
            // A self-closing element has no children to read, so the object returns with its empty
            // curve and no MeasCond set.
            if (this.Reader.IsEmptyElement) {
                this.Reader.Skip();
                return o;
            }
            // Steps inside the element; MoveToContent then passes over whitespace and comments to
            // the first child that matters.
            this.Reader.ReadStartElement();
            this.Reader.MoveToContent();
            // These two counters belong to this loop alone and are passed by reference to
            // CheckReaderCount on each pass; nested loops keep their own pair.
            int whileIterations0 = 0;
            int readerCount0 = this.ReaderCount;
            // The loop ends at this element's end tag, or at NodeType None if the input runs out
            // first.
            while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    // Only the first MeasCond is taken. A second one fails this test because its
                    // flag is set, fails the Curve test as well, and so falls through to
                    // UnknownNode.
                    if (((!paramsRead[0] 
                                && ((object)(this.Reader.LocalName) == (object)(this.id35_MeasCond))) 
                                && ((object)(this.Reader.NamespaceURI) == (object)(this.id5_Item)))) {
                        // Passing isNullable false means an xsi:nil mark on MeasCond is not
                        // honoured, while checkType true still checks any xsi:type against
                        // TMeasCond.
                        o.MeasCond = this.Read59_TMeasCond(false, true);
                        paramsRead[0] = true;
                    }
                    else if ((((object)(this.Reader.LocalName) == (object)(this.id36_Curve)) 
                                && ((object)(this.Reader.NamespaceURI) == (object)(this.id5_Item)))) {
                        // A Curve marked xsi:nil adds nothing and leaves the list made earlier in
                        // place, so Curve still does not become null.
                        if ((this.ReadNull() == false)) {
                            // The list was already created above, so this normally just picks up
                            // the existing Curve.
                            if ((o.Curve == null)) {
                                o.Curve = new BriteMex.Data.Audiogram.AudCommon.TTonePoint24();
                            }
                            BriteMex.Data.Audiogram.AudCommon.TTonePoint24 o_1 = o.Curve;
                            // An empty Curve element is skipped whole and adds no points.
                            if (this.Reader.IsEmptyElement) {
                                this.Reader.Skip();
                            }
                            else {
                                this.Reader.ReadStartElement();
                                this.Reader.MoveToContent();
                                int whileIterations1 = 0;
                                int readerCount1 = this.ReaderCount;
                                // The inner loop walks Curve's children the same way as the outer
                                // loop walks the audiogram's, with its own counter pair.
                                while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                            && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                    if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                        // Only TTonePoint elements in the expected namespace
                                        // become points; the name is matched by reference as
                                        // above.
                                        if ((((object)(this.Reader.LocalName) == (object)(this.id37_TTonePoint)) 
                                                    && ((object)(this.Reader.NamespaceURI) == (object)(this.id5_Item)))) {
                                            if ((o_1 == null)) {
                                                this.Reader.Skip();
                                            }
                                            else {
                                                // Points are read with isNullable true, so a
                                                // TTonePoint marked xsi:nil adds a null entry to the
                                                // list rather than being dropped.
                                                o_1.Add(this.Read62_TTonePoint(true, true));
                                            }
                                        }
                                        else {
                                            // Any other element inside Curve is passed to
                                            // UnknownNode, along with the one name expected there.
                                            this.UnknownNode(null, "urn:schemas-jaldera-com:aurical_aud100_8:TTonePoint");
                                        }
                                    }
                                    else {
                                        // Text or other content nodes that MoveToContent does not
                                        // skip are reported in the same way.
                                        this.UnknownNode(null, "urn:schemas-jaldera-com:aurical_aud100_8:TTonePoint");
                                    }
                                    // Moves past whitespace and comments before the loop test
                                    // reads the node type again.
                                    this.Reader.MoveToContent();
                                    this.CheckReaderCount(ref whileIterations1, ref readerCount1);
                                }
                                // Consumes Curve's end tag, so the outer loop resumes at the next
                                // sibling.
                                this.ReadEndElement();
                            }
                        }
                    }
                    else {
                        // Unknown children of the audiogram, including a repeated MeasCond, go to
                        // UnknownNode with the two element names expected here.
                        this.UnknownNode(((object)(o)), "urn:schemas-jaldera-com:aurical_aud100_8:MeasCond, urn:schemas-jaldera-com:aurical_aud100_8:Curve");
                    }
                }
                else {
                    // Text directly inside the audiogram element is not mapped to any member and
                    // is reported as unknown.
                    this.UnknownNode(((object)(o)), "urn:schemas-jaldera-com:aurical_aud100_8:MeasCond, urn:schemas-jaldera-com:aurical_aud100_8:Curve");
                }
                this.Reader.MoveToContent();
                this.CheckReaderCount(ref whileIterations0, ref readerCount0);
            }
            // Consumes the audiogram's own end tag; the caller then continues from the following
            // node.
            this.ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Builds one TTonePoint purely from attributes. Freq1, Intensity1, Freq2 and Intensity2
        /// become 16-bit integers, and Status is read through Read61_TPointStatus. Any child
        /// content is treated as unknown. Missing attributes leave the constructor defaults in
        /// place.
        /// </summary>
        private BriteMex.Data.Audiogram.AudCommon.TTonePoint Read62_TTonePoint(bool isNullable, bool checkType) {
            // The same opening checks as the audiogram reader: an optional xsi:type test against
            // TTonePoint, then an optional nil test, with the type test first.
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = this.ReadNull();
            }
            if ((checkType && (xsiType != null))) {
                if ((((object)(xsiType.Name) != (object)(this.id37_TTonePoint)) 
                            || ((object)(xsiType.Namespace) != (object)(this.id5_Item)))) {
                    throw this.CreateUnknownTypeException(xsiType);
                }
            }
            if (isNull) {
                return null;
            }
            BriteMex.Data.Audiogram.AudCommon.TTonePoint o = new BriteMex.Data.Audiogram.AudCommon.TTonePoint();
            // Five flags, one per attribute in the order Freq1, Intensity1, Freq2, Intensity2,
            // Status.
            bool[] paramsRead = new bool[5];
            while (this.Reader.MoveToNextAttribute()) {
                // Point attributes are matched against the id2_Item namespace, unlike the child
                // elements above, which use id5_Item.
                if (((!paramsRead[0] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id38_Freq1))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    // XmlConvert.ToInt16 throws on text that is not an integer or lies outside
                    // -32768..32767; Freq1="1000" reads as 1000, but "40000" throws an
                    // OverflowException that ends the whole read.
                    o.Freq1 = System.Xml.XmlConvert.ToInt16(this.Reader.Value);
                    paramsRead[0] = true;
                }
                else if (((!paramsRead[1] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id39_Intensity1))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    o.Intensity1 = System.Xml.XmlConvert.ToInt16(this.Reader.Value);
                    paramsRead[1] = true;
                }
                else if (((!paramsRead[2] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id40_Freq2))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    o.Freq2 = System.Xml.XmlConvert.ToInt16(this.Reader.Value);
                    paramsRead[2] = true;
                }
                else if (((!paramsRead[3] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id41_Intensity2))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    o.Intensity2 = System.Xml.XmlConvert.ToInt16(this.Reader.Value);
                    paramsRead[3] = true;
                }
                else if (((!paramsRead[4] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id42_Status))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    // The raw attribute text is passed on as it stands; see Read61_TPointStatus
                    // for the accepted spellings.
                    o.Status = this.Read61_TPointStatus(this.Reader.Value);
                    paramsRead[4] = true;
                }
                else if (!this.IsXmlnsAttribute(this.Reader.Name)) {
                    this.UnknownNode(((object)(o)), ":Freq1, :Intensity1, :Freq2, :Intensity2, :Status");
                }
            }
            this.Reader.MoveToElement();
            // The usual form of a point is a self-closing element carrying only attributes, so it
            // returns here.
            if (this.Reader.IsEmptyElement) {
                this.Reader.Skip();
                return o;
            }
            this.Reader.ReadStartElement();
            this.Reader.MoveToContent();
            int whileIterations2 = 0;
            int readerCount2 = this.ReaderCount;
            // TTonePoint defines no child content, so each element or text node found inside is
            // handed to UnknownNode with an empty list of expected names.
            while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    this.UnknownNode(((object)(o)), "");
                }
                else {
                    this.UnknownNode(((object)(o)), "");
                }
                this.Reader.MoveToContent();
                this.CheckReaderCount(ref whileIterations2, ref readerCount2);
            }
            // Consumes the point's end tag, leaving the reader ready for the Curve loop's next
            // sibling.
            this.ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Turns Status attribute text into TPointStatus. The switch compares by exact,
        /// case-sensitive spelling, so "ps_NoResponse" maps to its member while "ps_noresponse" or
        /// text with padding does not.
        /// </summary>
        private BriteMex.Data.Audiogram.AudCommon.TPointStatus Read61_TPointStatus(string s) {
            switch (s) {
                case "ps_Unknown":
                    return BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_Unknown;
                case "ps_NoStatus":
                    return BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_NoStatus;
                case "ps_AlwaysResponse":
                    return BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_AlwaysResponse;
                case "ps_NoResponse":
                    return BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_NoResponse;
                case "ps_NotMeasureable":
                    return BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_NotMeasureable;
                case "ps_DidNotTest":
                    return BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_DidNotTest;
                case "ps_CouldNotTest":
                    return BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_CouldNotTest;
                case "ps_User1":
                    return BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_User1;
                case "ps_User2":
                    return BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_User2;
                case "ps_User3":
                    return BriteMex.Data.Audiogram.AudCommon.TPointStatus.ps_User3;
                // Text that matches none of the ten names throws an exception naming the bad text
                // and the target enum, which stops the whole read.
                default:
                    throw this.CreateUnknownConstantException(s, typeof(BriteMex.Data.Audiogram.AudCommon.TPointStatus));
            }
        }
        
        /// <summary>
        /// Builds a TMeasCond purely from 34 attributes. They come in pairs ending in 1 and 2, and
        /// each pair shares one value reader. Enum-valued attributes go to the Read5x readers and
        /// numeric ones to XmlConvert.ToInt16. The element has no child content of its own. Any
        /// attribute left out keeps the constructor default.
        /// </summary>
        private BriteMex.Data.Audiogram.Aud100.TMeasCond Read59_TMeasCond(bool isNullable, bool checkType) {
            // Same opening sequence as the other element readers; the audiogram reader calls this
            // with isNullable false, so the nil branch is not taken on that path.
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = this.ReadNull();
            }
            if ((checkType && (xsiType != null))) {
                if ((((object)(xsiType.Name) != (object)(this.id43_TMeasCond)) 
                            || ((object)(xsiType.Namespace) != (object)(this.id5_Item)))) {
                    throw this.CreateUnknownTypeException(xsiType);
                }
            }
            if (isNull) {
                return null;
            }
            BriteMex.Data.Audiogram.Aud100.TMeasCond o = new BriteMex.Data.Audiogram.Aud100.TMeasCond();
            // Slot n of this array belongs to the nth attribute in the chain below, from 0 for
            // SignalType1 to 33 for Condition2.
            bool[] paramsRead = new bool[34];
            // Each attribute is tried against the names in a fixed order; the first match sets its
            // property and its flag, and the chain stops there for that attribute.
            while (this.Reader.MoveToNextAttribute()) {
                if (((!paramsRead[0] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id44_SignalType1))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    // Both SignalType attributes are converted by Read51_TSignalType, called with
                    // the raw attribute text.
                    o.SignalType1 = this.Read51_TSignalType(this.Reader.Value);
                    paramsRead[0] = true;
                }
                else if (((!paramsRead[1] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id45_SignalType2))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    o.SignalType2 = this.Read51_TSignalType(this.Reader.Value);
                    paramsRead[1] = true;
                }
                else if (((!paramsRead[2] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id46_WarbleModFreq1))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    // Each numeric attribute in this run, warble, pulse, AM, FM, on/off time and
                    // SiSi, is a 16-bit value parsed with XmlConvert.ToInt16. Non-numeric or
                    // out-of-range text throws.
                    o.WarbleModFreq1 = System.Xml.XmlConvert.ToInt16(this.Reader.Value);
                    paramsRead[2] = true;
                }
                else if (((!paramsRead[3] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id47_WarbleModFreq2))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    o.WarbleModFreq2 = System.Xml.XmlConvert.ToInt16(this.Reader.Value);
                    paramsRead[3] = true;
                }
                else if (((!paramsRead[4] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id48_WarbleModSize1))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    o.WarbleModSize1 = System.Xml.XmlConvert.ToInt16(this.Reader.Value);
                    paramsRead[4] = true;
                }
                else if (((!paramsRead[5] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id49_WarbleModSize2))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    o.WarbleModSize2 = System.Xml.XmlConvert.ToInt16(this.Reader.Value);
                    paramsRead[5] = true;
                }
                else if (((!paramsRead[6] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id50_AUXParm1))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    // Both AUXParm attributes are converted by Read52_TAUXParm from the raw text.
                    o.AUXParm1 = this.Read52_TAUXParm(this.Reader.Value);
                    paramsRead[6] = true;
                }
                else if (((!paramsRead[7] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id51_AUXParm2))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    o.AUXParm2 = this.Read52_TAUXParm(this.Reader.Value);
                    paramsRead[7] = true;
                }
                else if (((!paramsRead[8] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id52_SignalOutput1))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    // SignalOutput text goes through Read53_TSignalOutput, which throws on any
                    // spelling it does not list.
                    o.SignalOutput1 = this.Read53_TSignalOutput(this.Reader.Value);
                    paramsRead[8] = true;
                }
                else if (((!paramsRead[9] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id53_SignalOutput2))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    o.SignalOutput2 = this.Read53_TSignalOutput(this.Reader.Value);
                    paramsRead[9] = true;
                }
                else if (((!paramsRead[10] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id54_PresentType1))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    // Read54_TPresentType converts PresentType1 and PresentType2.
                    o.PresentType1 = this.Read54_TPresentType(this.Reader.Value);
                    paramsRead[10] = true;
                }
                else if (((!paramsRead[11] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id55_PresentType2))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    o.PresentType2 = this.Read54_TPresentType(this.Reader.Value);
                    paramsRead[11] = true;
                }
                else if (((!paramsRead[12] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id56_PulseModFreq1))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    // The pulse attributes, two modulation frequencies and two duty cycles, use
                    // the same Int16 conversion as the warble ones.
                    o.PulseModFreq1 = System.Xml.XmlConvert.ToInt16(this.Reader.Value);
                    paramsRead[12] = true;
                }
                else if (((!paramsRead[13] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id57_PulseModFreq2))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    o.PulseModFreq2 = System.Xml.XmlConvert.ToInt16(this.Reader.Value);
                    paramsRead[13] = true;
                }
                else if (((!paramsRead[14] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id58_PulseDutyCycle1))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    o.PulseDutyCycle1 = System.Xml.XmlConvert.ToInt16(this.Reader.Value);
                    paramsRead[14] = true;
                }
                else if (((!paramsRead[15] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id59_PulseDutyCycle2))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    o.PulseDutyCycle2 = System.Xml.XmlConvert.ToInt16(this.Reader.Value);
                    paramsRead[15] = true;
                }
                else if (((!paramsRead[16] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id60_AMModSize1))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    o.AMModSize1 = System.Xml.XmlConvert.ToInt16(this.Reader.Value);
                    paramsRead[16] = true;
                }
                else if (((!paramsRead[17] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id61_AMModSize2))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    o.AMModSize2 = System.Xml.XmlConvert.ToInt16(this.Reader.Value);
                    paramsRead[17] = true;
                }
                else if (((!paramsRead[18] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id62_FMModSize1))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    o.FMModSize1 = System.Xml.XmlConvert.ToInt16(this.Reader.Value);
                    paramsRead[18] = true;
                }
                else if (((!paramsRead[19] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id63_FMModSize2))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    o.FMModSize2 = System.Xml.XmlConvert.ToInt16(this.Reader.Value);
                    paramsRead[19] = true;
                }
                else if (((!paramsRead[20] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id64_OnTime1))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    // OnTime and OffTime values are read as plain Int16 numbers with no range
                    // checks beyond the Int16 limits.
                    o.OnTime1 = System.Xml.XmlConvert.ToInt16(this.Reader.Value);
                    paramsRead[20] = true;
                }
                else if (((!paramsRead[21] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id65_OnTime2))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    o.OnTime2 = System.Xml.XmlConvert.ToInt16(this.Reader.Value);
                    paramsRead[21] = true;
                }
                else if (((!paramsRead[22] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id66_OffTime1))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    o.OffTime1 = System.Xml.XmlConvert.ToInt16(this.Reader.Value);
                    paramsRead[22] = true;
                }
                else if (((!paramsRead[23] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id67_OffTime2))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    o.OffTime2 = System.Xml.XmlConvert.ToInt16(this.Reader.Value);
                    paramsRead[23] = true;
                }
                else if (((!paramsRead[24] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id68_SiSiParm1))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    o.SiSiParm1 = System.Xml.XmlConvert.ToInt16(this.Reader.Value);
                    paramsRead[24] = true;
                }
                else if (((!paramsRead[25] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id69_SiSiParm2))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    o.SiSiParm2 = System.Xml.XmlConvert.ToInt16(this.Reader.Value);
                    paramsRead[25] = true;
                }
                else if (((!paramsRead[26] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id70_TransType1))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    // Transducer type text for both channels goes to Read55_TTransType.
                    o.TransType1 = this.Read55_TTransType(this.Reader.Value);
                    paramsRead[26] = true;
                }
                else if (((!paramsRead[27] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id71_TransType2))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    o.TransType2 = this.Read55_TTransType(this.Reader.Value);
                    paramsRead[27] = true;
                }
                else if (((!paramsRead[28] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id72_TransCalStand1))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    // Calibration standard text goes to Read56_TTransCalStand.
                    o.TransCalStand1 = this.Read56_TTransCalStand(this.Reader.Value);
                    paramsRead[28] = true;
                }
                else if (((!paramsRead[29] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id73_TransCalStand2))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    o.TransCalStand2 = this.Read56_TTransCalStand(this.Reader.Value);
                    paramsRead[29] = true;
                }
                else if (((!paramsRead[30] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id74_dBWeighting1))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    // dB weighting text goes to Read57_TdBWeighting.
                    o.dBWeighting1 = this.Read57_TdBWeighting(this.Reader.Value);
                    paramsRead[30] = true;
                }
                else if (((!paramsRead[31] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id75_dBWeighting2))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    o.dBWeighting2 = this.Read57_TdBWeighting(this.Reader.Value);
                    paramsRead[31] = true;
                }
                else if (((!paramsRead[32] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id76_Condition1))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    // Condition text goes to Read58_THICondition.
                    o.Condition1 = this.Read58_THICondition(this.Reader.Value);
                    paramsRead[32] = true;
                }
                else if (((!paramsRead[33] 
                            && ((object)(this.Reader.LocalName) == (object)(this.id77_Condition2))) 
                            && ((object)(this.Reader.NamespaceURI) == (object)(this.id2_Item)))) {
                    o.Condition2 = this.Read58_THICondition(this.Reader.Value);
                    paramsRead[33] = true;
                }
                else if (!this.IsXmlnsAttribute(this.Reader.Name)) {
                    this.UnknownNode(((object)(o)), ":SignalType1, :SignalType2, :WarbleModFreq1, :WarbleModFreq2, :WarbleModSize1, :WarbleModSize2, :AUXParm1, :AUXParm2, :SignalOutput1, :SignalOutput2, :PresentType1, :PresentType2, :PulseModFreq1, :PulseModFreq2, :PulseDutyCycle1, :PulseDutyCycle2, :AMModSize1, :AMModSize2, :FMModSize1, :FMModSize2, :OnTime1, :OnTime2, :OffTime1, :OffTime2, :SiSiParm1, :SiSiParm2, :TransType1, :TransType2, :TransCalStand1, :TransCalStand2, :dBWeighting1, :dBWeighting2, :Condition1, :Condition2");
                }
            }
            this.Reader.MoveToElement();
            // A measurement condition is normally a self-closing element, so it returns here once
            // its attributes are read.
            if (this.Reader.IsEmptyElement) {
                this.Reader.Skip();
                return o;
            }
            this.Reader.ReadStartElement();
            this.Reader.MoveToContent();
            int whileIterations3 = 0;
            int readerCount3 = this.ReaderCount;
            // Any child content is handed to UnknownNode with an empty list of expected names,
            // because TMeasCond defines no child elements.
            while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    this.UnknownNode(((object)(o)), "");
                }
                else {
                    this.UnknownNode(((object)(o)), "");
                }
                this.Reader.MoveToContent();
                this.CheckReaderCount(ref whileIterations3, ref readerCount3);
            }
            // Consumes the end tag so the audiogram loop resumes at the next sibling of MeasCond.
            this.ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Maps Condition text to THICondition by exact, case-sensitive match over eight names; any
        /// other text throws an unknown-constant exception.
        /// </summary>
        private BriteMex.Data.Audiogram.AudCommon.THICondition Read58_THICondition(string s) {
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
                    throw this.CreateUnknownConstantException(s, typeof(BriteMex.Data.Audiogram.AudCommon.THICondition));
            }
        }
        
        /// <summary>
        /// Maps dBWeighting text to TdBWeighting by exact match over nine names; for example
        /// "dw_SPL" gives dw_SPL, while "SPL" alone throws.
        /// </summary>
        private BriteMex.Data.Audiogram.AudCommon.TdBWeighting Read57_TdBWeighting(string s) {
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
                    throw this.CreateUnknownConstantException(s, typeof(BriteMex.Data.Audiogram.AudCommon.TdBWeighting));
            }
        }
        
        /// <summary>
        /// Maps calibration standard text to TTransCalStand by exact match over fifteen names. The
        /// plain and _FFEQ forms of each standard are separate entries, so each must be spelled in
        /// full.
        /// </summary>
        private BriteMex.Data.Audiogram.AudCommon.TTransCalStand Read56_TTransCalStand(string s) {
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
                    throw this.CreateUnknownConstantException(s, typeof(BriteMex.Data.Audiogram.AudCommon.TTransCalStand));
            }
        }
        
        /// <summary>
        /// Maps transducer type text to TTransType by exact match over fourteen names; any other
        /// text throws.
        /// </summary>
        private BriteMex.Data.Audiogram.AudCommon.TTransType Read55_TTransType(string s) {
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
                    throw this.CreateUnknownConstantException(s, typeof(BriteMex.Data.Audiogram.AudCommon.TTransType));
            }
        }
        
        /// <summary>
        /// Maps presentation type text to TPresentType by exact match over twelve names. The text
        /// must use each member's exact spelling, since the switch does no normalising.
        /// </summary>
        private BriteMex.Data.Audiogram.AudCommon.TPresentType Read54_TPresentType(string s) {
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
                    throw this.CreateUnknownConstantException(s, typeof(BriteMex.Data.Audiogram.AudCommon.TPresentType));
            }
        }
        
        /// <summary>
        /// Maps signal output text to TSignalOutput by exact match over seventeen names. The left,
        /// right and binaural forms of each route are separate entries; anything else throws an
        /// unknown-constant exception.
        /// </summary>
        private BriteMex.Data.Audiogram.AudCommon.TSignalOutput Read53_TSignalOutput(string s) {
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
                    throw this.CreateUnknownConstantException(s, typeof(BriteMex.Data.Audiogram.AudCommon.TSignalOutput));
            }
        }
    }
}
