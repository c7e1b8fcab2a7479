/*
 * Converts between the plugin's coupler/earpiece enums (TCouplerAdapter, TEarpiece) and the enums
 * of the DSL, NAL-NL1, NAL-NL2 and custom prescription data. Each method is a stateless switch or
 * if-chain. The forward conversions to prescription enums fall back to a default for unlisted
 * values. The inverse conversions from DslRecdType and Types.RecdType throw
 * ArgumentOutOfRangeException instead. GetRecdType(TCouplerAdapter, TEarpiece) chains
 * GetNal2Coupler and GetNal2Earpiece into the NAL-NL2 overload.
 */
using System;
using BriteMex.Data.RemHit.Rem200_4;
using BriteMex.Plugin.Rem.DataTypes;

namespace BriteMex.Plugin.Rem {
  public static class EnumUtil {
    /// <summary>
    /// The coupler picks the Ha1 or Ha2 family and the earpiece picks the Ff or P variant. An
    /// unlisted earpiece falls back to the family's Ff value, and an unlisted coupler such as Other
    /// gives Ha1Ff, so this never throws; for example, (Ha2, Unknown) gives Ha2Ff.
    /// </summary>
    public static DslRecdType GetDslRecdType(TCouplerAdapter coupler, TEarpiece earPiece) {
      switch (coupler) {
        case TCouplerAdapter.Ha1:
        switch (earPiece) {
          case TEarpiece.FreeField:
          return DslRecdType.Ha1Ff;
          case TEarpiece.Tip:
          return DslRecdType.Ha1P;
          default:
          return DslRecdType.Ha1Ff;
        }        
        case TCouplerAdapter.Ha2:
        switch (earPiece) {
          case TEarpiece.FreeField:
          return DslRecdType.Ha2Ff;
          case TEarpiece.Tip:
          return DslRecdType.Ha2P;
          default:
          return DslRecdType.Ha2Ff;
        }        
        default:
        return DslRecdType.Ha1Ff;
      }
    }

    /// <summary>
    /// Every value other than Ha2, including Other, becomes Ha1.
    /// </summary>
    public static NalNl2Coupler GetNal2Coupler(TCouplerAdapter coupler) {
      if (coupler == TCouplerAdapter.Ha2) {
        return NalNl2Coupler.Ha2;
      } 
      return NalNl2Coupler.Ha1;
    }

    /// <summary>
    /// Only Ha2 is kept; any other value becomes Ha1.
    /// </summary>
    public static TCouplerAdapter GetTCouplerAdapter(NalNl2Coupler coupler) {
      if (coupler == NalNl2Coupler.Ha2) {
        return TCouplerAdapter.Ha2;
      }
      return TCouplerAdapter.Ha1;
    }

    public static TCouplerAdapter GetTCouplerAdapter(CustomCouplerAdapter coupler) {
      if (coupler == CustomCouplerAdapter.Ha2) {
        return TCouplerAdapter.Ha2;
      }
      return TCouplerAdapter.Ha1;
    }

    /// <summary>
    /// Hdt and any unlisted value both map to Other, since TCouplerAdapter has no Hdt member here.
    /// </summary>
    public static TCouplerAdapter GetTCouplerAdapter(NalNl1RECDType type) {
      switch (type) {
        case NalNl1RECDType.Ha1:
        return TCouplerAdapter.Ha1;
        case NalNl1RECDType.Ha2:
        return TCouplerAdapter.Ha2;
        case NalNl1RECDType.Hdt:
        default:
        return TCouplerAdapter.Other;
      }
    }

    public static TCouplerAdapter GetTCouplerAdapter(Dsl4RecdType type) {
      switch (type) {
        case Dsl4RecdType.Ha1:
        return TCouplerAdapter.Ha1;
        case Dsl4RecdType.Ha2:
        return TCouplerAdapter.Ha2;
        default:
        return TCouplerAdapter.Other;
      }
    }

    /// <summary>
    /// TEarpiece.Tip pairs with NalNl2Earpiece.Mold, and every other value, including FreeField and
    /// Unknown, becomes NalNl2Earpiece.Tip.
    /// </summary>
    public static NalNl2Earpiece GetNal2Earpiece(TEarpiece earpiece) {
      if (earpiece == TEarpiece.Tip) {
        return NalNl2Earpiece.Mold;
      }
      return NalNl2Earpiece.Tip;
    }

    /// <summary>
    /// Reverses GetNal2Earpiece for known values: Mold gives Tip, and anything else gives
    /// FreeField.
    /// </summary>
    public static TEarpiece GetTearpiece(NalNl2Earpiece earpiece) {
      if (earpiece == NalNl2Earpiece.Mold) {
        return TEarpiece.Tip;
      }
      return TEarpiece.FreeField;
    }

