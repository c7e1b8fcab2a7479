/*
 * Holds the session and client details read from a session XML document and replaces them on each
 * Update call. Update reads the session date from the root's Date attribute, the client fields
 * from attributes of the Client element under Actors, and the user details from elements under
 * Actors. A missing element or attribute gives null for strings and dates, so each Update clears
 * values the new document lacks. SessionTime is the exception: it keeps its previous value when
 * the date does not parse.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using NorsaVel.DataStorage.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Solnotia.SyraRix.Interface;
using ExtensionMethods;

namespace IxbeVel.Solnotia.SyraRix
{
    [RegisterType(typeof(IMutableGndSessionData))]
    public class GndSessionData : IMutableGndSessionData
    {
        public DateTime SessionTime { get; private set; }
        public string UserInitials { get; private set; }
        public string UserName { get; private set; }

        public string SolnotiaClientId { get; private set; }
        public string FirstName { get; private set; }
        public string LastName { get; private set; }
        public string MiddleName { get; private set; }
        public string Gender { get; private set; }
        /// <summary>
        /// Null when the Client element or its BirthDate attribute is missing or does not parse.
        /// </summary>
        public DateTime? BirthDate { get; private set; }
        public string SocialSecurityNo { get; private set; }
        public string NhsNo { get; private set; }
        public string Physician { get; private set; }
        public string Title { get; private set; }
        public string Address1 { get; private set; }
        public string Address2 { get; private set; }
        public string Address3 { get; private set; }
        public string City { get; private set; }
        public string State { get; private set; }
        public string Country { get; private set; }
        public string PostalCode { get; private set; }
        public string HomeTelephone { get; private set; }
        public string WorkTelephone { get; private set; }
        public string MobileTelephone { get; private set; }
        public string Email { get; private set; }
        public string Insurance1 { get; private set; }
        public string Insurance2 { get; private set; }

        public string Occupation { get; private set; }
        public string Referral { get; private set; }
        public DateTime? CreatedDate { get; private set; }
        public string CreatedBy { get; private set; }
        public string Other1 { get; private set; }
        public string Other2 { get; private set; }
        /// <summary>
        /// True unless the Status attribute parses as false.
        /// </summary>
        public bool IsActive { get; private set; }

        /// <summary>
        /// DateTime.MinValue until an Update finds a parseable Date.
        /// </summary>
        public DateTime DataId { get { return SessionTime; } }

        public void Update(XDocument gndFileData)
        {
            DateTime sessionTime;
            // The first parse, of the full string, only gates the assignment. The stored value
            // comes from a second parse that cuts the text at the first '+', so a time written
            // with a '+01:00' suffix keeps its written clock time with no offset conversion.
            if (DateTime.TryParse(GetSessionAttributeValue(gndFileData, "Date"),
                System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out sessionTime))
            {
                // workaround to enable parsing of date time moved over from Noah. Make sure we ignore any culture settings or timezones
                var dateString = GetSessionAttributeValue(gndFileData, "Date");
                SessionTime = DateTimeExtension.TryParseIgnoreCultureAndTimeZones(dateString);
            }

            // GetParsedDateTimeValue applies the same two-step parse to a Client attribute.
            BirthDate = GetParsedDateTimeValue(gndFileData, "BirthDate");

            SolnotiaClientId = GetActorsClientValue(gndFileData, "Id");
            FirstName = GetActorsClientValue(gndFileData, "FirstName");
            LastName = GetActorsClientValue(gndFileData, "LastName");
            MiddleName = GetActorsClientValue(gndFileData, "MiddleName");
            Gender = GetActorsClientValue(gndFileData, "Gender");
            SocialSecurityNo = GetActorsClientValue(gndFileData, "SocialSecurityNo");
            NhsNo = GetActorsClientValue(gndFileData, "NhsNo");
            Physician = GetActorsClientValue(gndFileData, "Physician");
            Title = GetActorsClientValue(gndFileData, "Title");
            Address1 = GetActorsClientValue(gndFileData, "Address1");
            Address2 = GetActorsClientValue(gndFileData, "Address2");
            Address3 = GetActorsClientValue(gndFileData, "Address3");
            City = GetActorsClientValue(gndFileData, "City");
            State = GetActorsClientValue(gndFileData, "State");
            Country = GetActorsClientValue(gndFileData, "Country");
            PostalCode = GetActorsClientValue(gndFileData, "PostalCode");
            HomeTelephone = GetActorsClientValue(gndFileData, "HomeTelephone");
            WorkTelephone = GetActorsClientValue(gndFileData, "WorkTelephone");
            MobileTelephone = GetActorsClientValue(gndFileData, "MobileTelephone");
            Email = GetActorsClientValue(gndFileData, "Email");
            Insurance1 = GetActorsClientValue(gndFileData, "Insurance1");
            Insurance2 = GetActorsClientValue(gndFileData, "Insurance2");
            Occupation = GetActorsClientValue(gndFileData, "Occupation");
            Referral = GetActorsClientValue(gndFileData, "Referral");

            CreatedDate = GetParsedDateTimeValue(gndFileData, "CreatedDate");
            CreatedBy = GetActorsClientValue(gndFileData, "CreatedBy");
            Other1 = GetActorsClientValue(gndFileData, "Other1");
            Other2 = GetActorsClientValue(gndFileData, "Other2");

            var isActive = true;
            // Boolean.TryParse accepts only true or false, in any letter case. A missing attribute
            // or text such as "0" or "yes" leaves the client active.
            if (!Boolean.TryParse(GetActorsClientValue(gndFileData, "Status"), out isActive))
            {
                isActive = true;
            }
            IsActive = isActive;

            // These come from child elements of Actors, not from Client, and take the element's
            // text.
            UserInitials = GetElementValue(gndFileData, "UserInitials");
            UserName = GetElementValue(gndFileData, "UserName");
        }

        /// <summary>
        /// TryParse of a null string fails, so a missing attribute returns null without reaching
        /// the second parse.
        /// </summary>
        private DateTime? GetParsedDateTimeValue(XDocument gndFileData, string attribute)
        {
            DateTime resultDateTime;
            if (DateTime.TryParse(GetActorsClientValue(gndFileData, attribute),
                System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out resultDateTime))
            {  
                return DateTimeExtension.TryParseIgnoreCultureAndTimeZones(GetActorsClientValue(gndFileData, attribute));
            }
            return null;
        }

        /// <summary>
        /// Walks from Root to the first Actors child and then to its first Client child, both in
        /// the plugin namespace, and reads an attribute with no namespace. Any missing step gives
        /// null.
        /// </summary>
        private string GetActorsClientValue(XDocument gndFileData, string attribute)
        {
            String value = null;
            XElement element;
            if (gndFileData.Root != null && TryGetElement(gndFileData.Root, "{urn:schemas-jaldera-com:plugin}Actors", out element) &&
                TryGetElement(element, "{urn:schemas-jaldera-com:plugin}Client", out element))
            {
                value = GetAttributeValue(element, attribute);
            }
            return value;
        }

        private string GetSessionAttributeValue(XDocument gndFileData, string attribute)
        {
            // There is a namespace added around the session. This breaks the .GetAttribute. That's why the GetAttribute has been removed and the GetAttributeValue
            // was added with shortened attribute name.
            return GetAttributeValue(gndFileData.Root, attribute);
        }

        private string GetElementValue(XDocument gndFileData, string elementName)
        {
            String value = null;
            XElement element;
            if (gndFileData.Root != null && TryGetElement(gndFileData.Root, "{urn:schemas-jaldera-com:plugin}Actors", out element))
            {
                // The doubled braces are escapes in String.Format, giving a name such as
                // {urn:schemas-jaldera-com:plugin}UserName, which XName reads as a namespace plus
                // a local name.
                var attributeName = String.Format("{{urn:schemas-jaldera-com:plugin}}{0}", elementName);
                if (TryGetElement(element, attributeName, out element))
                {
                    // Value joins all text inside the element, including the text of nested
                    // elements.
                    value = element.Value;
                }
            }
            return value;
        }

        private string GetAttributeValue(XElement e, string attribute)
        {
            string stringValue = null;
            var attributeString = e.Attribute(attribute);
            if (attributeString != null)
            {
                stringValue = attributeString.Value;
            }
            return stringValue;
        }

        /// <summary>
        /// Element returns the first child with the expanded name, so later duplicates are ignored.
        /// </summary>
        private bool TryGetElement(XElement parentElement, string elementName, out XElement element)
        {
            element = parentElement.Element(elementName);
            return element != null;
        }
    }

    /// <summary>
    /// Adds the one write operation to the read-only session view. GndDataHandler holds this
    /// interface and calls Update with each loaded document.
    /// </summary>
    public interface IMutableGndSessionData : ISolnotiaSessionData, IDependency
    {
        void Update(XDocument gndFileData);
    }
}
