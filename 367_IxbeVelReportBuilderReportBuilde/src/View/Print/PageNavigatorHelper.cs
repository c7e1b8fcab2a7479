using System;

namespace IxbeVel.ReportBuilder.ReportBuilder.View.Print
{
    /// <summary>
    /// Contains helper methods for navigating pages when the pages are represented as one long scrolling list.
    /// </summary>
    public static class PageNavigatorHelper
    {
        #region Constants

        /// <summary>
        /// What the limit of how much the view should "hop" around at most when constantly pressing the "Next Page" button.
        /// </summary>
        private const Double ACTUALSIZE_HYSTERESIS = 0.5;

        #endregion Constants

        #region Public Methods

        /// <summary>
        /// Computes the offset to scroll (in pixels) to move the next page to the beginning of the ScrollViewer.
        /// </summary>
        /// <param name="numberOfPages">The number of pages currently in the list.</param>
        /// <param name="extentHeight">The full length of the scroll pane.</param>
        /// <param name="currentOffset">The location of the current scrolling position in the entire scrollable list.</param>
        /// <returns>The new offset that needs to be scrolled to to bring the next page to the beginning.</returns>
        public static Double MoveToNextPage(int numberOfPages, Double extentHeight, Double currentOffset)
        {
            // All pages are taken to be the same height, e.g. 3000 extent over 3 pages gives 1000
            // per page. Zero pages divides by zero here.
            Double pageSize = extentHeight / numberOfPages;

            Double newOffset = CalculateNextPageHeight(currentOffset, pageSize);

            // if we don't go anywhere, it could be because we are "stuck", if so, recalculate by nudging
            // the offset a bit to get "away" from the anchor.
            if (IsValueApproxSame(newOffset, currentOffset))
            {
                currentOffset += ACTUALSIZE_HYSTERESIS;
                newOffset = CalculateNextPageHeight(currentOffset, pageSize);
            }

            return newOffset;
        }

        private static Double CalculateNextPageHeight(Double currentOffset, Double pageSize)
        {
            return GetCurrentPageOffset(currentOffset, pageSize) + pageSize;
        }

        /// <summary>
        /// Computes the offset to scroll (in pixels) to move the previous page to the beginning of the ScrollViewer.
        /// </summary>
        /// <param name="numberOfPages">The number of pages currently in the list.</param>
        /// <param name="extentHeight">The full length of the scroll pane.</param>
        /// <param name="currentOffset">The location of the current scrolling position in the entire scrollable list.</param>
        /// <returns>The new offset that needs to be scrolled to to bring the previous page to the beginning.</returns>
        public static Double MoveToPreviousPage(int numberOfPages, Double extentHeight, Double currentOffset)
        {
            Double pageSize = extentHeight / numberOfPages;

            Double newOffset = GetCurrentPageOffset(currentOffset, pageSize);

            // if we don't go anywhere, we are already at the start of a page, so move one full page back
            if (IsValueApproxSame(newOffset, currentOffset))
            {
                // At a page start already, so step back a whole page; at offset 0 this gives a
                // negative result.
                newOffset = newOffset - pageSize;
            }

            return newOffset;
        }

        private static Double GetCurrentPageOffset(Double currentOffset, Double pageSize)
        {
            // Rounds down to the start of the page holding the offset, e.g. 2350 with 1000 per
            // page gives 2000.
            return currentOffset - (currentOffset % pageSize);
        }

        /// <summary>
        /// Determines if two Doubles are same, but with hysteresis of ACTUALSIZE_HYSTERESIS around them 
        /// </summary>
        private static Boolean IsValueApproxSame(Double value, Double oldValue)
        {
            // Strict bounds: the values count as the same only when they differ by less than 0.5.
            return ((oldValue + ACTUALSIZE_HYSTERESIS) > value) && (value > (oldValue - ACTUALSIZE_HYSTERESIS));
        }
        #endregion Public Methods
    }
}
