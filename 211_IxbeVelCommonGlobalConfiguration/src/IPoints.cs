using System;
using System.Collections.Generic;

namespace IxbeVel.Common.GlobalConfigurationModel.Interface
{
    ///<summary>The points of the speech banana overlay, in drawing order.</summary>
    public interface IHlPoints : IReadOnlyList<HlPoint>, ICloneable
    {
    }

    ///<summary>Symbols (speech letters, pictures) placed on the audiogram.</summary>
    public interface ISymbolPoints : IReadOnlyList<SymbolPoint>, ICloneable
    {
    }

    ///<summary>The bands of the severity overlay.</summary>
    public interface ISeverityPoints : IReadOnlyList<SeverityPoint>, ICloneable
    {
    }
}
