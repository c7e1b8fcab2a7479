namespace BriteMex.Plugin.Aud.Data
{
    using BriteMex.Drivers;

    /// <summary>
    /// A command of the audiometer's ASCII protocol; the token handler parses its reply into the
    /// audiometer's shared members, which the command reads its results from.
    /// </summary>
    public abstract class AlligatorCommand : CommonCommand
    {
        protected AlligatorSharedMembers TheAlligatorSharedMembers
        {
            get { return (AlligatorSharedMembers)this.sharedMembers; }
        }
    }
}
