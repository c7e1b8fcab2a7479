namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// A command of the Sparc/Dragonfly audiometer; its replies are parsed into the Sparc shared
    /// members, which the command reads its results from.
    /// </summary>
    public abstract class SparcCommand : AlligatorCommand
    {
        protected SparcSharedMembers SharedMembers
        {
            get { return (SparcSharedMembers)this.sharedMembers; }
        }
    }
}
