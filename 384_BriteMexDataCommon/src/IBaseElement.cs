/*
 * Declares a contract for elements that can report whether they are valid.
 */
namespace BriteMex.Data.Common
{
    #region IBaseElement

    public interface IBaseElement
    {
        bool IsValid();

    }
    #endregion
}
