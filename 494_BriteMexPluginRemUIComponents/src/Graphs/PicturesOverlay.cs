/*
 * Places one image marker per symbol point on the graph, at the point's frequency and at its
 * level, either in HL or converted to SPL for the parent's ear. The constructor loads each image
 * from a path under the install directory and keeps each marker's frequency and HL level. _Show
 * runs Update and then ShowWithinRange, which inserts a marker into the layers only while its y
 * lies strictly inside the graph's vertical range. inTheGraph_ records which markers are inserted,
 * so showing and hiding add or remove each one once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using BriteMex.BaseGraph;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Utility;
using CommonDataTypes = BriteMex.Plugin.Rem.DataTypes;

namespace BriteMex.Plugin.Rem.UI.Components.Graphs
{
    internal class PicturesOverlay : Graph.Overlay
    {
        /// <summary>
        /// Marker shapes, each holding a single point; index i pairs with layer key 75000 + i and
        /// with the same index in inTheGraph_ and Hz_.
        /// </summary>
        private PolyLineShape[] picture_;
        /// <summary>
        /// True while the marker at that index is in the graph layers.
        /// </summary>
        private bool[] inTheGraph_;

        private int[] Hz_;
        private Dictionary<GraphType, int[]> y_;
        private Data.Configuration.FittingDetailsSettings fittingDetails;

        public PicturesOverlay(Graph parent, CurveShapeType shapeType,
            ISymbolPoints definitionHL,
            Data.Configuration.GuiColors guiColors, Data.Configuration.ICommonView viewSettings)
            : base(parent, shapeType, guiColors, viewSettings)
        {
            int length = definitionHL.Count;
            picture_ = new PolyLineShape[length];
            inTheGraph_ = new bool[length];
            Hz_ = new int[length];
            y_ = new Dictionary<GraphType, int[]>() { { GraphType.SPL, new int[length] }, { GraphType.HL, new int[length] } };

            if (length > 0)
            {
                PolyLineShape polyLine;
                string baseDirectory = InstalledInfo.BaseDirectory;
                string path;
                int added = 0;
                for (int i = 0; i < definitionHL.Count; i++)
                {
                    polyLine = new PolyLineShape();
                    polyLine.Tag = new ShapeTag(shapeType);
                    polyLine.Volatile = false;
                    path = Path.Combine(baseDirectory, definitionHL[i].SymbolDefinition);
                    try
                    {
                        // The point is added before the image loads, so a missing file drops this
                        // shape and its point together; only FileNotFoundException is caught, and
                        // any other error leaves the constructor.
                        polyLine.Points.Add(new PointF(definitionHL[i].Frequency, Hl2Spl.HL2SPL(definitionHL[i].Frequency, definitionHL[i].Level, parent.Ear)));
                        System.Drawing.Image image = System.Drawing.Image.FromFile(path);
                        LinePointSymbol ps = new LinePointSymbol(image);
                        // Starts each image at half its pixel size, for example 40 by 30 pixels
                        // becomes 20 by 15, until Resize sets a square size.
                        ps.ImageSize = new SizeF(image.Width >> 1, image.Height >> 1);
                        polyLine.LinePointSymbol = ps;
                        Hz_[added] = definitionHL[i].Frequency;
                        y_[GraphType.SPL][added] = Hl2Spl.HL2SPL(definitionHL[i].Frequency, definitionHL[i].Level, parent.Ear);
                        y_[GraphType.HL][added] = definitionHL[i].Level;
                        inTheGraph_[added] = false;
                        picture_[added] = polyLine;
                        // added counts loaded markers and is the next free index, so entries stay
                        // packed even when files are skipped.
                        added++;
                    }
                    catch (FileNotFoundException exception)
                    {
                        OdsTrace.Instance.WriteError("Filename: " + exception.Message);
                    }
                }
                // Trims picture_, inTheGraph_ and Hz_ to the loaded count, since the other methods
                // take picture_.Length as the number of markers.
                if (added < length)
                {
                    System.Array.Resize(ref picture_, added);
                    System.Array.Resize(ref inTheGraph_, added);
                    System.Array.Resize(ref Hz_, added);
                }
            }

            OdsTrace.Instance.WriteVerbose("- Plugin.Rem.UI.Components.PicturesOverlay constructed");
        }

        protected override void _Show()
        {
            OdsTrace.Instance.WriteVerbose("- UI.Components.PicturesOverlay.Show()");

            // Update must run first because ShowWithinRange tests the y that Update writes into
            // each marker.
            Update();
            if (picture_.Length != 0)
            {
                ShowWithinRange(parent.MinY, parent.MaxY);
            }
        }

        protected override void _Hide()
        {
            OdsTrace.Instance.WriteVerbose("- UI.Components.PicturesOverlay.Hide()");
            int length = picture_.Length;
            if (length > 0)
            {
                do
                {
                    length--;
                    if (inTheGraph_[length])
                    {
                        inTheGraph_[length] = false;
                        layers.Remove((uint)(75000 + length));
                    }
                }
                while (length > 0);
            }
        }

        public void Update()
        {
            int length = picture_.Length;
            if (length > 0)
            {
                PointF push = new PointF();
                int[] levels = y_[GraphType.HL];
                do
                {
                    length--;
                    push.X = Hz_[length];
                    // Always reads the stored HL level; any scale other than HL gets it converted
                    // with Hl2Spl for the parent's ear.
                    push.Y = (ViewSettings.ViewModeScale == GraphType.HL) ? (float)levels[length] : (float)Hl2Spl.HL2SPL(Hz_[length], levels[length], parent.Ear);
                    // Overwrites the marker's only point, so repeated calls never add points.
                    picture_[length].Points[0] = push;
                }
                while (length > 0);
            }
        }

        private void ShowWithinRange(int min_cB, int max_cB)
        {
            int length = picture_.Length;
            uint index = (uint)length;
            if (index > 0)
            {
                do
                {
                    index--;
                    int y = (int)picture_[index].Points[0].Y;
                    // Bounds are exclusive: with a range of 0 to 1200, a marker at exactly 0 or
                    // 1200 is taken out.
                    if ((y < max_cB) && (y > min_cB))
                    {
                        // The flag keeps a marker from being inserted twice under the same key.
                        if (!inTheGraph_[index])
                        {
                            inTheGraph_[index] = true;
                            layers.Insert(75000u + index, picture_[index]);
                        }
                    }
                    else if (inTheGraph_[index])
                    {
                        inTheGraph_[index] = false;
                        layers.Remove(75000u + index);
                    }
                }
                while (index > 0);
            }
        }

        public override void UpdateOverlay(CommonDataTypes.Ear ear, Data.StateStore.IHasCurves hasCurves, Data.Configuration.FittingDetailsSettings fittingDetails, float penFactor)
        {
            // Only stores the settings; markers move on the next Update or show.
            this.fittingDetails = fittingDetails;
        }

        public override void Resize(int height)
        {
            if (picture_ != null)
            {
                if (picture_.Length == 0)
                {
                    return;
                }
                // Square symbol of one twelfth of the graph height, for example 20 by 20 for a
                // height of 240.
                float size = ((float)height) / 12f;
                for (int i = 0; i < picture_.Length; i++)
                {
                    picture_[i].LinePointSymbol.ImageSize = new SizeF(size, size);
                }
            }
        }

        public override void Dispose()
        {
            if (picture_ != null)
            {
                foreach (PolyLineShape shape in picture_)
                {
                    shape.Dispose();
                }
                // Nulling the array turns a repeated Dispose and later Resize calls into no-ops.
                picture_ = null;
            }
        }
    }
}
