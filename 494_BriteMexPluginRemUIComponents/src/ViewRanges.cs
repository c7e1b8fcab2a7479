namespace BriteMex.Plugin.Rem.UI.Components
{
    #region Usings

    using System;
    using System.Collections.Generic;

    using BriteMex.Plugin.Rem.Data.Configuration;
    using BriteMex.Plugin.Rem.UI.Components.Graphs;

    #endregion

    /// <summary>
    /// Picks a common Y range for a set of graphs. The value -short.MaxValue is used throughout as
    /// the "not set" marker for limits.
    /// </summary>
    public class ViewRanges
    {
        private static Dictionary<Types.ViewRange, ViewRangeSpecification> viewRanges;

        /// <summary>
        /// Get a suitable common view range for the supplied graphs given the current view settings.
        /// </summary>
        /// <param name="graphs">
        /// A list of visible graphs to find a suitable view range for.
        /// </param>
        /// <param name="keepView">
        /// If true, try to keep the user selected view range (if any).
        /// If false, ignore users selected view range ('Auto range')
        /// </param>
        /// <param name="growOnly">
        /// If true, the returned specification must not get smaller.
        /// </param>
        /// <returns>
        /// If keepView is true and there already is a common view range, that view ange is returned if one of
        /// the following is true:
        /// 1 - View range is a user selection
        /// 2 - View range fit the data optimally
        /// 3 - There is no optimal fit, just return current, as it is enough room for the data and we don't want the curve to jump.
        /// If (keepView is true and current is not suitable) or keepView is false:
        /// Find the best view range options of all available ranges limited by growOnly:
        /// 1 - View range fit the data optimally
        /// 2 - Minimize the additional view range used (number of dB outside needed view)
        /// 3 - Prefer the smallest range to minimize the resolution of the data.
        /// If the growOnly logic discards all options, just use 'Max range'
        /// </returns>
        public static ViewRangeSpecification GetViewRange(List<Graph> graphs, bool keepView, bool growOnly)
        {
            // A null or empty list throws an exception instead of returning a default.
            if ((graphs == null) || (graphs.Count == 0))
            {
                throw new ArgumentException("GetViewRange(): No graph(s) to get view range for.");
            }

            // Get common view settings
            var viewSettings = GetCommonViewSettings(graphs);

            // Handle Fixed view range
            if (GetSelectedViewRangeFromOptions(viewSettings) != Types.ViewRange.AutoRange)
            {
                // A fixed user selection is returned straight from the table, ignoring the data,
                // keepView and growOnly.
                return GetAll[GetSelectedViewRangeFromOptions(viewSettings)];
            }

            // Get current view range (if any)
            var currentViewRange = keepView ? GetCommonCurrentViewRange(graphs, viewSettings) : null;
            
            // Get extremes
            var extremes = GetExtremes(graphs);
            
            if (extremes.Valid)
            {
                // Get supported view ranges
                var supportedViewRanges = GetSupportedViewRangeSpecifications(viewSettings);
                
                // Sort by range size and then by minimum value. This is a good base for trying to find a good view range
                // as it means:
                // 1 - Downsizing will first find the smallest possible fit, 
                // 2 - Upsizing works better even if the data do more or less not fit.
                SortByLengthAndMin(supportedViewRanges);
                
                ViewRangeSpecification bestCandidate = null;
                // -short.MaxValue marks "no rating yet". Ratings are sums of non-negative amounts,
                // so a real rating never equals it.
                var bestRating = -short.MaxValue;
                for (var i = 0; i < supportedViewRanges.Count; i++)
                {
                    // With growOnly set, ranges shorter than the current one are skipped. If every
                    // range is skipped, bestCandidate stays null and the current range is kept
                    // below.
                    if (!growOnly || (currentViewRange == null) || (supportedViewRanges[i].Length >= currentViewRange.Length))
                    {
                        // Rate fit
                        var outsideViewRange = OutsideOfViewRange(supportedViewRanges[i], extremes.Min, extremes.Max);
                        // Strict less-than keeps the earliest of equally rated ranges, which after
                        // sorting is the shortest one, then the one with the lowest minimum.
                        if ((outsideViewRange == 0) || (bestRating == -short.MaxValue) || (outsideViewRange < bestRating))
                        {
                            // Candidate is better
                            bestRating = outsideViewRange;
                            bestCandidate = supportedViewRanges[i];                       
                        }

                        // Abort on perfect score
                        if (outsideViewRange == 0)
                        {
                            break;
                        }
                    }
                }

                if (keepView && (currentViewRange != null))
                {
                    // Current view range is optimal or if equal, prefer to keep current.
                    var currentRating = OutsideOfViewRange(currentViewRange, extremes.Min, extremes.Max);
                    // The current range is kept when nothing qualified, or when it rates the same
                    // as the best candidate and has the same length, so the curve does not jump.
                    if ((bestCandidate == null) || ((bestRating == currentRating) && (currentViewRange.Length == bestCandidate.Length)))
                    {
                        // Keep current view range
                        bestCandidate = currentViewRange;
                        bestRating = currentRating;
                    }
                }

                // Return best view range specification
                return bestCandidate;
            }
            
            // No extremes found, then keep current view range (if any, and if keepView is true)
            if (keepView && (currentViewRange != null))
            {
                // Without data, an existing common range is kept rather than reset to the default.
                return currentViewRange;
            }

            // Use default view range
            return GetDefaultRange(viewSettings);
        }

        /// <summary>
        /// Every graph must share the very same ViewSettings instance (reference equality),
        /// otherwise an exception is thrown.
        /// </summary>
        private static ICommonView GetCommonViewSettings(List<Graph> graphs)
        {
            // Get common view settings
            for (var i = 0; i < graphs.Count - 1; i++)
            {
                if (!ReferenceEquals(graphs[i].ViewSettings, graphs[i + 1].ViewSettings))
                {
                    throw new ArgumentException("GetViewRange(): Mismatch in view settings for graphs.");
                }
            }

            var viewSettings = graphs[0].ViewSettings;
            if (viewSettings == null)
            {
                throw new NullReferenceException("GetViewRange(): Not possible to get view range when graph(s) does not have any view settings");
            }

            return viewSettings;
        }

        private static ViewRangeSpecification GetCommonCurrentViewRange(List<Graph> graphs, ICommonView viewSettings)
        {
            // Get current view range
            for (var i = 0; i < graphs.Count - 1; i++)
            {
                // A current range exists only if all graphs show identical MinY and MaxY.
                if ((graphs[i].MinY != graphs[i + 1].MinY) || (graphs[i].MaxY != graphs[i + 1].MaxY))
                {
                    // Not common
                    return null;
                }
            }

            if ((graphs[0].MinY == -short.MaxValue) || (graphs[0].MinY == -short.MaxValue))
            {
                // Not set
                return null;
            }

            // Current view range
            var currentViewRange = new ViewRangeSpecification(graphs[0].MinY, graphs[0].MaxY);

            // Verify that current view range is supported
            var supportedViewRanges = GetSupportedViewRangeSpecifications(viewSettings);
            // The current range counts only when it exactly matches a supported specification. The
            // new object is returned, not the table entry.
            foreach (var supportedViewRange in supportedViewRanges)
            {
                if ((supportedViewRange.Max == currentViewRange.Max) && (supportedViewRange.Min == currentViewRange.Min))
                {
                    return currentViewRange;
                }
            }

            return null;
        }

        /// <summary>
        /// Number of units the data extends past either end. Range 0..900 with data -50..950 gives
        /// 50 + 50 = 100. Data fully inside gives 0.
        /// </summary>
        private static int OutsideOfViewRange(ViewRangeSpecification specification, int min, int max)
        {
            return Math.Max(max - specification.Max, 0) + Math.Max(specification.Min - min, 0);
        }

        private class SortByLengthAndMinClass : IComparer<ViewRangeSpecification>
        {
            public int Compare(ViewRangeSpecification x, ViewRangeSpecification y)
            {
                // Orders by span first, then by minimum.
                var result = (x.Max - x.Min).CompareTo(y.Max - y.Min);
                if (result == 0)
                {
                    result = x.Min.CompareTo(y.Min);
                }

                return result;
            }
        }

        private static void SortByLengthAndMin(List<ViewRangeSpecification> list)
        {
            list.Sort(new SortByLengthAndMinClass());
        }

        /// <summary>
        /// Graphs without valid extremes are skipped. If none has any, the result stays invalid.
        /// </summary>
        private static Extremes GetExtremes(List<Graph> visibleGraphs)
        {
            var extremes = new Extremes();
            foreach (var graph in visibleGraphs)
            {
                var graphExtremes = graph.GetExtremes();
               
                // Update gathered extremes
                if (graphExtremes.Valid)
                {               
                    extremes.UpdateMinimumMaximum(graphExtremes.Min, graphExtremes.Max);
                }
            }

            return extremes;
        }

        /// <summary>
        /// Get selected view range according to current view settings
        /// </summary>
        /// <param name="viewSettings">
        /// Current view setting to find selected view range in.
        /// </param>
        /// <returns>
        /// The currently selected view range (if no case is match AutoRange is returned). 
        /// </returns>
        private static Types.ViewRange GetSelectedViewRangeFromOptions(ICommonView viewSettings)
        {
            // InSitu and dual-graph modes choose between the HL and SPL settings by scale. All
            // other modes use the gain setting.
            var mode = viewSettings.ViewMode;
            if ((mode == Types.ViewMode.InSitu) || (mode == Types.ViewMode.DualGraphMode))
            {
                if (viewSettings.ViewModeScale == Shared.Vsm.Types.GraphType.Hl)
                {
                    return viewSettings.Range.HlRange;
                }

                return viewSettings.Range.SplRange;
            }

            return viewSettings.Range.GainRange;
        }

        /// <summary>
        /// Get default view range if no information to find one exists (no curve to plot).
        /// </summary>
        /// <param name="viewSettings">
        /// Current view settings to find view range in.
        /// </param>
        /// <returns>
        /// The selected fix view range or a overall default specification if no fix range is selected.
        /// </returns>
        private static ViewRangeSpecification GetDefaultRange(ICommonView viewSettings)
        {
            var mode = viewSettings.ViewMode;
            if ((mode == Types.ViewMode.InSitu) || (mode == Types.ViewMode.DualGraphMode))
            {
                if (viewSettings.ViewModeScale == Shared.Vsm.Types.GraphType.Hl)
                {
                    return GetAll[Types.ViewRange.HL_neg200_to_700];
                }

                return GetAll[Types.ViewRange.Spl_0_to_900];
            }

            return GetAll[Types.ViewRange.HL_neg300_to_800];
        }

        /// <summary>
        /// Get the default view range for a miniature graph.
        /// </summary>
        public static ViewRangeSpecification GetMiniatureDefaultRange(ICommonView viewSettings)
        {
            var mode = viewSettings.ViewMode;
            if ((mode == Types.ViewMode.InSitu) || (mode == Types.ViewMode.DualGraphMode))
            {
                if (viewSettings.ViewModeScale == Shared.Vsm.Types.GraphType.Hl)
                {
                    return new ViewRangeSpecification(-100, 500);
                }

                return new ViewRangeSpecification(100, 700);
            }

            return new ViewRangeSpecification(-300, 300);
        }

        /// <summary>
        /// Keeps the span of the average range but starts it at -100. For example, 0..900 becomes
        /// -100..800.
        /// </summary>
        public static ViewRangeSpecification GetDeltaRange(ViewRangeSpecification averageRange)
        {
            var averageSpan = averageRange.Max - averageRange.Min;
            return new ViewRangeSpecification(-100, -100 + averageSpan);
        }

        /// <summary>
        /// Get an On Target view range centered around zero with the span of the average range.
        /// </summary>
        public static ViewRangeSpecification GetOnTargetRange(ViewRangeSpecification averageRange)
        {
            // Make On Target span equal to range range
            var averageSpan = averageRange.Max - averageRange.Min;

            // Calculate decimals to avoid rounding issues
            int remainder;
            // Worked example: span 900 gives remainder 100, so the range is -500..400. Span 800
            // gives remainder 0, so the range is -400..400. The span is preserved in both cases.
            Math.DivRem(averageSpan, 200, out remainder);

            return new ViewRangeSpecification((-1 * (averageSpan / 2)) - (remainder / 2), (averageSpan / 2) - (remainder / 2));
        }

        /// <summary>
        /// Return list of supported view ranges for the current view settings.
        /// </summary>
        private static List<ViewRangeSpecification> GetSupportedViewRangeSpecifications(ICommonView viewSettings)
        {
            List<ViewRangeSpecification> list = null;
            var mode = viewSettings.ViewMode;
            if ((mode == Types.ViewMode.InSitu) || (mode == Types.ViewMode.DualGraphMode))
            {
                if (viewSettings.ViewModeScale == Shared.Vsm.Types.GraphType.Hl)
                {
                    list = GetSelectionOfViewRanges(Types.HlViewRanges);
                }
                else
                {
                    list = GetSelectionOfViewRanges(Types.SplViewRanges);
                }
            }
            else
            {
                list = GetSelectionOfViewRanges(Types.GainViewRanges);
            }

            // Verify there are options to select from
            if ((list == null) || (list.Count < 0))
            {
                throw new Exception("At least one view range must be supported for auto range");
            }

            return list;
        }

        /// <summary>
        /// Built lazily on first use. Selections and defaults look up their keys here, so a key
        /// missing from this table fails there.
        /// </summary>
        private static Dictionary<Types.ViewRange, ViewRangeSpecification> GetAll
        {
            get
            {
                if (viewRanges == null)
                {
                    viewRanges = new Dictionary<Types.ViewRange, ViewRangeSpecification>
                                     {
                                         { Types.ViewRange.Spl_0_to_1400, new ViewRangeSpecification(0, 1400) },
                                         { Types.ViewRange.Spl_0_to_900, new ViewRangeSpecification(0, 900) },
                                         { Types.ViewRange.Spl_100_to_1000, new ViewRangeSpecification(100, 1000) },
                                         { Types.ViewRange.Spl_200_to_1100, new ViewRangeSpecification(200, 1100) },
                                         { Types.ViewRange.Spl_300_to_1000, new ViewRangeSpecification(300, 900) },
                                         { Types.ViewRange.Spl_300_to_1200, new ViewRangeSpecification(300, 1200) },
                                         { Types.ViewRange.Spl_400_to_1300, new ViewRangeSpecification(400, 1300) },
                                         { Types.ViewRange.Spl_500_to_1400, new ViewRangeSpecification(500, 1400) },
                                         { Types.ViewRange.Spl_600_to_1500, new ViewRangeSpecification(600, 1500) },
                                         
                                         { Types.ViewRange.HL_neg100_to_800, new ViewRangeSpecification(-100, 800) },
                                         { Types.ViewRange.HL_neg200_to_700, new ViewRangeSpecification(-200, 700) },
                                         { Types.ViewRange.HL_neg300_to_800, new ViewRangeSpecification(-300, 600) },

                                         { Types.ViewRange.HL_0_to_400, new ViewRangeSpecification(-100, 1200) }
                                     };
                }

                return viewRanges;
            }
        }

        /// <summary>
        /// Create a list based on provided ranges (kept in the same order).
        /// </summary>
        /// <param name="viewRanges">
        /// Ranges that shall be included in the list.
        /// </param>
        /// <returns>
        /// List of specifications.
        /// </returns>
        private static List<ViewRangeSpecification> GetSelectionOfViewRanges(List<Types.ViewRange> viewRanges)
        {
            var list = new List<ViewRangeSpecification>();

            // Add view ranges based on selection
            foreach (var viewRange in viewRanges)
            {
                try
                {
                    // AutoRange entries are left out because they have no specification. Any other
                    // missing key is rethrown as an ArgumentException naming the range.
                    if (viewRange != Types.ViewRange.AutoRange)
                    {
                        list.Add(GetAll[viewRange]);
                    }
                }
                catch
                {
                    throw new ArgumentException("View range = \"" + viewRange.ToString() + "\" is not defined in 'viewRanges'.");
                }
            }

            return list;
        }
    }

    /// <summary>
    /// Integer interval in which Length is Max minus Min. Only subclasses can change the limits.
    /// </summary>
    public class MinMaxClass
    {
        /// <summary>
        /// Minimum value
        /// </summary>
        private int min;

        /// <summary>
        /// Maximum value
        /// </summary>
        private int max;

        /// <summary>
        /// Setup basic values
        /// </summary>
        public MinMaxClass(int min, int max)
        {
            this.min = min;
            this.max = max;
        }

        public int Min
        {
            get
            {
                return this.min;
            }

            protected set
            {
                this.min = value;
            }
        }

        public int Max
        {
            get
            {
                return this.max;
            }

            protected set
            {
                this.max = value;
            }
        }

        public int Length
        {
            get
            {
                return this.max - this.min;
            }
        }
    }

    public class ViewRangeSpecification : MinMaxClass
    {
        /// <summary>
        /// Setup basic values
        /// </summary>
        public ViewRangeSpecification(int min, int max) : base(min, max)
        {
        }
    }

    /// <summary>
    /// Both limits start at the "not set" marker. Valid becomes true only once both have been set.
    /// </summary>
    public class Extremes : MinMaxClass
    {
        /// <summary>
        /// Setup basic values
        /// </summary>
        public Extremes() : base(-short.MaxValue, -short.MaxValue)
        {
        }

        /// <summary>
        /// True if extremes are valid
        /// </summary>
        public bool Valid
        {
            get
            {
                return (this.Min != -short.MaxValue) && (this.Max != -short.MaxValue);
            }
        }

        /// <summary>
        /// Marker inputs are ignored. The first real value replaces the marker, and later values
        /// only widen the interval: after (10, 50) then (0, 40), the result is 0..50.
        /// </summary>
        public void UpdateMinimumMaximum(int min, int max)
        {
            if (min != -short.MaxValue)
            {
                this.Min = Min == -short.MaxValue ? min : Math.Min(this.Min, min);
            }

            if (max != -short.MaxValue)
            {
                this.Max = Max == -short.MaxValue ? max : Math.Max(this.Max, max);
            }
        }
    }
}
