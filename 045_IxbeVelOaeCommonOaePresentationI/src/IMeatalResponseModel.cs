/*
 * Declares a model contract that yields, for a given view mode, per-curve visibility flags and a
 * list of tests, plus curve colors.
 */
using System.Collections.Generic;
using IxbeVel.Oae.Interface;

namespace IxbeVel.Oae.CommonOaePresentation.Interface
{
    public interface IMeatalResponseModel
    {
        bool IsInitialized { get; }

        Dictionary<MeatalCurve, bool> ParseWysiWygSettingsForCurveVisibility(OaeViewMode viewMode);

        ICurveColors ParseWysiWygSettingsForCurveColors();

        List<MeatalTest> UpdateData(OaeViewMode viewMode);
    }
}
