/*
 * Shows and edits the fitting details of one target rule (DSL4, DSL, Manual, NalNl1, NalNl2 or
 * Custom) in a dialog. One constructor opens it read-only over a recorded curve. The other opens
 * it editable over the current measurement settings. Both end in CommonConstructor, which clones
 * the matching entry of the fitting-details array into a per-rule local field and hosts one
 * rule-specific control for it. When that control reports a new rule, the form loads that rule's
 * details and swaps the control. On OK in the editable form, SaveFittingDetails copies the local
 * clones back into the array and writes mode, applied REUR/REcd and gender into the measurement
 * settings before it sends change notifications.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using IxbeVel.MeasurementMetaData.Interface;

using BriteMex.Plugin;
using BriteMex.Plugin.Rem;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Data.RemHit.Rem200;
using BriteMex.Data.RemHit.Rem200_1;
using BriteMex.Data.RemHit.Rem200_3;
using BriteMex.Data.RemHit.Rem200_4;
using BriteMex.Data.RemHit.RemHit200;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using BriteMex.MeasureControl;
using FittingDetailsBase = BriteMex.Plugin.Rem.Data.FittingDetails_200_2.FittingDetailsBase;
using BriteMex.Plugin.Rem.Data.FittingDetails_200_5;
using BriteMex.Plugin.Rem.Logic.ServiceInterface;
using BriteMex.Utility;
using BinarySerializer = NorsaVel.BinarySerializer;
using BriteMex.Plugin.Rem.Data.StateStore;
using static BriteMex.Plugin.Rem.Types;

namespace BriteMex.Plugin.Rem.UI.Components
{
	/// <summary>
	/// Hosts at most one rule-specific FittingDetailsControlBase at a time, beside fixed buttons
	/// and check boxes. Its height follows that control and the advanced-settings toggle.
	/// </summary>
	public class FittingDetailsForm : MeasureForm
	{
		#region Constructors
		/// <summary>
		/// Builds only the designer controls. No rule control is hosted and every data field keeps
		/// its default value.
		/// </summary>
		public FittingDetailsForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Read-only constructor for a recorded curve. It leaves _remMeasurementSettings null, so
		/// couplers and earpieces come out Unknown, OK never saves, and closing releases the cached
		/// rule controls. The field assignments must come before CommonConstructor, which reads
		/// them while it builds the rule control.
		/// </summary>
		public FittingDetailsForm(ref FittingDetailsBase[] fittingDetailsArray, IFittingDetailsCommon fittingDetailsCommon, TTargetCurve targetCurve, int curveId, EarStates measurementEar, RemView remViewSettings, Storage storage, Dictionary<TargetRuleType, TargetRulesCapability> targetRulesCapabilities, string helpNamespace)
		{
			_fittingDetailsArray = fittingDetailsArray;
			_fittingDetailsCommon = fittingDetailsCommon;
			this.targetCurve = targetCurve;
			_remViewSettings = remViewSettings;
			this.curveId = curveId;
			_storage = storage;
			_showRecordedSettings = true;
			_selectedEar = measurementEar;
			this.helpNamespace = helpNamespace;
			// Element 0 decides the button layout and the DSL fallback below, so the array must
			// hold at least one element.
			_dataFromZalrivio = fittingDetailsArray[0] is not null;
			_targetRulesCapabilities = targetRulesCapabilities;

			// Must run after _dataFromZalrivio is set, because SetSelectedTargetRule reads it.
			SetSelectedTargetRule(fittingDetailsCommon, targetRulesCapabilities, true);

			// Here the applied REUR/REcd, mode, coupler and gender come from the recorded common
			// details, not from measurement settings.
			AppliedReur = fittingDetailsCommon.AppliedReur;
			AppliedRecd = fittingDetailsCommon.AppliedRecd;
			_fittingMode = fittingDetailsCommon.FittingMode;
			_couplerType = fittingDetailsCommon.CouplerType;
			_Gender = GenderConverter.Convert(fittingDetailsCommon.ClientGender);

			CommonConstructor(_selectedTargetRule, targetRulesCapabilities, true);

			// The title shows the curve number one-based (curveId 0 gives 1) and the ear as text.
			// This and the button changes come after CommonConstructor because InitializeComponent
			// runs inside it.
			Text = string.Format(StringResources.strReadOnlyFittingDetailsFormTitle, curveId + 1,
				NorsaVel.BinarySerializer.EnumTypeConverter.ConvertToString(measurementEar));

			// With data present, OK becomes an Apply button and Cancel becomes a Close button.
			// buttonOk_Click then asks before it transfers anything.
			if (_dataFromZalrivio)
			{
				buttonOk.Text = StringResources.strApply;
				toolTip1.SetToolTip(buttonOk, StringResources.strApplyToCurrentMeasurementSettings);
				buttonCancel.Text = StringResources.strClose;
			}
			else
			{
				// Without data only one button remains, and it is moved into Cancel's position.
				buttonCancel.Visible = false;
				buttonOk.Left = buttonCancel.Left;
			}

			// The check box label depends on the mode: OpenRem shows the open-REM calibration
			// text, and every other mode shows the stored-EQ text. FittingModeChanged repeats this
			// choice.
			checkBoxUseOpenRemCalibration.Text = (_fittingMode == Types.FittingMode.OpenRem) ? StringResources.strUseOpenREMcalibration : StringResources.strUseStoredEQ;
		}

		/// <summary>
		/// Picks the rule from the recorded Noah fitting rule. When the converter gives a rule, its
		/// Rule is paired with the stored RuleName. When it gives null and there was no data, DSL
		/// is used. When it gives null and there was data, _selectedTargetRule keeps its earlier
		/// value.
		/// </summary>
		private void SetSelectedTargetRule(IFittingDetailsCommon fittingDetailsCommon, Dictionary<TargetRuleType, TargetRulesCapability> targetRulesCapabilities, bool ignoreAvailability)
		{
			TargetRuleType targetRule = null;
			if (TargetRuleConverter.NoahFittingRuleToTargetRule(fittingDetailsCommon.FittingRule) is not null)
			{
				targetRule = new TargetRuleType(TargetRuleConverter.NoahFittingRuleToTargetRule(fittingDetailsCommon.FittingRule).Rule, fittingDetailsCommon.RuleName);
				_selectedTargetRule = targetRule;
			}
			if (targetRule is null && !_dataFromZalrivio)
			{
				_selectedTargetRule = new TargetRuleType(DataTypes.TargetRule.DSL);
			}
		}

		/// <summary>
		/// Editable constructor over the current configuration. _showRecordedSettings stays false,
		/// so OK saves into the measurement settings. _storage is read later by SetAppliedReur and
		/// SetAppliedRecd whenever the rule changes.
		/// </summary>
		public FittingDetailsForm(ref FittingDetailsBase[] fittingDetailsArray, Configuration config, IFittingDetailsCommon fittingDetailsCommon, TargetRuleType selectedTargetRule, Storage storage, Dictionary<TargetRuleType, TargetRulesCapability> targetRulesCapabilities, string helpNamespace)
		{
			_remMeasurementSettings = config.RemMeasurementSettings;
			_fittingDetailsArray = fittingDetailsArray;
			_selectedTargetRule = selectedTargetRule;

			_fittingDetailsCommon = fittingDetailsCommon;

			_remViewSettings = config.RemViewSettings;

			_storage = storage;

			_targetRulesCapabilities = targetRulesCapabilities;

			// Applied REUR/REcd, mode and coupler come from the stored fitting details of the
			// measurement settings, not from fittingDetailsCommon.
			AppliedReur = _remMeasurementSettings.FittingDetails.AppliedReur;
			AppliedRecd = _remMeasurementSettings.FittingDetails.AppliedRecd;

			_fittingMode = _remMeasurementSettings.FittingDetails.FittingMode;
			_couplerType = _remMeasurementSettings.FittingDetails.CouplerType;
			// When the client gender is unknown, the gender stored with the fitting details is used
			// instead.
			_Gender =  _remMeasurementSettings.Actors.Client.Gender != IxbeVel.MeasurementMetaData.Interface.Gender.Unknown ? GenderConverter.Convert(_remMeasurementSettings.Actors.Client.Gender) : GenderConverter.Convert(_remMeasurementSettings.FittingDetails.ClientGender);

			this.helpNamespace = helpNamespace;
			// The check boxes are set after this call because their controls are created inside
			// it.
			CommonConstructor(selectedTargetRule, targetRulesCapabilities, false);

			checkBoxShowForEachNewClient.Checked = _remMeasurementSettings.FittingDetails.ShowFittingDetailsForEachNewClient;
			checkBoxUseOpenRemCalibration.Checked = _remMeasurementSettings.FittingDetails.UseOpenRemCalibration;
			checkBoxUseOpenRemCalibration.Text = (_fittingMode == Types.FittingMode.OpenRem) ? StringResources.strUseOpenREMcalibration : StringResources.strUseStoredEQ;

			// If the stored rule is listed but not available, Cancel is disabled from the start.
			// FormClosing refuses to close with such a rule anyway.
			if (_remMeasurementSettings is not null && targetRulesCapabilities.ContainsKey(_remMeasurementSettings.FittingDetails.TargetRule) && !targetRulesCapabilities[_remMeasurementSettings.FittingDetails.TargetRule].IsAvailable)
			{
				buttonCancel.Enabled = false;
			}
		}

		/// <summary>
		/// Shared tail of both data constructors, and the order matters. The designer controls must
		/// exist before the rule control is added beside them. The local detail clones must exist
		/// before AddFittingDetailsControl reads them. The visibility of the advanced button
		/// depends on the control just added.
		/// </summary>
		private void CommonConstructor(TargetRuleType selectedTargetRule, Dictionary<TargetRuleType, TargetRulesCapability> targetRulesCapabilities, bool ignoreAvailability)
		{
			InitializeComponent();

			// Coupler and earpiece come only from measurement settings, so both are Unknown in the
			// read-only form.
			_recdCouplerAdapter = GetRecdCouplerAdapterFromMs();
			_recdEarpiece = GetRecdEarpieceFromMs();

			GetFittingDetails(_fittingDetailsArray, selectedTargetRule);

			AddFittingDetailsControl(selectedTargetRule, _recdCouplerAdapter, _recdEarpiece, targetRulesCapabilities, ignoreAvailability);

			UpdateAdvancedSettingsButton();

			// Subscribed after the first visibility update, so that update does not resize the
			// form through this handler.
			buttonAdvancedSetting.VisibleChanged += buttonAdvancedSetting_VisibleChanged;

			HelpRequested += FittingDetailsDialog_HelpRequested;

			Shown += FittingDetailsForm_Shown;
		}

		/// <summary>
		/// Converts the form to read-only once it is on screen, when every input already holds its
		/// value. Layout is suspended while the inputs are swapped for text boxes.
		/// </summary>
		private void FittingDetailsForm_Shown(object sender, EventArgs e)
		{
			if (_showRecordedSettings)
			{
				SuspendLayout();
				SetReadOnly(this);
				ResumeLayout(false);
			}
		}

		/// <summary>
		/// Gets the coupler for the open ear from data from storage.
		/// </summary>
		private TCouplerAdapter GetRecdCouplerAdapter()
		{
			if (_storage is null)
			{
				return GetRecdCouplerAdapterFromMs();
			}

			// The right ear's recorded coupler wins, then the left ear's, then the settings. For
			// example, right Unknown and left known gives the left value.
			if (_storage[Ear.Right].Record.CouplerCurveCouplerAdapter != TCouplerAdapter.Unknown)
			{
				return _storage[Ear.Right].Record.CouplerCurveCouplerAdapter;
			}
			if (_storage[Ear.Left].Record.CouplerCurveCouplerAdapter != TCouplerAdapter.Unknown)
			{
				return _storage[Ear.Left].Record.CouplerCurveCouplerAdapter;
			}
			return GetRecdCouplerAdapterFromMs();
		}

		/// <summary>
		/// Gets the coupler from the current measurement settings.
		/// </summary>
		private TCouplerAdapter GetRecdCouplerAdapterFromMs()
		{
			// Unknown in the read-only form, where _remMeasurementSettings is null.
			return _remMeasurementSettings is null ? TCouplerAdapter.Unknown : _remMeasurementSettings.CouplerAdapter;
		}

		/// <summary>
		/// Gets the earpiece for the open ear from data from storage.
		/// </summary>
		private TEarpiece GetRecdEarpiece()
		{
			if (_storage is null)
			{
				return GetRecdEarpieceFromMs();
			}

			// Same order as the coupler lookup: the right ear record first, then the left, then
			// the measurement settings.
			if (_storage[Ear.Right].Record.Earpiece != TEarpiece.Unknown)
			{
				return _storage[Ear.Right].Record.Earpiece;
			}
			if (_storage[Ear.Left].Record.Earpiece != TEarpiece.Unknown)
			{
				return _storage[Ear.Left].Record.Earpiece;
			}
			return GetRecdEarpieceFromMs();
		}

		/// <summary>
		/// Gets the earpiece from the current measurement settings.
		/// </summary>
		private TEarpiece GetRecdEarpieceFromMs()
		{
			if (_remMeasurementSettings is not null)
				return _remMeasurementSettings.Earpiece;
			return TEarpiece.Unknown;
		}

		/// <summary>
		/// When expanded and the advanced button is visible, the form takes the rule control's
		/// height. Otherwise the form is cut so that the advanced button keeps the bottom margin OK
		/// had: Height 500, buttonOk.Bottom 460 and buttonAdvancedSetting.Bottom 300 give 340.
		/// Nothing happens when no control is hosted.
		/// </summary>
		private void UpdateFormHeight()
		{
			if (_currentFittingDetailsControl is not null)
			{
				if (_advancedSettingState && buttonAdvancedSetting.Visible)
				{
					Height = _currentFittingDetailsControl.Height;
				}
				else
				{
					Height = buttonAdvancedSetting.Bottom + Height - buttonOk.Bottom;
				}
			}
		}

		/// <summary>
		/// Recurses into panels and rule controls. Inputs lying below the advanced button get a tab
		/// stop only while advanced settings are expanded, so Tab does not reach fields cut off by
		/// UpdateFormHeight. Inputs above the button keep the tab stop they already have.
		/// </summary>
		private void SetTabStop(Control control)
		{
			foreach (Control control1 in control.Controls)
			{
				if (control1 is Panel || control1 is FittingDetailsControlBase)
				{
					SetTabStop(control1);
				}
				else if (control1 is ComboBox || control1 is DateTimePicker || control1 is TextBox)
				{
					if (control1.Top > buttonAdvancedSetting.Top)
					{
						control1.TabStop = _advancedSettingState;
					}
				}
			}
		}

		/// <summary>
		/// Turns a subtree read-only in place. Each visible ComboBox, DateTimePicker or TextBox is
		/// hidden and replaced by a read-only TextBox with the same name, left, width, tab index
		/// and back colour, placed two pixels lower. The replacement shows the selected item, the
		/// short date or the text. Every control that is not a Button or Label is then disabled, so
		/// OK, Close and Help still respond.
		/// </summary>
		internal virtual void SetReadOnly(Control control)
		{
			foreach (Control control1 in control.Controls)
			{
				// Containers are only searched, never disabled themselves, so buttons inside them
				// stay usable.
				if (control1 is Panel || control1 is FittingDetailsControlBase)
				{
					SetReadOnly(control1);
					continue;
				}

				if (control1.Visible)
				{
					if (control1 is ComboBox || control1 is DateTimePicker || control1 is TextBox)
					{
						var control2 = new TextBox();
						control2.BackColor = control1.BackColor;
						control1.Visible = false;
						control2.Name = control1.Name;
						control2.Left = control1.Left;
						control2.Top = control1.Top + 2;
						control2.ReadOnly = true;
						control2.Width = control1.Width;
						control2.TabIndex = control1.TabIndex;
						// These are exact type checks, so a subclass of these inputs gets an empty
						// replacement. A ComboBox with no selection also gives empty text.
						if (control1.GetType() == typeof(ComboBox) && ((ComboBox)control1).SelectedItem is not null)
						{
							control2.Text = ((ComboBox)control1).SelectedItem.ToString();
						}
						if (control1.GetType() == typeof(DateTimePicker))
						{
							// Only the date part is shown, in the current culture's short date
							// format.
							control2.Text = ((DateTimePicker)control1).Value.Date.ToShortDateString();
						}
						if (control1.GetType() == typeof(TextBox))
						{
							control2.Text = ((TextBox)control1).Text;
						}
						control.Controls.Add(control2);
						control2.Visible = true;
					}
				}
				if (!(control1 is Button) && !(control1 is Label))
				{
					control1.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Swaps the hosted rule control for the one matching targetRule. Old rule controls are
		/// removed and the eventContainer registrations are cleared. The cached control for the
		/// rule is created on first use, given the applied values, registered for the six change
		/// events, added, and handed rule, mode, coupler and gender. Nothing is added when the
		/// rule's local details are missing; for Manual, only when _fittingDetailsCommon is null.
		/// </summary>
		private void AddFittingDetailsControl(TargetRuleType targetRule, TCouplerAdapter recdCouplerAdapter, TEarpiece recdEarpiece, Dictionary<TargetRuleType, TargetRulesCapability> targetRulesCapabilities, bool ignoreAvailability)
		{
			SuspendLayout();

			foreach (Control control in Controls)
			{
				if (control is FittingDetailsControlBase)
				{
					Controls.Remove(control);
				}
			}
			// Registrations are cleared here and made again below each time a cached control is
			// hosted again.
			eventContainer.RemoveAll();

			switch (targetRule.Rule)
			{
				case TargetRule.DSL4:
					if (_localFittingDetailsDsl4 is not null)
					{
						// Created once and kept in a field, so switching to another rule and back
						// shows the same control instance.
						if (_fittingDetailsControlDsl4 is null)
							_fittingDetailsControlDsl4 = new FittingDetailsControlDsl4(_localFittingDetailsDsl4, _fittingDetailsCommon, _remMeasurementSettings, targetRulesCapabilities, targetRule, ignoreAvailability);
						_fittingDetailsControlDsl4.AppliedReur = AppliedReur;
						_fittingDetailsControlDsl4.AppliedRecd = AppliedRecd;

						eventContainer.Add(_fittingDetailsControlDsl4, "TargetRuleChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_TargetRuleChanged));
						eventContainer.Add(_fittingDetailsControlDsl4, "AppliedReurChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_AppliedReurChanged));
						eventContainer.Add(_fittingDetailsControlDsl4, "AppliedRecdChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_AppliedRecdChanged));
						eventContainer.Add(_fittingDetailsControlDsl4, "FittingModeChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_FittingModeChanged));
						eventContainer.Add(_fittingDetailsControlDsl4, "CouplerTypeChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_CouplerTypeChanged));
						eventContainer.Add(_fittingDetailsControlDsl4, "GenderChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_GenderChanged));

						// The property assignments below come after registration, so any change
						// events they raise reach this form's handlers.
						Controls.Add(_fittingDetailsControlDsl4);

						_fittingDetailsControlDsl4.TargetRule = targetRule;
						_fittingDetailsControlDsl4.FittingMode = _fittingDetailsCommon.FittingMode;
						_fittingDetailsControlDsl4.CouplerType = _fittingDetailsCommon.CouplerType;
						_fittingDetailsControlDsl4.ClientGender = GenderConverter.Convert(_fittingDetailsCommon.ClientGender);
					}
					break;

				case TargetRule.DSL:
					if (_localFittingDetailsDsl is not null)
					{
						// The DSL control also receives the REcd coupler adapter and earpiece,
						// which are Unknown in the read-only form.
						if (_fittingDetailsControlDsl is null)
							_fittingDetailsControlDsl = new FittingDetailsControlDsl(_localFittingDetailsDsl, _fittingDetailsCommon, recdCouplerAdapter, recdEarpiece, _remMeasurementSettings, targetRulesCapabilities, targetRule, ignoreAvailability);
						_fittingDetailsControlDsl.AppliedReur = AppliedReur;
						_fittingDetailsControlDsl.AppliedRecd = AppliedRecd;

						eventContainer.Add(_fittingDetailsControlDsl, "TargetRuleChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_TargetRuleChanged));
						eventContainer.Add(_fittingDetailsControlDsl, "AppliedReurChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_AppliedReurChanged));
						eventContainer.Add(_fittingDetailsControlDsl, "AppliedRecdChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_AppliedRecdChanged));
						eventContainer.Add(_fittingDetailsControlDsl, "FittingModeChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_FittingModeChanged));
						eventContainer.Add(_fittingDetailsControlDsl, "CouplerTypeChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_CouplerTypeChanged));
						eventContainer.Add(_fittingDetailsControlDsl, "GenderChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_GenderChanged));

						Controls.Add(_fittingDetailsControlDsl);

						_fittingDetailsControlDsl.TargetRule = targetRule;  
						_fittingDetailsControlDsl.FittingMode = _fittingDetailsCommon.FittingMode;
						_fittingDetailsControlDsl.CouplerType = _fittingDetailsCommon.CouplerType;
						_fittingDetailsControlDsl.ClientGender = GenderConverter.Convert(_fittingDetailsCommon.ClientGender);
					}
					break;

				case TargetRule.Manual:
					// Manual needs only the common details, and its local details may still be
					// null when they are passed on. The Manual control also gets view settings,
					// storage, curve id, ear, help namespace and the read-only flag.
					if (_fittingDetailsCommon is not null)
					{
						if (_fittingDetailsControlManual is null)
							_fittingDetailsControlManual = new FittingDetailsControlManual(_localFittingDetailsManual, _fittingDetailsCommon, _remViewSettings, _showRecordedSettings, curveId, _storage, _selectedEar, helpNamespace, _remMeasurementSettings, targetRulesCapabilities, targetRule, ignoreAvailability);

						eventContainer.Add(_fittingDetailsControlManual, "TargetRuleChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_TargetRuleChanged));
						eventContainer.Add(_fittingDetailsControlManual, "AppliedReurChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_AppliedReurChanged));
						eventContainer.Add(_fittingDetailsControlManual, "AppliedRecdChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_AppliedRecdChanged));
						eventContainer.Add(_fittingDetailsControlManual, "FittingModeChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_FittingModeChanged));
						eventContainer.Add(_fittingDetailsControlManual, "CouplerTypeChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_CouplerTypeChanged));
						eventContainer.Add(_fittingDetailsControlManual, "GenderChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_GenderChanged));

						Controls.Add(_fittingDetailsControlManual);

						_fittingDetailsControlManual.TargetRule = targetRule; 
						// An entered REUR is shown as measured. REcd is always reset to the DSL prediction, and
						// mode, coupler and gender come from the form's fields rather than
						// _fittingDetailsCommon.
						_fittingDetailsControlManual.AppliedReur = (AppliedReur.AppliedReur==TAppliedReur.EnteredReur) ?   new AppliedReurType(TAppliedReur.MeasuredReur) : _appliedReur;

						_fittingDetailsControlManual.AppliedRecd = new AppliedRecdType(TAppliedRecd.PredictedDsl);
						_fittingDetailsControlManual.FittingMode = _fittingMode;
						_fittingDetailsControlManual.CouplerType = _couplerType;
						_fittingDetailsControlManual.ClientGender = _Gender;
					}
					break;

				case TargetRule.NalNl1:
					if (_localFittingDetailsNalNl1 is not null)
					{
						if (_fittingDetailsControlNalNl1 is null)
							_fittingDetailsControlNalNl1 = new FittingDetailsControlNalNl1(_localFittingDetailsNalNl1, _fittingDetailsCommon, recdCouplerAdapter, recdEarpiece, _remMeasurementSettings, targetRulesCapabilities, targetRule, ignoreAvailability);

						_fittingDetailsControlNalNl1.AppliedReur = AppliedReur;
						_fittingDetailsControlNalNl1.AppliedRecd = AppliedRecd;
						eventContainer.Add(_fittingDetailsControlNalNl1, "TargetRuleChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_TargetRuleChanged));
						eventContainer.Add(_fittingDetailsControlNalNl1, "AppliedReurChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_AppliedReurChanged));
						eventContainer.Add(_fittingDetailsControlNalNl1, "AppliedRecdChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_AppliedRecdChanged));
						eventContainer.Add(_fittingDetailsControlNalNl1, "FittingModeChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_FittingModeChanged));                    
						eventContainer.Add(_fittingDetailsControlNalNl1, "CouplerTypeChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_CouplerTypeChanged));
						eventContainer.Add(_fittingDetailsControlNalNl1, "GenderChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_GenderChanged));
						Controls.Add(_fittingDetailsControlNalNl1);

						_fittingDetailsControlNalNl1.TargetRule = targetRule;
						_fittingDetailsControlNalNl1.FittingMode = _fittingDetailsCommon.FittingMode;
						_fittingDetailsControlNalNl1.CouplerType = _fittingDetailsCommon.CouplerType;
						_fittingDetailsControlNalNl1.ClientGender = GenderConverter.Convert(_fittingDetailsCommon.ClientGender);
					}
					break;

				case TargetRule.NalNl2:
					if (_localFittingDetailsNalNl2 is not null)
					{
						if (_fittingDetailsControlNalNl2 is null)
							_fittingDetailsControlNalNl2 = new FittingDetailsControlNalNl2(_localFittingDetailsNalNl2, _fittingDetailsCommon, recdCouplerAdapter, recdEarpiece, _remMeasurementSettings, targetRulesCapabilities, targetRule, ignoreAvailability);

						_fittingDetailsControlNalNl2.AppliedReur = AppliedReur;
						_fittingDetailsControlNalNl2.AppliedRecd = AppliedRecd;
						eventContainer.Add(_fittingDetailsControlNalNl2, "TargetRuleChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_TargetRuleChanged));
						eventContainer.Add(_fittingDetailsControlNalNl2, "AppliedReurChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_AppliedReurChanged));
						eventContainer.Add(_fittingDetailsControlNalNl2, "AppliedRecdChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_AppliedRecdChanged));
						eventContainer.Add(_fittingDetailsControlNalNl2, "FittingModeChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_FittingModeChanged));                   
						eventContainer.Add(_fittingDetailsControlNalNl2, "CouplerTypeChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_CouplerTypeChanged));
						eventContainer.Add(_fittingDetailsControlNalNl2, "GenderChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_GenderChanged));
						Controls.Add(_fittingDetailsControlNalNl2);                    
                
						_fittingDetailsControlNalNl2.TargetRule = targetRule;              
						_fittingDetailsControlNalNl2.FittingMode = _fittingDetailsCommon.FittingMode;
						_fittingDetailsControlNalNl2.CouplerType = _fittingDetailsCommon.CouplerType;
						_fittingDetailsControlNalNl2.ClientGender = GenderConverter.Convert(_fittingDetailsCommon.ClientGender);
					}
					break;

				case TargetRule.Custom:
					if (_localFittingDetailsCustom is not null)
					{
						if (_fittingDetailsControlCustom is null)
						{
							// DebugSaveState is subscribed only when the control is created,
							// outside eventContainer. It therefore persists across rebuilds and is
							// forwarded by fittingDetailsControlCustom_DebugSaveState.
							_fittingDetailsControlCustom = new FittingDetailsControlCustom(_localFittingDetailsCustom, _fittingDetailsCommon, recdCouplerAdapter, recdEarpiece, _remMeasurementSettings, targetRulesCapabilities, targetRule, ignoreAvailability);
							_fittingDetailsControlCustom.DebugSaveState += fittingDetailsControlCustom_DebugSaveState;
						}

						_fittingDetailsControlCustom.AppliedReur = AppliedReur;
						_fittingDetailsControlCustom.AppliedRecd = AppliedRecd;
						eventContainer.Add(_fittingDetailsControlCustom, "TargetRuleChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_TargetRuleChanged));
						eventContainer.Add(_fittingDetailsControlCustom, "AppliedReurChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_AppliedReurChanged));
						eventContainer.Add(_fittingDetailsControlCustom, "AppliedRecdChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_AppliedRecdChanged));
						eventContainer.Add(_fittingDetailsControlCustom, "FittingModeChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_FittingModeChanged));
						eventContainer.Add(_fittingDetailsControlCustom, "CouplerTypeChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_CouplerTypeChanged));
						eventContainer.Add(_fittingDetailsControlCustom, "GenderChanged", new EventHandler<EventArgs<object>>(fittingDetailsControl_GenderChanged));
						Controls.Add(_fittingDetailsControlCustom);

						_fittingDetailsControlCustom.TargetRule = targetRule;
						_fittingDetailsControlCustom.FittingMode = _fittingDetailsCommon.FittingMode;
						_fittingDetailsControlCustom.CouplerType = _fittingDetailsCommon.CouplerType;
						_fittingDetailsControlCustom.ClientGender = GenderConverter.Convert(_fittingDetailsCommon.ClientGender);
					}
					break;
			}

			// Every hosted rule control is anchored to stretch with the form and becomes current.
			// SizeChanged then lets the form height follow its bottom.
			foreach (Control ctrl in Controls)
			{
				if (ctrl is FittingDetailsControlBase)
				{
					ctrl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
					ctrl.SizeChanged += fittingDetailsControl_SizeChanged;
					_currentFittingDetailsControl = (FittingDetailsControlBase)ctrl;
				}
			}

			// _currentFittingDetailsControl is replaced only when a rule control is hosted, so
			// this branch shows the no-data label only if none was ever hosted.
			if (_currentFittingDetailsControl is null)
			{
				noDataLabel.Visible = true;
				buttonAdvancedSetting.Enabled = false;
			}

			if (_currentFittingDetailsControl is not null)
			{
				// RECD type choices are shown unless the applied REcd is Undefined.
				_currentFittingDetailsControl.ShowRecdTypeSelections(AppliedRecd.AppliedRecd != TAppliedRecd.Undefined);
			}

			ResumeLayout(false);

			// Tab stops are recomputed for the inputs of the newly hosted control.
			SetTabStop(this);
		}

		/// <summary>
		/// Raised with this form as sender whenever the Custom control raises its own
		/// DebugSaveState.
		/// </summary>
		public event EventHandler DebugSaveState;

		private void fittingDetailsControlCustom_DebugSaveState(object sender, EventArgs e)
		{
			if (DebugSaveState is not null)
			{
				DebugSaveState(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Chooses the REUR prediction after a rule change. If REUR curves exist for the
		/// left or right ear and the current panel's REUG combo has a selection, the current
		/// value is kept. Otherwise only the rule-derived kinds (PredictedDsl, PredictedCustom,
		/// PredictedDsl4, PredictedNalNl1, PredictedNalNl2) are replaced; other kinds such as
		/// MeasuredReur are kept. Example: PredictedDsl with a switch to NalNl2 that CanPredictReug
		/// gives PredictedNalNl2, while a rule missing from the capabilities gives PredictedDsl.
		/// </summary>
		private AppliedReurType SetAppliedReur(TargetRuleType target, AppliedReurType currentReur)
		{
			AppliedReurType temp = currentReur;

			// Needs _storage and a hosted control. TargetRuleChanged calls this before swapping
			// panels, so the combo read here is the one on the control that reported the rule
			// change.
			if (_storage[Ear.Left].Record[TestType.Reur].Count > 0 || _storage[Ear.Right].Record[TestType.Reur].Count > 0)
			{
				if (_currentFittingDetailsControl.comboBoxAppliedReug.SelectedIndex != -1)
					return currentReur;
			}

			// temp still equals currentReur here, so all five tests check the same value.
			if (currentReur.AppliedReur == TAppliedReur.PredictedDsl || currentReur.AppliedReur == TAppliedReur.PredictedCustom || currentReur.AppliedReur == TAppliedReur.PredictedDsl4 || temp.AppliedReur == TAppliedReur.PredictedNalNl1 || temp.AppliedReur == TAppliedReur.PredictedNalNl2)
			{
				if (_targetRulesCapabilities.ContainsKey(target) && _targetRulesCapabilities[target].CanPredictReug)
				{
					switch (target.Rule)
					{
						case TargetRule.DSL4:
							temp = new AppliedReurType(TAppliedReur.PredictedDsl4);
							break;
						case TargetRule.Custom:
							temp = new AppliedReurType(TAppliedReur.PredictedCustom, target.Name);
							break;
						case TargetRule.DSL:
						case TargetRule.Manual:
							temp = new AppliedReurType(TAppliedReur.PredictedDsl);
							break;
						case TargetRule.NalNl1:
							temp = new AppliedReurType(TAppliedReur.PredictedNalNl1);
							break;
						case TargetRule.NalNl2:
							temp = new AppliedReurType(TAppliedReur.PredictedNalNl2);
							break;
					}
				}
				else
				{
					temp = new AppliedReurType(TAppliedReur.PredictedDsl);
				}
			}

			return temp;
		}

		/// <summary>
		/// Same rules as SetAppliedReur, but for REcd, with PredictedDsl as the fallback.
		/// Example: PredictedDsl4 with a switch to DSL that CanPredictRecdh gives PredictedDsl.
		/// </summary>
		private AppliedRecdType SetAppliedRecd(TargetRuleType target, AppliedRecdType currentRecd)
		{
			AppliedRecdType temp = currentRecd;

			// The REUR record counts, not REcd counts, decide whether an existing REcd selection
			// is kept.
			if (_storage[Ear.Left].Record[TestType.Reur].Count > 0 || _storage[Ear.Right].Record[TestType.Reur].Count > 0)
			{
				if (_currentFittingDetailsControl.comboBoxAppliedRecd.SelectedIndex != -1)
					return currentRecd;
			}

			if (currentRecd.AppliedRecd == TAppliedRecd.PredictedDsl || currentRecd.AppliedRecd == TAppliedRecd.PredictedDsl4 || currentRecd.AppliedRecd == TAppliedRecd.PredictedCustom || temp.AppliedRecd == TAppliedRecd.PredictedNalNl1 || temp.AppliedRecd == TAppliedRecd.PredictedNalNl2)
			{
				if (_targetRulesCapabilities.ContainsKey(target) && _targetRulesCapabilities[target].CanPredictRecdh)
				{
					switch (target.Rule)
					{
						case TargetRule.DSL4:
							temp = new AppliedRecdType(TAppliedRecd.PredictedDsl4);
							break;
						case TargetRule.Custom:
							temp = new AppliedRecdType(TAppliedRecd.PredictedCustom, target.Name);
							break;
						case TargetRule.DSL:
						case TargetRule.Manual:
							temp = new AppliedRecdType(TAppliedRecd.PredictedDsl);
							break;
						case TargetRule.NalNl1:
							temp = new AppliedRecdType(TAppliedRecd.PredictedNalNl1);
							break;
						case TargetRule.NalNl2:
							temp = new AppliedRecdType(TAppliedRecd.PredictedNalNl2);
							break;
					}
				}
				else
				{
					temp = new AppliedRecdType(TAppliedRecd.PredictedDsl);
				}
			}

			return temp;
		}

		/// <summary>
		/// Without a hosted control the button keeps its current visibility.
		/// </summary>
		private void UpdateAdvancedSettingsButton()
		{
			if (_currentFittingDetailsControl is not null)
				buttonAdvancedSetting.Visible = _currentFittingDetailsControl.HasAdvancedSettings;
		}
		
		/// <summary>
		/// Clones the first array entry whose type matches the rule into that rule's local field.
		/// An existing local clone is kept, so edits made before switching away are still there on
		/// return. Entries for other rules are ignored, so each rule is loaded only when it is
		/// first selected. Null entries fail every type test and are skipped.
		/// </summary>
		private void GetFittingDetails(FittingDetailsBase[] fittingDetails,TargetRuleType targetRule)
		{
			foreach (FittingDetailsBase fittingDetail in fittingDetails)
			{
				switch (targetRule.Rule)
				{
					case TargetRule.DSL4:
						if (_localFittingDetailsDsl4 is null && fittingDetail is FittingDetailsDsl4)
						{
							_localFittingDetailsDsl4 = (FittingDetailsDsl4)fittingDetail.Clone();
						}
						break;

					case TargetRule.DSL:
						if (_localFittingDetailsDsl is null && fittingDetail is FittingDetailsDsl)
						{
							_localFittingDetailsDsl = (FittingDetailsDsl)fittingDetail.Clone();
						}
						break;

					case TargetRule.Custom:
						if (_localFittingDetailsCustom is null && fittingDetail is FittingDetailsCustom)
						{
							_localFittingDetailsCustom = (FittingDetailsCustom)fittingDetail.Clone();
						}
						break;

					case TargetRule.NalNl1:
						if (_localFittingDetailsNalNl1 is null && fittingDetail is FittingDetailsNalNl1)
						{
							_localFittingDetailsNalNl1 = (FittingDetailsNalNl1)fittingDetail.Clone();
						}
						break;

					case TargetRule.NalNl2:
						if (_localFittingDetailsNalNl2 is null && fittingDetail is FittingDetailsNalNl2)
						{
							_localFittingDetailsNalNl2 = (FittingDetailsNalNl2)fittingDetail.Clone();
						}
						break;

					case TargetRule.Manual:
						if (_localFittingDetailsManual is null && fittingDetail is FittingDetailsManual)
						{
							_localFittingDetailsManual = (FittingDetailsManual)fittingDetail.Clone();
						}
						break;
				}
			}
		}
		
		/// <summary>
		/// Writes the dialog's state back. Each array entry that differs from the local clone of
		/// its type is overwritten through Initialize, and entries of types without a clone are
		/// left alone. The measurement settings then receive rule, mode, check boxes, applied
		/// REUR/REcd and gender while events are suppressed. Notifications are sent after release.
		/// </summary>
		private void SaveFittingDetails(FittingDetailsBase[] fittingDetails)
		{
			bool detailsChanged = false;
			bool fittingModeChanged = false;
			// The type tests are not exclusive, so an entry matching several tests is compared
			// with each of those clones.
			for (int i = 0; i < fittingDetails.Length; i++)
			{
				if (fittingDetails[i] is FittingDetailsDsl4 && _localFittingDetailsDsl4 is not null)
				{
					if (!fittingDetails[i].Equals(_localFittingDetailsDsl4, true))
					{
						fittingDetails[i].Initialize(_localFittingDetailsDsl4, true);
						detailsChanged = true;
					}
				}
				if (fittingDetails[i] is FittingDetailsDsl && _localFittingDetailsDsl is not null)
				{
					if (!fittingDetails[i].Equals(_localFittingDetailsDsl, true))
					{
						fittingDetails[i].Initialize(_localFittingDetailsDsl, true);
						detailsChanged = true;
					}
				}
				if (fittingDetails[i] is FittingDetailsNalNl1 && _localFittingDetailsNalNl1 is not null)
				{
					if (!fittingDetails[i].Equals(_localFittingDetailsNalNl1, true))
					{
						fittingDetails[i].Initialize(_localFittingDetailsNalNl1, true);
						detailsChanged = true;
					}
				}
				if (fittingDetails[i] is FittingDetailsNalNl2 && _localFittingDetailsNalNl2 is not null)
				{
					if (!fittingDetails[i].Equals(_localFittingDetailsNalNl2, true))
					{
						fittingDetails[i].Initialize(_localFittingDetailsNalNl2, true);
						detailsChanged = true;
					}
				}
				if (fittingDetails[i] is FittingDetailsManual && _localFittingDetailsManual is not null)
				{
					if (!fittingDetails[i].Equals(_localFittingDetailsManual, true))
					{
						fittingDetails[i].Initialize(_localFittingDetailsManual, true);
						detailsChanged = true;
					}
				}
				if (fittingDetails[i] is FittingDetailsCustom && _localFittingDetailsCustom is not null)
				{
					if (!fittingDetails[i].Equals(_localFittingDetailsCustom, true))
					{
						fittingDetails[i].Initialize(_localFittingDetailsCustom, true);
						detailsChanged = true;
					}
				}
			}

			// Needs _remMeasurementSettings; every write below goes through its FittingDetails.
			try
			{
				_remMeasurementSettings.FittingDetails.SupressEvents();

				TargetRule oldSelectedTargetRule = _remMeasurementSettings.FittingDetails.TargetRule.Rule;
				TargetRule newSelectedTargetRule = _selectedTargetRule.Rule;

				// The rule is written on every save, but unlike the values below it does not set
				// detailsChanged.
				_remMeasurementSettings.FittingDetails.TargetRule = _selectedTargetRule;

				if (_remMeasurementSettings.FittingDetails.FittingMode != _fittingMode)
				{
					_remMeasurementSettings.FittingDetails.FittingMode = _fittingMode;
					fittingModeChanged = true;
				}

				_remMeasurementSettings.FittingDetails.UseOpenRemCalibration = checkBoxUseOpenRemCalibration.Checked;
				_remMeasurementSettings.FittingDetails.ShowFittingDetailsForEachNewClient = checkBoxShowForEachNewClient.Checked;

				if (!_remMeasurementSettings.FittingDetails.AppliedReur.Equals(AppliedReur))
				{
					_remMeasurementSettings.FittingDetails.AppliedReur = AppliedReur;
					detailsChanged = true;
				}
				if (!_remMeasurementSettings.FittingDetails.AppliedRecd.Equals(AppliedRecd))
				{
					_remMeasurementSettings.FittingDetails.AppliedRecd = AppliedRecd;
					detailsChanged = true;
				}
				// Gender is compared after conversion to the form's Gender type, and converted
				// back for storage.
				if (GenderConverter.Convert(_remMeasurementSettings.FittingDetails.ClientGender) != _Gender)
				{
					_remMeasurementSettings.FittingDetails.ClientGender = GenderConverter.Convert(_Gender);
					detailsChanged = true;
				}

			}
			finally
			{
				// finally releases events even if a write throws. The mode notification goes out
				// before the details notification, which carries the whole array.
				_remMeasurementSettings.FittingDetails.ReleaseEvents();
				if (fittingModeChanged)
				{
					_remMeasurementSettings.FittingDetails.Notify(MeasurementSettingsNotificationID.FittingMode, _fittingMode);
				}
				if (detailsChanged)
				{
					_remMeasurementSettings.FittingDetails.Notify(MeasurementSettingsNotificationID.FittingDetails, fittingDetails);
				}
			}
		}

		/// <summary>
		/// Handles a rule picked inside the hosted control. Applied REUR/REcd are recomputed first,
		/// while the old control and its combos are still current. Then the rule's details are
		/// loaded and the control is swapped, passing ignoreAvailability false.
		/// </summary>
		private void fittingDetailsControl_TargetRuleChanged(object sender, EventArgs<object> e)
		{
			_selectedTargetRule = (TargetRuleType)e.Value;

			AppliedReur = SetAppliedReur(_selectedTargetRule, AppliedReur);
			AppliedRecd = SetAppliedRecd(_selectedTargetRule,AppliedRecd);

			GetFittingDetails(_fittingDetailsArray, (TargetRuleType)e.Value);
			AddFittingDetailsControl((TargetRuleType)e.Value, _recdCouplerAdapter, _recdEarpiece, _targetRulesCapabilities, false);

			UpdateAdvancedSettingsButton();
		}

		/// <summary>
		/// Stores the new REUR selection in the form. It reaches the settings only through
		/// SaveFittingDetails.
		/// </summary>
		private void fittingDetailsControl_AppliedReurChanged(object sender, EventArgs<object> e)
		{
			AppliedReur = (AppliedReurType)e.Value;
			if (!_appliedReur.Equals((AppliedReurType)e.Value))
			{
				((ComboBoxHelper<AppliedReurType>)sender).UpdateControl(_appliedReur);
			}
		}

		private void fittingDetailsControl_AppliedRecdChanged(object sender, EventArgs<object> e)
		{
			AppliedRecd = (AppliedRecdType)e.Value;
			if (!appliedRecd.Equals((AppliedRecdType)e.Value))
			{
				((ComboBoxHelper<AppliedRecdType>)sender).UpdateControl(appliedRecd);
			}
		}

		/// <summary>
		/// Keeps the mode for SaveFittingDetails and relabels the calibration check box: OpenRem
		/// gives the open-REM text, and any other mode gives the stored-EQ text.
		/// </summary>
		private void fittingDetailsControl_FittingModeChanged(object sender, EventArgs<object> e)
		{
			_fittingMode = (FittingMode)e.Value;

			if (_fittingMode != (FittingMode)e.Value)
			{
				((ComboBoxHelper<FittingMode>)sender).UpdateControl(_fittingMode);
			}

			checkBoxUseOpenRemCalibration.Text = (_fittingMode == FittingMode.OpenRem) ? StringResources.strUseOpenREMcalibration : StringResources.strUseStoredEQ;
		}

		/// <summary>
		/// Unlike the other handlers, this one writes the coupler type straight into the
		/// measurement settings. The value is read back, and if the settings hold a different value
		/// the combo is reset to it.
		/// </summary>
		private void fittingDetailsControl_CouplerTypeChanged(object sender, EventArgs<object> e)
		{
			var ctype = (TCouplerType) e.Value;
			_remMeasurementSettings.FittingDetails.CouplerType = ctype;
			ctype = _remMeasurementSettings.FittingDetails.CouplerType;

			if (ctype != (TCouplerType)e.Value)
			{
				((ComboBoxHelper<TCouplerType>)sender).UpdateControl(ctype);
			}
		}

		/// <summary>
		/// Stores the gender for SaveFittingDetails through _Gender, which sets _gender.
		/// </summary>
		private void fittingDetailsControl_GenderChanged(object sender, EventArgs<object> e)
		{
			_Gender = (Gender)e.Value;
			if (_gender != (Gender)e.Value)
			{
				((ComboBoxHelper<Gender>)sender).UpdateControl(_gender);
			}
		}

		/// <summary>
		/// The form ends at the bottom of the rule control whose size changed: a Bottom of 420 sets
		/// Height to 420.
		/// </summary>
		private void fittingDetailsControl_SizeChanged(object sender, EventArgs e)
		{
			Height = ((Control)sender).Bottom;
		}

		private void buttonAdvancedSetting_VisibleChanged(object sender, EventArgs e)
		{
			UpdateFormHeight();
		}

		/// <summary>
		/// The Help button passes no event data, while F1 help passes its HelpEventArgs. Both use
		/// this form's HelpNamespace and HelpKeyword.
		/// </summary>
		private void btnHelp_Click(object sender, EventArgs e)
		{
			ShowHelp(null);
		}

		private void FittingDetailsDialog_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			ShowHelp(hlpevent);
		}

		private void ShowHelp(HelpEventArgs hlpevent)
		{
			HelpLogger.ShowHelp(this.ToString(), HelpNamespace, this.HelpKeyword, hlpevent);
		}

		/// <summary>
		/// Namespace handed to HelpLogger. Both data constructors set it from their argument.
		/// </summary>
		[Category("Misc"), Description("Get or set the Help Namespace of this component.")]
		public string HelpNamespace
		{
			set { helpNamespace = value; }
			get { return helpNamespace; }
		}

		/// <summary>
		/// Keyword handed to HelpLogger. Nothing in this class sets it.
		/// </summary>
		[Category("Misc"), Description("Get or set the Help Keyword of this component.")]
		public string HelpKeyword
		{
			get { return helpKeyword; }
			set { helpKeyword = value; }
		}

		/// <summary>
		/// Windows Forms sets the form's DialogResult from buttonOk's OK before this handler runs,
		/// so setting None keeps the form open. A rule that is missing from the capabilities or
		/// unavailable blocks OK. The editable form stores coupler, earpiece and details and closes
		/// with OK. The read-only form with data asks before closing with OK. Without data it sets
		/// None and then closes.
		/// </summary>
		private void buttonOk_Click(object sender, EventArgs e)
		{
			if (!_targetRulesCapabilities.ContainsKey(_selectedTargetRule))
			{
				DialogResult = DialogResult.None;
				return;
			}

			if (!_targetRulesCapabilities[_selectedTargetRule].IsAvailable)
			{
				DialogResult = DialogResult.None;
				return;
			}

			// Coupler and earpiece go into the settings before SaveFittingDetails, which then
			// sends the change notifications.
			if (!_showRecordedSettings)
			{
				SetRecdTypeInMeasurementSettings();
				SaveFittingDetails(_fittingDetailsArray);
				Close();
				return;
			}

			if (_dataFromZalrivio)
			{
				DialogResult result = ExceptionHandler.ShowWarningDialog(ErrorCode.Gui, StringResources.strTransferToOption,
				MessageBoxButtons.OKCancel);
				if (result == DialogResult.OK)
				{
					DialogResult = DialogResult.OK;
					Close();
					return;
				}

				DialogResult = DialogResult.None;
				return;
			}

			DialogResult = DialogResult.None;
			Close();
		}

		/// <summary>
		/// Copies the coupler adapter and earpiece implied by the current rule's local details into
		/// the settings. An Unknown result leaves that setting as it is. Does nothing in the
		/// read-only form.
		/// </summary>
		private void SetRecdTypeInMeasurementSettings()
		{
			if (_remMeasurementSettings is null)
				return;

			TCouplerAdapter couplerInCurveAdmin = GetCouplerForCurrentTargetRule();

			if (couplerInCurveAdmin != TCouplerAdapter.Unknown)
				_remMeasurementSettings.CouplerAdapter = couplerInCurveAdmin;

			TEarpiece earpieceInCurveAdmin = GetEarpieceForCurrentTargetRule();

			if (earpieceInCurveAdmin != TEarpiece.Unknown)
				_remMeasurementSettings.Earpiece = earpieceInCurveAdmin;
		}

		/// <summary>
		/// DSL, NalNl1, NalNl2 and Custom read their local clone directly, so that rule's details
		/// must have been loaded. Manual borrows the DSL clone, which exists only if DSL was
		/// selected earlier in this dialog, and gives Unknown otherwise. DSL4 falls through to
		/// Unknown.
		/// </summary>
		private TCouplerAdapter GetCouplerForCurrentTargetRule()
		{
			switch (_selectedTargetRule.Rule)
			{
				case TargetRule.DSL:
					return EnumUtil.GetCoupler(_localFittingDetailsDsl.DslRecdType);

				case TargetRule.NalNl1:
					return EnumUtil.GetTCouplerAdapter(_localFittingDetailsNalNl1.NalNl1RECDType);

				case TargetRule.NalNl2:
					return EnumUtil.GetTCouplerAdapter(_localFittingDetailsNalNl2.NalNl2Coupler);

				case TargetRule.Manual:
					return _localFittingDetailsDsl is null ? TCouplerAdapter.Unknown : EnumUtil.GetCoupler(_localFittingDetailsDsl.DslRecdType);

				case TargetRule.Custom:
					return EnumUtil.GetTCouplerAdapter(_localFittingDetailsCustom.CustomCouplerAdapter);
			}

			return TCouplerAdapter.Unknown;
		}

		/// <summary>
		/// Same pattern as the coupler lookup, except that NalNl1 and DSL4 both fall through to
		/// Unknown, which leaves the stored earpiece unchanged.
		/// </summary>
		private TEarpiece GetEarpieceForCurrentTargetRule()
		{
			switch (_selectedTargetRule.Rule)
			{
				case TargetRule.DSL:
					return EnumUtil.GetEarpiece(_localFittingDetailsDsl.DslRecdType);
				case TargetRule.Manual:
					return _localFittingDetailsDsl is null ? TEarpiece.Unknown : EnumUtil.GetEarpiece(_localFittingDetailsDsl.DslRecdType);
				case TargetRule.NalNl2:
					return EnumUtil.GetTearpiece(_localFittingDetailsNalNl2.NalNl2Earpiece);
				case TargetRule.Custom:
					return EnumUtil.GetTearpiece(_localFittingDetailsCustom.CustomEarpiece);
			}

			return TEarpiece.Unknown;
		}

		/// <summary>
		/// Toggles between expanded and collapsed advanced settings. The button text shows the
		/// state, and the height and tab stops are updated to match.
		/// </summary>
		private void buttonAdvancedSetting_Click(object sender, EventArgs e)
		{
			_advancedSettingState = !_advancedSettingState;
			if (_advancedSettingState)
			{
				buttonAdvancedSetting.Text = StringResources.str_AdvancedSetting;
			}
			else
			{
				buttonAdvancedSetting.Text = StringResources.strAdvancedSetting_;
			}
			UpdateFormHeight();
			SetTabStop(this);
		}

		/// <summary>
		/// In the editable form, closing is refused while the rule stored in the settings is
		/// missing from the capabilities or not available. The user is warned, the close is
		/// cancelled and DialogResult is set to Retry. The stored rule is the one
		/// SaveFittingDetails wrote on OK, or the earlier one if nothing was saved. The read-only
		/// form instead drops its cached rule controls.
		/// </summary>
		private void FittingDetailsForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (_remMeasurementSettings is not null)
			{
				bool targetRuleIsNotAvailable =
					!_targetRulesCapabilities.ContainsKey(_remMeasurementSettings.FittingDetails.TargetRule) ||
					!_targetRulesCapabilities[_remMeasurementSettings.FittingDetails.TargetRule].IsAvailable;

				if (targetRuleIsNotAvailable)
				{
					ExceptionHandler.ShowWarningDialog(ErrorCode.Gui, Guid.Empty, StringResources.strSelectValidTargetRule);
					e.Cancel = true;
					DialogResult = DialogResult.Retry;
				}
			}
			else
			{
				_fittingDetailsControlDsl4 = null;
				_fittingDetailsControlDsl = null;
				_fittingDetailsControlNalNl1 = null;
				_fittingDetailsControlNalNl2 = null;
				_fittingDetailsControlManual = null;
				_fittingDetailsControlCustom = null;
			}
		}

		/// <summary>
		/// Disables Cancel when the stored rule is listed but unavailable. The close started by
		/// this click then meets the same test in FormClosing.
		/// </summary>
		private void buttonCancel_Click(object sender, EventArgs e)
		{
			if (_remMeasurementSettings is not null && _targetRulesCapabilities.ContainsKey(_remMeasurementSettings.FittingDetails.TargetRule) && !_targetRulesCapabilities[_remMeasurementSettings.FittingDetails.TargetRule].IsAvailable)
			{
				buttonCancel.Enabled = false;
			}
		}

		/// <summary>
		/// Disposes the designer's component container, which holds the tool tip, before the base
		/// form disposes its controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components is not null))
				components.Dispose();
			base.Dispose(disposing);
		}
		#endregion

		#region Private variables and properties
		/// <summary>
		/// Null in the read-only constructor. Most save and lookup paths test it to tell the two
		/// modes apart.
		/// </summary>
		private readonly RemMeasurement _remMeasurementSettings;
		/// <summary>
		/// The caller's array. Only SaveFittingDetails writes into its elements; the rule controls
		/// receive clones made by GetFittingDetails.
		/// </summary>
		private readonly FittingDetailsBase[] _fittingDetailsArray;
		/// <summary>
		/// The rule shown now. It is replaced on each TargetRuleChanged and written to the settings
		/// on save.
		/// </summary>
		private TargetRuleType _selectedTargetRule;
		private readonly IFittingDetailsCommon _fittingDetailsCommon;
		private TCouplerAdapter _recdCouplerAdapter;
		private TEarpiece _recdEarpiece;
		private TTargetCurve targetCurve;
		private readonly RemView _remViewSettings;
		private readonly Storage _storage;
		/// <summary>
		/// Keeps its default value in the editable form and is passed only to the Manual control.
		/// </summary>
		private readonly EarStates _selectedEar;
		/// <summary>
		/// Capabilities per rule. IsAvailable gates OK and closing, while CanPredictReug and
		/// CanPredictRecdh gate the predicted REUR/REcd kinds.
		/// </summary>
		private readonly Dictionary<TargetRuleType, TargetRulesCapability> _targetRulesCapabilities;
		private AppliedReurType _appliedReur;
		private AppliedRecdType appliedRecd;

		//We are going to localize FittingDetails from _fittingDetailsArray up here and pass them to subcontrols
		//instead of letting those subcontrols getting them from the _fittingDetailsArray
		private FittingDetailsDsl _localFittingDetailsDsl;
		private FittingDetailsDsl4 _localFittingDetailsDsl4;
		private FittingDetailsNalNl1 _localFittingDetailsNalNl1;
		private FittingDetailsNalNl2 _localFittingDetailsNalNl2;
		private FittingDetailsManual _localFittingDetailsManual;
		private FittingDetailsCustom _localFittingDetailsCustom;

		/// <summary>
		/// Rule controls cached per rule. Each is created at most once, until FormClosing clears
		/// them in the read-only form.
		/// </summary>
		private FittingDetailsControlDsl _fittingDetailsControlDsl;
		private FittingDetailsControlDsl4 _fittingDetailsControlDsl4;
		private FittingDetailsControlManual _fittingDetailsControlManual;
		private FittingDetailsControlNalNl1 _fittingDetailsControlNalNl1;
		private FittingDetailsControlNalNl2 _fittingDetailsControlNalNl2;
		/// <summary>
		/// The hosted rule control. It is read for the form height, the advanced settings and the
		/// combos checked by SetAppliedReur and SetAppliedRecd.
		/// </summary>
		private FittingDetailsControlBase _currentFittingDetailsControl;
		private FittingDetailsControlCustom _fittingDetailsControlCustom;

		// NOTE: pulled up from sub control
		private AppliedReurType AppliedReur
		{
			get { return _appliedReur; }
			set { _appliedReur = value; }
		}

		private AppliedRecdType AppliedRecd
		{
			get { return appliedRecd; }
			set { appliedRecd = value; }
		}

		// NOTE: pulled up from sub control
		private FittingMode _fittingMode;

		// NOTE: pulled up from sub control
		private readonly TCouplerType _couplerType;

		// NOTE: pulled up from sub control
		private Gender _gender;
		/// <summary>
		/// _Gender and _gender are one value. The constructors and GenderChanged write through
		/// _Gender, and the handler then compares against _gender.
		/// </summary>
		private Gender _Gender
		{
			get { return _gender; }
			set { _gender = value; }
		}

		protected int curveId;  // The curve we are controlling

		//Condition for this context
		private readonly bool _showRecordedSettings;

		/// <summary>
		/// True in the read-only constructor when element 0 of the array is not null; always false
		/// in the editable one.
		/// </summary>
		private readonly bool _dataFromZalrivio;
		/// <summary>
		/// False until the advanced button is first pressed, so the form starts in the collapsed
		/// state.
		/// </summary>
		private bool _advancedSettingState;
		private string helpNamespace;
		private string helpKeyword;

		/// <summary>
		/// Holds the handler registrations of the hosted rule control and is cleared by RemoveAll
		/// on each rebuild.
		/// </summary>
		protected EventContainer eventContainer = new EventContainer();
		#endregion

		#region Component designer generated code
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components;

		/// <summary>
		/// InitializeComponent gives buttonOk DialogResult OK and buttonCancel DialogResult Cancel,
		/// and makes them the form's Accept and Cancel buttons. Enter and Escape therefore act like
		/// clicks on them.
		/// </summary>
		private Button btnHelp;
		private Button buttonCancel;
		private Button buttonOk;
		private CheckBox checkBoxShowForEachNewClient;
		private Button buttonAdvancedSetting;
		private CheckBox checkBoxUseOpenRemCalibration;
		private ToolTip toolTip1;
		private Label noDataLabel;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FittingDetailsForm));
			this.btnHelp = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOk = new System.Windows.Forms.Button();
			this.checkBoxShowForEachNewClient = new System.Windows.Forms.CheckBox();
			this.buttonAdvancedSetting = new System.Windows.Forms.Button();
			this.checkBoxUseOpenRemCalibration = new System.Windows.Forms.CheckBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.noDataLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// btnHelp
			// 
			resources.ApplyResources(this.btnHelp, "btnHelp");
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonOk
			// 
			resources.ApplyResources(this.buttonOk, "buttonOk");
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// checkBoxShowForEachNewClient
			// 
			resources.ApplyResources(this.checkBoxShowForEachNewClient, "checkBoxShowForEachNewClient");
			this.checkBoxShowForEachNewClient.Name = "checkBoxShowForEachNewClient";
			this.checkBoxShowForEachNewClient.UseVisualStyleBackColor = true;
			// 
			// buttonAdvancedSetting
			// 
			resources.ApplyResources(this.buttonAdvancedSetting, "buttonAdvancedSetting");
			this.buttonAdvancedSetting.Name = "buttonAdvancedSetting";
			this.buttonAdvancedSetting.UseVisualStyleBackColor = true;
			this.buttonAdvancedSetting.Click += new System.EventHandler(this.buttonAdvancedSetting_Click);
			// 
			// checkBoxUseOpenRemCalibration
			// 
			resources.ApplyResources(this.checkBoxUseOpenRemCalibration, "checkBoxUseOpenRemCalibration");
			this.checkBoxUseOpenRemCalibration.Name = "checkBoxUseOpenRemCalibration";
			this.checkBoxUseOpenRemCalibration.UseVisualStyleBackColor = true;
			// 
			// toolTip1
			// 
			this.toolTip1.ShowAlways = true;
			// 
			// noDataLabel
			// 
			resources.ApplyResources(this.noDataLabel, "noDataLabel");
			this.noDataLabel.Name = "noDataLabel";
			// 
			// FittingDetailsForm
			// 
			this.AcceptButton = this.buttonOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.noDataLabel);
			this.Controls.Add(this.buttonAdvancedSetting);
			this.Controls.Add(this.checkBoxUseOpenRemCalibration);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.checkBoxShowForEachNewClient);
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FittingDetailsForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FittingDetailsForm_FormClosing);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
