/*
 * Gives each thread its own lazily created Random, seeded from tick count and managed thread id so
 * threads starting together differ.
 */
using System;
using System.Threading;

namespace BriteMex.Plugin.Aud.Logic
{
    internal static class ThreadSafeRandom
    {
        [ThreadStatic]
        private static Random Local;

        public static Random ThisThreadsRandom
        {
            get
            {
                return Local ?? (Local = new Random(
                    unchecked(Environment.TickCount * 31 + Thread.CurrentThread.ManagedThreadId)));
            }
        }
    }
}
