/*
 * Cloneable point exposing an integer step and level, both read-only.
 */
using System;

namespace BriteMex.Plugin.Aud
{
    public interface IAdaptivePoint : ICloneable
    {
        int Step { get; }
        int Level { get; }
    }
}
