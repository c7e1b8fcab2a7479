/*
 * Builds the severity bands of an overlay from configured boundaries, giving each band a grey fill
 * chosen by its sequence number, lightest at 1 (242) and darkest at 6 (132). Bands are added in
 * ascending sequence order whatever the input order. Clone gives a new list that holds the same
 * SeverityPoint references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using IxbeVel.Common.SeveritySettingsEditor.Interface;

namespace IxbeVel.Pmm.CommonPresentation
{
    public class SeverityOverlayPoints : List<SeverityPoint>, ISeverityPoints
    {
        public SeverityOverlayPoints()
        {
        }

        /// <summary>
        /// A null or empty array leaves the list empty, the same result as the parameterless
        /// constructor.
        /// </summary>
        public SeverityOverlayPoints(SeverityOverlayBoundary[] severityOverlayBoundaries)
        {
            if (severityOverlayBoundaries == null || severityOverlayBoundaries.Any() == false)
                return;

            // OrderBy is stable, so boundaries with equal sequence numbers keep their input order,
            // and each one still gets its own band.
            foreach (var boundary in severityOverlayBoundaries.OrderBy(a => a.SequenceNumber))
            {
                switch (boundary.SequenceNumber)
                {
                    case 1:
                        Add(new SeverityPoint(boundary.Headline, boundary.LowerBoundary, boundary.UpperBoundary, Color.FromRgb(242, 242, 242)));
                        break;
                    case 2:
                        Add(new SeverityPoint(boundary.Headline, boundary.LowerBoundary, boundary.UpperBoundary, Color.FromRgb(230, 230, 230)));
                        break;
                    case 3:
                        Add(new SeverityPoint(boundary.Headline, boundary.LowerBoundary, boundary.UpperBoundary, Color.FromRgb(216, 216, 216)));
                        break;
                    case 4:
                        Add(new SeverityPoint(boundary.Headline, boundary.LowerBoundary, boundary.UpperBoundary, Color.FromRgb(189, 189, 189)));
                        break;
                    case 5:
                        Add(new SeverityPoint(boundary.Headline, boundary.LowerBoundary, boundary.UpperBoundary, Color.FromRgb(164, 164, 164)));
                        break;
                    case 6:
                        Add(new SeverityPoint(boundary.Headline, boundary.LowerBoundary, boundary.UpperBoundary, Color.FromRgb(132, 132, 132)));
                        break;
                    // Any sequence number outside 1 to 6 throws. The partly filled instance is
                    // never returned, so one bad boundary makes the whole construction fail.
                    default:
                        throw new NotSupportedException("Unknown severity level found.");
                }
            }
        }

        /// <summary>
        /// Shallow copy: later changes to one list do not affect the other, but the two share the
        /// SeverityPoint items.
        /// </summary>
        public object Clone()
        {
            var result = new SeverityOverlayPoints();
            result.AddRange(this);
            return result;
        }
    }
}
