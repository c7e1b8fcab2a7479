/*
 * A byte list on VarListByValue<byte> that ReflectString uses to carry encoded string bytes, with
 * a typed copy and explicit conversions to and from byte[], all through ToArray and FromArray.
 */
namespace NorsaVel.BinarySerializer
{
	public class ByteList : VarListByValue<byte>
	{
		/// <summary>
		/// This method behaves in an optimized way over Clone(), in that
		/// a returned object does not need to be cast to a ByteList
		/// </summary>
		/// <returns></returns>
		public ByteList CloneTyped()
		{
			ByteList newList = new ByteList();
			byte[] newArray = this.ToArray();
			newList.FromArray(newArray);
			return newList;
		}

	    #region IVariableList Members
		public object Clone()
		{
			return CloneTyped();
		}

	    /// <summary>
	    /// Explicit both ways, so a cast is needed to move between array and list.
	    /// </summary>
	    public static explicit operator byte[](ByteList byteList)
	    {
	        return byteList.ToArray();
	    }

        public static explicit operator ByteList(byte[] bytes)
        {
            ByteList byteList = new ByteList();
            byteList.FromArray(bytes);
            return byteList;
        }
        #endregion
    }
}
