namespace BriteMex.Plugin.Aud.Data
{
    using BriteMex.Data.Audiogram.AudCommon;

    /// <summary>
    /// A transducer name prefix as the audiometer reports it and the transducer type it stands for.
    /// </summary>
    internal class TransducersTypeName
    {
        internal readonly string name;
        internal readonly TTransType type;

        internal TransducersTypeName(string name, TTransType type)
        {
            this.name = name;
            this.type = type;
        }
    }
}
