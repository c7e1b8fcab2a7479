/*
 * Speech layout direction: Horizontal is 0 and Vertical is 1.
 */
namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel
{
    public enum SpeechOrientation
    {
        Horizontal,
        Vertical
    }
}
