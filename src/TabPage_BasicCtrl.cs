/*
 * A base WinForms user control for a plug-in's tab pages. It keeps a reference to the owning
 * module and passes on the module's active multi-sequence and that sequence's device manager,
 * returning null when either is missing. DisplayUpdateControls moves the refresh onto the UI
 * thread. The worker then refreshes every direct child that implements ITabPage_BasicCtrl before
 * raising DisplayUpdate, so nested pages refresh depth-first. The four device-manager handlers
 * only trigger that refresh, and the selection events are raised through protected virtual On
 * methods.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


using Zallevia.FCT.PlugInImplementation.SBOX_M.Base;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M
{
	public class TabPage_BasicCtrl : System.Windows.Forms.UserControl, ITabPage_BasicCtrl
	{
		protected PlugInModule_SBOX_M		m_oPlugInModule = null;
        protected bool m_bIsSelected = false;

		#region

        #region M: Display
        private EventHandler aSelectedIndexChanged = null;
        private EventHandler aTabPageSelected = null;
        private EventHandler aTabPageDeSelected = null;
        private EventHandler aDisplayUpdate = null;
        #endregion

        #endregion

        #region C'Tors / Dtor / Init
        private System.ComponentModel.Container components = null;


        /// <summary>
        /// Leaves m_oPlugInModule null, so ActiveMultiSequenz and ActiveDeviceManager return null
        /// and no help support is registered.
        /// </summary>
        public TabPage_BasicCtrl()
        {
            InitializeComponent();
        }
        public TabPage_BasicCtrl(PlugInModule_SBOX_M oPlugInModule)
		{
            // Checked before anything else, so no field is set and InitializeComponent does not
            // run for a null module.
            if (oPlugInModule == null)
                throw new System.ArgumentNullException("PlugInModule_SBOX_M oPlugInModule", "TabPage_BasicCtrl(): Contructor was called with null reference");

            // Remember owning module
			m_oPlugInModule = oPlugInModule;
						
			InitializeComponent();
			// Runs after InitializeComponent, so the control is fully built when it is handed to
			// the module.
			m_oPlugInModule.AddHelpSupport(this);
		}
		~TabPage_BasicCtrl()
		{
			// The finalizer calls Dispose(false), so managed components are not touched from the
			// finalizer thread.
			this.Dispose(false);
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
            base.Dispose(disposing);
            // Cleared after base disposal, so the Active properties return null on a disposed page
            // instead of reaching the module.
            m_oPlugInModule = null;
		}
		#endregion

        #region M:Windows Form Designer generated code
        private void InitializeComponent()
		{
			// 
			// TabPage_BasicCtrl
			// 
			this.Name = "TabPage_BasicCtrl";
			this.Size = new System.Drawing.Size(232, 128);
		}
		#endregion

		#region M: Properties
		public PlugInModule_SBOX_M PlugInModule
		{
			get
			{
				return m_oPlugInModule;
			}
		}
		#endregion

		#region M: Persistency
        public virtual void LoadPreferences(string strFamilyPath)
		{
        }
		public virtual void SavePreferences(string strFamilyPath)
		{
		}
		#endregion

        #region M: Active Multiseqeunz/Network
        public MultiSequenz ActiveMultiSequenz
        {
            get
            {
                if (m_oPlugInModule == null)
                    return null;
                else
                    return m_oPlugInModule.ActiveMultiSequenz;
            }
        }
        /// <summary>
        /// Two null checks in turn: with no module, or a module whose ActiveMultiSequenz is null,
        /// the result is null rather than an exception.
        /// </summary>
        public DeviceManager ActiveDeviceManager
        {
            get
            {
                if (m_oPlugInModule == null)
                    return null;
                else if (m_oPlugInModule.ActiveMultiSequenz == null)
                    return null;
                else
                    return m_oPlugInModule.ActiveMultiSequenz.DeviceManager;
            }
        }
        #endregion

        #region M: Display

        public virtual void DisplayUpdateControls()
        {
            // Invoke is synchronous, so a caller on another thread blocks until the whole
            // recursive refresh has finished on the UI thread.
            if (this.InvokeRequired)
                this.Invoke(new MethodInvoker(DisplayUpdateControls_Worker));
            else
                DisplayUpdateControls_Worker();
        }
        protected void DisplayUpdateControls_Worker()
        {
            // Only direct children are visited, and the count is read once. A page nested inside a
            // plain container control is not refreshed by this loop.
            int iNumCtrls = this.Controls.Count;
            for (int iIndex = 0; iIndex < iNumCtrls; iIndex++)
            {
                ITabPage_BasicCtrl oTabPageBasicCtrl = this.Controls[iIndex] as ITabPage_BasicCtrl;
                if (oTabPageBasicCtrl != null)
                    oTabPageBasicCtrl.DisplayUpdateControls();
            }
           
            // raise event
            if (aDisplayUpdate != null)
                aDisplayUpdate(this, null);
        }
        public event EventHandler DisplayUpdate
        {
            add { aDisplayUpdate += value; }
            remove { aDisplayUpdate -= value; }
        }

        #endregion

        #region M: DeviceManagerConnection Event Handling
        /// <summary>
        /// Every network notification leads to the same full refresh. Because DisplayUpdateControls
        /// marshals itself, these handlers may be called from a non-UI thread.
        /// </summary>
        public virtual void OnNetworkStateChanged(object sender, DeviceManager_EventArgs e)
        {
            DisplayUpdateControls();
        }
        public virtual void OnDeviceAddedToNetwork(object sender, DeviceManager_EventArgs e)
        {
            DisplayUpdateControls();
        }
        public virtual void OnNetworkListChanged(object sender, DeviceManager_EventArgs e)
        {
            DisplayUpdateControls();
        }
        public virtual void OnDeviceRemovedFromNetwork(object sender, DeviceManager_EventArgs e)
        {
            DisplayUpdateControls();
        }
        #endregion

        #region Events

        public event EventHandler SelectedIndexChanged
        {
            add { aSelectedIndexChanged += value; }
            remove { aSelectedIndexChanged -= value; }
        }

        public event EventHandler TabPageSelected
        {
            add { aTabPageSelected += value; }
            remove { aTabPageSelected -= value; }
        }
        public event EventHandler TabPageDeSelected
        {
            add { aTabPageDeSelected += value; }
            remove { aTabPageDeSelected -= value; }
        }
        #endregion

        #region M:Eventhandler

        /// <summary>
        /// Passes on the caller's sender and arguments rather than this, so subscribers see the
        /// original source of the change.
        /// </summary>
        protected virtual void OnSelectedIndexChanged(object sender, EventArgs e)
        {
			if (aSelectedIndexChanged != null)
				aSelectedIndexChanged(sender, e);
        }

        protected virtual void OnTabPageSelected(object sender, EventArgs e)
        {
			if (aTabPageSelected != null)
				aTabPageSelected(sender, e);
        }

        protected virtual void OnTabPageDeSelected(object sender, EventArgs e)
        {
			if (aTabPageDeSelected != null)
				aTabPageDeSelected(sender, e);
        }
        #endregion
	}
}
