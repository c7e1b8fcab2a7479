/*
 * Hands out curve legends keyed by timestamp and shares a limited set of colours among them. Free
 * colour indexes sit in colorsAvailable: GetLegend and RegisterLegend take one out, and
 * ReleaseLegend puts it back, while LegendsInUse maps each timestamp to its legend.
 * measurementIndex numbers the legends that are created or registered, so their text can show 1,
 * 2, 3 and so on. When no index is free, ColorFromIndex may turn the fallback index into dark
 * gray.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using BriteMex.Plugin;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore
{
    class CurveLegendHandler
    {
        private readonly ICurveColors curveColors;
        /// <summary>
        /// Boxed int colour indexes; the first entry is the next one handed out.
        /// </summary>
        ArrayList colorsAvailable = new ArrayList();
        /// <summary>
        /// A SortedList keyed by DateTime, so the int indexer returns legends in timestamp order.
        /// </summary>
        SortedList LegendsInUse = new SortedList();
        int measurementIndex;
        int maxLegends = 1;

        /// <summary>
        /// A maxLegends below 1 is raised to 1. The pool starts with every index of curveColors, 0
        /// to length - 1, not 0 to maxLegends - 1 as after ResetLegendCreator.
        /// </summary>
        internal CurveLegendHandler(int maxLegends, ICurveColors curveColors)
        {
            this.maxLegends = maxLegends;
            this.curveColors = curveColors;
            if (maxLegends < 1) { this.maxLegends = 1; }
            for (int i = 0; i < curveColors.length; i++)
            {
                colorsAvailable.Add(i);
            }
        }

        /// <summary>
        /// The freed index goes to the end of the pool, so it is reused only after those already
        /// free. The legend object itself is only relabelled.
        /// </summary>
        internal void ReleaseLegend(CurveLegend legend)
        {
            if (legend == null) { return; }
            colorsAvailable.Add(legend.ColorIndex);
            LegendsInUse.Remove(legend.Timestamp);
            legend.LegendText = "Deleted Curve";
        }

        /// <summary>
        /// Returns gray when there is no colour table and dark gray for an index past its end.
        /// </summary>
        Color ColorFromIndex(int index)
        {
            if (curveColors == null)
            {
                return Color.Gray;
            }
            if (index >= curveColors.length)
            {
                return Color.DarkGray;
            }
            return curveColors[index];
        }

        /// <summary>
        /// Throws ArgumentException when no legend has this timestamp, because the SortedList
        /// indexer returns null for a missing key.
        /// </summary>
        internal void SetLegendText(DateTime timeStamp, string newText)
        {
            CurveLegend legend = (CurveLegend)LegendsInUse[timeStamp];
            if (legend == null)
                throw new ArgumentException();
            legend.LegendText = newText;
        }

        /// <summary>
        /// The monaural format is chosen when the converted left level or the raw right level is
        /// int.MinValue, the value GetLegend leaves for an ear without a curve. In that case the
        /// right ear is named only when the raw left level is int.MinValue. The displayed number is
        /// measurementIndex + 1, so the first legend reads 1.
        /// </summary>
        string FormatText(DateTime timeStamp, int measurementIndex, int referenceLevelLeft, int referenceLevelRight,string soundSource)
        {
            var localizer = OdsResourceManager.Instance;

            string leftString = localizer.GetString("strLegendEarLeft");
            string rightString = localizer.GetString("strLegendEarRigth");

            string retVal = string.Empty;

            int leftDb = (int) TonePoint.DoubleLevel(referenceLevelLeft);
            int rightDb = (int) TonePoint.DoubleLevel(referenceLevelRight);

            if (((leftDb == int.MinValue) || (referenceLevelRight == int.MinValue)))
            {

                string formatString = localizer.GetString("strLegendFormatStringMonaural");

                string earString;
                int db;
                if (referenceLevelLeft == int.MinValue)
                {
                    earString = rightString;
                    db = rightDb;
                }
                else
                {
                    earString = leftString;
                    db = leftDb;
                }

                retVal = string.Format(formatString,measurementIndex+1, earString, db, soundSource);
            }
            else
            {
                string formatString = localizer.GetString("strLegendFormatStringBinaural");
                retVal = string.Format(formatString, measurementIndex + 1, leftString, leftDb, rightString, rightDb, soundSource);
            }

            return retVal;
        }

        /// <summary>
        /// Builds the legend text from the FftCurves of one or both ears and returns
        /// the legend for the timestamp.
        /// </summary>
        /// <param name="timeStamp"> Timestamp of the curve Legend referate</param>
        /// <param name="ear1"> FftCurves of one ear, or null. </param>
        /// <param name="ear2"> FftCurves of one ear, or null. </param>
        /// <returns> CurveLegend or null </returns>
        internal CurveLegend GetLegend(DateTime timeStamp, FftCurves ear1, FftCurves ear2)
        {
            // Int32.MinValue marks an ear for which no curves were given.
            int leftDb = Int32.MinValue;
            int rightDb = Int32.MinValue;
            string soundSource = null;

            if (ear1 != null)
            {
                if (ear1.Ear == EarStates.Left)
                {
                    leftDb = ear1.ReferenceLevel;
                }
                else
                {
                    rightDb = ear1.ReferenceLevel;
                }
                soundSource = ear1.SoundSource;
            }

            // If both arguments are for the same ear, ear2's level wins. The sound source comes
            // from ear2 whenever ear2 is given.
            if (ear2 != null)
            {
                if (ear2.Ear == EarStates.Left)
                {
                    leftDb = ear2.ReferenceLevel;
                }
                else
                {
                    rightDb = ear2.ReferenceLevel;
                }
                soundSource = ear2.SoundSource;      
            }
            
            // The text uses the counter before GetLegend(string) raises it for a new legend: the
            // first legend gets index 0, shown as 1. When the timestamp already has a legend, its
            // text is rebuilt with the current counter.
            string legendText = this.FormatText(timeStamp, measurementIndex, leftDb, rightDb,soundSource);
            return GetLegend(timeStamp, legendText);
        }

        /// <summary>
        /// Return a legend with the specified timestamp. If legend exist, newText replace the
        /// Legend text for the corresponding Legend, hereby resulting in an update.
        /// If the Legend doesn't exist the newText is atomatical converted to a legend, a 
        /// suitable color is assigned and it is inserted in the HandlerTable.
        /// </summary>
        /// <param name="timeStamp">Specifices if it exist, or the TimeStamp for a newly created Legend </param>
        /// <param name="newText">Contain the text to update or write to a Legend.</param>
        /// <returns></returns>
        internal CurveLegend GetLegend(DateTime timeStamp, String newText)
        {
            // An existing legend keeps its colour; only a non-null text replaces its own.
            CurveLegend retVal = (CurveLegend)LegendsInUse[timeStamp];
            if (retVal != null)
            {
                if (newText != null) { retVal.LegendText = newText; }
                return retVal;
            }

            // With no free colour, maxLegends is used as the index, and ColorFromIndex gives dark
            // gray if that index is past the colour table.
            int index = this.maxLegends;
            if (colorsAvailable.Count > 0)
            {
                index = (int)colorsAvailable[0];
                colorsAvailable.RemoveAt(0);
            }

            Color color = ColorFromIndex(index);

            retVal = new CurveLegend(index, color, newText, timeStamp);
            // The counter rises only when a new legend is created.
            measurementIndex++;
            LegendsInUse[timeStamp] = retVal;

            return retVal;
        }

        internal int Count
        {
            get
            {
                return LegendsInUse.Count;
            }
        }

        internal CurveLegend this[int index]
        {
            get
            {
                return (CurveLegend)LegendsInUse.GetByIndex(index);
            }
        }

        /// <summary>
        /// If a legend is already registered under the same timestamp, it takes the incoming text.
        /// It switches to the incoming colour index only when that index is free, and gives its old
        /// index back to the pool. A new legend raises measurementIndex past its own. If its index
        /// is taken, it gets the first free one, or keeps the taken one when none is free, and its
        /// colour is recomputed from the index.
        /// </summary>
        internal CurveLegend RegisterLegend(CurveLegend legend)
        {
            if (legend == null) { return legend; }
            CurveLegend registerLegend = (CurveLegend)LegendsInUse[legend.Timestamp];
            if (registerLegend != null)
            {
                registerLegend.LegendText = legend.LegendText;

                if (colorsAvailable.IndexOf(legend.ColorIndex) >= 0)
                {
                    colorsAvailable.Add(registerLegend.ColorIndex);
                    registerLegend.ColorIndex = legend.ColorIndex;
                    registerLegend.Color = this.ColorFromIndex(registerLegend.ColorIndex);
                    colorsAvailable.Remove(registerLegend.ColorIndex);
                }
                return registerLegend;
            }

            if (legend.MeasurementIndex >= measurementIndex)
            {
                measurementIndex = legend.MeasurementIndex+1;
            }
            
            if (colorsAvailable.IndexOf(legend.ColorIndex) < 0)
            {
                if (colorsAvailable.Count > 0)
                {
                    legend.ColorIndex = (int)colorsAvailable[0];
                }
            }
            legend.Color = this.ColorFromIndex(legend.ColorIndex);
            // Removes the first matching index from the pool, if it is there.
            colorsAvailable.Remove(legend.ColorIndex);

            this.LegendsInUse[legend.Timestamp] = legend;
            return legend;
        }
        
        /// <summary>
        /// Refills the pool with 0 to maxLegends - 1 and restarts numbering at 0; legends in
        /// LegendsInUse stay registered and keep their indexes.
        /// </summary>
        internal void ResetLegendCreator()
        {
              colorsAvailable.Clear();
              for (int i = 0; i < maxLegends; i++)
              {
                    colorsAvailable.Add(i);
              }
              measurementIndex = 0;
        }
    }
}
