/*
 * Graph states for the control; unbuilt sits below stop at -1.
 */
namespace MSVidCtlLib
{
	public enum MSVidCtlStateList
	{
		STATE_PAUSE = 1,
		STATE_PLAY = 2,
		STATE_STOP = 0,
		STATE_UNBUILT = -1
	}
}
