/*
 * Contract for driving a measurement device. It covers raw sends and generic packet commands,
 * memory upload and download, memory status, kernel upgrade preparation, generated error events,
 * and test stimulus setup and control per ear. It also reads and saves main unit calibration, the
 * serial number and microphone characteristics. Password arguments are required by the memory
 * download, kernel upgrade, serial number and microphone saves.
 */
namespace BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling
{
	public interface IDeviceControlService
	{
		string BluetoothAddress { get; }
		void SendRawData(byte[] data);
		DevicePacket GenericCommand(DevicePacket packet);
		byte[] GenericCommand(string receiver, DevicePacket.Types type, byte[] payload);
		void Reset();
		MemoryStatusSet GetFreeMemory();
		byte[] UploadMemory(MemoryType type, int wordCount, int address);
		void DownloadMemory(MemoryType type, int destination, int checkSum, int password, byte[] data);
		BinaryImageFile ReadBinaryImageFile(string path);
		int PrepareKernelUpgrade(int kernelWordSize, int password);
		void GenerateErrorEvent(ErrorType error, int userEventNumber);
		TestStimulusSetup TestStimulusSetup { set; }
		void TestStimulusStart(Plugin.EarStates side);
		void TestStimulusStop(Plugin.EarStates side);
		MainUnitCalibration GetMainUnitCalibration();
		void SaveMainUnitCalibration(MainUnitCalibration value);
		void SaveSerialNumber(string serialNumber, int password);
        int[] GetMicCharacteristics(Plugin.EarStates side);
        void SaveMicCharacteristics(Plugin.EarStates side, int[] MicCurve, int password);
	}
}	
