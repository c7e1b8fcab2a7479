/*
 * Abstract bases for the plugin's UI commands, each implementing ICommand through a parameterless
 * Execute. ServiceCommand holds the AudService a command acts on, while Command<T> and
 * CommandEx<T> hold any target object. The Ex variants also implement ICommandEx with a settable
 * Tag, which callers fill before Execute; NewLoudnessScalingCommand, for example, reads its
 * process from it.
 */
namespace BriteMex.Plugin.Aud.UI
{
    internal abstract class CommandBase : ICommand
    {
        protected CommandBase()
        {
        }

        public abstract void Execute();
    }

    internal abstract class ServiceCommand : CommandBase
    {
        protected readonly Logic.AudService service;

        protected ServiceCommand(Logic.AudService service)
        {
            this.service = service;
        }
    }

    internal abstract class ServiceCommandEx : ServiceCommand, ICommandEx
    {
        protected ServiceCommandEx(Logic.AudService service)
            : base(service)
        {
        }

        public object Tag { get; set; }
    }



    internal abstract class Command<T> : CommandBase
    {
        protected readonly T cmdObject;

        protected Command(T cmdObject)
        {
            this.cmdObject = cmdObject;
        }
    }

    internal abstract class CommandEx<T> : CommandBase, ICommandEx
    {
        protected readonly T CmdObject;
        private object tag;

        protected CommandEx(T cmdObject)
        {
            CmdObject = cmdObject;
        }

        public object Tag { get { return tag; } set { tag = value; } }
    }
}
