namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// An ambient noise status the user set by hand: no band is measured, the overall status is
    /// the one given.
    /// </summary>
    internal class ManualAmbientNoiseStatusCurve : AmbientNoiseStatusCurve
    {
        private readonly Status _status;

        public ManualAmbientNoiseStatusCurve(Status status)
        {
            _status = status;
        }

        public override Status OverallStatus
        {
            get { return _status; }
        }
    }
}
