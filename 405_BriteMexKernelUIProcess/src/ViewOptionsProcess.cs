using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using BriteMex.Kernel.Logic.PluginManager;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Kernel.Data.Types;
using BriteMex.Plugin;

using BriteMex.Diagnostics;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BriteMex.Kernel.UI.Process
{
    /// <summary>
    /// A cooperating class that handles calls to show or hide the
    /// OptionsFormEx.  This encapsulates the code needed to show the
    /// OptionsFormEx so that when more than one FormMain is open, they
    /// can all access what is basically a global singleton.
    /// </summary>
    internal class ViewOptionsProcess : IDisposable
    {
        #region Instance data

        internal OptionsFormEx frmOptions;

        /// <summary>
        /// Service from the call that created the current form; the close and position handlers use
        /// it.
        /// </summary>
        ServiceInterface service;

        /// <summary>
        /// Result of the last closed dialog; it stays DialogResult.None until a form has been
        /// closed.
        /// </summary>
        DialogResult dialogResult;

        #endregion

        #region Public Methods

        public DialogResult DialogResult
        {
            get { return dialogResult; }
        }

        /// <summary>
        /// Prepare the options dialog to be shown.
        /// </summary>
        /// <param name="service">Service providing plugins and options.</param>
        /// <param name="activeTestModalityTypeName">Type name of the active test
        /// modality, used to select the initial node.</param>
        internal Form PrepareShowByType(ServiceInterface service, string activeTestModalityTypeName)
        {
            // The form is built once and reused while open; later calls skip this block, so the
            // service passed then is ignored and only the initial node is reselected.
            if (frmOptions == null)
            {
                this.service = service;

                // Now load the available plugins into the Combobox converter 
                TMComboboxConverter.Initialize(service.Plugins);

                TreeNode[] nodes = Process.GetTreeNodes(service.Plugins, service.OptionsDialogConfiguration);

                frmOptions = new OptionsFormEx(service,
                    ResourceStrings.strOptions,
                    ResourceStrings.OptionsFileOpenFilter,
                    ResourceStrings.OptionsFileSaveFilter);
                
                // The resource name is resolved against this type's namespace in its own assembly.
                Bitmap bitmap = new Bitmap(this.GetType(), "res.float_measure_set_16x16.png");
                frmOptions.Icon = Icon.FromHandle(bitmap.GetHicon());

                frmOptions.TreeNodes.AddRange(nodes);
                frmOptions.FormClosed += new FormClosedEventHandler(frmOptions_FormClosed);
                frmOptions.Selected += new SelectEventHandler(frmOptions_Selected);

                service.Options.OptionsNameChanged += Options_OptionsNameChanged;
                // Saved bounds are applied on Load, not at construction, so they replace the
                // position the form gets when first shown.
                frmOptions.Load += frmOptions_Load;
            }

            // Runs on every call, so a reused form moves to the node for the current test
            // modality.
            SelectInitialNodeByType(service, activeTestModalityTypeName);
            return frmOptions;
        }

        private void SelectInitialNodeByType(ServiceInterface service, string activeTestModalityTypeName)
        {
            // Select the initial node
            TestModality initialTestModality = 
                service.Plugins.FindTestModalityByType(activeTestModalityTypeName);

            // Is there an active test modality?
            if(initialTestModality == null || initialTestModality.SettingsReference == null)
            {
                // No, default to the first settings in the tree
                frmOptions.SelectNodeByType(activeTestModalityTypeName);
            }
            else
            {
                // Get the modality settings connected to the active test modality
                PluginBase activeModalityPluginType =
                    service.Plugins.FindObjectByFullName(initialTestModality.SettingsReference);
                // Use the type of this settings to tell the options dialog
                // to show it initially.
                frmOptions.SelectNodeByType(activeModalityPluginType.TypeName);
            }
        }

        /// <summary>
        /// Event that fires when the frmOptions window is closed.  Used to
        /// reset frmOptions to null, because we're done with this form.
        /// </summary>
        /// <param name="sender">Not used.</param>
        /// <param name="e">Not used.</param>
        void frmOptions_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Each new form adds this handler again, so it is removed here to keep handlers from
            // piling up across open/close cycles.
            service.Options.OptionsNameChanged -= Options_OptionsNameChanged;
            // Position and result are read before Dispose, while the form is still usable.
            SaveFormPosition();
            dialogResult = frmOptions.DialogResult;
            frmOptions.Dispose();
            // Clearing the field makes the next PrepareShowByType build a fresh form.
            frmOptions = null;
        }

        void LoadFormPosition()
        {
            Rectangle originalBounds = frmOptions.Bounds;
            Rectangle boundsFromConfig = service.Options.OptionsFormPosition;
            frmOptions.Bounds = boundsFromConfig;

            // Screen.FromControl uses the form's new bounds, so this is the screen holding most of
            // the saved rectangle, or the nearest one.
            Rectangle parentDisplayBounds = Screen.FromControl(frmOptions).Bounds;

            // Make sure the new form boundaries are displayable, to avoid crashes when
            // they position the form off screen
            if (!boundsFromConfig.IntersectsWith(parentDisplayBounds))
            {
                frmOptions.Bounds = originalBounds;
            }
        }

        void SaveFormPosition()
        {
            service.Options.OptionsFormPosition = frmOptions.Bounds;
        }

        void frmOptions_Load(object sender, EventArgs e)
        {
            LoadFormPosition();
        }
        /// <summary>
        /// Register the selected object with the property grids.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ea"></param>
        void frmOptions_Selected(object sender, SelectedEventArgs ea)
        {
            // Listed failures are only logged as warnings, and the grids keep what they showed
            // before.
            try
            {
                object selectedObject = null;

                // The tag is tried as Plugin, then TestModality, then KernelOptions; any other tag
                // leaves both grids unchanged.
                BriteMex.Kernel.Data.Types.Plugin plugin = ea.TreeNode.Tag as BriteMex.Kernel.Data.Types.Plugin;

                if (plugin != null)
                {
                    selectedObject = plugin.Instance;
                }
                else
                {
                    TestModality testModality = ea.TreeNode.Tag as TestModality;
                    if (testModality != null)
                    {
                        selectedObject = testModality.Instance;
                    }
                    else
                    {
                        selectedObject = ea.TreeNode.Tag as KernelOptions;
                    }
                }

                if (selectedObject != null)
                {
                    // The selected object must implement both IViewOptions and
                    // IMeasurementSettings.
                    this.frmOptions.SelectedObjectLeft = ((IViewOptions)selectedObject).ViewOptions;
                    this.frmOptions.SelectedObjectRight=(((IMeasurementSettings)selectedObject).MeasurementSettings);


                }
            }
            catch (System.Reflection.TargetInvocationException tex)
            {
                // The property getters may be invoked through reflection, so the useful message is
                // on the inner exception.
                OdsTrace.Instance.WriteWarning(tex.InnerException.Message);
            }
            catch (ArgumentException aex)
            {
                OdsTrace.Instance.WriteWarning(aex.Message);
            }
            catch (LicenseException lex)
            {
                OdsTrace.Instance.WriteWarning(lex.Message);
            }
        }

        /// <summary>
        /// Force the dialog to refresh all loaded plugins.
        /// </summary>
        /// <remarks>
        /// If the form has not been loaded, this function may be called while
        /// frmOptions is still null.  In that case, just display a debug statement:
        /// </remarks>
        public void RefreshDialog()
        {
            if (frmOptions != null)
            {
                frmOptions.RefreshDialog();
            }
            else
            {
                OdsTrace.Instance.WriteVerbose("frmOptions is null, bailing out.");
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// The standard .NET Dispose method.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Remove us from the garbage collector's queue, because we don't
            // need the system to dispose of us again (we just did it)
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {

            // After the form has closed, the field is already null and there is nothing to
            // dispose.
            if (disposing && frmOptions != null)
            {
                frmOptions.Dispose();
                frmOptions = null;
            }
        }

        #endregion

        private void Options_OptionsNameChanged(object sender, EventArgs e)
        {
            // A name change may arrive while no form exists.
            if(frmOptions != null)
            {
                frmOptions.UpdateTitle();
            }
        }
    }
}
