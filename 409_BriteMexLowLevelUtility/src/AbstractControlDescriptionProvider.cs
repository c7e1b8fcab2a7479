using System;
using System.ComponentModel;

namespace BriteMex.LowLevelUtility
{
    /// <summary>
    /// Type description provider for an abstract control or component: wherever the abstract type
    /// would be reflected or created (as the designer does), its concrete base type stands in.
    /// Used as [TypeDescriptionProvider(typeof(AbstractControlDescriptionProvider&lt;TAbstract, TBase&gt;))].
    /// </summary>
    public class AbstractControlDescriptionProvider<TAbstract, TBase> : TypeDescriptionProvider
    {
        public AbstractControlDescriptionProvider()
            : base(TypeDescriptor.GetProvider(typeof(TAbstract)))
        {
        }

        public override Type GetReflectionType(Type objectType, object instance)
        {
            if (objectType == typeof(TAbstract))
            {
                return typeof(TBase);
            }
            return base.GetReflectionType(objectType, instance);
        }

        public override object CreateInstance(IServiceProvider provider, Type objectType, Type[] argTypes, object[] args)
        {
            if (objectType == typeof(TAbstract))
            {
                objectType = typeof(TBase);
            }
            return base.CreateInstance(provider, objectType, argTypes, args);
        }
    }
}
