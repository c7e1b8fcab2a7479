/*
 * Keeps the defaults that AudiometerInitCommand sets up and, after that base constructor runs,
 * changes only Audiometer. It uses Dragon when isDragonfly is true and the other model value
 * otherwise.
 */
namespace BriteMex.Plugin.Aud.Data
{
    internal class T2DemoAudiometerInitCommand : AudiometerInitCommand
    {
        internal T2DemoAudiometerInitCommand(SharedMembersDemo sharedMembers, bool isDragonfly) : base(sharedMembers)
        {
            if (isDragonfly)
                defaultSettings.Audiometer = Audiometers.Dragon;
            else
                defaultSettings.Audiometer = Audiometers._2473_Duet;
        }
    }
}
