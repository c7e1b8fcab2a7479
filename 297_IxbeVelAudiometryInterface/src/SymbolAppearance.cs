/*
 * Describes how an audiogram symbol is drawn: image file, WPF dash style, offsets and colour.
 * DashStyle cannot go through DataContractSerializer, so its Dashes and Offset are stored in two
 * serialized fields. The private setter copies them out, and the getter rebuilds or updates the
 * style from them, which also restores it after deserialization.
 */
using System.Runtime.Serialization;
using System.Windows.Media;

namespace IxbeVel.Audiometry.Interface
{
    [DataContract]
    public class SymbolAppearance
    {
        #region images
        [DataMember]
        public string ImageFile { get; private set; }
        #endregion

        #region line style
        // The LineStyle memberis not serialized directly, it'snot possible to serialize through DacaContractSerializer. 
        // Instead we serialize its dummy members (defined below).
        DashStyle _lineStyle;

        public DashStyle LineStyle 
        { 
            // After deserialization _lineStyle is null, because it is not a DataMember, so the
            // first get rebuilds it from the serialized fields.
            get
            {
                // if needed, construct new object
                if (_lineStyle == null)
                {
                    // A null style was stored as NaN offset and null dashes, so nothing is built
                    // and null is returned.
                    if (!double.IsNaN(_offset) || _dashes != null)
                    {
                        _lineStyle = new DashStyle();
                    }
                }

                // assign values
                if (_lineStyle != null && System.Math.Abs(_lineStyle.Offset - _offset) > 0)
                {
                    // If _offset is NaN, the difference is NaN and NaN > 0 is false. A style
                    // rebuilt from dashes alone therefore keeps the default offset of 0.
                    _lineStyle.Offset = _offset;
                }
                // When the style came through the setter, both checks find nothing to change, so
                // the passed-in style is returned as it is.
                if (_lineStyle != null && !object.Equals(_lineStyle.Dashes, _dashes))
                {
                    _lineStyle.Dashes = _dashes;
                }

                // The fields are written into the same instance on every call, so a style returned
                // earlier reflects the current fields.
                return _lineStyle;
            } 

            // This is the only way the serialized fields are filled besides deserialization, so
            // the constructor must assign through this setter.
            private set 
            { 
                _lineStyle = value;

                // Set dummy members
                _dashes = (_lineStyle != null) ? _lineStyle.Dashes : null;
                // NaN marks a null style, so the getter can tell it apart from an offset of 0.
                _offset = (_lineStyle != null) ? _lineStyle.Offset : double.NaN;
            } 
        }

        // The following members are used to serialize _lineStyle from to file.
        [DataMember]
        DoubleCollection _dashes;
        /// <summary>
        /// Paired with _dashes; the getter treats a non-NaN value here as a sign that a style
        /// existed.
        /// </summary>
        [DataMember]
        double _offset;
        #endregion
        
        #region offsets
        [DataMember]
        public double VerticalOffset { get; private set; }

        [DataMember]
        public double HorizontalOffset { get; private set; }
        #endregion

        #region color
        [DataMember]
        public Color SymbolColor { get; private set; }
        #endregion

        #region constructor
        public SymbolAppearance(string imageFileName, DashStyle lineStyle, double verOffset, double horOffset, Color symbolColor)
        {
            ImageFile = imageFileName;
            // Goes through the private setter so that _dashes and _offset are filled for
            // serialization.
            LineStyle = lineStyle;
            VerticalOffset = verOffset;
            HorizontalOffset = horOffset;
            SymbolColor = symbolColor;
        }
        #endregion
    }
}
