/*
 * Shows a device's display name in a top bar and embeds a play control, obtained from the device,
 * in a fill panel below it. When the control loads, it walks up its parent chain to the nearest
 * ancestor implementing ITabPage_BasicCtrl and re-raises that ancestor's three tab events as its
 * own; Dispose walks the chain again to unhook them. oShowPlayCtrl_Selected creates the embedded
 * control the first time it yields one and connects it to the MultiSequenz record-data event,
 * which Dispose disconnects. Display and data updates are marshalled to the UI thread and return
 * early once m_bIsDisposed is set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Management;

using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;


namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Control that hosts the play control of a device.
	/// </summary>
	public class PlayCtrl : System.Windows.Forms.UserControl, ITabPage_BasicCtrl
	{
		private System.Windows.Forms.Panel m_oPnlVideoData;
		private System.Windows.Forms.Panel m_oPnlTop;
		private System.Windows.Forms.Label m_oLblDeviceName;
		private System.Windows.Forms.PictureBox m_oPBoxDeviceCtrl;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Supplies the display name and the embedded play control; the constructor rejects null,
		/// and the finalizer clears it after Dispose(false).
		/// </summary>
		private IDevice m_itfDevice = null;
        private SingleSequenz m_oSingleSequenz = null;

        /// <summary>
        /// Stays null until oShowPlayCtrl_Selected gets a control from the device; the shown code
        /// never resets it, so that control and its record-data subscription are created once and
        /// then reused.
        /// </summary>
        private System.Windows.Forms.Control m_oPlayCtrl = null;
        /// <summary>
        /// Checked by the worker methods and by oShowPlayCtrl_Selected, so updates that arrive
        /// late, for example queued through Invoke, do not touch disposed child controls.
        /// </summary>
        protected bool m_bIsDisposed = false;

        public PlayCtrl(SingleSequenz oSingleSequenz, IDevice itfDevice)
		{
      		// Both arguments are checked before anything else, because the help-support call below
      		// dereferences m_oSingleSequenz.
      		if (oSingleSequenz == null) throw new ArgumentNullException("SingleSequenz oSingleSequenz","PlayCtrl(): Contructor was called with null reference");
			if (itfDevice == null) throw new ArgumentNullException("IDevice itfDevice","PlayCtrl(): Contructor was called with null reference");

            m_oSingleSequenz = oSingleSequenz;
			m_itfDevice = itfDevice;

			InitializeComponent();
            // Additional help support
            (m_oSingleSequenz.PlugInModule as IHelp_Provider).AddHelpSupport(this);
        }
        /// <summary> 
        /// Destructor 
        /// </summary>
        ~PlayCtrl()
        {
            // The finalizer calls Dispose(false), so the managed cleanup and the event unhooking
            // run only from an explicit Dispose.
            Dispose( false );
            m_itfDevice = null;
            m_oSingleSequenz = null;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Set before any unhooking, so update calls that arrive while disposal runs already
            // return early.
            m_bIsDisposed = true;

            // unregister tabpage events of the parents of PlayCtrl
            Control oParent = disposing ? Parent : null;
            bool bFound = false;
            // Stops at the nearest ancestor implementing ITabPage_BasicCtrl, the same rule
            // PlayCtrl_Load uses, so the handlers are removed from the control they were added to
            // unless the control was reparented in between.
            while (oParent != null && !bFound)
            {
              if (oParent is ITabPage_BasicCtrl) bFound = true;
              else oParent = oParent.Parent;
            }
            if (bFound)
            {
              ITabPage_BasicCtrl oTabCtrl = (ITabPage_BasicCtrl)oParent;
              // A new delegate removes the earlier subscription because delegates compare equal
              // when their target and method match.
              oTabCtrl.SelectedIndexChanged -= new System.EventHandler(OnSelectedIndexChanged);
              oTabCtrl.TabPageSelected -= new System.EventHandler(OnTabPageSelected);
              oTabCtrl.TabPageDeSelected -= new System.EventHandler(OnTabPageDeSelected);
            }
            
            // Dispose Component
            if( disposing )
            {
                if(components != null) components.Dispose();

                // unregister user events
                IDevice_PlayerCtrl oPlayCtrl = m_oPlayCtrl as IDevice_PlayerCtrl;
                // Mirrors the subscription made in oShowPlayCtrl_Selected, and runs only when the
                // embedded control implements IDevice_PlayerCtrl and a MultiSequenz exists.
                if (oPlayCtrl != null && m_oSingleSequenz.MultiSequenz != null)
                  if (oPlayCtrl != null) m_oSingleSequenz.MultiSequenz.DisplayRecordData -= new DisplayData(oPlayCtrl.OnDisplayRecordData);
            }
            base.Dispose( disposing );
        }

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PlayCtrl));
            this.m_oPnlVideoData = new System.Windows.Forms.Panel();
            this.m_oPnlTop = new System.Windows.Forms.Panel();
            this.m_oLblDeviceName = new System.Windows.Forms.Label();
            this.m_oPBoxDeviceCtrl = new System.Windows.Forms.PictureBox();
            this.m_oPnlTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_oPnlVideoData
            // 
            this.m_oPnlVideoData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_oPnlVideoData.Location = new System.Drawing.Point(0, 24);
            this.m_oPnlVideoData.Name = "m_oPnlVideoData";
            this.m_oPnlVideoData.Size = new System.Drawing.Size(640, 321);
            this.m_oPnlVideoData.TabIndex = 14;
            // 
            // m_oPnlTop
            // 
            this.m_oPnlTop.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.m_oPnlTop.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_oPnlTop.Controls.Add(this.m_oLblDeviceName);
            this.m_oPnlTop.Controls.Add(this.m_oPBoxDeviceCtrl);
            this.m_oPnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_oPnlTop.Location = new System.Drawing.Point(0, 0);
            this.m_oPnlTop.Name = "m_oPnlTop";
            this.m_oPnlTop.Size = new System.Drawing.Size(640, 24);
            this.m_oPnlTop.TabIndex = 15;
            // 
            // m_oLblDeviceName
            // 
            this.m_oLblDeviceName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_oLblDeviceName.Font = new System.Drawing.Font("MetaPlusLF", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point,((System.Byte)(0)));
            this.m_oLblDeviceName.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_oLblDeviceName.Location = new System.Drawing.Point(20, 0);
            this.m_oLblDeviceName.Name = "m_oLblDeviceName";
            this.m_oLblDeviceName.Size = new System.Drawing.Size(616, 20);
            this.m_oLblDeviceName.TabIndex = 2;
            this.m_oLblDeviceName.Text = "Name";
            this.m_oLblDeviceName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oPBoxDeviceCtrl
            // 
            this.m_oPBoxDeviceCtrl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_oPBoxDeviceCtrl.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_oPBoxDeviceCtrl.Image = ((System.Drawing.Image)(resources.GetObject("m_oPBoxDeviceCtrl.Image")));
            this.m_oPBoxDeviceCtrl.Location = new System.Drawing.Point(0, 0);
            this.m_oPBoxDeviceCtrl.Name = "m_oPBoxDeviceCtrl";
            this.m_oPBoxDeviceCtrl.Size = new System.Drawing.Size(20, 20);
            this.m_oPBoxDeviceCtrl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.m_oPBoxDeviceCtrl.TabIndex = 3;
            this.m_oPBoxDeviceCtrl.TabStop = false;
            // 
            // PlayCtrl
            // 
            this.Controls.Add(this.m_oPnlVideoData);
            this.Controls.Add(this.m_oPnlTop);
            this.Name = "PlayCtrl";
            this.Size = new System.Drawing.Size(640, 345);
            this.Load += new System.EventHandler(this.PlayCtrl_Load);
            this.m_oPnlTop.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

        /// <summary>
        /// WinForms raises Load when the control is first created. If no ancestor implements
        /// ITabPage_BasicCtrl, no tab events are ever forwarded.
        /// </summary>
        private void PlayCtrl_Load(object sender, EventArgs e)
        {
            // register events to the parents of PlayCtrl
            Control oParent = Parent;
            bool bFound = false;
            while (oParent != null && !bFound)
            {
                if (oParent is ITabPage_BasicCtrl) bFound = true;
                else oParent = oParent.Parent;
            }
            if (bFound)
            {
                ITabPage_BasicCtrl oTabCtrl = (ITabPage_BasicCtrl)oParent;
                oTabCtrl.SelectedIndexChanged += new System.EventHandler(OnSelectedIndexChanged);
                oTabCtrl.TabPageSelected += new System.EventHandler(OnTabPageSelected);
                oTabCtrl.TabPageDeSelected += new System.EventHandler(OnTabPageDeSelected);
            }
        }

        public virtual void OnLanguageChanged(Object sender, EventArgs e)
        {
            Translate();
        }

        protected void Translate()
        {
            if (m_oSingleSequenz.PlugInModule != null)
            {
            }
        }

        #region ITabPageCtrl Member
        /// <summary>
        /// Event will be rased if the parent TabCtrl of this page will be selected
        /// </summary>
        public event EventHandler SelectedIndexChanged;
        /// <summary>
        /// Event will be rased if this page will be selected
        /// </summary>
        public event EventHandler TabPageSelected;
        /// <summary>
        /// Event will be rased if this page will be deselected
        /// </summary>
        public event EventHandler TabPageDeSelected;
        #endregion
        #region ITabPageCtrl Member
        public void LoadPreferences(string strFamilyPath)
        {
        }

        public void SavePreferences(string strFamilyPath)
        {
        }
        #endregion
        #region IBasicCtrl Member
        public virtual void DisplayUpdateControls()
        {
            // Invoke is synchronous, so a caller on another thread blocks until the worker has
            // finished on the UI thread.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(this.DisplayUpdateControls_Worker));
                return;
            }

            DisplayUpdateControls_Worker();
        }
        protected void DisplayUpdateControls_Worker()
        {
            if (m_bIsDisposed) return;

            // The update cascades to the embedded play control first, then refreshes this
            // control's own label, and only then raises DisplayUpdate with null event arguments.
            if (m_oPlayCtrl != null && m_oPlayCtrl is ITabPage_BasicCtrl) (m_oPlayCtrl as ITabPage_BasicCtrl).DisplayUpdateControls();

            UpdateData(false);

            if (DisplayUpdate != null) DisplayUpdate(this, null);
        }
        #endregion
        #region IBasicCtrl Member

        public event EventHandler DisplayUpdate;

        #endregion
        #region ITabPageCtrl Member
        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            if (SelectedIndexChanged != null) SelectedIndexChanged(sender, e);
        }

        private void OnTabPageSelected(object sender, EventArgs e)
        {
            // The device name is refreshed before the event is forwarded, so subscribers see the
            // current label.
            UpdateData(false);
            if (TabPageSelected != null) TabPageSelected(sender, e);
        }

        private void OnTabPageDeSelected(object sender, EventArgs e)
        {
            if (TabPageDeSelected != null) TabPageDeSelected(sender, e);
        }
        #endregion
        #region Attributes

        #region IBasicCtrl Member
        public virtual void UpdateData(bool saveandvalidate)
        {
            if (InvokeRequired)
            {
                // The flag travels in the object array and is passed to UpdateData_Worker through
                // the UpdateDataInvoker delegate on the UI thread.
                Invoke(new UpdateDataInvoker(UpdateData_Worker), new object[] { saveandvalidate });
                return;
            }
            UpdateData_Worker(saveandvalidate);
        }
        protected void UpdateData_Worker(bool saveandvalidate)
        {
            if (m_bIsDisposed) return;

            // With saveandvalidate true nothing is read back; only the false path refreshes the
            // label from GetDisplayName.
            if (saveandvalidate)
            {
              return;
            }

            m_oLblDeviceName.Text = m_itfDevice.GetDisplayName();
        }
        #endregion
        #endregion
        #region Interfaces

        // User methods

        public System.Drawing.Size oShowPlayCtrl_Selected(Control oParent, Rectangle oRectShow)
        {
            // After disposal nothing is shown and an empty size is returned.
            if (m_bIsDisposed) return new Size(0, 0);

            // Location and width come from oRectShow only when the control is undocked, and the
            // height is kept. For example, the rectangle (10, 50, 800, 200) with the designer
            // height gives Location (10, 50) and a returned Size of 800 by 345.
            if (Dock == DockStyle.None)
            {
                Location = oRectShow.Location;
                Width = oRectShow.Width;
            }

            // A new control is requested only while none is held. If the device returns null, the
            // next call asks again.
            if (m_oPlayCtrl == null)
            {
                m_oPlayCtrl = m_itfDevice.GetNewPlayCtrl();

                IDevice_PlayerCtrl oPlayCtrl = m_oPlayCtrl as IDevice_PlayerCtrl;
                if (oPlayCtrl != null && m_oSingleSequenz.MultiSequenz != null)
                  if (oPlayCtrl != null) m_oSingleSequenz.MultiSequenz.DisplayRecordData += new DisplayData(oPlayCtrl.OnDisplayRecordData);
            }
            if (m_oPlayCtrl != null)
            {
                // The Contains check prevents adding the control twice when this method is called
                // repeatedly.
                if (m_oPnlVideoData.Controls.Contains(m_oPlayCtrl) == false) m_oPnlVideoData.Controls.Add(m_oPlayCtrl);
                m_oPlayCtrl.Parent = m_oPnlVideoData;
                m_oPlayCtrl.Dock = DockStyle.Fill;
                m_oPlayCtrl.Show();
            }

            UpdateData(false);
            // Update forces a synchronous repaint of any invalidated areas before the size is
            // returned.
            Update();

            return Size;
        }

        #endregion
        #region Worker Methods

        /// <summary>
        /// Matches the signature of UpdateData_Worker so that UpdateData can pass it to Invoke.
        /// </summary>
        protected delegate void UpdateDataInvoker(bool saveandvalidate);

        #endregion
    }
}
