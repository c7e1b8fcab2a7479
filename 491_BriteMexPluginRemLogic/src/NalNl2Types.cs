/*
 * Holds seven nested enums and, for each, a static list of all its values, built on first read and
 * cached in a static field for later reads. Every getter follows one pattern: if its field is
 * null, it creates an empty ReadOnlyList, fills it through a cast to List with each value
 * Enum.GetValues yields, then returns the field. The getters share no state, so each list is built
 * independently of the others.
 */
using System;
using System.Collections.Generic;

namespace BriteMex.Plugin.Rem.Logic
{
  public class NalNl2Types
  {
    /// <summary>
    /// Each field stays null until its getter's first call; after that the getter returns that same
    /// list instance on every call, so all callers share one object.
    /// </summary>
    private static ReadOnlyList<Recdhtype> recdhValues;
    private static ReadOnlyList<HearingAidType> hearingAidTypeValues;
    private static ReadOnlyList<Tubing> tubingValues;
    private static ReadOnlyList<VentingType> ventingTypeValues;
    private static ReadOnlyList<FittingDepth> fittingDepthValues;
    private static ReadOnlyList<RECDhMeasuredWithOwnMold> rECDhMeasuredWithOwnMoldValues;
    private static ReadOnlyList<Recdttype> recdtValues;

    public static ReadOnlyList<Recdhtype> RecdhValues
    {
      get
      {
        if (recdhValues == null)
        {
          // The list starts empty; the cast to List below is what gives the getter access to Add.
          recdhValues = new ReadOnlyList<Recdhtype>();
          // Enum.GetValues yields values sorted by underlying value, so with implicit values 0 and
          // 1 the list reads Predicted, Measured.
          foreach (Recdhtype val in Enum.GetValues(typeof(Recdhtype)))
          {
            ((List<Recdhtype>)recdhValues).Add(val);
          }
        }

        return recdhValues;
      }
    }

    public static ReadOnlyList<HearingAidType> HearingAidTypeValues
    {
      get
      {
        if (hearingAidTypeValues == null)
        {
          hearingAidTypeValues = new ReadOnlyList<HearingAidType>();
          foreach (HearingAidType val in Enum.GetValues(typeof(HearingAidType)))
          {
            ((List<HearingAidType>)hearingAidTypeValues).Add(val);
          }
        }

        return hearingAidTypeValues;
      }
    }

    public static ReadOnlyList<Tubing> TubingValues
    {
      get
      {
        if (tubingValues == null)
        {
          tubingValues = new ReadOnlyList<Tubing>();
          // Tubing has six members, so this list holds six entries, Libby4 first and None last.
          foreach (Tubing val in Enum.GetValues(typeof(Tubing)))
          {
            ((List<Tubing>)tubingValues).Add(val);
          }
        }

        return tubingValues;
      }
    }

    public static ReadOnlyList<VentingType> VentingTypeValues
    {
      get
      {
        if (ventingTypeValues == null)
        {
          ventingTypeValues = new ReadOnlyList<VentingType>();
          foreach (VentingType val in Enum.GetValues(typeof(VentingType)))
          {
            ((List<VentingType>)ventingTypeValues).Add(val);
          }
        }

        return ventingTypeValues;
      }
    }

    public static ReadOnlyList<FittingDepth> FittingDepthValues
    {
      get
      {
        if (fittingDepthValues == null)
        {
          fittingDepthValues = new ReadOnlyList<FittingDepth>();
          foreach (FittingDepth val in Enum.GetValues(typeof(FittingDepth)))
          {
            ((List<FittingDepth>)fittingDepthValues).Add(val);
          }
        }

        return fittingDepthValues;
      }
    }
    public static ReadOnlyList<RECDhMeasuredWithOwnMold> RECDhMeasuredWithOwnMoldValues
    {
      get
      {
        if (rECDhMeasuredWithOwnMoldValues == null)
        {
          rECDhMeasuredWithOwnMoldValues = new ReadOnlyList<RECDhMeasuredWithOwnMold>();
          foreach (RECDhMeasuredWithOwnMold val in Enum.GetValues(typeof(RECDhMeasuredWithOwnMold)))
          {
            ((List<RECDhMeasuredWithOwnMold>)rECDhMeasuredWithOwnMoldValues).Add(val);
          }
        }

        return rECDhMeasuredWithOwnMoldValues;
      }
    }
    /// <summary>
    /// The property name differs from its backing field recdtValues; both refer to the Recdttype
    /// list.
    /// </summary>
    public static ReadOnlyList<Recdttype> RecdttypeValues
    {
      get
      {
        if (recdtValues == null)
        {
          recdtValues = new ReadOnlyList<Recdttype>();
          foreach (Recdttype val in Enum.GetValues(typeof(Recdttype)))
          {
            ((List<Recdttype>)recdtValues).Add(val);
          }
        }

        return recdtValues;
      }
    }

    /// <summary>
    /// Members take implicit values 0 to 3, so HearingAidTypeValues lists CIC, ITC, ITE, BTE in
    /// that order.
    /// </summary>
    public enum HearingAidType
    {
      CIC,
      ITC,
      ITE,
      BTE
    }

    public enum Tubing
    {
      Libby4,
      Libby3,
      N13,
      ThinTube,
      RITC,
      None,
    }

    /// <summary>
    /// Members are numbered 0 through 6 in declaration order, so _1mm is 3 and Open is 6; the
    /// leading underscore lets these names begin with a digit.
    /// </summary>
    public enum VentingType
    {
      Tight,
      Occluded,
      Closed,
      _1mm,
      _2mm,
      _3mm,
      Open
    }

    public enum FittingDepth
    {
      Standard,
      Deep,
      Shallow
    }

    public enum Recdhtype
    {
      Predicted,
      Measured
    }

    public enum Recdttype
    {
      Predicted,
      Measured
    }

    /// <summary>
    /// With HA1 = 0 and HA2 = 1, RECDhMeasuredWithOwnMoldValues returns a two-entry list in that
    /// order.
    /// </summary>
    public enum RECDhMeasuredWithOwnMold
    {
        HA1,

        HA2
    }
  }
}
