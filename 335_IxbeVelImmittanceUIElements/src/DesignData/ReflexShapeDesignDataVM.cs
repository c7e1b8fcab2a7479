/*
 * Supplies one sample reflex shape at design time. The int constructor sets labels, deflection and
 * a three-part stepped trace whose dip deepens with i, and it marks the stimulus span. The
 * parameterless constructor uses i = 1 and then attaches its own linear converters, so the shape
 * can be drawn without a parent graph.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using NorsaVel.GraphLibrary.Converters;

namespace IxbeVel.Immittance.UIElements.DesignData
{
    [ExcludeFromCodeCoverage]
    public class ReflexShapeDesignDataVM
        : ReflexShapeVM
    {
        public ReflexShapeDesignDataVM()
            : this(1)
        {
            double xMin = 0.0;
            double xMax = 12.0;
            double yMin = -0.15;
            double yMax = 0.05;
            // The X axis maps 0 to 12 onto 460 pixels, and the Y axis maps -0.15 to 0.05 onto 110
            // pixels.
            var xCon = new LinearGraphConverter(460, xMin, xMax, true, "No debug string");
            var yCon = new LinearGraphConverter(110, yMin, yMax, false, "No debug string");
            UpdateConverters(xCon, yCon);
        }

        /// <summary>
        /// For i = 2 the level text is "90", the deflection is 0.01 + 0.05 = 0.06 ("0.06"), and the
        /// dip sits at (1 + 2) * -0.025 = -0.075.
        /// </summary>
        public ReflexShapeDesignDataVM(int i)
            :base("No debug string")
        {
            this.SetFormatting(Brushes.Green, 1.0, null);
            StimulusLevelText = (80 + i * 5).ToString();
            StimulusTypeText = "1k";
            Deflection = 0.01 + i * 0.025;
            DeflectionString = Deflection.ToString("F2");
            IsSelected = i ==1;
            List<Point> values = new List<Point>();
            double begin = 0.2;
            double end = begin + 1.5;
            double totalDuration = end + 0.5;
            double levelVal = (1 + i) * -0.025;
            // The trace holds the baseline -0.010 before 0.2, the dip from 0.2 to 1.7, and -0.009
            // up to 2.2, in 0.02 steps.
            for (double time = 0; time < begin; time += 0.02)
            {
                values.Add(new Point(time, -0.010));
            }
            for (double time = begin; time < end; time += 0.02)
            {
                values.Add(new Point(time, levelVal));
            }
            for (double time = end; time < totalDuration; time += 0.02)
            {
                values.Add(new Point(time, -0.009));
            }
            ValuePoints = values;
            // The stimulus begin and end values match the dip edges, 0.2 and 1.7.
            StimBeginValue = begin;
            StimEndValue = end;
            TotalTime = totalDuration;
            DataEditable = true;
        }
    }
}
