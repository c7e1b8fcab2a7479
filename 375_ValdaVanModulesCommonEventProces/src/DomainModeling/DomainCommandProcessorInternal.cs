/*
 * Processes commands for one aggregate id type T_ID. At construction it resolves the command model
 * repository once. For each command it loads the model for the command's aggregate id and calls
 * the model's Process. If resolution fails, the error is traced and the repository stays null, so
 * every later command for this type is skipped without error. Handle also ignores commands that do
 * not implement IDomainCommand<T_ID>.
 */
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System.Diagnostics;
using System.Reflection;

namespace ValdaVan.Modules.Common.EventProcessing.DomainModeling
{ 
    [RegisterType(typeof(IDomainCommandProcessorInternal<>))]
    public class DomainCommandProcessorInternal<T_ID> : IDomainCommandProcessorInternal<T_ID>, IGlobalSingletonDependency
    where T_ID : AggregateId
    {

        private readonly ICommandModelRepository<T_ID> _repository;

        public DomainCommandProcessorInternal(ILazyResolve lazyResolver)
        {
            try
            {
                _repository = lazyResolver.Resolve<ICommandModelRepository<T_ID>>();
            }
            catch (System.Exception e)
            {
                Trace.TraceError($"Command model repository for {typeof(T_ID)} could not be resolved: {e}");
            }
        }

        public void Handle(IDomainCommand cmd)
        {
            var typedCommand = cmd as IDomainCommand<T_ID>;
            if (typedCommand != null)
            {
                HandleCommand(typedCommand);
            }
        }

        private void HandleCommand(IDomainCommand<T_ID> cmd)
        {
            if (_repository != null)
            {
                FindHandlerAndProcess(_repository.GetCommandModel(cmd.AggregateId), cmd);
            }
        }

        private static void FindHandlerAndProcess(ICommandModel<T_ID, IDomainCommand<T_ID>> model, IDomainCommand<T_ID> cmd)
        {
            try
            {
                var cmdType = cmd.GetType();
                // Example: for a command of type C, t is ICommandModel<T_ID, C>. A model
                // implementing it gets its Process(C) called by reflection. Any other model gets
                // the general Process(IDomainCommand<T_ID>).
                var t = typeof(ICommandModel<,>).MakeGenericType(typeof(T_ID), cmdType);
                if (t.IsAssignableFrom(model.GetType()))
                {
                    t.InvokeMember("Process", BindingFlags.InvokeMethod, null, model, new object[] { cmd });
                }
                else
                {
                    model.Process(cmd);
                }
                Debug.WriteLine($"command processed {cmd}");
            }
            catch (TargetInvocationException e)
            {
                // Reflection wraps exceptions thrown by Process in TargetInvocationException. The
                // model's own exception is rethrown inside CommandModelException. The direct call
                // on the else branch throws unwrapped.
                throw new CommandModelException(e.InnerException);
            }
        }
    }
}
