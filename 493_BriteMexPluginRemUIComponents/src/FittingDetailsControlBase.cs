using System;
using System.Collections.Generic;

using Gender = IxbeVel.MeasurementMetaData.Interface.Gender;

namespace BriteMex.Plugin.Rem.UI.Components
{
    /// <summary>
    /// Base class for user controls implementing IFittingDetailsControl
    /// </summary>
    public partial class FittingDetailsControlBase : BriteMex.MeasureControl.MeasureFormControl
    {
        private Data.FittingDetails_200_2.FittingDetailsBase localFittingDetails;
        private IFittingDetailsCommon fittingDetailsCommon;
        private Data.Configuration.RemMeasurement remMeasurementSettings;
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
            // Designer-only path. No helpers are built and fittingDetailsCommon stays null.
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
            InitializeComponent();
            localFittingDetails = fittingDetailsPrivate;
            this.fittingDetailsCommon = fittingDetailsCommon;
            this.remMeasurementSettings = remMeasurementSettings; // may be null

            List<object> items;
            #region Target Rule construction
            // Target rule combo box
            if(ignoreAvailability)
            {
                /* in case these controls are re-used during measurement sessions,
                 * ensure measurement operation mode target rule is exported. 
                 */
                items = new List<object>();
                // In the measurement-session case, only the already selected rule is offered, so
                // availability cannot remove it from the list.
                items.Add(selectedTargetRule);
                CreateComboHelperEx(ref comboHelperTargetRuleType, ref comboBoxTargetRule, items);
            }
            else
            {
                items = new List<object>();
                foreach (DataTypes.TargetRuleType targetRuleType in targetRulesCapabilities.Keys)
                {
                    items.Add(targetRuleType);
                }

                // The helper is built from every rule first; unavailable rules are then removed
                // from it one by one.
                CreateComboHelperEx(ref comboHelperTargetRuleType, ref comboBoxTargetRule, items);

                // remove any unavailable target rules
                foreach (DataTypes.TargetRuleType targetRuleType in targetRulesCapabilities.Keys)
                {
                    if (!targetRulesCapabilities[targetRuleType].IsAvailable && !ignoreAvailability)
                    {
                        comboHelperTargetRuleType.RemoveItem(targetRuleType);
                    }
                }
            }

            // Assigned after unavailable rules were removed from the list.
            comboBoxTargetRule.SelectedItem = selectedTargetRule;
            comboHelperTargetRuleType.Checked += new EventHandler<BriteMex.Plugin.EventArgs<object>>(comboHelperTargetRule_Checked);
            labelTargetRule.Visible = comboBoxTargetRule.Visible = true;

            #endregion

            #region Applied Reur construction
            // Applied Reur combo box
            items = new List<object>();
            // Only the listed REUR values become plain entries. Apr_Extended is handled
            // separately, and any other value is left out.
            foreach (BriteMex.Data.RemHit.Rem200_1.TAppliedReur appliedReur in Enum.GetValues(typeof(BriteMex.Data.RemHit.Rem200_1.TAppliedReur)))
            {
                switch (appliedReur)
                {
                    case BriteMex.Data.RemHit.Rem200_1.TAppliedReur.Apr_Camelot:
                    case BriteMex.Data.RemHit.Rem200_1.TAppliedReur.Apr_None:
                    case BriteMex.Data.RemHit.Rem200_1.TAppliedReur.Apr_Undefined:
                    case BriteMex.Data.RemHit.Rem200_1.TAppliedReur.Apr_Car2x0:
                    case BriteMex.Data.RemHit.Rem200_1.TAppliedReur.Apr_REUR:
                    case BriteMex.Data.RemHit.Rem200_1.TAppliedReur.Apr_REUG:
                    case BriteMex.Data.RemHit.Rem200_1.TAppliedReur.Apr_User:
                        items.Add(new DataTypes.AppliedReurType(appliedReur));
                        break;
                    case BriteMex.Data.RemHit.Rem200_1.TAppliedReur.Apr_Extended:
                        if (ignoreAvailability
                            && fittingDetailsCommon.AppliedReur.AppliedReur.Equals(BriteMex.Data.RemHit.Rem200_1.TAppliedReur.Apr_Extended)
                            && string.IsNullOrEmpty(fittingDetailsCommon.AppliedReur.Name))
                        {
                            items.Add(new DataTypes.AppliedReurType(appliedReur));
                        }

                        break;
                }
            }

