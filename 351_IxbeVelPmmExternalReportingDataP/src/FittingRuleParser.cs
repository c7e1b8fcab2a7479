/*
 * Translates stored fitting details into the transducer, coupler, earpiece, REUG orientation and
 * birth date of a FittingRuleSetting. The target rule selects which rule-specific setting feeds
 * each conversion; for example, the Dsl rule reads DslRecdType for both coupler and earpiece.
 * Coupler and earpiece are cached in nullable fields on first use, by either
 * ParseFittingRuleSetting or the matching property, while transducer and orientation are
 * recomputed on every call. Each converter reports a value it does not handle through the IDebug
 * service and then falls back to its Unknown member.
 */
using System;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.DataTypes;
using IxbeVel.Pmm.RearModel.Interface;

namespace IxbeVel.Pmm.ExternalReportingDataProvider
{
  internal class FittingRuleParser
  {
    public FittingRuleParser(FittingDetailsSettings fittingDetails, IDebug debug)
    {
      _fittingDetails = fittingDetails;
      _debug = debug;      
    }
    public FittingRuleSetting ParseFittingRuleSetting()
    {
      var transducer = ConvertTransducer(_fittingDetails.CommonTransducer);
      // Only a cache miss runs the conversion and stores it; later calls return the stored value
      // even if _fittingDetails has changed since.
      var couplerAdapter = _couplerAdapter ?? (_couplerAdapter = ConvertCouplerAdapter(TargetRule, _fittingDetails)).Value;
      var earpiece = _earpiece ?? (_earpiece = ConvertEarPiece(TargetRule, _fittingDetails)).Value;
      // Not cached, so this always reflects the current target rule and orientation setting.
      var reugOrientation = ConvertReugOrientation(TargetRule, _fittingDetails);
   
      // The birth date is passed through unconverted.
      return new FittingRuleSetting(transducer, couplerAdapter, earpiece, reugOrientation, _fittingDetails.BirthDate);
    }

    private TargetRule TargetRule => _fittingDetails.TargetRule.Rule;

    public DateTime BirthDate => _fittingDetails.BirthDate;

    private DateTime GetBirthDate()
    {
      return _fittingDetails.BirthDate;
    }
    
    /// <summary>
    /// Shares the cache with ParseFittingRuleSetting, so whichever runs first fixes the coupler for
    /// the rest of this instance's life.
    /// </summary>
    public Coupler Coupler => (_couplerAdapter ?? (_couplerAdapter = ConvertCouplerAdapter(TargetRule, _fittingDetails))).Value;

    public Earpiece Earpiece => (_earpiece ?? (_earpiece = ConvertEarPiece(TargetRule, _fittingDetails))).Value;

    public ReugOrientation ReugOrientation => ConvertReugOrientation(TargetRule, _fittingDetails);

    public Transducer Transducer => ConvertTransducer(_fittingDetails.CommonTransducer);

    private Coupler? ConvertCouplerAdapter(TargetRule targetRule, FittingDetailsSettings fittingDetails)
    {
      switch (targetRule)
      {
        case TargetRule.Dsl:
          return ConvertDslCouplerAdapter(fittingDetails.DslRecdType);
        case TargetRule.Nal:
          // Nal reads its own RECD type setting rather than a coupler setting.
          return ConvertNal1CouplerAdapter(fittingDetails.NalNl1RECDType);
        case TargetRule.NalNl2:
          return ConvertNal2CouplerAdapter(fittingDetails.NalNl2Coupler);
        case TargetRule.Dsl4:
          return ConvertDSL4CouplerAdapter(fittingDetails.Dsl4RecdType);
        case TargetRule.Custom:
          return ConvertCustomCouplerAdapter(fittingDetails.CustomCouplerAdapter);
        // Direct yields Unknown without reporting, whereas Fig6 and any unlisted rule also call
        // _debug.Fail.
        case TargetRule.Direct:
          return Coupler.Unknown;
        case TargetRule.Fig6:
          _debug.Fail("Fig6 is not supported");
          return Coupler.Unknown;
        default:
          _debug.Fail($"Unexpected value of 'fittingRule': {targetRule}");
          return Coupler.Unknown;
      }
    }

