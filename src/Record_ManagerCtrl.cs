/*
 * Runs a recording across every device of the active multi-sequence and shows its progress as a
 * tab page. Toolbar clicks, the auto-repeat menu item and network-state changes only write the
 * shared fields m_eDoRecordMode and m_eDoRecordStatus and wake a background thread.
 * RecordControlThread then advances a state machine one step per pass: initialize, start, wait
 * until recorded, wait until stopped, wait for data status, download, archive. It polls every
 * device of the sequence and calls into the MultiSequenz. Archiving runs on a further thread that
 * hands its work to the UI thread through Invoke, writes a user notification with optional JPEG
 * start images, and may trigger an autosave. Display refreshes are also marshalled with Invoke and
 * guarded by in-progress flags against re-entry.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Web.Mail;
using System.IO;
using System.Diagnostics;
using System.Threading;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Base;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Interfaces;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M
{
	/// <summary>
	/// m_oPlugInModule, ActiveMultiSequenz and ActiveDeviceManager are inherited from
	/// TabPage_BasicCtrl, as are the device-manager handlers overridden further down.
	/// </summary>
	public class Record_ManagerCtrl : TabPage_BasicCtrl
	{
		/// <summary>
		/// Container for designer components such as the image list; disposed only on the
		/// Dispose(true) path.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Toolbar icons are picked by ImageIndex; the Start and Live buttons both use index 0.
		/// </summary>
		private ImageList m_oImgLstToolbar;
		private ToolBar m_oToolBar;
		private Panel m_oPnlStatusList;
		private Panel m_oPnlRecord_AllDevices;
		private Panel m_oPnlData;
		private Splitter m_oSplitter;
		private ContextMenu m_oMnuStartRecordOptions;
		private MenuItem m_oMnuItmStartRecord_AutoRepeat;
		private Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnStartRecord;
		private Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnStopRecord;
		private Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnStartRecordImmediate;
		private Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnManualDownload;
		private Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnStartLiveRecord;
		#region -------------- priv Members ------------------------
		/// <summary>
		/// Null means no control thread exists. StopRecordControlThread and the thread itself set
		/// it back to null, so the next StartRecordControlThread creates a fresh thread.
		/// </summary>
		private Thread m_oThreadRecordControl=null;
		/// <summary>
		/// Created anew for each control thread and set by the thread as it leaves its loop;
		/// StopRecordControlThread waits on it briefly before aborting.
		/// </summary>
		private AutoResetEvent m_oAutoEventThreadRecordControlFinished;
		/// <summary>
		/// Set to true only by StopRecordControlThread. The loop checks it at the top of each pass
		/// and again before sleeping.
		/// </summary>
		private bool					m_bThreadRecordControl_Stop=false;
		/// <summary>
		/// Recording mode of the current run. The UI thread writes requests here and the control
		/// thread reads and resets it.
		/// </summary>
		private eDevice_RecordMode			m_eDoRecordMode=eDevice_RecordMode.Inactive;
		/// <summary>
		/// Current step of the control state machine. UI handlers write a request such as
		/// InitializeRecord or AbortRecord, and the thread moves it forward on each pass.
		/// </summary>
		private eRecordCtrl_RecordStatus		m_eDoRecordStatus=eRecordCtrl_RecordStatus.Inactive;
		private ListView m_oLstViewDeviceStatusList;
		private ColumnHeader m_oColDeviceName;
		private ColumnHeader m_oColRecStatus;
		private ColumnHeader m_oColDeviceRecMode;
		/// <summary>
		/// Makes Dispose return at once on every call after the first, including one coming from
		/// the finalizer.
		/// </summary>
		private bool							m_bIsDisposed=false;	//to avoid multiple disposing
		/// <summary>
		/// The exact device manager the four handlers were attached to. Keeping it lets
		/// RemoveEventHandlers detach from that instance even after ActiveDeviceManager has
		/// changed.
		/// </summary>
		private DeviceManager m_oDeviceManager_UsedForEvents=null;
		/// <summary>
		/// When true, the thread's Inactive step starts a new Timed recording instead of idling.
		/// Stop, Download, AbortRecord and every error step clear it.
		/// </summary>
		private bool m_bRecordAutoRepeat_Active=false;
		/// <summary>
		/// Re-entry guard for DisplayUpdateControls_Worker, which can be reached again from nested
		/// control refreshes.
		/// </summary>
		protected bool m_bUpdateControls_InProgress=false;
		/// <summary>
		/// Re-entry guard for UpdateLstbDeviceStatusList_Worker.
		/// </summary>
		protected bool m_bUpdateLstb_InProgress=false;
		/// <summary>
		/// True from the ArchivateRecord step until PlugInModule.ArchivateActiveMultiSequence
		/// returns. While it is set, the InitializeRecord step keeps waiting, so a new run cannot
		/// start on top of an archive.
		/// </summary>
		private bool m_bArchivationInProgress=false;
		#endregion


		#region ---------------- Constructor ------------------------
		/// <summary>
		/// Parameterless constructor that only builds the controls. No plug-in module, event hookup
		/// or network sync happens here, so the other constructor is needed for a working page.
		/// </summary>
		public Record_ManagerCtrl()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Requires the plug-in module, which the help, language, translation and preferences calls
		/// all use.
		/// </summary>
		public Record_ManagerCtrl(PlugInModule_SBOX_M oPlugInModule)
		{
			if (oPlugInModule == null)
				throw new System.ArgumentNullException("PlugInModule_SBOX_M oPlugInModule",
					"Record_ManagerCtrl(): Contructor was called with null reference");
			// Stored first because Translate, the preferences methods and ReSyncWithNetworkState
			// all read it through PlugInModule or m_oPlugInModule.
			m_oPlugInModule = oPlugInModule;

			// InitializeComponent creates the buttons and leaves each button's Name empty, so the
			// names below can only be assigned after it has run.
			InitializeComponent();

			// Initialize menu items
			m_oBtnStartRecord.Name = "m_oBtnStartRecord";
			m_oBtnStopRecord.Name = "m_oBtnStopRecord";
			m_oBtnStartRecordImmediate.Name = "m_oBtnStartRecordImmediate";
			m_oBtnManualDownload.Name   = "m_oBtnManualDownload";
			m_oBtnStartLiveRecord.Name = "m_oBtnStartLiveRecord";


			// These module events are detached again in Dispose with equal delegates.
			m_oPlugInModule.AddHelpSupport(this);
			m_oPlugInModule.LanguageChanged += new System.EventHandler(OnLanguageChanged);
			m_oPlugInModule.ActiveMultiSequenzChanged += new System.EventHandler(this.OnActiveMultiSequenzChanged);
			// AddEventHandlers first removes any earlier subscriptions, so calling it here and
			// again later never doubles a handler.
			AddEventHandlers();
			// Derives the starting controller state from the devices. When the network is online
			// this also starts the control thread.
			ReSyncWithNetworkState();
		}
		#endregion

		#region -------------- Destructor/Dispose Method ------------
		/// <summary>
		/// The finalizer goes through base.Dispose(), which reaches the Dispose(bool) override
		/// below; m_bIsDisposed turns any further call into a no-op.
		/// </summary>
		~Record_ManagerCtrl()
		{
			base.Dispose();
		}

		/// <summary>
		/// Teardown order: detach module events, detach device-manager and parent events, stop the
		/// control thread, dispose components, dispose the base, and finally drop the module
		/// reference.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (m_bIsDisposed)
				return;

			m_bIsDisposed = true;
			if( m_oPlugInModule != null )
			{
				// Removing with a new delegate works because delegates compare equal when target
				// and method match.
				m_oPlugInModule.LanguageChanged -= new System.EventHandler(OnLanguageChanged);
				m_oPlugInModule.ActiveMultiSequenzChanged -= new System.EventHandler(this.OnActiveMultiSequenzChanged);
			}
			RemoveEventHandlers();

			// The control thread calls DisplayUpdateControls, which Invokes onto this control, so
			// the thread is stopped before the base control is disposed.
			StopRecordControlThread();

			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
			// Cleared after disposal; LoadPreferences and SavePreferences return early on null.
			m_oPlugInModule = null;
		}
		#endregion


		#region -------------- Event Handling ----------------------
		/// <summary>
		/// A different multi-sequence can bring a different device manager, so all subscriptions
		/// are rebuilt.
		/// </summary>
		public virtual void OnActiveMultiSequenzChanged(object sender, System.EventArgs e)
		{
			this.RemoveEventHandlers();
			this.AddEventHandlers();
		}

		/// <summary>
		/// Attaches to the active device manager's network events, then to the parent's tab events
		/// through reflection. The parent only needs events with the three names; any it lacks are
		/// skipped.
		/// </summary>
		public void AddEventHandlers()
		{
			RemoveEventHandlers();
			if(ActiveDeviceManager != null)
			{
				// Remembered so that RemoveEventHandlers detaches from this same instance later.
				m_oDeviceManager_UsedForEvents = ActiveDeviceManager;
				m_oDeviceManager_UsedForEvents.NetworkStateChanged		+=new DeviceManagerEventHandler(OnNetworkStateChanged);
				m_oDeviceManager_UsedForEvents.NetworkListChanged		+=new DeviceManagerEventHandler(OnNetworkListChanged);
				m_oDeviceManager_UsedForEvents.DeviceRemovedFromNetwork +=new DeviceManagerEventHandler(OnDeviceRemovedFromNetwork);
				m_oDeviceManager_UsedForEvents.DeviceAddedToNetwork		+=new DeviceManagerEventHandler(OnDeviceAddedToNetwork);
			}

			// Parent is null until the control has been added to a container. A call made before
			// then, such as the one from the constructor, attaches only the device-manager events.
			if(base.Parent != null)
			{
				System.Reflection.EventInfo oEventInfo;
				oEventInfo = base.Parent.GetType().GetEvent("SelectedIndexChanged");
				if(oEventInfo != null)
					oEventInfo.AddEventHandler(base.Parent, new EventHandler(OnSelectedIndexChanged));

				oEventInfo = base.Parent.GetType().GetEvent("TabPageSelected");
				if(oEventInfo != null)
					oEventInfo.AddEventHandler(base.Parent, new EventHandler(OnTabPageSelected));

				oEventInfo = base.Parent.GetType().GetEvent("TabPageDeSelected");
				if(oEventInfo != null)
					oEventInfo.AddEventHandler(base.Parent, new EventHandler(OnTabPageDeSelected));

			}
		}

		/// <summary>
		/// Mirror of AddEventHandlers; the parent events are looked up again by name on the current
		/// Parent.
		/// </summary>
		public void RemoveEventHandlers()
		{
			if(m_oDeviceManager_UsedForEvents != null)
			{
				m_oDeviceManager_UsedForEvents.NetworkStateChanged		-=new DeviceManagerEventHandler(OnNetworkStateChanged);
				m_oDeviceManager_UsedForEvents.NetworkListChanged		-=new DeviceManagerEventHandler(OnNetworkListChanged);
				m_oDeviceManager_UsedForEvents.DeviceRemovedFromNetwork -=new DeviceManagerEventHandler(OnDeviceRemovedFromNetwork);
				m_oDeviceManager_UsedForEvents.DeviceAddedToNetwork		-=new DeviceManagerEventHandler(OnDeviceAddedToNetwork);
				// Cleared so that a second call skips the device-manager part.
				m_oDeviceManager_UsedForEvents = null;
			}

			if(base.Parent != null)
			{
				System.Reflection.EventInfo oEventInfo;
				oEventInfo = base.Parent.GetType().GetEvent("SelectedIndexChanged");
				if(oEventInfo != null)
					oEventInfo.RemoveEventHandler(base.Parent, new EventHandler(OnSelectedIndexChanged));

				oEventInfo = base.Parent.GetType().GetEvent("TabPageSelected");
				if(oEventInfo != null)
					oEventInfo.RemoveEventHandler(base.Parent, new EventHandler(OnTabPageSelected));

				oEventInfo = base.Parent.GetType().GetEvent("TabPageDeSelected");
				if(oEventInfo != null)
					oEventInfo.RemoveEventHandler(base.Parent, new EventHandler(OnTabPageDeSelected));
			}
		}
		#endregion


		#region ---------------- Component Designer generated code -----------------
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Record_ManagerCtrl));
			this.m_oImgLstToolbar = new System.Windows.Forms.ImageList(this.components);
			this.m_oToolBar = new System.Windows.Forms.ToolBar();
			this.m_oBtnStartRecord = new Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oMnuStartRecordOptions = new System.Windows.Forms.ContextMenu();
			this.m_oMnuItmStartRecord_AutoRepeat = new System.Windows.Forms.MenuItem();
			this.m_oBtnStartRecordImmediate = new Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnStartLiveRecord = new Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnStopRecord = new Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnManualDownload = new Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oSplitter = new System.Windows.Forms.Splitter();
			this.m_oPnlStatusList = new System.Windows.Forms.Panel();
			this.m_oLstViewDeviceStatusList = new System.Windows.Forms.ListView();
			this.m_oColDeviceName = new System.Windows.Forms.ColumnHeader();
			this.m_oColDeviceRecMode = new System.Windows.Forms.ColumnHeader();
			this.m_oColRecStatus = new System.Windows.Forms.ColumnHeader();
			this.m_oPnlRecord_AllDevices = new System.Windows.Forms.Panel();
			this.m_oPnlData = new System.Windows.Forms.Panel();
			this.m_oPnlStatusList.SuspendLayout();
			this.m_oPnlRecord_AllDevices.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_oImgLstToolbar
			// 
			this.m_oImgLstToolbar.ImageSize = new System.Drawing.Size(40, 25);
			this.m_oImgLstToolbar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_oImgLstToolbar.ImageStream")));
			this.m_oImgLstToolbar.TransparentColor = System.Drawing.Color.White;
			// 
			// m_oToolBar
			// 
			this.m_oToolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.m_oToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						  this.m_oBtnStartRecord,
																						  this.m_oBtnStartRecordImmediate,
																						  this.m_oBtnStartLiveRecord,
																						  this.m_oBtnStopRecord,
																						  this.m_oBtnManualDownload});
			this.m_oToolBar.ButtonSize = new System.Drawing.Size(100, 45);
			this.m_oToolBar.CausesValidation = false;
			this.m_oToolBar.Divider = false;
			this.m_oToolBar.DropDownArrows = true;
			this.m_oToolBar.ImageList = this.m_oImgLstToolbar;
			this.m_oToolBar.Location = new System.Drawing.Point(0, 0);
			this.m_oToolBar.Name = "m_oToolBar";
			this.m_oToolBar.ShowToolTips = true;
			this.m_oToolBar.Size = new System.Drawing.Size(632, 49);
			this.m_oToolBar.TabIndex = 0;
			this.m_oToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.m_oToolBar_ButtonClick);
			// 
			// m_oBtnStartRecord
			// 
			this.m_oBtnStartRecord.DropDownMenu = this.m_oMnuStartRecordOptions;
			this.m_oBtnStartRecord.ImageIndex = 0;
			this.m_oBtnStartRecord.Name = "";
			this.m_oBtnStartRecord.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.m_oBtnStartRecord.Text = "Gesteuert";
			// 
			// m_oMnuStartRecordOptions
			// 
			this.m_oMnuStartRecordOptions.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																									 this.m_oMnuItmStartRecord_AutoRepeat});
			this.m_oMnuStartRecordOptions.Popup += new System.EventHandler(this.m_oMnuStartRecordOptions_Popup);
			// 
			// m_oMnuItmStartRecord_AutoRepeat
			// 
			this.m_oMnuItmStartRecord_AutoRepeat.Index = 0;
			this.m_oMnuItmStartRecord_AutoRepeat.Text = "Nach Herunterladen erneut aktivieren";
			this.m_oMnuItmStartRecord_AutoRepeat.Click += new System.EventHandler(this.m_oMnuItmStartRecord_AutoRepeat_Click);
			// 
			// m_oBtnStartRecordImmediate
			// 
			this.m_oBtnStartRecordImmediate.ImageIndex = 1;
			this.m_oBtnStartRecordImmediate.Name = "";
			this.m_oBtnStartRecordImmediate.Text = "Sofort";
			// 
			// m_oBtnStartLiveRecord
			// 
			this.m_oBtnStartLiveRecord.ImageIndex = 0;
			this.m_oBtnStartLiveRecord.Name = "";
			this.m_oBtnStartLiveRecord.Text = "Live";
			// 
			// m_oBtnStopRecord
			// 
			this.m_oBtnStopRecord.ImageIndex = 2;
			this.m_oBtnStopRecord.Name = "";
			this.m_oBtnStopRecord.Text = "Abbrechen";
			// 
			// m_oBtnManualDownload
			// 
			this.m_oBtnManualDownload.ImageIndex = 3;
			this.m_oBtnManualDownload.Name = "";
			this.m_oBtnManualDownload.Text = "Herunterladen";
			// 
			// m_oSplitter
			// 
			this.m_oSplitter.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oSplitter.Location = new System.Drawing.Point(496, 0);
			this.m_oSplitter.Name = "m_oSplitter";
			this.m_oSplitter.Size = new System.Drawing.Size(8, 399);
			this.m_oSplitter.TabIndex = 2;
			this.m_oSplitter.TabStop = false;
			// 
			// m_oPnlStatusList
			// 
			this.m_oPnlStatusList.Controls.AddRange(new System.Windows.Forms.Control[] {
																							this.m_oLstViewDeviceStatusList});
			this.m_oPnlStatusList.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_oPnlStatusList.Location = new System.Drawing.Point(0, 0);
			this.m_oPnlStatusList.Name = "m_oPnlStatusList";
			this.m_oPnlStatusList.Size = new System.Drawing.Size(496, 399);
			this.m_oPnlStatusList.TabIndex = 1;
			// 
			// m_oLstViewDeviceStatusList
			// 
			this.m_oLstViewDeviceStatusList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																										 this.m_oColDeviceName,
																										 this.m_oColDeviceRecMode,
																										 this.m_oColRecStatus});
			this.m_oLstViewDeviceStatusList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oLstViewDeviceStatusList.GridLines = true;
			this.m_oLstViewDeviceStatusList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.m_oLstViewDeviceStatusList.Location = new System.Drawing.Point(0, 0);
			this.m_oLstViewDeviceStatusList.MultiSelect = false;
			this.m_oLstViewDeviceStatusList.Name = "m_oLstViewDeviceStatusList";
			this.m_oLstViewDeviceStatusList.Size = new System.Drawing.Size(496, 399);
			this.m_oLstViewDeviceStatusList.TabIndex = 0;
			this.m_oLstViewDeviceStatusList.View = System.Windows.Forms.View.Details;
			// 
			// m_oColDeviceName
			// 
			this.m_oColDeviceName.Text = "Gerätename";
			this.m_oColDeviceName.Width = 180;
			// 
			// m_oColDeviceRecMode
			// 
			this.m_oColDeviceRecMode.Text = "Modus";
			this.m_oColDeviceRecMode.Width = 100;
			// 
			// m_oColRecStatus
			// 
			this.m_oColRecStatus.Text = "Status";
			this.m_oColRecStatus.Width = 200;
			// 
			// m_oPnlRecord_AllDevices
			// 
			this.m_oPnlRecord_AllDevices.Controls.AddRange(new System.Windows.Forms.Control[] {
																								  this.m_oPnlData,
																								  this.m_oSplitter,
																								  this.m_oPnlStatusList});
			this.m_oPnlRecord_AllDevices.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oPnlRecord_AllDevices.Location = new System.Drawing.Point(0, 49);
			this.m_oPnlRecord_AllDevices.Name = "m_oPnlRecord_AllDevices";
			this.m_oPnlRecord_AllDevices.Size = new System.Drawing.Size(632, 399);
			this.m_oPnlRecord_AllDevices.TabIndex = 1;
			// 
			// m_oPnlData
			// 
			this.m_oPnlData.AutoScroll = true;
			this.m_oPnlData.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oPnlData.Location = new System.Drawing.Point(504, 0);
			this.m_oPnlData.Name = "m_oPnlData";
			this.m_oPnlData.Size = new System.Drawing.Size(128, 399);
			this.m_oPnlData.TabIndex = 3;
			// 
			// Record_ManagerCtrl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.m_oPnlRecord_AllDevices,
																		  this.m_oToolBar});
			this.Name = "Record_ManagerCtrl";
			this.Size = new System.Drawing.Size(632, 448);
			this.Load += new System.EventHandler(this.Record_ManagerCtrl_Load);
			this.VisibleChanged += new System.EventHandler(this.Record_ManagerCtrl_VisibleChanged);
			this.m_oPnlStatusList.ResumeLayout(false);
			this.m_oPnlRecord_AllDevices.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion


		/// <summary>
		/// PlugInModule associated with this control
		/// could not be defined by constructor, may be implemenentation of this
		/// class has changed later than first implementation. Perhaps this function
		/// could removed later. Provides the controld a valid pointer to the plugInModul
		/// </summary>
		public PlugInModule_SBOX_M	PlugInModule
		{
			// Read-only access to the module stored by the constructor; null after Dispose or when
			// the parameterless constructor was used.
			get {return m_oPlugInModule;}
		}
		#region -------------------- Interface: IPlugInCommandControl ------
		/// <summary>
		/// Raised by the plug-in module; re-applies all texts in the new language.
		/// </summary>
		public virtual void OnLanguageChanged(Object sender, System.EventArgs e)
		{
			Translate();
		}
		//--------------------------------------
		//help function -> translate function
		//--------------------------------------
		/// <summary>
		/// Set all language dependend Ctrls
		/// </summary>
		protected void Translate()
		{
			// Does nothing without a module. Each Translate call passes a key and the German
			// default text shown in the designer.
			if( PlugInModule != null )
			{
				// Keys prefixed with the class name belong to this control; the column keys below
				// use shared CommonTitle keys.
				m_oMnuItmStartRecord_AutoRepeat.Text	= PlugInModule.Translate("Record_ManagerCtrl.m_oMnuItmStartRecord_AutoRepeat","Nach Herunterladen erneut aktivieren");
				m_oBtnStartRecord.Text					= PlugInModule.Translate("Record_ManagerCtrl.m_oBtnStartRecord","Gesteuert");
				m_oBtnStopRecord.Text					= PlugInModule.Translate("Record_ManagerCtrl.m_oBtnStopRecord","Abbrechen");
				m_oBtnStartRecordImmediate.Text			= PlugInModule.Translate("Record_ManagerCtrl.m_oBtnStartRecordImmediate","Sofort");
				m_oBtnManualDownload.Text				= PlugInModule.Translate("Record_ManagerCtrl.m_oBtnManualDownload","Herunterladen");
				m_oBtnStartLiveRecord.Text				= PlugInModule.Translate("Record_ManagerCtrl.m_oBtnStartLiveRecord","Live");


				// Column headers, in the same order as the sub-items
				// UpdateLstbDeviceStatusList_Worker fills: name, mode, status.
				m_oColDeviceName.Text		= PlugInModule.Translate("CommonTitle.DeviceName","Gerätename");
				m_oColDeviceRecMode.Text	= PlugInModule.Translate("CommonTitle.Mode","Modus");
				m_oColRecStatus.Text		= PlugInModule.Translate("CommonTitle.Status","Status");

				//Ctrl eventuell visible -> neu laden
				DisplayUpdateControls();
			}
		}

		/// <summary>
		/// Starts a Timed recording that repeats. After each archive, the thread's Inactive step
		/// sees m_bRecordAutoRepeat_Active and queues InitializeRecord again.
		/// </summary>
		private void m_oMnuItmStartRecord_AutoRepeat_Click(object sender, System.EventArgs e)
		{
			// Without an active multi-sequence there is nothing to record, so the click is
			// ignored.
			MultiSequenz oActiveMultiSequenz = ActiveMultiSequenz;
			if(oActiveMultiSequenz == null)
				return;

			m_bRecordAutoRepeat_Active=true;

			//Commando InitRecord starten -> Neuen Thread starten
			m_eDoRecordMode=eDevice_RecordMode.Timed;
			m_eDoRecordStatus=eRecordCtrl_RecordStatus.InitializeRecord;
			// Creates the control thread if none exists, otherwise tries to wake it so that the
			// new status is seen.
			StartRecordControlThread();
		}

		/// <summary>
		/// Ensures one control thread exists. A new thread gets a fresh finished-event and a
		/// cleared stop flag. An existing thread is interrupted only when its ThreadState equals
		/// WaitSleepJoin exactly. Any exception here is swallowed.
		/// </summary>
		private void StartRecordControlThread()
		{
			try
			{
				if(m_oThreadRecordControl == null)
				{
					// Each thread signals its own event, so an earlier Set cannot satisfy a wait
					// meant for this thread.
					m_oAutoEventThreadRecordControlFinished = new AutoResetEvent(false);

					// Cleared before Start so that a stop request left over from an earlier thread
					// does not end the new loop at once.
					m_bThreadRecordControl_Stop=false;
					if(m_oThreadRecordControl == null)
					{
						m_oThreadRecordControl = new Thread(new ThreadStart(RecordControlThread));
						m_oThreadRecordControl.Name = "AutoControlThread";
						// As a background thread it does not keep the process alive.
						m_oThreadRecordControl.IsBackground=true;		//thread will abort immidiatly, if the main thread will be aborted
						m_oThreadRecordControl.Priority = System.Threading.ThreadPriority.Normal;
						m_oThreadRecordControl.Start();
					}
				}

				// Reached after creation as well; by then the thread has usually left Unstarted,
				// so this Start is skipped.
				if(m_oThreadRecordControl.ThreadState == System.Threading.ThreadState.Unstarted)
					m_oThreadRecordControl.Start();
				if(m_oThreadRecordControl.ThreadState == System.Threading.ThreadState.WaitSleepJoin)
					m_oThreadRecordControl.Interrupt();
			}
			catch
			{}

		}
		/// <summary>
		/// Blocking shutdown of the control thread. It sets the stop flag and sleeps 100 ms, then
		/// interrupts any wait and joins for up to 610 ms. After that it waits on the event for 1
		/// ms (TimeSpan(10000) is 10000 ticks of 100 ns), aborts, and joins for up to 500 ms. The
		/// worst case is about 100 + 610 + 1 + 500 = 1211 ms on the calling thread, which is the UI
		/// thread when called from Dispose.
		/// </summary>
		private void StopRecordControlThread()
		{
			try
			{
				if(m_oThreadRecordControl != null)
				{
					//Flag setzen -> Thread beendet die Schleife
					m_bThreadRecordControl_Stop=true;

					//0.1sek warten, und dem Thread die Gelegenheit zum beenden geben
					System.Threading.Thread.Sleep(100);

					//wenn Thread noch läuft (evl. in einem längeren Sleep,  Interrupt aufrufen, damit er die Chance hat
					if(m_oThreadRecordControl.IsAlive)
					{
						// Interrupt breaks a Sleep inside the loop with
						// ThreadInterruptedException. The loop then re-checks the stop flag.
						m_oThreadRecordControl.Interrupt();
						//max.warten 610 msec, dann Abort aufrufen
						if(!m_oThreadRecordControl.Join(610))
						{
							m_oAutoEventThreadRecordControlFinished.WaitOne(new TimeSpan(10000),true);
							m_oThreadRecordControl.Abort();
							m_oThreadRecordControl.Join(500);
						}
					}
					// Set to null so that a later StartRecordControlThread builds a new thread.
					m_oThreadRecordControl=null;
				}
			}
			catch(System.Exception exc)
			{
				// Failures while stopping are only traced, so Dispose continues.
				System.Diagnostics.Trace.WriteLine(exc.Message);
				//wenn das nicht klappt - seis drum
			}


		}

		#endregion

		#region   -------------UserCmdCtrl: Toolbar ------------------------
		/// <summary>
		/// Translates a button press into a requested mode and status for the control thread, then
		/// refreshes the buttons. Every button is ignored while no multi-sequence is active.
		/// </summary>
		private void m_oToolBar_ButtonClick(System.Object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			MultiSequenz oActiveMultiSequenz = ActiveMultiSequenz;
			if(oActiveMultiSequenz == null)
				return;
			
			if(e.Button == m_oBtnStartRecord || e.Button == m_oBtnStartRecordImmediate || e.Button == m_oBtnStartLiveRecord)
			{
				// The status is parked at Inactive while the mode is rewritten and is set to
				// InitializeRecord last, so the request only becomes a command once both fields
				// hold their new values.
				m_eDoRecordStatus=eRecordCtrl_RecordStatus.Inactive;
				m_eDoRecordMode=eDevice_RecordMode.Inactive;
				if(e.Button == m_oBtnStartRecord)
					m_eDoRecordMode=eDevice_RecordMode.Timed;
				else if(e.Button == m_oBtnStartRecordImmediate)
					m_eDoRecordMode=eDevice_RecordMode.Immediate;
				else if(e.Button == m_oBtnStartLiveRecord)
					m_eDoRecordMode=eDevice_RecordMode.Live;
				//Commando InitRecord starten -> Neuen Thread starten
				m_eDoRecordStatus=eRecordCtrl_RecordStatus.InitializeRecord;
				// Wakes or creates the thread that runs the InitializeRecord step.
				StartRecordControlThread();
			}
			else if(e.Button == m_oBtnStopRecord)
			{
				// Stop always ends auto repeat. Whether it aborts depends on where the state
				// machine is: a status between InitializeRecord and WaitDataStatus in
				// eRecordCtrl_RecordStatus declaration order becomes AbortRecord, and any other
				// status is reset straight to Inactive.
				m_bRecordAutoRepeat_Active = false;
				if(m_eDoRecordStatus >= eRecordCtrl_RecordStatus.InitializeRecord && m_eDoRecordStatus <= eRecordCtrl_RecordStatus.WaitDataStatus)
					m_eDoRecordStatus=eRecordCtrl_RecordStatus.AbortRecord;
				else
				{
					m_eDoRecordStatus=eRecordCtrl_RecordStatus.Inactive;
					m_eDoRecordMode=eDevice_RecordMode.Inactive;
				}
				StartRecordControlThread();
			}
			else if(e.Button == m_oBtnManualDownload)
			{
				// A manual download is accepted only while the controller is Inactive. It uses
				// Timed mode because the DownloadRecord step downloads only for Timed and
				// Immediate.
				m_bRecordAutoRepeat_Active = false;
				//wenn keine Archivierung oder Download in progress
				if(m_eDoRecordStatus == eRecordCtrl_RecordStatus.Inactive)
				{
					m_eDoRecordMode=eDevice_RecordMode.Timed;
					m_eDoRecordStatus=eRecordCtrl_RecordStatus.DownloadRecord;
					StartRecordControlThread();
				}
			}
			// Refreshes button states at once instead of waiting for the thread's next display
			// update.
			DisplayUpdateControls();
		}
		#endregion

		#region -------------------- DisplayUpdateControls -----------------
		/// <summary>
		/// Called from the UI thread and from the control thread. Invoke runs the worker on the UI
		/// thread and blocks the caller until the worker has finished.
		/// </summary>
		public override void DisplayUpdateControls()
		{
			if(this.InvokeRequired)
				this.Invoke(new System.Windows.Forms.MethodInvoker(this.DisplayUpdateControls_Worker));
			else
				this.DisplayUpdateControls_Worker();
		}
		/// <summary>
		/// Sets the toolbar buttons from the network state and the devices' record status, lays out
		/// one display control per device, refreshes the status list, and ends by calling the base
		/// refresh.
		/// </summary>
		protected void DisplayUpdateControls_Worker()
		{
			// Skips a nested call while a refresh is running. The flag is set right away and
			// cleared on every exit path.
			if(m_bUpdateControls_InProgress)
				return;

			//direkt am Funktionsanfang und nicht am Ende, wenn funktion beendet wird
			m_bUpdateControls_InProgress = true;

			// The active sequence is read once, so the whole refresh works on one instance.
			MultiSequenz oActiveMultiSequenz = ActiveMultiSequenz;
			if(oActiveMultiSequenz == null)
			{
				m_bUpdateControls_InProgress = false;
				return;
			}

			//Übergeordnetes Layout SuspendLayout aufrufen -> verhindert unötiges Flackern
			//die in diesem Fenster angezeigt werden
			this.SuspendLayout();

			#region ------------- Update Record Button State ----------------
			// Only Online, Offline and Error_Online_Offline_Mix change the buttons; any other
			// network state leaves them as they are.
			switch (oActiveMultiSequenz.DeviceManager.NetworkState)
			{
				case eDeviceManager_NetworkState.Online:
					// Stays true only while no online device reports a record status from
					// Initializing through Finished. It then enables the start buttons; once any
					// device is in that range, Stop is enabled instead.
					bool bIsAutoRepeat_Running=true;
					bool bIsDeviceReady_To_DownloadRecord=false;
					bool bIsAutoDownloadRecord_Running=false;
					/*
					 * Auswerten der Status der Geräte und die entsprechenden Schaltflächen aktivieren
					 */
					if(m_eDoRecordStatus >= eRecordCtrl_RecordStatus.ArchivateRecord ||
						m_eDoRecordStatus >= eRecordCtrl_RecordStatus.Wait_RecordArchivated)
					{
						bIsAutoDownloadRecord_Running=true;
					}


					int iDevice_Count = oActiveMultiSequenz.SingleSequenzList.Count;

					// Offline devices and sequences without a device do not affect the button
					// states.
					for (int iDevice=0;iDevice <iDevice_Count;iDevice++)
					{
						IDevice oDevice=oActiveMultiSequenz.SingleSequenzList[iDevice].Device;
						if(oDevice != null )
						{
							if(oDevice.DeviceOnline==true)
							{
								eDevice_RecordStatus eRecStatus=oDevice.RecordStatus;
								if(eRecStatus >= eDevice_RecordStatus.Initializing&&
									eRecStatus <= eDevice_RecordStatus.Finished)
								{
									//SetState für Grundfunktionen blockieren
									bIsAutoRepeat_Running=false;
								}

								if(eRecStatus == eDevice_RecordStatus.DataReady)
								{
									bIsDeviceReady_To_DownloadRecord=true;
								}
							}
						}
					}
					// Without auto repeat and outside archiving, the buttons follow the device
					// scan. For example, no busy device and one device in DataReady enables Start,
					// Immediate, Live and Download and disables Stop. During archiving all five
					// buttons are disabled.
					if(!m_bRecordAutoRepeat_Active)
					{
						if(!bIsAutoDownloadRecord_Running)
						{
							m_oBtnStartRecord.Enabled = bIsAutoRepeat_Running;
							m_oBtnStartRecordImmediate.Enabled  = bIsAutoRepeat_Running;
							m_oBtnStartLiveRecord.Enabled = bIsAutoRepeat_Running;
							m_oBtnStopRecord.Enabled = !bIsAutoRepeat_Running;
							m_oBtnManualDownload.Enabled  = bIsDeviceReady_To_DownloadRecord&& bIsAutoRepeat_Running;
						}
						else
						{
							m_oBtnStartRecord.Enabled = false;
							m_oBtnStartRecordImmediate.Enabled  = false;
							m_oBtnStartLiveRecord.Enabled = false;
							m_oBtnStopRecord.Enabled = false;
							m_oBtnManualDownload.Enabled  =false;
						}
					}
					else
					{
						if(!bIsAutoDownloadRecord_Running)
							m_oBtnStopRecord.Enabled = true;
						else
							m_oBtnStopRecord.Enabled = false;

						m_oBtnStartRecord.Enabled = false;
						m_oBtnStartRecordImmediate.Enabled  = false;
						m_oBtnStartLiveRecord.Enabled = false;
						m_oBtnManualDownload.Enabled  =false;
					}
					break;
				// With the network offline or mixed, no recording command can be issued.
				case eDeviceManager_NetworkState.Offline:
				case eDeviceManager_NetworkState.Error_Online_Offline_Mix:
					m_oBtnStartRecord.Enabled = false;
					m_oBtnStartRecordImmediate.Enabled = false;
					m_oBtnStartLiveRecord.Enabled = false;
					m_oBtnStopRecord.Enabled = false;
					m_oBtnManualDownload.Enabled  = false;
					break;
			}
			#endregion

			

			#region -------------- Auflistung der Geräte und der Attributek (Device List/StatusList)------------
			// Child controls are stacked in m_oPnlData, one per sequence that has a device.
			m_oPnlData.SuspendLayout();
			//Positionierung der SubCtrls
			//jedes device soll anschliessend den kompletten Plazt auf der Statusbar bekommen,
			//-> daher wird bei der Addition nach oben verschoben

			Rectangle oSubCtrlRectangle = new Rectangle(0,
				0,
				m_oPnlRecord_AllDevices.Width,
				m_oPnlRecord_AllDevices.Height);

			Size oDesiredSize = new System.Drawing.Size();

			for( int i=0; i<oActiveMultiSequenz.SingleSequenzList.Count; i++)
			{
				SingleSequenz oSingleSequenz=oActiveMultiSequenz.SingleSequenzList[i];
				//ist Device valid
				if(oSingleSequenz.Device != null)
				{
					//eg. SingleSequenz kann Create- Display-Ctrl, ob upate notwendig ist, prüfen und selber Aktualiesieren
					Control oCtrl=oSingleSequenz.oShowRecordCtrl(m_oPnlData,oSubCtrlRectangle);	

					if(oCtrl != null)
					{
						oCtrl.SuspendLayout();

						// Dock is assigned only when it differs, which avoids an extra layout pass
						// on every refresh.
						if(oCtrl.Dock != DockStyle.Top)
							oCtrl.Dock = DockStyle.Top;

						// Controls that are themselves tab-page controls are refreshed in turn;
						// this nesting is why the re-entry guard is needed.
						ITabPage_BasicCtrl oTabPage_BasicCtrl=oCtrl as ITabPage_BasicCtrl;
						if(oTabPage_BasicCtrl != null)
							oTabPage_BasicCtrl.DisplayUpdateControls();

						// WinForms docks controls in reverse z-order, so bringing each Top-docked
						// control to the front in list order stacks the sequences from top to
						// bottom in list order.
						oCtrl.BringToFront();

						oCtrl.ResumeLayout();
						//Rectangle wird um die Ctrl-Size nach oben verschoben -> neu postion ctrl
						oSubCtrlRectangle.Offset(0,oCtrl.Size.Height);
					}
				}
			}
			m_oPnlData.ResumeLayout();
			#endregion

			
			#region -------------- Status List entsprechend anpassen ------------
			// Runs inside this refresh, so the status list follows the same device states as the
			// buttons.
			this.UpdateLstbDeviceStatusList();

			#endregion

			//end layout ->
			this.ResumeLayout();
			// Forces an immediate repaint instead of waiting for the message queue.
			this.Update();

			//Ende der Update-Funktion durchschalten
			m_bUpdateControls_InProgress = false;

			//nach Ablauf der Update-Funktion - ein neuer Update bearbeiten (solange ein Update aus ist, wird erst nach dem ein aktueller Update aufruf gemacht
			//DisplayUpdateControlsFlag==true, wird das Update wiederholt, egal ob Flag-Update nicht von  der update-Control gesetzt worden ist
			//sonst Gefahr eines DeadSlots !!!!!!
			base.DisplayUpdateControls();

		}	//end DisplayUpdateControls_Worker

		#endregion



		#region ------------------- UpdateLstbDeviceStatusList --------------
		/// <summary>
		/// Like DisplayUpdateControls, this marshals the worker onto the UI thread with a blocking
		/// Invoke.
		/// </summary>
		public void UpdateLstbDeviceStatusList()
		{
			if(this.InvokeRequired)
				this.Invoke(new System.Windows.Forms.MethodInvoker(this.UpdateLstbDeviceStatusList_Worker));
			else
				this.UpdateLstbDeviceStatusList_Worker();
		}
		/// <summary>
		/// Syncs the list view with the active sequence in two passes. Rows whose Tag is no longer
		/// a sequence of the list are removed, then each sequence with a device gets its row
		/// updated or added.
		/// </summary>
		protected void UpdateLstbDeviceStatusList_Worker()
		{
			if(m_bUpdateLstb_InProgress)
				return;
			m_bUpdateLstb_InProgress = true;

			MultiSequenz oActiveMultiSequenz = ActiveMultiSequenz;
			if(oActiveMultiSequenz == null)
			{
				m_bUpdateLstb_InProgress = false;
				return;
			}

			//Prepare Re-layout
			m_oLstViewDeviceStatusList.SuspendLayout();

			//zu Begin prüfen ob hier nicht existierende Eintrage vorhanden -> Rauskicken
			bool bUpdate=false;
			
			// Iterates backwards so that removing a row does not shift rows that have not been
			// visited yet.
			for(int j= m_oLstViewDeviceStatusList.Items.Count-1;j >= 0; j--)
			{
				ListViewItem oItem = m_oLstViewDeviceStatusList.Items[j];
				if(oItem != null)
				{
					//prüfen ob das Item noch in der Sequence vorhanden ist - wenn nein -> entfernen
					bool bFound=false;
					// Rows are matched by reference: Tag holds the SingleSequenz object itself.
					for(int i=0;i < oActiveMultiSequenz.SingleSequenzList.Count;i++)
						if(oItem.Tag == oActiveMultiSequenz.SingleSequenzList[i])
							bFound=true;
					if(!bFound)
					{	
						if(m_oLstViewDeviceStatusList.Items.Contains(oItem))
						{
							m_oLstViewDeviceStatusList.Items.Remove(oItem);
							bUpdate=true;
						}
					}
				}
			}

			// Second pass: computes the mode and status texts per device and writes only cells
			// whose text changed.
			for(int i=0;i < oActiveMultiSequenz.SingleSequenzList.Count;i++)
			{
				//foreach item in oActiveMultiSequenz
				SingleSequenz oSingleSequenz=oActiveMultiSequenz.SingleSequenzList[i];
				if(oSingleSequenz != null)
				 {
					//Device-Ctrl Null -> kann nicht gehen
					//oDevice Null -> weil ein IP nicht gesetzt ist, muss eigentlich nicht angezeigt werden,
					// da bereit IP in der Device-List steht. Member Device wird erst gesetzt wenn
					//ein IP in dieser List gesetzt wird
					//Resüme: wenn Device != Null -> anzeigen -> nur dann sinnv. da dann noch die Plugins 
					//ihre Zuordnung machen kann
					bool bShow=false;
					if(oSingleSequenz.Device != null)
						bShow=true;
					else
						bShow=false;
					if(bShow)
					{
						//Inhalt der zu dieser SingleSequenz gehörigen Device muss erfragt werden
						IDevice oDevice=oSingleSequenz.Device;

						string strRecordMode;
						string strRecordStatus;

						// An online device shows its own mode and status while the controller
						// status lies between Inactive and WaitDataStatus in enum order; later
						// controller steps show the controller's mode and status instead.
						if(oDevice.DeviceOnline)
						{
							eDevice_RecordStatus eRecStatus=oDevice.RecordStatus;
							if(m_eDoRecordStatus >= eRecordCtrl_RecordStatus.Inactive &&
								m_eDoRecordStatus <= eRecordCtrl_RecordStatus.WaitDataStatus)
							{
								strRecordMode	= oDevice.RecordMode_GetString(oDevice.RecordMode);
								strRecordStatus=oDevice.RecordStatus_GetString(eRecStatus);
							}
							else
							{
								// The key is built from the enum name; for example, mode Timed
								// looks up "eRecordCtrl_RecordMode.Timed" with an empty default
								// text.
								strRecordMode = PlugInModule.Translate("eRecordCtrl_RecordMode."+m_eDoRecordMode.ToString(),"");
								strRecordStatus= PlugInModule.Translate("eRecordCtrl_RecordStatus."+m_eDoRecordStatus.ToString(),"");
							}								
						}
						else
						{
							// An offline device always shows the Inactive mode text and the
							// disconnected status text.
							strRecordMode	= PlugInModule.Translate("eRecordCtrl_RecordMode.Inactive","Inaktiv");
							strRecordStatus = PlugInModule.Translate("CommonTitle.Disconneced","Getrennt");

						}


						bool bFound=false;
						// Stops at the first row whose Tag is this sequence.
						for (int j=0;(j < m_oLstViewDeviceStatusList.Items.Count) && (bFound==false);j++)
						{
							ListViewItem item=m_oLstViewDeviceStatusList.Items[j];

							if (item.Tag == oSingleSequenz)
							{
								bFound=true;
								//vorhandenes Item aktualisieren

								if(item.SubItems.Count > 0 )
								{
									// SubItems[0] of a ListViewItem is the item's own Text, so
									// this is the device-name column.
									if(item.SubItems[0].Text != oDevice.DeviceName )
									{
										item.SubItems[0].Text  = oDevice.DeviceName;
										bUpdate=true;
									}
								}
								else
								{
									item.SubItems.Add(oDevice.DeviceName);
									bUpdate=true;
								}


								// Index 1 is the mode column and index 2 the status column,
								// matching the header order. Missing sub-items are appended.
								if(item.SubItems.Count >1 )
								{
									if(item.SubItems[1].Text != strRecordMode )
									{
										item.SubItems[1].Text  = strRecordMode;
										bUpdate=true;
									}
								}
								else
								{
									item.SubItems.Add(strRecordMode);
									bUpdate=true;
								}


								if(item.SubItems.Count >2 )
								{
									if(item.SubItems[2].Text != strRecordStatus )
									{
										item.SubItems[2].Text  = strRecordStatus;
										bUpdate=true;
									}
								}
								else
								{
									item.SubItems.Add(strRecordStatus);
									bUpdate=true;
								}

							}
						}

						//falls das aktuelle Item nicht gefunden wurde -> neu anlegen
						if(bFound==false)
						{
							// A new row is keyed by Tag = sequence, which both passes above match
							// on.
							ListViewItem item=new ListViewItem();
							
							item.Text=oDevice.DeviceName;
							item.Tag = oSingleSequenz;
							item.SubItems.Add(strRecordStatus);
							m_oLstViewDeviceStatusList.Items.Add(item);
							bUpdate=true;
						}	//eig. new Device


					}
				}

			}

			//Ende Re-layout
			m_oLstViewDeviceStatusList.ResumeLayout();
			// Repaints only when a row was added, removed or changed.
			if(bUpdate)
				m_oLstViewDeviceStatusList.Update();
			//Ende der Function mit , neuer Update kann erfragt werden
			m_bUpdateLstb_InProgress = false;
		}
		#endregion
		#region -------------------- Threads ------------------
		/// <summary>
		/// Thread to read and check data  from the device
		/// </summary>
		public void RecordControlThread()
		{
			// Body of the control thread. Each pass handles one step of the state machine, then
			// perhaps refreshes the display, then sleeps. The loop runs until
			// m_bThreadRecordControl_Stop is set, even while nothing is recording.
			try{	
				// iWaitNextCommandTimeout_msec is the sleep after the current step.
				// iWaitNextUpdateTimeout_msec is a countdown: a fast step subtracts 10, and a
				// value of 0 or less triggers a display refresh and resets it to 100. Fast steps
				// therefore refresh once every 10 passes, while slow steps set it to 0 and refresh
				// on every pass.
				int iWaitNextCommandTimeout_msec=300;
				int iWaitNextUpdateTimeout_msec=100;
				bool bAutoRepeatTimingChanged=false;

				//Thread-Vars
				m_bThreadRecordControl_Stop = false;
				// A new thread never starts with an archive flag left set by an earlier thread.
				m_bArchivationInProgress=false;

				while(!m_bThreadRecordControl_Stop)
				{	
					/*
					 * Matschine Schalter -> Änderung nicht empfohlen
					 * Achtung: step-by-step Programm !!!
					 */
					#region ------------- RecordControlThread Automatic ----------------
					try
					{
						// Without an active sequence the pass does nothing but still refreshes and
						// sleeps with the previous timeouts.
						MultiSequenz oActiveMultiSequenz = ActiveMultiSequenz;
						if(oActiveMultiSequenz != null)
						{
							// Faster polling (50 ms or 0 ms between steps) is used only when auto
							// repeat is on, or when an Immediate recording is between
							// InitializeRecord and Wait_RecordStopped. Every other case
							// polls at 200 to 600 ms.
							if(m_bRecordAutoRepeat_Active || 
								((m_eDoRecordMode == eDevice_RecordMode.Immediate) &&
								(m_eDoRecordStatus >= eRecordCtrl_RecordStatus.InitializeRecord&&
								m_eDoRecordStatus <= eRecordCtrl_RecordStatus.Wait_RecordStopped)))
							{
								bAutoRepeatTimingChanged=true;
							}
							else
								bAutoRepeatTimingChanged=false;

							switch(m_eDoRecordStatus)
							{
								// While an archive is still running, the step polls every 300 ms
								// and refreshes on each pass. Otherwise it asks the sequence to
								// initialize in the requested mode and proceeds without sleeping.
								case eRecordCtrl_RecordStatus.InitializeRecord:
									if(m_bArchivationInProgress==false)
									{
										//alte Daten löschen
										switch(m_eDoRecordMode)
										{
											case eDevice_RecordMode.Inactive:
												m_eDoRecordStatus=eRecordCtrl_RecordStatus.Inactive;
												break;
											case eDevice_RecordMode.Immediate:
											case eDevice_RecordMode.Live:
											case eDevice_RecordMode.Timed:
												// A false result leads to Error_InitializeRecord,
												// which shows a message box and then aborts.
												if(oActiveMultiSequenz.InitializeRecord(m_eDoRecordMode))
													m_eDoRecordStatus=eRecordCtrl_RecordStatus.Wait_RecordInitialized;
												else
													m_eDoRecordStatus=eRecordCtrl_RecordStatus.Error_InitializeRecord;
												break;
										}
										iWaitNextCommandTimeout_msec=0;
									}
									else
									{
										iWaitNextCommandTimeout_msec=300;
										iWaitNextUpdateTimeout_msec=0;
									}
									break;
								// Advances to StartRecord once every device reports
								// IsRecord_Initialized. Sequences without a device are skipped, so
								// an empty list advances at once.
								case eRecordCtrl_RecordStatus.Wait_RecordInitialized:
									//alle Devices sind initialisiert -> mit der Aufnahme beginnen
									//hat noch drei Status:
									//1. Timed: Download Aufnahme-Daten sofort nach Aufnahme starten
									//2. Immediate: Daten sofort im RingBuffer schreiben
									//   TickCount, StartTime,  wird zu Begin in RingPuffer geschrieben
									//   Time vom Start ein Beipackzettel der mitgesendet wird
									//3. Live: Daten werden vom Plc zu Plc übergeben
									bool bAllDevices_Initialized=true;
									int iDevice_Count = oActiveMultiSequenz.SingleSequenzList.Count;
									for (int iDevice=0;iDevice <iDevice_Count && (bAllDevices_Initialized != false);iDevice++)
									{
										SingleSequenz oSingleSequenz=oActiveMultiSequenz.SingleSequenzList[iDevice];
										if(oSingleSequenz.Device != null)
										{
											switch(m_eDoRecordMode)
											{
												case eDevice_RecordMode.Inactive:
													m_eDoRecordStatus=eRecordCtrl_RecordStatus.Inactive;
													break;
												case eDevice_RecordMode.Timed:
												case eDevice_RecordMode.Immediate:
												case eDevice_RecordMode.Live:
													if(oSingleSequenz.Device.IsRecord_Initialized() != true)
														bAllDevices_Initialized=false;
													break;
											}
										}
									}

									if(bAllDevices_Initialized)
										m_eDoRecordStatus=eRecordCtrl_RecordStatus.StartRecord;

									// Auto repeat, or an Immediate run in progress, polls every 50
									// ms and refreshes every 10 passes; otherwise it polls every
									// 300 ms and refreshes every pass.
									if(bAutoRepeatTimingChanged)
									{
										iWaitNextCommandTimeout_msec=50;
										iWaitNextUpdateTimeout_msec-=10;
									}
									else
									{
										iWaitNextCommandTimeout_msec=300;
										iWaitNextUpdateTimeout_msec=0;
									}
									break;
								// One StartRecord call on the sequence; a failure goes to
								// Error_StartRecord. No sleep follows.
								case eRecordCtrl_RecordStatus.StartRecord:
									switch(m_eDoRecordMode)
									{
										case eDevice_RecordMode.Inactive:
											m_eDoRecordStatus=eRecordCtrl_RecordStatus.Inactive;
											break;
										case eDevice_RecordMode.Immediate:
										case eDevice_RecordMode.Live:
										case eDevice_RecordMode.Timed:
											if(oActiveMultiSequenz.StartRecord(m_eDoRecordMode))
												m_eDoRecordStatus=eRecordCtrl_RecordStatus.Wait_RecordRecorded;
											else
												m_eDoRecordStatus=eRecordCtrl_RecordStatus.Error_StartRecord;
											break;
									}
									iWaitNextCommandTimeout_msec=0;
									break;
								// Advances when every device reports IsRecord_Recorded; the scan
								// stops at the first device that is not ready.
								case eRecordCtrl_RecordStatus.Wait_RecordRecorded:
									//warten bis alle Devices mit der Aufnahme fertig sind
									bool bAllDevice_Recorded=true;
									iDevice_Count = oActiveMultiSequenz.SingleSequenzList.Count;
									for (int iDevice=0;iDevice <iDevice_Count && (bAllDevice_Recorded != false);iDevice++)
									{
										SingleSequenz oSingleSequenz=oActiveMultiSequenz.SingleSequenzList[iDevice];
										if(oSingleSequenz.Device != null)
										{
											if(oSingleSequenz.Device.IsRecord_Recorded() != true)
												bAllDevice_Recorded=false;
										}
									}
									if(bAllDevice_Recorded)
										m_eDoRecordStatus=eRecordCtrl_RecordStatus.Wait_RecordStopped;

									if(bAutoRepeatTimingChanged)
									{
										iWaitNextCommandTimeout_msec=50;
										iWaitNextUpdateTimeout_msec-=10;
									}
									else
									{
										iWaitNextCommandTimeout_msec=300;
										iWaitNextUpdateTimeout_msec=0;
									}
									break;
								// When every device reports IsRecord_Stopped, the sequence-level
								// StopRecord is called once and the thread then waits for data
								// status.
								case eRecordCtrl_RecordStatus.Wait_RecordStopped:
									//warten bis alle Devices mit der Aufnahme fertig sind
									bool bAllDevice_RecordStopped=true;
									iDevice_Count = oActiveMultiSequenz.SingleSequenzList.Count;
									for (int iDevice=0;iDevice <iDevice_Count && (bAllDevice_RecordStopped != false);iDevice++)
									{
										SingleSequenz oSingleSequenz=oActiveMultiSequenz.SingleSequenzList[iDevice];
										if(oSingleSequenz.Device != null)
										{
											if(oSingleSequenz.Device.IsRecord_Stopped() != true)
												bAllDevice_RecordStopped=false;
										}
									}
									if(bAllDevice_RecordStopped)
									{
										oActiveMultiSequenz.StopRecord();
										m_eDoRecordStatus=eRecordCtrl_RecordStatus.WaitDataStatus;
									}

									if(bAutoRepeatTimingChanged)
									{
										iWaitNextCommandTimeout_msec=50;
										iWaitNextUpdateTimeout_msec-=10;
									}
									else
									{
										iWaitNextCommandTimeout_msec=300;
										iWaitNextUpdateTimeout_msec=0;
									}
									break;
								// Waits until every device has reported its data status. The next
								// step then depends on the mode and on whether any device holds
								// data.
								case eRecordCtrl_RecordStatus.WaitDataStatus:
									bool bAllWait_DataStatus_Received=true;
									iDevice_Count = oActiveMultiSequenz.SingleSequenzList.Count;
									for (int iDevice=0;iDevice <iDevice_Count && (bAllWait_DataStatus_Received != false);iDevice++)
									{
										SingleSequenz oSingleSequenz=oActiveMultiSequenz.SingleSequenzList[iDevice];
										if(oSingleSequenz.Device != null)
										{
											if(oSingleSequenz.Device.IsRecord_DataStatusReceived() != true)
												bAllWait_DataStatus_Received=false;
										}
									}
									//alle Devices haben Data Ready, nur anzeigen
									if(bAllWait_DataStatus_Received)
									{
										//Prüfung - ob evlt. ein Gerät error gesendet hat, man muss sich nicht auf method im Gui verlassen
										bool bDeviceStatus=false;
										// Checks every device rather than stopping early. For
										// example, with three devices where only one is DataReady,
										// bDeviceStatus is true and a Timed or Immediate run goes
										// on to DownloadRecord; with none, the run ends as
										// Inactive.
										for (int iDevice=0;iDevice <iDevice_Count;iDevice++)
										{
											SingleSequenz oSingleSequenz=oActiveMultiSequenz.SingleSequenzList[iDevice];
											if(oSingleSequenz.Device != null)
											{
												if(oSingleSequenz.Device.RecordStatus == eDevice_RecordStatus.DataReady)
													bDeviceStatus=true;
											}
										}
										//hole alle Daten vom Device ab
										switch(m_eDoRecordMode)
										{
											case eDevice_RecordMode.Inactive:
												m_eDoRecordStatus=eRecordCtrl_RecordStatus.Inactive;
												break;
											case eDevice_RecordMode.Timed:
											case eDevice_RecordMode.Immediate:
												if(bDeviceStatus)
													m_eDoRecordStatus=eRecordCtrl_RecordStatus.DownloadRecord;
												else
													m_eDoRecordStatus=eRecordCtrl_RecordStatus.Inactive;
												break;
											// Live runs skip the download and go straight to
											// archiving.
											case eDevice_RecordMode.Live:
												m_eDoRecordStatus=eRecordCtrl_RecordStatus.ArchivateRecord;
												break;
										}
									}
									if(bAutoRepeatTimingChanged)
									{
										iWaitNextCommandTimeout_msec=0;
										iWaitNextUpdateTimeout_msec-=10;
									}
									else
									{
										iWaitNextCommandTimeout_msec=300;
										iWaitNextUpdateTimeout_msec=0;
									}
									break;
								// Starts the download through the sequence; a false result goes to
								// Error_DownloadRecord.
								case eRecordCtrl_RecordStatus.DownloadRecord:
									//hole alle Daten vom Device ab
									switch(m_eDoRecordMode)
									{
										case eDevice_RecordMode.Inactive:
											m_eDoRecordStatus=eRecordCtrl_RecordStatus.Inactive;
											break;
										case eDevice_RecordMode.Timed:
										case eDevice_RecordMode.Immediate:
											if(oActiveMultiSequenz.DownloadRecord())
												m_eDoRecordStatus=eRecordCtrl_RecordStatus.Wait_RecordDownloaded;
											else
												m_eDoRecordStatus=eRecordCtrl_RecordStatus.Error_DownloadRecord;
											break;
										case eDevice_RecordMode.Live:
											 m_eDoRecordStatus=eRecordCtrl_RecordStatus.ArchivateRecord;
											break;
									}
									if(bAutoRepeatTimingChanged)
									{
										iWaitNextCommandTimeout_msec=0;
										iWaitNextUpdateTimeout_msec-=10;
									}
									else
									{
										iWaitNextCommandTimeout_msec=300;
										iWaitNextUpdateTimeout_msec=0;
									}
									break;
								// Advances to archiving when every device reports
								// IsRecordDownloadData_Ready.
								case eRecordCtrl_RecordStatus.Wait_RecordDownloaded:
									//warten bis alle Devices mit dem Herunterladen fertig sind
									bool bAllWait_RecordDownloaded=true;
									iDevice_Count = oActiveMultiSequenz.SingleSequenzList.Count;
									for (int iDevice=0;iDevice <iDevice_Count && (bAllWait_RecordDownloaded != false);iDevice++)
									{
										SingleSequenz oSingleSequenz=oActiveMultiSequenz.SingleSequenzList[iDevice];
										if(oSingleSequenz.Device != null)
										{
											if(oSingleSequenz.Device.IsRecordDownloadData_Ready() != true)
												bAllWait_RecordDownloaded=false;
										}
									}
									if(bAllWait_RecordDownloaded)
										m_eDoRecordStatus=eRecordCtrl_RecordStatus.ArchivateRecord;
									if(bAutoRepeatTimingChanged)
									{
										iWaitNextCommandTimeout_msec=50;
										iWaitNextUpdateTimeout_msec-=10;
									}
									else
									{
										iWaitNextCommandTimeout_msec=300;
										iWaitNextUpdateTimeout_msec=0;
									}
									break;
								// The flag and the new status are set before the archive thread
								// starts, so the next pass already sees Wait_RecordArchivated and
								// a new InitializeRecord waits on the flag.
								case eRecordCtrl_RecordStatus.ArchivateRecord:
									m_bArchivationInProgress=true;
									m_eDoRecordStatus=eRecordCtrl_RecordStatus.Wait_RecordArchivated;
									Thread oThreadArchivateActiveMultiSequence = new Thread(new ThreadStart(ArchivateActiveMultiSequence));
									oThreadArchivateActiveMultiSequence.Priority=System.Threading.ThreadPriority.Normal;
									oThreadArchivateActiveMultiSequence.Start();

									if(bAutoRepeatTimingChanged)
									{
										iWaitNextCommandTimeout_msec=0;
										iWaitNextUpdateTimeout_msec-=10;
									}
									else
									{
										iWaitNextCommandTimeout_msec=200;
										iWaitNextUpdateTimeout_msec=0;
									}
									break;

								// Returns to Inactive on the next pass without waiting for the
								// archive thread; m_bArchivationInProgress is what holds back the
								// next initialization.
								case eRecordCtrl_RecordStatus.Wait_RecordArchivated:
									m_eDoRecordStatus=eRecordCtrl_RecordStatus.Inactive;
									m_eDoRecordMode=eDevice_RecordMode.Inactive;

									if(bAutoRepeatTimingChanged)
									{
										iWaitNextCommandTimeout_msec=0;
										iWaitNextUpdateTimeout_msec-=10;
									}
									else
									{
										iWaitNextCommandTimeout_msec=200;
										iWaitNextUpdateTimeout_msec=0;
									}
									break;
								// Idle step. Without auto repeat it sleeps 600 ms per pass; with
								// auto repeat it queues a new Timed InitializeRecord at once.
								case eRecordCtrl_RecordStatus.Inactive:
									//wenn AutoRepeat nicht aktiv ist, dann eine Pause einlegen
									//und erst das roll-back auf
									if(m_bRecordAutoRepeat_Active != true)
									{
										m_eDoRecordStatus=eRecordCtrl_RecordStatus.Inactive;
										m_eDoRecordMode=eDevice_RecordMode.Inactive;
										iWaitNextCommandTimeout_msec=600;
										iWaitNextUpdateTimeout_msec=0;
									}
									else
									{
										m_eDoRecordMode=eDevice_RecordMode.Timed;
										m_eDoRecordStatus=eRecordCtrl_RecordStatus.InitializeRecord;
										iWaitNextCommandTimeout_msec=0;
										iWaitNextUpdateTimeout_msec-=10;
									}
									break;
								// A successful abort continues through Wait_RecordStopped, so the
								// usual stop, data-status and download path follows. A failure
								// shows the network-help message.
								case eRecordCtrl_RecordStatus.AbortRecord:
									if(oActiveMultiSequenz.AbortRecord())
										m_eDoRecordStatus=eRecordCtrl_RecordStatus.Wait_RecordStopped;
									else
										m_eDoRecordStatus=eRecordCtrl_RecordStatus.Error_AbortRecord;
									m_bRecordAutoRepeat_Active=false;
									iWaitNextCommandTimeout_msec=300;
									iWaitNextUpdateTimeout_msec=0;
									break;
								// Each error step clears auto repeat and shows a modal message box
								// from the control thread, which blocks the loop until the user
								// closes it.
								case eRecordCtrl_RecordStatus.Error_InitializeRecord:
									m_bRecordAutoRepeat_Active=false;
									iWaitNextCommandTimeout_msec=300;
									iWaitNextUpdateTimeout_msec=0;
									System.Windows.Forms.MessageBox.Show(this.PlugInModule.Translate("Record_ManagerCtrl.Error_InitializeRecord","Initialisierung der Geräte ist fehlgeschlagen"+"\r\n"+
										"Aufnahme wird abgebrochen"),
										PlugInModule.Translate("DialogTitle.Error","Fehler"),
										System.Windows.Forms.MessageBoxButtons.OK,
										System.Windows.Forms.MessageBoxIcon.Error);
									// Initialization and start failures are followed by an abort
									// of the devices.
									m_eDoRecordStatus=eRecordCtrl_RecordStatus.AbortRecord;
									break;
								case eRecordCtrl_RecordStatus.Error_StartRecord:
									m_bRecordAutoRepeat_Active=false;
									iWaitNextCommandTimeout_msec=300;
									iWaitNextUpdateTimeout_msec=0;
									System.Windows.Forms.MessageBox.Show(this.PlugInModule.Translate("Record_ManagerCtrl.Error_StartRecord","Start der Aufnahme in den Geräten ist fehlgeschlagen"+"\r\n"+
										"Aufnahme wird abgebrochen"),
										PlugInModule.Translate("DialogTitle.Error","Fehler"),
										System.Windows.Forms.MessageBoxButtons.OK,
										System.Windows.Forms.MessageBoxIcon.Error);
									m_eDoRecordStatus=eRecordCtrl_RecordStatus.AbortRecord;
									break;
								// A failed abort is not retried; the controller simply returns to
								// Inactive.
								case eRecordCtrl_RecordStatus.Error_AbortRecord:
									m_bRecordAutoRepeat_Active=false;
									iWaitNextCommandTimeout_msec=300;
									iWaitNextUpdateTimeout_msec=0;
									System.Windows.Forms.MessageBox.Show(this.PlugInModule.Translate("Record_ManagerCtrl.Error_AbortRecord","Abbruch der Aufnahme in den Geräte ist fehlgeschlagen"+"\r\n")+
										PlugInModule.Translate("DeviceManager.Error_ToDo_Network","Verbindung prüfen, und gegebenenfalls folgende Schritte ausführen"+"\r\n;"+
										"- Netzwerk trennen,\r\n"+
										"- Gerät(e) neu starten\r\n"+
										"- Netzwerk wieder verbinden"),
										PlugInModule.Translate("DialogTitle.Error","Fehler"),
										System.Windows.Forms.MessageBoxButtons.OK,
										System.Windows.Forms.MessageBoxIcon.Error);
									m_eDoRecordStatus=eRecordCtrl_RecordStatus.Inactive;
									m_eDoRecordMode=eDevice_RecordMode.Inactive;							
									break;
								// A failed download ends the run as Inactive; nothing is archived.
								case eRecordCtrl_RecordStatus.Error_DownloadRecord:
									m_bRecordAutoRepeat_Active=false;
									iWaitNextCommandTimeout_msec=300;
									iWaitNextUpdateTimeout_msec=0;
									System.Windows.Forms.MessageBox.Show(this.PlugInModule.Translate("Record_ManagerCtrl.Error_DownloadRecord","Herunterladen der Aufnahme von den Geräten ist fehlgeschlagen"),
										PlugInModule.Translate("DialogTitle.Error","Fehler"),
										System.Windows.Forms.MessageBoxButtons.OK,
										System.Windows.Forms.MessageBoxIcon.Error);
									m_eDoRecordStatus=eRecordCtrl_RecordStatus.Inactive;
									m_eDoRecordMode=eDevice_RecordMode.Inactive;									
									break;
								// Reports an archiving error and resets the controller; auto
								// repeat stays off.
								case eRecordCtrl_RecordStatus.Error_ArchivateRecord:
									m_bRecordAutoRepeat_Active=false;
									iWaitNextCommandTimeout_msec=300;
									iWaitNextUpdateTimeout_msec=0;
									System.Windows.Forms.MessageBox.Show(PlugInModule.Translate("Record_ManagerCtrl.Error_ArchivateRecord","Fehler bei 'Aufnahme wird archiviert'"),
										PlugInModule.Translate("DialogTitle.Error","Fehler"),
										System.Windows.Forms.MessageBoxButtons.OK,
										System.Windows.Forms.MessageBoxIcon.Error);
									m_eDoRecordStatus=eRecordCtrl_RecordStatus.Inactive;
									m_eDoRecordMode=eDevice_RecordMode.Inactive;
									break;

							}
						}

						//nur runter zählen wenn nicht gestoppt wird
						if(m_bThreadRecordControl_Stop != true)
						{
							//count runterzählen -> wenn negativ -> update
							if(iWaitNextUpdateTimeout_msec <=0)
							{
								// Countdown expired: refresh, and restart the countdown at 100 so
								// that fast steps refresh again after 10 passes.
								iWaitNextUpdateTimeout_msec=100;
								//Display-Update nur wenn angezeigt, sonst unötig, da eh kein Refresh gemacht wird
								if(this.Visible)
									DisplayUpdateControls();
							}
							//Warten nur wenn nicht gestoppt wird
							if((m_bThreadRecordControl_Stop != true)&&(iWaitNextCommandTimeout_msec > 0))
								System.Threading.Thread.Sleep(iWaitNextCommandTimeout_msec);
						}	//if(m_bThreadRecordControl_Stop != true)
					}
					catch(ThreadInterruptedException excThreadIntExc)
					{
						// An interrupt only ends the current sleep early; the loop carries on with
						// its next pass.
						System.Diagnostics.Trace.WriteLine("RecordControlThread" + excThreadIntExc.Message);
					}

					#endregion
				}	//end while(!m_bThreadRecordControl_Stop)

				//Thread-Wartefunktion fertigstellen
				m_oAutoEventThreadRecordControlFinished.Set();
				// Signals the end of the loop to StopRecordControlThread and frees the slot for a
				// new thread.
				m_oThreadRecordControl=null;

			}	//end try
			catch(ThreadAbortException excThreadAbortExc)
			{
				// Without ResetAbort the runtime would raise ThreadAbortException again at the end
				// of this catch; cancelling it lets the final Set and the null assignment run.
				System.Threading.Thread.ResetAbort();
				Trace.WriteLine((String) excThreadAbortExc.ExceptionState );
			}
			catch(ThreadInterruptedException excThreadIntExc)
			{
				System.Diagnostics.Trace.WriteLine(excThreadIntExc.Message);
			}
			catch(System.Exception excExc )
			{
				System.Diagnostics.Trace.WriteLine("RecordControlThread" + excExc.Message);
			}
			//Thread-Wartefunktion fertigstellen
			m_oAutoEventThreadRecordControlFinished.Set();
			// Reached after a normal exit and after any caught exception, so the field is always
			// cleared when the thread leaves.
			m_oThreadRecordControl=null;
		}

		#endregion

		#region ----------------------- ArchivateActiveMultiSequence --------
		/// <summary>
		/// Started on its own thread by the ArchivateRecord step; Invoke runs the worker on the UI
		/// thread and blocks that archive thread until it finishes.
		/// </summary>
		public void ArchivateActiveMultiSequence()
		{
			if(this.InvokeRequired)
				this.Invoke(new System.Windows.Forms.MethodInvoker(this.ArchivateActiveMultiSequence_Worker));
			else
				this.ArchivateActiveMultiSequence_Worker();
		}
		/// <summary>
		/// Renames the active sequence, prepares the notification, archives through the plug-in
		/// module, writes the notification with optional image attachments, deletes the temporary
		/// images, and may request an autosave.
		/// </summary>
		protected void ArchivateActiveMultiSequence_Worker()
		{
			//MultiSequenz Namen durch aktuelelControlzeit  ersetzen
			MultiSequenz oActiveMultiSequenz = ActiveMultiSequenz;
			// The archive name is the current local time in the current culture's default format.
			string strNewSequenceName = DateTime.Now.ToString();
			// Renamed before archiving so that the archived sequence and the mail body both carry
			// this name.
			oActiveMultiSequenz.MultiSequenzName=strNewSequenceName;	
			
			//Archivieren
			if(PlugInModule != null)
			{
				// Set again here; cleared only after PlugInModule.ArchivateActiveMultiSequence
				// returns.
				m_bArchivationInProgress=true;
				
				string strMsgPopUp=PlugInModule.Translate("InformationService.NewRecordAvailabe","Neue Aufnahme steht im Aufnahmearchiv zur Verfügung");
				string strMsgSubject=PlugInModule.Translate("InformationService.NewRecordAvailabeSubject","Neu Aufnahme abgeschlossen");
				// Body text: the popup message, a blank line, then the new sequence name.
				string strMsgMailBody=strMsgPopUp+":\r\n\r\n"+oActiveMultiSequenz.MultiSequenzName+"\r\n";
				// The translated template receives the earliest record time as {0} and the latest
				// as {1}.
				strMsgMailBody += string.Format(PlugInModule.Translate("InformationService.NewRecordAvailabeContent","Start: {0}\r\nStop: {1} \r\nAnhang zeigt jeweils das Bild zum Startzeitpunkt.\r\n"),oActiveMultiSequenz.GetRecordData_MinTime().ToString(),oActiveMultiSequenz.GetRecordData_MaxTime().ToString());

				ArrayList myMailAttachments=new ArrayList();
				// Images are written and attached only when notification e-mail is enabled in the
				// preferences.
				if(PlugInModule.Preferences.UserInformationService_SendNotificationEMail )
					{
						
					for(int iDevice=0;iDevice < oActiveMultiSequenz.SingleSequenzList.Count ;iDevice++)
					{
						//StartImage
						if(oActiveMultiSequenz.SingleSequenzList[iDevice].SequenzDataList != null)
						{
							if(oActiveMultiSequenz.SingleSequenzList[iDevice].SequenzDataList.Count > 0)
							{
								// Only the first data entry of each sequence is attached, and only
								// if it is an image. A sequence without a device is skipped; the
								// catch below covers only the save and the
								// attachment.
								ISequenzData_Image oSequenzData_Image=(oActiveMultiSequenz.SingleSequenzList[iDevice].SequenzDataList[0] as ISequenzData_Image);
								if(oSequenzData_Image != null && oActiveMultiSequenz.SingleSequenzList[iDevice].Device != null)
								{
									// The file name comes from the device name with unusable
									// characters replaced; for example, a device named "Line:1/A"
									// gives "Line_1_A.jpg". ProjectPath is joined by plain
									// concatenation, so the result depends on ProjectPath ending
									// in a separator.
									string filename=oActiveMultiSequenz.SingleSequenzList[iDevice].Device.DeviceName+".jpg";
									for(int i=0;i < Path.InvalidPathChars.Length;i++ )
										filename=filename.Replace(Path.InvalidPathChars[i],'_');
									filename=filename.Replace(':','_');
									filename=filename.Replace('\\','_');
									filename=filename.Replace('/','_');
									filename=filename.Replace('*','_');
									filename=filename.Replace('?','_');
									filename=PlugInModule.ProjectPath+filename;
									try
									{
									// If saving or attaching fails, that device simply has no
									// attachment; the error is traced.
									oSequenzData_Image.Image.Save(filename,System.Drawing.Imaging.ImageFormat.Jpeg);
									MailAttachment myMailAttachment=new MailAttachment(filename);
									myMailAttachments.Add(myMailAttachment);
									}
									catch(System.Exception exc)
									{
										System.Diagnostics.Trace.WriteLine(exc.Message);
									}
								}
							}	//ist DataList != null?
						}
					}
					}
					


				//Archivate
				PlugInModule.ArchivateActiveMultiSequence();
				// Clearing the flag releases a waiting InitializeRecord. The notification is
				// written next, and the attachment files must still exist at that point.
				m_bArchivationInProgress=false;

				//write user information into the FCT-Cookie
				PlugInModule.UserInformationService_Write(eUserInformationServiceType.Recorded,
					strMsgPopUp,
					strMsgSubject,
					strMsgMailBody,
					myMailAttachments);

				//Delete all files
				for(int i=myMailAttachments.Count-1;i >= 0;i--)
				{
					// Walks backwards while removing, and deletes each image file only after its
					// attachment has been taken out of the list.
					MailAttachment myMailAttachment =myMailAttachments[i] as MailAttachment;
					if(myMailAttachment != null)
					{
						string ImageName=myMailAttachment.Filename;
						myMailAttachments.RemoveAt(i);
						
						
						//files dürfen erst wieder gelöscht werden wenn die MailAttachment-Objecte aus dem Array
						//entfernt werden, NACHDEM fct-cookie geschrieben wurde ( der Mail-Manager benötigt diese)
						myMailAttachment=null;
						// Each temporary JPEG is deleted after UserInformationService_Write has
						// run.
						System.IO.File.Delete(ImageName);
					}
				}

				// Autosave is requested through a plug-in command with an empty placeholder object
				// as the reference argument.
				if(PlugInModule.Preferences!=null && PlugInModule.Preferences.AutoSave)
				{
					object oSaveData=new object();
					PlugInModule.SendPlugInCommand(Zallevia.FCT.Interfaces.PlugInInterface.ePlugInCommando.SaveMeasureData,ref oSaveData);
				}
			}
		}
		#endregion

		#region ------------------ FormEvents & Mouse Events ----------------
		/// <summary>
		/// Applies the current language, starts the control thread so it begins polling and
		/// refreshing, then draws the initial state.
		/// </summary>
		private void Record_ManagerCtrl_Load(object sender, System.EventArgs e)
		{
			//Texte von Ctrls  in aktuelle Sprache
			Translate();
			// Starts the idle loop that keeps the buttons and status list current even before any
			// recording is started.
			this.StartRecordControlThread();
			
			//Visible Ctrs im Ctrl anzeigen
			this.DisplayUpdateControls();
		}
		#endregion

		#region -------------------- Load/Save Preferences -----------------
		/// <summary>
		/// Restores the splitter position, status panel width and the three column widths. It does
		/// nothing without a module or preferences.
		/// </summary>
		public override void LoadPreferences(string strFamilyPath)
		{
			//Funktion erben und um die eigene Ctrl-Referenzen erweitern
			if( m_oPlugInModule == null )
				return;

			Preferences oPreferences=m_oPlugInModule.Preferences;
			if(oPreferences != null)
			{
				m_oSplitter.Left  = oPreferences.Record_ManagerCtrl_m_oSplitter_Left;
				m_oPnlStatusList.Width = oPreferences.Record_ManagerCtrl_PnlStatusList_Width;

				m_oColDeviceName.Width  = oPreferences.Record_ManagerCtrl_ColDeviceName_Width;
				m_oColDeviceRecMode.Width  = oPreferences.Record_ManagerCtrl_ColRecMode_Width;
				m_oColRecStatus.Width  = oPreferences.Record_ManagerCtrl_ColRecStatus_Width;
			}
		}
		/// <summary>
		/// Stores the same five layout values that LoadPreferences restores.
		/// </summary>
		public override void SavePreferences(string strFamilyPath)
		{
			//Funktion erben und um die eigene Ctrl-Referenzen erweitern
			if( m_oPlugInModule == null )
				return;

			Preferences oPreferences=m_oPlugInModule.Preferences;
			if(oPreferences != null)
			{
				oPreferences.Record_ManagerCtrl_m_oSplitter_Left  = this.m_oSplitter.Left;
				oPreferences.Record_ManagerCtrl_PnlStatusList_Width = this.m_oPnlStatusList.Width;

				oPreferences.Record_ManagerCtrl_ColDeviceName_Width = this.m_oColDeviceName.Width; 
				oPreferences.Record_ManagerCtrl_ColRecMode_Width = this.m_oColDeviceRecMode.Width;
				oPreferences.Record_ManagerCtrl_ColRecStatus_Width = this.m_oColRecStatus.Width;

			}
		}
		#endregion


		/// <summary>
		/// The thread refreshes only while the page is visible, so becoming visible triggers a
		/// refresh to catch up.
		/// </summary>
		private void Record_ManagerCtrl_VisibleChanged(object sender, System.EventArgs e)
		{
			//DisplayUpdateControls wenn eingeblendet
			//wenn ausgeblendet nicht nötig, da kein Refresh gemacht wird
			if(this.Visible)
				DisplayUpdateControls();
		}

		#region ---------------- Interface: IUserCmdCtrl / IUserDataCtrl ---------------------

		#region ---------------- NetworkState -----------------
		/// <summary>
		/// Rebuilds the controller state from the devices, then updates the buttons for the new
		/// network state.
		/// </summary>
		public override void OnNetworkStateChanged(Object sender, DeviceManager_EventArgs e)
		{
			ReSyncWithNetworkState();
			//Toolbets enable/disable
			DisplayUpdateControls();
		}
		/// <summary>
		/// Sets m_eDoRecordMode and m_eDoRecordStatus to match what the devices report, so the
		/// state machine continues an already running recording. With the network offline or mixed,
		/// it resets both to Inactive.
		/// </summary>
		private void ReSyncWithNetworkState()
		{
			DeviceManager oActiveDeviceManager = ActiveDeviceManager;
			if(oActiveDeviceManager != null)
			{
				switch(oActiveDeviceManager.NetworkState)
				{
					case eDeviceManager_NetworkState.Offline:
					case eDeviceManager_NetworkState.Error_Online_Offline_Mix:
						// An offline or mixed network leaves nothing to control; the thread is not
						// started on this path.
						m_eDoRecordMode		=eDevice_RecordMode.Inactive;
						m_eDoRecordStatus   =eRecordCtrl_RecordStatus.Inactive;
						break;
					case eDeviceManager_NetworkState.Online:

						// Without an active sequence the method returns before starting the
						// thread.
						MultiSequenz oActiveMultiSequenz = ActiveMultiSequenz;
						if(oActiveMultiSequenz == null)
							return;

						int iDevice_Count = oActiveMultiSequenz.SingleSequenzList.Count;

						//zuerst prüfen ob alle Device ONLINE sind
						bool bAllDevices_Online=true;
						//prüfen ob alle Devices den gleichen RecordMode haben
						bool bAllDevices_RecordStatus=true;

						eDevice_RecordMode eCommon_RecordMode = eDevice_RecordMode.Inactive;

						//prüfen ob alle Devices IDLE status erreicht haben
						eDevice_RecordStatus eCommon_RecordStatus2=eDevice_RecordStatus.Finished;
						bool bUnknownRecordStatus=false;

						// Every device must be online and in Idle_Recording_Inactiv; any other
						// device status makes the result an abort.
						for (int iDevice=0;iDevice <iDevice_Count;iDevice++)
						{
							IDevice oDevice=oActiveMultiSequenz.SingleSequenzList[iDevice].Device;
							if(oDevice != null )
							{
								if(oDevice.DeviceOnline==false)
									bAllDevices_Online=false;
								else if(oDevice.DeviceStatus != eDevice_DeviceStatus.Idle_Recording_Inactiv)
									bAllDevices_Online=false;

							}
						}

						if(bAllDevices_Online)
						{
							// Finds one mode shared by all devices whose mode is not Inactive. For
							// example, Timed, Inactive and Timed give Timed, while Timed and Live
							// are a mismatch.
							for (int iDevice=0;iDevice <iDevice_Count;iDevice++)
							{
								IDevice oDevice=oActiveMultiSequenz.SingleSequenzList[iDevice].Device;

								if(oDevice != null  )
									if(oDevice.RecordMode != eDevice_RecordMode.Inactive)
									{
										if(eCommon_RecordMode == eDevice_RecordMode.Inactive)
										{
											eCommon_RecordMode = oDevice.RecordMode;
										}
										else
											if(eCommon_RecordMode != oDevice.RecordMode)
										{
											bAllDevices_RecordStatus=false;
										}
									}
							}
						}

						if(bAllDevices_Online)
						{
							if(bAllDevices_RecordStatus)
							{
								// Keeps the lowest record status in enum order that is at least
								// Initializing and below Finished, so the controller resumes at
								// the earliest stage any device is still in. A status at or below
								// Inactive marks the state as unknown.
								for (int iDevice=0;iDevice <iDevice_Count;iDevice++)
								{
									IDevice oDevice=oActiveMultiSequenz.SingleSequenzList[iDevice].Device;
									if(oDevice != null )
									{
										if(oDevice.RecordStatus >= eDevice_RecordStatus.Initializing &&
											oDevice.RecordStatus < eCommon_RecordStatus2)
											eCommon_RecordStatus2 = oDevice.RecordStatus;
										else if(oDevice.RecordStatus <= eDevice_RecordStatus.Inactive) 
											bUnknownRecordStatus=true;
									}
								}
							}
						}
						// Offline or busy devices, mixed modes or an unknown status lead to a
						// Timed AbortRecord, which the thread then carries out.
						if(bAllDevices_Online==false || 
							bAllDevices_RecordStatus==false ||
							bUnknownRecordStatus)
						{
							//SubState setzen und nixts mehr übernehmen
							m_eDoRecordMode=eDevice_RecordMode.Timed;
							m_eDoRecordStatus=eRecordCtrl_RecordStatus.AbortRecord;
						}
						else
						{
							// Maps the common device status to the controller step that waits for
							// its completion.
							m_eDoRecordMode=eCommon_RecordMode;
							switch(eCommon_RecordStatus2)
							{
								case eDevice_RecordStatus.Initializing:
								case eDevice_RecordStatus.Initialized:
									m_eDoRecordStatus=eRecordCtrl_RecordStatus.Wait_RecordInitialized;
									break;
								case eDevice_RecordStatus.RecordStart:
								case eDevice_RecordStatus.Wait_VariableLoad:
								case eDevice_RecordStatus.Sample:
								case eDevice_RecordStatus.Recorded:
									m_eDoRecordStatus=eRecordCtrl_RecordStatus.Wait_RecordRecorded;
									break;
								case eDevice_RecordStatus.Stop:
									m_eDoRecordStatus=eRecordCtrl_RecordStatus.Wait_RecordStopped;
									break;
								// Finished and any status not listed leave the controller idle.
								default:
								case eDevice_RecordStatus.Finished:
									m_eDoRecordStatus=eRecordCtrl_RecordStatus.Inactive;
									break;
							}
						}
						// The thread is started or woken for every online case that got past the
						// null check, so the chosen status is acted on.
						StartRecordControlThread(); 
						break;
					default:
						break;
				}
			}
		}
		#endregion

		#region ------------- DeviceEvents -------------
		/// <summary>
		/// A changed device list only needs a refresh; the worker adds and removes rows and display
		/// controls itself.
		/// </summary>
		public override void OnNetworkListChanged(Object sender, DeviceManager_EventArgs e)
		{
			DisplayUpdateControls();
		}

		/// <summary>
		/// No action; subscribed only so that AddEventHandlers can attach all four device-manager
		/// events.
		/// </summary>
		public override void OnDeviceAddedToNetwork(Object sender, DeviceManager_EventArgs e)
		{
		}

		/// <summary>
		/// No action; removed devices disappear from the list on the next refresh, because rows are
		/// matched against the sequence list.
		/// </summary>
		public override void OnDeviceRemovedFromNetwork(Object sender, DeviceManager_EventArgs e)
		{
		}
		#endregion

		#endregion



		/// <summary>
		/// Wired to the start-options menu popup in InitializeComponent; it performs no action.
		/// </summary>
		private void m_oMnuStartRecordOptions_Popup(object sender, System.EventArgs e)
		{
			
		}
	}
}
