using System.Collections.Generic;
using System.Windows.Forms;
using BriteMex.Diagnostics;
using BriteMex.GuiTools;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using System.Linq;

namespace BriteMex.Plugin.Aud.UI
{
   /// <summary>
   /// Class that contains views to be presented in the View form
   /// </summary>
    public abstract class UserViewBoxContainer : System.IDisposable, IUpdateControl
    {
        #region Variables
        /// <summary>
        /// A collection of user views.
        /// </summary>
        protected List<IUserViewBox> UserViewList;
        /// <summary>
        /// The most recently used client size of the isplay form.
        /// </summary>
        protected System.Drawing.Size ClientSize;
        /// <summary>
        /// Indicates if the number of boxes in UserViewList has changed since last call to UpdateViews.
        /// </summary>
        protected bool NumberOfBoxesChanged;
        protected IConfiguration Config;
        #endregion

        #region Events
        /// <summary>
        /// Re-raises the Command of every box added through UpdateBoxObject, with this container as
        /// sender.
        /// </summary>
        public event System.EventHandler<CommandEventArgs> Command;
        #endregion

        #region Constructors
        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="config">
        /// The IConfiguration object that should be passed by the factory. 
        /// It is the general configuration object for the application.
        /// </param>
        protected UserViewBoxContainer(IConfiguration config)
        {
            Config = config;
            ClientSize = new System.Drawing.Size();
            NumberOfBoxesChanged = false;
            UserViewList = new List<IUserViewBox>();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Remove from list (and dispose) of boxes by type of box.
        /// </summary>
        /// <param name="obj">The type of UserViewBox object to remove.</param>
        protected void UserViewBoxListRemoveBox(System.Type obj)
        {
            // Removes only the first box whose exact type matches; subclasses do not match. The
            // break is required because removing from the list invalidates the foreach enumerator.
            foreach (UserViewBox uvb in UserViewList)
            {
                if (uvb.GetType() == obj)
                {
                    // The handler is unhooked before disposal so the removed box no longer holds a
                    // reference to this container.
                    uvb.Command -= new System.EventHandler<CommandEventArgs>(this.userViewBox_Command);
                    UserViewList.Remove(uvb);
                    uvb.Dispose();
                    break;
                }
            }
        }

        /// <summary>
        /// Handle for Event boxs and left its contains.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">The event arguments.</param>
        private void userViewBox_Command(object sender, CommandEventArgs e)
        {
            // With no subscriber the command is dropped and only a warning is logged.
            if (Command != null)
            {
                Command(this, e);
            }
            else
            {
                OdsTrace.Instance.WriteWarning("UserViewBox.userViwBox_Command says: No-one is listening for the Command event!");
            }
        }

        protected object UserViewBoxListGetBox(System.Type obj)
        {
            foreach (UserViewBox uvb in UserViewList)
            {
                if (uvb.GetType() == obj)
                {
                    return uvb;
                }
            }
            return null;
        }

        /// <summary>
        /// uvb must also implement IUserViewBox or the cast throws. Adding the same box twice
        /// forwards each of its commands twice.
        /// </summary>
        protected void UpdateBoxObject(IUserView uvb)
        {
            UserViewBoxList.Add((IUserViewBox)uvb);
            uvb.Command += new System.EventHandler<CommandEventArgs>(this.userViewBox_Command);
        }

        /// <summary>
        /// Return true if the userViewBox list contains a box of type obj.
        /// </summary>
        protected bool UserViewBoxListContainsBox(System.Type obj)
        {
            foreach (UserViewBox uvb in UserViewList)
            {
                if (uvb.GetType() == obj)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Every control in the panel must be a UserViewBox, otherwise the foreach cast throws.
        /// </summary>
        protected bool PanelContainsBox(System.Type obj, Panel panel)
        {
            foreach (UserViewBox uvb in panel.Controls)
            {
                if (uvb.GetType() == obj)
                {
                    return true;
                }
            }
            return false;
        }

        public UserViewBox GetViewBox(System.Type type)
        {
            foreach (UserViewBox uvb in UserViewBoxList)
            {
                if (uvb.GetType() == type)
                {
                    return uvb;
                }
            }
            return null;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Get the list of user views.
        /// </summary>
        public List<IUserViewBox> UserViewBoxList
        {
            get { return this.UserViewList; }
        }
        #endregion

        #region Interface Implementations
        /// <summary>
        /// Updates the views in the UserViewList.
        /// </summary>
        /// <param name="audiogram">Measurement result to be shown in the UserViewBoxContainer.</param>
        public void UpdateViews(IAudioMeasurement audiogram)
        {
            foreach (IUserView uvb in UserViewList)
            {
                if (uvb != null)
                {
                    uvb.UpdateControl(audiogram);
                }
            }
        }

        ///Called when the display form sets the configuration
        public bool Initialized { get; set; }

        /// <summary>
        /// Test to update UserViews due to config change.
        /// </summary>
        public void UpdateControl(IConfiguration config)
        {
            // Boxes are created only once the display form has set Initialized. This runs before
            // the loop so that new boxes also receive the config.
            if(Initialized)
                ManageBoxCreation();
            foreach (UserViewBox uvb in UserViewList)
            {
                if (uvb!=null)
                {
                    uvb.UpdateControl(config);
                }
            }
        }

        /// <summary>
        /// Test to update UserViews due to config change.
        /// </summary>
        public void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            foreach (IUserView uvb in UserViewList)
            {
                if (uvb != null)
                {
                    ((IUpdateControl)uvb).UpdateControl(measSettings, deltaMeasSettings);
                }
            }
        }

        /// <summary>
        /// Called only from UpdateControl(IConfiguration), and only when Initialized is true.
        /// </summary>
        protected abstract void ManageBoxCreation();
        #endregion

        #region IDisposable
        /// <summary>
        /// Boxes are not disposed here; only UserViewBoxListRemoveBox disposes a box.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion
    }
}
