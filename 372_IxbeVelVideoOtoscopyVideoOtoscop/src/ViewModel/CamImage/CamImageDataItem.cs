/*
 * Builds one graph view model per ear from a pair of otoscopy images, each holding an image layer
 * followed by one shape layer per marker, and answers size, header, parent and comment queries
 * across both. The constructor always sets both items, even for a missing image, so later methods
 * can use them. InitializeSize gives them a starting size. SetEventHandlers subscribes to each
 * item's GraphSizeChanged, and each size change is then pushed to the same-ear graph of every
 * child table's current item. RemoveEventHandlers undoes this and drops the stored function.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using NorsaVel.GraphLibrary;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;
using IxbeVel.VideoOtoscopy.Interface;
using IxbeVel.VideoOtoscopy.VideoOtoscopyModel.Interface;
using IxbeVel.VideoOtoscopy.VideoOtoscopyPresentation.Interface;
using IxbeVel.VideoOtoscopy.VideoOtoscopyPresentation.SymbolProvider;
using IxbeVel.VideoOtoscopy.VideoOtoscopyPresentation.ViewModel.CamImage.Series;
using NorsaVel.WpfMvvm;
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.VideoOtoscopy.VideoOtoscopyPresentation.ViewModel.CamImage
{
    public class CamImageDataItem : ViewModelBase
    {
        #region Constructor

        public CamImageDataItem(VideoOtoscopyImage leftOtoscopyImage, VideoOtoscopyImage rightOtoscopyImage, double markerSize, string leftDateFormatter, string rightDateFormatter)
        {
            // The defaults are "{0}" for the date stamp, the date's default text, and "{0:t}" for
            // the time stamp, the culture's short time.
            if (leftDateFormatter == null) { leftDateFormatter = "{0}"; }
            if (rightDateFormatter == null) { rightDateFormatter = "{0:t}"; }

            // The left and right formatters feed DateStamp and TimeStamp, not the two ears, so
            // both ears share the same pair.
            LeftGraphItem = CreateItem(leftOtoscopyImage, markerSize, leftDateFormatter, rightDateFormatter, Ear.Left);
            RightGraphItem = CreateItem(rightOtoscopyImage, markerSize, leftDateFormatter, rightDateFormatter, Ear.Right);
        }

        #endregion

        #region Properties

        public GraphItem LeftGraphItem
        {
            get { return GetValue<GraphItem>(); }
            set { SetValue(value); }
        }

        public GraphItem RightGraphItem
        {
            get { return GetValue<GraphItem>(); }
            set { SetValue(value); }
        }

        #endregion

        #region Private Helpers

        private GraphItem CreateItem(VideoOtoscopyImage otoscopyImage, double markerSize, string leftDateFormater, string rightDateFormatter, Ear earState)
        {
            GraphItem graphItem = new GraphItem();
            graphItem.EarState = earState;
            // A null image still yields an item with its ear set, so either ear can be blank
            // without making a property null.
            if (otoscopyImage == null) { return graphItem; }

            graphItem.Comment = string.IsNullOrEmpty(otoscopyImage.Comment) ? string.Empty : otoscopyImage.Comment;
            // With "{0:t}" and a time of 14:05, the culture decides between "14:05" and "2:05 PM".
            graphItem.DateStamp = string.Format(leftDateFormater, otoscopyImage.Date);
            graphItem.TimeStamp = string.Format(rightDateFormatter, otoscopyImage.Date);

            CamImageSerieLayer camImageLayer = new CamImageSerieLayer();
            List<IGraphLayer> series = new List<IGraphLayer>();

            // GraphWidth is still the 370 default from the GraphItem constructor at this point, so
            // the axis range is worked out against that width.
            graphItem.AxisRange = camImageLayer.SetFormatting(otoscopyImage.Image, graphItem.GraphWidth);

            series.Add(camImageLayer);
            foreach (MarkerState marker in otoscopyImage.Markers)
            {
                // Each marker gets its own one-symbol list and its own shape layer, so the layer
                // count is one plus the number of markers.
                List<NorsaVel.GraphLibrary.Layers.Series.ISymbol> symbolList = new List<NorsaVel.GraphLibrary.Layers.Series.ISymbol>();
                XamlSymbolViewModel symbolViewModel = new XamlSymbolViewModel(marker, markerSize);

                VOSymbol symbolViewItem = new VOSymbol(marker.ClickPoint.X, marker.ClickPoint.Y, symbolViewModel);
                symbolList.Add(symbolViewItem);

                // The larger marker side sets the symbol size, so a 12 by 20 marker gives 20.
                CamImageMarkerShape shape = new CamImageMarkerShape { SymbolSize = Math.Max(symbolViewModel.MarkerHeight, symbolViewModel.MarkerWidth) };
                    shape.UseCenterConversion = (marker.MarkerType == MarkerType.LineMarker);
                shape.SetSymbols(symbolList);
                series.Add(shape);
            }

            graphItem.Series.AddRange(series);

            return graphItem;
        }

        #endregion
        /// <summary>
        /// Sizes of zero are ignored. For both ears the width is split, so 800 becomes 400 for each
        /// graph, and both items always get the same size.
        /// </summary>
        public void InitializeSize(double width, double height, Ear earState)
        {
            if (width.Equals(0) || height.Equals(0)) { return; }
            if (earState.Equals(Ear.Both))
            {
                width = width / 2.0;
            }
            LeftGraphItem.SetInitialSize(width, height);
            RightGraphItem.SetInitialSize(width, height);
        }

        /// <summary>
        /// Each call adds another subscription to each event, so it should be paired with
        /// RemoveEventHandlers.
        /// </summary>
        public void SetEventHandlers(Func<ICollection<IMultipageReportElement>> getChildrenFunc)
        {
            _getChildrenAction = getChildrenFunc;
            LeftGraphItem.GraphSizeChanged += LeftGraphItem_GraphSizeChanged;
            RightGraphItem.GraphSizeChanged += RightGraphItem_GraphSizeChanged;
        }

        public void RemoveEventHandlers()
        {
            _getChildrenAction = null;
            LeftGraphItem.GraphSizeChanged -= LeftGraphItem_GraphSizeChanged;
            RightGraphItem.GraphSizeChanged -= RightGraphItem_GraphSizeChanged;
        }

        private Func<ICollection<IMultipageReportElement>> _getChildrenAction = null;

        private void LeftGraphItem_GraphSizeChanged(object sender, GraphSizeChangedEventArgs e)
        {
            if (_getChildrenAction == null) { return; }
            // The function is called on every size change, so the children are read when the
            // resize happens.
            var children = _getChildrenAction();
            if (children == null) { return; }

            // Every child must be a TableViewModel, because foreach casts each element to that
            // type.
            foreach (TableViewModel tableViewModel in children)
            {
                // A child without a current item is skipped. The child graph runs its own size
                // rule and raises its own GraphSizeChanged.
                tableViewModel.CurrentItem?.LeftGraphItem.OverrideGraphSize(e.GraphWidth, e.GraphHeight);
            }
        }

        private void RightGraphItem_GraphSizeChanged(object sender, GraphSizeChangedEventArgs e)
        {
            if (_getChildrenAction == null) { return; }
            var children = _getChildrenAction();
            if (children == null) { return; }

            foreach (TableViewModel tableViewModel in children)
            {
                tableViewModel.CurrentItem?.RightGraphItem.OverrideGraphSize(e.GraphWidth, e.GraphHeight);
            }
        }

        public void UpdateShowHeader(bool value)
        {
            if (LeftGraphItem != null)
                LeftGraphItem.ShowHeader = value;
            if (RightGraphItem != null)
                RightGraphItem.ShowHeader = value;
        }

        public double GetHeight()
        {
            // The left graph's height wins whenever it is non-zero, and the right graph's height
            // is the fallback.
            if (LeftGraphItem != null)
            {
                if (!LeftGraphItem.GraphHeight.Equals(0))
                    return LeftGraphItem.GraphHeight;
            }
            if (RightGraphItem != null)
            {
                if (!RightGraphItem.GraphHeight.Equals(0))
                    return RightGraphItem.GraphHeight;
            }
            return 0;
        }

        public double GetWidth()
        {
            if (LeftGraphItem != null)
            {
                if (!LeftGraphItem.GraphWidth.Equals(0))
                    return LeftGraphItem.GraphWidth;
            }
            if (RightGraphItem != null)
            {
                if (!RightGraphItem.GraphWidth.Equals(0))
                    return RightGraphItem.GraphWidth;
            }
            return 0;
        }

        public void SetParentFlag(bool isParent)
        {
            if (LeftGraphItem != null)
                LeftGraphItem.IsParent = isParent;
            if (RightGraphItem != null)
                RightGraphItem.IsParent = isParent;
        }

        public string GetComments(IxbeVel.VideoOtoscopy.Interface.Ear earState)
        {
            switch (earState)
            {
                case IxbeVel.VideoOtoscopy.Interface.Ear.Left:
                    return LeftGraphItem?.Comment;

                case IxbeVel.VideoOtoscopy.Interface.Ear.Right:
                    return RightGraphItem?.Comment;

                case IxbeVel.VideoOtoscopy.Interface.Ear.Both:
                    string comment1 = LeftGraphItem?.Comment;
                    string comment2 = RightGraphItem?.Comment;

                    if (string.IsNullOrEmpty(comment1))
                    {
                        return comment2;
                    }
                    if (string.IsNullOrEmpty(comment2))
                    {
                        return comment1;
                    }
                    // The longer comment wins and the left one is kept on a tie, so "ok" and "wax"
                    // give "wax".
                    if (comment1.Length < comment2.Length)
                    {
                        return comment2;
                    }
                    return comment1;

                default:
                    return null;
            }
        }
    }
}
