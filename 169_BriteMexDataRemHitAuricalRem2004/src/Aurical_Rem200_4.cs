/*
 * Defines fixed-size text buffers and fixed-count arrays of them, each subclass only overriding
 * GetSize to set its byte or element count for its base type; a curve comment line can also join
 * its two buffers into one string.
 */
using BriteMex.Data.Common;
using System.Xml.Serialization;


namespace BriteMex.Data.RemHit.Aurical_Rem200_4 {
   public class TCommentsBuffer : ByteCharString {
      protected override int GetSize () {
         return 71; // bytes guaranteed
      }
   }

   public class TCurveCommentsBuffer : ByteCharString {
      protected override int GetSize () {
         return 36; // bytes guaranteed
      }
   }

   public class TCurveCommentsBufferLine : ArrayOf<TCurveCommentsBuffer> , IBaseElement {
      protected override int GetSize () {
         return 2; // elements guaranteed
      }
      // additional optional property
      /// <value>
      /// the comment concatenates those strings upon a whitespace
      /// </value>
      [XmlIgnore]
      public string ConcatenatedComment
      {
         // The first buffer's Lenght is checked before the second's, so two empty buffers return
         // the second's Text; "A" and "B" give "A B", and "A" with "" gives "A".
         get{
            if (base [0].Lenght == 0)
               return base[1].Text;
            if(base[1].Lenght == 0)
               return base[0].Text;
            return base [0].Text+ ' ' + base [1].Text;
         }
      }
   }

   public class ListHelperTCommentsBuffer2 : ArrayOf<TCommentsBuffer> {
      protected override int GetSize () {
         return 2; // elements guaranteed
      }
   }

   public class ListHelperTCurveCommentsBufferLine15 : ArrayOf<TCurveCommentsBufferLine> {
      protected override int GetSize () {
         return 15; // elements guaranteed
      }
   }

}
