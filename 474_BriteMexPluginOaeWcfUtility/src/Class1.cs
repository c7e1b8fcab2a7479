/*
 * Holds the process-wide resolver and two simple implementations. DiContainerClass keeps one
 * static IDiResolver, which the plugin must install through SetResolver before anything reads
 * Instance; ClientBase.Synchronizer resolves its ISynchronizer from it. FixedPreDefinedDiResolver
 * answers lookups from a ready-made type-to-object dictionary. CurrentSyncObject records the
 * synchronization context of the thread that builds it.
 */
using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.GuiSyncContext.Interface;

namespace BriteMex.Plugin.Oae.WcfUtility
{
    public class DiContainerClass
    {
        private static IDiResolver _instance;

        public static IDiResolver Instance
        {
            get
            {
                // Reading before SetResolver, or after SetResolver(null), throws instead of
                // returning null.
                if (_instance == null)
                {
                    throw new InvalidOperationException("Resolver not set by plugin yet.");
                }

                return _instance;
            }
        }

        public static void SetResolver(IDiResolver resolver)
        {
            _instance = resolver;
        }
    }

    public class CurrentSyncObject : ISyncObject, IGlobalSingletonDependency
    {
        private System.Threading.SynchronizationContext _context;
        public System.Threading.SynchronizationContext SynchronizationContext
        {
            get
            {
                return _context;
            }
        }

        public CurrentSyncObject()
        {
            // Captured once at construction; it is null when the constructing thread has no
            // context.
            _context = System.Threading.SynchronizationContext.Current;
        }
    }

    public class FixedPreDefinedDiResolver: IDiResolver
    {
        /// <summary>
        /// The field is static, so every instance shares the dictionary passed to the most recently
        /// constructed resolver.
        /// </summary>
        private static Dictionary<Type, object> _knownTypes = new Dictionary<Type, object>();

        public FixedPreDefinedDiResolver(Dictionary<Type, object> knownTypes)
        { 
            _knownTypes = knownTypes;
        }

        public T Resolve<T>()
        {
            // Lookup is by exact Type key, and an unregistered type yields default(T), e.g. null
            // for an interface. The cast goes through dynamic, so the conversion is bound at run
            // time against the stored object's actual type.
            if (_knownTypes.ContainsKey(typeof(T))) 
            {
                object returnObject; 
                _knownTypes.TryGetValue(typeof(T), out returnObject);
                return (T)(dynamic)returnObject;
            }

            return default(T);
        }

        public object Resolve(Type interfaceType)
        {
            if (_knownTypes.ContainsKey(interfaceType))
            {
                object returnObject;
                _knownTypes.TryGetValue(interfaceType, out returnObject);
                return returnObject;
            }

            return null;
        }

        public IEnumerable<T> ResolveComposition<T>() where T : ICompositionDependency
        {
            throw new NotImplementedException();
        }

        public IEnumerable<dynamic> ResolveComposition(Type type)
        {
            throw new NotImplementedException();
        }
    }
}
