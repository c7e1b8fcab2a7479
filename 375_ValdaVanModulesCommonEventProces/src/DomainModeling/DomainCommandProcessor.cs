/*
 * Routes every IDomainCommand published on the messenger to a processor for the command's
 * aggregate id type. HandleCommand only hands the command to the dispatcher, which later calls
 * ProcessCommand either inline or on its worker thread. ProcessCommand reads T from the command's
 * IDomainCommand<T> interface. It then creates IDomainCommandProcessorInternal<T> through the
 * scope's CreateInstance method by reflection and caches it per T.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace ValdaVan.Modules.Common.EventProcessing.DomainModeling
{
    [RegisterType(typeof(IDomainCommandProcessor))]
    public class DomainCommandProcessor : IDomainCommandProcessor, IGlobalSingletonDependency
    {
        private readonly IMessenger _messenger;
        /// <summary>
        /// Holds one processor per aggregate id type, created when the first command for that type
        /// arrives and reused after that.
        /// </summary>
        private readonly Dictionary<Type, IDomainCommandProcessorBase> _handlerCache = new Dictionary<Type, IDomainCommandProcessorBase>();
        private IScope _scope;
        private ICommandDispatcher _commandDispatcher;

        public DomainCommandProcessor(IMessenger messenger, IScope scope, ICommandDispatcher commandDispatcher)
        {
            _scope = scope;
            _messenger = messenger;
            // Registered with derived messages included, so commands whose concrete type
            // implements IDomainCommand reach HandleCommand.
            _messenger.Register<IDomainCommand>(this, HandleCommand);
            _commandDispatcher = commandDispatcher;
            // The dispatcher calls back into ProcessCommand for each command it runs.
            commandDispatcher.Initialize(ProcessCommand);
        }

        private void ProcessCommand(IDomainCommand cmd)
        {
            IDomainCommandProcessorBase handler;
            var commandProcessorType = GetCommandProcessorType(cmd);

            _handlerCache.TryGetValue(commandProcessorType, out handler);

            if (handler == null)
            {
                // Example: a command implementing IDomainCommand<X> yields
                // IDomainCommandProcessorInternal<X>.
                var type = typeof(IDomainCommandProcessorInternal<>).MakeGenericType(commandProcessorType);

                // The generic argument is known only at run time, so the scope's CreateInstance<T>
                // is found and invoked through reflection.
                handler = (IDomainCommandProcessorBase)_scope.GetType().GetMethod("CreateInstance").MakeGenericMethod(type).Invoke(_scope, null);

                if (handler == null)
                {
                    // A null instance is reported as an error and never cached.
                    throw new Exception("CreateInstance not found on Scope");
                }

                _handlerCache.Add(commandProcessorType, handler);
            }

            handler.Handle(cmd);
        }
        private void HandleCommand(IDomainCommand cmd)
        {
            _commandDispatcher.EnqueueCommand(cmd);
        }

        private static Type GetCommandProcessorType(IDomainCommand cmd)
        {
            foreach (var type in cmd.GetType().GetInterfaces())
            {
                // The first IDomainCommand<> interface found supplies the aggregate id type.
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IDomainCommand<>) && type.GetGenericArguments()[0] != null)
                {
                    return type.GetGenericArguments()[0];
                }
            }

            // A command with no IDomainCommand<> interface fails here, and the dispatcher reports
            // the exception as an ErrorEvent.
            throw new Exception($"CommandProcessor not found for type: {cmd.GetType()}");
        }  
    }
}