    public static TEarpiece GetTearpiece(CustomEarpiece earpiece) {
      if (earpiece == CustomEarpiece.Mold) {
        return TEarpiece.Tip;
      }
      return TEarpiece.FreeField;
    }

    /// <summary>
    /// Ff and P variants of the same family share one coupler; values outside the four listed cases
    /// throw.
    /// </summary>
    public static TCouplerAdapter GetCoupler(DslRecdType type) {
      switch (type) {
        case DslRecdType.Ha1Ff:
        case DslRecdType.Ha1P:
        return TCouplerAdapter.Ha1;
        case DslRecdType.Ha2Ff:
        case DslRecdType.Ha2P:
        return TCouplerAdapter.Ha2;
        default:
        throw new ArgumentOutOfRangeException(nameof(type), type, null);
      }
    }

    public static TCouplerAdapter GetCoupler(Types.RecdType type) {
      switch (type) {
        case Types.RecdType.Ha1Tip:
        case Types.RecdType.Ha1Mold:
        return TCouplerAdapter.Ha1;
        case Types.RecdType.Ha2Tip:
        case Types.RecdType.Ha2Mold:
        return TCouplerAdapter.Ha2;
        default:
        throw new ArgumentOutOfRangeException(nameof(type), type, null);
      }
    }

    /// <summary>
    /// Ff variants give FreeField and P variants give Tip, which is the inverse of the earpiece
    /// choice in GetDslRecdType.
    /// </summary>
    public static TEarpiece GetEarpiece(DslRecdType type) {
      switch (type) {
        case DslRecdType.Ha1Ff:
        case DslRecdType.Ha2Ff:
        return TEarpiece.FreeField;
        case DslRecdType.Ha1P:
        case DslRecdType.Ha2P:
        return TEarpiece.Tip;
        default:
        throw new ArgumentOutOfRangeException(nameof(type), type, null);
      }
    }

    /// <summary>
    /// The Tip variants give FreeField and the Mold variants give Tip, matching GetNal2Earpiece. So
    /// TEarpiece.Tip goes to Mold, then Ha1Mold, then back to Tip.
    /// </summary>
    public static TEarpiece GetEarpiece(Types.RecdType type) {
      switch (type) {
        case Types.RecdType.Ha1Tip:
        case Types.RecdType.Ha2Tip:
        return TEarpiece.FreeField;
        case Types.RecdType.Ha1Mold:
        case Types.RecdType.Ha2Mold:
        return TEarpiece.Tip;
        default:
        throw new ArgumentOutOfRangeException(nameof(type), type, null);
      }
    }

    /// <summary>
    /// Unlike the forward helpers, an unlisted value of either argument throws, naming the
    /// offending parameter.
    /// </summary>
    public static Types.RecdType GetRecdType(NalNl2Coupler coupler, NalNl2Earpiece earpiece) {
      switch (coupler) {
        case NalNl2Coupler.Ha1:
          switch (earpiece) {
            case NalNl2Earpiece.Tip:
            return Types.RecdType.Ha1Tip;
            case NalNl2Earpiece.Mold:
            return Types.RecdType.Ha1Mold;
            default:
            throw new ArgumentOutOfRangeException(nameof(earpiece), earpiece, null);
          }
        case NalNl2Coupler.Ha2:
          switch (earpiece) {
            case NalNl2Earpiece.Tip:
            return Types.RecdType.Ha2Tip;
            case NalNl2Earpiece.Mold:
            return Types.RecdType.Ha2Mold;
            default:
            throw new ArgumentOutOfRangeException(nameof(earpiece), earpiece, null);
          }
        default:
        throw new ArgumentOutOfRangeException(nameof(coupler), coupler, null);
      }
    }

    /// <summary>
    /// Other and Unknown are rejected first because GetNal2Coupler and GetNal2Earpiece would
    /// silently map them to Ha1 and Tip. For example, (Ha2, Tip) becomes (Ha2, Mold) and then
    /// Ha2Mold.
    /// </summary>
    public static Types.RecdType GetRecdType(TCouplerAdapter coupler, TEarpiece earpiece) {
      if (coupler == TCouplerAdapter.Other) {
        throw new ArgumentOutOfRangeException($"I cannot convert {coupler}");
      }

      if (earpiece == TEarpiece.Unknown) {
        throw new ArgumentOutOfRangeException($"I cannot convert {earpiece}");
      }

      var nal2Coupler = GetNal2Coupler(coupler);
      var nal2Earpiece = GetNal2Earpiece(earpiece);
      return GetRecdType(nal2Coupler, nal2Earpiece);
    }
  }
}
