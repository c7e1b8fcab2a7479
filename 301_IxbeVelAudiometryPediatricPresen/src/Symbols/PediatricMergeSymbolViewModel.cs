/*
 * Builds the view model for one merged chart marker that shows several pediatric response symbols
 * together. The constructors that take response data first size the bounding box from the symbol
 * count. They then pick a background brush from the level and wrap each data item in a
 * PediatricSymbolViewModel kept in PediatricResponseSymbol. The constructor that takes ready-made
 * symbol view models only sizes the box and leaves the background brush unset. All properties go
 * through the base class GetValue/SetValue store so bindings can follow them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using NorsaVel.WpfMvvm;
using IxbeVel.Audiometry.ToneModel.Interface.Pediatric;

namespace IxbeVel.Audiometry.PediatricPresentation.Symbols
{
    public class PediatricMergeSymbolViewModel : ViewModelBase
    {
        /// <summary>
        /// Single-symbol form: passing NaN as the level makes SetSymbolBackgroundBrush choose a
        /// transparent background.
        /// </summary>
        public PediatricMergeSymbolViewModel(PediatricResponseSymbolData pediatricResponseSymbolData)
            : this(new[] { pediatricResponseSymbolData }, double.NaN)
        {
        }

        /// <summary>
        /// The level selects the background and the number of items selects the box size; the
        /// sequence is materialized here only so it can be counted.
        /// </summary>
        public PediatricMergeSymbolViewModel(IEnumerable<PediatricResponseSymbolData> pediatricResponseSymbols, double level)
        {
            var pediatricResponseSymbolDatas = pediatricResponseSymbols as PediatricResponseSymbolData[] ?? pediatricResponseSymbols.ToArray();
            CalculateMaxWidthOfMergeSymbols(pediatricResponseSymbolDatas.Count());
            SetSymbolBackgroundBrush(level);
            CreatePediatricSymbols(pediatricResponseSymbols);
        }

        /// <summary>
        /// Takes symbol view models built elsewhere, so no level is known and SymbolBackGroundBrush
        /// is never assigned.
        /// </summary>
        public PediatricMergeSymbolViewModel(PediatricSymbolViewModel[] pediatricResponseSymbol)
        {

            PediatricResponseSymbol = pediatricResponseSymbol;
            CalculateMaxWidthOfMergeSymbols(pediatricResponseSymbol.Count());
        }

        public double MaxWidthOfMergeSymbols
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public double MaxHeightOfMergeSymbols
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public SolidColorBrush SymbolBrush
        {
            get { return GetValue<SolidColorBrush>(); }
            set { SetValue(value); }
        }

        public SolidColorBrush SymbolBackGroundBrush
        {
            get { return GetValue<SolidColorBrush>(); }
            set { SetValue(value); }
        }

        public PediatricSymbolViewModel[] PediatricResponseSymbol
        {
            get { return GetValue<PediatricSymbolViewModel[]>(); }
            private set { SetValue(value); }
        }
        /// <summary>
        /// SINGLE_SYMBOL_SIZE also serves as the step that SetSymbolBackgroundBrush tests the level
        /// against.
        /// </summary>
        public const double SINGLE_SYMBOL_SIZE = 10;
        public const double MERGE_SYMBOL_MARGIN = 0.9;

        /// <summary>
        /// Maps the symbol count to fixed box sizes. For example, 3 symbols give 45 wide by 25.4
        /// high and 2 give 20.9 by 10.9. Counts of 10 or more, and also 0, fall to the default
        /// width of 85.
        /// </summary>
        private void CalculateMaxWidthOfMergeSymbols(int countofElement)
        {
            switch (countofElement)
            {
                case 1:
                    MaxWidthOfMergeSymbols = 10.9;
                    break;
                case 2:
                    MaxWidthOfMergeSymbols = 20.9;
                    break;
                case 3:
                    MaxWidthOfMergeSymbols = 45;
                    break;
                case 4:
                case 5:
                    MaxWidthOfMergeSymbols = 60;
                    break;
                case 6:
                case 7:
                    MaxWidthOfMergeSymbols = 75;
                    break;
                case 8:
                case 9:
                    MaxWidthOfMergeSymbols = 80;
                    break;
                default:
                    MaxWidthOfMergeSymbols = 85;
                    break;
            }

            // Only counts above two get the taller 25.4 box; zero, one or two keep 10.9.
            if (countofElement > 2)
                MaxHeightOfMergeSymbols = 25.4;
            else
                MaxHeightOfMergeSymbols = 10.9;
        }

        /// <summary>
        /// NaN means no level was given and yields a transparent background. A level that is a
        /// whole multiple of 10, such as 40, gives light green, and one such as 45 gives light
        /// gray.
        /// </summary>
        private void SetSymbolBackgroundBrush(double level)
        {
            if (double.IsNaN(level))
                SymbolBackGroundBrush = new SolidColorBrush(Colors.Transparent);
            else if (level % SINGLE_SYMBOL_SIZE == 0)
                SymbolBackGroundBrush = new SolidColorBrush(Colors.LightGreen);
            else
                SymbolBackGroundBrush = new SolidColorBrush(Colors.LightGray);
        }

        /// <summary>
        /// Builds one PediatricSymbolViewModel per data item, in input order, and replaces any
        /// earlier array.
        /// </summary>
        private void CreatePediatricSymbols(IEnumerable<PediatricResponseSymbolData> pediatricResponseSymbols)
        {
            var symbolData = pediatricResponseSymbols as PediatricResponseSymbolData[] ?? pediatricResponseSymbols.ToArray();
            PediatricResponseSymbol = new PediatricSymbolViewModel[symbolData.Count()];
            for (var symbolIndex = 0; symbolIndex < symbolData.Count(); symbolIndex++)
            {
                PediatricResponseSymbol[symbolIndex] = new PediatricSymbolViewModel(symbolData[symbolIndex]);
            }
        }
    }
}
