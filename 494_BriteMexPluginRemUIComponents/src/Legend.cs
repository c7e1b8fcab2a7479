/*
 * Shows the curve legend beside a measurement graph as one of three legend panels: a standard
 * per-curve panel, a delta panel that shows differences between item pairs, or a panel for the
 * REMRecHP modality. The LegendPanel property creates the needed panel on first use.
 * InitializeLegendPanels attaches that panel, wires its events and gives every line its own
 * context menu. UpdateList copies each item's state from the shared ItemSet, and the stored
 * record's comments, into the panel lines, clears lines without data, then raises OnLegendChanged.
 * Panel and context-menu actions are re-raised as Legend events, with line indexes mapped back to
 * curve indexes in delta view.
 */
using Point = System.Drawing.Point;
using StateStore = BriteMex.Plugin.Rem.Data.StateStore;
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using BriteMex.Utility;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.Data.Configuration;
using static BriteMex.Plugin.Rem.Data.Storage;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using BriteMex.Plugin.Rem.UI.Components.Graphs;

namespace BriteMex.Plugin.Rem.UI.Components
{


	/// <summary>
	/// Control that owns the legend panels and turns their clicks and menu picks into its own
	/// events; callers feed it data through UpdateList, UpdateCurves and Setup.
	/// </summary>
	public class Legend : BriteMex.MeasureControl.MeasureFormControl
	{
		/// <summary>
		/// Source of the curve colors passed to each panel when the LegendPanel getter creates it.
		/// </summary>
		private BriteMex.Plugin.Rem.Data.Configuration.Configuration _configuration;

		public delegate void StatusChangedHandler(Item sender);
		/// <summary>
		/// Signature of OnLegendChanged, which receives the item set after every UpdateList pass.
		/// </summary>
		public delegate void LegendChanged(ItemSet itemSet);

		/// <summary>
		/// Passed to every panel. HearingAidFitting also turns on the fitting-details button and
		/// its click subscription.
		/// </summary>
		private StateStore.TestType testType;

		/// <summary>
		/// Item set given to the constructor. UpdateList reads this field, not its own argument.
		/// </summary>
		private ItemSet _itemSet;
		
		/// <summary>
		/// Holds the SizeChanged subscriptions of the panels and the handlers of every context
		/// menu; Dispose clears it.
		/// </summary>
		protected EventContainer eventContainer = new EventContainer();
		/// <summary>
		/// Subscriptions of the standard panel. SetupEventListeners empties this container before
		/// it adds new ones, so rewiring never doubles a handler.
		/// </summary>
		protected EventContainer eventContainerLegendPanel = new EventContainer();
		protected EventContainer eventContainerLegendPanelDelta = new EventContainer();
		protected EventContainer eventContainerLegendPanelRecd = new EventContainer();
		public event EventHandler<Plugin.EventArgs<int>> CommentButtonClick;

		/// <summary>
		/// When false, no line is marked as the most recent curve, whatever the item says.
		/// </summary>
		private bool highlightMostRecentCurve = true;
		
		/// <summary>
		/// Only one of these three panels is in Controls at a time. Each stays null until the
		/// LegendPanel getter first needs it.
		/// </summary>
		private LegendPanelBase legendPanel;
		private LegendPanelBase legendPanelDelta;
		private LegendPanelBase legendPanelRecd;
		/// <summary>
		/// Set to 1 by 1 in the constructor.
		/// </summary>
		private SizeF scaleFactor;
		/// <summary>
		/// Passed through to each panel as it is created.
		/// </summary>
		private int minHeight;
		private TestModality testModality;
		private ICommonView viewSettings;

		internal static int checkBoxVOffset_px;		
		private Color sideColor;

		/// <summary>
		/// Line count for the non-delta panels. The delta panel gets half of it, because each delta
		/// line stands for two items.
		/// </summary>
		private int numberOfLegendLines;

