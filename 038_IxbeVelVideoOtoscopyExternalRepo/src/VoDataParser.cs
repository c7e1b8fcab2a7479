/*
 * Turns a VideoOtoscopyData record into a VideoOtoscopyTest. VoDataParser hands the record to
 * VideoOtoscopyImageParser, which builds one VideoOtoscopyImage per source image, and MarkerParser
 * parses each image's drawing string into the model's marker list. The marker enum conversions
 * return the same-named member for each listed value. Any other value is reported through
 * IDebug.Fail and replaced by a default, so parsing goes on. The same IDebug instance is passed
 * down through every level for that reporting.
 */
using IxbeVel.VideoOtoscopy.VideoOtoscopyModel.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using BriteMex.Plugin.Cam.Common;
using MarkerState = IxbeVel.VideoOtoscopy.VideoOtoscopyModel.Interface.MarkerState;
using MarkerSize = IxbeVel.VideoOtoscopy.VideoOtoscopyModel.Interface.MarkerSize;
using System.Collections.Generic;

namespace IxbeVel.VideoOtoscopy.ExternalReportingDataProvider
{
    /// <summary>
    /// Keeps the source record and debug service so that ParseVideoOtoscopyTest can build the test
    /// from them.
    /// </summary>
    internal class VoDataParser
    {
        private IDebug _debug;
        private VideoOtoscopyData _source;

        public VoDataParser(VideoOtoscopyData source, IDebug debug)
        {
            _source = source;
            _debug = debug;
        }

        #region Public Methods

        public VideoOtoscopyTest ParseVideoOtoscopyTest()
        {
            // The image list is filled in its constructor, so all images and their markers are
            // parsed before the test object is created.
            return new VideoOtoscopyTest(new VideoOtoscopyImageParser(_source,_debug));
        }

        #endregion
    }

    /// <summary>
    /// The list is populated entirely in the constructor, one entry per source image in source
    /// order.
    /// </summary>
    internal class VideoOtoscopyImageParser : List<VideoOtoscopyImage>
    {
        public VideoOtoscopyImageParser(VideoOtoscopyData source, IDebug debug)
        {
            foreach (var image in source.VideoOtoscopyDataImages)
            {
                // Date, Image and Comment pass through unchanged; only the Drawings string is
                // parsed.
                var item = new VideoOtoscopyImage(image.Date, image.Image, image.Comment, new MarkerParser(image.Drawings, debug));
                Add(item);
            }
        }
    }

    /// <summary>
    /// Builds the marker list from the suite's drawing string, converting each enum and point to
    /// the application's own types. The suite's drawings (758 MarkerState) hold the report model's
    /// marker enums, so the conversions check their values against the names mapped here.
    /// </summary>
    internal class MarkerParser : List<MarkerState>
    {
        public MarkerParser(string drawings, IDebug debug)
        {
            // The full name selects the suite's MarkerState parser, because the alias above makes
            // a bare MarkerState mean the model type.
            foreach (var markerState in BriteMex.Plugin.Cam.Common.MarkerState.GetMarkerStatesFromString(drawings))
            {
                // A missing ClickPoint becomes the default Point, so it is stored as a marker at
                // (0, 0).
                Add(new MarkerState(markerState.Id, ConvtertDirection(markerState.WedgeDirection,debug), markerState.Letter, ConvertClickPoint(markerState.ClickPoint.GetValueOrDefault()), ConvertMarkerSize(markerState.MarkerSize, debug), ConvertMarkerType(markerState.MarkerType,debug)));
            }
        }

        /// <summary>
        /// A value outside Full, Half and Quarter, such as an out-of-range integer cast to the
        /// enum, is reported and returned as Full.
        /// </summary>
        private MarkerType ConvertMarkerType(MarkerType markerType, IDebug debug)
        {
            switch (markerType)
            {
                case MarkerType.Full:
                    return MarkerType.Full;
                case MarkerType.Half:
                    return MarkerType.Half;
                case MarkerType.Quarter:
                    return MarkerType.Quarter;
            }
            debug.Fail("Unexpected value of markerType");
            return MarkerType.Full;
        }

        /// <summary>
        /// A value outside Large, Medium and Small is reported and returned as Large.
        /// </summary>
        private MarkerSize ConvertMarkerSize(MarkerSize markerSize, IDebug debug)
        {
            switch (markerSize)
            {
                case MarkerSize.Large:
                    return MarkerSize.Large;
                case MarkerSize.Medium:
                    return MarkerSize.Medium;
                case MarkerSize.Small:
                    return MarkerSize.Small;
            }
            debug.Fail("Unexpected value of markerSize");
            return MarkerSize.Large;
        }

        /// <summary>
        /// Copies X and Y unchanged; for example, Point(12.5, 40) becomes MarkerPoint(12.5, 40).
        /// </summary>
        private MarkerPoint ConvertClickPoint(System.Windows.Point clickPoint)
        {
            return new MarkerPoint(clickPoint.X, clickPoint.Y);
        }


        /// <summary>
        /// Only NoWedge, East, South and West are accepted; any other value is reported and
        /// returned as NoWedge.
        /// </summary>
        private Direction ConvtertDirection(Direction wedgeDirection, IDebug debug)
        {
            switch (wedgeDirection)
            {
                case Direction.NoWedge:
                    return Direction.NoWedge;
                case Direction.East:
                    return Direction.East;
                case Direction.South:
                    return Direction.South;
                case Direction.West:
                    return Direction.West;
            }
            debug.Fail("Unexpected value of wedgeDirection");
            return Direction.NoWedge;
        }
    }
}
