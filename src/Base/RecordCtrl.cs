/*
 * Shows a device's display name in a header strip and hosts a record control, supplied by the
 * device, in the panel below it. On load it walks up the parent chain to the nearest ancestor
 * implementing ITabPage_BasicCtrl and subscribes to that ancestor's tab events. Dispose repeats
 * the walk to unsubscribe, and the private handlers re-raise those events from this control. The
 * record control is created on first request by oShowRecordCtrl_Selected and docked into the data
 * panel. UpdateData marshals onto the UI thread before refreshing the name label, and
 * m_bIsDisposed stops further work once disposal has started.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Summary description for RecordCtrl.
	/// </summary>
	public class RecordCtrl : System.Windows.Forms.UserControl, ITabPage_BasicCtrl
	{
		#region Control members 
        #region Private
		private System.Windows.Forms.Panel			m_oPnlRecordData;
		private System.Windows.Forms.Panel			m_oPnlTop;
		private System.Windows.Forms.Label			m_oLblDeviceName;
		private System.Windows.Forms.PictureBox		m_oPBoxDeviceCtrl;
        #endregion

        #region Protected 
		/// <summary>
		/// Set at the start of Dispose and checked by DisplayUpdateControls, UpdateData_Worker and
		/// oShowRecordCtrl_Selected, so they return early after disposal has begun.
		/// </summary>
		protected bool										m_bIsDisposed						= false;
		#endregion
		#endregion

		#region Membervariablen 
        #region Private 
		private System.ComponentModel.Container		components				= null;
		private IDevice								m_itfDevice				= null;
		private SingleSequenz							m_oSingleSequenz		= null;
        /// <summary>
        /// Stays null until oShowRecordCtrl_Selected asks the device for it, and is reused
        /// afterwards; it remains null if the device returns none.
        /// </summary>
        private Control                                m_oRecordCtrl            = null; 
        #endregion
		#endregion

		#region C'tors and D'tors 
		public RecordCtrl(SingleSequenz oSingleSequenz, IDevice itfDevice)
		{
			// Both arguments are required because the constructor uses m_oSingleSequenz at once
			// and later methods dereference m_itfDevice without checks.
			if (oSingleSequenz == null)
				throw new ArgumentNullException("SingleSequenz oSingleSequenz", "RecordCtrl(): Contructor was called with null reference");
			if (itfDevice == null)
				throw new ArgumentNullException("IDevice itfDevice", "RecordCtrl(): Contructor was called with null reference");
			
			m_oSingleSequenz = oSingleSequenz;
			m_itfDevice = itfDevice;
			InitializeComponent();

			// Called after InitializeComponent, so the child controls already exist at this point.
			m_oSingleSequenz.AddHelpSupport(this);
		}
	
		~RecordCtrl()
		{
			m_itfDevice							= null;
			m_oSingleSequenz						= null;
		}
		#endregion

		#region Methods for Control (VS.Net)

		#region Dispose
		/// <summary>
		/// Release all resources.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			m_bIsDisposed						= true;

			// Repeats the ancestor search of RecordCtrl_Load to reach the host whose events were
			// subscribed there; removing a handler that was never added has no effect.
			Control oParent						= this.Parent;
			bool bManageEvents					= false;
			while (oParent != null && bManageEvents == false)
			{
				if (oParent is ITabPage_BasicCtrl)
					bManageEvents				= true;
				else
					oParent						= oParent.Parent;
			}
			if (bManageEvents == true)
			{
				ITabPage_BasicCtrl itfTabPageBasicCtrl	= oParent as ITabPage_BasicCtrl;
				itfTabPageBasicCtrl.SelectedIndexChanged -= new EventHandler(this.OnSelectedIndexChanged);
				itfTabPageBasicCtrl.TabPageSelected		-= new EventHandler(this.OnTabPageSelected);
				itfTabPageBasicCtrl.TabPageDeSelected	-= new EventHandler(this.OnTabPageDeSelected);
			}

			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Initalize of Visual Studio.Net
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(RecordCtrl));
            this.m_oPnlRecordData = new System.Windows.Forms.Panel();
            this.m_oPnlTop = new System.Windows.Forms.Panel();
            this.m_oLblDeviceName = new System.Windows.Forms.Label();
            this.m_oPBoxDeviceCtrl = new System.Windows.Forms.PictureBox();
            this.m_oPnlTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_oPnlRecordData
            // 
            this.m_oPnlRecordData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_oPnlRecordData.Location = new System.Drawing.Point(0, 24);
            this.m_oPnlRecordData.Name = "m_oPnlRecordData";
            this.m_oPnlRecordData.Size = new System.Drawing.Size(528, 232);
            this.m_oPnlRecordData.TabIndex = 16;
            // 
            // m_oPnlTop
            // 
            this.m_oPnlTop.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.m_oPnlTop.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_oPnlTop.Controls.Add(this.m_oLblDeviceName);
            this.m_oPnlTop.Controls.Add(this.m_oPBoxDeviceCtrl);
            this.m_oPnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_oPnlTop.Location = new System.Drawing.Point(0, 0);
            this.m_oPnlTop.Name = "m_oPnlTop";
            this.m_oPnlTop.Size = new System.Drawing.Size(528, 24);
            this.m_oPnlTop.TabIndex = 17;
            // 
            // m_oLblDeviceName
            // 
            this.m_oLblDeviceName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_oLblDeviceName.Font = new System.Drawing.Font("MetaPlusLF", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.m_oLblDeviceName.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_oLblDeviceName.Location = new System.Drawing.Point(20, 0);
            this.m_oLblDeviceName.Name = "m_oLblDeviceName";
            this.m_oLblDeviceName.Size = new System.Drawing.Size(504, 20);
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
            this.m_oPBoxDeviceCtrl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.m_oPBoxDeviceCtrl.TabIndex = 3;
            this.m_oPBoxDeviceCtrl.TabStop = false;
            // 
            // RecordCtrl
            // 
            this.Controls.Add(this.m_oPnlRecordData);
            this.Controls.Add(this.m_oPnlTop);
            this.Name = "RecordCtrl";
            this.Size = new System.Drawing.Size(528, 256);
            this.Load += new System.EventHandler(this.RecordCtrl_Load);
            this.m_oPnlTop.ResumeLayout(false);
            this.ResumeLayout(false);

		}   
		#endregion
		#endregion

        #region Public Event handlers 
		private void RecordCtrl_Load(object sender, System.EventArgs e)
		{
			// The search starts at Parent, so this control does not match itself even though it
			// implements the interface. If no ancestor matches, or there is no parent yet, no
			// events are wired.
			Control oParent						= this.Parent;
			bool bManageEvents					= false;
			while (oParent != null && bManageEvents == false)
			{
				if (oParent is ITabPage_BasicCtrl)
					bManageEvents				= true;
				else
					oParent						= oParent.Parent;
			}
			if (bManageEvents == true)
			{
				ITabPage_BasicCtrl itfTabPageBasicCtrl	= oParent as ITabPage_BasicCtrl;
				itfTabPageBasicCtrl.SelectedIndexChanged		+= new EventHandler(this.OnSelectedIndexChanged);
				itfTabPageBasicCtrl.TabPageSelected			+= new EventHandler(this.OnTabPageSelected);
				itfTabPageBasicCtrl.TabPageDeSelected		+= new EventHandler(this.OnTabPageDeSelected);
			}
		}

        public virtual void OnLanguageChanged(object sender, EventArgs e)
		{
			this.Translate();
		}

		#region Translate 
		protected void Translate()
		{
			if (m_oSingleSequenz.PlugInModule != null)
				return;
		}
		#endregion
		#endregion

		#region Pritected Event of ITabPageBasicCtrl interface
		public event EventHandler SelectedIndexChanged;
		public event EventHandler TabPageSelected;
		public event EventHandler TabPageDeSelected;

		/// <summary>
		/// Forwards the host's event unchanged, keeping the host as sender.
		/// </summary>
		private void OnSelectedIndexChanged(object sender, EventArgs e)
		{
			if (SelectedIndexChanged != null)
				SelectedIndexChanged(sender, e);
		}
		
		private void OnTabPageSelected(object sender, EventArgs e)
		{
			// Refreshes the label before raising the event, so subscribers see the current name.
			this.UpdateData(false);
			if (TabPageSelected != null)
				TabPageSelected(sender, e);
		}

		private void OnTabPageDeSelected(object sender, EventArgs e)
		{
			if (TabPageDeSelected != null)
				TabPageDeSelected(sender, e);
		}
		#endregion

		#region Public Methodes of ITabPage_ImplementationCtrl

		public virtual void LoadPreferences(string strFamilyPath)
		{
		}
		
		public virtual void SavePreferences(string strFamilyPath)
		{
		}
        #endregion

        #region Public Methodes of ITabPage_BasicCtrl 
		public virtual void DisplayUpdateControls()
		{
			if (m_bIsDisposed == true)
				return;
            
            // Delegates to the hosted record control first, when it implements the interface. It
            // then refreshes its own label and finally raises DisplayUpdate with null event
            // arguments.
            if (m_oRecordCtrl != null && m_oRecordCtrl is ITabPage_BasicCtrl)
				((ITabPage_BasicCtrl)m_oRecordCtrl).DisplayUpdateControls();
			this.UpdateData(false);
			if (DisplayUpdate != null)
				DisplayUpdate(this,null);
		}

        public event System.EventHandler DisplayUpdate;

		public virtual void UpdateData(bool saveandvalidate)
		{
			// Invoke blocks the calling thread until the worker has finished on the UI thread.
			if (this.InvokeRequired == true)
			{
				UpdateDataInvoker oUpdateDataMethode = new UpdateDataInvoker(this.UpdateData_Worker);
				base.Invoke(oUpdateDataMethode, new object[]{saveandvalidate});
			}
			else
				this.UpdateData_Worker(saveandvalidate);
		}

		protected delegate void UpdateDataInvoker(bool saveandvalidate);

		protected void UpdateData_Worker(bool saveandvalidate)
		{
			if (m_bIsDisposed == true)
				return;
			
			// Only a false argument does any work, which is reading the display name. A true
			// argument returns without changes.
			if (saveandvalidate == true)
				return;

            // The cast throws InvalidCastException if the device does not implement
            // IDevice_NetworkProperties.
            this.m_oLblDeviceName.Text  = ((IDevice_NetworkProperties)m_itfDevice).GetDisplayName();
        }

        public Size oShowRecordCtrl_Selected(Control oParent, Rectangle oRectShow)
        {
            if (m_bIsDisposed == true)
                return new Size(0,0);

            // A record control that was already obtained is reused across calls.
            if (m_oRecordCtrl == null)
                m_oRecordCtrl = m_itfDevice.GetNewRecordCtrl();
				
            // The Contains check keeps repeated calls from adding the same control to the panel
            // twice.
            if((m_oRecordCtrl != null)&&(!(this.m_oPnlRecordData.Controls.Contains(m_oRecordCtrl))))
            {
                this.m_oPnlRecordData.Controls.Add(m_oRecordCtrl);
				m_oRecordCtrl.Parent			= this.m_oPnlRecordData;
				m_oRecordCtrl.Dock				= DockStyle.Fill;
				m_oRecordCtrl.Show();
            }
			this.UpdateData(false); 
			// Update all Childs from RecordServiceControl
			this.Update();

            // Returns the control's current size, or 0×0 once the control has been disposed.
            return this.Size;
		}
		#endregion 

		#region Private Event handlers 

		private void pictureBox1_Click(object sender, System.EventArgs e)
		{
		
		}
		#endregion


	}
}
