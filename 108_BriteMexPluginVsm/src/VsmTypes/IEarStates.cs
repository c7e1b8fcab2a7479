namespace BriteMex.Plugin.Vsm.VsmTypes
{
    /// <summary>
    /// Holds Ear States for a Given TestModality
    /// </summary>
    public interface IEarStates
    {
        ///<summary>
        ///  Returns Ear States for a Given Test Modality
        ///</summary>
        EarStates this[TestModality testModality] { get; }
    }
}
