/*
 * Bundles an admittance value with three check results into an immutable struct. Each field is set
 * once by the constructor and exposed through a read-only property. default(ProbeCheckResult)
 * leaves the number at 0 and each result at its type's default.
 */
namespace IxbeVel.Immittance.Interface
{
    public struct ProbeCheckResult
    {
        private readonly double _admittance;
        private readonly AdmittanceError _admittanceError;
        private readonly IpsiCheckResult _ipsiCheckResult;
        private readonly LeakCheckResult _leakCheckResult;

        public ProbeCheckResult(double admittance,
            AdmittanceError admittanceError,
            IpsiCheckResult ipsiCheckResult,
            LeakCheckResult leakCheckResult)
        {
            _admittance = admittance;
            _admittanceError = admittanceError;
            _ipsiCheckResult = ipsiCheckResult;
            _leakCheckResult = leakCheckResult;
        }

        public double Admittance => _admittance;

        public AdmittanceError AdmittanceError => _admittanceError;

        public IpsiCheckResult IpsiCheckResult => _ipsiCheckResult;

        public LeakCheckResult LeakCheckResult => _leakCheckResult;
    }
}
