/*
 * Pairs one type implementation with its interfaces, both set once by the constructor and
 * read-only afterwards.
 */
using System.Collections.Generic;

namespace Jalvetro.Framework.Libraries.UnityShell
{
    public class ClassInfo
    {
        public ClassInfo(
            TypeImplementation implementation,
            IEnumerable<TypeInterface> interfaces)
        {
            Implementation = implementation;
            // The sequence reference is stored as given, without copying or null checks.
            Interfaces = interfaces;
        }

        public TypeImplementation Implementation { get; }

        public IEnumerable<TypeInterface> Interfaces { get; }
    }
}
