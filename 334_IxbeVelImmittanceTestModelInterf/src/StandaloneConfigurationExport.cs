/*
 * Two device-handler commands that each carry a file path: one imports a standalone configuration
 * and the other exports one.
 */
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.TestModel.Interface
{
    public class StandaloneConfigImportCommand : UniqueIdCommandBase<DeviceHandlerId>
    {
        public string FilePath { get; private set; }

        /// <summary>
        /// The path is stored as given, with no check for null or whether the file exists.
        /// </summary>
        public StandaloneConfigImportCommand(string filePath)
        {
            FilePath = filePath;
        }
    }

    public class StandaloneConfigExportCommand : UniqueIdCommandBase<DeviceHandlerId>
    {
        public string FilePath { get; private set; }

        public StandaloneConfigExportCommand(string filePath)
        {
            FilePath = filePath;
        }
    }
}
