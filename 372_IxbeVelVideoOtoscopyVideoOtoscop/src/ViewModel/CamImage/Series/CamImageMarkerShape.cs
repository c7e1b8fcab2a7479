using NorsaVel.GraphLibrary.Shape;

namespace IxbeVel.VideoOtoscopy.VideoOtoscopyPresentation.ViewModel.CamImage.Series
{
	/// <summary>
	/// The shape used for plotting the markers
	/// </summary>
	public class CamImageMarkerShape : ScatterShape
	{
		/// <summary>
		/// Initializes a new instance of the CamImageMarkerShape class.
		/// </summary>
		public CamImageMarkerShape()
		{
			// Do not use conversion. X-values are already in 'view-values'.
			UseCenterConversion = false;
		}
	}
}
