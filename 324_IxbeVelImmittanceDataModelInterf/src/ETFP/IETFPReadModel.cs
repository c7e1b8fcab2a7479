namespace IxbeVel.Immittance.DataModel.Interface.ETFP
{
    /// <summary>
    /// Query side of one ETFP model: the tube function tests of a session.
    /// </summary>
    public interface IETFPReadModel : IImmittanceReadModel<IETFPTest, ETFPId, System.DateTime, System.Collections.Generic.List<ETFPTest>>
    {
    }
}