    private Coupler ConvertCustomCouplerAdapter(CustomCouplerAdapter customCouplerAdapter)
    {
      switch (customCouplerAdapter)
      {
        case CustomCouplerAdapter.Type0:   
          return Coupler.Coupler_2cc;
        case CustomCouplerAdapter.Type1:
          return Coupler.Coupler_RECD;
      }

      // Reached only for values outside the cases above, since each handled case returns.
      _debug.Fail($"Unexpected value of 'customCouplerAdapter': {customCouplerAdapter}");
      return Coupler.Unknown;
    }

    private Coupler ConvertDSL4CouplerAdapter(Dsl4RecdType dsl4RecdType)
    {
      switch (dsl4RecdType)
      {
        case Dsl4RecdType.Type0:
          return Coupler.Coupler_2cc;

        case Dsl4RecdType.Type1:
          return Coupler.Coupler_RECD;
      }
      _debug.Fail($"Unexpected value of Dsl4RecdType: {dsl4RecdType}");
      return Coupler.Unknown;
    }

    private Coupler ConvertNal2CouplerAdapter(NalNl2Coupler nalNl2Coupler)
    {
      switch (nalNl2Coupler)
      {
        case NalNl2Coupler.Iso60318:
          return Coupler.Coupler_2cc;
        case NalNl2Coupler.Recd:
          return Coupler.Coupler_RECD;
      }

      _debug.Fail($"Unexpected value of 'nalNl2Coupler': {nalNl2Coupler}");
      return Coupler.Unknown;
    }

    private Coupler ConvertNal1CouplerAdapter(NalNl1RECDType nalNl1RECDType)
    {
      switch (nalNl1RECDType)
      {
        // Type0 is an expected value that maps to Unknown without calling Fail.
        case NalNl1RECDType.Type0:
          return Coupler.Unknown;
        case NalNl1RECDType.Type1:
          return Coupler.Coupler_2cc;
        case NalNl1RECDType.Type2:
          return Coupler.Coupler_RECD;
      }

      _debug.Fail($"Unexpected value of 'nalNl1RECDType': {nalNl1RECDType}");
      return Coupler.Unknown;
    }

    private Coupler ConvertDslCouplerAdapter(DslRecdType dslRecdType)
    {
      switch (dslRecdType)
      {
        // The coupler depends only on the Recd variant: Adult and Infant give 2cc, and AdultRecd
        // and InfantRecd give RECD.
        case DslRecdType.Adult:
          return Coupler.Coupler_2cc;
        case DslRecdType.AdultRecd:
          return Coupler.Coupler_RECD;
        case DslRecdType.Infant:
          return Coupler.Coupler_2cc;
        case DslRecdType.InfantRecd:
          return Coupler.Coupler_RECD;
      }

      _debug.Fail($"Unexpected value of 'dslRecdType': {dslRecdType}");
      return Coupler.Unknown;
    }

    private Earpiece? ConvertEarPiece(TargetRule targetRule, FittingDetailsSettings _fittingDetails)
    {
      switch (targetRule)
      {
        case TargetRule.Dsl:
          return ConvertDslEarpiece(_fittingDetails.DslRecdType);
        case TargetRule.Nal:
          // Nal takes its earpiece from NalNl1Transducer, and Dsl4 from Dsl4Transducer, instead of
          // from an earpiece setting.
          return ConvertNal1Earpiece(_fittingDetails.NalNl1Transducer);
        case TargetRule.NalNl2:
          return ConvertNal2Earpiece(_fittingDetails.NalNl2Earpiece);
        case TargetRule.Dsl4:
          return ConvertDsl4Earpiece(_fittingDetails.Dsl4Transducer);
        case TargetRule.Custom:
          return ConvertCustomEarpiece(_fittingDetails.CustomEarpiece);
        case TargetRule.Direct:
          return Earpiece.Unknown;
        case TargetRule.Fig6:
          _debug.Fail("Fig6 is not supported");
          return Earpiece.Unknown;
        default:
          _debug.Fail($"Unexpected value of 'targetRule': {targetRule}");
          return Earpiece.Unknown;
      }
    }

