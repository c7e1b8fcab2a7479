/*
 * Turns an action's XML content into a HitSession. It finds the HitSession elements, picks the
 * Hit200 schema version from each element's namespace, deserializes the element into the matching
 * class and converts the result with HitSession.FromFormat200_X.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.Hit.ActionDeserializer.Interface;
using BriteMex.Data.RemHit.Hit200_2;
using Hit200 = BriteMex.Data.RemHit.Hit200;
using Hit200_1 = BriteMex.Data.RemHit.Hit200_1;
using Hit200_2 = BriteMex.Data.RemHit.Hit200_2;

namespace IxbeVel.Hit.ActionDeserializer
{
  [RegisterType(typeof (IHitActionDeserializer))]
  public class HitActionDeserializer : IHitActionDeserializer
  {
    public HitSession Deserialize(ISolnotiaActionData action)
    {
      HitSession result = null;

      // Matches elements at any depth by local name only. Each node with a known namespace
      // overwrites result, so the last one wins; null is returned if none matches.
      foreach (var hitSessionNode in
        action.SolnotiaDataContent.Descendants().Where(h => h.Name.LocalName == "HitSession"))
      {
        var hitFormat = hitSessionNode.Name.NamespaceName;
        switch (hitFormat)
        {
          case "urn:schemas-jaldera-com:hit200":
            result = GetCurrentHit200<Hit200.HitSession>(hitSessionNode);
            break;
          case "urn:schemas-jaldera-com:hit200_1":
            result = GetCurrentHit200<Hit200_1.HitSession>(hitSessionNode);
            break;
          case "urn:schemas-jaldera-com:hit200_2":
            result = GetCurrentHit200<Hit200_2.HitSession>(hitSessionNode);
            break;
        }
      }
      return result;
    }

    /// <summary>
    /// The constraint requires the Hit200_1 and Hit200_2 session types to derive from
    /// Hit200.HitSession, so one conversion handles all three.
    /// </summary>
    private HitSession GetCurrentHit200<TNOAH>(XElement hit200_x_XmlData) where TNOAH : Hit200.HitSession
    {
      var hitSession = Deserialize<TNOAH>(hit200_x_XmlData);
      return HitSession.FromFormat200_X(hitSession);
    }

    private T Deserialize<T>(XElement node) where T : class
    {
      T result = default(T);
      var xmlSerializer = new XmlSerializer(typeof (T));
      using (var memoryStream = new MemoryStream())
      {
        node.Save(memoryStream);
        // Save leaves the stream at its end, so without this rewind the serializer would read
        // nothing.
        memoryStream.Position = 0;
        result = xmlSerializer.Deserialize(memoryStream) as T;
      }
      return result;
    }
  }
}
