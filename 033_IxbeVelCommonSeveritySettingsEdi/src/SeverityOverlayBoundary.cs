using NorsaVel.WpfMvvm;
using System.Xml.Serialization;

namespace IxbeVel.Common.SeveritySettingsEditor.Interface
{
    public class SeverityOverlayBoundary : ViewModelBase
    {
        /// <summary>
        /// Serialized under the element name Translatable_Headline, so renaming this attribute
        /// stops existing stored XML from filling Headline.
        /// </summary>
        [XmlElement(ElementName = "Translatable_Headline")]
        public string Headline
        {
            get { return GetValue<string>(nameof(Headline)); }
            set { SetValue(nameof(Headline), value); }
        }

        public int LowerBoundary
        {
            get { return GetValue<int>(nameof(LowerBoundary)); }
            set { SetValue(nameof(LowerBoundary), value); }
        }

        public int UpperBoundary
        {
            get { return GetValue<int>(nameof(UpperBoundary)); }
            set { SetValue(nameof(UpperBoundary), value); }
        }

        public int SequenceNumber
        {
            get { return GetValue<int>(nameof(SequenceNumber)); }
            set { SetValue(nameof(SequenceNumber), value); }
        }

        public bool IsUpperBoundaryEditable
        {
            get { return GetValue<bool>(nameof(IsUpperBoundaryEditable)); }
            set { SetValue(nameof(IsUpperBoundaryEditable), value); }
        }

        /// <summary>
        /// Mindestwert für LowerBoundary.
        /// </summary>
        public int? MinLowerBoundary
        {
            get { return GetValue<int?>(nameof(MinLowerBoundary)); }
            set { SetValue(nameof(MinLowerBoundary), value); }
        }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create instances while
        /// reading.
        /// </summary>
        public SeverityOverlayBoundary() { }

        /// <summary>
        /// minLowerBoundry is optional and defaults to null, so callers that leave it out get a
        /// band with no MinLowerBoundary value. isupperBoundryEditable defaults to false: the
        /// callers that leave it out (311, 364) leave it out for the bands others pass false for.
        /// </summary>
        public SeverityOverlayBoundary(string headline, int lowerBoundary, int upperBoundry, int sequenceNumber, 
            bool isupperBoundryEditable = false, int? minLowerBoundry = null)
        {
            // Each assignment goes through the property setter rather than a backing field.
            Headline = headline;
            LowerBoundary = lowerBoundary;
            UpperBoundary = upperBoundry;
            SequenceNumber = sequenceNumber;
            IsUpperBoundaryEditable = isupperBoundryEditable;
            MinLowerBoundary = minLowerBoundry;

        }

        
    }
}
