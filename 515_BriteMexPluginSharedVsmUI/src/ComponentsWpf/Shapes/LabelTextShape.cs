/*
 * Places a text label on a graph and fills it with the frequency and level found under a view
 * point. UpdateConverters stores the axis converters and turns the data position saved by
 * SetFormatting into ViewX and ViewY, so SetFormatting has to run first. SetLabel maps a view
 * point back through the same converters. It then either writes the truncated values into Text or,
 * when snapping, picks the nearest frequency and level ticks. Snapping needs the tables from
 * SetHysteresisTables and the ticks from SetTickMarks to be set beforehand.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.WpfMvvm;
using Math = System.Math;

namespace BriteMex.Plugin.Shared.Vsm.UI.ComponentsWpf.Shapes
{
    public class LabelTextShape : ViewModelBase, ISerie
    {
        public bool IsVisibleShape { get; } = true;

        public bool XAxisUsePercentageConverter { get; set; }

        public bool YAxisUsePercentageConverter { get; set; }

        /// <summary>
        /// Both stay null until UpdateConverters runs, and SetLabel and SetPosition dereference
        /// them, so neither may be called earlier.
        /// </summary>
        protected IGraphViewConverter XConverter;
        protected IGraphViewConverter YConverter;

        /// <summary>
        /// Label position in data units, kept from SetFormatting so it can be converted again
        /// whenever the converters change.
        /// </summary>
        private double _vX;
        private double _vY;

        private DoubleCollection xAxisTicks;
        private DoubleCollection yAxisTicks;
        /// <summary>
        /// Keyed by frequency tick, holding the lower and upper bounds of that tick's capture range
        /// as boxed ints; a key or value of another boxed type makes the int casts below throw.
        /// </summary>
        private Hashtable xHysteresisLowTable = new Hashtable();
        private Hashtable xHysteresisHighTable = new Hashtable();
        /// <summary>
        /// Static fields initialize in text order before any instance exists, so this starts at
        /// dBStartLevel, (1300 / 13) * -1 = -100.
        /// </summary>
        private int selectedLevelTick = (dBStartLevel);
        private int selectedFrequencyTick = 125;
        private static int dBViewRange = 1300;
        private static int dBStartLevel = (dBViewRange / 13) * (-1);

        private const int frequencyLow = 125;
        private const int frequencyHigh = 8000;

        /// <summary>
        /// Gets the brush used to draw the text.
        /// </summary>
        public Brush TextBrush
        {
            get { return GetValue<Brush>(nameof(TextBrush)); }
            private set
            {
                // The brush is frozen only when the value actually changed, and a null brush fails
                // on Freeze, so callers must pass a real brush.
                if (SetValue(nameof(TextBrush), value))
                {
                    TextBrush.Freeze();
                }
            }
        }

        /// <summary>
        /// Gets or sets the size of the text.
        /// </summary>
        public double TextSize
        {
            get { return GetValue<double>(nameof(TextSize)); }
            set { SetValue(nameof(TextSize), value); }
        }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>The text.</value>
        public string Text
        {
            get { return GetValue<string>(nameof(Text)); }
            set { SetValue(nameof(Text), value); }
        }

        /// <summary>
        /// Gets or sets horizontalAlignment of the text.
        /// </summary>
        /// <value>horizontalAlignment of the text.</value>
        public HorizontalAlignment HorizontalAlignment
        {
            get { return GetValue<HorizontalAlignment>(nameof(HorizontalAlignment)); }
            set { SetValue(nameof(HorizontalAlignment), value); }
        }

        /// <summary>
        /// Gets or sets the view y.
        /// </summary>
        /// <value>The view y.</value>
        public double ViewY
        {
            get { return GetValue<double>(nameof(ViewY)); }
            set { SetValue(nameof(ViewY), value); }
        }

        /// <summary>
        /// Gets or sets the view x.
        /// </summary>
        /// <value>The view x.</value>
        public double ViewX
        {
            get { return GetValue<double>(nameof(ViewX)); }
            set { SetValue(nameof(ViewX), value); }
        }

        /// <summary>
        /// Gets or sets the point's.
        /// </summary>
        /// <value>The Position.</value>
        public List<GraphSymbolPoint> Points { get; set; }

        /// <summary>
        /// Converts the stored data position again, so the label follows the graph when an axis
        /// scale changes.
        /// </summary>
        public void UpdateConverters(IGraphViewConverter xConverter, IGraphViewConverter yConverter)
        {
            XConverter = xConverter;
            YConverter = yConverter;
            SetPosition(_vX, _vY);
        }

        /// <summary>
        /// Only stores the data position; ViewX and ViewY change on the next UpdateConverters call.
        /// </summary>
        public void SetFormatting(Brush textBrush, double symbolSize, double viewX, double viewY)
        {
            TextBrush = textBrush;
            TextSize = symbolSize;
            _vX = viewX;
            _vY = viewY;
            HorizontalAlignment = HorizontalAlignment.Left;
        }

        public void Reset()
        {
            Text = string.Empty;
        }

        public void SetLabel(Point position, bool snapCursorToGrid = false)
        {
            var frequency = XConverter.ConvertFromView(position.X);
            var level = YConverter.ConvertFromView(position.Y);

            if (snapCursorToGrid)
            {
                SnapCursorToGrid(frequency, level);
            }
            else
            {
                // The int casts truncate toward zero, so 1234.7 and -5.6 give "1234 Hz, -5 dB".
                Text = $"{((int)frequency)} Hz, {((int)level)} dB";
            }
        }

        private void SetPosition(double viewX, double viewY)
        {
            ViewX = XConverter.ConvertToView(viewX);
            ViewY = YConverter.ConvertToView(viewY);
        }

        public void SetTickMarks(DoubleCollection XAxisTicks, DoubleCollection YAxisTicks)
        {
            xAxisTicks = XAxisTicks;
            yAxisTicks = YAxisTicks;
        }

        /// <summary>
        /// Replaces the empty default tables; while they are empty, snapping falls back to tick
        /// 1000 and then throws when it unboxes that tick's missing bound.
        /// </summary>
        public void SetHysteresisTables(Hashtable xHystLowTable, Hashtable xHystHighTable)
        {
            xHysteresisLowTable = xHystLowTable;
            xHysteresisHighTable = xHystHighTable;
        }

        private void SnapCursorToGrid(double currentFrequency, double currentLevel)
        {
            // calulate selected tick first
            selectedFrequencyTick = CalculateNearestFrequencyTick(currentFrequency);
            // Detect the hysteresisCalculation
            var xHysteresisLow = XHysteresisLow(selectedFrequencyTick);
            var xHysteresisHigh = XHysteresisHigh(selectedFrequencyTick);
            // The nearest tick was chosen with these same bounds, so this rescan runs only when no
            // table range matched (the 1000 fallback) or the frequency is below 125 or above 8000.
            if (((currentFrequency < (selectedFrequencyTick - xHysteresisLow)) ||
                 (currentFrequency > (selectedFrequencyTick + xHysteresisHigh))) ||
                (currentFrequency < frequencyLow) || (currentFrequency > frequencyHigh))
            {
                // Every tick is tested against the widths of the first selected tick rather than
                // its own, and the last fitting tick wins; if none fits, the earlier choice stays.
                for (int index = 0; index < xAxisTicks.Count; index++)
                {
                    if ((currentFrequency >= (xAxisTicks[index] - xHysteresisLow)) &&
                        (currentFrequency <= (xAxisTicks[index] + xHysteresisHigh)))
                    {
                        selectedFrequencyTick = (int)xAxisTicks[index];
                    }
                }
            }

            selectedLevelTick = CalculateNearestLevelTick(currentLevel);
            var yHysteresisLow = YHysteresisLow();
            var yHysteresisHigh = YHysteresisHigh();
            // The level window runs from dBStartLevel to dBStartLevel + dBViewRange, that is from
            // -100 to 1200.
            if (((currentLevel < (selectedLevelTick - yHysteresisLow)) ||
                 (currentLevel > (selectedLevelTick + yHysteresisHigh))) ||
                (currentLevel < dBStartLevel) || (currentLevel > (dBStartLevel + dBViewRange)))
            {
                for (int index = 0; index < yAxisTicks.Count; index++)
                {
                    if ((currentLevel >= (yAxisTicks[index] - yHysteresisLow)) &&
                        (currentLevel <= (yAxisTicks[index] + yHysteresisHigh)))
                    {
                        selectedLevelTick = (int)yAxisTicks[index];
                    }
                }
            }
        }

        /// <summary>
        /// Returns the key whose range satisfies low &lt; f &lt;= high, or 1000 if none does; with
        /// overlapping ranges, the last match in Hashtable order wins. A key of 1000 with bounds
        /// 750 and 1500 captures 1200.
        /// </summary>
        private int CalculateNearestFrequencyTick(double currentFrequency)
        {
            var tempFrequencyTick = 1000;
            foreach (int freqKey in xHysteresisLowTable.Keys)
            {
                var yHysLow = (int)xHysteresisLowTable[freqKey];
                var yHysHigh = (int)xHysteresisHighTable[freqKey];
                if ((yHysLow < currentFrequency) && (currentFrequency <= yHysHigh))
                {
                    tempFrequencyTick = freqKey;
                }
            }
            return tempFrequencyTick;
        }

        /// <summary>
        /// Each tick captures levels in (tick - 30, tick + 30], and later ticks override earlier
        /// ones. With ticks 0, 50 and 100, a level of 42 gives 50; a level matching no tick gives
        /// 0.
        /// </summary>
        private int CalculateNearestLevelTick(double currentLevel)
        {
            var tempLevelTick = 0;
            for (int index = 0; index < yAxisTicks.Count; index++)
            {
                var yAxisTick = (int)yAxisTicks[index];
                var yHysLow = yAxisTick - 30;
                var yHysHigh = yAxisTick + 30;
                if ((yHysLow < currentLevel) && (currentLevel <= yHysHigh))
                {
                    tempLevelTick = yAxisTick;
                }
            }

            return tempLevelTick;
        }

        /// <summary>
        /// Turns the stored lower bound into a width below the tick: tick 1000 with bound 750 gives
        /// 250.
        /// </summary>
        private int XHysteresisLow(int selectedFreqTick)
        {
            return selectedFreqTick - (int)xHysteresisLowTable[selectedFreqTick];
        }

        /// <summary>
        /// Width above the tick: bound 1500 for tick 1000 gives 500.
        /// </summary>
        private int XHysteresisHigh(int selectedFreqTick)
        {
            return (int)xHysteresisHighTable[selectedFreqTick] - selectedFreqTick;
        }

        /// <summary>
        /// Fixed level width, equal to the 30 used in CalculateNearestLevelTick.
        /// </summary>
        private int YHysteresisLow()
        {
            return 30;
        }

        private int YHysteresisHigh()
        {
            return 30;
        }

        private string ConvertToKiloString(int value)
        {
            if (Math.Abs(value) >= 1000)
            {
                return $"{value / 1000.0}k";
            }
            else
            {
                return string.Format("{0:0}", value);
            }
        }
    }
}