    private Earpiece? ConvertCustomEarpiece(CustomEarpiece customEarpiece)
    {
      switch (customEarpiece)
      {
        case CustomEarpiece.Type0:
          return Earpiece.Adult;
        case CustomEarpiece.Type1:
          return Earpiece.Pediatric;
      }

      _debug.Fail($"Unexpected value of 'customEarpiece': {customEarpiece}");
      return Earpiece.Unknown;
    }

    private Earpiece? ConvertNal2Earpiece(NalNl2Earpiece nalNl2Earpiece)
    {
      switch (nalNl2Earpiece)
      {
        case NalNl2Earpiece.Adult:
          return Earpiece.Adult;
        case NalNl2Earpiece.Pediatric:
          return Earpiece.Pediatric;
      }

      _debug.Fail($"Unexpected value of 'nalNl2Earpiece': {nalNl2Earpiece}");
      return Earpiece.Unknown;
    }

    private Earpiece? ConvertNal1Earpiece(NalNl1Transducer nalNl1Transducer)
    {
      switch (nalNl1Transducer)
      {
        case NalNl1Transducer.Adult:
          return Earpiece.Adult;
        case NalNl1Transducer.Pediatric:
          return Earpiece.Pediatric;
        // Unknown and ET3A are expected here and give Unknown without calling Fail.
        case NalNl1Transducer.Unknown:
        case NalNl1Transducer.ET3A:
          return Earpiece.Unknown;
      }

      _debug.Fail($"Unexpected value of 'nalNl1Transducer': {nalNl1Transducer}");
      return Earpiece.Unknown;
    }

    private Earpiece? ConvertDsl4Earpiece(Dsl4Transducer dsl4Transducer)
    {
      switch (dsl4Transducer)
      {
        // Only IP30 and Adult name an earpiece; the four transducers below give Unknown without
        // reporting.
        case Dsl4Transducer.IP30:
          return Earpiece.Pediatric;

        case Dsl4Transducer.Adult:
          return Earpiece.Adult;

        case Dsl4Transducer.ER3C:
        case Dsl4Transducer.DD45:
        case Dsl4Transducer.C3:
        case Dsl4Transducer.Generic:
          return Earpiece.Unknown;
      }
      _debug.Fail($"Unexpected value of 'dsl4Transducer': {dsl4Transducer}");
      return Earpiece.Unknown;
    }

    private Earpiece? ConvertDslEarpiece(DslRecdType dslRecdType)
    {
      switch (dslRecdType)
      {
        // The earpiece follows only the age part of DslRecdType: both Adult variants give Adult,
        // and both Infant variants give Pediatric.
        case DslRecdType.Adult:
          return Earpiece.Adult;
        case DslRecdType.AdultRecd:
          return Earpiece.Adult;
        case DslRecdType.Infant:
          return Earpiece.Pediatric;
        case DslRecdType.InfantRecd:
          return Earpiece.Pediatric;
      }

      _debug.Fail($"Unexpected value of 'dslRecdType': {dslRecdType}");
      return Earpiece.Unknown;
    }

    private ReugOrientation ConvertReugOrientation(TargetRule targetRule, FittingDetailsSettings fittingDetails)
    {
      switch (targetRule)
      {
        case TargetRule.Dsl:
          return ConvertDslReugOrientation(fittingDetails.DslReugOrientation);
        case TargetRule.Nal:
          return ConvertNal1ReugOrientation(fittingDetails.NalNl1Orientation);
        case TargetRule.NalNl2:
          return ConvertNal2ReugOrientation(fittingDetails.NalNl2Orientation);
        case TargetRule.Dsl4:
          return ConvertDSL4ReugOrientation(fittingDetails.Dsl4ROrientation);
        case TargetRule.Custom:
          return ConvertCustomReugOrientation(fittingDetails.CustomReugOrientation);
        case TargetRule.Direct:
          return ReugOrientation.Unknown;
        case TargetRule.Fig6:
          _debug.Fail("Fig6 is not supported");
          return ReugOrientation.Unknown;
        default:
          _debug.Fail($"Unexpected value of 'fittingRule': {targetRule}");
          return ReugOrientation.Unknown;
      }
    }
    
