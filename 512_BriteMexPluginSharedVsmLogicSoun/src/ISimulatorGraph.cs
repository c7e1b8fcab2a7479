using BriteMex.SoundUtility;

namespace BriteMex.Plugin.Shared.Vsm.Logic.SoundControl
{
	/// <summary>
	/// Summary description for ISimulatorGraph.
	/// </summary>
	public interface ISimulatorGraph : IGraphControl
	{
		///<summary>
		///Sets the delay for the DSP processes in milliseconds.
		///Delay for simults should be very small, for headphones
		///should be large enough to ensure when simulation processed
		///to ensure no repeated sound.
		///</summary>
		void SetDelay(int simulationDelay, int throughputDelay);

		/// <summary>
		/// Volume correction applied to the simulator output after processing.
		/// </summary>
		Volume OutputCompensation{get;set;}

		///<summary>
		///Retrieves the interface to the mixer filter so that it can be
		///configured.
		///</summary>
		IMultiChannelMatrixMixer GetMultiChannelMatrixMixer();
	}
}
