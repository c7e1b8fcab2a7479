/*
 * Supplies the fixed command text ABORT with no parameters; any reply is left to the HitCommand
 * base.
 */
namespace BriteMex.Drivers.AuricalHit
{
    #region Namespaces

    #endregion


    internal class AbortCommand : HitCommand
    {
        #region Public Methods

        public override string GetCommandString()
        {
            return "ABORT";
        }

        #endregion

    }
}
