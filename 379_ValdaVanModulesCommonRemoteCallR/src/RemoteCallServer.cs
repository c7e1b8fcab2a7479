/*
 * Carries out a remote call described by an InternalRemoteCallArgument on a locally resolved
 * object, using reflection. First it resolves the target instance from the target type. Next it
 * looks for a non-generic overload by argument runtime types; failing that, it looks for a generic
 * method and infers its type arguments from the arguments plus any explicit GenericMethodTypes. It
 * then invokes the method. Every failure is turned into a RemoteResponse with a status, and the
 * result is wrapped with the original call identifier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.RemoteCall.Interface;
using ValdaVan.Modules.Common.RemoteCall.RebusServer.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace ValdaVan.Modules.Common.RemoteCall.RebusServer
{
    [RegisterType(typeof(IRemoteCallServer))]
    public class RemoteCallServer : IRemoteCallServer, IDependency
    {
        private readonly ILazyResolve _lazyResolver;
        private readonly ILogger _logger;

        public RemoteCallServer(ILazyResolve lazyResolver, Logger.Interface.ILogger logger)
        {
            _lazyResolver = lazyResolver;
            _logger = logger;
        }
        public InternalRemoteResponse PerformCall(InternalRemoteCallArgument remoteCallArgument)
        {
            // Returns the caller's CallIdentifier unchanged, so a reply can be matched to its
            // request.
            return new InternalRemoteResponse(remoteCallArgument.CallIdentifier, InnerPerformCall(remoteCallArgument));
        }

        private RemoteResponse InnerPerformCall(RemoteCallArgument remoteCallArgument)
        {
            _logger.WriteDebug($"perform call: target = {remoteCallArgument.TargetType} -> {remoteCallArgument.MethodName}");
            //Get target object
            object target = null;
            try
            {
                // A resolver exception and a null target both give MethodNotFound; only the
                // exception case carries the exception.
                target = _lazyResolver.Resolve(remoteCallArgument.TargetType);
            }
            catch (Exception ex)
            {
                return new RemoteResponse(RemoteCallStatus.MethodNotFound, ex);
            }
            if (target == null)
                return new RemoteResponse(RemoteCallStatus.MethodNotFound);

            var targetType = target.GetType();
            MethodInfo mi = null;

            // Runtime types of the arguments, with null kept for null arguments. Generic matching
            // below uses them to infer type parameters.
            var argumentTypes = remoteCallArgument.Args.Select(x => x?.GetType()).ToArray();

            try
            {
                mi = GetMethod(targetType, remoteCallArgument.MethodName, remoteCallArgument.Args);
                _logger.WriteDebug($"CallServer 1: mi = {(mi != null ? mi.Name : "<null>")}");
            }
            catch (Exception ex)
            {
                // A failure in overload lookup is only logged, so the generic search below still
                // gets a chance.
                _logger.WriteDebug($"CallServer 1: An error occured: {ex}");
            }
            // A generic method can pass GetMethod when none of its bare generic parameters
            // received a non-null argument. It must be closed with explicit types before it can be
            // invoked. MakeGeneric returns null when none are given or their count differs, which
            // also hands off to the generic search.
            if (mi != null && mi.ContainsGenericParameters)
            {
                mi = MakeGeneric(mi, remoteCallArgument.GenericMethodTypes);
                _logger.WriteDebug($"CallServer 2: mi = {(mi != null ? mi.Name : "<null>")}");
            }
            if (mi == null)
            {
                try
                {
                    //In case of forwarding a method we need to check for generic versions as well
                    mi = GetGenericMethod(remoteCallArgument.MethodName, targetType, argumentTypes, remoteCallArgument.GenericMethodTypes);
                    _logger.WriteDebug($"CallServer 3: mi = {(mi != null ? mi.Name : "<null>")}");
                }
                catch (Exception ex)
                {
                    _logger.WriteDebug($"CallServer 2: mi => excpetion : {ex}");
                    // Exceptions from the generic search, such as a wrong GenericMethodTypes count
                    // or type arguments that cannot be inferred, are reported as NoMatchingMethod
                    // with the cause attached.
                    return new RemoteResponse(RemoteCallStatus.NoMatchingMethod, ex);
                }
            }
            if (mi == null)
            {
                // A method with the right name exists, but no overload fits the arguments, so the
                // status is WrongParameters rather than NoMatchingMethod.
                if (targetType.GetMethods().Where(m => m.Name == remoteCallArgument.MethodName).Any())
                {
                    return new RemoteResponse(RemoteCallStatus.WrongParameters);
                }
                else
                {
                    return new RemoteResponse(RemoteCallStatus.NoMatchingMethod);
                }
            }


            //perform the call
            object result = null;
            try
            {
                result = mi.Invoke(target, remoteCallArgument.Args);
            }
            catch (TargetInvocationException tex)
            {
                // Exceptions thrown inside the target method arrive wrapped by reflection.
                // Unwrapping them reports the method's own error.
                return new RemoteResponse(RemoteCallStatus.RemoteMethodException, tex.InnerException);
            }
            catch (Exception e)
            {
                // Failures of the invocation itself, for example arguments the chosen method
                // cannot accept, are reported with the plain Exception status.
                return new RemoteResponse(RemoteCallStatus.Exception, e);
            }
            return new RemoteResponse(result);
        }

        private MethodInfo MakeGeneric(MethodInfo mi, Type[] genericMethodTypes)
        {
            if (genericMethodTypes != null)
            {
                // The explicit type count must equal the method's generic arity exactly. For
                // example, two types for M<T> gives null, not an exception.
                if (mi.GetGenericArguments().Count() != genericMethodTypes.Length)
                {
                    return null;
                }
                return mi.MakeGenericMethod(genericMethodTypes);
            }
            return null;
        }
        private MethodInfo GetGenericMethod(string methodName, Type targetType, Type[] argumentTypes, Type[] genericMethodTypes)
        {

            // Candidates are generic methods with the requested name and the same parameter count
            // as the arguments supplied.
            var methods = targetType.GetMethods().Where(m => m.Name == methodName && m.IsGenericMethod).Where(m => m.GetParameters().Count() == argumentTypes.Count());
            if (genericMethodTypes != null)
            {
                methods = methods.Where(x => x.GetGenericArguments().Count() == genericMethodTypes.Length);
                if (!methods.Any())
                {
                    throw new ArgumentException("The no of supplied 'GenericMethodTypes' does not match any generic methods.");
                }
            }
            var passingMethods = new List<MethodInfo>();
            foreach (var method in methods)
            {
                var parameterInfos = method.GetParameters();
                var areMatching = true;
                for (int i = 0; i < argumentTypes.Length; i++)
                {
                    // A parameter typed as a bare generic parameter accepts any argument. Other
                    // parameters need an assignable runtime type, so a null argument there never
                    // matches, because IsAssignableFrom(null) is false.
                    areMatching = parameterInfos[i].ParameterType.IsGenericParameter || parameterInfos[i].ParameterType.IsAssignableFrom(argumentTypes[i]);
                    if (!areMatching) break;
                }
                if (areMatching)
                {
                    passingMethods.Add(method);
                }

            }
            if (!passingMethods.Any()) return null;

            // When several overloads fit, the one with the fewest generic parameters is chosen.
            // For example, M<T>(T) is preferred over M<T, U>(T).
            var baseMethod = passingMethods.OrderBy(x => x.GetGenericArguments().Count()).First();

            return MakeGeneric(baseMethod, argumentTypes, genericMethodTypes);
        }
        private MethodInfo MakeGeneric(MethodInfo baseMethod, Type[] argumentTypes, Type[] genericMethodTypes)
        {

            var methodParameters = baseMethod.GetParameters();

            // Starts with one empty slot per generic parameter. A slot is filled only from
            // parameters typed directly as a generic parameter; types such as List<T> contribute
            // nothing.
            var resultingTypeArguments = new Type[baseMethod.GetGenericArguments().Length];
            for (int i = 0; i < argumentTypes.Length; i++)
            {
                if (methodParameters[i].ParameterType.IsGenericParameter)
                {
                    var pos = methodParameters[i].ParameterType.GenericParameterPosition;
                    // A non-null argument's runtime type always wins, even over an earlier slot
                    // value. An explicit type is used only for a slot that is still empty and
                    // whose argument is null. For example, M<T>(T a, T b) with ("x", null) gives T
                    // = string.
                    if (argumentTypes[i] != null)
                        resultingTypeArguments[pos] = argumentTypes[i];
                    else if (resultingTypeArguments[pos] == null)
                        resultingTypeArguments[pos] = genericMethodTypes[pos];
                }
            }
            var typeargs = resultingTypeArguments.ToArray();
            if (genericMethodTypes != null)
            {
                // Any explicit types must equal the inferred ones position by position. For
                // example, inferring int while the caller supplied long throws.
                for (int i = 0; i < genericMethodTypes.Length; i++)
                {
                    if (genericMethodTypes[i] != typeargs[i])
                    {
                        throw new ArgumentException("The supplied GenericMethodTypes does not match the type of the supplied arguments.");
                    }
                }
            }
            // Slots that no argument or explicit type filled cannot be closed, so the caller is
            // told to supply GenericMethodTypes.
            if (resultingTypeArguments.Any(x => x == null))
            {
                throw new ArgumentException("One or more generic arguments are null. The Type argument must be supplied explicitly by means of 'GenericMethodTypes'");
            }
            return baseMethod.MakeGenericMethod(resultingTypeArguments.ToArray());

        }
        private MethodInfo GetMethod(Type targetType, string methodName, Object[] arguments)
        {
            var methods = targetType.GetMethods().Where(x => x.Name == methodName);
            var passingMethods = new List<MethodInfo>();
            foreach (var method in methods)
            {
                var parameterInfos = method.GetParameters();
                // Only overloads with the same parameter count as the arguments are considered.
                // Optional and params parameters therefore need every value passed explicitly.
                if (parameterInfos.Length != arguments.Length) continue;
                var matchesExactly = true;
                var areMatching = true;
                for (int i = 0; i < parameterInfos.Length; i++)
                {
                    var arg = arguments[i];
                    var param = parameterInfos[i];
                    if (arg == null)
                    {
                        // A null argument fits any reference type or Nullable<T> parameter. It
                        // never fits a non-nullable value type, and it counts toward neither an
                        // exact nor a non-exact match.
                        if (param.ParameterType.IsValueType && Nullable.GetUnderlyingType(param.ParameterType) == null)
                        {
                            areMatching = false;
                            break;
                        }
                        continue;
                    }

                    // A non-null argument for a bare generic parameter disqualifies the overload
                    // here. Such methods are left to the generic search.
                    if (param.ParameterType.IsGenericParameter)
                    {
                        areMatching = false;
                        break;
                    }
                    if (param.ParameterType != arg.GetType())
                        matchesExactly = false;
                    if (!param.ParameterType.IsAssignableFrom(arg.GetType()))
                    {
                        areMatching = false;
                        break;
                    }
                }
                // An overload whose every non-null argument has exactly the parameter's type is
                // returned at once. For example, Foo(string) beats Foo(object) for a string
                // argument.
                if (matchesExactly && areMatching)
                {
                    return method;
                }
                if (areMatching)
                {
                    passingMethods.Add(method);
                }
            }
            // Without an exact match, the first assignable overload in reflection order wins. The
            // result is null when none fits.
            return passingMethods.FirstOrDefault();
        }

    }
}
