/*
 * Shows one panel of device controls for the plug-in, switching between a live panel and a player
 * panel depending on which tab the tab manager has selected. Device-network, tab-selection and
 * archive events all lead into DisplayUpdateControls, which is the single refresh path. It checks
 * which tab is selected and brings the matching panel's children in line with the current devices
 * or sequence through HandleLiveControls or HandleRecordControls. It then shows only that panel
 * and lays out its children in a grid with PlaceControlsInPanel. Event sources are cached in
 * fields when subscribed, so RemoveEventHandlers and Dispose can detach from exactly those
 * instances.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Base;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M
{
	/// <summary>
	/// m_oPlugInModule, PlugInModule and ActiveDeviceManager are not declared in this non-partial
	/// class, so they come from TabPage_BasicCtrl.
	/// </summary>
	public class OutputPage: TabPage_BasicCtrl
	{

		/// <summary>
		/// Holds one IDevice_LiveCtrl per device of the active device manager;
		/// DisplayUpdateControls shows it whenever no archive tab is selected.
		/// </summary>
		private System.Windows.Forms.Panel m_oPnlLiveCtrls_AllDevices;
		/// <summary>
		/// Holds one IDevice_PlayerCtrl per device of the selected multi sequence; it shares the
		/// page area with the live panel (both fill-docked), and only one of the two is shown at a
		/// time.
		/// </summary>
		private System.Windows.Forms.Panel m_oPnlRecordCtrls_AllDevices;

		private System.ComponentModel.Container components = null;
    /// <summary>
    /// Set at the start of Dispose so that any DisplayUpdateControls call arriving during or after
    /// teardown returns at once.
    /// </summary>
    protected bool m_bIsDisposed = false;
    /// <summary>
    /// The device manager the handlers were attached to, kept because ActiveDeviceManager may
    /// return a different instance by the time the handlers must be removed.
    /// </summary>
    private DeviceManager m_oDeviceManager_UsedForEvents = null;
    /// <summary>
    /// The tab manager whose selection events are subscribed; cleared by RemoveEventHandlers after
    /// detaching.
    /// </summary>
    private TabCtrl_Manager m_oTabCtrl_Manager_UsedForEvents = null;
    /// <summary>
    /// The archive whose SelectedMultiSequenzChanged event is subscribed; replaced when the module
    /// reports MultiSequenzArchiveChanged.
    /// </summary>
    private MultiSequenzList m_oMultiSequenzArchive_UsedForEvents = null;
    /// <summary>
    /// The sequence whose DisplayRecordData event the current player controls listen to;
    /// HandleRecordControls compares it with the newly selected sequence to decide whether to move
    /// those subscriptions.
    /// </summary>
    private MultiSequenz m_oMultiSequenz_UsedForRecordCtrls = null;

		//-----------------------------------------------------------------------
		//	Constructor
		//	-----------
		//
		//	Parameter
		//	---------
		//	PlugInModule_SBOX_M oPlugInModule:
		//		The used plugin manager.
		//
		public OutputPage(PlugInModule_SBOX_M oPlugInModule)
		{
			// A null module is rejected before anything else, because help support, language
			// events and every later refresh go through it.
			if (oPlugInModule==null)
				throw new ArgumentNullException("PlugInModule_SBOX_M oPlugInModule", "OutputPage(): Contructor was called with null reference");
			// Stored before InitializeComponent and AddEventHandlers, which read it through the
			// inherited properties.
			m_oPlugInModule = oPlugInModule;
			//---------------------------------
			//Required for designer support
			//-----------------------------
			InitializeComponent();

			//-----------------------
			//Basic page components
			//---------------------
			this.Dock = System.Windows.Forms.DockStyle.Fill;

			//------------------------------
			//Addhelp support and language
			//----------------------------
			m_oPlugInModule.AddHelpSupport(this);
			// Detached again in Dispose while the module reference is still set.
			m_oPlugInModule.LanguageChanged += new System.EventHandler(this.OnLanguageChanged);
			Translate();

			//------------------------------
			//Add event handlers
			//----------------------------
			AddEventHandlers();

		}
		//-----------------------------------------------------------------------
		//	Dekonstruktor
		//	-------------
		//
		~OutputPage()
		{
			// Runs the disposal path so handlers held by the module, managers and archive are
			// detached, and only then drops the module reference that Dispose needs for detaching
			// LanguageChanged.
			Dispose();
            this.m_oPlugInModule = null;
		}
		//-----------------------------------------------------------------------
		//	Dispose
		//	-------
		//
		protected override void Dispose(bool disposing)
		{
			// Removes all Event handlers
			m_bIsDisposed = true;
			// External subscriptions go first so no device or tab event can start a refresh while
			// child controls are being torn down.
			RemoveEventHandlers();

			// Remove handler from m_oPlugInModule
			if (m_oPlugInModule!=null)
			  m_oPlugInModule.LanguageChanged -= new System.EventHandler(this.OnLanguageChanged);

			// Only children implementing IDevice_LiveCtrl are removed and disposed; other children
			// of the panel stay in place.
			if (this.m_oPnlLiveCtrls_AllDevices!=null)
			{
				// Walks backwards because Remove shifts later indexes down; with 3 controls,
				// removing index 2, then 1, then 0 never skips an element.
				for (int iCountIndex=this.m_oPnlLiveCtrls_AllDevices.Controls.Count-1; iCountIndex>=0; iCountIndex--)
				{
					Control oControlNeu = this.m_oPnlLiveCtrls_AllDevices.Controls[iCountIndex];
					if (oControlNeu!=null)
						if (oControlNeu is IDevice_LiveCtrl)
						{
							this.m_oPnlLiveCtrls_AllDevices.Controls.Remove(oControlNeu);
							oControlNeu.Hide();
							oControlNeu.Dispose();
							oControlNeu.Parent = null;
						}
				}
			}

			// Same backward teardown for the player panel, limited to IDevice_PlayerCtrl children.
			if (this.m_oPnlRecordCtrls_AllDevices!=null)
			{
				for (int iCountIndex=this.m_oPnlRecordCtrls_AllDevices.Controls.Count-1; iCountIndex>=0; iCountIndex--)
				{
					Control oControlNeu = this.m_oPnlRecordCtrls_AllDevices.Controls[iCountIndex];
					if (oControlNeu!=null)
						if (oControlNeu is IDevice_PlayerCtrl)
						{
							this.m_oPnlRecordCtrls_AllDevices.Controls.Remove(oControlNeu);
							oControlNeu.Hide();
							oControlNeu.Dispose();
							oControlNeu.Parent = null;
						}
				}
			}

			// The designer container is disposed only on an explicit Dispose call, not when
			// disposing is false.
			if (disposing)
				if (components!=null)
					components.Dispose();

			// Base cleanup runs last, after this page's own children and subscriptions are gone.
			base.Dispose (disposing);
		}
 
		//-----------------------------------------------------------------------
		//	InitializeComponent
		//	-------------------
		//
		//	Description
		//	-----------
		//	Required method for designer support.
		//	Do not use the code editor to modify the contents
		//	of this method.
		//
		private void InitializeComponent()
		{

			this.m_oPnlLiveCtrls_AllDevices = new System.Windows.Forms.Panel();
			this.m_oPnlRecordCtrls_AllDevices = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// m_oPnlLiveCtrls_AllDevices
			//
			this.m_oPnlLiveCtrls_AllDevices.AutoScroll = true;
			this.m_oPnlLiveCtrls_AllDevices.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oPnlLiveCtrls_AllDevices.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oPnlLiveCtrls_AllDevices.DockPadding.All = 5;
			this.m_oPnlLiveCtrls_AllDevices.Location = new System.Drawing.Point(0, 0);
			this.m_oPnlLiveCtrls_AllDevices.Name = "m_oPnlLiveCtrls_AllDevices";
			this.m_oPnlLiveCtrls_AllDevices.Size = new System.Drawing.Size(744, 336);
			this.m_oPnlLiveCtrls_AllDevices.TabIndex = 0;
			this.m_oPnlLiveCtrls_AllDevices.Paint += new System.Windows.Forms.PaintEventHandler(this.m_oPnlLiveCtrls_AllDevices_Paint);
			// 
			// m_oPnlRecordCtrls_AllDevices
			// 
			this.m_oPnlRecordCtrls_AllDevices.AutoScroll = true;
			this.m_oPnlRecordCtrls_AllDevices.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oPnlRecordCtrls_AllDevices.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oPnlRecordCtrls_AllDevices.DockPadding.All = 5;
			this.m_oPnlRecordCtrls_AllDevices.Location = new System.Drawing.Point(0, 0);
			this.m_oPnlRecordCtrls_AllDevices.Name = "m_oPnlRecordCtrls_AllDevices";
			this.m_oPnlRecordCtrls_AllDevices.Size = new System.Drawing.Size(744, 336);
			this.m_oPnlRecordCtrls_AllDevices.TabIndex = 1;
			// 
			// OutputPage
			// 
			this.Controls.Add(this.m_oPnlRecordCtrls_AllDevices);
			this.Controls.Add(this.m_oPnlLiveCtrls_AllDevices);
			this.Name = "OutputPage";
			this.Size = new System.Drawing.Size(744, 336);
			this.Resize += new System.EventHandler(this.OutputPageResize);
			this.Load += new System.EventHandler(this.OutputPageLoad);
			this.SizeChanged += new System.EventHandler(this.OutputPageSizeChanged);
			this.ResumeLayout(false);

		}
		#region Functions
		//-----------------------------------------------------------------------
		//	AddEventHandlers
		//	----------------
		//
		public void AddEventHandlers()
		{
			//------------------------------
			//Remove Event handlers
			//----------------------------
			RemoveEventHandlers();

      // RemoveEventHandlers has just run, so calling this method again does not stack duplicate
      // subscriptions; each source is captured into its field before subscribing.
      if (this.ActiveDeviceManager!=null)
      {
        this.m_oDeviceManager_UsedForEvents = this.ActiveDeviceManager;
        this.m_oDeviceManager_UsedForEvents.DeviceRemovedFromNetwork += new DeviceManagerEventHandler(this.OnDeviceRemovedFromNetwork);
        this.m_oDeviceManager_UsedForEvents.DeviceAddedToNetwork += new DeviceManagerEventHandler(this.OnDeviceAddedToNetwork);
        this.m_oDeviceManager_UsedForEvents.NetworkListChanged += new DeviceManagerEventHandler(this.OnNetworkListChanged);
      }
      // Both SelectedIndexChanged and SelectedOutputTabChanged route to the same handler, so
      // either kind of selection change triggers a refresh.
      if (this.TabCtrl_Manager!=null)
      {
        m_oTabCtrl_Manager_UsedForEvents = this.TabCtrl_Manager;
        m_oTabCtrl_Manager_UsedForEvents.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChanged);
        m_oTabCtrl_Manager_UsedForEvents.SelectedOutputTabChanged += new System.EventHandler(this.OnSelectedIndexChanged);
        m_oTabCtrl_Manager_UsedForEvents.OutputTabPageSelected += new System.EventHandler(this.OnTabPageSelected);
        m_oTabCtrl_Manager_UsedForEvents.OutputTabPageDeSelected += new System.EventHandler(this.OnTabPageDeSelected);
      }
      // MultiSequenzArchiveChanged is attached to the module itself, so a replaced archive can be
      // picked up through OnMultiSequenzArchiveChanged.
      if (this.PlugInModule!=null)
      {
        this.PlugInModule.MultiSequenzArchiveChanged += new EventHandler(this.OnMultiSequenzArchiveChanged);
        // With no archive yet, nothing is cached, and the archive handler is attached later when
        // the module reports a new archive.
        if (this.PlugInModule.MultiSequenzArchive!=null)
        {
          this.m_oMultiSequenzArchive_UsedForEvents = this.PlugInModule.MultiSequenzArchive;
          this.m_oMultiSequenzArchive_UsedForEvents.SelectedMultiSequenzChanged += new EventHandler(this.OnSelectedMultiSequenzChanged);
        }
      }
    }
    //-----------------------------------------------------------------------
    //	RemoveEventHandlers
    //	-------------------
    //
    public void RemoveEventHandlers()
    {
      // Detaches from the cached instances rather than the current properties, then clears each
      // field so a second call does nothing for that source.
      if (m_oDeviceManager_UsedForEvents!=null)
      {
        m_oDeviceManager_UsedForEvents.DeviceRemovedFromNetwork -= new DeviceManagerEventHandler(this.OnDeviceRemovedFromNetwork);
        m_oDeviceManager_UsedForEvents.DeviceAddedToNetwork -= new DeviceManagerEventHandler(this.OnDeviceAddedToNetwork);
        m_oDeviceManager_UsedForEvents.NetworkListChanged -= new DeviceManagerEventHandler(this.OnNetworkListChanged);
        m_oDeviceManager_UsedForEvents = null;
      }
      if (m_oTabCtrl_Manager_UsedForEvents!=null)
      {
        m_oTabCtrl_Manager_UsedForEvents.SelectedIndexChanged -= new System.EventHandler(this.OnSelectedIndexChanged);
        m_oTabCtrl_Manager_UsedForEvents.SelectedOutputTabChanged -= new System.EventHandler(this.OnSelectedIndexChanged);
        m_oTabCtrl_Manager_UsedForEvents.OutputTabPageSelected -= new System.EventHandler(this.OnTabPageSelected);
        m_oTabCtrl_Manager_UsedForEvents.OutputTabPageDeSelected -= new System.EventHandler(this.OnTabPageDeSelected);
        m_oTabCtrl_Manager_UsedForEvents = null;
      }
      // Removing a delegate that was never added leaves a C# event unchanged, so this runs even
      // when AddEventHandlers found no module.
      if (this.PlugInModule!=null)
        this.PlugInModule.MultiSequenzArchiveChanged -= new EventHandler(this.OnMultiSequenzArchiveChanged);
      if (this.m_oMultiSequenzArchive_UsedForEvents!=null)
      {
        this.m_oMultiSequenzArchive_UsedForEvents.SelectedMultiSequenzChanged -= new EventHandler(this.OnSelectedMultiSequenzChanged);
        this.m_oMultiSequenzArchive_UsedForEvents = null;
      }
    }
    //-----------------------------------------------------------------------
    //	OnLanguageChanged
    //	-----------------
    //
    public virtual void OnLanguageChanged(object sender, System.EventArgs e)
    {
      // Re-applies texts whenever the module raises LanguageChanged.
      this.Translate();
    }
    //-----------------------------------------------------------------------
    //	OnMultiSequenzArchiveChanged
    //	----------------
    //
    protected virtual void OnMultiSequenzArchiveChanged(object sender, System.EventArgs e)
    {
      // The old archive's SelectedMultiSequenzChanged handler is removed and the new archive is
      // subscribed; AddEventHandlers also reattaches all other sources.
      this.RemoveEventHandlers();
      this.AddEventHandlers();
    }
    //-----------------------------------------------------------------------
    //	Translate
    //	---------
    //
    protected void Translate()
    {
      if (this.PlugInModule!=null)
      {
      }
    }


    //-----------------------------------------------------------------------
    //	TabCtrl_Manager
    //	---------------
    //
    public TabCtrl_Manager TabCtrl_Manager
    {
      get
      {
        // Returns null when no module is set; every caller checks for null before using the
        // manager.
        if (this.PlugInModule!=null)
          return this.PlugInModule.TabCtrl_Manager;
        return null;
      }
    }

		/// <summary>
		/// Any device joining the network triggers a full refresh, which adds its live control.
		/// </summary>
		public override void OnDeviceAddedToNetwork(System.Object sender, DeviceManager_EventArgs e)
		{
			DisplayUpdateControls();
		}
    /// <summary>
    /// A changed network list is handled the same way as a single add or remove: a full refresh.
    /// </summary>
    public override void OnNetworkListChanged(System.Object sender, DeviceManager_EventArgs e)
    {
		  DisplayUpdateControls();
    }
    /// <summary>
    /// A removed device's live control is dropped by HandleLiveControls during the refresh.
    /// </summary>
    public override void OnDeviceRemovedFromNetwork(System.Object sender, DeviceManager_EventArgs e)
    {
      DisplayUpdateControls();
    }


		//-----------------------------------------------------------------------
		//	LoadPreferences
		//	---------------
		//
		//	Parameter
		//	---------
		//	string strFamilyPath
		//		Path to the common family files
		//		
		public override void LoadPreferences(string strFamilyPath)
		{
		}
		//-----------------------------------------------------------------------
		//	SavePreferences
		//	---------------
		//
		//	Parameter
		//	---------
		//	string strFamilyPath
		//		Path to the common family files
		//		
		public override void SavePreferences(string strFamilyPath)
		{
		}

		//-----------------------------------------------------------------------
		//	OnSelectedIndexChanged
		//	----------------------
		//
    protected override void OnSelectedIndexChanged(object sender, System.EventArgs e)
    {
      // The page is refreshed before the base class sees the change.
      this.DisplayUpdateControls();
      base.OnSelectedIndexChanged (sender, e);
    }
		//-----------------------------------------------------------------------
		//	OnTabPageSelected
		//	-----------------
		//
		protected override void OnTabPageSelected(System.Object sender, System.EventArgs e)
		{
			// Refreshes the page before base processing, so controls exist and are laid out when
			// the output tab becomes selected.
			DisplayUpdateControls();
			base.OnTabPageSelected (sender, e);
		}
		//-----------------------------------------------------------------------
		//	OnTabPageDeSelected
		//	-------------------
		//
		protected override void OnTabPageDeSelected(System.Object sender, System.EventArgs e)
		{
			// Deselection causes no refresh; it is only passed to the base class.
			base.OnTabPageDeSelected (sender, e);
		}
    //-----------------------------------------------------------------------
    //	OnSelectedMultiSequenzChanged
    //	-----------------------------
    //
    //	Parameter
    //	---------
    //	object sender
    //		The Sender of the event
    //	System.EventArgs e
    //		Additional event args.
    //
    protected virtual void OnSelectedMultiSequenzChanged(System.Object sender, System.EventArgs e)
    {
      // Raised by the cached archive; the refresh passes the new selection to
      // HandleRecordControls, which moves the player subscriptions.
      DisplayUpdateControls();
    }




    //-----------------------------------------------------------------------
    //	DisplayUpdateControls
    //	-------------------
    //
    public override void DisplayUpdateControls()
		{
			//--------------
			// Eigener Code:
			//--------------
			if (m_bIsDisposed) return ;
			// A hidden page does no work; OutputPageLoad and OnTabPageSelected refresh it again
			// when it is shown.
			if (!this.Visible) return ;
			if (this.PlugInModule==null) return ;
			if (this.TabCtrl_Manager==null) return ;
			// Stays false unless an archive tab is selected, in which case the player panel is
			// shown instead of the live panel.
			bool bMultiSequenzHandled = false;
      TabPage oSelectedTab = this.TabCtrl_Manager.SelectedTab;
			MultiSequenz oSelectedMultiSequenz = null;
      if (oSelectedTab!=null)
      {
        // Record mode is chosen for any TabPage_ArchiveRecord or for the archive manager tab
        // itself.
        if (oSelectedTab is TabPage_ArchiveRecord || oSelectedTab==this.TabCtrl_Manager.TabPage_ArchiveManager)
        {
          // With no archive the sequence stays null, yet record mode is still chosen, so
          // HandleRecordControls removes all player controls.
          if (PlugInModule.MultiSequenzArchive!=null)
            oSelectedMultiSequenz = PlugInModule.MultiSequenzArchive.SelectedMultiSequenz;
          bMultiSequenzHandled = true;
        }

      }


      if (bMultiSequenzHandled==true)
			{
				// Player controls are brought in line with the sequence before the panel switch,
				// so the panel is already populated when it is shown.
				this.HandleRecordControls(oSelectedMultiSequenz);
				if (this.m_oPnlLiveCtrls_AllDevices!=null)
				{
					// Live children are hidden one by one as well as through their panel; the else
					// branch makes them visible again.
					foreach(Control oControlNeu in m_oPnlLiveCtrls_AllDevices.Controls)
						oControlNeu.Visible = false;
					this.m_oPnlLiveCtrls_AllDevices.Hide();
				}
				if (this.m_oPnlRecordCtrls_AllDevices!=null)
				{
					// Show comes before UpdateRecordControls because that method returns early
					// while the panel is not visible.
					this.m_oPnlRecordCtrls_AllDevices.Show();
					this.UpdateRecordControls();
				}
			}
			else
			{
				// Live controls are synced even when the live panel field is null below, as
				// HandleLiveControls uses it directly.
				this.HandleLiveControls();
				if (this.m_oPnlLiveCtrls_AllDevices!=null)
				{
					// Shown before UpdateLiveControls for the same reason: that method skips an
					// invisible panel.
					this.m_oPnlLiveCtrls_AllDevices.Show();
					foreach(Control oControlNeu in m_oPnlLiveCtrls_AllDevices.Controls)
						oControlNeu.Visible = true;
					this.UpdateLiveControls();
				}
				if (this.m_oPnlRecordCtrls_AllDevices!=null)
					this.m_oPnlRecordCtrls_AllDevices.Hide();
			}

			// Layout runs after the visibility switch because SizeControls only places controls in
			// visible panels.
			this.SizeControls();

			// The base refresh runs last, after both panels are settled.
			base.DisplayUpdateControls();
		}

    //-----------------------------------------------------------------------
    //	UpdateLiveControls
    //	------------------
    //
    protected void UpdateLiveControls()
    {
      // Control.Visible is false while any parent is hidden, so nothing is refreshed for a page
      // that is not on screen.
      if (!this.m_oPnlLiveCtrls_AllDevices.Visible)
        return;

      int iCountIndex = 0;
      int iCount=0;

      iCount = this.m_oPnlLiveCtrls_AllDevices.Controls.Count;
      for (iCountIndex=0; iCountIndex<iCount; iCountIndex++)
      {
        // Children that do not implement IDevice_LiveCtrl are skipped.
        IDevice_LiveCtrl oLiveCtrlsOld = this.m_oPnlLiveCtrls_AllDevices.Controls[iCountIndex] as IDevice_LiveCtrl;
        if (oLiveCtrlsOld!=null)
          oLiveCtrlsOld.DisplayUpdateControls();
      }
    }
    //-----------------------------------------------------------------------
    //	UpdateRecordControls
    //	--------------------
    //
    protected void UpdateRecordControls()
    {
      // Returns early while the player panel or any parent is hidden.
      if (!this.m_oPnlRecordCtrls_AllDevices.Visible)
        return;

      int iCountIndex = 0;
      int iCount=0;

      iCount = this.m_oPnlRecordCtrls_AllDevices.Controls.Count;
      for (iCountIndex=0; iCountIndex<iCount; iCountIndex++)
      {
        // Only children of the player panel that also implement IDevice_RecordCtrl are refreshed
        // here.
        IDevice_RecordCtrl oRecordCtrlsOld = this.m_oPnlRecordCtrls_AllDevices.Controls[iCountIndex] as IDevice_RecordCtrl;
        if (oRecordCtrlsOld!=null)
          oRecordCtrlsOld.DisplayUpdateControls();
      }
    }
    //-----------------------------------------------------------------------
    //	HandleLiveControls
    //	------------------
    //
    protected void HandleLiveControls()
    {
      // Without a module or active device manager the live panel is left exactly as it is.
      if (this.PlugInModule==null)
        return;
      if (this.PlugInModule.ActiveDeviceManager==null)
        return;

      IDevice oDevice = null;
      int iDeviceCountIndex = 0;
      int iDeviceCount=0;
      int iControlCountIndex = 0;
      int iControlCount=0;

      // The first pass adds a control for each device that lacks one; the second pass removes
      // controls whose device has gone. Example: devices A and B, panel holding controls for A and
      // C, gives an added control for B and a disposed control for C.
      iDeviceCount = this.PlugInModule.ActiveDeviceManager.Count;
      for (iDeviceCountIndex=0; iDeviceCountIndex<iDeviceCount; iDeviceCountIndex++)
      {
        oDevice = this.PlugInModule.ActiveDeviceManager.DeviceFromIndex(iDeviceCountIndex);
        if (oDevice!=null)
        {
          bool bFoundIt = false;
          // Re-read for every device because the previous iteration may have added a control.
          iControlCount = this.m_oPnlLiveCtrls_AllDevices.Controls.Count;
          // The search stops at the first control whose Device is the same reference as this
          // device.
          for (iControlCountIndex=0; (iControlCountIndex<iControlCount && !bFoundIt); iControlCountIndex++)
          {
            Control oControlOld = this.m_oPnlLiveCtrls_AllDevices.Controls[iControlCountIndex];
            if (oControlOld!=null)
              if (oControlOld is IDevice_LiveCtrl)
                if (oDevice == ((IDevice_LiveCtrl)oControlOld).Device)
                  bFoundIt = true;
          }

          // Add if not found.
          if (!bFoundIt)
          {
            // The device creates its own live control; a null result leaves that device without
            // one.
            Control oControlNeu = oDevice.GetNewLiveCtrl();
            if (oControlNeu!=null)
            {
              // Guards against the device handing back a control that is already in this panel.
              if (!m_oPnlLiveCtrls_AllDevices.Controls.Contains(oControlNeu))
              {
                IDevice_LiveCtrl oLiveCtrlsNeu = oControlNeu as IDevice_LiveCtrl;
                if (oLiveCtrlsNeu!=null)
                  oLiveCtrlsNeu.DisplayStyle = Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.DisplayStyle.Standard;
                // Setting Parent already places the control in the panel's collection; the
                // following Add keeps it there.
                oControlNeu.Parent = this.m_oPnlLiveCtrls_AllDevices;
                m_oPnlLiveCtrls_AllDevices.Controls.Add(oControlNeu);
                oControlNeu.Show();
              }
            }
          }
        }
      }
      // Remove if the device was deleted from the device-list.
      for (iControlCountIndex=this.m_oPnlLiveCtrls_AllDevices.Controls.Count-1; iControlCountIndex>=0; iControlCountIndex--)
      {
        Control oControlOld = this.m_oPnlLiveCtrls_AllDevices.Controls[iControlCountIndex];
        if (oControlOld!=null)
          if (oControlOld is IDevice_LiveCtrl)
            if (-1 == this.PlugInModule.ActiveDeviceManager.IndexFromDevice(((IDevice_LiveCtrl)oControlOld).Device))
            {
              this.m_oPnlLiveCtrls_AllDevices.Controls.Remove(oControlOld);
              // The control is taken out of the panel, then hidden and disposed, and finally its
              // Parent is cleared.
              oControlOld.Hide();
              oControlOld.Dispose();
              oControlOld.Parent = null;
            }
      }
    }
    //-----------------------------------------------------------------------
    //	HandleRecordControls
    //	--------------------
    //
    //	Parameter
    //	---------
    //	MultiSequenz oSelectedMultiSequenz:
    //		Holds the multi sequenz to handle.
    //
    protected void HandleRecordControls(MultiSequenz oSelectedMultiSequenz)
    {
      // Existing player views are moved from the sequence they were subscribed to onto the
      // selected one.
      if (m_oMultiSequenz_UsedForRecordCtrls!=oSelectedMultiSequenz)
      {
        // Every existing player control is unsubscribed from the old sequence and subscribed to
        // the new one, so each one listens to only one sequence.
        foreach (Control oControl in this.m_oPnlRecordCtrls_AllDevices.Controls)
        {
          IDevice_PlayerCtrl oPlayerCtrl = oControl as IDevice_PlayerCtrl;
          if (oPlayerCtrl==null) continue;
          if (m_oMultiSequenz_UsedForRecordCtrls!=null)
            m_oMultiSequenz_UsedForRecordCtrls.DisplayRecordData -= new DisplayData(oPlayerCtrl.OnDisplayRecordData);
          if (oSelectedMultiSequenz!=null)
            oSelectedMultiSequenz.DisplayRecordData += new DisplayData(oPlayerCtrl.OnDisplayRecordData);
        }
        // Recorded even when null, so a later non-null selection is seen as a change.
        m_oMultiSequenz_UsedForRecordCtrls = oSelectedMultiSequenz;
      }
      // No selected sequence means no player views. Their DisplayRecordData handlers were
      // unsubscribed above.
      if (oSelectedMultiSequenz==null)
      {
        // Walks backwards while removing, so indexes stay valid.
        for (int iCountIndex=this.m_oPnlRecordCtrls_AllDevices.Controls.Count-1; iCountIndex>=0; iCountIndex--)
        {
          Control oControlNeu = this.m_oPnlRecordCtrls_AllDevices.Controls[iCountIndex];
          if (oControlNeu!=null)
            if (oControlNeu is IDevice_PlayerCtrl)
            {
              this.m_oPnlRecordCtrls_AllDevices.Controls.Remove(oControlNeu);
              oControlNeu.Hide();
              oControlNeu.Dispose();
              oControlNeu.Parent = null;
            }
        }
      }
      else
      {
        IDevice oDevice = null;
        int iDeviceCountIndex = 0;
        int iDeviceCount=0;
        int iControlCountIndex = 0;
        int iControlCount=0;

        // Players are keyed by the Device of each entry in the sequence's SingleSequenzList;
        // entries without a device get no player.
        iDeviceCount = oSelectedMultiSequenz.SingleSequenzList.Count;
        for (iDeviceCountIndex=0; iDeviceCountIndex<iDeviceCount; iDeviceCountIndex++)
        {
          oDevice = oSelectedMultiSequenz.SingleSequenzList[iDeviceCountIndex].Device;
          if (oDevice!=null)
          {
            bool bFoundIt = false;
            iControlCount = this.m_oPnlRecordCtrls_AllDevices.Controls.Count;
            for (iControlCountIndex=0; (iControlCountIndex<iControlCount && !bFoundIt); iControlCountIndex++)
            {
              Control oControlOld = this.m_oPnlRecordCtrls_AllDevices.Controls[iControlCountIndex];
              if (oControlOld!=null)
                if (oControlOld is IDevice_PlayerCtrl)
                  if (oDevice == ((IDevice_PlayerCtrl)oControlOld).Device)
                    bFoundIt = true;
            }

            // Add if not found.
            if (!bFoundIt)
            {
              // New players are created by the device; only those implementing IDevice_PlayerCtrl
              // are wired to the sequence.
              Control oControlNeu = oDevice.GetNewPlayCtrl();
              if (oControlNeu!=null)
              {
                IDevice_PlayerCtrl oPlayerCtrlNeu = oControlNeu as IDevice_PlayerCtrl;
                if (oPlayerCtrlNeu!=null)
                {
                  // Existing players were subscribed in the block above, so only a player created
                  // here is subscribed, and no player gets a second handler. It is then given one
                  // immediate call with Play_CurrentTime passed as both arguments so it has data
                  // before the next event.
                  oSelectedMultiSequenz.DisplayRecordData += new DisplayData(oPlayerCtrlNeu.OnDisplayRecordData);
                  ((IDevice_PlayerCtrl)oPlayerCtrlNeu).OnDisplayRecordData(this, new DisplayDataEventArgs(oSelectedMultiSequenz.Play_CurrentTime, oSelectedMultiSequenz.Play_CurrentTime));
                  ((IDevice_PlayerCtrl)oPlayerCtrlNeu).DisplayStyle = Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.DisplayStyle.Standard;
                }
                // A control that does not implement IDevice_PlayerCtrl is still added and shown,
                // but receives no record data.
                oControlNeu.Parent = this.m_oPnlRecordCtrls_AllDevices;
                m_oPnlRecordCtrls_AllDevices.Controls.Add(oControlNeu);
                oControlNeu.Show();
              }
            }
          }
        }
        // Remove if the device was deleted from the device-list.
        for (iControlCountIndex=this.m_oPnlRecordCtrls_AllDevices.Controls.Count-1; iControlCountIndex>=0; iControlCountIndex--)
        {
          Control oControlOld = this.m_oPnlRecordCtrls_AllDevices.Controls[iControlCountIndex];
          if (oControlOld!=null)
          {
            IDevice_PlayerCtrl oPlayerCtrlOld = oControlOld as IDevice_PlayerCtrl;
            if (oPlayerCtrlOld!=null)
              if (!oSelectedMultiSequenz.SingleSequenzList.Contains(((Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_PlayerCtrl)oPlayerCtrlOld).Device.SingleSequenz))
              {
                // The handler is removed before disposal so the sequence keeps no reference to a
                // disposed control.
                oSelectedMultiSequenz.DisplayRecordData -= new DisplayData(oPlayerCtrlOld.OnDisplayRecordData);
                this.m_oPnlRecordCtrls_AllDevices.Controls.Remove(oControlOld);
                oControlOld.Hide();
                oControlOld.Dispose();
                oControlOld.Parent = null;
              }
          }
        }
      }
    }
    //-----------------------------------------------------------------------
	//	SizeControls
	//	-------------
	//	
	//	Description
	//	-----------
	//	Make shure all devices is displayed.
	//	
	//
	public void SizeControls()
	{
		// Only visible panels are laid out; the hidden panel is laid out on the next refresh or
		// resize after it is shown.
		if (this.m_oPnlLiveCtrls_AllDevices!=null)
			if (this.m_oPnlLiveCtrls_AllDevices.Visible)
				this.PlaceControlsInPanel(this.m_oPnlLiveCtrls_AllDevices);
		if (this.m_oPnlRecordCtrls_AllDevices!=null)
			if (this.m_oPnlRecordCtrls_AllDevices.Visible)
				this.PlaceControlsInPanel(this.m_oPnlRecordCtrls_AllDevices);
	}
	//-----------------------------------------------------------------------
	//	PlaceControlsInPanel
	//	--------------------
	//
	//	Parameter
	//	---------
	//	Panel oPanel:
	//		The panel to work on.
	//
	protected void PlaceControlsInPanel(Panel oPanel)
	{
		// Null or hidden panels are ignored, matching the visibility checks made by the callers.
		if (oPanel==null)
			return;
		if (!oPanel.Visible)
			return;

		// Counts the children that implement IDevice_BasicCtrl and sums their preferred aspect
		// ratios; other children are neither counted nor positioned.
		int iCountOfIDevice_BasicCtrlInPanel = 0;
		//
		// Get a rough value of the display-area.
		//
		double dblMinAspectRatio = double.MaxValue;
		double dblMaxAspectRatio = double.MinValue;
		
		double dblAverageAspectRatio = 0;
		int iControlCountIndex = 0;
		int iControlCount=oPanel.Controls.Count;

		double dblAspectRatio;
		for (iControlCountIndex=0; iControlCountIndex<iControlCount; iControlCountIndex++)
		{
			IDevice_BasicCtrl oBasicCtrl = oPanel.Controls[iControlCountIndex] as IDevice_BasicCtrl;
			if (oBasicCtrl!=null)
			{
				dblAspectRatio = oBasicCtrl.DisplayPreferredAspectRatio;
				dblAverageAspectRatio += dblAspectRatio;
				if (dblMinAspectRatio>dblAspectRatio)
				  dblMinAspectRatio = dblAspectRatio;
				if (dblMaxAspectRatio<dblAspectRatio)
				  dblMaxAspectRatio = dblAspectRatio;
				iCountOfIDevice_BasicCtrlInPanel++;
			}
		}
		// A panel with no device controls keeps its current layout.
		if (iCountOfIDevice_BasicCtrlInPanel<=0)
			return;

		// The average ratio, width divided by height, is used for every grid candidate below; all
		// controls end up the same size.
		dblAverageAspectRatio = dblAverageAspectRatio/iCountOfIDevice_BasicCtrlInPanel;

		//
		// Default size without border
		//
		Rectangle oDisplayRectangle = oPanel.ClientRectangle;
		// The client area is reduced by 6 pixels in each direction; if nothing is left, layout
		// stops. The default 744x336 panel gives 738x330.
		oDisplayRectangle.Width -= 4+2;
		oDisplayRectangle.Height -= 4+2;

		if (oDisplayRectangle.Width<=0 || oDisplayRectangle.Height<=0)
			return;

		bool bUseScrollbars = false;
		Size oDeviceDisplaySize = new Size(0, 0);

		// A single control fills the reduced area, and AutoScroll is not touched in this case.
		if (iCountOfIDevice_BasicCtrlInPanel==1)
			oDeviceDisplaySize = oDisplayRectangle.Size;
		else
		{
			//
			// Variable-Version
			//
			double dblDisplayArea = oDisplayRectangle.Width*oDisplayRectangle.Height;
			double dblCalculatedVariableDisplayArea = 0;
			double dblBestCalculatedVariableDisplayArea = 0;
			double dblBestHeight = 0;
			double dblBestWidth = 0;

			double dblMinGreston = Double.MaxValue;

			int iVariableControlCountIndex1 = 0;
			int iVariableControlCountIndex2 = 0;

			// Tries every grid of index1 columns by index2 rows, for 1 to n each, that has at
			// least n cells. Each grid yields two candidates, one fitted to the height and one
			// fitted to the width.
			for (iVariableControlCountIndex1=1; iVariableControlCountIndex1<=iCountOfIDevice_BasicCtrlInPanel; iVariableControlCountIndex1++)
			{
				for (iVariableControlCountIndex2=1; iVariableControlCountIndex2<=iCountOfIDevice_BasicCtrlInPanel; iVariableControlCountIndex2++)
				{
					// Example with n=2, average ratio 1.0 and a 738x330 area: the 2x1 grid gives
					// 330x330 cells, which fit (660 is at most 738) and leave
					// 243540-2*108900=25740 unused. The 1x2 grid gives 165x165 cells, leaving
					// 189090 unused, so 330x330 wins.
					if (iVariableControlCountIndex1*iVariableControlCountIndex2 >= iCountOfIDevice_BasicCtrlInPanel)
					{
						// Both operands are int, so the height is divided with integer division
						// before it becomes a double.
						double dblControlHeight = oDisplayRectangle.Height/iVariableControlCountIndex2;
						double dblControlWidth = dblControlHeight * dblAverageAspectRatio;

						// The height-fitted candidate is kept only if a row of index1 controls,
						// truncated to int, fits in the width.
						if (((int)(dblControlWidth*iVariableControlCountIndex1)) <= oDisplayRectangle.Width)
						{
							// Unused area is the display area minus n cells; the smallest value
							// found so far, tracked in dblMinGreston, marks the best candidate.
							dblCalculatedVariableDisplayArea = dblDisplayArea - ((iCountOfIDevice_BasicCtrlInPanel)*(dblControlHeight*dblControlWidth));

							if (dblCalculatedVariableDisplayArea<dblMinGreston)
							{
								dblMinGreston = dblCalculatedVariableDisplayArea;

								dblBestCalculatedVariableDisplayArea = dblCalculatedVariableDisplayArea;
								dblBestWidth = dblControlWidth;
								dblBestHeight = dblControlHeight;
							}
						}

						// Width-fitted candidate: columns split the width (integer division
						// again), and the height follows from the average ratio.
						dblControlWidth = oDisplayRectangle.Width/iVariableControlCountIndex1;
						dblControlHeight = dblControlWidth /dblAverageAspectRatio;

						// Kept only if index2 rows of this height fit in the available height.
						if (((int)(dblControlHeight*iVariableControlCountIndex2)) <= oDisplayRectangle.Height)
						{
							dblCalculatedVariableDisplayArea = dblDisplayArea - ((iCountOfIDevice_BasicCtrlInPanel)*(dblControlHeight*dblControlWidth));

							if (dblCalculatedVariableDisplayArea<dblMinGreston)
							{
								dblMinGreston = dblCalculatedVariableDisplayArea;

								dblBestCalculatedVariableDisplayArea = dblCalculatedVariableDisplayArea;
								dblBestWidth = dblControlWidth;
								dblBestHeight = dblControlHeight;
							}
						}
					}
				}
			}

			// If no candidate fit, the best width and height are still 0 and are raised to the
			// minimum below.
			Size oDeviceSize = new Size(0,0);
			oDeviceSize.Width = (int)dblBestWidth;
			oDeviceSize.Height = (int)dblBestHeight;

			//
			// Minimum control-size
			//
				if (oDeviceSize.Width<128)
				{
				oDeviceSize.Width=128;
					bUseScrollbars = true;
				}
				if (oDeviceSize.Height<96)
				{
				oDeviceSize.Height=96;
					bUseScrollbars = true;
				}
			// AutoScroll is switched off again once every control fits at its computed size.
			if (bUseScrollbars)
				oPanel.AutoScroll = true;
			else
				oPanel.AutoScroll = false;

			//
			// New element-Size including space between adjacent elements.
			//
			oDeviceDisplaySize = oDeviceSize;
		}
		// Three pixels are taken off each dimension to leave a gap between neighbours; in the
		// example each control becomes 327x327.
		oDeviceDisplaySize.Height -= 3;
		oDeviceDisplaySize.Width -= 3;

		// iControlCountRowIndex advances the horizontal position and iControlCountColumnIndex the
		// vertical one.
		int iControlCountRowIndex = 0;
		int iControlCountColumnIndex = 0;
		iControlCount=oPanel.Controls.Count;
		// Fills left to right and wraps when the next control's right edge would pass the area
		// width. In the example the first control goes at (0,0), the second at (327,0), and then
		// 327*3=981 exceeds 738, so the next one would start a new line.
		for (iControlCountIndex=0; iControlCountIndex<iControlCount; iControlCountIndex++)
		{
			Control oObject = oPanel.Controls[iControlCountIndex];
			if (oObject is IDevice_BasicCtrl)
			{
				oObject.Size = oDeviceDisplaySize;
				oObject.Left = oDeviceDisplaySize.Width*iControlCountRowIndex;
				oObject.Top = oDeviceDisplaySize.Height*iControlCountColumnIndex;

			  if (oDeviceDisplaySize.Width*(iControlCountRowIndex+2) <= oDisplayRectangle.Width)
					iControlCountRowIndex++;
				else
				{
					iControlCountRowIndex=0;
					iControlCountColumnIndex++;
				}
				// Each placed control is made visible and repainted at once rather than waiting
				// for the next paint cycle.
				oObject.Visible = true;
				oObject.Invalidate();
				oObject.Update();
			}
		}
	}


		#endregion

		//-----------------------------------------------------------------------
		//	OutputPageResize
		//	----------------
		//
		private void OutputPageResize(System.Object sender, System.EventArgs e)
		{
			// Any resize lays out the visible panel again.
			SizeControls();
		}
		//-----------------------------------------------------------------------
		//	OutputPageSizeChanged
		//	---------------------
		//
		private void OutputPageSizeChanged(System.Object sender, System.EventArgs e)
		{
			// Size changes trigger the same layout as Resize.
			SizeControls();
		}
		//-----------------------------------------------------------------------
		//	OutputPageLoad
		//	--------------
		//
		private void OutputPageLoad(System.Object sender, System.EventArgs e)
		{
			// The first refresh populates the panels once the page loads.
			DisplayUpdateControls();
			// If the output tab is already selected at load time, the selection handler is run
			// directly, with null event args, so the page reacts as if the tab had just been
			// selected.
			if (this.TabCtrl_Manager!=null)
				if (this.TabCtrl_Manager.IsOutputTabSelected())
					OnTabPageSelected(this, null);
		}

		/// <summary>
		/// Whenever the live panel paints, each live control is invalidated and repainted at once.
		/// </summary>
		private void m_oPnlLiveCtrls_AllDevices_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Redraw the live controls so they are not left empty when the base form is reselected
			int iCountCtrl = this.m_oPnlLiveCtrls_AllDevices.Controls.Count;
			// Children that do not implement IDevice_LiveCtrl are not repainted here.
			for (int iCountIndexCtrl = 0; iCountIndexCtrl<iCountCtrl; iCountIndexCtrl++)
			{
				Control oCtrl = this.m_oPnlLiveCtrls_AllDevices.Controls[iCountIndexCtrl];
				if (oCtrl is IDevice_LiveCtrl)
				{
					oCtrl.Invalidate();
					oCtrl.Update();
				}
			}
		}

	}

}
