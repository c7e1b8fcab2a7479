/*
 * Contract that exposes one volume value per output channel, each read and set separately as a
 * double.
 */
namespace BriteMex.Plugin.Shared.Vsm.Logic.SoundControl
{
	public interface IMultiChannelControl
	{
		double  VolumeLeft {	get; set; }
		double  VolumeRight {	get; set; }
		double  VolumeFront {	get; set; }
		double  VolumeRear {	get; set; }
		double  VolumeCenter {	get; set; }
		double  VolumeLowFrequency {	get; set; }
		double  VolumeAuxLeft {	get; set; }
		double  VolumeAuxRight {	get; set; }
	}
}
