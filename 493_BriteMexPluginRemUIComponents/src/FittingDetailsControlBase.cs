/*
 * Builds the fitting-details panel. The parameterized constructor fills the target rule, applied
 * REUR, applied RECD, fitting mode, coupler type and gender combo boxes from an
 * IFittingDetailsCommon instance and a map of target rule capabilities, and wraps each combo in a
 * ComboBoxHelper. Each helper's Checked event goes to a private handler that re-raises it as the
 * matching public event; helpers built through CreateComboHelperEx also call the overridable
 * comboHelper_Checked hook. Subclasses adjust behaviour through GenderVisible,
 * ShowRecdTypeSelections and HasAdvancedSettings. The public properties keep their own backing
 * fields and push new values into the helpers, but only once the parameterized constructor has
 * created those helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Gender = IxbeVel.MeasurementMetaData.Interface.Gender;

namespace BriteMex.Plugin.Rem.UI.Components
{
    /// <summary>
    /// Base class for user controls implementing IFittingDetailsControl
    /// </summary>
    public partial class FittingDetailsControlBase : BriteMex.MeasureControl.MeasureFormControl
    {
        /// <summary>
        /// Private fitting details handed to the parameterized constructor. The parameterless
        /// constructor leaves this null.
        /// </summary>
        private Data.FittingDetails_200_2.FittingDetailsBase localFittingDetails;
        /// <summary>
        /// Source of the initial selection for every combo box: applied REUR, applied RECD, fitting
        /// mode, coupler type and client gender. The constructor and InitializeBase dereference it
        /// without a null check, so it must be non-null whenever either of them runs.
        /// </summary>
        private IFittingDetailsCommon fittingDetailsCommon;
        /// <summary>
        /// Read only to decide whether the gender combo is enabled. A null value leaves that
        /// combo's Enabled state unchanged.
        /// </summary>
        private Data.Configuration.RemMeasurement remMeasurementSettings;
        /// <summary>
        /// The combo helpers stay null after the parameterless constructor. The property setters
        /// test for null, so on such a control a setter only stores the value.
        /// </summary>
        private BriteMex.Utility.ComboBoxHelper<DataTypes.TargetRuleType> comboHelperTargetRuleType;
        private BriteMex.Utility.ComboBoxHelper<DataTypes.AppliedReurType> comboHelperAppliedReurType;
        private BriteMex.Utility.ComboBoxHelper<DataTypes.AppliedRecdType> comboHelperAppliedRecdType;
        private BriteMex.Utility.ComboBoxHelper<Rem.Types.FittingMode> comboHelperFittingMode;
        private BriteMex.Utility.ComboBoxHelper<BriteMex.Data.RemHit.RemHit200.TCouplerType> comboHelperCouplerType;
        private BriteMex.Utility.ComboBoxHelper<Gender> comboHelperGender;

        #region EventHandlers

        /// <summary>
        /// Event fired when target rule combo box value changed
        /// </summary>
        public event EventHandler<BriteMex.Plugin.EventArgs<object>> TargetRuleChanged;
        /// <summary>
        /// Event fired when applied REUR combo box value changed
        /// </summary>
        public event EventHandler<BriteMex.Plugin.EventArgs<object>> AppliedReurChanged;
        /// <summary>
        /// Event fired when applied RECD combo box value changed
        /// </summary>
        public event EventHandler<BriteMex.Plugin.EventArgs<object>> AppliedRecdChanged;
        /// <summary>
        /// Event fired when fitting mode combo box value changed
        /// </summary>
        public event EventHandler<BriteMex.Plugin.EventArgs<object>> FittingModeChanged;
        /// <summary>
        /// Event fired when coupler type combo box value changed
        /// </summary>
        public event EventHandler<BriteMex.Plugin.EventArgs<object>> CouplerTypeChanged;
        /// <summary>
        /// Event fired when gender combo box value changed
        /// </summary>
        public event EventHandler<BriteMex.Plugin.EventArgs<object>> GenderChanged;

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public FittingDetailsControlBase()
        {
            // Builds only the designer layout. No helpers are created and the data fields stay
            // null, so InitializeBase must not be called on a control made this way.
            InitializeComponent();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ignoreAvailability">Indicates if target rules and availability should be ignored during combo box population
        /// Should be true for controls used in measurement session side. Fault could be raised otherwise.</param>
        public FittingDetailsControlBase(Data.FittingDetails_200_2.FittingDetailsBase fittingDetailsPrivate, DataTypes.TargetRuleType selectedTargetRule,
            IFittingDetailsCommon fittingDetailsCommon, BriteMex.Data.RemHit.Rem200_4.TCouplerAdapter recdCouplerAdapter, BriteMex.Data.RemHit.Rem200_4.TEarpiece recdEarpiece,
            Data.Configuration.RemMeasurement remMeasurementSettings, Dictionary<DataTypes.TargetRuleType, DataTypes.TargetRulesCapability> targetRulesCapabilities, bool ignoreAvailability)
        {
            // This must run first, because the combo boxes the helpers wrap are created here.
            InitializeComponent();
            localFittingDetails = fittingDetailsPrivate;
            this.fittingDetailsCommon = fittingDetailsCommon;
            this.remMeasurementSettings = remMeasurementSettings; // may be null

            // A single list variable is reassigned with a new List for each combo section below,
            // so entries from one combo never leak into the next.
            List<object> items;
            #region Target Rule construction
            // Target rule combo box
            if(ignoreAvailability)
            {
                /* in case these controls are re-used during measurement sessions,
                 * ensure measurement operation mode target rule is exported. 
                 */
                items = new List<object>();
                // In the measurement-session case the list holds only the selected rule. The
                // capability map is still read by the REUR and RECD sections below, so it must be
                // non-null here too.
                items.Add(selectedTargetRule);
                CreateComboHelperEx(ref comboHelperTargetRuleType, ref comboBoxTargetRule, items);
            }
            else
            {
                items = new List<object>();
                // Every rule in the map is added first, in the dictionary's enumeration order.
                // Unavailable rules are pruned right after the helper is built.
                foreach (DataTypes.TargetRuleType targetRuleType in targetRulesCapabilities.Keys)
                {
                    items.Add(targetRuleType);
                }

                CreateComboHelperEx(ref comboHelperTargetRuleType, ref comboBoxTargetRule, items);

                // remove any unavailable target rules
                foreach (DataTypes.TargetRuleType targetRuleType in targetRulesCapabilities.Keys)
                {
                    if (!targetRulesCapabilities[targetRuleType].IsAvailable && !ignoreAvailability)
                    {
                        // For example, with keys A (available) and B (unavailable), the combo ends
                        // up offering only A.
                        comboHelperTargetRuleType.RemoveItem(targetRuleType);
                    }
                }
            }

            comboBoxTargetRule.SelectedItem = selectedTargetRule;
            // CreateComboHelperEx has already attached comboHelper_Checked. This second
            // subscription runs after it, because multicast delegates invoke handlers in the order
            // they were added.
            comboHelperTargetRuleType.Checked += new EventHandler<BriteMex.Plugin.EventArgs<object>>(comboHelperTargetRule_Checked);
            labelTargetRule.Visible = comboBoxTargetRule.Visible = true;

            #endregion

            #region Applied Reur construction
            // Applied Reur combo box
            items = new List<object>();
            // Only the listed REUR values become plain entries. PredictedCustom is handled
            // separately, and any other value is left out.
            foreach (BriteMex.Data.RemHit.Rem200_1.TAppliedReur appliedReur in ((BriteMex.Data.RemHit.Rem200_1.TAppliedReur[])Enum.GetValues(typeof(BriteMex.Data.RemHit.Rem200_1.TAppliedReur))).Distinct())
            {
                // Distinct matters because Enum.GetValues returns one element per enum member.
                // Members that share an underlying value would otherwise add the same entry twice.
                switch (appliedReur)
                {
                    case BriteMex.Data.RemHit.Rem200_1.TAppliedReur.Kemar:
                    case BriteMex.Data.RemHit.Rem200_1.TAppliedReur.Undefined:
                    case BriteMex.Data.RemHit.Rem200_1.TAppliedReur.MeasuredReur:
                    case BriteMex.Data.RemHit.Rem200_1.TAppliedReur.EnteredReur:
                    case BriteMex.Data.RemHit.Rem200_1.TAppliedReur.PredictedDsl:
                    case BriteMex.Data.RemHit.Rem200_1.TAppliedReur.PredictedDsl4:
                    case BriteMex.Data.RemHit.Rem200_1.TAppliedReur.PredictedNalNl1:
                    case BriteMex.Data.RemHit.Rem200_1.TAppliedReur.PredictedNalNl2:
                        items.Add(new DataTypes.AppliedReurType(appliedReur));
                        break;
                    case BriteMex.Data.RemHit.Rem200_1.TAppliedReur.PredictedCustom:
                        // A nameless PredictedCustom entry is added only in the
                        // measurement-session case when the stored REUR is itself nameless
                        // PredictedCustom. This keeps that stored value selectable even though no
                        // named Custom rule entry matches it.
                        if (ignoreAvailability
                            && fittingDetailsCommon.AppliedReur.AppliedReur.Equals(BriteMex.Data.RemHit.Rem200_1.TAppliedReur.PredictedCustom)
                            && string.IsNullOrEmpty(fittingDetailsCommon.AppliedReur.Name))
                        {
                            items.Add(new DataTypes.AppliedReurType(appliedReur));
                        }

                        break;
                }
            }

            // This loop runs even when ignoreAvailability is true, so named PredictedCustom
            // entries come from the capability map in both modes.
            foreach (DataTypes.TargetRuleType targetRuleType in targetRulesCapabilities.Keys)
            {
                if (targetRulesCapabilities[targetRuleType].IsAvailable)
                {
                    if (targetRuleType.Rule.Equals(DataTypes.TargetRule.Custom) && targetRulesCapabilities[targetRuleType].CanPredictReug)
                    {
                        // Each available Custom rule that can predict REUG adds its own
                        // PredictedCustom entry, told apart by the rule name. For example, two such
                        // rules give two PredictedCustom entries with different names.
                        items.Add(new DataTypes.AppliedReurType(BriteMex.Data.RemHit.Rem200_1.TAppliedReur.PredictedCustom, targetRuleType.Name));
                    }
                }
            }

            // The helper is built only after both the plain and the named entries are in the list,
            // so their order in the combo matches the order in which they were added above.
            CreateComboHelperEx(ref comboHelperAppliedReurType, ref comboBoxAppliedReug, items);

            // The value to select is chosen here. A stored nameless PredictedCustom in session
            // mode is matched to the plain entry added earlier. Any other value, for example
            // PredictedCustom named "R", is passed on as stored and can only match the named entry
            // produced by an available Custom rule "R".
            if(fittingDetailsCommon.AppliedReur.AppliedReur.Equals(BriteMex.Data.RemHit.Rem200_1.TAppliedReur.PredictedCustom)
                && string.IsNullOrEmpty(fittingDetailsCommon.AppliedReur.Name)
                && ignoreAvailability)
            {
                comboHelperAppliedReurType.UpdateControl(new DataTypes.AppliedReurType(BriteMex.Data.RemHit.Rem200_1.TAppliedReur.PredictedCustom));
            }
            else
            {
                comboHelperAppliedReurType.UpdateControl(fittingDetailsCommon.AppliedReur);
            }

            // As for the target rule, this handler runs after the generic comboHelper_Checked
            // hook.
            comboHelperAppliedReurType.Checked += new EventHandler<BriteMex.Plugin.EventArgs<object>>(comboHelperAppliedReur_Checked);

            labelAppliedReug.Visible = comboBoxAppliedReug.Visible = true;

            #endregion

            #region Applied Recd construction
            // Applied Recd combo box
            items = new List<object>();
            // Only the listed RECD values become plain entries. PredictedCustom is handled
            // separately, and any other value is left out.
            foreach (BriteMex.Data.RemHit.Rem200_3.TAppliedRecd appliedRecd in ((BriteMex.Data.RemHit.Rem200_3.TAppliedRecd[])Enum.GetValues(typeof(BriteMex.Data.RemHit.Rem200_3.TAppliedRecd))).Distinct())
            {
                switch (appliedRecd)
                {
                    case BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.CustomAverageRECD:
                    case BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.Undefined:
                    case BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.MeasuredRECD:
                    case BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.PredictedDsl:
                    case BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.PredictedDsl4:
                    case BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.PredictedNalNl1:
                    case BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.PredictedNalNl2:
                        items.Add(new DataTypes.AppliedRecdType(appliedRecd));
                        break;
                    case BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.PredictedCustom:
                        // A nameless PredictedCustom entry is offered only in the
                        // measurement-session case, when the stored RECD value is itself nameless
                        // PredictedCustom. Otherwise PredictedCustom appears only as named extended
                        // entries.
                        if (ignoreAvailability)
                        {
                            if(fittingDetailsCommon.AppliedRecd.AppliedRecd.Equals(BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.PredictedCustom))
                            {
                                if (string.IsNullOrEmpty(fittingDetailsCommon.AppliedRecd.Name))
                                {
                                    items.Add(new DataTypes.AppliedRecdType(appliedRecd));
                                }
                            }
                        }
                        break;
                }
            }

            // include / exclude extended values
            foreach (DataTypes.TargetRuleType targetRuleType in targetRulesCapabilities.Keys)
            {
                if (targetRulesCapabilities[targetRuleType].IsAvailable)
                {
                    if (targetRuleType.Rule.Equals(DataTypes.TargetRule.Custom) && targetRulesCapabilities[targetRuleType].CanPredictRecdh)
                    {
                        // In the RECD list, PredictedCustom carries the extended values. Each
                        // available Custom rule that can predict RECD adds an PredictedCustom
                        // entry tagged with that rule's name.
                        items.Add(new DataTypes.AppliedRecdType(BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.PredictedCustom, targetRuleType.Name));
                    }
                }
            }

            // The RECD helper is built the same way as the REUR helper: the prepared list goes in,
            // and comboHelper_Checked is attached.
            CreateComboHelperEx(ref comboHelperAppliedRecdType, ref comboBoxAppliedRecd, items);

            // This mirrors the REUR selection. In session mode a stored nameless PredictedCustom
            // selects the plain PredictedCustom entry; otherwise the stored AppliedRecd value is
            // used as it is.
            if(fittingDetailsCommon.AppliedRecd.AppliedRecd.Equals(BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.PredictedCustom)
                && string.IsNullOrEmpty(fittingDetailsCommon.AppliedRecd.Name) && ignoreAvailability)
            {
                comboHelperAppliedRecdType.UpdateControl(new DataTypes.AppliedRecdType(BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.PredictedCustom));
            }
            else
            {
                comboHelperAppliedRecdType.UpdateControl(fittingDetailsCommon.AppliedRecd);
            }

            comboHelperAppliedRecdType.Checked += new EventHandler<BriteMex.Plugin.EventArgs<object>>(comboHelperAppliedRecd_Checked);

            labelAppliedRecd.Visible = comboBoxAppliedRecd.Visible = true;
            #endregion

            #region fitting mode
            // Fitting Mode combo box
            comboHelperFittingMode = new BriteMex.Utility.ComboBoxHelper<Rem.Types.FittingMode>(comboBoxFittingMode, true);

            // The combo starts on the fitting mode stored in fittingDetailsCommon.
            comboHelperFittingMode.UpdateControl(fittingDetailsCommon.FittingMode);
            comboHelperFittingMode.Checked += new EventHandler<BriteMex.Plugin.EventArgs<object>>(comboHelperFittingMode_Checked);
            labelFittingMode.Visible = comboBoxFittingMode.Visible = true;
            labelFittingMode.Visible = comboBoxFittingMode.Visible = true;
            #endregion

            #region CouplerType Combomboox
            // The converter is passed to the coupler type helper as its type converter. This is
            // the only combo in this file constructed with one.
            NorsaVel.BinarySerializer.EnumTypeConverter couplerTypeConverter = new DataTypes.CouplerTypeEnumConverter();
            comboHelperCouplerType = new BriteMex.Utility.ComboBoxHelper<BriteMex.Data.RemHit.RemHit200.TCouplerType>(comboBoxCouplerType, true, couplerTypeConverter);

            // The combo starts on the coupler type stored in fittingDetailsCommon.
            comboHelperCouplerType.UpdateControl(fittingDetailsCommon.CouplerType);
            comboHelperCouplerType.Checked += new EventHandler<BriteMex.Plugin.EventArgs<object>>(comboHelperCouplerType_Checked);

            labelCouplerType.Visible = comboBoxCouplerType.Visible = true;
            #endregion

            comboBoxAppliedRecd.Visible = labelAppliedRecd.Visible = true;
            comboBoxAppliedReug.Visible = labelAppliedReug.Visible = true;

            #region Gender Combobox
            comboHelperGender = new BriteMex.Utility.ComboBoxHelper<Gender>(comboBoxGender, true);
            if (remMeasurementSettings != null)
            {
                // A known gender in the settings locks the combo so the user cannot pick a
                // different one. Unknown unlocks it. When the settings are null, Enabled keeps
                // whatever the designer resources gave it.
                if (remMeasurementSettings.Actors.Client.Gender != IxbeVel.MeasurementMetaData.Interface.Gender.Unknown)
                {
                    comboBoxGender.Enabled = false;
                }
                else
                {
                    comboBoxGender.Enabled = true;
                }
            }

            // The stored client gender is converted through GenderConverter before it is shown,
            // because the helper works with the Gender type imported at the top of the file.
            comboHelperGender.UpdateControl(GenderConverter.Convert(fittingDetailsCommon.ClientGender));
            comboHelperGender.Checked += new EventHandler<BriteMex.Plugin.EventArgs<object>>(comboHelperGender_Checked);

            // GenderVisible is virtual and is read here inside the base constructor. A subclass
            // override therefore runs before the subclass constructor body, and it must not rely
            // on fields that body sets.
            labelGender.Visible = comboBoxGender.Visible = GenderVisible;
            #endregion
        }

        /// <summary>
        /// Indicates whether the gender selection is shown
        /// </summary>
        protected internal virtual bool GenderVisible => false;

        /// <summary>
        /// Brings the RECD-related controls into line with the stored applied RECD, using the same
        /// rule that comboHelperAppliedRecd_Checked applies when the selection changes.
        /// </summary>
        internal void InitializeBase()
        {
            // This needs fittingDetailsCommon, so call it only on a control built with the
            // parameterized constructor. The parameterless one leaves the field null. RECD-related
            // selections are shown for every applied RECD except Undefined.
            ShowRecdTypeSelections(fittingDetailsCommon.AppliedRecd.AppliedRecd != BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.Undefined);
        }

        /// <summary>
        /// The new helper is written back through the ref parameter, so the caller's field receives
        /// it. It is wired to comboHelper_Checked just as the helpers from CreateComboHelperEx are.
        /// </summary>
        internal void CreateComboHelper<T>(ref BriteMex.Utility.ComboBoxHelper<T> comboBoxHelper, ref System.Windows.Forms.ComboBox comboBox, NorsaVel.BinarySerializer.EnumTypeConverter typeConverter = null)
        {
            comboBoxHelper = new BriteMex.Utility.ComboBoxHelper<T>(comboBox, true, typeConverter);
            comboBoxHelper.Checked += new EventHandler<BriteMex.Plugin.EventArgs<object>>(comboHelper_Checked);
        }

        /// <summary>
        /// Same as CreateComboHelper, except the helper is built from the prepared item list
        /// instead of a type converter. The caller's field receives the new helper through ref.
        /// </summary>
        internal void CreateComboHelperEx<T>(ref BriteMex.Utility.ComboBoxHelper<T> comboBoxHelper, ref System.Windows.Forms.ComboBox comboBox, List<object> items)
        {
            comboBoxHelper = new BriteMex.Utility.ComboBoxHelper<T>(comboBox, true, items);
            comboBoxHelper.Checked += new EventHandler<BriteMex.Plugin.EventArgs<object>>(comboHelper_Checked);
        }

        /// <summary>
        /// An empty hook in the base class. It runs for every helper created through
        /// CreateComboHelper or CreateComboHelperEx (target rule, applied REUR and applied RECD
        /// here), ahead of the specific handler subscribed afterwards.
        /// </summary>
        internal virtual void comboHelper_Checked(object sender, BriteMex.Plugin.EventArgs<object> e)
        {

        }

        #region combobox handlers

        private void comboHelperTargetRule_Checked(object sender, BriteMex.Plugin.EventArgs<object> e)
        {
            // The event is forwarded only when someone has subscribed. The sender and event
            // arguments of the helper are passed through unchanged.
            if (TargetRuleChanged != null)
            {
                TargetRuleChanged(sender, e);
            }
        }

        void comboHelperAppliedReur_Checked(object sender, BriteMex.Plugin.EventArgs<object> e)
        {
            if (AppliedReurChanged != null)
            {
                AppliedReurChanged(sender, e);
            }
        }

        void comboHelperAppliedRecd_Checked(object sender, BriteMex.Plugin.EventArgs<object> e)
        {
            // ShowRecdTypeSelections runs only when AppliedRecdChanged has subscribers, and it
            // runs after they are notified.
            if (AppliedRecdChanged != null)
            {
                AppliedRecdChanged(sender, e);
                // e.Value must be an AppliedRecdType, or the cast throws InvalidCastException. For
                // example, choosing Undefined passes false and any other RECD value passes true.
                ShowRecdTypeSelections(((DataTypes.AppliedRecdType)e.Value).AppliedRecd != BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.Undefined);
            }
        }

        /// <summary>
        /// An empty hook in the base class. It is reached from InitializeBase and from RECD
        /// selection changes, so subclasses override it to show or hide their RECD-specific
        /// controls.
        /// </summary>
        internal virtual void ShowRecdTypeSelections(bool show)
        {
        }

        void comboHelperFittingMode_Checked(object sender, BriteMex.Plugin.EventArgs<object> e)
        {
            if (FittingModeChanged != null)
            {
                FittingModeChanged(sender, e);
            }
        }

        void comboHelperCouplerType_Checked(object sender, BriteMex.Plugin.EventArgs<object> e)
        {
            if (CouplerTypeChanged != null)
            {
                CouplerTypeChanged(sender, e);
            }
        }

        void comboHelperGender_Checked(object sender, BriteMex.Plugin.EventArgs<object> e)
        {
            if (GenderChanged != null)
            {
                GenderChanged(sender, e);
            }
        }
        #endregion

        #region properties

        /// <summary>
        /// Gets or sets the target rule
        /// </summary>
        public DataTypes.TargetRuleType TargetRule
        {
            get
            {
                // This returns the last value assigned through the setter. It is not read back
                // from the combo, so a user's selection does not change it.
                return targetRule;
            }
            set
            {
                // The value is stored first and then pushed into the helper when one exists. The
                // other properties below follow the same pattern.
                targetRule = value;
                if (this.comboHelperTargetRuleType != null)
                {
                    this.comboHelperTargetRuleType.UpdateControl(targetRule);
                }
            }
        }
        DataTypes.TargetRuleType targetRule;

        /// <summary>
        /// Gets or sets the applied reur
        /// </summary>
        public DataTypes.AppliedReurType AppliedReur
        {
            get
            {
                // Like TargetRule, this reflects only the values assigned through the setter.
                return appliedReur;
            }
            set
            {
                appliedReur = value;
                if (this.comboHelperAppliedReurType != null)
                {
                    this.comboHelperAppliedReurType.UpdateControl(appliedReur);
                }
            }
        }
        DataTypes.AppliedReurType appliedReur;

        /// <summary>
        /// Gets or sets the applied recd
        /// </summary>
        public DataTypes.AppliedRecdType AppliedRecd
        {
            get
            {
                // Like TargetRule, this reflects only the values assigned through the setter.
                return appliedRecd;
            }
            set
            {
                appliedRecd = value;
                if (this.comboHelperAppliedRecdType != null)
                {
                    // This updates the combo, but ShowRecdTypeSelections is not called here. RECD
                    // control visibility changes only through InitializeBase or through the
                    // Checked handler.
                    this.comboHelperAppliedRecdType.UpdateControl(appliedRecd);
                }
            }
        }
        DataTypes.AppliedRecdType appliedRecd;

        /// <summary>
        /// Gets or sets the fitting mode
        /// </summary>
        public Rem.Types.FittingMode FittingMode
        {
            get
            {
                // This returns the stored field, not the combo selection.
                return fittingMode;
            }
            set
            {
                fittingMode = value;
                if (this.comboHelperFittingMode != null)
                {
                    this.comboHelperFittingMode.UpdateControl(fittingMode);
                }
            }
        }
        Rem.Types.FittingMode fittingMode;

        /// <summary>
        /// Gets or sets the coupler type
        /// </summary>
        public BriteMex.Data.RemHit.RemHit200.TCouplerType CouplerType
        {
            get
            {
                // This returns the stored field, not the combo selection.
                return couplerType;
            }
            set
            {
                couplerType = value;
                if (this.comboHelperCouplerType != null)
                {
                    this.comboHelperCouplerType.UpdateControl(couplerType);
                }
            }
        }
        BriteMex.Data.RemHit.RemHit200.TCouplerType couplerType;

        /// <summary>
        /// Gets or sets the client gender
        /// </summary>
        public Gender ClientGender
        {
            get
            {
                // This returns the stored field, not the combo selection.
                return clientGender;
            }
            set
            {
                clientGender = value;
                if (this.comboHelperGender != null)
                {
                    // The helper is updated even when the gender combo is disabled or hidden.
                    this.comboHelperGender.UpdateControl(clientGender);
                }
            }
        }
        Gender clientGender;

        /// <summary>
        /// Returns true when this form has additional (advanced) settings available.
        /// </summary>
        public virtual bool HasAdvancedSettings => false;
        #endregion
    }
}
