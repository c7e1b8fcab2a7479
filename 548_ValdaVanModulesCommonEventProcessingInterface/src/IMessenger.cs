using System;
using Jalvetro.Framework.DI.Interface.Register;

namespace ValdaVan.Modules.Common.EventProcessing.Interface
{
    ///<summary>The message hub that carries commands and events between the parts of the
    ///program; one instance for the whole container.</summary>
    public interface IMessenger : IGlobalSingletonDependency
    {
        ///<summary>Sends the message to every recipient registered for its type or a base type.</summary>
        void Send<TMessage>(TMessage message);

        ///<summary>Sends the message to the recipients of this process only.</summary>
        void SendLocal<TMessage>(TMessage message);

        ///<summary>Registers for TMessage and every type derived from it.</summary>
        void Register<TMessage>(object recipient, Action<TMessage> action);

        ///<summary>Registers for exactly TMessage.</summary>
        void RegisterSpecificType<TMessage>(object recipient, Action<TMessage> action);

        void Unregister(object recipient);
    }
}
