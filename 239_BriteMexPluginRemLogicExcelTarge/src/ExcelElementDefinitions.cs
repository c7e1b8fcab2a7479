/*
 * Maps each rule element to a cell on one of the workbook's sheets, and groups those cells into
 * named rectangular ranges, so callers can look up where each input value or output value sits.
 * The inherited dictionary holds the per-element definitions and the arrayDefinition table holds
 * each range's sheet, corner cells and access mode; both are filled once, at construction.
 * Loudness-scaling data repeats down its sheet in blocks 40 rows apart, so the constructor also
 * precomputes, for each loudness element and each movable loudness range, the rows it would use in
 * every block. Setting LoudnessDescretes_Cell picks one block by index, first moves the five
 * movable loudness ranges onto it, then moves their elements.
 */
using System.Collections.Generic;
using System.Linq;

using BriteMex.Plugin.Rem.Logic.ExternalTargetRule;

namespace BriteMex.Plugin.Rem.Logic.ExcelTargetRule
{
   /// <summary>
   /// Keyed by RuleElement. Add throws on a duplicate key, so each element can be registered only
   /// once. Every entry names the range it belongs to, its anchor cell, its access mode, a type, a
   /// value count (24 for Curve24 rows, 0 for single cells) and an orientation, which is Horizontal
   /// for every entry here.
   /// </summary>
   internal class ExcelElementDefinitions : Dictionary<RuleElement, ExcelElementDefinition>
   {
      /// <summary>
      /// Index of the selected 40-row loudness block. It is 0 until the setter runs, and block 0
      /// matches the anchor rows written in the constructor, for example row 19 for
      /// LoudnessScaling_50.
      /// </summary>
      private int selected_LoudnessDescretes;

      /// <summary>
      /// Range table keyed by ArrayId: sheet, top-left cell, bottom-right cell and access mode.
      /// Columns B to Y span 24 cells, matching the count of 24 on curve elements, so B7:Y18 holds
      /// twelve 24-value rows. The five loudness ranges other than LoudnessScalingSettings start at
      /// block 0 and get new rows from UpdateAreaDefinitions. All other ranges keep the rows given
      /// here.
      /// </summary>
      private readonly Dictionary<ArrayId, ArrayDefinition> arrayDefinition = new Dictionary<ArrayId, ArrayDefinition>()
                                                                              {
                                                                                 {
                                                                                    ArrayId.TargetRuleProperties,
                                                                                    new ArrayDefinition(Sheet.TargetRuleProperties, "B4", "B21", CellAccess.OutputStatic)
                                                                                 },
                                                                                 {
                                                                                    ArrayId.FittingDetails,
                                                                                    new ArrayDefinition(Sheet.FittingDetails, "B5", "B24", CellAccess.Input)
                                                                                 },
                                                                                 {
                                                                                    ArrayId.Audiogram,
                                                                                    new ArrayDefinition(Sheet.Audiogram, "B7", "Y18", CellAccess.Input)
                                                                                 },
                                                                                 {
                                                                                    ArrayId.AppliedValues_Discretes,
                                                                                    new ArrayDefinition(Sheet.AppliedValues, "B5", "B6", CellAccess.Input)
                                                                                 },
                                                                                 {
                                                                                    ArrayId.AppliedValues_Curves,
                                                                                    new ArrayDefinition(Sheet.AppliedValues, "B13", "Y15", CellAccess.Input)
                                                                                 },
                                                                                 {
                                                                                    ArrayId.TargetCurve,
                                                                                    new ArrayDefinition(Sheet.TargetCurve, "B7", "Y9", CellAccess.Output)
                                                                                 },
                                                                                 {
                                                                                    ArrayId.PredictedValues_REUG,
                                                                                    new ArrayDefinition(Sheet.PredictedValues, "B7", "Y7", CellAccess.Output)
                                                                                 },
                                                                                 {
                                                                                    ArrayId.PredictedValues_RECD,
                                                                                    new ArrayDefinition(Sheet.PredictedValues, "B8", "Y8", CellAccess.Output)
                                                                                 },
                                                                                 {
                                                                                    ArrayId.LoudnessScaling,
                                                                                    new ArrayDefinition(Sheet.LoudnessScaling, "B19", "Y29", CellAccess.Input)
                                                                                 },
                                                                                 {
                                                                                    ArrayId.LoudnessScalingOpposite,
                                                                                    new ArrayDefinition(Sheet.LoudnessScaling, "B34", "Y44", CellAccess.Input)
                                                                                 },
                                                                                 {
                                                                                    ArrayId.LoudnessScaling_Discretes,
                                                                                    new ArrayDefinition(Sheet.LoudnessScaling, "B9", "E15", CellAccess.Input)
                                                                                 },
                                                                                 {
                                                                                    ArrayId.LoudnessScalingSettings,
                                                                                    new ArrayDefinition(Sheet.LoudnessScaling, "C5", "C6", CellAccess.Input)
                                                                                 },
                                                                                 {
                                                                                    ArrayId.LoudnessScalingSettingsInfo,
                                                                                    new ArrayDefinition(Sheet.LoudnessScaling, "A8", "B8", CellAccess.Input)
                                                                                 },
                                                                                 {
                                                                                    ArrayId.LoudnessScalingStatus,
                                                                                    new ArrayDefinition(Sheet.LoudnessScaling, "B17", "Y17", CellAccess.Input)
                                                                                 }
                                                                              };