            // The capabilities dictionary is read here whatever ignoreAvailability is, so it must
            // not be null even in the measurement-session case.
            foreach (DataTypes.TargetRuleType targetRuleType in targetRulesCapabilities.Keys)
            {
                if (targetRulesCapabilities[targetRuleType].IsAvailable)
                {
                    if (targetRuleType.Rule.Equals(DataTypes.TargetRule.Measured) && targetRulesCapabilities[targetRuleType].CanPredictReug)
                    {
                        // Each available Measured rule that can predict REUG adds its own
                        // Apr_Extended entry, told apart by the rule name. For example, two such
                        // rules give two Apr_Extended entries with different names.
                        items.Add(new DataTypes.AppliedReurType(BriteMex.Data.RemHit.Rem200_1.TAppliedReur.Apr_Extended, targetRuleType.Name));
                    }
                }
            }

            CreateComboHelperEx(ref comboHelperAppliedReurType, ref comboBoxAppliedReug, items);

            if(fittingDetailsCommon.AppliedReur.AppliedReur.Equals(BriteMex.Data.RemHit.Rem200_1.TAppliedReur.Apr_Extended)
                && string.IsNullOrEmpty(fittingDetailsCommon.AppliedReur.Name)
                && ignoreAvailability)
            {
                comboHelperAppliedReurType.UpdateControl(new DataTypes.AppliedReurType(BriteMex.Data.RemHit.Rem200_1.TAppliedReur.Apr_Extended));
            }
            else
            {
                comboHelperAppliedReurType.UpdateControl(fittingDetailsCommon.AppliedReur);
            }

            comboHelperAppliedReurType.Checked += new EventHandler<BriteMex.Plugin.EventArgs<object>>(comboHelperAppliedReur_Checked);

            labelAppliedReug.Visible = comboBoxAppliedReug.Visible = true;

            #endregion

