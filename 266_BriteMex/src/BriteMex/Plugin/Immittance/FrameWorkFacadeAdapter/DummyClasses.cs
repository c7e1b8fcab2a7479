/*
 * Declares the parameterless void delegate that the facade's callback test invokes.
 */
using BriteMex.LowLevelUtility;
using System.Runtime.CompilerServices;

namespace BriteMex.Plugin.Immittance.FrameWorkFacadeAdapter
{
    internal delegate void CallBack();
}