      /// <summary>
      /// For each movable loudness range, one start/end row pair per 40-row block, indexed by block
      /// number. It is filled by AddAreaDefinitions and read by UpdateAreaDefinitions.
      /// </summary>
      internal Dictionary<ArrayId, List<int[,]>> areaDefinitions = new Dictionary<ArrayId, List<int[,]>>();

      /// <summary>
      /// Field initializers, including loudnessDescretesArrayDefinition declared further down, run
      /// before this body, so the helper calls below can add to those dictionaries. Each element
      /// placed in one of the five movable loudness ranges also needs a row list from
      /// AddLoudnessDescretesArray. The block switch looks each such element up by key, and a
      /// missing key throws.
      /// </summary>
      internal ExcelElementDefinitions()
      {
         // Static rule properties in column B. Rows B5 and B15 to B20 lie inside the B4:B21 range
         // but have no element.
         this.Add(RuleElement.DataFormatVersion, new ExcelElementDefinition(ArrayId.TargetRuleProperties, "B4", CellAccess.OutputStatic, typeof(int), 0, Orientation.Horizontal));
         this.Add(RuleElement.TargetRuleName, new ExcelElementDefinition(ArrayId.TargetRuleProperties, "B6", CellAccess.OutputStatic, typeof(string), 0, Orientation.Horizontal));
         this.Add(RuleElement.TargetRuleVersion, new ExcelElementDefinition(ArrayId.TargetRuleProperties, "B7", CellAccess.OutputStatic, typeof(double), 0, Orientation.Horizontal));
         this.Add(RuleElement.SupportsSignalSpectrum, new ExcelElementDefinition(ArrayId.TargetRuleProperties, "B8", CellAccess.OutputStatic, typeof(bool), 0, Orientation.Horizontal));
         this.Add(RuleElement.CanCalculateReig, new ExcelElementDefinition(ArrayId.TargetRuleProperties, "B9", CellAccess.OutputStatic, typeof(bool), 0, Orientation.Horizontal));
         this.Add(RuleElement.CanCalculateReag, new ExcelElementDefinition(ArrayId.TargetRuleProperties, "B10", CellAccess.OutputStatic, typeof(bool), 0, Orientation.Horizontal));
         this.Add(RuleElement.CanCalculateRear, new ExcelElementDefinition(ArrayId.TargetRuleProperties, "B11", CellAccess.OutputStatic, typeof(bool), 0, Orientation.Horizontal));
         this.Add(RuleElement.CanPredictReug, new ExcelElementDefinition(ArrayId.TargetRuleProperties, "B12", CellAccess.OutputStatic, typeof(bool), 0, Orientation.Horizontal));
         this.Add(RuleElement.CanPredictRecdh, new ExcelElementDefinition(ArrayId.TargetRuleProperties, "B13", CellAccess.OutputStatic, typeof(bool), 0, Orientation.Horizontal));
         this.Add(RuleElement.ProvideAdultEquivalentAudiogram, new ExcelElementDefinition(ArrayId.TargetRuleProperties, "B14", CellAccess.OutputStatic, typeof(bool), 0, Orientation.Horizontal));
         this.Add(RuleElement.UndefinedValue, new ExcelElementDefinition(ArrayId.TargetRuleProperties, "B21", CellAccess.OutputStatic, typeof(int), 0, Orientation.Horizontal));

         // Fitting inputs, one cell each inside B5:B24. Rows B8, B10, B14, B18 and B21 have no
         // element.
         this.Add(RuleElement.AgeInMonths, new ExcelElementDefinition(ArrayId.FittingDetails, "B5", CellAccess.Input, typeof(int), 0, Orientation.Horizontal));
         this.Add(RuleElement.ClientType, new ExcelElementDefinition(ArrayId.FittingDetails, "B6", CellAccess.Input, typeof(ClientType), 0, Orientation.Horizontal));
         this.Add(RuleElement.Gender, new ExcelElementDefinition(ArrayId.FittingDetails, "B7", CellAccess.Input, typeof(Gender), 0, Orientation.Horizontal));
         this.Add(RuleElement.FittingMode, new ExcelElementDefinition(ArrayId.FittingDetails, "B9", CellAccess.Input, typeof(FittingMode), 0, Orientation.Horizontal));
         this.Add(RuleElement.H_I_Type, new ExcelElementDefinition(ArrayId.FittingDetails, "B11", CellAccess.Input, typeof(H_I_Type), 0, Orientation.Horizontal));
         this.Add(RuleElement.Venting, new ExcelElementDefinition(ArrayId.FittingDetails, "B12", CellAccess.Input, typeof(Venting), 0, Orientation.Horizontal));
         this.Add(RuleElement.BinauralAmplification, new ExcelElementDefinition(ArrayId.FittingDetails, "B13", CellAccess.Input, typeof(Bool), 0, Orientation.Horizontal));
         this.Add(RuleElement.H_I_ProgramType, new ExcelElementDefinition(ArrayId.FittingDetails, "B15", CellAccess.Input, typeof(H_I_ProgramType), 0, Orientation.Horizontal));
         this.Add(RuleElement.NoOfChannels, new ExcelElementDefinition(ArrayId.FittingDetails, "B16", CellAccess.Input, typeof(int), 0, Orientation.Horizontal));
         this.Add(RuleElement.CompressionType, new ExcelElementDefinition(ArrayId.FittingDetails, "B17", CellAccess.Input, typeof(CompressionType), 0, Orientation.Horizontal));
         this.Add(RuleElement.Transducer, new ExcelElementDefinition(ArrayId.FittingDetails, "B19", CellAccess.Input, typeof(Transducer), 0, Orientation.Horizontal));
         this.Add(RuleElement.UseBoneConduction, new ExcelElementDefinition(ArrayId.FittingDetails, "B20", CellAccess.Input, typeof(Bool), 0, Orientation.Horizontal));
         this.Add(RuleElement.EarPiece, new ExcelElementDefinition(ArrayId.FittingDetails, "B22", CellAccess.Input, typeof(EarPiece), 0, Orientation.Horizontal));
         this.Add(RuleElement.CouplerAdapter, new ExcelElementDefinition(ArrayId.FittingDetails, "B23", CellAccess.Input, typeof(CouplerAdapter), 0, Orientation.Horizontal));
         this.Add(RuleElement.ReugOrientation, new ExcelElementDefinition(ArrayId.FittingDetails, "B24", CellAccess.Input, typeof(ReugOrientation), 0, Orientation.Horizontal));

         #region Audiogram
         // Each audiogram curve takes one row of 24 cells, B to Y, with its status row directly
         // below. The six pairs fill rows 7 to 18, the whole Audiogram range.
         this.Add(RuleElement.AudiogramHtl, new ExcelElementDefinition(ArrayId.Audiogram, "B7", CellAccess.Input, typeof(Curve24), 24, Orientation.Horizontal));
         this.Add(RuleElement.AudiogramHtlStatus, new ExcelElementDefinition(ArrayId.Audiogram, "B8", CellAccess.Input, typeof(Curve24Status), 24, Orientation.Horizontal));

         this.Add(RuleElement.AudiogramUcl, new ExcelElementDefinition(ArrayId.Audiogram, "B9", CellAccess.Input, typeof(Curve24), 24, Orientation.Horizontal));
         this.Add(RuleElement.AudiogramUclStatus, new ExcelElementDefinition(ArrayId.Audiogram, "B10", CellAccess.Input, typeof(Curve24Status), 24, Orientation.Horizontal));

         this.Add(RuleElement.AudiogramBc, new ExcelElementDefinition(ArrayId.Audiogram, "B11", CellAccess.Input, typeof(Curve24), 24, Orientation.Horizontal));
         this.Add(RuleElement.AudiogramBcStatus, new ExcelElementDefinition(ArrayId.Audiogram, "B12", CellAccess.Input, typeof(Curve24Status), 24, Orientation.Horizontal));

         this.Add(RuleElement.AudiogramHtlOpposite, new ExcelElementDefinition(ArrayId.Audiogram, "B13", CellAccess.Input, typeof(Curve24), 24, Orientation.Horizontal));
         this.Add(RuleElement.AudiogramHtlOppositeStatus, new ExcelElementDefinition(ArrayId.Audiogram, "B14", CellAccess.Input, typeof(Curve24Status), 24, Orientation.Horizontal));

         this.Add(RuleElement.AudiogramUclOpposite, new ExcelElementDefinition(ArrayId.Audiogram, "B15", CellAccess.Input, typeof(Curve24), 24, Orientation.Horizontal));
         this.Add(RuleElement.AudiogramUclOppositeStatus, new ExcelElementDefinition(ArrayId.Audiogram, "B16", CellAccess.Input, typeof(Curve24Status), 24, Orientation.Horizontal));

         this.Add(RuleElement.AudiogramBcOpposite, new ExcelElementDefinition(ArrayId.Audiogram, "B17", CellAccess.Input, typeof(Curve24), 24, Orientation.Horizontal));
         this.Add(RuleElement.AudiogramBcOppositeStatus, new ExcelElementDefinition(ArrayId.Audiogram, "B18", CellAccess.Input, typeof(Curve24Status), 24, Orientation.Horizontal));
         #endregion

         #region LoudnessScaling

         // These anchors are the block-0 rows and are moved later through UpdateRow. The eleven
         // rows 19 to 29 step the name suffix down by 5, from _50 to _0. The opposite side repeats
         // that pattern at rows 34 to 44, fifteen rows lower.
         this.Add(RuleElement.LoudnessScalingStatus, new ExcelElementDefinition(ArrayId.LoudnessScalingStatus, "B17", CellAccess.Input, typeof(Curve24), 24, Orientation.Horizontal));
         this.Add(RuleElement.LoudnessScaling_50, new ExcelElementDefinition(ArrayId.LoudnessScaling, "B19", CellAccess.Input, typeof(Curve24), 24, Orientation.Horizontal));
         this.Add(RuleElement.LoudnessScaling_45, new ExcelElementDefinition(ArrayId.LoudnessScaling, "B20", CellAccess.Input, typeof(Curve24), 24, Orientation.Horizontal));
         this.Add(RuleElement.LoudnessScaling_40, new ExcelElementDefinition(ArrayId.LoudnessScaling, "B21", CellAccess.Input, typeof(Curve24), 24, Orientation.Horizontal));
         this.Add(RuleElement.LoudnessScaling_35, new ExcelElementDefinition(ArrayId.LoudnessScaling, "B22", CellAccess.Input, typeof(Curve24), 24, Orientation.Horizontal));
         this.Add(RuleElement.LoudnessScaling_30, new ExcelElementDefinition(ArrayId.LoudnessScaling, "B23", CellAccess.Input, typeof(Curve24), 24, Orientation.Horizontal));
         this.Add(RuleElement.LoudnessScaling_25, new ExcelElementDefinition(ArrayId.LoudnessScaling, "B24", CellAccess.Input, typeof(Curve24), 24, Orientation.Horizontal));
         this.Add(RuleElement.LoudnessScaling_20, new ExcelElementDefinition(ArrayId.LoudnessScaling, "B25", CellAccess.Input, typeof(Curve24), 24, Orientation.Horizontal));
         this.Add(RuleElement.LoudnessScaling_15, new ExcelElementDefinition(ArrayId.LoudnessScaling, "B26", CellAccess.Input, typeof(Curve24), 24, Orientation.Horizontal));
         this.Add(RuleElement.LoudnessScaling_10, new ExcelElementDefinition(ArrayId.LoudnessScaling, "B27", CellAccess.Input, typeof(Curve24), 24, Orientation.Horizontal));
         this.Add(RuleElement.LoudnessScaling_5, new ExcelElementDefinition(ArrayId.LoudnessScaling, "B28", CellAccess.Input, typeof(Curve24), 24, Orientation.Horizontal));
         this.Add(RuleElement.LoudnessScaling_0, new ExcelElementDefinition(ArrayId.LoudnessScaling, "B29", CellAccess.Input, typeof(Curve24), 24, Orientation.Horizontal));

         this.Add(RuleElement.LoudnessScalingOpposite_50, new ExcelElementDefinition(ArrayId.LoudnessScalingOpposite, "B34", CellAccess.Input, typeof(Curve24), 24, Orientation.Horizontal));
         this.Add(RuleElement.LoudnessScalingOpposite_45, new ExcelElementDefinition(ArrayId.LoudnessScalingOpposite, "B35", CellAccess.Input, typeof(Curve24), 24, Orientation.Horizontal));
         this.Add(RuleElement.LoudnessScalingOpposite_40, new ExcelElementDefinition(ArrayId.LoudnessScalingOpposite, "B36", CellAccess.Input, typeof(Curve24), 24, Orientation.Horizontal));
         this.Add(RuleElement.LoudnessScalingOpposite_35, new ExcelElementDefinition(ArrayId.LoudnessScalingOpposite, "B37", CellAccess.Input, typeof(Curve24), 24, Orientation.Horizontal));
         this.Add(RuleElement.LoudnessScalingOpposite_30, new ExcelElementDefinition(ArrayId.LoudnessScalingOpposite, "B38", CellAccess.Input, typeof(Curve24), 24, Orientation.Horizontal));
         this.Add(RuleElement.LoudnessScalingOpposite_25, new ExcelElementDefinition(ArrayId.LoudnessScalingOpposite, "B39", CellAccess.Input, typeof(Curve24), 24, Orientation.Horizontal));
         this.Add(RuleElement.LoudnessScalingOpposite_20, new ExcelElementDefinition(ArrayId.LoudnessScalingOpposite, "B40", CellAccess.Input, typeof(Curve24), 24, Orientation.Horizontal));
         this.Add(RuleElement.LoudnessScalingOpposite_15, new ExcelElementDefinition(ArrayId.LoudnessScalingOpposite, "B41", CellAccess.Input, typeof(Curve24), 24, Orientation.Horizontal));
         this.Add(RuleElement.LoudnessScalingOpposite_10, new ExcelElementDefinition(ArrayId.LoudnessScalingOpposite, "B42", CellAccess.Input, typeof(Curve24), 24, Orientation.Horizontal));
         this.Add(RuleElement.LoudnessScalingOpposite_5, new ExcelElementDefinition(ArrayId.LoudnessScalingOpposite, "B43", CellAccess.Input, typeof(Curve24), 24, Orientation.Horizontal));
         this.Add(RuleElement.LoudnessScalingOpposite_0, new ExcelElementDefinition(ArrayId.LoudnessScalingOpposite, "B44", CellAccess.Input, typeof(Curve24), 24, Orientation.Horizontal));

         // The measurement ID is the only element in the A8:B8 info range. The seven discretes
         // after it fill B9 to B15, the seven rows of the B9:E15 range.
         this.Add(RuleElement.LoudnessScalingMeasurementID, new ExcelElementDefinition(ArrayId.LoudnessScalingSettingsInfo, "A8", CellAccess.Input, typeof(string), 0, Orientation.Horizontal));
         this.Add(RuleElement.LoudnessScalingActionDateTime, new ExcelElementDefinition(ArrayId.LoudnessScaling_Discretes, "B9", CellAccess.Input, typeof(System.DateTime), 0, Orientation.Horizontal));
         this.Add(RuleElement.LoudnessScalingUCLOffset, new ExcelElementDefinition(ArrayId.LoudnessScaling_Discretes, "B10", CellAccess.Input, typeof(int), 0, Orientation.Horizontal));
         this.Add(RuleElement.LoudnessScalingAidedCondition, new ExcelElementDefinition(ArrayId.LoudnessScaling_Discretes, "B11", CellAccess.Input, typeof(AidedCondition), 0, Orientation.Horizontal));
         this.Add(RuleElement.LoudnessScalingSignal, new ExcelElementDefinition(ArrayId.LoudnessScaling_Discretes, "B12", CellAccess.Input, typeof(LS_Signal), 0, Orientation.Horizontal));
         this.Add(RuleElement.LoudnessScalingSignalOutput, new ExcelElementDefinition(ArrayId.LoudnessScaling_Discretes, "B13", CellAccess.Input, typeof(LS_SignalOutput), 0, Orientation.Horizontal));
         this.Add(RuleElement.LoudnessScalingTransducer, new ExcelElementDefinition(ArrayId.LoudnessScaling_Discretes, "B14", CellAccess.Input, typeof(TransducerSelection), 0, Orientation.Horizontal));
         this.Add(RuleElement.LoudnessScalingMethod, new ExcelElementDefinition(ArrayId.LoudnessScaling_Discretes, "B15", CellAccess.Input, typeof(LoudnessScalingMethod), 0, Orientation.Horizontal));

         // These two belong to LoudnessScalingSettings, which the block setter never moves, so
         // they stay at C5 and C6 whichever block is selected.
         this.Add(RuleElement.LoudnessScalingsCount, new ExcelElementDefinition(ArrayId.LoudnessScalingSettings, "C5", CellAccess.Input, typeof(int), 0, Orientation.Horizontal));
         this.Add(RuleElement.LoudnessScalingsOffsetBetweenMeasurements, new ExcelElementDefinition(ArrayId.LoudnessScalingSettings, "C6", CellAccess.Input, typeof(int), 0, Orientation.Horizontal));

         // The second argument is the element's block-0 row and equals the row in its anchor cell
         // above. AddLoudnessDescretesArray extends that row by 40 for each further block.
         this.AddLoudnessDescretesArray(RuleElement.LoudnessScalingMeasurementID, 8);
         this.AddLoudnessDescretesArray(RuleElement.LoudnessScalingActionDateTime, 9);
         this.AddLoudnessDescretesArray(RuleElement.LoudnessScalingUCLOffset, 10);
         this.AddLoudnessDescretesArray(RuleElement.LoudnessScalingAidedCondition, 11);
         this.AddLoudnessDescretesArray(RuleElement.LoudnessScalingSignal, 12);
         this.AddLoudnessDescretesArray(RuleElement.LoudnessScalingSignalOutput, 13);
         this.AddLoudnessDescretesArray(RuleElement.LoudnessScalingTransducer, 14);
         this.AddLoudnessDescretesArray(RuleElement.LoudnessScalingMethod, 15);

         this.AddLoudnessDescretesArray(RuleElement.LoudnessScaling_50, 19);
         this.AddLoudnessDescretesArray(RuleElement.LoudnessScaling_45, 20);
         this.AddLoudnessDescretesArray(RuleElement.LoudnessScaling_40, 21);
         this.AddLoudnessDescretesArray(RuleElement.LoudnessScaling_35, 22);
         this.AddLoudnessDescretesArray(RuleElement.LoudnessScaling_30, 23);
         this.AddLoudnessDescretesArray(RuleElement.LoudnessScaling_25, 24);
         this.AddLoudnessDescretesArray(RuleElement.LoudnessScaling_20, 25);
         this.AddLoudnessDescretesArray(RuleElement.LoudnessScaling_15, 26);
         this.AddLoudnessDescretesArray(RuleElement.LoudnessScaling_10, 27);
         this.AddLoudnessDescretesArray(RuleElement.LoudnessScaling_5, 28);
         this.AddLoudnessDescretesArray(RuleElement.LoudnessScaling_0, 29);

         // The status row sits between the discretes and the curve rows, at row 17 of block 0.
         this.AddLoudnessDescretesArray(RuleElement.LoudnessScalingStatus, 17);

         this.AddLoudnessDescretesArray(RuleElement.LoudnessScalingOpposite_50, 34);
         this.AddLoudnessDescretesArray(RuleElement.LoudnessScalingOpposite_45, 35);
         this.AddLoudnessDescretesArray(RuleElement.LoudnessScalingOpposite_40, 36);
         this.AddLoudnessDescretesArray(RuleElement.LoudnessScalingOpposite_35, 37);
         this.AddLoudnessDescretesArray(RuleElement.LoudnessScalingOpposite_30, 38);
         this.AddLoudnessDescretesArray(RuleElement.LoudnessScalingOpposite_25, 39);
         this.AddLoudnessDescretesArray(RuleElement.LoudnessScalingOpposite_20, 40);
         this.AddLoudnessDescretesArray(RuleElement.LoudnessScalingOpposite_15, 41);
         this.AddLoudnessDescretesArray(RuleElement.LoudnessScalingOpposite_10, 42);
         this.AddLoudnessDescretesArray(RuleElement.LoudnessScalingOpposite_5, 43);
         this.AddLoudnessDescretesArray(RuleElement.LoudnessScalingOpposite_0, 44);

         // The third argument is a span added to the start row, not an end row. Start 19 with span
         // 10 gives rows 19 to 29 for block 0 and 59 to 69 for block 1, matching B19:Y29. Start 9
         // with span 6 gives 9 to 15, matching B9:E15.
         this.AddAreaDefinitions(ArrayId.LoudnessScaling, 19, 10);
         this.AddAreaDefinitions(ArrayId.LoudnessScalingOpposite, 34, 10);
         this.AddAreaDefinitions(ArrayId.LoudnessScaling_Discretes, 9, 6);
         // A span of 0 gives a single row, as in A8:B8 and B17:Y17.
         this.AddAreaDefinitions(ArrayId.LoudnessScalingSettingsInfo, 8, 0);
         this.AddAreaDefinitions(ArrayId.LoudnessScalingStatus, 17, 0);
         #endregion

         // Applied discretes and the curves below keep fixed rows, because the loudness block
         // selection does not touch them.
         this.Add(RuleElement.SignalLevel, new ExcelElementDefinition(ArrayId.AppliedValues_Discretes, "B5", CellAccess.Input, typeof(double), 0, Orientation.Horizontal));
         this.Add(RuleElement.SignelType, new ExcelElementDefinition(ArrayId.AppliedValues_Discretes, "B6", CellAccess.Input, typeof(SignalType), 0, Orientation.Horizontal));
         #region AppliedValues
         this.Add(RuleElement.SignalSpectrum, new ExcelElementDefinition(ArrayId.AppliedValues_Curves, "B13", CellAccess.Input, typeof(Curve24), 24, Orientation.Horizontal));
         this.Add(RuleElement.AppliedReug, new ExcelElementDefinition(ArrayId.AppliedValues_Curves, "B14", CellAccess.Input, typeof(Curve24), 24, Orientation.Horizontal));
         this.Add(RuleElement.AppliedRecd, new ExcelElementDefinition(ArrayId.AppliedValues_Curves, "B15", CellAccess.Input, typeof(Curve24), 24, Orientation.Horizontal));
         #endregion

         #region TargetCurve
         // Three output curves, one per row in B7:Y9, each with 24 cells.
         this.Add(RuleElement.TargetCurveReig, new ExcelElementDefinition(ArrayId.TargetCurve, "B7", CellAccess.Output, typeof(Curve24), 24, Orientation.Horizontal));
         this.Add(RuleElement.TargetCurveReag, new ExcelElementDefinition(ArrayId.TargetCurve, "B8", CellAccess.Output, typeof(Curve24), 24, Orientation.Horizontal));
         this.Add(RuleElement.TargetCurveRear, new ExcelElementDefinition(ArrayId.TargetCurve, "B9", CellAccess.Output, typeof(Curve24), 24, Orientation.Horizontal));
         #endregion

         #region PredectedValues
         // REUG and RECD predictions each have their own single-row range on the same sheet, at
         // rows 7 and 8.
         this.Add(RuleElement.PredictedReug, new ExcelElementDefinition(ArrayId.PredictedValues_REUG, "B7", CellAccess.Output, typeof(Curve24), 24, Orientation.Horizontal));
         this.Add(RuleElement.PredictedRecd, new ExcelElementDefinition(ArrayId.PredictedValues_RECD, "B8", CellAccess.Output, typeof(Curve24), 24, Orientation.Horizontal));
         #endregion
      }

