/*
 * Ordered, indexable collection of RegistryElement entries, adding nothing beyond Collection<T>.
 */
using System.Collections.ObjectModel;

namespace BriteMex.Kernel.Data.Types
{
    public class RegistryElements : Collection<RegistryElement>
    {
    }
}
