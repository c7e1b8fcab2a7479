/*
 * Pairs two values of one type and gives the pair value semantics, so two separately built pairs
 * holding equal members match in Equals and produce the same hash.
 */
using System.Collections.Generic;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// A pair of arguments, equal when both arguments are equal.
    /// </summary>
    public sealed class CPCommandDescriptorArgument<T>
    {
        private const int Multiplier = 10;
        
        public T Argument1 { get; set; }
        public T Argument2 { get; set; }

        public CPCommandDescriptorArgument(T argument1, T argument2)
        {
            Argument1 = argument1;
            Argument2 = argument2;
                
        }

        public override bool Equals(object obj)
        {
            CPCommandDescriptorArgument<T> other = obj as CPCommandDescriptorArgument<T>;
            if (other == null)
                return false;
            // Equality compares both arguments pairwise.
            return EqualityComparer<T>.Default.Equals(Argument1, other.Argument1)
                && EqualityComparer<T>.Default.Equals(Argument2, other.Argument2);
        }

        public override int GetHashCode()
        {
            // Scales the first hash by ten before adding the second, so order counts: member
            // hashes 3 and 7 give 37, while swapped they give 73.
            return Argument1.GetHashCode() * Multiplier + Argument2.GetHashCode();
        }
    }
}