            #region Applied Recd construction
            // Applied Recd combo box
            items = new List<object>();
            // Only the listed RECD values become plain entries. Apr_Undefined is handled
            // separately, and any other value is left out.
            foreach (BriteMex.Data.RemHit.Rem200_3.TAppliedRecd appliedRecd in Enum.GetValues(typeof(BriteMex.Data.RemHit.Rem200_3.TAppliedRecd)))
            {
                switch (appliedRecd)
                {
                    case BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.Apr_Camelot:
                    case BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.Apr_Car2x0:
                    case BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.Apr_No:
                    case BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.Apr_Yes:
                    case BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.Apr_Extended:
                    case BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.Apr_User:
                        items.Add(new DataTypes.AppliedRecdType(appliedRecd));
                        break;
                    case BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.Apr_Undefined:
                        // A nameless Apr_Undefined entry is offered only in the
                        // measurement-session case, when the stored RECD value is itself nameless
                        // Apr_Undefined. Otherwise Apr_Undefined appears only as named extended
                        // entries.
                        if (ignoreAvailability)
                        {
                            if(fittingDetailsCommon.AppliedRecd.AppliedRecd.Equals(BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.Apr_Undefined))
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
                    if (targetRuleType.Rule.Equals(DataTypes.TargetRule.Measured) && targetRulesCapabilities[targetRuleType].CanPredictRecdh)
                    {
                        // In the RECD list, Apr_Undefined carries the extended values. Each
                        // available Measured rule that can predict RECD adds an Apr_Undefined
                        // entry tagged with that rule's name. Apr_Extended here is an ordinary
                        // fixed choice. FromTAppliedRecd maps Apr_Undefined back to Measured to
                        // match this.
                        items.Add(new DataTypes.AppliedRecdType(BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.Apr_Undefined, targetRuleType.Name));
                    }
                }
            }

            CreateComboHelperEx(ref comboHelperAppliedRecdType, ref comboBoxAppliedRecd, items);

            if(fittingDetailsCommon.AppliedRecd.AppliedRecd.Equals(BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.Apr_Undefined)
                && string.IsNullOrEmpty(fittingDetailsCommon.AppliedRecd.Name) && ignoreAvailability)
            {
                comboHelperAppliedRecdType.UpdateControl(new DataTypes.AppliedRecdType(BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.Apr_Undefined));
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

            comboHelperFittingMode.UpdateControl(fittingDetailsCommon.FittingMode);
            comboHelperFittingMode.Checked += new EventHandler<BriteMex.Plugin.EventArgs<object>>(comboHelperFittingMode_Checked);
            labelFittingMode.Visible = comboBoxFittingMode.Visible = true;
            labelFittingMode.Visible = comboBoxFittingMode.Visible = true;
            #endregion

            #region CouplerType Combomboox
            NorsaVel.BinarySerializer.EnumTypeConverter couplerTypeConverter = new DataTypes.CouplerTypeEnumConverter();
            // The converter is passed to the helper for the coupler type values. The full enum is
            // offered, not a filtered list.
            comboHelperCouplerType = new BriteMex.Utility.ComboBoxHelper<BriteMex.Data.RemHit.RemHit200.TCouplerType>(comboBoxCouplerType, true, couplerTypeConverter);

            comboHelperCouplerType.UpdateControl(fittingDetailsCommon.CouplerType);
            comboHelperCouplerType.Checked += new EventHandler<BriteMex.Plugin.EventArgs<object>>(comboHelperCouplerType_Checked);

            labelCouplerType.Visible = comboBoxCouplerType.Visible = true;
            #endregion

            #region optimize view for the selected target rule

            if (selectedTargetRule.Rule== DataTypes.TargetRule.Type1DB)
            {
                comboBoxAppliedRecd.Visible = labelAppliedRecd.Visible = false;
                comboBoxAppliedReug.Visible = labelAppliedReug.Visible = false;

                comboBoxCouplerType.Location = comboBoxAppliedReug.Location;
                labelCouplerType.Location = labelAppliedReug.Location;
            }
            else
            {
                comboBoxAppliedRecd.Visible = labelAppliedRecd.Visible = true;
                comboBoxAppliedReug.Visible = labelAppliedReug.Visible = true;
            }
            #endregion

            #region Gender Combobox
            comboHelperGender = new BriteMex.Utility.ComboBoxHelper<Gender>(comboBoxGender, true);
            // With null settings, the gender box keeps its designer Enabled state. With settings,
            // it is locked whenever the settings already hold a defined client gender.
            if (remMeasurementSettings != null)
            {
                if (remMeasurementSettings.Actors.Client.Gender != Gender.gtUndefined)
                {
                    comboBoxGender.Enabled = false;
                }
                else
                {
                    comboBoxGender.Enabled = true;
                }
            }

            // The selection comes from fittingDetailsCommon, not from the settings checked above,
            // so a locked box can show a different gender than the settings.
            comboHelperGender.UpdateControl(GenderConverter.Convert(fittingDetailsCommon.ClientGender));
            comboHelperGender.Checked += new EventHandler<BriteMex.Plugin.EventArgs<object>>(comboHelperGender_Checked);

            // The gender row is hidden unless a derived control overrides GenderVisible.
            labelGender.Visible = comboBoxGender.Visible = GenderVisible;
            #endregion

            #region only show CouplerType when the fitting mode is not monaural
            comboBoxCouplerType.Visible = labelCouplerType.Visible = fittingDetailsCommon.FittingMode != Rem.Types.FittingMode.Monaural;
            #endregion
        }

        /// <summary>
        /// Indicates whether the gender selection is shown
        /// </summary>
        protected internal virtual bool GenderVisible => false;

        /// <summary>
        /// Provides conversion from TAppliedRecd enumerated types to target rule
        /// </summary>
        /// <param name="appliedRecd">Applied RECD</param>
        /// <returns>Target rule mapped value based on the applied RECD</returns>
        private DataTypes.TargetRule FromTAppliedRecd(BriteMex.Data.RemHit.Rem200_3.TAppliedRecd appliedRecd)
        {
            // Maps an applied RECD to the target rule it stands for. Apr_Undefined maps to
            // Measured because extended RECD entries use it. Any value not listed maps to
            // Undefined.
            switch (appliedRecd)
            {
                case BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.Factory_51683: return DataTypes.TargetRule.Undefined;
                case BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.Apr_Car2x0: return DataTypes.TargetRule.Undefined;
                case BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.Apr_Camelot: return DataTypes.TargetRule.AMCT;
                default:
                    switch (appliedRecd)
                    {
                        case BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.Apr_No: return DataTypes.TargetRule.Undefined;
                        case BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.Apr_Yes: return DataTypes.TargetRule.REUR;
                        case BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.Apr_Extended: return DataTypes.TargetRule.REUG;
                        case BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.Apr_Undefined: return DataTypes.TargetRule.Measured;
                        case BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.Apr_User: return DataTypes.TargetRule.Clinical;
                    }
                    break;
            }

            return DataTypes.TargetRule.Undefined;
        }

        /// <summary>
        /// Provides conversion from TAppliedReur enumerated types to target rule
        /// </summary>
        /// <param name="appliedReur">Applied REUR</param>
        /// <returns>Target rule mapped value based on the applied REUR</returns>
        private DataTypes.TargetRule FromTappliedReur(BriteMex.Data.RemHit.Rem200_1.TAppliedReur appliedReur)
        {
            // Maps an applied REUR to its target rule. Apr_Extended maps to Measured, matching the
            // extended entries added from Measured rules. Unlisted values map to Undefined.
            switch (appliedReur)
            {
                case BriteMex.Data.RemHit.Rem200_1.TAppliedReur.Factory_51683: return DataTypes.TargetRule.Undefined;
                case BriteMex.Data.RemHit.Rem200_1.TAppliedReur.Apr_Car2x0: return DataTypes.TargetRule.Undefined;
                case BriteMex.Data.RemHit.Rem200_1.TAppliedReur.Apr_Camelot: return DataTypes.TargetRule.AMCT;
                case BriteMex.Data.RemHit.Rem200_1.TAppliedReur.Apr_None: return DataTypes.TargetRule.Undefined;
                case BriteMex.Data.RemHit.Rem200_1.TAppliedReur.Apr_Undefined: return DataTypes.TargetRule.Undefined;
                case BriteMex.Data.RemHit.Rem200_1.TAppliedReur.Apr_Extended: return DataTypes.TargetRule.Measured;
                case BriteMex.Data.RemHit.Rem200_1.TAppliedReur.Apr_REUR: return DataTypes.TargetRule.REUR;
                case BriteMex.Data.RemHit.Rem200_1.TAppliedReur.Apr_REUG: return DataTypes.TargetRule.REUG;
                case BriteMex.Data.RemHit.Rem200_1.TAppliedReur.Apr_User: return DataTypes.TargetRule.Clinical;
            }

            return DataTypes.TargetRule.Undefined;
        }

        internal void InitializeBase()
        {
            // This needs fittingDetailsCommon, so call it only on a control built with the
            // parameterized constructor. The parameterless one leaves the field null. RECD-related
            // selections are shown for every applied RECD except Apr_No.
            ShowRecdTypeSelections(fittingDetailsCommon.AppliedRecd.AppliedRecd != BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.Apr_No);
        }

        /// <summary>
        /// Builds a helper over the whole value set of T, optionally rendered through
        /// typeConverter, and routes its changes to comboHelper_Checked.
        /// </summary>
        internal void CreateComboHelper<T>(ref BriteMex.Utility.ComboBoxHelper<T> comboBoxHelper, ref System.Windows.Forms.ComboBox comboBox, NorsaVel.BinarySerializer.EnumTypeConverter typeConverter = null)
        {
            comboBoxHelper = new BriteMex.Utility.ComboBoxHelper<T>(comboBox, true, typeConverter);
            comboBoxHelper.Checked += new EventHandler<BriteMex.Plugin.EventArgs<object>>(comboHelper_Checked);
        }

        /// <summary>
        /// Like CreateComboHelper, but the box offers only the given items, in list order.
        /// </summary>
        internal void CreateComboHelperEx<T>(ref BriteMex.Utility.ComboBoxHelper<T> comboBoxHelper, ref System.Windows.Forms.ComboBox comboBox, List<object> items)
        {
            comboBoxHelper = new BriteMex.Utility.ComboBoxHelper<T>(comboBox, true, items);
            comboBoxHelper.Checked += new EventHandler<BriteMex.Plugin.EventArgs<object>>(comboHelper_Checked);
        }

        /// <summary>
        /// Empty hook in the base class. Derived controls override it to react to any helper
        /// created through CreateComboHelper or CreateComboHelperEx. Here those are the target
        /// rule, REUR and RECD boxes.
        /// </summary>
        internal virtual void comboHelper_Checked(object sender, BriteMex.Plugin.EventArgs<object> e)
        {

        }

        #region combobox handlers

        private void comboHelperTargetRule_Checked(object sender, BriteMex.Plugin.EventArgs<object> e)
        {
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
            if (AppliedRecdChanged != null)
            {
                AppliedRecdChanged(sender, e);
                // The visibility update runs only when AppliedRecdChanged has a handler. e.Value
                // must be an AppliedRecdType, or the cast throws.
                ShowRecdTypeSelections(((DataTypes.AppliedRecdType)e.Value).AppliedRecd != BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.Apr_No);
            }
        }

        /// <summary>
        /// Empty in the base class. Derived controls override it to show or hide their RECD-related
        /// fields.
        /// </summary>
        internal virtual void ShowRecdTypeSelections(bool show)
        {
        }

        void comboHelperFittingMode_Checked(object sender, BriteMex.Plugin.EventArgs<object> e)
        {
            if (FittingModeChanged != null)
            {
                FittingModeChanged(sender, e);
                comboBoxCouplerType.Visible = labelCouplerType.Visible = ((Rem.Types.FittingMode)e.Value) != Rem.Types.FittingMode.Monaural;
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
            // The getter returns only the value last assigned through this property. Picking an
            // item in the combo box does not change it, and it holds the default until first set.
            get
            {
                return targetRule;
            }
            set
            {
                targetRule = value;
                // The helper is null on a control built with the parameterless constructor. The
                // value is then only stored.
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
                return appliedRecd;
            }
            set
            {
                appliedRecd = value;
                if (this.comboHelperAppliedRecdType != null)
                {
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
                return clientGender;
            }
            set
            {
                clientGender = value;
                if (this.comboHelperGender != null)
                {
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
