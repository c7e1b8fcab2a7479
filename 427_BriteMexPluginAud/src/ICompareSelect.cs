/*
 * Cloneable, fully settable compare selection: an aided-mode filter, a checked-indices array, a
 * fill-difference flag and a test type.
 */
using System;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
    public interface ICompareSelect : ICloneable
    {
        AidedMode AidedMode { set; get; }
        int[] CheckedIndices { set; get; }
        bool FillDiff { set; get; }
        TestType TestType { set; get; }
    }
}
