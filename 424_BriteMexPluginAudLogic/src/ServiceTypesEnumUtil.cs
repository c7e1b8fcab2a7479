/*
 * Maps a BekesyTestState to a running flag. Unlike the IsTestRunning extension method,
 * WaitingForUser counts as running here.
 */
namespace BriteMex.Plugin.Aud.Logic
{
    public class ServiceTypesEnumUtil
    {
        public static bool IsTestRunning(BekesyTestState testState)
        {
            switch (testState)
            {
                case BekesyTestState.Inactive:
                case BekesyTestState.ReadyToStart:
                    return false;
                case BekesyTestState.WaitingForUser:
                case BekesyTestState.RunningSingle:
                case BekesyTestState.RunningMulti:
                    return true;
            }

            // Any value not listed above, such as TestRunning or Running, ends here and gives
            // false.
            return false;
        }
    }
}
