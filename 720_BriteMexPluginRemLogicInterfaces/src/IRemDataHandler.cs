using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;

namespace BriteMex.Plugin.Rem.Logic.Interfaces
{
    /// <summary>
    /// The REM data handler as the IMC command handlers (486, 487) use it; the service
    /// interface's DataHandler (489) implements it. Written from those callers.
    /// </summary>
    public interface IRemDataHandler
    {
        void DeleteAllEntries(EarStates ear, TestType testType);

        void DeleteEntry(EarStates ear, TestType testType, int id);

        void ForceSaveFft(string measurmentDescription = "");

        bool GetComment(TestType testType, int entryID, Ear ear, out string comment);

        bool SaveComment(TestType testType, int entryID, Ear ear, string comment);
    }
}
