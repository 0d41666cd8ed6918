using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Management;

using Zallevia.FCT.PlugInImplementation.SBOX_M;                 // The implementation of the abstract base classes
using Zallevia.FCT.PlugInImplementation.SBOX_M.Firmware;        // The implementation of the firmware device
using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;      // Interfaces to glue EMT Tool and sequence plug-in together
using Zallevia.FCT.PlugInImplementation.SBOX_M.Base;            // The implementation of the Settings control
using Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Translation;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Interfaces;
using Zallevia.Common.HelpSupport;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Settings control of a device: shows its name, status, property control and live control.
	/// </summary>
	public class SettingsCtrl : System.Windows.Forms.UserControl, ITabPage_BasicCtrl
	{
		// ==================================================================
		// === SYNCHRONOUS TRANSLATE_KEY PROPERTY ===========================
		// ==================================================================
		#region PROPERTIES

		#region Properties: Public

		// ==================================================================
		// === LANGUAGE CHANGED PROPERTY ======================================
		// ------------------------------------------------------------------
		#region Property: LanguageChanged

		/// <summary>
		/// Called when the language has changed.
		/// </summary>
		public virtual void OnLanguageChanged(object sender, System.EventArgs e) 
		{
			Translate();
		}

		/// <summary>
		/// Translate texts
		/// </summary>
		protected void Translate()
		{
			if (m_oSingleSequenz.PlugInModule != null)
			{
			}
		}

		#endregion

		// ==================================================================
		// === SELECTEDINDEXCHANGED PROPERTY ================================
		// ------------------------------------------------------------------
		#region Property: SelectedIndexChanged

		/// <summary>
		/// Is called when a device is switched on or off in the settings tab
		/// </summary>
		public event System.EventHandler SelectedIndexChanged
		{
			// The handlers are kept in private fields so that OnSelectedIndexChanged can pass the
			// parent's event on to them. The handlers may be null when nobody has subscribed.
			add{ m_ehSelectedIndexChanged += value; }
			remove{ m_ehSelectedIndexChanged -= value; }
		}

		#endregion
		// ==================================================================
		// === TABPAGESELECTED PROPERTY =====================================
		// ------------------------------------------------------------------
		#region Property: TabPageSelected

		/// <summary>
		/// Is called when a device is switched on or off in the settings tab
		/// </summary>
		public event System.EventHandler TabPageSelected
		{
			add{ m_ehTabPageSelected += value; }
			remove{ m_ehTabPageSelected -= value; }
		}

		#endregion
		// ==================================================================
		// === TABPAGEDESELECTED PROPERTY ===================================
		// ------------------------------------------------------------------
		#region Property: TabPageDeSelected

		/// <summary>
		/// Is called when a device is switched on or off in the settings tab
		/// </summary>
		public event System.EventHandler TabPageDeSelected
		{
			add{ m_ehTabPageDeSelected += value; }
			remove{ m_ehTabPageDeSelected -= value; }
		}

		#endregion
		#endregion

		#endregion

		// ==================================================================
		// === PRIVATE VARIABLES ============================================
		// ==================================================================
		#region PRIVATE VARIABLES
		
		/// <summary>
		///  Required designer variable.
		/// </summary>
		private System.ComponentModel.Container			components = null;
		private System.Windows.Forms.Panel				m_oPnlSettingsData = null;
		private System.Windows.Forms.Control			m_oPropertyCtrl = null;
		private System.Windows.Forms.Splitter			m_oSplitter = null;
		private System.Windows.Forms.Panel				m_oPnlVideoData = null;
		private System.Windows.Forms.Control			m_oLiveCtrl = null;
		private System.Windows.Forms.Panel				m_oPnlTop = null;
		private System.Windows.Forms.PictureBox			m_oPBoxStatus = null;
		private System.Windows.Forms.Label				m_oLblDeviceName = null;
		private System.Windows.Forms.ImageList			m_oImgLstStatus = null;
		private System.Windows.Forms.PictureBox			m_oPBoxDeviceCtrl = null;
		private EventHandler							m_ehSelectedIndexChanged = null;
		private EventHandler							m_ehTabPageSelected = null;
		private EventHandler							m_ehTabPageDeSelected = null;
		private IDevice									m_itfDevice = null;
		private SingleSequenz							m_oSingleSequenz = null;
		private EventHandler							m_ehDisplayUpdate = null;
		private bool									m_bIsDisposed = false;

		#endregion

		// ==================================================================
		// === PUBLIC FUNCTIONS =============================================
		// ==================================================================
		#region PUBLIC FUNCTIONS

		#region Function: Constructor

		/// <summary>
		/// [public constructor] SettingsCtrl
		/// </summary>
		public SettingsCtrl(SingleSequenz oSingleSequenz, IDevice itfDevice)
		{
			// Both references are checked before anything is stored, so a half-built control is
			// never left holding a null device or sequence.
			if(oSingleSequenz == null)
				throw new System.ArgumentNullException("SingleSequenz oSingleSequenz", "SettingsCtrl(): Contructor was called with null reference");

			if(itfDevice == null)
				throw new System.ArgumentNullException("IDevice itfDevice", "SettingsCtrl(): Contructor was called with null reference");

			// Store pointers
			m_oSingleSequenz = oSingleSequenz;
			// The device is read on every data update and on every show, and it is never checked
			// for null again. Only this constructor guarantees it is set.
			m_itfDevice = itfDevice;

			// init
			InitializeComponent();

			// Init help support
			m_oSingleSequenz.AddHelpSupport(this);
		}
		

		#endregion
		#region Function: Destructor

		/// <summary>
		/// [public destructor] ~SettingsCtrl
		/// </summary>
		~SettingsCtrl()
		{
			// Zeiger aufheben
			m_itfDevice = null;
			m_oSingleSequenz = null;

		}
		#endregion
	
		#region Function: Dispose

		/// <summary>
		/// Reports this class's own flag. Dispose(bool) sets it on entry, before base.Dispose runs,
		/// so the flag is already true while teardown is still in progress.
		/// </summary>
		public bool IsDisposed
		{
			get { return m_bIsDisposed; }
		}

		/// <summary>
		/// [public virtual function] SettingsCtrl.Dispose
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Ist der Control schon disposed (um Zugriffsfehler zu vermeiden)
			if(m_bIsDisposed) return;
			// Disposed Flag setzen
			m_bIsDisposed = true;

			// Disconnect Playout controls
			Control ctrlpParent = this.Parent;
			// The parent search must run before this control is removed from its parent's
			// Controls. Removal clears Parent, and after that the search would find no ancestor
			// and the handlers would stay attached.
			bool m_bIsFound = false;
			while(ctrlpParent != null && !m_bIsFound)
			{
				// The search starts at Parent, so this control, which also implements
				// ITabPage_BasicCtrl, is never matched itself. The first matching ancestor is the
				// one that SettingsCtrl_Load subscribed to.
				if(ctrlpParent is ITabPage_BasicCtrl)	m_bIsFound = true;
				else									ctrlpParent = ctrlpParent.Parent;
			}
			if(m_bIsFound)
			{
				ITabPage_BasicCtrl tabSettings = (ITabPage_BasicCtrl)ctrlpParent;
				tabSettings.SelectedIndexChanged	-= new System.EventHandler(OnSelectedIndexChanged);
				tabSettings.TabPageSelected			-= new System.EventHandler(OnTabPageSelected);
				tabSettings.TabPageDeSelected		-= new System.EventHandler(OnTabPageDeSelected);
			}
			if(this.Parent is ITabPage_DeviceSettings)
			{
				ITabPage_DeviceSettings tabDevSettings = (ITabPage_DeviceSettings)this.Parent;
				tabDevSettings.SelectedIndexChanged	-= new System.EventHandler(OnSelectedIndexChanged);
				tabDevSettings.TabPageSelected		-= new System.EventHandler(OnTabPageSelected);
				tabDevSettings.TabPageDeSelected	-= new System.EventHandler(OnTabPageDeSelected);
			}
			// This cntrol was added to the parents control array. Remove it.
			if(this.Parent!=null && this.Parent.Controls.Contains(this)) this.Parent.Controls.Remove(this);


			// Clean up any resources being used.
			if( disposing && components != null )
				components.Dispose();

			// The flag set at the top makes a second call return at once, so the unsubscription
			// and the removal from the parent happen only once.
			base.Dispose( disposing );

		}
		#endregion

		#region Connection phase: Function: Translation of all controls

		// ==================================================================
		// === CONNECTION: TRANSLATION OF ALL CONTROLS ======================
		// ==================================================================
		private void InitializeComponent() 
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SettingsCtrl));
			this.m_oPnlTop = new System.Windows.Forms.Panel();
			this.m_oLblDeviceName = new System.Windows.Forms.Label();
			this.m_oPBoxStatus = new System.Windows.Forms.PictureBox();
			this.m_oPBoxDeviceCtrl = new System.Windows.Forms.PictureBox();
			this.m_oPnlSettingsData = new System.Windows.Forms.Panel();
			this.m_oSplitter = new System.Windows.Forms.Splitter();
			this.m_oPnlVideoData = new System.Windows.Forms.Panel();
			this.m_oImgLstStatus = new System.Windows.Forms.ImageList(this.components);
			this.m_oPnlTop.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_oPnlTop
			// 
			this.m_oPnlTop.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.m_oPnlTop.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oPnlTop.Controls.Add(this.m_oLblDeviceName);
			this.m_oPnlTop.Controls.Add(this.m_oPBoxStatus);
			this.m_oPnlTop.Controls.Add(this.m_oPBoxDeviceCtrl);
			this.m_oPnlTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_oPnlTop.Location = new System.Drawing.Point(0, 0);
			this.m_oPnlTop.Name = "m_oPnlTop";
			this.m_oPnlTop.Size = new System.Drawing.Size(856, 24);
			this.m_oPnlTop.TabIndex = 1;
			// 
			// m_oLblDeviceName
			// 
			this.m_oLblDeviceName.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oLblDeviceName.Font = new System.Drawing.Font("MetaPlusLF", 9.749999f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_oLblDeviceName.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_oLblDeviceName.Location = new System.Drawing.Point(20, 0);
			this.m_oLblDeviceName.Name = "m_oLblDeviceName";
			this.m_oLblDeviceName.Size = new System.Drawing.Size(782, 20);
			this.m_oLblDeviceName.TabIndex = 0;
			this.m_oLblDeviceName.Text = "Name";
			this.m_oLblDeviceName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oPBoxStatus
			// 
			this.m_oPBoxStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_oPBoxStatus.Dock = System.Windows.Forms.DockStyle.Right;
			this.m_oPBoxStatus.Image = ((System.Drawing.Image)(resources.GetObject("m_oPBoxStatus.Image")));
			this.m_oPBoxStatus.Location = new System.Drawing.Point(802, 0);
			this.m_oPBoxStatus.Name = "m_oPBoxStatus";
			this.m_oPBoxStatus.Size = new System.Drawing.Size(50, 20);
			this.m_oPBoxStatus.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.m_oPBoxStatus.TabIndex = 1;
			this.m_oPBoxStatus.TabStop = false;
			// 
			// m_oPBoxDeviceCtrl
			// 
			this.m_oPBoxDeviceCtrl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_oPBoxDeviceCtrl.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_oPBoxDeviceCtrl.Image = ((System.Drawing.Image)(resources.GetObject("m_oPBoxDeviceCtrl.Image")));
			this.m_oPBoxDeviceCtrl.Location = new System.Drawing.Point(0, 0);
			this.m_oPBoxDeviceCtrl.Name = "m_oPBoxDeviceCtrl";
			this.m_oPBoxDeviceCtrl.Size = new System.Drawing.Size(20, 20);
			this.m_oPBoxDeviceCtrl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.m_oPBoxDeviceCtrl.TabIndex = 3;
			this.m_oPBoxDeviceCtrl.TabStop = false;
			// 
			// m_oPnlSettingsData
			// 
			this.m_oPnlSettingsData.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_oPnlSettingsData.Location = new System.Drawing.Point(0, 24);
			this.m_oPnlSettingsData.Name = "m_oPnlSettingsData";
			this.m_oPnlSettingsData.Size = new System.Drawing.Size(456, 424);
			this.m_oPnlSettingsData.TabIndex = 2;
			// 
			// m_oSplitter
			// 
			this.m_oSplitter.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oSplitter.Location = new System.Drawing.Point(456, 24);
			this.m_oSplitter.Name = "m_oSplitter";
			this.m_oSplitter.Size = new System.Drawing.Size(8, 424);
			this.m_oSplitter.TabIndex = 0;
			this.m_oSplitter.TabStop = false;
			this.m_oSplitter.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.m_oSplitter_SplitterMoved);
			// 
			// m_oPnlVideoData
			// 
			this.m_oPnlVideoData.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oPnlVideoData.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oPnlVideoData.Location = new System.Drawing.Point(464, 24);
			this.m_oPnlVideoData.Name = "m_oPnlVideoData";
			this.m_oPnlVideoData.Size = new System.Drawing.Size(392, 424);
			this.m_oPnlVideoData.TabIndex = 3;
			// 
			// m_oImgLstStatus
			// 
			this.m_oImgLstStatus.ImageSize = new System.Drawing.Size(48, 16);
			this.m_oImgLstStatus.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_oImgLstStatus.ImageStream")));
			this.m_oImgLstStatus.TransparentColor = System.Drawing.Color.White;
			// 
			// SettingsCtrl
			// 
			this.Controls.Add(this.m_oPnlVideoData);
			this.Controls.Add(this.m_oSplitter);
			this.Controls.Add(this.m_oPnlSettingsData);
			this.Controls.Add(this.m_oPnlTop);
			this.Name = "SettingsCtrl";
			this.Size = new System.Drawing.Size(856, 448);
			this.Load += new System.EventHandler(this.SettingsCtrl_Load);
			this.m_oPnlTop.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
		#region Function: Load Handler
		/// <summary>
		/// Runs when the control loads. It subscribes to the three tab events of the nearest
		/// ancestor that implements ITabPage_BasicCtrl. If there is no such ancestor, nothing is
		/// forwarded and Dispose finds nothing to detach.
		/// </summary>
		private void SettingsCtrl_Load(object sender, System.EventArgs e)
		{
			Control ctrlpParent = this.Parent;
			bool m_bIsFound = false;
			while(ctrlpParent != null && !m_bIsFound)
			{
				if(ctrlpParent is ITabPage_BasicCtrl)	m_bIsFound = true;
				else									ctrlpParent = ctrlpParent.Parent;
			}
			if(m_bIsFound)
			{
				ITabPage_BasicCtrl tabSettings = (ITabPage_BasicCtrl)ctrlpParent;
				tabSettings.SelectedIndexChanged		+= new System.EventHandler(OnSelectedIndexChanged);
				tabSettings.TabPageSelected				+= new System.EventHandler(OnTabPageSelected);
				tabSettings.TabPageDeSelected			+= new System.EventHandler(OnTabPageDeSelected);
			}
		}
		#endregion 

		#endregion



		// ==================================================================
		// === EVENT HANDLERS ===============================================
		// ==================================================================
		#region EVENT HANDLERS

		#region TabPage Control Select Callback

		// ==================================================================
		// === CALLBACK FOR DEVICE SELECTED IN TABCONTROL ===================
		// ==================================================================
		/// <summary>On Tabpage Selected Changed Callback'.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnSelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(m_ehSelectedIndexChanged!=null) m_ehSelectedIndexChanged(sender, e);
		}
		// ==================================================================
		// === CALLBACK FOR DEVICE SELECTED IN TABCONTROL ===================
		// ==================================================================
		/// <summary>On Tabpage Selected Changed Callback'.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnTabPageSelected(object sender, System.EventArgs e)
		{
			// The name and status are refreshed before forwarding, so subscribers to
			// TabPageSelected see the current device state.
			this.UpdateData(false);
			if(m_ehTabPageSelected!=null) m_ehTabPageSelected(sender, e);
		}

		/// <summary>On Tabpage Selected Changed Callback'.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnTabPageDeSelected(object sender, System.EventArgs e)
		{
			if(m_ehTabPageDeSelected!=null) m_ehTabPageDeSelected(sender, e);
		}

		#endregion

		#endregion 

		// ==================================================================
		// === GUI FUNCTIONS ================================================
		// ==================================================================
		#region GUI FUNCTIONS

		#region GUI Functions: Storage and recall of user preferences

		// ==================================================================
		// === STORAGE AND RECALL OF USER PREFERENCES =======================
		// ==================================================================
		#region Function: LoadPreferences

		/// <summary>[public virtual function] ITabPage_BasicCtrl.LoadPreferences
		/// recall user preferences.
		/// </summary>
		/// <param name="strFamilyPath">The family path that contains the informations needed to
		/// recall the preferences.</param>
		public virtual void LoadPreferences (string strFamilyPath)
		{
		}
		#endregion
		#region Function: SavePreferences

		
		/// <summary>[public virtual function] ITabPage_BasicCtrl.SavePreferences
		/// store user preferences.
		/// </summary>
		/// <param name="strFamilyPath">The family path that contains the informations needed to
		/// store the preferences.</param>
		public virtual void SavePreferences (string strFamilyPath)
		{
		}
		#endregion

		#endregion
		#region GUI Functions: Update controls

		// ==================================================================
		// === UPDATE CONTROLS ==============================================
		// ==================================================================
		#region Functions: Update controls of control

		/// <summary>[public virtual function] ITabPage_BasicCtrl.DisplayUpdateControls
		/// This function is called if the display must be updated.
		/// </summary>
		public virtual void DisplayUpdateControls()
		{
			// Returns without touching child controls once Dispose(bool) has started.
			if(this.IsDisposed) return;

			// Update sub controls
			if(m_oLiveCtrl!=null && m_oLiveCtrl is ITabPage_BasicCtrl)
				((ITabPage_BasicCtrl)m_oLiveCtrl).DisplayUpdateControls();
			// The property and live controls are updated before this control's own data and before
			// the DisplayUpdate event. Subscribers therefore see every part already refreshed.
			if(m_oPropertyCtrl!=null && m_oPropertyCtrl is ITabPage_BasicCtrl)
				((ITabPage_BasicCtrl)m_oPropertyCtrl).DisplayUpdateControls();

			// Update this controls content 
			this.UpdateData(false);

			// Event for DisplayUpdate	
			if(m_ehDisplayUpdate!=null) m_ehDisplayUpdate(this, null);
		}


		// ==================================================================
		// === DISPLAY UPDATE EVENT =========================================
		// ==================================================================
		#region Events: Add and Remove DisplayUpdate EventHandlers

		// ------------------------------------------------------------------
		#region Events: Add and Remove DisplayUpdate
		/// <summary>
		///  Add a EventHandler for DisplayUpdate.
		/// </summary>
		public event System.EventHandler DisplayUpdate
		{
			add{ m_ehDisplayUpdate+=value; }
			remove{ m_ehDisplayUpdate-=value; }
		}
		#endregion
		#endregion

		#endregion
		#region Functions: Invoker and worker functions for UpdateData

		/// <summary>
		/// This class is required to access controls outside the 
		/// thread of this tabe control.
		/// </summary>
		/// <param name="saveandvalidate"></param>
		protected delegate void UpdateDataInvoker(bool saveandvalidate);
		/// <summary>[public virtual function] ITabPage_BasicCtrl.UpdateData
		/// This function is called if user input must be imported into the data or display the actual data.
		/// </summary>
		public virtual void UpdateData(bool saveandvalidate)
		{
			// A call from a worker thread is marshalled to the thread that owns the control.
			// Invoke blocks the caller until the worker has run.
			if (this.InvokeRequired)
			{
				UpdateDataInvoker oUpdateDataInvoker = new UpdateDataInvoker(UpdateData_Worker);
				object[] args = new Object[] { saveandvalidate };
				this.Invoke(oUpdateDataInvoker, args);
			}
			else
			{
				UpdateData_Worker(saveandvalidate);
			}
		}
		/// <summary>[protected function] UpdateData_Worker
		/// This function is called if user input must be imported into the data or display the actual data.
		/// </summary>
		protected void UpdateData_Worker(bool saveandvalidate)
		{
			if(this.IsDisposed) return;
			// With saveandvalidate true nothing is written back, so the call does nothing.
			// Otherwise the status image is image 0 while the device is online and image 1 in
			// every other case.
			if(saveandvalidate) return;	// Only interface is available


			// === Update Address and Status  =============================================================================
			if(m_itfDevice.DeviceOnline && m_oImgLstStatus!=null && m_oImgLstStatus.Images.Count>=2)
				m_oPBoxStatus.Image = m_oImgLstStatus.Images[(int)0];
			else
				m_oPBoxStatus.Image = m_oImgLstStatus.Images[(int)1];

			// Update device name
			m_oLblDeviceName.Text = m_itfDevice.GetDisplayName();

		}
		#endregion

		#endregion 
		#region GUI Functions: Show control in tap controls

		// ==================================================================
		// === SHOW CONTROL IN TAP CONTROLS =================================
		// ==================================================================
		#region Function: ShowSettingsCtrl_Selected

		/// <summary>
		/// This method show this in the parent control
		/// </summary>
		public System.Drawing.Size ShowSettingsCtrl_Selected( Control oParent, System.Drawing.Rectangle oRectShow )
		{
			// A disposed control returns a zero size and is not re-parented.
			if(this.IsDisposed) return new System.Drawing.Size(0,0);

			// AddControl
			this.Parent = oParent;

			// Connect this SettingsCtrl for Tabpage changes
			if(this.Parent!=null && this.Parent is ITabPage_DeviceSettings)
			{
				// This connects to a parent of type ITabPage_DeviceSettings. The Load handler
				// connects separately to the nearest ITabPage_BasicCtrl ancestor.
				ITabPage_DeviceSettings tabSettings = (ITabPage_DeviceSettings)this.Parent;
				tabSettings.SelectedIndexChanged	-= new System.EventHandler(OnSelectedIndexChanged);
				tabSettings.TabPageSelected			-= new System.EventHandler(OnTabPageSelected);
				tabSettings.TabPageDeSelected		-= new System.EventHandler(OnTabPageDeSelected);
				tabSettings.SelectedIndexChanged	+= new System.EventHandler(OnSelectedIndexChanged);
				tabSettings.TabPageSelected			+= new System.EventHandler(OnTabPageSelected);
				tabSettings.TabPageDeSelected		+= new System.EventHandler(OnTabPageDeSelected);
			}

			// Void Calc Control Position and Size
			this.Location	= oRectShow.Location;
			// Only the location and width come from oRectShow. The height stays as it is, and the
			// final Size is returned to the caller.
			this.Width		= oRectShow.Width;

			// Move the label of the control below
			m_oLblDeviceName.Left = 5; 
			m_oLblDeviceName.Width = oRectShow.Width-5;
			Rectangle oRectShowSettingspanel = new Rectangle(m_oLblDeviceName.Left, m_oLblDeviceName.Bottom+5, m_oLblDeviceName.Width, this.Size.Height-m_oLblDeviceName.Height-5);

			// Adding a control in the panel
			if(m_oPropertyCtrl == null) m_oPropertyCtrl = m_itfDevice.GetNewPropertyCtrl();
			// The property control is requested from the device only while none is held. Later
			// calls reuse the same instance, and the Contains check keeps it from being added to
			// the panel twice. If the device returns null, the panel stays empty and the request
			// is repeated on the next show.
			if(m_oPropertyCtrl != null) 
			{
				// Adding ctrl
				if(!m_oPnlSettingsData.Controls.Contains(m_oPropertyCtrl)) m_oPnlSettingsData.Controls.Add(m_oPropertyCtrl);
				// Set Parent
				m_oPropertyCtrl.Parent = m_oPnlSettingsData;
				// Move well
				m_oPropertyCtrl.Dock = DockStyle.Fill;
				m_oPropertyCtrl.Show();

				oRectShowSettingspanel.X += m_oPropertyCtrl.Width+10;
				oRectShowSettingspanel.Width -= (m_oPropertyCtrl.Width+10);
			}

			// The live control follows the same rule: it is created once, reused on later shows,
			// and requested again as long as the device returns null.
			if(m_oLiveCtrl == null) m_oLiveCtrl = m_itfDevice.GetNewLiveCtrl();
			if(m_oLiveCtrl != null)
			{
				// Adding ctrl
				if(!m_oPnlVideoData.Controls.Contains(m_oLiveCtrl)) m_oPnlVideoData.Controls.Add(m_oLiveCtrl);
				// Set Parent
				m_oLiveCtrl.Parent = m_oPnlVideoData;
				// Move well
				m_oLiveCtrl.Dock = DockStyle.Fill;
				m_oLiveCtrl.Show();
			}

			// ---------- Update data ---------
			DisplayUpdateControls();
			// Update forces a synchronous repaint, so the returned size matches what is already
			// drawn.
			this.Update();
			return this.Size;
		}
		#endregion
		#endregion

		#endregion 

		/// <summary>
		/// Dragging the splitter resizes both panels, so the whole display update chain is run
		/// again.
		/// </summary>
		private void m_oSplitter_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			DisplayUpdateControls();
		}

	}
}
