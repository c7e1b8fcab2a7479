/*
 * Holds an empty method that TestCallBack uses as its callback target.
 */
namespace BriteMex.Plugin.Immittance.FrameWorkFacadeAdapter
{
    class CallBackTester
    {
        public void cbtest()
        {
        }
    }
}
