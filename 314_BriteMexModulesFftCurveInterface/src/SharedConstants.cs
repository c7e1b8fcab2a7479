/*
 * Holds the sentinel values that mark undefined points in curves.
 */
namespace BriteMex.Modules.FftCurve.Interface
{
	public class SharedConstants 
    {
		public const int UndefInt32 = -32767;
        public const short UndefInt16 = -32767;

        public SharedConstants() 
        {
		}
	}
}
