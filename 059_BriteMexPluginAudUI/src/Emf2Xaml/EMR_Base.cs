using System.Collections.Generic;
using System.IO;

namespace BriteMex.Plugin.Aud.UI.Emf2Xaml
{
    /// <summary>
    /// Common fields of the EMR_POLYLINE16, EMR_POLYLINETO16, EMR_POLYBEZIER16, EMR_POLYBEZIERTO16
    /// and EMR_POLYGON16 records: the bounds and the 16-bit points.
    /// </summary>
    public class EMR_BasePOLY16 : EMFRecord
    {
        public RectL Bounds;
        public int Count;
        public List<PointS> aPoints = new List<PointS>();

        protected void ReadIn(BinaryReader EMFBinaryReader)
        {
            aPoints.Clear();
            Bounds = new RectL(EMFBinaryReader);
            Count = EMFBinaryReader.ReadInt32();
            for (int i = 0; i < Count; i++)
            {
                aPoints.Add(new PointS(EMFBinaryReader));
            }
        }
    }

    /// <summary>
    /// Common field of the EMR_LINETO and EMR_MOVETOEX records: one 32-bit point.
    /// </summary>
    public class EMR_BasePoint : EMFRecord
    {
        public PointL point;

        protected void ReadIn(BinaryReader EMFBinaryReader)
        {
            point = new PointL(EMFBinaryReader);
        }
    }
}