    private ReugOrientation ConvertCustomReugOrientation(CustomReugOrientation customReugOrientation)
    {
      switch (customReugOrientation)
      {
      case CustomReugOrientation.Angled35Deg:
        return ReugOrientation.Angled_35_deg;
      case CustomReugOrientation.ShortTubeOrientation:
        return ReugOrientation.Short_Tube_Orientation;
      case CustomReugOrientation.Custom:
        return ReugOrientation.Custom;
      }
      _debug.Fail($"Unexpected value of 'customReugOrientation': {customReugOrientation}");
      return ReugOrientation.Unknown;
    }
    
    private ReugOrientation ConvertDSL4ReugOrientation(Dsl4Orientation dsl4ROrientation)
    {
      switch (dsl4ROrientation)
      {
      // In0mm, In25mm and PhysicallyStraight map to Angled_35_deg, Short_Tube_Orientation and
      // Custom respectively.
      case Dsl4Orientation.In0mm:
        return ReugOrientation.Angled_35_deg;
      case Dsl4Orientation.In25mm:
        return ReugOrientation.Short_Tube_Orientation;
      case Dsl4Orientation.PhysicallyStraight:
        return ReugOrientation.Custom;
      }
      _debug.Fail($"Unexpected value of 'dsl4ROrientation': {dsl4ROrientation}");
      return ReugOrientation.Unknown;
    }

    private ReugOrientation ConvertNal2ReugOrientation(NalNl2Orientation nalNl2Orientation)
    {
      switch (nalNl2Orientation)
      {
        // This rule handles only two orientations, so any other value reaches the Fail below.
        case NalNl2Orientation.RECD:
          return ReugOrientation.Angled_35_deg;

        case NalNl2Orientation.Iso60818:
          return ReugOrientation.Short_Tube_Orientation;
      }

      _debug.Fail($"Unexpected value of 'nalNl2Orientation': {nalNl2Orientation}");
      return ReugOrientation.Unknown;
    }

    private ReugOrientation ConvertNal1ReugOrientation(NalNl1Orientation nalNl1Orientation)
    {
      switch (nalNl1Orientation)
      {
        // For Nal, PhysicallyStraight maps to Angled_35_deg, whereas for Dsl4 the same name maps
        // to Custom.
        case NalNl1Orientation.PhysicallyStraight:
          return ReugOrientation.Angled_35_deg;

        case NalNl1Orientation.In25mm:
          return ReugOrientation.Short_Tube_Orientation;
      }

      _debug.Fail($"Unexpected value of 'nalNl1Orientation': {nalNl1Orientation}");
      return ReugOrientation.Unknown;
    }

    private ReugOrientation ConvertDslReugOrientation(DslReugOrientation dslReugOrientation)
    {
      switch (dslReugOrientation)
      {
        case DslReugOrientation.Angled35Deg:
          return ReugOrientation.Angled_35_deg;

        case DslReugOrientation.ShortTubeOrientation:
          return ReugOrientation.Short_Tube_Orientation;

        case DslReugOrientation.Custom:
          return ReugOrientation.Custom;
      }

      _debug.Fail($"Unexpected value of 'dslReugOrientation': {dslReugOrientation}");
      return ReugOrientation.Unknown;
    }

    private Transducer ConvertTransducer(CommonTransducer commonTransducer)
    {
      switch (commonTransducer)
      {
        case CommonTransducer.Generic:
          return Transducer.Generic;

        case CommonTransducer.ER3C:
        // DD45 is folded into the same result as ER3C.
        case CommonTransducer.DD45:
          return Transducer.ER3C;

        case CommonTransducer.C3:
          return Transducer.C3;

        case CommonTransducer.ER3A:
          return Transducer.ER3A;

        case CommonTransducer.ER4:
          return Transducer.ER4;
      }
      _debug.Fail($"Unexpected value of 'commonTransducer': {commonTransducer}");
      return Transducer.Unknown;
    }

    private FittingDetailsSettings _fittingDetails;
    /// <summary>
    /// Null until the first earpiece conversion, then holds that result for the lifetime of this
    /// parser.
    /// </summary>
    private Earpiece? _earpiece;
    /// <summary>
    /// Null until the first coupler conversion, then holds that result for the lifetime of this
    /// parser.
    /// </summary>
    private Coupler? _couplerAdapter;
    private IDebug _debug;
  }
}
