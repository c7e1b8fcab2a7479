/*
 * Adds a write-only volume to a disposable input graph.
 */
using BriteMex.SoundUtility;
using System;

namespace BriteMex.Plugin.Rem.Logic.SoundControl
{
    public interface IInputListener : IBaseGraph, IDisposable
    {
        int Volume { set; }
    }
}
