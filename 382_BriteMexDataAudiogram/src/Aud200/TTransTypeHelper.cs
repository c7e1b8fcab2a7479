/*
 * Translates transducer enum values in several ways. GetStandardValue collapses extended values to
 * a standard counterpart or Unknown, the Is methods sort values into insert, bone, high-frequency
 * and phone groups, and GetTransDesc gives each value a short label. EnsureStandardTransTypes
 * writes the labels of the original types into a blank TransDescr before collapsing both types.
 * GetExtTransTypes later reads those labels back, through a label-to-value dictionary built on
 * first lookup and kept in static state, to recover the extended types.
 */
using BriteMex.Data.Audiogram.AudCommon;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriteMex.Data.Audiogram.Aud200
{
  public static class TTransTypeHelper
  {
    /// <summary>
    /// Built once by GetTransTypeFromDesc and never rebuilt. It maps each label to the first enum
    /// value that produced it.
    /// </summary>
    static SortedDictionary<string, TTransType> _transTypeDescDict;

    /// <summary>
    /// Values below 1000, except -32767, pass through unchanged. All others go through the switch,
    /// where only rHD300, rOtoIns31 and rNB71 have a standard counterpart; everything else becomes
    /// Unknown.
    /// </summary>
    public static TTransType GetStandardValue(TTransType transType)
    {
      if ((int)transType < 1000 && (int)transType != -32767)
        return transType;

      switch (transType)
      {
        case TTransType.rHD300:
          return TTransType.User2;
        case TTransType.rOtoIns31:
          return TTransType.ER3A;
        case TTransType.rNB71:
          return TTransType.B71;
        default:
          return TTransType.Unknown;
      }
    }

    /// <summary>
    /// Membership is by exact enum value, and any value not listed returns false; the other Is
    /// methods work the same way.
    /// </summary>
    public static bool IsInsert(TTransType transType)
    {
      switch (transType)
      {
        case TTransType.ER3A:
        case TTransType.User1:
        case TTransType.rER2:
        case TTransType.rInsFoam:
        case TTransType.rInsMold:
        case TTransType.rOtoIns31:
          return true;
        default:
          return false;
      }
    }

    public static bool IsBone(TTransType transType)
    {
      switch (transType)
      {
        case TTransType.B71:
        case TTransType.B72:
        case TTransType.Bentone:
        case TTransType.rNB71:
          return true;
        default:
          return false;
      }
    }

    public static bool IsHF(TTransType transType)
    {
      switch (transType)
      {
        case TTransType.HaVFR003:
        case TTransType.DT48:
        case TTransType.rHD300:
          return true;
        default:
          return false;
      }
    }

    public static bool IsPhone(TTransType transType)
    {
      switch (transType)
      {
        case TTransType.TDH39:
        case TTransType.TDH49:
        case TTransType.Holmco:
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// Any value not listed, including a number outside the declared members, yields an empty
    /// string.
    /// </summary>
    public static string GetTransDesc(TTransType transType)
    {
      switch (transType)
      {
        case TTransType.TDH39:
          return "TDH-39";
        case TTransType.HaVFR003:
          return "HDA-200";
        case TTransType.ER3A:
          return "ER-3A";
        case TTransType.DT48:
          return "DT-48";
        case TTransType.TDH49:
          return "TDH-49";
        case TTransType.B71:
          return "B71";
        case TTransType.B72:
          return "B72";
        case TTransType.Bentone:
          return "Beoton";
        case TTransType.Holmco:
          return "Holmco";

        case TTransType.rOtoPro:
          return "TDH-50";
        case TTransType.K_HV1A:
          return "K-HV-1A";
        case TTransType.rER2:
          return "InsER2";
        case TTransType.rME70:
          return "ME-70";
        case TTransType.rInsFoam:
          return "InsFoam";
        case TTransType.rInsMold:
          return "InsMold";
        case TTransType.rHD300:
          return "HDA-300";
        case TTransType.rOtoIns31:
          return "OTOins";
        case TTransType.rNB71:
          return "NB71";
        case TTransType.None:
          return "None";

        case TTransType.Unknown:
          return "Unknown";
        case TTransType.User1:
          return "User1";
        case TTransType.User2:
          return "User2";
        case TTransType.User3:
          return "User3";
        default:
          return "";
      }
    }

    /// <summary>
    /// Returns false and leaves transtypeIn untouched when desc is not a known label. Lookups are
    /// exact, so a label with surrounding spaces does not match.
    /// </summary>
    static bool GetTransTypeFromDesc(string desc, ref TTransType transtypeIn)
    {
      if(_transTypeDescDict == null)
      {
        _transTypeDescDict = new SortedDictionary<string, TTransType>();
        foreach(TTransType t in Enum.GetValues(typeof(TTransType)).Cast<TTransType>())
        {
          var desctmp = GetTransDesc(t);
          // Several values can produce the same label; only the first is kept, which also keeps
          // Add from throwing on a duplicate key.
          if (!_transTypeDescDict.ContainsKey(desctmp))
          {
            _transTypeDescDict.Add(desctmp, t);
          }
        }
      }
      if(_transTypeDescDict.ContainsKey(desc))
      {
        transtypeIn = _transTypeDescDict[desc];
        return true;
      }
      return false; //not found
    }

    /// <summary>
    /// The label is built from the original, possibly extended, types before they are reduced, so
    /// this order must be kept. An existing non-blank TransDescr is kept as it is.
    /// </summary>
    public static void EnsureStandardTransTypes(TMeasCond meascond)
    {
      if(string.IsNullOrWhiteSpace(meascond.TransDescr))
      {
        meascond.TransDescr = GetTransDesc(meascond.TransType1, meascond.TransType2);
      }
      meascond.TransType1 = GetStandardValue(meascond.TransType1);
      meascond.TransType2 = GetStandardValue(meascond.TransType2);
    }

    /// <summary>
    /// Joins the two labels with a comma when the types differ, the second label is not blank and
    /// the result fits in 15 characters. Otherwise it returns the first label alone. Example: TDH39
    /// and B71 give 6 + 1 + 3 = 10 characters, so the result is "TDH-39,B71".
    /// </summary>
    public static string GetTransDesc(TTransType transType1, TTransType transType2)
    {
      var desc = GetTransDesc(transType1);
      if (transType1 != transType2)
      {
        string transdesc2 = GetTransDesc(transType2);
        if (!string.IsNullOrWhiteSpace(transdesc2) && (desc.Length + 1 + transdesc2.Length <= 15))
        {
          desc = desc + "," + transdesc2;
        }
      }
      return desc;
    }

    public static Tuple<TTransType, TTransType> GetExtTransTypes(TMeasCond meascond)
    {
      return GetExtTransTypes(meascond.TransType1, meascond.TransType2, meascond.TransDescr);
    }
    
    /// <summary>
    /// A blank description returns the inputs unchanged. A single known label sets both types to
    /// it; for example "HDA-300" gives (rHD300, rHD300), while an unknown single label returns the
    /// inputs. With two or more parts, only the first two are looked up, each separately, and a
    /// part that is not found keeps the matching input type.
    /// </summary>
    public static Tuple<TTransType, TTransType> GetExtTransTypes(TTransType transType1, TTransType transType2, string transdesc)
    {
        if (string.IsNullOrWhiteSpace(transdesc))
        {
            return new Tuple<TTransType, TTransType>(transType1, transType2); //cannot do other type of conversion
        }

        var splitstr = transdesc.Split(new char[] {','});
        if(splitstr.Length < 2)
        {
            if (GetTransTypeFromDesc(transdesc, ref transType1))
            {
                return new Tuple<TTransType, TTransType>(transType1, transType1); //only create one type
            }
        }
        else
        {
          GetTransTypeFromDesc(splitstr[0], ref transType1);
          GetTransTypeFromDesc(splitstr[1], ref transType2);
        }

        return new Tuple<TTransType, TTransType>(transType1, transType2);
    }
  }
}
