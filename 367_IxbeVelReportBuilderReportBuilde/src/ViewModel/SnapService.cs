/*
 * Snaps designer coordinates to a grid and to the page edges and margins of the current report
 * document. It keeps two ascending lists of x and y snap positions. The lists are rebuilt from the
 * page size and margins when the current document changes, or when a size or margin event arrives
 * for the tracked document. The public methods look up the nearest point, or the nearest point
 * strictly before or after a coordinate. With no document the lists are empty and every method
 * returns its input.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.Messages;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    [RegisterType(typeof(ISnapService))]
    public class SnapService : ISnapService
    {
        /// <summary>
        /// Grid spacing, in the same units as page width and height.
        /// </summary>
        private const double GRIDWIDTH = 10;

        private readonly ICurrentReportDocument _currentReportDocument;
        private readonly IGUIMessenger _messenger;
        private double _pageWidth;
        private double _pageHeight;
        private double _pageMarginTop;
        private double _pageMarginLeft;
        private double _pageMarginBottom;
        private double _pageMarginRight;

        private readonly List<double> _xSnapPoints;
        private readonly List<double> _ySnapPoints;
        /// <summary>
        /// Id of the document the page values came from; size and margin events for other documents
        /// are ignored.
        /// </summary>
        private ReportDocumentModelId _reportDocumentModelId;

        public SnapService(ICurrentReportDocument currentReportDocument, IGUIMessenger messenger)
        {
            _currentReportDocument = currentReportDocument;
            _messenger = messenger;

            messenger.Register<ReportPageSizeSetEvent>(this, HandleReportPageSizeSet);
            messenger.Register<ReportPageMarginSetEvent>(this, HandleReportPageMarginSet);
            messenger.Register<CurrentReportDocumentChangedNotification>(this, HandleCurrentReportDocumentChanged);

            _xSnapPoints = new List<double>();
            _ySnapPoints = new List<double>();
            // Runs after the lists are created, because UpdateSnapPoints clears and fills them.
            UpdateReportSizes();
        }

        public Point GetSnappedCoordinates(Point originalCoordinates)
        {
            // X and y snap independently, each against its own list and page extent.
            var x = FindClosestSnapPoint(originalCoordinates.X, _xSnapPoints, _pageWidth);
            var y = FindClosestSnapPoint(originalCoordinates.Y, _ySnapPoints, _pageHeight);
            return new Point(x, y);
        }

        public double SnapUp(double yCoordinate)
        {
            // Snapping up moves to a smaller y, so this uses the point before.
            return FindClosestSnapPointBefore(yCoordinate, _ySnapPoints, _pageHeight);
        }

        public double SnapDown(double yCoordinate)
        {
            return FindClosestSnapPointAfter(yCoordinate, _ySnapPoints, _pageHeight);
        }

        public double SnapLeft(double xCoordinate)
        {
            return FindClosestSnapPointBefore(xCoordinate, _xSnapPoints, _pageWidth);
        }

        public double SnapRight(double xCoordinate)
        {
            return FindClosestSnapPointAfter(xCoordinate, _xSnapPoints, _pageWidth);
        }
        
        void HandleCurrentReportDocumentChanged(CurrentReportDocumentChangedNotification ev)
        {
            // Sizes are reloaded only when the notification refers to the document currently held.
            if (ev.CurrentReportDocumentId == _currentReportDocument.Id)
            {
                UpdateReportSizes();
            }
        }

        private void HandleReportPageSizeSet(ReportPageSizeSetEvent ev)
        {
            if (_reportDocumentModelId == ev.ReportModelId)
            {
                _pageWidth = ev.Width;
                _pageHeight = ev.Height;
                UpdateSnapPoints();
            }
        }

        private void HandleReportPageMarginSet(ReportPageMarginSetEvent ev)
        {
            if (_reportDocumentModelId == ev.ReportModelId)
            {
                _pageMarginLeft = ev.Left;
                _pageMarginTop = ev.Top;
                _pageMarginRight = ev.Right;
                _pageMarginBottom = ev.Bottom;
                UpdateSnapPoints();
            }
        }

        private void UpdateReportSizes()
        {
            // With no document the old sizes and id remain, but UpdateSnapPoints still clears both
            // lists.
            if (_currentReportDocument.ReportDocument != null)
            {
                _pageWidth = _currentReportDocument.ReportDocument.PageWidth;
                _pageHeight = _currentReportDocument.ReportDocument.PageHeight;
                _pageMarginTop = _currentReportDocument.ReportDocument.PageMarginTop;
                _pageMarginBottom = _currentReportDocument.ReportDocument.PageMarginBottom;
                _pageMarginLeft = _currentReportDocument.ReportDocument.PageMarginLeft;
                _pageMarginRight = _currentReportDocument.ReportDocument.PageMarginRight;
                _reportDocumentModelId = _currentReportDocument.ReportDocument.Id;
            }
            UpdateSnapPoints();
        }

        private void UpdateSnapPoints()
        {
            _xSnapPoints.Clear();
            _ySnapPoints.Clear();
            if (_currentReportDocument.ReportDocument != null)
            {
                var xset = new HashSet<double>();
                for (int i = 0; i < _pageWidth; i++)
                {
                    // i - i % 10 rounds down to a multiple of 10, and the added offset lines the
                    // grid up with the page's horizontal centre. Example: width 794 gives an
                    // offset of 397 % 10 = 7, so the grid points are 7, 17, … 797.
                    var whichone = (i - (i % GRIDWIDTH)) + (_pageWidth / 2 % GRIDWIDTH);
                    xset.Add(whichone);
                }
                // Adds the page edges, the inner margin lines and one grid step beyond each edge.
                // The HashSet drops duplicates, such as a margin that falls on a grid line.
                xset.Add(0);
                xset.Add(_pageWidth);
                xset.Add(_pageMarginLeft);
                xset.Add(_pageWidth - _pageMarginRight);
                xset.Add(_pageWidth + GRIDWIDTH);
                xset.Add(-GRIDWIDTH);
                _xSnapPoints.AddRange(xset.OrderBy(x => x));

                var yset = new HashSet<double>();
                for (int i = 0; i < _pageHeight; i++)
                {
                    // The vertical grid has no centring offset; height 1124 gives 0, 10, … 1120
                    // before the extra points.
                    var whichone = (i - (i % GRIDWIDTH));
                    yset.Add(whichone);
                }
                yset.Add(0);
                yset.Add(_pageHeight);
                yset.Add(_pageMarginTop);
                yset.Add(_pageHeight - _pageMarginBottom);
                yset.Add(_pageHeight + GRIDWIDTH);
                yset.Add(-GRIDWIDTH);
                _ySnapPoints.AddRange(yset.OrderBy(x => x));
            }
        }

        /// <summary>
        /// Returns the largest snap point strictly less than p, walking the ascending list until a
        /// point reaches p. Example: with points 380, 390 and 400, p 395 gives 390 and p 390 gives
        /// 380. If p is beyond maxValue or no point is smaller, p is returned.
        /// </summary>
        private double FindClosestSnapPointBefore(double p, List<double> snapPoints, double maxValue)
        {
            var closest = p;
            if (p <= maxValue)
            {
                foreach (var testp in snapPoints)
                {
                    if ((testp - p) >= 0)
                    {
                        break;
                    }
                    closest = testp;
                }
            }
            return closest;
        }

        /// <summary>
        /// Returns the first snap point strictly greater than p. Example: with points 380, 390 and
        /// 400, p 390 gives 400. If p is beyond maxValue or past the last point, it is returned
        /// unchanged.
        /// </summary>
        private double FindClosestSnapPointAfter(double p, List<double> snapPoints, double maxValue)
        {
            var closest = p;
            if (p <= maxValue)
            {
                foreach (var testp in snapPoints)
                {
                    if ((testp - p) > 0)
                    {
                        closest = testp;
                        break;
                    }
                }
            }
            return closest;
        }

        /// <summary>
        /// Only coordinates no more than one grid step outside the page are snapped. The list is
        /// ascending, so the distance falls and then rises, and the walk stops at the first point
        /// that is not closer. On a tie the lower point wins. Example: points 390 and 400 with p
        /// 395 give 390.
        /// </summary>
        private double FindClosestSnapPoint(double p, List<double> snapPoints, double maxValue)
        {
            var closest = p;
            if (p <= maxValue + GRIDWIDTH && p >= -GRIDWIDTH)
            {
                var distance = double.MaxValue;
                foreach (var testp in snapPoints)
                {
                    var thisdist = System.Math.Abs(testp - p);
                    if (thisdist >= distance)
                    {
                        break;
                    }
                    closest = testp;
                    distance = thisdist;
                }
            }
            return closest;
        }
    }
}
