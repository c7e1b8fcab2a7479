/*
 * Keeps the most recent values in a fixed-size array, overwriting the oldest once every slot has
 * been written. InsertValue advances a shared write index that wraps to zero, and the indexer
 * reads values back oldest first.
 */
namespace BriteMex.Plugin.Aud.Logic
{
    using System;

    internal class CircularBuffer<T>
    {
        private bool _empty = true;
        private bool _full = false;
        
        private readonly int _bufferLenght;
        
        private readonly T[] _buffer;
        private int _bufferIx = 0;
        internal CircularBuffer(int bufferLenght)
        {
            _bufferLenght = bufferLenght;
            _buffer = new T[bufferLenght];
        }
        internal void InsertValue (T value) 
        {
            if(_empty)
            {
                _empty = false;
            }
            _buffer[_bufferIx] = value;
            _bufferIx++;
            if(_bufferIx >= _bufferLenght)
            {
                _bufferIx = 0;
                _full = true;
            }
        }
        internal int Length
        {
            get
            {
                if (_full)
                {
                    return _bufferLenght;
                }
                else if (_empty)
                {
                    return 0;
                }
                // Before the first wrap, the write index equals the number of values inserted.
                return _bufferIx;
            }
        }
        internal void Clear()
        {
            _empty = true;
            _full = false;
            // Old array contents stay in place but are hidden, because Length drops to 0.
            _bufferIx = 0;
        }
        internal bool IsFull
        {
            get
            {
                return _full;
            }
        }
        internal T this[int ix]
        {
            get
            {
                if (ix >= Length)
                {
                    throw new IndexOutOfRangeException();
                }
                if(_full)
                {
                    // Once full, the write index points at the oldest value, so index 0 maps
                    // there. For example, with length 4 and write index 1, ix 3 gives 4, which
                    // wraps to 0, the newest value.
                    var ix2 = ix + _bufferIx;
                    if(ix2 >= _bufferLenght)
                    { 
                        ix2 -= _bufferLenght;
                    }
                    return _buffer[ix2];
                }
                else
                {
                    return _buffer[ix];
                }
            }
        }
    }    
}
