using System;
using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.RemHit.RemHit200;
using BriteMex.Plugin.Rem.Data.FittingDetails_200_2;
using BriteMex.Plugin.Rem.DataTypes;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Utility;
using ToneAudiogramType = BriteMex.Plugin.Shared.Vsm.Data.StateStore.ToneAudiogramType;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
	/// <summary>
	/// Container for measurement details parameters. Notifies observers when parameters are changed.
	/// </summary>
	public partial class FittingDetailsSettings :
		RemBaseOptions<MeasurementSettingsNotificationID>,
		IFittingDetailsCommon
	{
		#region UpdateTransducerSelection
		/// <summary>
		/// Updates fitting formula transducers based on the present transducer
		/// selection in REM.
		/// </summary>
		///
		/// <param name="audiogramLeft"> Audiogram for the left ear </param>
		/// <param name="audiogramRight"> Audiogram for the right ear </param>
		public void UpdateTransducerSelection (
			IAudiogramCurveSet audiogramLeft,
			IAudiogramCurveSet audiogramRight)
		{
			// All three extractions must succeed before any formula setting is touched. An early
			// return therefore leaves every formula unchanged rather than partly updated.
			ToneAudiogramType audiogramType = ToneAudiogramType.None;

			// check for None curveType (no audiogramtype/transducertype)
			if (!ExtractAudiogramType (audiogramLeft, audiogramRight, ref audiogramType))
			{
				return; // none curve type
			}


			TransducerCategory transducerCategory = TransducerCategory.Standard;

			// check for None category (no audiogramtype/transducertype)
			if (!ExtractTransducerCategory (audiogramLeft, audiogramRight, ref transducerCategory))
			{
				return; // none curve type
			}

			TTransType transducerType = TTransType.otEm3A;

			// Check for None category (no audiogramtype/transducertype)
			if (!ExtractTransducerType (audiogramLeft, audiogramRight, ref transducerType))
			{
				return; // none transducertype
			}


			// Only Speech, ThreeTone and SixTone audiograms are handled. Any other audiogram type
			// leaves the formula transducers as they are.
			switch (audiogramType)
			{
				case ToneAudiogramType.Speech:

					switch (transducerCategory)
					{
						case TransducerCategory.Phone:

							// A DSL 4 transducer that is already one of the accepted phone types
							// is kept, so the user's choice among them survives. Only an unrelated
							// transducer is replaced, and only then is the orientation reset to
							// FreeField.
							if (((FittingDetailsDsl4)dsl4InputParams).Dsl4Transducer != Dsl4Transducer.ResonancePhone &&
							    ((FittingDetailsDsl4)dsl4InputParams).Dsl4Transducer != Dsl4Transducer.Domo802EarMoldPhone &&
							    ((FittingDetailsDsl4)dsl4InputParams).Dsl4Transducer != Dsl4Transducer.EarMoldPhone)
							{
								((FittingDetailsDsl4)dsl4InputParams).Dsl4Transducer = Dsl4Transducer.ResonancePhone;
								((FittingDetailsDsl4)dsl4InputParams).Dsl4Orientation = Dsl4Orientation.FreeField;
							}

							if (((FittingDetailsDsl)dslInputParams).DslTransducer != DslTransducer.PhysicianPhone &&
							    ((FittingDetailsDsl)dslInputParams).DslTransducer != DslTransducer.Domo802EarMoldPhone &&
							    ((FittingDetailsDsl)dslInputParams).DslTransducer != DslTransducer.EarMoldPhone)
							{
								((FittingDetailsDsl)dslInputParams).DslTransducer = DslTransducer.PhysicianPhone;
								((FittingDetailsDsl)dslInputParams).DslOrientation = DslReugOrientation.FreeField;
							}

							// NAL-NL1 accepts only VEM3A for phones. Its orientation is reset to
							// FreeField only when the transducer actually changes.
							if (((FittingDetailsNalNl1)nalNl1InputParams).NalNl1Transducer != NalNl1Transducer.VEM3A)
							{
								((FittingDetailsNalNl1)nalNl1InputParams).NalNl1Transducer = NalNl1Transducer.VEM3A;
								((FittingDetailsNalNl1)nalNl1InputParams).NalNl1Orientation = NalNl1Orientation.FreeField;
							}

							if (((FittingDetailsNalNl2)nalNl2InputParams).NalNl2Transducer != NalNl2Transducer.VEM3A)
							{
								((FittingDetailsNalNl2)nalNl2InputParams).NalNl2Transducer = NalNl2Transducer.VEM3A;
								((FittingDetailsNalNl2)nalNl2InputParams).NalNl2Orientation = NalNl2Orientation.FreeField;
							}

							break;

						case TransducerCategory.Standard:

							// Transducer types not listed here fall through with no change, so the
							// previous formula transducers stay in effect. Orientation is never
							// touched in this branch.
							switch (transducerType)
							{
								case TTransType.otEm3A:
								case TTransType.otERm3A:
								case TTransType.otTAB:
								case TTransType.otWideBand:
								case TTransType.otKA05:
								case TTransType.otKA06:
								case TTransType.otKA11:
								case TTransType.otEB3A:
								case TTransType.otEC3A:
								case TTransType.otEB3AP:
								case TTransType.otEC3AP:
								case TTransType.otELm3A_GN:

									((FittingDetailsNalNl1)nalNl1InputParams).NalNl1Transducer = NalNl1Transducer.Headphone;
									((FittingDetailsNalNl2)nalNl2InputParams).NalNl2Transducer = NalNl2Transducer.Headphone;
									((FittingDetailsDsl4)dsl4InputParams).Dsl4Transducer = Dsl4Transducer.Tdh39HeadphoneFlat;
									((FittingDetailsDsl)dslInputParams).DslTransducer = DslTransducer.Tdh49Headphone;

									break;
							}

							break;

						case TransducerCategory.Insert:

							// The Insert branch under Speech sets DSL to EarMold and FoamTip. The
							// ThreeTone/SixTone branch sets it to EarMoldCustom and FoamTipCustom
							// instead, so keep the two branches distinct when editing.
							switch (transducerType)
							{
								case TTransType.otEm3A:
								case TTransType.otERm3A:
								case TTransType.otELm3A:
								case TTransType.otEm3A_wo_oto:
								case TTransType.otEm3A_GN:
								case TTransType.otEm3A_WS:
								case TTransType.otELm3A_WS:

									((FittingDetailsNalNl1)nalNl1InputParams).NalNl1Transducer = NalNl1Transducer.InsertMold;
									((FittingDetailsNalNl2)nalNl2InputParams).NalNl2Transducer = NalNl2Transducer.InsertMold;
									((FittingDetailsDsl4)dsl4InputParams).Dsl4Transducer = Dsl4Transducer.EarMold;
									((FittingDetailsDsl)dslInputParams).DslTransducer = DslTransducer.EarMold;

									break;

								// Of the insert types, only this one maps to foam tips. Insert
								// types not listed leave the settings unchanged.
								case TTransType.otERm3A_GN:

									((FittingDetailsNalNl1)nalNl1InputParams).NalNl1Transducer = NalNl1Transducer.InsertFoam;
									((FittingDetailsNalNl2)nalNl2InputParams).NalNl2Transducer = NalNl2Transducer.InsertFoam;
									((FittingDetailsDsl4)dsl4InputParams).Dsl4Transducer = Dsl4Transducer.FoamTip;
									((FittingDetailsDsl)dslInputParams).DslTransducer = DslTransducer.FoamTip;

									break;
							}

							break;

						// Bone-conduction audiograms never alter the formula transducers.
						case TransducerCategory.Bone:

							// No changes

							break;
					}

					break;


				case ToneAudiogramType.ThreeTone:
				case ToneAudiogramType.SixTone:

					switch (transducerCategory)
					{
						case TransducerCategory.Phone:

							// Same keep-if-already-a-phone rule as the Speech branch. Orientation
							// changes only when the transducer is replaced.
							if (((FittingDetailsDsl4)dsl4InputParams).Dsl4Transducer != Dsl4Transducer.ResonancePhone &&
							    ((FittingDetailsDsl4)dsl4InputParams).Dsl4Transducer != Dsl4Transducer.Domo802EarMoldPhone &&
							    ((FittingDetailsDsl4)dsl4InputParams).Dsl4Transducer != Dsl4Transducer.EarMoldPhone)
							{
								((FittingDetailsDsl4)dsl4InputParams).Dsl4Transducer = Dsl4Transducer.ResonancePhone;
								((FittingDetailsDsl4)dsl4InputParams).Dsl4Orientation = Dsl4Orientation.FreeField;
							}

							if (((FittingDetailsDsl)dslInputParams).DslTransducer != DslTransducer.PhysicianPhone &&
							    ((FittingDetailsDsl)dslInputParams).DslTransducer != DslTransducer.Domo802EarMoldPhone &&
							    ((FittingDetailsDsl)dslInputParams).DslTransducer != DslTransducer.EarMoldPhone)
							{
								((FittingDetailsDsl)dslInputParams).DslTransducer = DslTransducer.PhysicianPhone;
								((FittingDetailsDsl)dslInputParams).DslOrientation = DslReugOrientation.FreeField;
							}

							if (((FittingDetailsNalNl1)nalNl1InputParams).NalNl1Transducer != NalNl1Transducer.VEM3A)
							{
								((FittingDetailsNalNl1)nalNl1InputParams).NalNl1Transducer = NalNl1Transducer.VEM3A;
								((FittingDetailsNalNl1)nalNl1InputParams).NalNl1Orientation = NalNl1Orientation.FreeField;
							}

							if (((FittingDetailsNalNl2)nalNl2InputParams).NalNl2Transducer != NalNl2Transducer.VEM3A)
							{
								((FittingDetailsNalNl2)nalNl2InputParams).NalNl2Transducer = NalNl2Transducer.VEM3A;
								((FittingDetailsNalNl2)nalNl2InputParams).NalNl2Orientation = NalNl2Orientation.FreeField;
							}

							break;

						case TransducerCategory.Standard:

							switch (transducerType)
							{
								case TTransType.otEm3A:
								case TTransType.otERm3A:
								case TTransType.otTAB:
								case TTransType.otWideBand:
								case TTransType.otKA05:
								case TTransType.otKA06:
								case TTransType.otKA11:
								case TTransType.otEB3A:
								case TTransType.otEC3A:
								case TTransType.otEB3AP:
								case TTransType.otEC3AP:
								case TTransType.otELm3A_GN:

									((FittingDetailsNalNl1)nalNl1InputParams).NalNl1Transducer = NalNl1Transducer.Headphone;
									((FittingDetailsNalNl2)nalNl2InputParams).NalNl2Transducer = NalNl2Transducer.Headphone;
									((FittingDetailsDsl4)dsl4InputParams).Dsl4Transducer = Dsl4Transducer.Tdh39HeadphoneFlat;
									((FittingDetailsDsl)dslInputParams).DslTransducer = DslTransducer.Tdh49Headphone;

									break;
							}

							break;

						case TransducerCategory.Insert:

							switch (transducerType)
							{
								case TTransType.otEm3A:
								case TTransType.otERm3A:
								case TTransType.otELm3A:
								case TTransType.otEm3A_wo_oto:
								case TTransType.otEm3A_GN:
								case TTransType.otEm3A_WS:
								case TTransType.otELm3A_WS:

									((FittingDetailsNalNl1)nalNl1InputParams).NalNl1Transducer = NalNl1Transducer.InsertMold;
									((FittingDetailsNalNl2)nalNl2InputParams).NalNl2Transducer = NalNl2Transducer.InsertMold;
									((FittingDetailsDsl4)dsl4InputParams).Dsl4Transducer = Dsl4Transducer.EarMold;
									((FittingDetailsDsl)dslInputParams).DslTransducer = DslTransducer.EarMoldCustom;

									break;

								case TTransType.otERm3A_GN:

									((FittingDetailsNalNl1)nalNl1InputParams).NalNl1Transducer = NalNl1Transducer.InsertFoam;
									((FittingDetailsNalNl2)nalNl2InputParams).NalNl2Transducer = NalNl2Transducer.InsertFoam;
									((FittingDetailsDsl4)dsl4InputParams).Dsl4Transducer = Dsl4Transducer.FoamTip;
									((FittingDetailsDsl)dslInputParams).DslTransducer = DslTransducer.FoamTipCustom;

									break;
							}

							break;

						case TransducerCategory.Bone:

							// No changes

							break;
					}

					break;
			}
		}


		/// <summary>
		/// Extracts the transducer type from the audiograms.  
		/// The transducer type in each audiogram should be the same.  For instance, the user
		/// can't view headphone data for the left ear using Sennheiser HD25 and for the right 
		/// ear with Sennheisner HDA200.  They can be different only if a curve set doesn't 
		/// contain any visible points.
		/// </summary>
		/// <param name="audiogramLeft">The set of curves represeting the left ear</param>
		/// <param name="audiogramRight">The set of curves represeting the right ear</param>
		/// <param name="transducerType">OUT: the transducer type</param>
		/// <returns>true if the transducer type was extracted properly</returns>
		private bool ExtractTransducerType (IAudiogramCurveSet audiogramLeft,
			IAudiogramCurveSet audiogramRight,
			ref TTransType transducerType)
		{
			// Ears with no visible air-conduction points are ignored. A null curve set also counts
			// as having no points.
			bool leftHasPoints = AnyPoints (audiogramLeft);
			bool rightHasPoints = AnyPoints (audiogramRight);

			// If neither ear has visible points, there is nothing to align, so the caller leaves
			// all formula settings unchanged.
			if (!leftHasPoints && !rightHasPoints)
			{
				return false;
			}

			// When both ears have points, they must share one transducer type. If they differ, the
			// result is false and nothing is changed.
			if (leftHasPoints &&
			    rightHasPoints &&
			    audiogramLeft[AudiogramCurveType.AirConduction].TransducerType != audiogramRight[
				    AudiogramCurveType.AirConduction].TransducerType)
			{
				return false;
			}

			// If only one ear has points, that ear decides the type. For example, left empty and
			// right on an insert phone gives the right ear's type.
			transducerType = leftHasPoints
				? audiogramLeft[AudiogramCurveType.AirConduction].TransducerType
				: audiogramRight[AudiogramCurveType.AirConduction].TransducerType;


			return true;
		}

		/// <summary>
		/// Extracts the audiogram type from the audiograms.  The audiogram type
		/// in each audiogram should be the same.  
		/// </summary>
		/// <param name="audiogramLeft">The set of curves represeting the left ear</param>
		/// <param name="audiogramRight">The set of curves represeting the right ear</param>
		/// <param name="audiogramType"> OUT: the audiogram type </param>
		/// <returns> true if the audiogram type was extracted properly </returns>
		private bool ExtractAudiogramType (IAudiogramCurveSet audiogramLeft,
			IAudiogramCurveSet audiogramRight,
			ref ToneAudiogramType audiogramType)
		{
			// Same both-ears and one-ear rule as ExtractTransducerType, applied to the audiogram
			// type.
			bool leftHasPoints = AnyPoints (audiogramLeft);
			bool rightHasPoints = AnyPoints (audiogramRight);

			if (!leftHasPoints && !rightHasPoints)
			{
				return false;
			}

			if (leftHasPoints &&
			    rightHasPoints &&
			    audiogramLeft[AudiogramCurveType.AirConduction].AudiogramType != audiogramRight[
				    AudiogramCurveType.AirConduction].AudiogramType)
			{
				return false;
			}

			audiogramType = leftHasPoints
				? audiogramLeft[AudiogramCurveType.AirConduction].AudiogramType
				: audiogramRight[AudiogramCurveType.AirConduction].AudiogramType;

			return true;
		}

		/// <summary>
		/// Extracts the transducer category from the audiograms.  The transucer category
		/// in each audiogram should be the same.  For instance, one can't be ear canal
		/// and the other ear insert.  The only exception is if one audiogram is not
		/// visible that the check isn't performed.
		/// </summary>
		/// <param name="audiogramLeft">The set of curves represeting the left ear</param>
		/// <param name="audiogramRight">The set of curves represeting the right ear</param>
		/// <param name="category">OUT: the tranducer category</param>
		/// <returns>true if the transducer category has been extracted</returns>
		private bool ExtractTransducerCategory (IAudiogramCurveSet audiogramLeft,
			IAudiogramCurveSet audiogramRight,
			ref TransducerCategory category)
		{
			// Same both-ears and one-ear rule as ExtractTransducerType, applied to the transducer
			// category.
			bool leftHasPoints = AnyPoints (audiogramLeft);
			bool rightHasPoints = AnyPoints (audiogramRight);


			if (!leftHasPoints && !rightHasPoints)
			{
				return false;
			}

			if (leftHasPoints && rightHasPoints &&
			    audiogramLeft[AudiogramCurveType.AirConduction].TransducerCategory !=
			    audiogramRight[AudiogramCurveType.AirConduction].TransducerCategory)
			{
				return false;
			}

			category = leftHasPoints
				? audiogramLeft[AudiogramCurveType.AirConduction].TransducerCategory
				: audiogramRight[AudiogramCurveType.AirConduction].TransducerCategory;

			return true;
		}

		/// <summary>
		/// Determines is there are any valid test points in the curve set.
		/// </summary>
		/// <param name="audiogram">The set of curves to check for valid test points</param>
		/// <returns>True if there are visible test points</returns>
		private bool AnyPoints (IAudiogramCurveSet audiogram)
		{
			if (audiogram == null)
			{
				return false;
			}

			// The air-conduction curve is cast to IToneAudiogramCurve. A curve of another type
			// throws InvalidCastException here rather than counting as empty.
			IToneAudiogramCurve audiogramCurve = (IToneAudiogramCurve)audiogram[AudiogramCurveType.AirConduction];

			return audiogramCurve.AnyVisiblePoints;
		}
		#endregion

		/// <summary>
		/// AppliedOeg is set equal in nature to AppliedReur
		/// </summary>
		[GlobalizedProperty ("AppliedReur", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
		[XmlElement (Order = 1)]
		[Browsable (false)]
		public AppliedReurType AppliedReur
		{
			get
			{
				return appliedReur;
			}
			set
			{
				// An undefined value is replaced by the default for the current TargetRule before
				// comparing. So assigning arUndefined can still change the setting.
				if (value.AppliedReur == BriteMex.Data.RemHit.Rem200_1.TAppliedReur.Undefined)
				{
					value = AppliedReurDefault;
				}

				// Assigning an equal value raises no notifications at all.
				if (appliedReur.Equals (value))
				{
					return;
				}

				AppliedReurType oldVal = appliedReur;

				try
				{
					// FittingDetails observers are notified before AppliedOeg observers. If either
					// notification is rejected by the user, the old value is restored.
					SetAndNotify (ref appliedReur, value, MeasurementSettingsNotificationID.FittingDetails);
					Notify (MeasurementSettingsNotificationID.AppliedOeg, appliedReur);
				}
// ReSharper disable EmptyGeneralCatchClause
				catch (NotAcceptedByUserException)
// ReSharper restore EmptyGeneralCatchClause
				{
					// The forced notification tells observers that already accepted the new value
					// to resynchronise with the restored one.
					SetAndForceNotify (ref appliedReur, oldVal, MeasurementSettingsNotificationID.FittingDetails);
				}
			}
		}

		/// <summary>
		/// Generates the AppliedReur default value based on the present static target
		/// rule.
		/// </summary>
		private AppliedReurType AppliedReurDefault
		{
			get
			{
				// This uses the TargetRule property, while ShouldSerializeAppliedReur and
				// ResetAppliedReur use the staticRule field. Any rule not listed, GN included,
				// falls back to the DSL5 default.
				switch (TargetRule.Rule)
				{
					case DataTypes.TargetRule.Vsl:
						// The VSL default carries the rule name, so two VSL values with different
						// names are not equal.
						return new AppliedReurType (
							BriteMex.Data.RemHit.Rem200_1.TAppliedReur.arVSL, TargetRule.Name);

					case DataTypes.TargetRule.DSL4:
						return appliedReurDSL4Default;

					case DataTypes.TargetRule.NAL1:
						return appliedReurNL1Default;

					case DataTypes.TargetRule.NAL2:
						return appliedReurNL2Default;

					default:
					case DataTypes.TargetRule.DSL5:
						return appliedReurDSL5Default;
				}
			}
		}

		/// <summary>
		/// Determines whether AppliedReur differs from the default of the present static target rule.
		/// </summary>
		/// <returns>True if the value should be serialized.</returns>
		public bool ShouldSerializeAppliedReur ()
		{
			// The value is written only when it differs from the rule's default, so on reload the
			// same default must be derivable from the same rule.
			switch (staticRule.Rule)
			{
				case DataTypes.TargetRule.DSL5:
				default:
					return !appliedReur.Equals (appliedReurDSL5Default);

				case DataTypes.TargetRule.NAL1:
					return !appliedReur.Equals (appliedReurNL1Default);

				case DataTypes.TargetRule.NAL2:
					return !appliedReur.Equals (appliedReurNL2Default);

				case DataTypes.TargetRule.DSL4:
					return !appliedReur.Equals (appliedReurDSL4Default);

				case DataTypes.TargetRule.Vsl:

					AppliedReurType vslDefault = new AppliedReurType (
						BriteMex.Data.RemHit.Rem200_1.TAppliedReur.arVSL, staticRule.Name);

					return !appliedReur.Equals (vslDefault);

				case DataTypes.TargetRule.GN:

					// Under GN the value is never serialized, whatever it holds.
					return false;
			}
		}

		/// <summary>
		/// Resets to default based on the present static target rule.
		/// </summary>
		public void ResetAppliedReur ()
		{
			// Assigns the field directly, so no observer is notified of the reset. Under GN it
			// resets to the DSL5 default.
			switch (staticRule.Rule)
			{
				case DataTypes.TargetRule.DSL5:
				case DataTypes.TargetRule.GN:
				default:
					appliedReur = appliedReurDSL5Default;
					return;

				case DataTypes.TargetRule.NAL1:
					appliedReur = appliedReurNL1Default;
					return;

				case DataTypes.TargetRule.NAL2:
					appliedReur = appliedReurNL2Default;
					return;

				case DataTypes.TargetRule.DSL4:
					appliedReur = appliedReurDSL4Default;
					return;

				case DataTypes.TargetRule.Vsl:
					appliedReur = new AppliedReurType (
							BriteMex.Data.RemHit.Rem200_1.TAppliedReur.arVSL, staticRule.Name);
					return;
			}
		}

		/// <summary>
		/// What type of coupler was used during measurement.
		/// </summary>
		[GlobalizedProperty ("CouplerType", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
		[DefaultValue (TCouplerType.ct2ccCouplerBandFilter)]
		[TypeConverter (typeof (CouplerTypeEnumConverter))]
		[Browsable (false)]
		[XmlElement (Order = 2)]
		public TCouplerType CouplerType
		{
			get
			{
				return couplerType;
			}
			set
			{
				// Only the two 2cc coupler types are kept. Any other value, including an
				// out-of-range enum, becomes ct2ccCouplerBandFilter, matching the DefaultValue.
				if ((value != TCouplerType.ct2ccCouplerBandFilter) &&
				    (value != TCouplerType.ct2ccCouplerNoFilter))
				{
					value = TCouplerType.ct2ccCouplerBandFilter;
				}

				if (couplerType == value)
				{
					return;
				}
				else
				{
					// Unlike the applied-response properties, a user rejection raised here is not
					// caught and the value is not rolled back.
					SetAndNotify<TCouplerType> (ref couplerType, value, MeasurementSettingsNotificationID.FittingDetails);
					Notify (MeasurementSettingsNotificationID.CouplerType, couplerType);
				}
			}
		}

		/// <summary>
		/// Is AppliedOeg going to be based on measured REUR or using a more relaxed RECD based
		/// prediction when simulating on ear response at remote microphone location?
		/// </summary>
		[GlobalizedProperty ("AppliedRecd", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
		[PropertyVisible (typeof (PropertyVisible<VisibleWithNalNl1,
			VisibleWithNalNl2,
			VisibleWithDSL5,
			VisibleWithDSL4,
			VisibleWithCustom>))]
		[XmlElement (Order = 3)]
		[Browsable (false)]
		public AppliedRecdType AppliedRecd
		{
			get
			{
				return appliedRecd;
			}
			set
			{
				// An undefined value is replaced by AppliedRecdDefault before comparing, and an
				// equal value raises no notifications.
				if (value.AppliedRecd == BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.Undefined)
				{
					value = AppliedRecdDefault;
				}

				if (appliedRecd.Equals (value))
				{
					return;
				}

				AppliedRecdType oldVal = appliedRecd;

				try
				{
					// On rejection the previous value is restored and force-notified, in the same
					// way as AppliedReur.
					SetAndNotify (ref appliedRecd, value, MeasurementSettingsNotificationID.FittingDetails);
					Notify (MeasurementSettingsNotificationID.AppliedRecd, appliedRecd);
				}
// ReSharper disable EmptyGeneralCatchClause
				catch (NotAcceptedByUserException)
// ReSharper restore EmptyGeneralCatchClause
				{
					SetAndForceNotify (ref appliedRecd, oldVal, MeasurementSettingsNotificationID.FittingDetails);
				}
			}
		}
	}
}