		/// <summary>
		/// Record last given to UpdateCurves. UpdateList takes user comments from it, and with no
		/// record it gives every item an empty comment.
		/// </summary>
		private Record record;
		/// <summary>
		/// Maps item IDs to a flag that brackets the item's SII text. Stays null until
		/// SetBinauralStatus is called.
		/// </summary>
		private Dictionary<int,bool> binauralStatus = null;

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// The deltaView field is still false here, so construction always builds the standard
		/// panel or, for REMRecHP, the RECD panel. The delta panel appears only after DeltaView is
		/// set to true.
		/// </summary>
		public Legend(ItemSet itemSet, TestModality testModality, Configuration configuration, ICommonView viewSettings, StateStore.TestType testType, int numberOfLegendLines, Color sideColor, int minHeight)
		{
			this.viewSettings = viewSettings;
			this.testModality = testModality;
			this.testType = testType;
			_itemSet = itemSet;

			// Double buffering lets the legend repaint as lines change, without flicker.
			this.DoubleBuffered = true;

			_configuration			= configuration;
			this.sideColor           = sideColor;

			this.numberOfLegendLines = numberOfLegendLines;
			this.minHeight = minHeight;

			scaleFactor.Width	= 1;
			scaleFactor.Height	= 1;
			
			this.SuspendLayout();
			// Layout is suspended while the panel is created and its lines are wired, so the
			// control lays out once when ResumeLayout runs.
			this.InitializeLegendPanels(configuration, deltaView);
			// 
			// Legend
			// 
			this.Name = "Legend";
			this.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left)));
			this.BackColor = System.Drawing.SystemColors.Window;
			this.TabIndex = 24;
			this.ResumeLayout(false);	
		}

		/// <summary>
		/// Picks the panel for the current mode, removes the other two from Controls and adds this
		/// one. It then disables every line and gives each line its own context menu. Reading
		/// LegendPanel here creates the panel on first use, so this method runs again each time
		/// DeltaView is set.
		/// </summary>
		private void InitializeLegendPanels(Configuration configuration, bool deltaView)
		{
			if (deltaView)
			{
				// The as cast matches the getter, which returns the delta panel while deltaView is
				// true.
				this.SetupEventListenersDelta(LegendPanel as LegendPanelDelta);

				if (this.Controls.Contains(this.legendPanel))
				{
					this.Controls.Remove(this.legendPanel);
				}

				if (this.Controls.Contains(this.legendPanelRecd))
				{
					this.Controls.Remove(this.legendPanelRecd);
				}

				this.Controls.Add(this.legendPanelDelta);
			}
			else if (testModality == TestModality.REMRecHP)
			{
				this.SetupEventListenersRecd(LegendPanel as LegendPanelRecd);

				if (this.Controls.Contains(this.legendPanel))
				{
					this.Controls.Remove(this.legendPanel);
				}
				if (this.Controls.Contains(this.legendPanelDelta))
				{
					this.Controls.Remove(this.legendPanelDelta);
				}
				this.Controls.Add(this.legendPanelRecd);
			}
			else
			{
				this.SetupEventListeners(LegendPanel as LegendPanel);

				if (this.Controls.Contains(this.legendPanelDelta))
				{
					this.Controls.Remove(this.legendPanelDelta);
				}
				if (this.Controls.Contains(this.legendPanelRecd))
				{
					this.Controls.Remove(this.legendPanelRecd);
				}
				this.Controls.Add(this.legendPanel);
			}

			// REMRecHP gets the short RECD menu. Any other modality, delta view included, gets the
			// generic delete and copy menu.
			if (testModality == TestModality.REMRecHP)
			{
				// In delta view the count is halved, so for 8 configured lines the delta panel
				// gets 4 menus, with line indexes 0 to 3.
				for (int i = 0; i < GetNumberOfLegendLines(); i++)
				{
					// Every line starts disabled. UpdateList enables the lines that have items.
					LegendPanel.SetEnabled(i, false);

					// The menu stores its line index and returns it in every event. Legend's
					// handlers pass it through GetCurveId before re-raising.
					ContextMenuRecd contextMenu = new ContextMenuRecd(i);
					this.eventContainer.Add(contextMenu, "DeleteCurve", new EventHandler<Plugin.EventArgs<int>>(this.contextMenu_DeleteCurve));
					this.eventContainer.Add(contextMenu, "DeleteCurveInBothSides", new EventHandler<Plugin.EventArgs<int>>(this.contextMenu_DeleteCurveInBothSides));
					this.eventContainer.Add(contextMenu, "SwapRECDCurve", new EventHandler<Plugin.EventArgs<int>>(this.contextMenu_SwapRECDCurve));
					this.eventContainer.Add(contextMenu, "CopyRECDCurveToOtherEar", new EventHandler<Plugin.EventArgs<int>>(this.contextMenu_CopyRECDCurveToOtherEar));

					LegendPanel.SetContextMenu(i, contextMenu);
				}
			}
			else
			{
				for (int i = 0; i < GetNumberOfLegendLines(); i++)
				{
					LegendPanel.SetEnabled(i, false);

					GenericContextMenu contextMenu = new GenericContextMenu(i);
					this.eventContainer.Add(contextMenu, "DeleteAllCurves", new EventHandler<Plugin.EventArgs<int>>(this.contextMenu_DeleteAllCurves));
					this.eventContainer.Add(contextMenu, "DeleteCurveInBothSides", new EventHandler<Plugin.EventArgs<int>>(this.contextMenu_DeleteCurveInBothSides));
					this.eventContainer.Add(contextMenu, "DeleteCurve", new EventHandler<Plugin.EventArgs<int>>(this.contextMenu_DeleteCurve));
					this.eventContainer.Add(contextMenu, "DeleteAllCurvesOnThisSide", new EventHandler<Plugin.EventArgs<int>>(this.contextMenu_DeleteAllCurvesOnThisSide));
					this.eventContainer.Add(contextMenu, "CopyCurveToClipboard", new EventHandler<Plugin.EventArgs<int>>(this.contextMenu_CopyCurveToClipboard));
					this.eventContainer.Add(contextMenu, "CopyAllCurvesToClipboardOnThisSide", new EventHandler<Plugin.EventArgs<int>>(this.contextMenu_CopyAllCurvesToClipboardOnThisSide));
					this.eventContainer.Add(contextMenu, "CopyAllCurvesToClipboard", new EventHandler<Plugin.EventArgs<int>>(this.contextMenu_CopyAllCurvesToClipboard));
					this.eventContainer.Add(contextMenu, "CopyCurveToClipboardInBothSides", new EventHandler<Plugin.EventArgs<int>>(this.contextMenu_CopyCurveToClipboardInBothSides));

					LegendPanel.SetContextMenu(i, contextMenu);
				}
			}

			// The Legend's height follows the panel. legendPanel_SizeChanged keeps it matched
			// after later resizes.
			this.Height = LegendPanel.Height;

			// Docking at the top makes the panel fill the Legend's width.
			LegendPanel.Dock = DockStyle.Top;
			LegendPanel.BackColor = System.Drawing.SystemColors.Control;

			LegendPanel.Show();
			LegendPanel.BringToFront();
			LegendPanel.TabIndex = 1;
			LegendPanel.Text = "Panel";
		}



		/// <summary>
		/// Returns the panel for the current mode and creates it on first access, hooking its
		/// SizeChanged to legendPanel_SizeChanged. Each panel is created once; later mode switches
		/// reuse the same instance.
		/// </summary>
		public LegendPanelBase LegendPanel
		{
			get
			{
				if (deltaView)
				{
					if (this.legendPanelDelta == null)
					{
						// The delta panel gets the halved line count from GetNumberOfLegendLines.
						legendPanelDelta = new LegendPanelDelta(this.testType, GetNumberOfLegendLines(), _configuration.RemViewSettings.CurveColors, sideColor, minHeight);
						eventContainer.Add(legendPanelDelta, "SizeChanged", new EventHandler(this.legendPanel_SizeChanged));
					}

					return this.legendPanelDelta;
				}
				else if (testModality == TestModality.REMRecHP)
				{
					if (this.legendPanelRecd == null)
					{
						// The RECD panel is built with the raw count, since GetNumberOfLegendLines
						// only halves it in delta view.
						legendPanelRecd = new LegendPanelRecd(this.testType, numberOfLegendLines, _configuration.RemViewSettings.CurveColors, sideColor, minHeight);
						eventContainer.Add(legendPanelRecd, "SizeChanged", new EventHandler(this.legendPanel_SizeChanged));
					}

					return this.legendPanelRecd;
				}
				else
				{
					if (this.legendPanel == null)
					{
						legendPanel = new LegendPanel(this.testType, GetNumberOfLegendLines(), _configuration.RemViewSettings.CurveColors, sideColor, minHeight);
					
						// Only the standard panel has a fitting-details button, and it is shown
						// only for HearingAidFitting tests.
						if (testType == StateStore.TestType.HearingAidFitting)
						{
							((LegendPanel) legendPanel).ShowFittingDetailsButton = true;
						}

						eventContainer.Add(legendPanel, "SizeChanged", new EventHandler(this.legendPanel_SizeChanged));
					}
				}

				return this.legendPanel;    
			}
		}

		/// <summary>
		/// Number of lines in the current panel. In delta view two items share one line, so 10
		/// configured lines give 5, and with integer division 9 gives 4.
		/// </summary>
		private int GetNumberOfLegendLines()
		{
			if (deltaView)
			{
				return numberOfLegendLines / 2;
			}
			else
			{
				return numberOfLegendLines;
			}
		}

		/// <summary>
		/// Routes the standard panel's selection, comment-button and line-click events to this
		/// control. The fitting-details click is added only for HearingAidFitting, to match the
		/// button the getter enables.
		/// </summary>
		private void SetupEventListeners(LegendPanel legendPanel)
		{
			this.eventContainerLegendPanel.RemoveAll();
			this.eventContainerLegendPanel.Add(legendPanel, "CurveSelectionChanged", new EventHandler<LegendCurveSelectionEventArgs<int>>(this.panel_CurveSelectionChanged));
			this.eventContainerLegendPanel.Add(legendPanel, "CommentButtonClick", new EventHandler<Plugin.EventArgs<int>>(this.panel_CommentButtonClick));
			this.eventContainerLegendPanel.Add(legendPanel, "LegendLineClick", new EventHandler<Plugin.EventArgs<int>>(this.panel_LegendLineClick));
			if (testType == StateStore.TestType.HearingAidFitting)
			{
				this.eventContainerLegendPanel.Add(legendPanel, "FittingDetailsButtonClick", new EventHandler<Plugin.EventArgs<int>>(this.Legend_FittingDetailsButtonClick));
			}
		}

		/// <summary>
		/// The delta panel has no fitting-details button, so only three events are wired.
		/// </summary>
		private void SetupEventListenersDelta(LegendPanelDelta legendPanel)
		{
			this.eventContainerLegendPanelDelta.RemoveAll();
			this.eventContainerLegendPanelDelta.Add(legendPanel, "CurveSelectionChanged", new EventHandler<LegendCurveSelectionEventArgs<int>>(this.panel_CurveSelectionChanged));
			this.eventContainerLegendPanelDelta.Add(legendPanel, "CommentButtonClick", new EventHandler<Plugin.EventArgs<int>>(this.panel_CommentButtonClick));
			this.eventContainerLegendPanelDelta.Add(legendPanel, "LegendLineClick", new EventHandler<Plugin.EventArgs<int>>(this.panel_LegendLineClick));
		}

		/// <summary>
		/// The RECD panel raises only selection and line-click events here; it gets no
		/// comment-button subscription.
		/// </summary>
		private void SetupEventListenersRecd(LegendPanelRecd legendPanel)
		{
			this.eventContainerLegendPanelDelta.RemoveAll();
			this.eventContainerLegendPanelDelta.Add(legendPanel, "CurveSelectionChanged", new EventHandler<LegendCurveSelectionEventArgs<int>>(this.panel_CurveSelectionChanged));
			this.eventContainerLegendPanelDelta.Add(legendPanel, "LegendLineClick", new EventHandler<Plugin.EventArgs<int>>(this.panel_LegendLineClick));
		}

		
		/// <summary>
		/// For each panel that was created, removes its child controls and drops the subscriptions
		/// in the shared and per-panel containers, so the panels and menus no longer call back into
		/// this Legend.
		/// </summary>
		protected override void Dispose(bool disposing)
		{	
			if (disposing)
			{
				GC.SuppressFinalize(this);
				
				// Do the recommended dispose of the control controls first.
				
				if (this.legendPanel != null)
				{
					this.legendPanel.Controls.Clear();
					this.eventContainer.RemoveAll();
					this.eventContainerLegendPanel.RemoveAll();
				}

				if (this.legendPanelDelta != null)
				{
					this.legendPanelDelta.Controls.Clear();
					this.eventContainer.RemoveAll();
					this.eventContainerLegendPanelDelta.RemoveAll();
				}

				if (this.legendPanelRecd != null)
				{
					this.legendPanelRecd.Controls.Clear();
					this.eventContainer.RemoveAll();
					this.eventContainerLegendPanelRecd.RemoveAll();
				}

			}
			
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Puts the panel at the top-left corner and sizes the Legend to match it. Setup calls this
		/// after the first UpdateList has filled the lines.
		/// </summary>
		private void InitializeControl(LegendPanelBase panel)
		{
			panel.Top = 0;
			panel.Left = 0;

			Width = panel.Width;
			Height = panel.Height;
		}

		/// <summary>
		/// Hands the record to the current panel with layout suspended on both controls, so the
		/// change lays out once.
		/// </summary>
		public void UpdateTubeCalibration(Record _record)
		{
			this.SuspendLayout();
			this.LegendPanel.SuspendLayout();

			this.LegendPanel.SetTubeCalibration(_record);

			this.LegendPanel.ResumeLayout();
			this.ResumeLayout();
		}

		public bool HighlightMostRecentCurve
		{
			get
			{
				return highlightMostRecentCurve;
			}
			set
			{
				highlightMostRecentCurve = value;
			}
		}

		private bool deltaView = false;

		/// <summary>
		/// Setting this switches panels right away, since InitializeLegendPanels runs in the
		/// setter. It does not refill the lines; a later UpdateList or UpdateCurves does that.
		/// </summary>
		public bool DeltaView
		{
			get
			{
				return deltaView;
			}
			set
			{
				deltaView = value;
				
				this.InitializeLegendPanels(_configuration, deltaView);
			}
		}

		internal BriteMex.Plugin.Rem.Data.Configuration.Configuration Configuration
		{
			get
			{
				return _configuration;
			}
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		/// <summary>
		/// Copies every item's state into its legend line, clears lines with no data, then raises
		/// OnLegendChanged. The set argument is not read; the method always walks _itemSet.
		/// </summary>
		internal void UpdateList(ItemSet set)
		{
			this.SuspendLayout();
			this.LegendPanel.SuspendLayout();

			foreach (KeyValuePair<int, Item> pair in _itemSet.Items)
			{
				Item Item = pair.Value;
				// Overwrites the item's comment on every pass. It uses the record's entry for the
				// item's TestType and ID when all three exist, else an empty string.
				Item.UserComment = (record != null && record[Item.TestType] != null && ((record[Item.TestType]).ContainsKey(Item.ID)) ? record[Item.TestType][Item.ID].UserComment : string.Empty);

				// In delta view only the odd member of each ID pair writes a line. The line
				// compares item ID-1 with the item itself, so item 5 is compared with item 4 and
				// writes line (5-1)/2 = 2.
				if (deltaView)
				{
					if (testModality == TestModality.REMAidFit)
					{
						if (!Delta.IsEven(Item.ID))
						{
							if (_itemSet.Items.ContainsKey(Delta.GetPartnerId(Item.ID)))
							{
								// -32767 marks a missing gain. If either side has it, the text
								// ends in the NA string and no difference is computed.
								int GainRMSValue = -32767;
								string LegendText = StringResource.strDifferenceLabel;
								if (_itemSet.Items[Item.ID - 1].GainRMS != -32767 && Item.GainRMS != -32767)
								{
									// Gain of the lower ID minus gain of the higher ID, converted
									// by RemMath.cBTodB and shown as a whole number with dB.
									GainRMSValue = _itemSet.Items[Item.ID - 1].GainRMS - Item.GainRMS;
									LegendText += ": " + string.Format("{0:d} dB", RemMath.cBTodB(GainRMSValue));
								}
								else
								{
									LegendText += ": " + string.Format("{0}", StringResource.strNA);
								}

								int legendId = (Item.ID - 1) / 2;
								LegendPanel.SetLegendText(legendId, LegendText);
								LegendPanel.SetMostRecentCurve(legendId, Item.MostRecent && highlightMostRecentCurve);
								LegendPanel.SetEnabled(legendId, Item.Enabled);
								LegendPanel.SetComment(legendId, Item.UserComment);
								LegendPanel.SetHighlighted(legendId, Item.IsHighlighted);
								LegendPanel.SetSnapshotMode(legendId, Item.Snapshot);
								LegendPanel.SelectCurve(legendId, Item.IsChecked);
								LegendPanel.SetFittingMode(legendId, Item.FittingMode);
								// This branch passes the item ID to CheckFittingModeMixed, like
								// the non-AidFit branch.
								LegendPanel.SetFittingModeMixed(legendId, CheckFittingModeMixed(Item.ID, _itemSet.Items));
							}
						}
					}
					else
					{
						// Outside REMAidFit, a delta also needs both curves at the same
						// resolution; otherwise the line shows only the mixed-resolution text.
						if (!Delta.IsEven(Item.ID))
						{
							if (_itemSet.Items.ContainsKey(Delta.GetPartnerId(Item.ID)))
							{
								string LegendText = StringResource.strDifferenceLabel;

								if (_itemSet.Items[Item.ID - 1].Resolution == pair.Value.Resolution)
								{
									int GainRMSValue = -32767;
									if (_itemSet.Items[Item.ID - 1].GainRMS != -32767 && Item.GainRMS != -32767)
									{
										GainRMSValue = _itemSet.Items[Item.ID - 1].GainRMS - Item.GainRMS;
										LegendText += ": " + string.Format("{0:d} dB", RemMath.cBTodB(GainRMSValue));
									}
									else
									{
										LegendText += ": " + string.Format("{0}", StringResource.strNA);
									}
								}
								else
								{
									LegendText = StringResource.strMixedResolution;
								}

								int legendId = (Item.ID - 1) / 2;
								LegendPanel.SetLegendText(legendId, LegendText);
								LegendPanel.SetMostRecentCurve(legendId, Item.MostRecent && highlightMostRecentCurve);
								LegendPanel.SetEnabled(legendId, Item.Enabled);
								// The comment shown joins both curves' comments, lower ID first,
								// separated by a line break.
								LegendPanel.SetComment(legendId, _itemSet.Items[Item.ID - 1].UserComment + "\r\n" + Item.UserComment);
								LegendPanel.SetHighlighted(legendId, Item.IsHighlighted);
								LegendPanel.SelectCurve(legendId, Item.IsChecked);
								LegendPanel.SetSnapshotMode(legendId, Item.Snapshot);
								LegendPanel.SetFittingMode(legendId, Item.FittingMode);
								LegendPanel.SetFittingModeMixed(legendId, CheckFittingModeMixed(Item.ID, _itemSet.Items));
							}
						}
					}
				}
				else
				{
					// In REMRecHP only item 0 writes a line. Its text gets the RECD type in
					// parentheses when that type is not empty, and the line is always selected.
					if (testModality == TestModality.REMRecHP)
					{
						if (Item.ID == 0)
						{
							string curve = string.Empty;
							if (Item.RecdType != string.Empty)
							{
								curve = string.Format("{0} ({1})", StringResource.strRecdRealEarDescription, Item.RecdType);
							}
							else
							{
								curve = string.Format("{0}", StringResource.strRecdRealEarDescription);
							}

							LegendPanel.SetLegendText(Item.ID, curve);
							LegendPanel.SetMostRecentCurve(Item.ID, Item.MostRecent && highlightMostRecentCurve);
							LegendPanel.SetEnabled(Item.ID, Item.Enabled);
							LegendPanel.SetHighlighted(Item.ID, Item.IsHighlighted);
							LegendPanel.SelectCurve(Item.ID, true);
						}
					}
					else
					{
						// Standard panel: one line per item, with the line index equal to the item
						// ID.
						LegendPanel.SetLegendText(Item.ID, pair.Value.Description);

						LegendPanel.SetMostRecentCurve(Item.ID, Item.MostRecent && highlightMostRecentCurve);
						LegendPanel.SetEnabled(Item.ID, Item.Enabled);
						LegendPanel.SetComment(Item.ID, Item.UserComment);

						// The doubled braces leave a {0} placeholder for the SII value, so the
						// string comes out as the SII label, a colon, then {0}.
						string sIIFormatString = string.Format("{0}: {{0}}", StringResource.StrSii);
						string sIIDisplayPreFixTag = "";
						string sIIDisplayPostFixTag = "";

						bool sIIChecked;
						// A true binaural flag wraps the value in brackets, e.g. [73%]. A false
						// flag or a missing entry leaves it unwrapped.
						if (binauralStatus != null && binauralStatus.TryGetValue(Item.ID, out sIIChecked))
						{
							if (sIIChecked == true)
							{
								sIIDisplayPreFixTag = "[";
								sIIDisplayPostFixTag = "]";
							}

							sIIFormatString = string.Format("{0}: {1}{{0}}{2}", StringResource.StrSii, sIIDisplayPreFixTag, sIIDisplayPostFixTag);
						}

						// -32767 means no SII, shown as a dash. Otherwise the fraction becomes a
						// percentage rounded half up, e.g. 0.735 gives (int)(73.5 + 0.5) = 74, so
						// 74%.
						if (Item.Sii != -32767.0)
						{
							((LegendPanel)(LegendPanel)).SetSiiText(Item.ID, string.Format(sIIFormatString, (((int)((Item.Sii * 100.0) + 0.5))).ToString() + "%"));
						}
						else
						{
							((LegendPanel)(LegendPanel)).SetSiiText(Item.ID, string.Format(sIIFormatString, "-"));
						}

						LegendPanel.SetHighlighted(Item.ID, Item.IsHighlighted);
						LegendPanel.SelectCurve(Item.ID, Item.IsChecked);

						LegendPanel.SetSnapshotMode(Item.ID, Item.Snapshot);

						LegendPanel.SetFittingMode(Item.ID, Item.FittingMode);
						// The fitting-details button is enabled only for items that have a
						// non-empty target rule.
						SetFittingDetailsButtonEnabled(Item.ID, Item.TargetRule != string.Empty);
					}
				}
			}

			for (int i = 0; i < GetNumberOfLegendLines(); i++)
			{
				this.LegendPanel.SuspendLayout();
				if (deltaView)
				{
					if (!_itemSet.Items.ContainsKey((2 * i)) || !_itemSet.Items.ContainsKey((2 * i) + 1))
					{
						LegendPanel.ClearLegendLine(i);
					}
				}
				else
				{
					if (!_itemSet.Items.ContainsKey(i))
					{
						LegendPanel.ClearLegendLine(i);
					}
				}

				this.LegendPanel.ResumeLayout();
			}

			this.LegendPanel.ResumeLayout();
			this.ResumeLayout();

			// Raised after layout resumes, so listeners see the finished legend.
			if (this.OnLegendChanged != null)
			{
				this.OnLegendChanged(_itemSet);
			}
		}

		/// <summary>
		/// Re-raises a comment change with this Legend as sender and the same ID and value.
		/// </summary>
		private void item_UserCommentChanged(object sender, EventArgsId<int> e)
		{
			if (UserCommentChanged != null)
			{
				UserCommentChanged(this, new EventArgsId<int>(e.Id, e.ValueObject));
			}
		}

		/// <summary>
		/// Converts the panel's selection event to EventArgsId, carrying the line index and its
		/// selected state.
		/// </summary>
		private void panel_CurveSelectionChanged(object sender, LegendCurveSelectionEventArgs<int> e)
		{
			if (CurveSelectionChanged != null)
			{
				CurveSelectionChanged(this, new EventArgsId<int>(e.Id, e.Selected));
			}
		}

		/// <summary>
		/// A comment-button click raises LegendLineClick first, then CommentButtonClick, both with
		/// the same line index.
		/// </summary>
		private void panel_CommentButtonClick(object sender, BriteMex.Plugin.EventArgs<int> e)
		{
			if (this.LegendLineClick != null)
			{
				this.LegendLineClick(this, new BriteMex.Plugin.EventArgs<int>(e.Value));
			}
			
			if (this.CommentButtonClick != null)
			{
				CommentButtonClick(this, new BriteMex.Plugin.EventArgs<int>(e.Value));
			}
		}
		private void Legend_FittingDetailsButtonClick(object sender, Plugin.EventArgs<int> e)
		{
			if (this.FittingDetailsButtonClick != null)
			{
				this.FittingDetailsButtonClick(this, new Plugin.EventArgs<int>(e.Value));
			}
		}

		/// <summary>
		/// Opens a modal comment editor for curve id near the graph's bottom-right corner. On OK,
		/// when not read-only, it raises UserCommentChanged once per edited curve. Nothing is saved
		/// here; listeners must store the new text.
		/// </summary>
		public void LaunchCommentForm(int id, bool readOnly, Graph graph)
		{
			CommentForm commentForm = new CommentForm();

			commentForm.ReadOnly = readOnly;
			// Throws if id is not a key in the item set.
			commentForm.Comment1 = _itemSet.Items[id].UserComment;
			commentForm.Id1 = id;

			// The title shows IDs counted from 1, so curve 0 is shown as 1.
			string curveCommentID = (id + 1).ToString();

			// In REMAidFit the form never uses delta mode, yet its title still names a range of
			// two curves built from Delta.GetLowId and Delta.GetHighId.
			if (testModality != TestModality.REMAidFit)
			{
				commentForm.DeltaMode = this.DeltaView;
			}
			else
			{
				commentForm.DeltaMode = false;
				curveCommentID = string.Format("{0} - {1}", (Delta.GetLowId(id) + 1).ToString(), (Delta.GetHighId(id + 1) + 1).ToString());
			}


			// In delta view outside REMAidFit the form also edits the next curve, id+1, so item
			// id+1 must exist.
			if (DeltaView && testModality != TestModality.REMAidFit)
			{
				commentForm.Comment2 = _itemSet.Items[id + 1].UserComment;
				commentForm.Id2 = id + 1;
				curveCommentID = string.Format("{0} - {1}", (Delta.GetLowId(id) + 1).ToString(), (Delta.GetHighId(id + 1) + 1).ToString());
			}

			if (readOnly)
			{
				// The format string needs a {1} slot for the read-only text, so " {1}" is appended
				// to the resource string before formatting.
				commentForm.FormTitle = string.Format(StringResource.strCurveComment + " {1}", curveCommentID, StringResource.strReadOnly);
			}
			else
			{
				commentForm.FormTitle = string.Format(StringResource.strCurveComment, curveCommentID);
			}
			
			// Lines up the form's bottom-right corner with the graph's bottom-right corner, in
			// screen coordinates.
			commentForm.Location = graph.PointToScreen(new Point(graph.Width - commentForm.Width, graph.Height - commentForm.Height));
			
			try
			{
				// ShowDialog blocks until the form closes; passing this makes the Legend's form
				// its owner.
				DialogResult result = commentForm.ShowDialog(this);

				if ((result == DialogResult.OK) && !readOnly)
				{
					if (UserCommentChanged != null)
					{
						UserCommentChanged(this, new EventArgsId<int>(commentForm.Id1, commentForm.Comment1));

						// The second event is raised only under the same condition that filled
						// Comment2 and Id2.
						if (DeltaView && testModality != TestModality.REMAidFit)
						{
							UserCommentChanged(this, new EventArgsId<int>(commentForm.Id2, commentForm.Comment2));
						}
					}
				}
			}
			finally
			{
				// Runs on every exit path, exceptions included, so the modal form is always
				// disposed.
				commentForm.Dispose();
				commentForm = null;
			}
		}

		/// <summary>
		/// Returns true only when items are found for both Delta.GetLowId and Delta.GetHighId of
		/// the index and their fitting modes differ. A missing item gives false.
		/// </summary>
		private bool CheckFittingModeMixed(int curveIndex, Dictionary<int, Item> itemSetItems)
		{
			Item itemLowId = null;
			Item itemHighId = null;
			itemSetItems.TryGetValue(Delta.GetLowId(curveIndex), out itemLowId);
			itemSetItems.TryGetValue(Delta.GetHighId(curveIndex), out itemHighId);
			if (itemLowId != null && itemHighId != null)
			{
				if (itemLowId.FittingMode != itemHighId.FittingMode)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Stores the record for UpdateList's comment lookup, then refreshes every line.
		/// </summary>
		public void UpdateCurves(Record _record)
		{
			record = _record;
			UpdateList(_itemSet);
		}

		/// <summary>
		/// Fills the lines first, then sizes the Legend to the panel they produced.
		/// </summary>
		public void Setup()
		{
			UpdateList(_itemSet);
			InitializeControl(LegendPanel);
		}

		/// <summary>
		/// The panel rebuilds its colors first, so the UpdateList that follows writes lines with
		/// the new colors.
		/// </summary>
		public void SetupCurveColors()
		{
			LegendPanel.SetupCurveColors();
			UpdateList(_itemSet);
		}

		/// <summary>
		/// Only stores the map. The brackets appear at the next UpdateList.
		/// </summary>
		public void SetBinauralStatus(Dictionary<int, bool> _binauralStatus)
		{
			binauralStatus = _binauralStatus;
		}

		/// <summary>
		/// Re-runs UpdateList; the scale value itself is not read.
		/// </summary>
		public void SetScale(ViewMode scale)
		{
			
			UpdateList(_itemSet);
		}

		/// <summary>
		/// Works only on the standard panel.
		/// </summary>
		public void SetFittingDetailsButtonEnabled(int curveId, bool enabled)
		{
			// On the delta or RECD panel the cast throws, and the empty catch swallows that along
			// with any other exception, so the call does nothing there.
			try
			{
				((LegendPanel) (LegendPanel)).SetFittingDetailsButtonEnabled(curveId, enabled);
			}
			catch
			{
			} 
		}

		/// <summary>
		/// Raised at the end of each UpdateList with the item set.
		/// </summary>
		public event LegendChanged OnLegendChanged;

		public event EventHandler<EventArgsId<int>> UserCommentChanged;

		public event EventHandler<Plugin.EventArgs<int>> LegendLineClick;

		public event EventHandler<EventArgsId<int>> CurveSelectionChanged;
		public event EventHandler<Plugin.EventArgs<int>> FittingDetailsButtonClick;

		#region context menu

		/// <summary>
		/// Right-click menu for one legend line of the standard or delta panel. Each of the eight
		/// items raises its own event carrying the line index fixed at construction.
		/// </summary>
		public class GenericContextMenu : ContextMenuStrip
		{
			int curveIndex;

			public event EventHandler<BriteMex.Plugin.EventArgs<int>> DeleteCurve;
			public event EventHandler<BriteMex.Plugin.EventArgs<int>> DeleteCurveInBothSides;
			public event EventHandler<BriteMex.Plugin.EventArgs<int>> DeleteAllCurvesOnThisSide;
			public event EventHandler<BriteMex.Plugin.EventArgs<int>> DeleteAllCurves;
			public event EventHandler<BriteMex.Plugin.EventArgs<int>> CopyCurveToClipboard;
			public event EventHandler<BriteMex.Plugin.EventArgs<int>> CopyCurveToClipboardInBothSides;
			public event EventHandler<BriteMex.Plugin.EventArgs<int>> CopyAllCurvesToClipboardOnThisSide;
			public event EventHandler<BriteMex.Plugin.EventArgs<int>> CopyAllCurvesToClipboard;

			/// <summary>
			/// Builds four delete items, a separator, then four copy items, and ties each item's
			/// Click to the handler that raises its event.
			/// </summary>
			public GenericContextMenu(int curveIndex)
			{
				this.curveIndex = curveIndex;
				ToolStripMenuItem deleteCurveMenuItem = new ToolStripMenuItem();
				ToolStripMenuItem deleteCurveInBothSidesMenuItem = new ToolStripMenuItem();
				ToolStripMenuItem deleteAllCurvesOnThisSideMenuItem = new ToolStripMenuItem();
				ToolStripMenuItem deleteAllCurvesMenuItem = new ToolStripMenuItem();
				ToolStripSeparator separatorMenuItem = new ToolStripSeparator();
				ToolStripMenuItem copyCurveToClipboardMenuItem = new ToolStripMenuItem();
				ToolStripMenuItem copyCurveToClipboardInBothSidesMenuItem = new ToolStripMenuItem();
				ToolStripMenuItem copyAllCurvesToClipboardOnThisSideMenuItem = new ToolStripMenuItem();
				ToolStripMenuItem copyAllCurvesToClipboardMenuItem = new ToolStripMenuItem();
				this.Items.AddRange(new ToolStripItem[]
				{
					deleteCurveMenuItem,
					deleteCurveInBothSidesMenuItem,
					deleteAllCurvesOnThisSideMenuItem,
					deleteAllCurvesMenuItem,
					separatorMenuItem,
					copyCurveToClipboardMenuItem,
					copyCurveToClipboardInBothSidesMenuItem,
					copyAllCurvesToClipboardOnThisSideMenuItem,
					copyAllCurvesToClipboardMenuItem
				});
				this.Name = "contextMenuStrip";
				this.Size = new System.Drawing.Size(210, 70);
				deleteCurveMenuItem.Name = "deleteCurveToolStripMenuItem";
				deleteCurveMenuItem.Size = new System.Drawing.Size(209, 22);
				deleteCurveMenuItem.Text = StringResource.strDeleteCurve;
				deleteCurveMenuItem.Click += new System.EventHandler(this.deleteCurveToolStripMenuItem_Click);

				deleteCurveInBothSidesMenuItem.Name = "deleteCurveInBothSidesToolStripMenuItem";
				deleteCurveInBothSidesMenuItem.Size = new System.Drawing.Size(209, 22);
				deleteCurveInBothSidesMenuItem.Text = StringResource.strDeleteCurveBothSides;
				deleteCurveInBothSidesMenuItem.Click += new System.EventHandler(this.deleteCurveInBothSidesToolStripMenuItem_Click);

				deleteAllCurvesOnThisSideMenuItem.Name = "deleteAllCurvesOnThisSideToolStripMenuItem";
				deleteAllCurvesOnThisSideMenuItem.Size = new System.Drawing.Size(209, 22);
				deleteAllCurvesOnThisSideMenuItem.Text = StringResource.strDeleteAllCurvesThisSide;
				deleteAllCurvesOnThisSideMenuItem.Click += new System.EventHandler(this.deleteAllCurvesOnThisSideToolStripMenuItem_Click);

				deleteAllCurvesMenuItem.Name = "deleteAllCurvesToolStripMenuItem";
				deleteAllCurvesMenuItem.Size = new System.Drawing.Size(209, 22);
				deleteAllCurvesMenuItem.Text = StringResource.strDeleteAllCurves;
				deleteAllCurvesMenuItem.Click += new System.EventHandler(this.deleteAllCurvesToolStripMenuItem_Click);

				copyCurveToClipboardMenuItem.Name = "copyCurveToClipboardToolStripMenuItem";
				copyCurveToClipboardMenuItem.Size = new System.Drawing.Size(209, 22);
				copyCurveToClipboardMenuItem.Text = StringResource.strCopyCurveToClipboard;
				copyCurveToClipboardMenuItem.Click += new System.EventHandler(this.copyCurveToClipboardToolStripMenuItem_Click);

				copyCurveToClipboardInBothSidesMenuItem.Name = "copyCurveToClipboardInBothSidesToolStripMenuItem";
				copyCurveToClipboardInBothSidesMenuItem.Size = new System.Drawing.Size(209, 22);
				copyCurveToClipboardInBothSidesMenuItem.Text = StringResource.strCopyCurveToClipboardInBothSides;
				copyCurveToClipboardInBothSidesMenuItem.Click += new System.EventHandler(this.copyCurveToClipboardInBothSidesToolStripMenuItem_Click);

				copyAllCurvesToClipboardOnThisSideMenuItem.Name = "copyAllCurvesToClipboardOnThisSideToolStripMenuItem";
				copyAllCurvesToClipboardOnThisSideMenuItem.Size = new System.Drawing.Size(209, 22);
				copyAllCurvesToClipboardOnThisSideMenuItem.Text = StringResource.strCopyAllCurvesToClipboardOnThisSide;
				copyAllCurvesToClipboardOnThisSideMenuItem.Click += new System.EventHandler(this.copyAllCurvesToClipboardOnThisSideToolStripMenuItem_Click);
 
				copyAllCurvesToClipboardMenuItem.Name = "copyAllCurvesToClipboardToolStripMenuItem";
				copyAllCurvesToClipboardMenuItem.Size = new System.Drawing.Size(209, 22);
				copyAllCurvesToClipboardMenuItem.Text = StringResource.strCopyAllCurvesToClipboards;
				copyAllCurvesToClipboardMenuItem.Click += new System.EventHandler(this.copyAllCurvesToClipboardToolStripMenuItem_Click);
			}

			/// <summary>
			/// Each click handler raises its event only when it has a subscriber. Legend subscribes
			/// through eventContainer in InitializeLegendPanels.
			/// </summary>
			private void deleteCurveToolStripMenuItem_Click(object sender, System.EventArgs e)
			{
				if (DeleteCurve != null)
				{
					DeleteCurve(this, new BriteMex.Plugin.EventArgs<int>(curveIndex));
				}
			}

			private void deleteCurveInBothSidesToolStripMenuItem_Click(object sender, System.EventArgs e)
			{
				if (DeleteCurveInBothSides != null)
				{
					DeleteCurveInBothSides(this, new BriteMex.Plugin.EventArgs<int>(curveIndex));
				}
			}

			private void deleteAllCurvesToolStripMenuItem_Click(object sender, System.EventArgs e)
			{
				if (DeleteAllCurves != null)
				{
					DeleteAllCurves(this, new BriteMex.Plugin.EventArgs<int>(curveIndex));
				}
			}

			private void deleteAllCurvesOnThisSideToolStripMenuItem_Click(object sender, System.EventArgs e)
			{
				if (DeleteAllCurvesOnThisSide != null)
				{
					DeleteAllCurvesOnThisSide(this, new BriteMex.Plugin.EventArgs<int>(curveIndex));
				}
			}

			private void copyCurveToClipboardToolStripMenuItem_Click(object sender, System.EventArgs e)
			{
				if (CopyCurveToClipboard != null)
				{
					CopyCurveToClipboard(this, new BriteMex.Plugin.EventArgs<int>(curveIndex));
				}
			}

			private void copyCurveToClipboardInBothSidesToolStripMenuItem_Click(object sender, System.EventArgs e)
			{
				if (CopyCurveToClipboardInBothSides != null)
				{
					CopyCurveToClipboardInBothSides(this, new BriteMex.Plugin.EventArgs<int>(curveIndex));
				}
			}

			private void copyAllCurvesToClipboardToolStripMenuItem_Click(object sender, System.EventArgs e)
			{
				if (CopyAllCurvesToClipboard != null)
				{
					CopyAllCurvesToClipboard(this, new BriteMex.Plugin.EventArgs<int>(curveIndex));
				}
			}

			private void copyAllCurvesToClipboardOnThisSideToolStripMenuItem_Click(object sender, System.EventArgs e)
			{
				if (CopyAllCurvesToClipboardOnThisSide != null)
				{
					CopyAllCurvesToClipboardOnThisSide(this, new BriteMex.Plugin.EventArgs<int>(curveIndex));
				}
			}
		}

		/// <summary>
		/// RECD version of the line menu, with delete, delete on both sides, swap and copy to the
		/// other ear. Like the generic menu, it reports the line index given at construction.
		/// </summary>
		public class ContextMenuRecd : ContextMenuStrip
		{
			int curveIndex;

			public event EventHandler<BriteMex.Plugin.EventArgs<int>> DeleteCurve;
			public event EventHandler<BriteMex.Plugin.EventArgs<int>> DeleteCurveInBothSides;
			public event EventHandler<BriteMex.Plugin.EventArgs<int>> SwapRECDCurve;
			public event EventHandler<BriteMex.Plugin.EventArgs<int>> CopyRECDCurveToOtherEar;

			/// <summary>
			/// The line index has to be set before the menu items exist, since every click reports
			/// it.
			/// </summary>
			public ContextMenuRecd(int curveIndex)
			{
				this.curveIndex = curveIndex;
				this.InitializeComponent();
			}

			private void deleteCurveToolStripMenuItem_Click(object sender, System.EventArgs e)
			{
				if (DeleteCurve != null)
				{
					DeleteCurve(this, new BriteMex.Plugin.EventArgs<int>(curveIndex));
				}
			}

			private void deleteCurveInBothSidesToolStripMenuItem_Click(object sender, System.EventArgs e)
			{
				if (DeleteCurveInBothSides != null)
				{
					DeleteCurveInBothSides(this, new BriteMex.Plugin.EventArgs<int>(curveIndex));
				}
			}

			private void swapRECDCurveToolStripMenuItem_Click(object sender, System.EventArgs e)
			{
				if (SwapRECDCurve != null)
				{
					SwapRECDCurve(this, new BriteMex.Plugin.EventArgs<int>(curveIndex));
				}
			}

			private void copyRECDCurveToOtherEarToolStripMenuItem_Click(object sender, System.EventArgs e)
			{
				if (CopyRECDCurveToOtherEar != null)
				{
					CopyRECDCurveToOtherEar(this, new BriteMex.Plugin.EventArgs<int>(curveIndex));
				}
			}

			private void InitializeComponent()
			{
				ToolStripMenuItem deleteCurveMenuItem = new ToolStripMenuItem();
				ToolStripMenuItem deleteCurveInBothSidesMenuItem = new ToolStripMenuItem();
				ToolStripMenuItem swapRECDCurveMenuItem = new ToolStripMenuItem();
				ToolStripMenuItem copyRECDCurveToOtherEarMenuItem = new ToolStripMenuItem();
				this.Items.AddRange(new ToolStripItem[]
				{
					deleteCurveMenuItem,
					deleteCurveInBothSidesMenuItem,
					swapRECDCurveMenuItem,
					copyRECDCurveToOtherEarMenuItem
				});
				this.Name = "contextMenuRecdStrip";
				this.Size = new System.Drawing.Size(210, 70);

				deleteCurveMenuItem.Name = "deleteCurveToolStripMenuItem";
				deleteCurveMenuItem.Size = new System.Drawing.Size(209, 22);
				deleteCurveMenuItem.Text = StringResource.strDeleteCurve;
				deleteCurveMenuItem.Click += new System.EventHandler(this.deleteCurveToolStripMenuItem_Click);

				deleteCurveInBothSidesMenuItem.Name = "deleteCurveInBothSidesToolStripMenuItem";
				deleteCurveInBothSidesMenuItem.Size = new System.Drawing.Size(209, 22);
				deleteCurveInBothSidesMenuItem.Text = StringResource.strDeleteCurveBothSides;
				deleteCurveInBothSidesMenuItem.Click += new System.EventHandler(this.deleteCurveInBothSidesToolStripMenuItem_Click);

				swapRECDCurveMenuItem.Name = "swapRECDCurveToolStripMenuItemToolStripMenuItem";
				swapRECDCurveMenuItem.Size = new System.Drawing.Size(209, 22);
				swapRECDCurveMenuItem.Text = StringResource.strswapRECDCurve;
				swapRECDCurveMenuItem.Click += new System.EventHandler(this.swapRECDCurveToolStripMenuItem_Click);

				copyRECDCurveToOtherEarMenuItem.Name = "copyRECDCurveToOtherEarToolStripMenuItem";
				copyRECDCurveToOtherEarMenuItem.Size = new System.Drawing.Size(209, 22);
				copyRECDCurveToOtherEarMenuItem.Text = StringResource.strcopyRECDCurveToOtherEar;
				copyRECDCurveToOtherEarMenuItem.Click += new System.EventHandler(this.copyRECDCurveToOtherEarToolStripMenuItem_Click);
			}
		}
		#endregion context menu

		/// <summary>
		/// Each contextMenu_ handler re-raises the menu's event as the same-named Legend event,
		/// with the line index turned into a curve index by GetCurveId.
		/// </summary>
		private void contextMenu_SwapRECDCurve(object sender, Plugin.EventArgs<int> e)
		{
			if (SwapRECDCurve != null)
			{
				SwapRECDCurve(this, GetCurveId(e));
			}
		}

		private void contextMenu_CopyRECDCurveToOtherEar(object sender, Plugin.EventArgs<int> e)
		{
			if (CopyRECDCurveToOtherEar != null)
			{
				CopyRECDCurveToOtherEar(this, GetCurveId(e));
			}
		}

		private void contextMenu_DeleteCurveInBothSides(object sender, Plugin.EventArgs<int> e)
		{
			if (DeleteCurveInBothSides != null)
			{
				DeleteCurveInBothSides(this, GetCurveId(e));
			}
		}

		private void contextMenu_DeleteAllCurvesOnThisSide(object sender, Plugin.EventArgs<int> e)
		{
			if (DeleteAllCurvesOnThisSide != null)
			{
				DeleteAllCurvesOnThisSide(this, GetCurveId(e));
			}
		}

		private void contextMenu_DeleteCurve(object sender, Plugin.EventArgs<int> e)
		{
			if (DeleteCurve != null)
			{
				DeleteCurve(this, GetCurveId(e));
			}
		}

		private void contextMenu_DeleteAllCurves(object sender, Plugin.EventArgs<int> e)
		{
			if (DeleteAllCurves != null)
			{
				DeleteAllCurves(this, GetCurveId(e));
			}
		}

		private void contextMenu_CopyCurveToClipboardInBothSides(object sender, Plugin.EventArgs<int> e)
		{
			if (CopyCurveToClipboardInBothSides != null)
			{
				CopyCurveToClipboardInBothSides(this, GetCurveId(e));
			}
		}

		private void contextMenu_CopyAllCurvesToClipboardOnThisSide(object sender, Plugin.EventArgs<int> e)
		{
			if (this.CopyAllCurvesToClipboardOnThisSide != null)
			{
				this.CopyAllCurvesToClipboardOnThisSide(this, GetCurveId(e));
			}
		}

		private void contextMenu_CopyCurveToClipboard(object sender, Plugin.EventArgs<int> e)
		{
			if (CopyCurveToClipboard != null)
			{
				CopyCurveToClipboard(this, GetCurveId(e));
			}
		}

		private void contextMenu_CopyAllCurvesToClipboard(object sender, Plugin.EventArgs<int> e)
		{
			if (this.CopyAllCurvesToClipboard != null)
			{
				this.CopyAllCurvesToClipboard(this, GetCurveId(e));
			}
		}

		/// <summary>
		/// Curve-action events for the host. Their index is a curve index, not a legend line,
		/// whenever delta view is on.
		/// </summary>
		public event EventHandler<Plugin.EventArgs<int>> DeleteCurve;
		public event EventHandler<Plugin.EventArgs<int>> DeleteCurveInBothSides;
		public event EventHandler<Plugin.EventArgs<int>> DeleteAllCurvesOnThisSide;
		public event EventHandler<Plugin.EventArgs<int>> DeleteAllCurves;
		public event EventHandler<Plugin.EventArgs<int>> SwapRECDCurve;
		public event EventHandler<Plugin.EventArgs<int>> CopyRECDCurveToOtherEar;
		public event EventHandler<Plugin.EventArgs<int>> CopyCurveToClipboard;
		public event EventHandler<Plugin.EventArgs<int>> CopyCurveToClipboardInBothSides;
		public event EventHandler<Plugin.EventArgs<int>> CopyAllCurvesToClipboardOnThisSide;
		public event EventHandler<Plugin.EventArgs<int>> CopyAllCurvesToClipboard;

		/// <summary>
		/// Keeps the Legend's height equal to whichever panel is current.
		/// </summary>
		private void legendPanel_SizeChanged(object sender, EventArgs e)
		{
			this.Height = LegendPanel.Height;
		}

		private Plugin.EventArgs<int> GetCurveId(BriteMex.Plugin.EventArgs<int> e)
		{
			if (DeltaView)
			{
				return new BriteMex.Plugin.EventArgs<int>(e.Value * 2);
			}
			return e;
		}

		/// <summary>
		/// Forwards a line click unchanged. In delta view the value stays a line index, not a curve
		/// index.
		/// </summary>
		private void panel_LegendLineClick(object sender, BriteMex.Plugin.EventArgs<int> e)
		{
			if (this.LegendLineClick != null)
			{
				this.LegendLineClick(this, new BriteMex.Plugin.EventArgs<int>(e.Value));
			}
		}
	}
}