      /// <summary>
      /// Returns the range table itself, so any row changes made through the block setter are seen
      /// through this property.
      /// </summary>
      internal Dictionary<ArrayId, ArrayDefinition> ArrayDefinition
      {
         get => this.arrayDefinition;
      }

      /// <summary>
      /// Builds one {start, start + endrow} pair per 40-row block while the start row stays below
      /// 2000, so endrow is a span. For start 19 this gives 50 pairs, from 19..29 up to 1979..1989.
      /// Calling it twice for one arrayid throws, because Dictionary.Add rejects duplicate keys.
      /// </summary>
      private void AddAreaDefinitions(ArrayId arrayid, int startrow, int endrow)
      {
         List<int[,]> lists = new List<int[,]>();

         for (var i = startrow; i < 2000; i += 40)
         {
            // A 1x2 array: UpdateAreaDefinitions reads [0,0] as the start row and [0,1] as the end
            // row.
            int[,] list = new int[,] { { i, i + endrow } };
            lists.Add(list);
         }

         this.areaDefinitions.Add(arrayid, lists);
      }

      /// <summary>
      /// For each element, the row it occupies in each 40-row block, indexed by block number. It is
      /// initialized before the constructor body runs, even though it is declared here.
      /// </summary>
      internal Dictionary<RuleElement, IList<int>> loudnessDescretesArrayDefinition = new Dictionary<RuleElement, IList<int>>();

