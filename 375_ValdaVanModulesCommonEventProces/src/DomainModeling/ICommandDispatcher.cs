/*
 * Declares a dispatcher contract: Initialize takes a handler for domain commands and
 * EnqueueCommand accepts commands; IDependency marks it for DI registration.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace ValdaVan.Modules.Common.EventProcessing.DomainModeling
{
    public interface ICommandDispatcher : IDependency
    {
        void EnqueueCommand(IDomainCommand cmd);
        void Initialize(Action<IDomainCommand> handler);
    }
}
