using System;

namespace BriteMex.LowLevelUtility
{
    /// <summary>
    /// Base of a class with one instance, created on first use (thread safe).
    /// </summary>
    public abstract class LazySingletonBase<T> where T : class, new()
    {
        private static readonly Lazy<T> instance = new Lazy<T>(() => new T());

        public static T Instance
        {
            get { return instance.Value; }
        }
    }
}