      /// <summary>
      /// Lists startRow, startRow + 40 and so on, stopping before 2000. The count therefore depends
      /// on startRow: start 8 gives 50 rows (8 to 1968), while start 44 gives 49 rows (44 to 1964),
      /// because 44 + 1960 = 2004 is past the limit.
      /// </summary>
      private void AddLoudnessDescretesArray(RuleElement rule, int startRow)
      {
         List<int> cells = new List<int>();

         for (var i = startRow; i < 2000; i += 40)
         {
            cells.Add(i);
         }

         this.loudnessDescretesArrayDefinition.Add(rule, cells);
      }

      /// <summary>
      /// Selecting a block reruns both updates every time, even when the same value is set again.
      /// There is no bounds check, so the index must be valid for every list it indexes; otherwise
      /// the List indexer throws ArgumentOutOfRangeException.
      /// </summary>
      public int LoudnessDescretes_Cell
      {
         get
         {
            return this.selected_LoudnessDescretes;
         }
         set
         {
            // The index is stored first because both update methods read it back through the
            // getter.
            this.selected_LoudnessDescretes = value;

            // Ranges are moved before elements. Each range and its elements read their rows from
            // separate precomputed tables at the same index, so they land on the same block.
            // LoudnessScalingSettings is not in this list and keeps C5:C6.
            this.UpdateAreaDefinitions(ArrayId.LoudnessScaling, Sheet.LoudnessScaling);
            this.UpdateAreaDefinitions(ArrayId.LoudnessScalingOpposite, Sheet.LoudnessScaling);
            this.UpdateAreaDefinitions(ArrayId.LoudnessScaling_Discretes, Sheet.LoudnessScaling);
            this.UpdateAreaDefinitions(ArrayId.LoudnessScalingSettingsInfo, Sheet.LoudnessScaling);
            this.UpdateAreaDefinitions(ArrayId.LoudnessScalingStatus, Sheet.LoudnessScaling);

            this.UpdateElementDefinationForLoudnessScaling();
         }
      }

