/*
 * Gives the 200_2 session an XML form under its own namespace by reusing the 200_1 XML layout,
 * with every conversion passing through the 200_1 types. Serializing first converts the 200_2
 * session to a 200_1 session, then to the 200_1 XML form, and then copies that into a new 200_2
 * XML instance through Initialize. Deserializing runs the inherited operator to get a 200_1
 * session and then initializes a new 200_2 session from it.
 */
using System;
using System.Xml.Serialization;
using BriteMex.Data.Common;
using IxbeVel.XmlActionSerializer.Interface;

namespace BriteMex.Data.Oae.TeOae200_2XML
{
    [XmlType(Namespace = nameSpace)]
    [XmlRoot(Namespace = nameSpace)]
    public class TeOaeSession : TeOae200_1XML.TeOaeSession, IFriendlyConverter
    {
        /// <summary> TeOae200_2xml namespace, making code more readable </summary>
        public new const string nameSpace = "urn:schemas-jaldera-com:TeOae200_2XML";

        object IFriendlyConverter.Convert() // See documentation in IFriendlyConverter
        {
            return (TeOae200_2.TeOaeSession)this;
        }

        /// <summary> For serialization. </summary>
        public static implicit operator TeOaeSession(TeOae200_2.TeOaeSession teOaeSession200_2)
        {
            TeOaeSession teOaeSessionXml = new TeOaeSession();
            // Two steps: an explicit cast to a 200_1 session, then the 200_1XML implicit operator
            // builds the flat six-curve XML form.
            TeOae200_1XML.TeOaeSession teOaeSessionXml200_1 = (TeOae200_1.TeOaeSession)teOaeSession200_2;
            // The argument is a plain 200_1XML session, not this type, so the override below takes
            // the base copy path.
            teOaeSessionXml.Initialize(teOaeSessionXml200_1);
            return teOaeSessionXml;
        }

        /// <summary> For Deserialization. </summary>
        public static implicit operator TeOae200_2.TeOaeSession(TeOaeSession teOaeSessionXml_2)
        {
            TeOae200_2.TeOaeSession teOaeSession200_2 = new TeOae200_2.TeOaeSession();
            // The 200_1XML deserialization operator splits each XML curve back into a base curve
            // and an extension.
            TeOae200_1.TeOaeSession teOaeSession200_1 = (TeOae200_1XML.TeOaeSession)teOaeSessionXml_2;
            // The cast to the 200 session selects the Initialize overload that takes that type.
            teOaeSession200_2.Initialize((TeOae200.TeOaeSession)teOaeSession200_1, false);
            return teOaeSession200_2;
        }

        protected internal override void Initialize(TeOae200_1XML.TeOaeSession format200_1)
        {
            // If the source already has the 200_2XML type, every element is copied by that type.
            // Otherwise the copy uses the 200_1XML type through the base method.
            if (format200_1 is TeOaeSession)
                Helper.CopyElements(this, format200_1, typeof(TeOaeSession));
            else
                base.Initialize(format200_1);
        }
    }
}
