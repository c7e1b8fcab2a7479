/*
 * Mutable pair of an OsdViewID and a Show flag, both set by the constructor and changeable
 * afterwards through the property setters.
 */
namespace BriteMex.Plugin.Aud.Logic
{
    public sealed class OsdControlCommand
    {
        private OsdViewID id;
        private bool show;

        public OsdControlCommand(OsdViewID id, bool show)
        {
            this.id = id;
            this.show = show;
        }

        public OsdViewID Id
        {
            get { return id; }
            set { id = value; }
        }

        public bool Show
        {
            get { return show; }
            set { show = value; }
        }
    }
}
