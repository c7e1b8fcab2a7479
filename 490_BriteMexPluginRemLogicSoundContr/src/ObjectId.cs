using System.Runtime.Serialization;

namespace BriteMex.Plugin.Rem.Logic.SoundControl
{
    /// <summary>
    /// Gives each object a number of its own for the trace lines, so that the lines of one sound
    /// control can be told from those of another. The first object asked about gets 1.
    /// </summary>
    internal sealed class ObjectId
    {
        private static readonly ObjectId instance = new ObjectId();

        private readonly ObjectIDGenerator generator = new ObjectIDGenerator();

        private ObjectId()
        {
        }

        public static ObjectId Instance
        {
            get { return instance; }
        }

        public long GetObjectId(object obj)
        {
            bool firstTime;
            lock (generator)
            {
                return generator.GetId(obj, out firstTime);
            }
        }
    }
}
