/*
 * Groups two tympanometry screening view options, the baseline compensation mode and the baseline
 * reference, into one expandable option. Each getter reads the stored value through
 * GetPropertyValue, using its cached field as fallback and the view option id resolved from the
 * running accessor, then keeps the result in the field. Each setter passes the new value and that
 * same id to SetPropertyValue. Because the id comes from MethodBase.GetCurrentMethod(), those
 * calls have to stay inside their own accessors.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Immittance2.Configuration.Converters;
using BriteMex.Utility;

namespace BriteMex.Plugin.Immittance2.Configuration.TympScreening
{
    [TypeConverter(typeof(Imm2ExpandableObjectConverter<TympBaselineCompensation,
        TympScreeningViewOptionId>))]
    public sealed class TympBaselineCompensation : Imm2ExpandableOption<TympScreeningViewOptionId>
    {
        #region BaselineCompensation

        /// <summary>
        /// PropertyOrder 2 places this after BaselineReference in the grid, even though it is
        /// declared first.
        /// </summary>
        [GlobalizedProperty("BaselineCompensation", Table = ConfigurationResource.TableName, Category = "TympVoCategory")]
        [TypeConverter(typeof(LocalEnumTypeConverter))]
        [DefaultValue(BaselineCompensation.DynamicAndStatic)]
        [TympScreeningVoPropertyId(TympScreeningViewOptionId.TympScreeningVoBaselineCompensation)]
        [PropertyOrder(2)]
        public BaselineCompensation BaselineCompensation
        {
            get
            {
                var id = MethodBase.GetCurrentMethod().GetId<TympScreeningViewOptionId>();
                // The type argument of GetPropertyValue is inferred from the field, here
                // BaselineCompensation.
                _baselineCompensation = GetPropertyValue(_baselineCompensation, id);
                return _baselineCompensation;
            }
            set { SetPropertyValue(ref _baselineCompensation, value, MethodBase.GetCurrentMethod().GetId<TympScreeningViewOptionId>()); }
        }
        /// <summary>
        /// Both properties start from their const defaults until a value is read from or written
        /// to the configuration.
        /// </summary>
        private const BaselineCompensation BaselineCompensationDefault = BaselineCompensation.DynamicAndStatic;
        private BaselineCompensation _baselineCompensation = BaselineCompensationDefault;
        #endregion

        #region BaselineReference

        /// <summary>
        /// Carries PropertyVisibleAttribute with the Invisible type, which governs whether the grid
        /// shows it. Its getter and setter still read and write through the view option id.
        /// </summary>
        [PropertyVisibleAttribute(typeof(Invisible))]
        [GlobalizedProperty("BaselineReference", Table = ConfigurationResource.TableName, Category = "TympVoCategory")]
        [TypeConverter(typeof(LocalEnumTypeConverter))]
        [DefaultValue(BaselineReference.BaselineAttenuation)]
        [TympScreeningVoPropertyId(TympScreeningViewOptionId.TympScreeningVoBaselineReference)]
        [PropertyOrder(1)]
        public BaselineReference BaselineReference
        {
            get
            {
                var id = MethodBase.GetCurrentMethod().GetId<TympScreeningViewOptionId>();
                _baselineReference = GetPropertyValue(_baselineReference, id);
                return _baselineReference;
            }
            set { SetPropertyValue(ref _baselineReference, value, MethodBase.GetCurrentMethod().GetId<TympScreeningViewOptionId>()); }
        }
        private const BaselineReference BaselineReferenceDefault = BaselineReference.BaselineAttenuation;
        private BaselineReference _baselineReference = BaselineReferenceDefault;
        #endregion
        public TympBaselineCompensation() : base() { }

        public TympBaselineCompensation(IConfigurationBase configuration) : base(configuration) { }

        public override object Clone()
        {
            // Hands this instance to the base Clone helper.
            return base.Clone(this);
        }
    }

}
