using System;
using System.Linq;

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration {
   /// <summary>
   /// Extends IndexOutOfRangeException for support of the cause which can be added (in Ex.Data).
   /// </summary>
   public static class IndexOutOfRangeEx {

      /// <summary>
      /// Keys into Exception.Data; the getters and setters must use these same strings to find each
      /// other's values.
      /// </summary>
      const string minIndex = "MinIndex";
      const string maxIndex = "MaxIndex";

      /// <summary>
      /// Provides the min index which definition is given by the caller.
      /// </summary>
      public static object MinIndex(this IndexOutOfRangeException ioore) { return ioore.Data[minIndex]; }

      /// <summary>
      /// Returns true if the index MinIndex is available.
      /// </summary>
      public static bool IsMinIndexAvailable(this IndexOutOfRangeException ioore) { return ioore.Data.Contains( minIndex ); }

      /// <summary>
      /// Sets the index provided by the caller.
      /// </summary>
      public static void MinIndex(this IndexOutOfRangeException ioore, object value) { ioore.Data[minIndex] = value; }


      /// <summary>
      /// Provides the max index which definition is given by the caller.
      /// </summary>
      public static object MaxIndex(this IndexOutOfRangeException ioore) { return ioore.Data[maxIndex]; }

      /// <summary>
      /// Returns true if the index MaxIndex is available.
      /// </summary>
      public static bool IsMaxIndexAvailable(this IndexOutOfRangeException ioore) { return ioore.Data.Contains( maxIndex ); }

      /// <summary>
      /// Sets the index provided by the caller.
      /// </summary>
      public static void MaxIndex(this IndexOutOfRangeException ioore, object value) { ioore.Data[maxIndex] = value; }
   }
}
