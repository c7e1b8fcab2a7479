using System.Linq;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;

namespace IxbeVel.Immittance.Presentation.TympScreening
{
    /// <summary>
    /// What the tymp graphs derive from the active tymp model: the current curve of an ear is the
    /// last test measured on it (0 when the ear has none).
    /// </summary>
    internal sealed class DerivedTympReadModel
    {
        private readonly IGeneralMeasurementSettings _generalMs;
        private readonly ITympController _tympController;

        public DerivedTympReadModel(IGeneralMeasurementSettings generalMs, ITympController tympController)
        {
            _generalMs = generalMs;
            _tympController = tympController;
        }

        /// <summary>The current curve of the ear being measured.</summary>
        public int GetCurrentCurveNumber()
        {
            return GetCurrentCurveNumber(_generalMs.Ear);
        }

        public int GetCurrentCurveNumber(Ear ear)
        {
            var model = _tympController.GetCurrentModel();
            if (model == null)
                return 0;
            var test = model.Tests.LastOrDefault(t => t.Ear == ear);
            return test == null ? 0 : test.TestId;
        }
    }
}
