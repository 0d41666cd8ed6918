/*
 * A WinForms user control that shows a device's display name in a header and hosts an export
 * control supplied by that device in the panel below. ShowExportCtrl_Selected sets the layout,
 * creates the hosted control on first use, subscribes it to the multi-sequence's DisplayRecordData
 * event and docks it into the fill panel. Dispose and the finalizer detach that handler again.
 * UpdateData moves work onto the UI thread before refreshing the header. DisplayUpdateControls
 * passes refresh calls down to child controls and the hosted control, then raises DisplayUpdate.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces ;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Firmware ;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Summary description for ExportCtrl.
	/// </summary>
	public class ExportCtrl : System.Windows.Forms.UserControl, ITabPage_BasicCtrl
	{
		private System.Windows.Forms.Panel m_oPnlVideoData;
		private System.Windows.Forms.Panel m_oPnlTop;
		private System.Windows.Forms.Label m_oLblDeviceName;
		private System.Windows.Forms.PictureBox m_oPBoxDeviceCtrl;
		private System.Windows.Forms.Label label2;

		IDevice  m_itfDevice = null ;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private SingleSequenz m_oSingleSequenz = null ;

		/// <summary>
		/// Null until ShowExportCtrl_Selected first asks the device for an export control, and
		/// stays null if the device returns none.
		/// </summary>
		System.Windows.Forms.Control m_oExportCtrl = null ;

		public ExportCtrl( SingleSequenz oSingleSequenz, IDevice itfDevice )
		{
			// Both arguments are checked before any field is set or help support is added, so a
			// rejected call registers nothing.
			if( oSingleSequenz == null )
				throw new System.ArgumentNullException( "SingleSequenz oSingleSequenz", "ExportCtrl(): Contructor was called with null reference" );
			if( itfDevice == null )
				throw new System.ArgumentNullException( "IDevice itfDevice", "ExportCtrl(): Contructor was called with null reference" );

			m_oSingleSequenz = oSingleSequenz ;
			m_itfDevice = itfDevice ;
			InitializeComponent();
			m_oSingleSequenz.AddHelpSupport( this );
		}

		~ExportCtrl()
		{
			IDevice_ExportCtrl itfExportCtrl = m_oExportCtrl as IDevice_ExportCtrl ;

			// The handler is removed with a new delegate for the same target and method, which the
			// event treats as equal to the one added.
			if( m_oSingleSequenz.MultiSequenz != null )
				if( itfExportCtrl != null )
					m_oSingleSequenz.MultiSequenz.DisplayRecordData -= new Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.DisplayData( itfExportCtrl.OnDisplayRecordData );
			m_oSingleSequenz = null ;
			m_itfDevice = null ;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				IDevice_ExportCtrl itfExportCtrl = m_oExportCtrl as IDevice_ExportCtrl ;

				// Each link is checked because the export control may never have been created or
				// the sequence may have no MultiSequenz.
				if( itfExportCtrl != null && m_oSingleSequenz != null && m_oSingleSequenz.MultiSequenz != null )
					m_oSingleSequenz.MultiSequenz.DisplayRecordData -= new Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.DisplayData( itfExportCtrl.OnDisplayRecordData );
				if(components != null)
				{
					components.Dispose();
				}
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ExportCtrl));
			this.m_oPnlVideoData = new System.Windows.Forms.Panel();
			this.m_oPnlTop = new System.Windows.Forms.Panel();
			this.m_oLblDeviceName = new System.Windows.Forms.Label();
			this.m_oPBoxDeviceCtrl = new System.Windows.Forms.PictureBox();
			this.label2 = new System.Windows.Forms.Label();
			this.m_oPnlTop.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_oPnlVideoData
			// 
			this.m_oPnlVideoData.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oPnlVideoData.Location = new System.Drawing.Point(5, 29);
			this.m_oPnlVideoData.Name = "m_oPnlVideoData";
			this.m_oPnlVideoData.Size = new System.Drawing.Size(630, 311);
			this.m_oPnlVideoData.TabIndex = 14;
			// 
			// m_oPnlTop
			// 
			this.m_oPnlTop.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.m_oPnlTop.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oPnlTop.Controls.Add(this.m_oLblDeviceName);
			this.m_oPnlTop.Controls.Add(this.m_oPBoxDeviceCtrl);
			this.m_oPnlTop.Controls.Add(this.label2);
			this.m_oPnlTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_oPnlTop.Location = new System.Drawing.Point(5, 5);
			this.m_oPnlTop.Name = "m_oPnlTop";
			this.m_oPnlTop.Size = new System.Drawing.Size(630, 24);
			this.m_oPnlTop.TabIndex = 8;
			// 
			// m_oLblDeviceName
			// 
			this.m_oLblDeviceName.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oLblDeviceName.Font = new System.Drawing.Font("MetaPlusLF", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_oLblDeviceName.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_oLblDeviceName.Location = new System.Drawing.Point(20, 0);
			this.m_oLblDeviceName.Name = "m_oLblDeviceName";
			this.m_oLblDeviceName.Size = new System.Drawing.Size(606, 20);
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
			// label2
			// 
			this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label2.Font = new System.Drawing.Font("MetaPlusLF", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label2.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label2.Location = new System.Drawing.Point(0, 0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(626, 20);
			this.label2.TabIndex = 0;
			this.label2.Text = "Name";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ExportCtrl
			// 
			this.Controls.Add(this.m_oPnlVideoData);
			this.Controls.Add(this.m_oPnlTop);
			this.DockPadding.All = 5;
			this.Name = "ExportCtrl";
			this.Size = new System.Drawing.Size(640, 345);
			this.m_oPnlTop.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		////////////////////////////////////////////
		public virtual void OnLanguageChanged(object sender, System.EventArgs e)
		{
			Translate();
		}
		protected void Translate()
		{
			if( m_oSingleSequenz.PlugInModule != null )
			{
			}

		}
		////////////////////////////////////////////
		////////////////////////////////////////////
		public event System.EventHandler SelectedIndexChanged;
		public event System.EventHandler TabPageSelected;
		public event System.EventHandler TabPageDeSelected;

		private void OnSelectedIndexChanged( object sender, System.EventArgs e)
		{
			if( SelectedIndexChanged != null )
				SelectedIndexChanged( sender, e );
		}
		private void OnTabPageSelected( object sender, System.EventArgs e)
		{
			UpdateData( false );

			if( TabPageSelected != null )
				TabPageSelected( sender, e );
		}
		private void OnTabPageDeSelected( object sender, System.EventArgs e)
		{
			if( TabPageDeSelected != null )
				TabPageDeSelected( sender, e );
		}
		////////////////////////////////////////////
		public void LoadPreferences( string strFamilyPath )
		{
		}
		public void SavePreferences( string strFamilyPath )
		{
		}
		//////////////////////////////////////////////////////////
		public virtual void DisplayUpdateControls()
		{
			// The hosted export control sits inside the video panel, not directly in this control,
			// so the loop over direct children misses it and it gets its own call.
			foreach( System.Windows.Forms.Control ctrl in this.Controls )
				if( ctrl is ITabPage_BasicCtrl )
					( ctrl as ITabPage_BasicCtrl ).DisplayUpdateControls();
			if( m_oExportCtrl != null )
				if( m_oExportCtrl is ITabPage_BasicCtrl )
					( m_oExportCtrl as ITabPage_BasicCtrl ).DisplayUpdateControls();
			if( DisplayUpdate != null )
				DisplayUpdate( this, null );
		}

		public event System.EventHandler DisplayUpdate ;

		public virtual void UpdateData( bool saveandvalidate )
		{
			// Off the UI thread, Invoke runs the worker on the control's thread and blocks until
			// it finishes; the bool is boxed into the argument array.
			if( this.InvokeRequired == true )
			{
				UpdateDataInvoker invoker = new UpdateDataInvoker( this.UpdateData_Worker );

				object[] args = new object[1] ;

				args[0] = saveandvalidate ;
				this.Invoke( invoker, args );
			}
			else
				UpdateData_Worker( saveandvalidate );
		}
		protected delegate void UpdateDataInvoker( bool saveandvalidate ) ;

		protected void UpdateData_Worker( bool saveandvalidate )
		{
			// A save-and-validate call changes nothing; only a plain refresh reloads the device
			// name into the header label.
			if( saveandvalidate == true )
				return ;
			m_oLblDeviceName.Text = m_itfDevice.GetDisplayName();
		}

		public System.Drawing.Size ShowExportCtrl_Selected( Control oParent, Rectangle oRectShow )
		{
			this.Location = oRectShow.Location ;
			this.Width = oRectShow.Width ;
			// The label is inset 5 pixels and sized to the given width minus that inset; for
			// example, a width of 640 gives a label 635 wide starting at x = 5.
			m_oLblDeviceName.Left = 5 ;
			m_oLblDeviceName.Width = oRectShow.Width - 5;
			Rectangle oRect = new Rectangle( 
				m_oLblDeviceName.Left, 
				(m_oLblDeviceName.Bottom + 5), 
				m_oLblDeviceName.Width, 
				(this.Size.Height - m_oLblDeviceName.Height - 5  ) );
			oRect.X += 200 ;
			oRect.Width -= 210 ;
			// The control is created and subscribed only once, so repeated calls reuse one
			// instance and add the handler once; if the device returns null, the next call tries
			// again.
			if( m_oExportCtrl == null )
			{
				m_oExportCtrl = m_itfDevice.GetNewExportCtrl();
				IDevice_ExportCtrl itfExportCtrl = m_oExportCtrl as IDevice_ExportCtrl ;
				if( itfExportCtrl != null )
					if( m_oSingleSequenz.MultiSequenz != null )
						m_oSingleSequenz.MultiSequenz.DisplayRecordData += new Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.DisplayData( itfExportCtrl.OnDisplayRecordData );
			}
			if( m_oExportCtrl != null )
			{
				// The Contains check stops repeated calls from adding the control twice; Fill
				// docking makes it follow the panel's size.
				if( m_oPnlVideoData.Controls.Contains( m_oExportCtrl ) == false )
					m_oPnlVideoData.Controls.Add( m_oExportCtrl ) ;

				m_oExportCtrl.Parent = m_oPnlVideoData ;
				m_oExportCtrl.Dock = System.Windows.Forms.DockStyle.Fill ;
				m_oExportCtrl.Show();
			}
			// The header is refreshed and Update repaints at once before this control's size is
			// returned.
			UpdateData( false );
			this.Update();
			return( this.Size );
		}
	}
}
