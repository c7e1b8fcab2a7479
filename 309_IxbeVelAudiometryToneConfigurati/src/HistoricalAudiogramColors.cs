/*
 * Describes how historic audiogram layers are drawn: a list of Audiogram entries, each pairing a
 * brush with a dash pattern. It provides a factory for a default palette and a clone that copies
 * the list. Audiogram serializes its dash pattern as two private fields, dashes and offset, rather
 * than as the DashStyle itself. Its LayerDashStyle property splits a DashStyle into those fields
 * when set and rebuilds a DashStyle from them when read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows.Media;

namespace IxbeVel.Audiometry.ToneConfigurationModel.Interface
{
    [CollectionDataContract]
    public class HistoricAudiogramColors : List<Audiogram>, ICloneable
    {
        public HistoricAudiogramColors()
        {
        }

        /// <summary>
        /// Builds twelve entries in a fixed order. Dash arrays follow WPF DashStyle, where values
        /// alternate dash and gap lengths in multiples of the pen thickness.
        /// </summary>
        public static HistoricAudiogramColors Default()
        {
            var colors = new HistoricAudiogramColors();

            // Example: { 0, 2, 2, 2 } is a zero-length dash, a gap of 2, a dash of 2 and a gap of
            // 2, repeated, with the pattern shifted by the offset of 1.
            colors.Add(new Audiogram(Brushes.DarkGray, new DashStyle(new double[] { 0, 2, 2, 2 }, 1)));
            colors.Add(new Audiogram(Brushes.Orange, new DashStyle(new double[] { 2, 2 }, 1)));
            colors.Add(new Audiogram(Brushes.Green, new DashStyle(new double[] { 0, 2, 2, 2 }, 1)));
            colors.Add(new Audiogram(Brushes.Cyan, new DashStyle(new double[] { 0, 2, 0, 2, 2, 2 }, 1)));
            colors.Add(new Audiogram(Brushes.Fuchsia, new DashStyle(new double[] { 0, 2, 2, 2, 2, 2 }, 1)));
            colors.Add(new Audiogram(Brushes.Purple, new DashStyle(new double[] { 0, 2, 0, 2, 0, 2, 2, 2 }, 1)));
            colors.Add(new Audiogram(Brushes.Brown, new DashStyle(new double[] { 0, 2, 0, 2, 2, 2, 2, 2 }, 1)));
            colors.Add(new Audiogram(Brushes.GreenYellow, new DashStyle(new double[] { 0, 2, 2, 2, 2, 2, 2, 2 }, 1)));
            // This entry is the only one in the default list with offset 0.
            colors.Add(new Audiogram(Brushes.LightSalmon, new DashStyle(new double[] { 0, 2 }, 0)));
            colors.Add(new Audiogram(Brushes.LightPink, new DashStyle(new double[] { 2, 2 }, 1)));
            colors.Add(new Audiogram(Brushes.Red, new DashStyle(new double[] { 0, 2, 2, 2 }, 1)));
            colors.Add(new Audiogram(Brushes.Yellow, new DashStyle(new double[] { 0, 2, 0, 2, 2, 2 }, 1)));

            return colors;
        }

        /// <summary>
        /// Returns a new list holding the same entries as this list, in the same order.
        /// </summary>
        public object Clone()
        {
            var clone = new HistoricAudiogramColors();
            // AddRange copies references, so the clone shares its Audiogram objects with this
            // list.
            clone.AddRange(this);
            return clone;
        }
    }

    [DataContract]
    public class Audiogram
    {
        /// <summary>
        /// Calls the main constructor with nulls, which makes the setter store no dashes and a NaN
        /// offset.
        /// </summary>
        public Audiogram() : this(null, null)
        {
        }

        public Audiogram(Brush color, DashStyle dashStyle)
        {
            LayerColor = color;
            LayerDashStyle = dashStyle;
        }

        [DataMember]
        public Brush LayerColor { get; set; }
        
        /// <summary>
        /// Cached style. It is not a data member, so after deserialization it starts null and the
        /// getter rebuilds it from _dashes and _offset.
        /// </summary>
        private DashStyle _layerDashStyle;
        /// <summary>
        /// _dashes and _offset are the serialized form of the dash style, and the setter keeps them
        /// in step with it.
        /// </summary>
        [DataMember]
        private DoubleCollection _dashes;
        [DataMember]
        private double _offset;

        public DashStyle LayerDashStyle
        {
            // Creates a DashStyle when none is cached, then copies _offset and _dashes onto it
            // wherever they differ, so a deserialized instance yields a style matching the stored
            // fields.
            get
            {
                if (_layerDashStyle == null)
                {
                    if (_offset != double.NaN || _dashes != null)
                    {
                        _layerDashStyle = new DashStyle();
                    }
                }

                if (_layerDashStyle.Offset != _offset)
                {
                    _layerDashStyle.Offset = _offset;
                }

                if (_layerDashStyle.Dashes != _dashes)
                {
                    _layerDashStyle.Dashes = _dashes;
                }

                return _layerDashStyle;
            }
            set
            {
                // Storing the style together with its dashes and offset keeps the serialized
                // fields in step. A null style stores null dashes and a NaN offset.
                _layerDashStyle = value;
                _dashes = _layerDashStyle?.Dashes;
                _offset = _layerDashStyle?.Offset ?? double.NaN;
            }
        }
    }
}
