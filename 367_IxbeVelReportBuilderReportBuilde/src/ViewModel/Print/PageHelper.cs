/*
 * Picks a printer page size for a requested page width and height, and picks the orientation.
 * GetPageMediaSize first looks for a capability whose width and height match within 0.01. Failing
 * that, it keeps only capabilities of the same paper standard as the default size, or all of them
 * when that standard is Other or the filter leaves none. From those it takes the smallest-area
 * size that holds the request, and falls back to the default size when none does.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Printing;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel.PageSetup;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel.Print
{
    public class PageHelper
    {
        public static PageMediaSize GetPageMediaSize(double width, double height, ReadOnlyCollection<PageMediaSize> capabilities, PageMediaSize defaultPageSize)
        {
            PageMediaSize bestFit = GetExactMatch(width, height, capabilities);

            if (bestFit == null)
            {
                PaperStandard defaultPaperStandard = PaperStandardLookup.Lookup(defaultPageSize.PageMediaSizeName);
                // The filter is lazy; it is evaluated by Any below and again while
                // GetMostSuitablePaper iterates.
                var filteredPaperQueue = defaultPaperStandard == PaperStandard.Other ? capabilities : capabilities.Where(x => PaperStandardLookup.Lookup(x.PageMediaSizeName) == defaultPaperStandard);
                if(!filteredPaperQueue.Any()) filteredPaperQueue = capabilities;
                bestFit = GetMostSuitablePaper(width, height, filteredPaperQueue);
            }
            
            // Reached only when no capability holds the requested size, so the caller's default
            // page size is used unchanged.
            if (bestFit == null) bestFit = defaultPageSize;
            return bestFit;
        }

        private static PageMediaSize GetExactMatch(double width, double height, ReadOnlyCollection<PageMediaSize> capabilities)
        {
            // The first match in capability order wins; sizes lacking either dimension are
            // skipped.
            return capabilities.FirstOrDefault(x => x.Height.HasValue && x.Width.HasValue && Equals(x.Height.Value, height) && Equals(x.Width.Value, width));
        }

        /// <summary>
        /// Tolerant comparison: 210.004 and 210.0 differ by 0.004 and count as equal. It hides the
        /// static object.Equals for double arguments inside this class.
        /// </summary>
        private static bool Equals(double a, double b)
        {
            return System.Math.Abs(a - b) < 0.01;
        }
        private static PageMediaSize GetMostSuitablePaper(double desiredWidth, double desiredHeight, System.Collections.Generic.IEnumerable<PageMediaSize> usableMediaSizes)
        {
            // Starting ceiling of 100,000,000; a size whose area is not below this is never
            // chosen.
            double minBestFitArea = Area(10000, 10000);
            PageMediaSize bestFit = null;

            foreach (var mediaSize in usableMediaSizes)
            {
                if (!mediaSize.Width.HasValue || !mediaSize.Height.HasValue) 
                    continue;

                double mediaWidth = mediaSize.Width.Value;
                double mediaHeight = mediaSize.Height.Value;

                // The paper must hold the request in both dimensions, without rotation.
                if (!(desiredWidth <= mediaWidth && desiredHeight <= mediaHeight))
                    continue;

                double mediaArea = Area(mediaWidth, mediaHeight);

                // A strict less-than keeps the earlier entry on equal areas. For a 100x150
                // request, 100x200 (area 20000) loses to 120x160 (area 19200).
                if (!(mediaArea < minBestFitArea ))
                    continue;

                minBestFitArea = mediaArea;
                bestFit = mediaSize;
            }

            return bestFit;
        }

        private static double Area(double width, double heigth)
        {
            return width * heigth;
        }

        public static PageOrientation GetPageOrientation(double width, double height)
        {
            PageOrientation result = PageOrientation.Portrait;
            // A square page stays Portrait.
            if (width > height) result = PageOrientation.Landscape;
            return result;
        }
    }
}
