/*
 * Turns XML elements into four kinds of audiogram object and ties the reader to the serializers
 * that use it. Each Read method takes the same path. It checks xsi:type and xsi:nil, then creates
 * the object with an empty curve collection already in place. It reports every attribute that is
 * not a namespace declaration, then walks the child elements: at most one MeasCond is accepted,
 * and each TTonePoint found inside any Curve element is appended to the curve. InitIDs fills the
 * name fields those comparisons use, so it has to run before any Read method. XmlSerializer1 pairs
 * this reader with a writer, and each sealed subclass binds one root element name to one
 * Write/Read pair.
 */
namespace BriteMex.Data.Audiogram.Aurical_Aud100_8 {
    using System.Xml.Serialization;
    
    
    public partial class XmlSerializationReader1 : System.Xml.Serialization.XmlSerializationReader {
        
        /// <summary>
        /// Reads one TABLBAudiogram element. Its Curve is a TTonePoint192, where the other three
        /// Read methods here use a TTonePoint24 reached through BaseAudiogram. isNullable lets an
        /// xsi:nil element come back as null. checkType makes a mismatching xsi:type throw instead
        /// of being read as this type.
        /// </summary>
        private BriteMex.Data.Audiogram.Aud100.TABLBAudiogram Read34_TABLBAudiogram(bool isNullable, bool checkType) {
            // The xsi:type is captured before ReadNull runs, because ReadNull consumes a nil
            // element and moves the reader off the attributes that GetXsiType inspects.
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            bool isNull = false;
            // When isNullable is false, xsi:nil is not consulted at all, and a nil element is read
            // as an ordinary, probably empty, TABLBAudiogram.
            if (isNullable) {
                isNull = base.ReadNull();
            }
            // Both the local name and the namespace must match the atomized ids. For example,
            // xsi:type="TABLBAudiogram" declared in the empty namespace still throws, because its
            // namespace differs from id79_Item. An element with no xsi:type passes this check.
            if (((checkType 
                        && (xsiType != null)) 
                        && ((xsiType.Name != this.id85_TABLBAudiogram) 
                        || (xsiType.Namespace != this.id79_Item)))) {
                throw base.CreateUnknownTypeException(xsiType);
            }
            // The type check comes first, so a nil element that carries a foreign xsi:type still
            // throws rather than returning null.
            if (isNull) {
                return null;
            }
            BriteMex.Data.Audiogram.Aud100.TABLBAudiogram o;
            o = new BriteMex.Data.Audiogram.Aud100.TABLBAudiogram();
            // The curve is created before any child is read. A document that has no Curve element,
            // or an empty TABLBAudiogram element, therefore still yields a non-null, empty curve.
            if ((o.Curve == null)) {
                o.Curve = new BriteMex.Data.Audiogram.AudCommon.TTonePoint192();
            }
            BriteMex.Data.Audiogram.AudCommon.TTonePoint192 curve_loc_0_local = o.Curve;
            // Slot 0 marks that MeasCond has been taken. Slot 1 is never set, so nothing limits
            // how many Curve elements are read.
            bool[] paramsRead = new bool[2];
            // Every attribute other than an xmlns declaration is passed to UnknownNode; none of
            // them sets a property.
            while (base.Reader.MoveToNextAttribute()) {
                if (!base.IsXmlnsAttribute(base.Reader.Name)) {
                    base.UnknownNode(((object)(o)));
                }
            }
            // The reader must go back from the last attribute to the element itself before
            // IsEmptyElement and ReadStartElement can be trusted.
            base.Reader.MoveToElement();
            // A self-closing element has no children or end tag to read. It is skipped and the
            // object returns with only its pre-created curve.
            if (base.Reader.IsEmptyElement) {
                base.Reader.Skip();
                return o;
            }
            base.Reader.ReadStartElement();
            base.Reader.MoveToContent();
            // This counter and snapshot let CheckReaderCount notice a loop whose reader has
            // stopped advancing, instead of spinning on the same node.
            int whileIterations0 = 0;
            int readerCount0 = base.ReaderCount;
            // The loop ends at this element's end tag, or at None if the input runs out. Text and
            // other non-element nodes inside are handed to UnknownNode.
            while (((base.Reader.NodeType != System.Xml.XmlNodeType.EndElement) && (base.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((base.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    // Only the first MeasCond is accepted. A second one skips this branch, fails
                    // the Curve test below and is reported as an unknown node.
                    if (((!paramsRead[0] 
                                && (base.Reader.LocalName == this.id35_MeasCond)) 
                                && (base.Reader.NamespaceURI == this.id79_Item))) {
                        // MeasCond is read as not nullable but with its type checked, so an
                        // xsi:nil on it is not treated as null here.
                        o.MeasCond = this.Read26_TMeasCond(false, true);
                        paramsRead[0] = true;
                    }
                    else {
                        // No paramsRead guard applies here, so repeated Curve elements all feed
                        // the same collection. Two Curve elements holding 3 and 2 points add 5
                        // points, in document order.
                        if (((base.Reader.LocalName == this.id36_Curve) 
                                    && (base.Reader.NamespaceURI == this.id79_Item))) {
                            // A Curve marked xsi:nil is consumed by ReadNull and leaves the
                            // pre-created collection untouched rather than setting Curve to null.
                            if (!base.ReadNull()) {
                                // The curve is re-fetched and re-created if it is null, in case
                                // the MeasCond read or an earlier step left the property empty.
                                if ((o.Curve == null)) {
                                    o.Curve = new BriteMex.Data.Audiogram.AudCommon.TTonePoint192();
                                }
                                BriteMex.Data.Audiogram.AudCommon.TTonePoint192 curve_loc_1_local = o.Curve;
                                // An empty Curve element adds no points. It is only skipped, so
                                // the reader ends up past it.
                                if (base.Reader.IsEmptyElement) {
                                    base.Reader.Skip();
                                }
                                else {
                                    // Each TTonePoint is appended in document order after a
                                    // downcast to ListHelperBase. A curve type that did not derive
                                    // from it would fail with an InvalidCastException at this
                                    // point.
                                    base.Reader.ReadStartElement();
                                    base.Reader.MoveToContent();
                                    int whileIterations1 = 0;
                                    int readerCount1 = base.ReaderCount;
                                    // The inner loop has its own counter pair, separate from the
                                    // outer one, so each level's progress check tracks only its
                                    // own reader movement.
                                    while (((base.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                                && (base.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                        if ((base.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                            // Each point is read with nullable and type checks
                                            // both on, and whatever Read29_TTonePoint returns is
                                            // passed straight to Add.
                                            if (((base.Reader.LocalName == this.id37_TTonePoint) 
                                                        && (base.Reader.NamespaceURI == this.id79_Item))) {
                                                if ((curve_loc_1_local == null)) {
                                                    base.Reader.Skip();
                                                }
                                                else {
                                                    ((NorsaVel.BinarySerializer.ListHelperBase)(curve_loc_1_local)).Add(this.Read29_TTonePoint(true, true));
                                                }
                                            }
                                            else {
                                                // Any other element inside Curve is reported with
                                                // the only expected name, TTonePoint, for use in the
                                                // UnknownNode diagnostics.
                                                base.UnknownNode(null, "urn:schemas-jaldera-com:aud100:TTonePoint");
                                            }
                                        }
                                        else {
                                            // Non-element content such as text inside Curve goes
                                            // the same way as a foreign element.
                                            base.UnknownNode(null, "urn:schemas-jaldera-com:aud100:TTonePoint");
                                        }
                                        // MoveToContent skips whitespace, comments and processing
                                        // instructions, so the loop test only ever sees elements,
                                        // text or the end tag.
                                        base.Reader.MoveToContent();
                                        base.CheckReaderCount(ref whileIterations1, ref readerCount1);
                                    }
                                    // This consumes the Curve end tag, so the outer loop resumes
                                    // at the next sibling.
                                    base.ReadEndElement();
                                }
                            }
                        }
                        else {
                            // The message lists both accepted child names. Because of the
                            // paramsRead check, a duplicate MeasCond also lands here.
                            base.UnknownNode(((object)(o)), "urn:schemas-jaldera-com:aud100:MeasCond, urn:schemas-jaldera-com:aud100:Curve");
                        }
                    }
                }
                else {
                    // Text or CDATA placed directly under the audiogram element is reported here
                    // and does not set any property.
                    base.UnknownNode(((object)(o)), "urn:schemas-jaldera-com:aud100:MeasCond, urn:schemas-jaldera-com:aud100:Curve");
                }
                base.Reader.MoveToContent();
                // CheckReaderCount runs once per child, after the reader has moved to the next
                // content node.
                base.CheckReaderCount(ref whileIterations0, ref readerCount0);
            }
            // This consumes the element's own end tag, leaving the reader on whatever follows it
            // for the caller.
            base.ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Reads one TToneUCLAudiogram element. The path is the same as Read34_TABLBAudiogram,
        /// except that Curve and MeasCond are reached through a cast to BaseAudiogram and the curve
        /// is a TTonePoint24.
        /// </summary>
        private BriteMex.Data.Audiogram.Aud100.TToneUCLAudiogram Read33_TToneUCLAudiogram(bool isNullable, bool checkType) {
            // The xsi:type is read first, while the reader still sits on the element's attributes.
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = base.ReadNull();
            }
            // The xsi:type must name TToneUCLAudiogram in the id79_Item namespace; any other
            // qualified name throws, while an absent xsi:type is accepted.
            if (((checkType 
                        && (xsiType != null)) 
                        && ((xsiType.Name != this.id83_TToneUCLAudiogram) 
                        || (xsiType.Namespace != this.id79_Item)))) {
                throw base.CreateUnknownTypeException(xsiType);
            }
            if (isNull) {
                return null;
            }
            BriteMex.Data.Audiogram.Aud100.TToneUCLAudiogram o;
            o = new BriteMex.Data.Audiogram.Aud100.TToneUCLAudiogram();
            // Every access to Curve goes through a cast to BaseAudiogram, so it uses the property
            // as that base type declares it, typed TTonePoint24.
            if ((((BriteMex.Data.Audiogram.Aud100.BaseAudiogram)(o)).Curve == null)) {
                ((BriteMex.Data.Audiogram.Aud100.BaseAudiogram)(o)).Curve = new BriteMex.Data.Audiogram.AudCommon.TTonePoint24();
            }
            BriteMex.Data.Audiogram.AudCommon.TTonePoint24 curve_loc_0_local = ((BriteMex.Data.Audiogram.Aud100.BaseAudiogram)(o)).Curve;
            // Index 0 guards MeasCond. Index 1 stays false for the whole method.
            bool[] paramsRead = new bool[2];
            while (base.Reader.MoveToNextAttribute()) {
                if (!base.IsXmlnsAttribute(base.Reader.Name)) {
                    base.UnknownNode(((object)(o)));
                }
            }
            base.Reader.MoveToElement();
            // An empty element returns at once with the empty TTonePoint24 curve set above and
            // MeasCond left at its default.
            if (base.Reader.IsEmptyElement) {
                base.Reader.Skip();
                return o;
            }
            base.Reader.ReadStartElement();
            base.Reader.MoveToContent();
            int whileIterations0 = 0;
            int readerCount0 = base.ReaderCount;
            // A missing end tag is not detected here: reaching None also ends the loop, and the
            // ReadEndElement after it is what reports the problem.
            while (((base.Reader.NodeType != System.Xml.XmlNodeType.EndElement) && (base.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((base.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    // If a second MeasCond appears, the first value stays in place and the repeat
                    // goes to UnknownNode.
                    if (((!paramsRead[0] 
                                && (base.Reader.LocalName == this.id35_MeasCond)) 
                                && (base.Reader.NamespaceURI == this.id79_Item))) {
                        ((BriteMex.Data.Audiogram.Aud100.BaseAudiogram)(o)).MeasCond = this.Read26_TMeasCond(false, true);
                        paramsRead[0] = true;
                    }
                    else {
                        // Curve is matched by name and namespace only; any number of Curve
                        // elements may appear, and each adds to the same collection.
                        if (((base.Reader.LocalName == this.id36_Curve) 
                                    && (base.Reader.NamespaceURI == this.id79_Item))) {
                            // An xsi:nil Curve is accepted and simply contributes no points.
                            if (!base.ReadNull()) {
                                if ((((BriteMex.Data.Audiogram.Aud100.BaseAudiogram)(o)).Curve == null)) {
                                    ((BriteMex.Data.Audiogram.Aud100.BaseAudiogram)(o)).Curve = new BriteMex.Data.Audiogram.AudCommon.TTonePoint24();
                                }
                                BriteMex.Data.Audiogram.AudCommon.TTonePoint24 curve_loc_1_local = ((BriteMex.Data.Audiogram.Aud100.BaseAudiogram)(o)).Curve;
                                // An empty Curve is skipped, leaving the collection as it was.
                                if (base.Reader.IsEmptyElement) {
                                    base.Reader.Skip();
                                }
                                else {
                                    base.Reader.ReadStartElement();
                                    base.Reader.MoveToContent();
                                    int whileIterations1 = 0;
                                    int readerCount1 = base.ReaderCount;
                                    // The points loop stops at the Curve end tag. A TTonePoint in
                                    // another namespace fails the namespace test and is reported
                                    // rather than added.
                                    while (((base.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                                && (base.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                        if ((base.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                            // Points are appended through ListHelperBase, so their
                                            // order in the collection follows their order in the
                                            // document.
                                            if (((base.Reader.LocalName == this.id37_TTonePoint) 
                                                        && (base.Reader.NamespaceURI == this.id79_Item))) {
                                                if ((curve_loc_1_local == null)) {
                                                    base.Reader.Skip();
                                                }
                                                else {
                                                    ((NorsaVel.BinarySerializer.ListHelperBase)(curve_loc_1_local)).Add(this.Read29_TTonePoint(true, true));
                                                }
                                            }
                                            else {
                                                base.UnknownNode(null, "urn:schemas-jaldera-com:aud100:TTonePoint");
                                            }
                                        }
                                        else {
                                            base.UnknownNode(null, "urn:schemas-jaldera-com:aud100:TTonePoint");
                                        }
                                        base.Reader.MoveToContent();
                                        // The inner progress check uses its own counters, reset
                                        // each time a Curve element is entered.
                                        base.CheckReaderCount(ref whileIterations1, ref readerCount1);
                                    }
                                    base.ReadEndElement();
                                }
                            }
                        }
                        else {
                            // Any element other than the first MeasCond or a Curve, both in the
                            // id79_Item namespace, ends up here.
                            base.UnknownNode(((object)(o)), "urn:schemas-jaldera-com:aud100:MeasCond, urn:schemas-jaldera-com:aud100:Curve");
                        }
                    }
                }
                else {
                    base.UnknownNode(((object)(o)), "urn:schemas-jaldera-com:aud100:MeasCond, urn:schemas-jaldera-com:aud100:Curve");
                }
                base.Reader.MoveToContent();
                base.CheckReaderCount(ref whileIterations0, ref readerCount0);
            }
            // Consumes the end tag of the TToneUCLAudiogram element itself.
            base.ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Reads one TToneMCLAudiogram element along the same path as Read33_TToneUCLAudiogram.
        /// Only the expected xsi:type name, id81_TToneMCLAudiogram, and the created type differ.
        /// </summary>
        private BriteMex.Data.Audiogram.Aud100.TToneMCLAudiogram Read32_TToneMCLAudiogram(bool isNullable, bool checkType) {
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = base.ReadNull();
            }
            // A mismatching xsi:type throws through CreateUnknownTypeException before any object
            // is created.
            if (((checkType 
                        && (xsiType != null)) 
                        && ((xsiType.Name != this.id81_TToneMCLAudiogram) 
                        || (xsiType.Namespace != this.id79_Item)))) {
                throw base.CreateUnknownTypeException(xsiType);
            }
            // A null return occurs only when isNullable was true and ReadNull found xsi:nil.
            if (isNull) {
                return null;
            }
            BriteMex.Data.Audiogram.Aud100.TToneMCLAudiogram o;
            o = new BriteMex.Data.Audiogram.Aud100.TToneMCLAudiogram();
            // Pre-creating the TTonePoint24 means callers never see a null Curve from this method,
            // even when the element carries no Curve child.
            if ((((BriteMex.Data.Audiogram.Aud100.BaseAudiogram)(o)).Curve == null)) {
                ((BriteMex.Data.Audiogram.Aud100.BaseAudiogram)(o)).Curve = new BriteMex.Data.Audiogram.AudCommon.TTonePoint24();
            }
            BriteMex.Data.Audiogram.AudCommon.TTonePoint24 curve_loc_0_local = ((BriteMex.Data.Audiogram.Aud100.BaseAudiogram)(o)).Curve;
            bool[] paramsRead = new bool[2];
            // Attributes on the element are never mapped, so the MCL audiogram carries no data in
            // attributes.
            while (base.Reader.MoveToNextAttribute()) {
                if (!base.IsXmlnsAttribute(base.Reader.Name)) {
                    base.UnknownNode(((object)(o)));
                }
            }
            base.Reader.MoveToElement();
            if (base.Reader.IsEmptyElement) {
                base.Reader.Skip();
                return o;
            }
            base.Reader.ReadStartElement();
            base.Reader.MoveToContent();
            // The outer loop counter pair covers the children of TToneMCLAudiogram only.
            int whileIterations0 = 0;
            int readerCount0 = base.ReaderCount;
            while (((base.Reader.NodeType != System.Xml.XmlNodeType.EndElement) && (base.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((base.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    // MeasCond is read once, with nullable off and the type check on.
                    if (((!paramsRead[0] 
                                && (base.Reader.LocalName == this.id35_MeasCond)) 
                                && (base.Reader.NamespaceURI == this.id79_Item))) {
                        ((BriteMex.Data.Audiogram.Aud100.BaseAudiogram)(o)).MeasCond = this.Read26_TMeasCond(false, true);
                        paramsRead[0] = true;
                    }
                    else {
                        // Curve must be in the id79_Item namespace; an unqualified Curve is
                        // treated as an unknown node.
                        if (((base.Reader.LocalName == this.id36_Curve) 
                                    && (base.Reader.NamespaceURI == this.id79_Item))) {
                            if (!base.ReadNull()) {
                                if ((((BriteMex.Data.Audiogram.Aud100.BaseAudiogram)(o)).Curve == null)) {
                                    ((BriteMex.Data.Audiogram.Aud100.BaseAudiogram)(o)).Curve = new BriteMex.Data.Audiogram.AudCommon.TTonePoint24();
                                }
                                BriteMex.Data.Audiogram.AudCommon.TTonePoint24 curve_loc_1_local = ((BriteMex.Data.Audiogram.Aud100.BaseAudiogram)(o)).Curve;
                                // Self-closing Curve elements are tolerated and add nothing.
                                if (base.Reader.IsEmptyElement) {
                                    base.Reader.Skip();
                                }
                                else {
                                    base.Reader.ReadStartElement();
                                    base.Reader.MoveToContent();
                                    int whileIterations1 = 0;
                                    int readerCount1 = base.ReaderCount;
                                    while (((base.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                                && (base.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                        if ((base.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                            // Each TTonePoint child becomes one entry in the
                                            // curve; other children are reported and skipped.
                                            if (((base.Reader.LocalName == this.id37_TTonePoint) 
                                                        && (base.Reader.NamespaceURI == this.id79_Item))) {
                                                if ((curve_loc_1_local == null)) {
                                                    base.Reader.Skip();
                                                }
                                                else {
                                                    ((NorsaVel.BinarySerializer.ListHelperBase)(curve_loc_1_local)).Add(this.Read29_TTonePoint(true, true));
                                                }
                                            }
                                            else {
                                                base.UnknownNode(null, "urn:schemas-jaldera-com:aud100:TTonePoint");
                                            }
                                        }
                                        else {
                                            base.UnknownNode(null, "urn:schemas-jaldera-com:aud100:TTonePoint");
                                        }
                                        base.Reader.MoveToContent();
                                        base.CheckReaderCount(ref whileIterations1, ref readerCount1);
                                    }
                                    base.ReadEndElement();
                                }
                            }
                        }
                        else {
                            base.UnknownNode(((object)(o)), "urn:schemas-jaldera-com:aud100:MeasCond, urn:schemas-jaldera-com:aud100:Curve");
                        }
                    }
                }
                else {
                    // Non-element nodes at the audiogram level are reported with the same
                    // expected-names message as foreign elements.
                    base.UnknownNode(((object)(o)), "urn:schemas-jaldera-com:aud100:MeasCond, urn:schemas-jaldera-com:aud100:Curve");
                }
                base.Reader.MoveToContent();
                base.CheckReaderCount(ref whileIterations0, ref readerCount0);
            }
            // Reading stops after this end tag, and the finished object is returned to the caller.
            base.ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Reads one TToneTHRAudiogram element, the type whose name is also used for the
        /// ArrayOfTToneTHRAudiogram root. Its path is the same as Read33_TToneUCLAudiogram, with
        /// id3_TToneTHRAudiogram as the expected xsi:type name.
        /// </summary>
        private BriteMex.Data.Audiogram.Aud100.TToneTHRAudiogram Read31_TToneTHRAudiogram(bool isNullable, bool checkType) {
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = base.ReadNull();
            }
            // The expected type name comes from id3_TToneTHRAudiogram, set in InitIDs; that method
            // must have run first, or the comparison finds no name to match.
            if (((checkType 
                        && (xsiType != null)) 
                        && ((xsiType.Name != this.id3_TToneTHRAudiogram) 
                        || (xsiType.Namespace != this.id79_Item)))) {
                throw base.CreateUnknownTypeException(xsiType);
            }
            if (isNull) {
                return null;
            }
            BriteMex.Data.Audiogram.Aud100.TToneTHRAudiogram o;
            o = new BriteMex.Data.Audiogram.Aud100.TToneTHRAudiogram();
            // The TTonePoint24 curve exists before any attribute or child is read, so even an
            // empty or attribute-only element returns a usable curve.
            if ((((BriteMex.Data.Audiogram.Aud100.BaseAudiogram)(o)).Curve == null)) {
                ((BriteMex.Data.Audiogram.Aud100.BaseAudiogram)(o)).Curve = new BriteMex.Data.Audiogram.AudCommon.TTonePoint24();
            }
            BriteMex.Data.Audiogram.AudCommon.TTonePoint24 curve_loc_0_local = ((BriteMex.Data.Audiogram.Aud100.BaseAudiogram)(o)).Curve;
            bool[] paramsRead = new bool[2];
            while (base.Reader.MoveToNextAttribute()) {
                if (!base.IsXmlnsAttribute(base.Reader.Name)) {
                    base.UnknownNode(((object)(o)));
                }
            }
            base.Reader.MoveToElement();
            // An empty TToneTHRAudiogram element returns with no MeasCond read and an empty curve.
            if (base.Reader.IsEmptyElement) {
                base.Reader.Skip();
                return o;
            }
            base.Reader.ReadStartElement();
            base.Reader.MoveToContent();
            int whileIterations0 = 0;
            int readerCount0 = base.ReaderCount;
            // The same child rules as the other audiogram kinds apply: the first MeasCond, any
            // number of Curve elements, and everything else reported.
            while (((base.Reader.NodeType != System.Xml.XmlNodeType.EndElement) && (base.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((base.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    if (((!paramsRead[0] 
                                && (base.Reader.LocalName == this.id35_MeasCond)) 
                                && (base.Reader.NamespaceURI == this.id79_Item))) {
                        ((BriteMex.Data.Audiogram.Aud100.BaseAudiogram)(o)).MeasCond = this.Read26_TMeasCond(false, true);
                        paramsRead[0] = true;
                    }
                    else {
                        if (((base.Reader.LocalName == this.id36_Curve) 
                                    && (base.Reader.NamespaceURI == this.id79_Item))) {
                            // A nil Curve leaves whatever points earlier Curve elements already
                            // added.
                            if (!base.ReadNull()) {
                                if ((((BriteMex.Data.Audiogram.Aud100.BaseAudiogram)(o)).Curve == null)) {
                                    ((BriteMex.Data.Audiogram.Aud100.BaseAudiogram)(o)).Curve = new BriteMex.Data.Audiogram.AudCommon.TTonePoint24();
                                }
                                BriteMex.Data.Audiogram.AudCommon.TTonePoint24 curve_loc_1_local = ((BriteMex.Data.Audiogram.Aud100.BaseAudiogram)(o)).Curve;
                                if (base.Reader.IsEmptyElement) {
                                    base.Reader.Skip();
                                }
                                else {
                                    base.Reader.ReadStartElement();
                                    base.Reader.MoveToContent();
                                    int whileIterations1 = 0;
                                    int readerCount1 = base.ReaderCount;
                                    while (((base.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                                && (base.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                        if ((base.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                            // Points outside a Curve wrapper are never read as
                                            // points: at this level they do not match MeasCond or
                                            // Curve, so they are reported as unknown.
                                            if (((base.Reader.LocalName == this.id37_TTonePoint) 
                                                        && (base.Reader.NamespaceURI == this.id79_Item))) {
                                                if ((curve_loc_1_local == null)) {
                                                    base.Reader.Skip();
                                                }
                                                else {
                                                    ((NorsaVel.BinarySerializer.ListHelperBase)(curve_loc_1_local)).Add(this.Read29_TTonePoint(true, true));
                                                }
                                            }
                                            else {
                                                base.UnknownNode(null, "urn:schemas-jaldera-com:aud100:TTonePoint");
                                            }
                                        }
                                        else {
                                            base.UnknownNode(null, "urn:schemas-jaldera-com:aud100:TTonePoint");
                                        }
                                        base.Reader.MoveToContent();
                                        base.CheckReaderCount(ref whileIterations1, ref readerCount1);
                                    }
                                    base.ReadEndElement();
                                }
                            }
                        }
                        else {
                            // A duplicate MeasCond lands here with the same message as a wholly
                            // foreign element.
                            base.UnknownNode(((object)(o)), "urn:schemas-jaldera-com:aud100:MeasCond, urn:schemas-jaldera-com:aud100:Curve");
                        }
                    }
                }
                else {
                    base.UnknownNode(((object)(o)), "urn:schemas-jaldera-com:aud100:MeasCond, urn:schemas-jaldera-com:aud100:Curve");
                }
                base.Reader.MoveToContent();
                base.CheckReaderCount(ref whileIterations0, ref readerCount0);
            }
            // This consumes the TToneTHRAudiogram end tag, so a caller looping over an array sees
            // the next item next.
            base.ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Left empty: no callbacks are registered, and reading goes only through the Read methods'
        /// own logic.
        /// </summary>
        protected override void InitCallbacks() {
        }
        
        /// <summary>
        /// Adds every element, type and namespace name these readers compare against to the
        /// reader's NameTable and keeps the returned strings in fields. Until this runs, those
        /// fields hold no names, so every Read method depends on it having run first.
        /// </summary>
        protected override void InitIDs() {
            // The order of these Add calls has no effect; each field only receives the string for
            // its own name.
            this.id50_AUXParm1 = base.Reader.NameTable.Add("AUXParm1");
            this.id99_TSpeechSRTAudiogram = base.Reader.NameTable.Add("TSpeechSRTAudiogram");
            this.id52_SignalOutput1 = base.Reader.NameTable.Add("SignalOutput1");
            this.id29_Id = base.Reader.NameTable.Add("Id");
            this.id40_Freq2 = base.Reader.NameTable.Add("Freq2");
            this.id26_RinneRight = base.Reader.NameTable.Add("RinneRight");
            this.id81_TToneMCLAudiogram = base.Reader.NameTable.Add("TToneMCLAudiogram");
            this.id62_FMModSize1 = base.Reader.NameTable.Add("FMModSize1");
            this.id17_Out = base.Reader.NameTable.Add("Out");
            this.id56_PulseModFreq1 = base.Reader.NameTable.Add("PulseModFreq1");
            this.id46_WarbleModFreq1 = base.Reader.NameTable.Add("WarbleModFreq1");
            this.id28_TuningForkTest = base.Reader.NameTable.Add("TuningForkTest");
            this.id25_Weber = base.Reader.NameTable.Add("Weber");
            this.id75_dBWeighting2 = base.Reader.NameTable.Add("dBWeighting2");
            this.id115_TDLIPoint = base.Reader.NameTable.Add("TDLIPoint");
            this.id94_DecayAudiogram = base.Reader.NameTable.Add("DecayAudiogram");
            this.id66_OffTime1 = base.Reader.NameTable.Add("OffTime1");
            this.id24_Value = base.Reader.NameTable.Add("Value");
            this.id96_SpeechDLAudiogram = base.Reader.NameTable.Add("SpeechDLAudiogram");
            this.id111_ModSize = base.Reader.NameTable.Add("ModSize");
            this.id34_ToneTHRAudiograms = base.Reader.NameTable.Add("ToneTHRAudiograms");
            this.id27_RinneLeft = base.Reader.NameTable.Add("RinneLeft");
            this.id41_Intensity2 = base.Reader.NameTable.Add("Intensity2");
            this.id85_TABLBAudiogram = base.Reader.NameTable.Add("TABLBAudiogram");
            this.id33_Bekesyblob = base.Reader.NameTable.Add("Bekesyblob");
            this.id65_OnTime2 = base.Reader.NameTable.Add("OnTime2");
            this.id54_PresentType1 = base.Reader.NameTable.Add("PresentType1");
            this.id64_OnTime1 = base.Reader.NameTable.Add("OnTime1");
            this.id49_WarbleModSize2 = base.Reader.NameTable.Add("WarbleModSize2");
            this.id31_NewComment = base.Reader.NameTable.Add("NewComment");
            this.id15_WL1 = base.Reader.NameTable.Add("WL1");
            this.id98_SpeechSRTAudiogram = base.Reader.NameTable.Add("SpeechSRTAudiogram");
            // This is the name the xsi:type check in Read31_TToneTHRAudiogram compares against.
            this.id3_TToneTHRAudiogram = base.Reader.NameTable.Add("TToneTHRAudiogram");
            this.id14_ID = base.Reader.NameTable.Add("ID");
            this.id100_SpeechMCLAudiogram = base.Reader.NameTable.Add("SpeechMCLAudiogram");
            this.id6_ToneNoMaskTHRAudiogram = base.Reader.NameTable.Add("ToneNoMaskTHRAudiogram");
            this.id73_TransCalStand2 = base.Reader.NameTable.Add("TransCalStand2");
            this.id53_SignalOutput2 = base.Reader.NameTable.Add("SignalOutput2");
            this.id76_Condition1 = base.Reader.NameTable.Add("Condition1");
            this.id43_TMeasCond = base.Reader.NameTable.Add("TMeasCond");
            this.id110_TSiSiPoint = base.Reader.NameTable.Add("TSiSiPoint");
            this.id4_TAudioSession = base.Reader.NameTable.Add("TAudioSession");
            this.id113_NOFIncrements = base.Reader.NameTable.Add("NOFIncrements");
            this.id97_TSpeechDLAudiogram = base.Reader.NameTable.Add("TSpeechDLAudiogram");
            this.id13_Size = base.Reader.NameTable.Add("Size");
            this.id78_ToneTHRAudiogram = base.Reader.NameTable.Add("ToneTHRAudiogram");
            this.id109_EndTimeSec = base.Reader.NameTable.Add("EndTimeSec");
            this.id47_WarbleModFreq2 = base.Reader.NameTable.Add("WarbleModFreq2");
            this.id101_TSpeechMCLAudiogram = base.Reader.NameTable.Add("TSpeechMCLAudiogram");
            this.id32_SpeechValues = base.Reader.NameTable.Add("SpeechValues");
            this.id82_ToneUCLAudiogram = base.Reader.NameTable.Add("ToneUCLAudiogram");
            this.id55_PresentType2 = base.Reader.NameTable.Add("PresentType2");
            this.id1_ArrayOfTToneTHRAudiogram = base.Reader.NameTable.Add("ArrayOfTToneTHRAudiogram");
            // The only child name accepted inside a Curve element.
            this.id37_TTonePoint = base.Reader.NameTable.Add("TTonePoint");
            this.id16_WL2 = base.Reader.NameTable.Add("WL2");
            this.id87_TStengerAudiogram = base.Reader.NameTable.Add("TStengerAudiogram");
            this.id95_TDecayAudiogram = base.Reader.NameTable.Add("TDecayAudiogram");
            this.id58_PulseDutyCycle1 = base.Reader.NameTable.Add("PulseDutyCycle1");
            this.id92_SiSiAudiogram = base.Reader.NameTable.Add("SiSiAudiogram");
            this.id68_SiSiParm1 = base.Reader.NameTable.Add("SiSiParm1");
            this.id69_SiSiParm2 = base.Reader.NameTable.Add("SiSiParm2");
            this.id7_TAudioSession_Private = base.Reader.NameTable.Add("TAudioSession_Private");
            this.id45_SignalType2 = base.Reader.NameTable.Add("SignalType2");
            this.id108_StartTimeSec = base.Reader.NameTable.Add("StartTimeSec");
            this.id20_NoiseArray = base.Reader.NameTable.Add("NoiseArray");
            this.id61_AMModSize2 = base.Reader.NameTable.Add("AMModSize2");
            this.id59_PulseDutyCycle2 = base.Reader.NameTable.Add("PulseDutyCycle2");
            this.id22_KeyEx = base.Reader.NameTable.Add("KeyEx");
            this.id10_Private = base.Reader.NameTable.Add("Private");
            this.id71_TransType2 = base.Reader.NameTable.Add("TransType2");
            this.id105_ScorePct = base.Reader.NameTable.Add("ScorePct");
            this.id106_Words = base.Reader.NameTable.Add("Words");
            this.id112_NOFHits = base.Reader.NameTable.Add("NOFHits");
            this.id11_TuningForktest = base.Reader.NameTable.Add("TuningForktest");
            this.id89_TDLIAudiogram = base.Reader.NameTable.Add("TDLIAudiogram");
            this.id48_WarbleModSize1 = base.Reader.NameTable.Add("WarbleModSize1");
            this.id90_DLFAudiogram = base.Reader.NameTable.Add("DLFAudiogram");
            this.id104_TSpeechPoint = base.Reader.NameTable.Add("TSpeechPoint");
            this.id30_short = base.Reader.NameTable.Add("short");
            this.id42_Status = base.Reader.NameTable.Add("Status");
            // Compared together with id79_Item, so MeasCond counts only when it is in the aud100
            // namespace.
            this.id35_MeasCond = base.Reader.NameTable.Add("MeasCond");
            this.id21_AidedArray = base.Reader.NameTable.Add("AidedArray");
            this.id44_SignalType1 = base.Reader.NameTable.Add("SignalType1");
            this.id84_ABLBAudiogram = base.Reader.NameTable.Add("ABLBAudiogram");
            // Like MeasCond, Curve is matched only together with the id79_Item namespace.
            this.id36_Curve = base.Reader.NameTable.Add("Curve");
            this.id8_PrivateSpeech = base.Reader.NameTable.Add("PrivateSpeech");
            this.id51_AUXParm2 = base.Reader.NameTable.Add("AUXParm2");
            this.id70_TransType1 = base.Reader.NameTable.Add("TransType1");
            this.id102_SpeechUCLAudiogram = base.Reader.NameTable.Add("SpeechUCLAudiogram");
            // The namespace that every audiogram child checked in this file must carry, and that
            // every xsi:type checked here must name.
            this.id79_Item = base.Reader.NameTable.Add("urn:schemas-jaldera-com:aud100");
            this.id19_Key = base.Reader.NameTable.Add("Key");
            this.id9_Item = base.Reader.NameTable.Add("Item");
            this.id114_TDLFPoint = base.Reader.NameTable.Add("TDLFPoint");
            this.id88_DLIAudiogram = base.Reader.NameTable.Add("DLIAudiogram");
            this.id60_AMModSize1 = base.Reader.NameTable.Add("AMModSize1");
            this.id38_Freq1 = base.Reader.NameTable.Add("Freq1");
            // The namespace that TAudioSessionSerializer requires on a TAudioSession root.
            this.id5_Item = base.Reader.NameTable.Add("urn:schemas-jaldera-com:aurical_aud100_8");
            this.id103_TSpeechUCLAudiogram = base.Reader.NameTable.Add("TSpeechUCLAudiogram");
            this.id83_TToneUCLAudiogram = base.Reader.NameTable.Add("TToneUCLAudiogram");
            this.id39_Intensity1 = base.Reader.NameTable.Add("Intensity1");
            this.id23_Index = base.Reader.NameTable.Add("Index");
            this.id63_FMModSize2 = base.Reader.NameTable.Add("FMModSize2");
            this.id74_dBWeighting1 = base.Reader.NameTable.Add("dBWeighting1");
            this.id86_StengerAudiogram = base.Reader.NameTable.Add("StengerAudiogram");
            this.id72_TransCalStand1 = base.Reader.NameTable.Add("TransCalStand1");
            this.id57_PulseModFreq2 = base.Reader.NameTable.Add("PulseModFreq2");
            this.id67_OffTime2 = base.Reader.NameTable.Add("OffTime2");
            this.id93_TSiSiAudiogram = base.Reader.NameTable.Add("TSiSiAudiogram");
            this.id77_Condition2 = base.Reader.NameTable.Add("Condition2");
            // The empty namespace: the root elements, the children without a namespace and every
            // attribute are compared against it.
            this.id2_Item = base.Reader.NameTable.Add("");
            this.id12_TPrivateSpeech = base.Reader.NameTable.Add("TPrivateSpeech");
            this.id18_Srt = base.Reader.NameTable.Add("Srt");
            this.id80_ToneMCLAudiogram = base.Reader.NameTable.Add("ToneMCLAudiogram");
            this.id91_TDLFAudiogram = base.Reader.NameTable.Add("TDLFAudiogram");
            this.id107_TDecayPoint = base.Reader.NameTable.Add("TDecayPoint");
            this.id_NoNameSpace = base.Reader.NameTable.Add("");
        }
    }
    
    /// <summary>
    /// Each serializer derived from this class gets a new reader from CreateReader and a new writer
    /// from CreateWriter. The casts in the subclasses rely on these exact types.
    /// </summary>
    public abstract class XmlSerializer1 : System.Xml.Serialization.XmlSerializer {

        /// <summary>
        /// The subclasses' Deserialize methods cast to XmlSerializationReader1, and that cast holds
        /// because this override creates that type.
        /// </summary>
        protected override System.Xml.Serialization.XmlSerializationReader CreateReader() {
            return new XmlSerializationReader1();
        }

        /// <summary>
        /// The subclasses' Serialize casts to XmlSerializationWriter1 likewise depend on this
        /// override.
        /// </summary>
        protected override System.Xml.Serialization.XmlSerializationWriter CreateWriter() {
            return new XmlSerializationWriter1();
        }
    }

    /// <summary>
    /// Binds the unqualified ArrayOfTToneTHRAudiogram root to its Write74/Read74 pair.
    /// </summary>
    public sealed class TToneTHRAudiogram12Serializer : XmlSerializer1 {
        
        /// <summary>
        /// IsStartElement first moves past whitespace and comments. It is false for a root of the
        /// same name in any namespace other than the empty one.
        /// </summary>
        public override System.Boolean CanDeserialize(System.Xml.XmlReader xmlReader) {
            return xmlReader.IsStartElement(@"ArrayOfTToneTHRAudiogram", @"");
        }
        
        /// <summary>
        /// The object is passed on uncast, so its type is checked only inside the writer method.
        /// </summary>
        protected override void Serialize(object objectToSerialize, System.Xml.Serialization.XmlSerializationWriter writer) {
            ((XmlSerializationWriter1)(writer)).Write74_ArrayOfTToneTHRAudiogram(objectToSerialize);
        }
        
        /// <summary>
        /// Returns whatever Read74_ArrayOfTToneTHRAudiogram builds from the reader's current
        /// position.
        /// </summary>
        protected override object Deserialize(System.Xml.Serialization.XmlSerializationReader reader) {
            return ((XmlSerializationReader1)(reader)).Read74_ArrayOfTToneTHRAudiogram();
        }
    }

    /// <summary>
    /// The session serializer is the only one whose root must carry a namespace. A TAudioSession
    /// root without urn:schemas-jaldera-com:aurical_aud100_8 is rejected.
    /// </summary>
    public sealed class TAudioSessionSerializer : XmlSerializer1 {
        
        /// <summary>
        /// Both the name and the namespace must match. An unqualified TAudioSession root makes this
        /// return false.
        /// </summary>
        public override System.Boolean CanDeserialize(System.Xml.XmlReader xmlReader) {
            return xmlReader.IsStartElement(@"TAudioSession", @"urn:schemas-jaldera-com:aurical_aud100_8");
        }
        
        /// <summary>
        /// Writes through the Write75_TAudioSession method of the shared writer class.
        /// </summary>
        protected override void Serialize(object objectToSerialize, System.Xml.Serialization.XmlSerializationWriter writer) {
            ((XmlSerializationWriter1)(writer)).Write75_TAudioSession(objectToSerialize);
        }
        
        protected override object Deserialize(System.Xml.Serialization.XmlSerializationReader reader) {
            return ((XmlSerializationReader1)(reader)).Read75_TAudioSession();
        }
    }

    /// <summary>
    /// Accepts only an unqualified ToneNoMaskTHRAudiogram root and maps it to the Write76/Read76
    /// pair.
    /// </summary>
    public sealed class ToneNoMaskTHRAudiogramSerializer : XmlSerializer1 {
        
        public override System.Boolean CanDeserialize(System.Xml.XmlReader xmlReader) {
            // A ToneNoMaskTHRAudiogram root with any non-empty namespace is refused here.
            return xmlReader.IsStartElement(@"ToneNoMaskTHRAudiogram", @"");
        }
        
        protected override void Serialize(object objectToSerialize, System.Xml.Serialization.XmlSerializationWriter writer) {
            ((XmlSerializationWriter1)(writer)).Write76_ToneNoMaskTHRAudiogram(objectToSerialize);
        }
        
        protected override object Deserialize(System.Xml.Serialization.XmlSerializationReader reader) {
            return ((XmlSerializationReader1)(reader)).Read76_ToneNoMaskTHRAudiogram();
        }
    }

    /// <summary>
    /// Accepts only an unqualified TAudioSession_Private root and maps it to the Write77/Read77
    /// pair.
    /// </summary>
    public sealed class TAudioSession_PrivateSerializer : XmlSerializer1 {
        
        public override System.Boolean CanDeserialize(System.Xml.XmlReader xmlReader) {
            return xmlReader.IsStartElement(@"TAudioSession_Private", @"");
        }
        
        protected override void Serialize(object objectToSerialize, System.Xml.Serialization.XmlSerializationWriter writer) {
            ((XmlSerializationWriter1)(writer)).Write77_TAudioSession_Private(objectToSerialize);
        }
        
        protected override object Deserialize(System.Xml.Serialization.XmlSerializationReader reader) {
            return ((XmlSerializationReader1)(reader)).Read77_TAudioSession_Private();
        }
    }

    /// <summary>
    /// Accepts only an unqualified PrivateSpeech root and maps it to the Write78/Read78 pair.
    /// </summary>
    public sealed class PrivateSpeechSerializer : XmlSerializer1 {
        
        public override System.Boolean CanDeserialize(System.Xml.XmlReader xmlReader) {
            return xmlReader.IsStartElement(@"PrivateSpeech", @"");
        }
        
        protected override void Serialize(object objectToSerialize, System.Xml.Serialization.XmlSerializationWriter writer) {
            ((XmlSerializationWriter1)(writer)).Write78_PrivateSpeech(objectToSerialize);
        }
        
        protected override object Deserialize(System.Xml.Serialization.XmlSerializationReader reader) {
            return ((XmlSerializationReader1)(reader)).Read78_PrivateSpeech();
        }
    }

    /// <summary>
    /// Accepts only an unqualified root named Item and maps it to the Write79/Read79 pair.
    /// </summary>
    public sealed class ItemSerializer : XmlSerializer1 {
        
        public override System.Boolean CanDeserialize(System.Xml.XmlReader xmlReader) {
            return xmlReader.IsStartElement(@"Item", @"");
        }
        
        protected override void Serialize(object objectToSerialize, System.Xml.Serialization.XmlSerializationWriter writer) {
            ((XmlSerializationWriter1)(writer)).Write79_Item(objectToSerialize);
        }
        
        protected override object Deserialize(System.Xml.Serialization.XmlSerializationReader reader) {
            return ((XmlSerializationReader1)(reader)).Read79_Item();
        }
    }

    /// <summary>
    /// Accepts only an unqualified root named Private and maps it to the Write80/Read80 pair.
    /// </summary>
    public sealed class PrivateSerializer : XmlSerializer1 {
        
        public override System.Boolean CanDeserialize(System.Xml.XmlReader xmlReader) {
            // The comparison is by local name and namespace, so a prefixed Private element bound
            // to any namespace URI is refused.
            return xmlReader.IsStartElement(@"Private", @"");
        }
        
        protected override void Serialize(object objectToSerialize, System.Xml.Serialization.XmlSerializationWriter writer) {
            ((XmlSerializationWriter1)(writer)).Write80_Private(objectToSerialize);
        }
        
        protected override object Deserialize(System.Xml.Serialization.XmlSerializationReader reader) {
            return ((XmlSerializationReader1)(reader)).Read80_Private();
        }
    }
}