      /// <summary>
      /// For each of the five movable loudness ranges, finds every element whose ArrayId matches
      /// and passes that element's row for the selected block to UpdateRow. For block 2,
      /// LoudnessScaling_45 moves from row 20 to 20 + 80 = 100, and LoudnessScalingMeasurementID
      /// moves from 8 to 88. Each Where scans the whole dictionary.
      /// </summary>
      private void UpdateElementDefinationForLoudnessScaling()
      {
         var descreteRows = this.Where(a => a.Value.ArrayId.Equals(ArrayId.LoudnessScaling_Discretes));
         foreach (var row in descreteRows)
         {
            // Looks up the element's row list by key, then picks the entry for the selected block.
            // An element without a list throws KeyNotFoundException.
            var singleRow = this.loudnessDescretesArrayDefinition[row.Key][this.LoudnessDescretes_Cell];
            row.Value.UpdateRow(singleRow);
         }

         // The eleven LoudnessScaling curve rows, _50 to _0, all shift by the same 40 rows per
         // block.
         var loudnessScalingRows = this.Where(a => a.Value.ArrayId.Equals(ArrayId.LoudnessScaling));

         foreach (var row in loudnessScalingRows)
         {
            var singleRow = this.loudnessDescretesArrayDefinition[row.Key][this.LoudnessDescretes_Cell];
            row.Value.UpdateRow(singleRow);
         }

         // Opposite-side curve rows. Their block-0 rows run to 44, and rows 41 to 44 have one
         // block fewer than rows 34 to 40.
         var oppositerows = this.Where(a => a.Value.ArrayId.Equals(ArrayId.LoudnessScalingOpposite));
         foreach (var row in oppositerows)
         {
            var singleRow = this.loudnessDescretesArrayDefinition[row.Key][this.LoudnessDescretes_Cell];
            row.Value.UpdateRow(singleRow);
         }

         // LoudnessScalingMeasurementID is the only element in this range.
         var settingrows = this.Where(a => a.Value.ArrayId.Equals(ArrayId.LoudnessScalingSettingsInfo));
         foreach (var row in settingrows)
         {
            var singleRow = this.loudnessDescretesArrayDefinition[row.Key][this.LoudnessDescretes_Cell];
            row.Value.UpdateRow(singleRow);
         }

         // LoudnessScalingStatus is the only element in this range.
         var statusrow = this.Where(a => a.Value.ArrayId.Equals(ArrayId.LoudnessScalingStatus));
         foreach (var row in statusrow)
         {
            var singleRow = this.loudnessDescretesArrayDefinition[row.Key][this.LoudnessDescretes_Cell];
            row.Value.UpdateRow(singleRow);
         }
      }

      /// <summary>
      /// Moves one range onto the selected block by passing its precomputed start and end rows to
      /// UpdateStartAndEndRow.
      /// </summary>
      private void UpdateAreaDefinitions(ArrayId arrayId, Sheet sheet)
      {
         // For LoudnessScaling_Discretes at block 3, this gives start 9 + 120 = 129 and end 135.
         var area = this.areaDefinitions[arrayId][this.LoudnessDescretes_Cell];
         int startrow = (area[0, 0]);
         int endrow = (area[0, 1]);
         // FirstOrDefault finds the range table entry by key. A missing key would yield a default
         // pair with a null Value. All five ids passed by the setter are present in the table.
         var rowdefinat = this.arrayDefinition.FirstOrDefault(a => a.Key.Equals(arrayId));
         rowdefinat.Value.UpdateStartAndEndRow(startrow, endrow);
      }
   }
}
