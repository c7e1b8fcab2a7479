/*
 * Holds the display data for one curve legend: colour, colour index, text, timestamp and
 * measurement index. CurveLegendHandler assigns the colour and index and keys legends by
 * timestamp.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore
{
    public class CurveLegend : ICurveLegend, ICloneable
    {
        /// <summary>
        /// Starts black, with colour index 0, the minimum timestamp and empty text.
        /// </summary>
        internal CurveLegend()
        {
            color = Color.Black;
        }
        internal CurveLegend(int colorIndex, Color color, string legendText, DateTime timestamp)
        {
            curveColorIndex = colorIndex;
            this.color = color;
            this.legendText = legendText;
            this.timestamp = timestamp;
        }

        DateTime timestamp = DateTime.MinValue;
        string legendText = "";
        bool timeStampAddedToLegendText = false;
        int curveColorIndex=0;
        int measurementIndex =0;
        Color color;
        
        /// <summary>
        /// Index into the handler's colour table; the handler puts it back in its pool when the
        /// legend is released.
        /// </summary>
        internal int ColorIndex
        {
            get { return curveColorIndex; }
            set { curveColorIndex = value; }
        }

        #region ICurveLegend Members

        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        public DateTime Timestamp 
        {
            get { return this.timestamp; }
            set { this.timestamp = value; }
        }

        public string LegendText
        {
            get{ return this.legendText; }
            set{ this.legendText = value; }
        }
        
        /// <summary>
        /// Left out of XML serialization.
        /// </summary>
        [XmlIgnore()]
        public bool TimeStampAddedToLegendText
        {
            get { return timeStampAddedToLegendText; }
            set { timeStampAddedToLegendText = value; }
        }

        public int MeasurementIndex
        {
            get
            {
                return measurementIndex;
            }
            set
            {
                measurementIndex = value;
            }
        }


        /// <summary>
        /// Color and DateTime are value types, so MemberwiseClone copies them; the text gets its
        /// own string instance.
        /// </summary>
        public virtual object Clone()
        {
            CurveLegend retVal = (CurveLegend)this.MemberwiseClone();
            retVal.legendText = string.Copy(legendText);
            return retVal;
        }
        #endregion
    }
}
