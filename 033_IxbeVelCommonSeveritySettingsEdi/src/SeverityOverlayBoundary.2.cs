/*
 * Holds one severity overlay range as a bindable view model, with every property value read and
 * written through the base class's GetValue and SetValue by property name, and can be written to
 * or read from XML with XmlSerializer.
 */
using NorsaVel.WpfMvvm;
using System.Xml.Serialization;

namespace IxbeVel.Common.SeveritySettingsEditor.Interface
{
    public class SeverityOverlayBoundary : ViewModelBase
    {
        /// <summary>
        /// XmlSerializer writes and reads this value under the element name Translatable_Headline
        /// rather than the property name, while the other public properties keep their own names.
        /// </summary>
        [XmlElement(ElementName = "Translatable_Headline")]
        public string Headline
        {
            get => GetValue<string>(nameof(Headline));
            set => SetValue(nameof(Headline), value);
        }

        public int LowerBoundary
        {
            get => GetValue<int>(nameof(LowerBoundary));
            set => SetValue(nameof(LowerBoundary), value);
        }

        public int UpperBoundary
        {
            get => GetValue<int>(nameof(UpperBoundary));
            set => SetValue(nameof(UpperBoundary), value);
        }

        public int SequenceNumber
        {
            get => GetValue<int>(nameof(SequenceNumber));
            set => SetValue(nameof(SequenceNumber), value);
        }

        public bool IsUpperBoundaryEditable
        {
            get => GetValue<bool>(nameof(IsUpperBoundaryEditable));
            set => SetValue(nameof(IsUpperBoundaryEditable), value);
        }

        public int? MinLowerBoundary
        {
            get => GetValue<int?>(nameof(MinLowerBoundary));
            set => SetValue(nameof(MinLowerBoundary), value);
        }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the object before it
        /// fills in the properties.
        /// </summary>
        public SeverityOverlayBoundary() { }
        /// <summary>
        /// Leaving out the last argument stores null in MinLowerBoundary.
        /// </summary>
        public SeverityOverlayBoundary(string headline, int lowerBoundary, int upperBoundry, int sequenceNumber, bool isupperBoundryEditable, int? minLowerBoundry = null)
        {
            Headline = headline;
            LowerBoundary = lowerBoundary;
            UpperBoundary = upperBoundry;
            SequenceNumber = sequenceNumber;
            IsUpperBoundaryEditable = isupperBoundryEditable;
            MinLowerBoundary = minLowerBoundry;
        }
    }
}
