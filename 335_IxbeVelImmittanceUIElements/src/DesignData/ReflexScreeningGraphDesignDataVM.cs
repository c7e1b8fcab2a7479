/*
 * Supplies sample data for the reflex screening graph at design time, with a 678 tone frequency,
 * the left ear and four reflex shapes.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace IxbeVel.Immittance.UIElements.DesignData
{
    [ExcludeFromCodeCoverage]
    public class ReflexScreeningGraphDesignDataVM
        : ReflexScreeningGraphVM
    {
        public ReflexScreeningGraphDesignDataVM()
            : base(true, "No debug string")
        {
            // The converters are built for 460 by 93 before any shapes exist.
            DesignSize = new Size(460.0, 93.0);
            ProbeToneFrequency = 678;
            Ear = "Left";
            FillGraphWithData();
        }

        private Size _designSize;
        public Size DesignSize
        {
            get { return _designSize; }
            set
            {
                _designSize = value;
                UpdateAxisConverters(_designSize);
            }
        }

        void FillGraphWithData()
        {
            Shapes.Clear();
            for (int i = 0; i < 4; ++i)
            {
                var shape = new ReflexShapeDesignDataVM(i);
                Shapes.Add(shape);
                // IsSelected is set to false after each shape is added, which overrides the
                // selection that ReflexShapeDesignDataVM gives to the shape with i = 1.
                shape.IsSelected = false;
            }
        }
    }
}
