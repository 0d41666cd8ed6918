/*
 * Shows and edits the name and remark of one MultiSequenz in a modal form. The constructor stores
 * the MultiSequenz, builds the controls, registers help through the plug-in module and translates
 * the captions. When the form loads, the text boxes are filled from the MultiSequenz. Only the OK
 * click writes the edited text back, so Cancel leaves the object unchanged. OnLanguageChanged
 * re-runs the same translation when the language changes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	///		Summary description for MultiSequenzProperty_Dlg.
	/// </summary>
	public class MultiSequenzProperty_Dlg : Form
	{
		private Label m_oTbInfo;
		private TextBox m_oTbMultiSequenzName;
		private TextBox m_oTbMultiSequenzRemark;
		private Label m_oLblMultiSequenzName;
		private Label m_oLblMultiSequenzRemark;
		private Button m_oBtnOKClose;
		private Button m_oBtnCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		// Local variables
		private MultiSequenz m_oMultiSequenz = null;
		#region Constructor MultiSequenzProperty_Dlg(MultiSequenz oMultiSequenz)
		/// <summary>
		/// Constructor of the dialog!
		/// </summary>
		/// <param name="oMultiSequenz">The multisequenz Object.</param>
		public MultiSequenzProperty_Dlg(MultiSequenz oMultiSequenz)
		{
			// Every other member reads m_oMultiSequenz without a null check, so a null argument is
			// rejected here.
			if (oMultiSequenz == null) throw new System.ArgumentNullException("MultiSequenz oMultiSequenz", "ODlg_MultiSequnz_Properties(): Contructor was called with null reference");
			m_oMultiSequenz = oMultiSequenz;
			
			// This must run before Translate and the help registration, because both use controls
			// that only exist after this call.
			InitializeComponent();
			
			((Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IHelp_Provider)m_oMultiSequenz.PlugInModule).AddHelpSupport(this);		

			// Replaces the German designer captions with translated text. The second argument of
			// each Translate call is the fallback text.
			Translate();
		}
		#endregion

		#region Dispose(bool disposing)
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only an explicit Dispose call releases the designer container. The base class is
			// disposed in both cases.
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region InitializeComponent()
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Zallevia.FCT.PlugInImplementation.SBOX_M.Base.MultiSequenzProperty_Dlg));
			this.m_oTbInfo = new System.Windows.Forms.Label();
			this.m_oTbMultiSequenzName = new System.Windows.Forms.TextBox();
			this.m_oLblMultiSequenzName = new System.Windows.Forms.Label();
			this.m_oBtnOKClose = new System.Windows.Forms.Button();
			this.m_oBtnCancel = new System.Windows.Forms.Button();
			this.m_oTbMultiSequenzRemark = new System.Windows.Forms.TextBox();
			this.m_oLblMultiSequenzRemark = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_oTbInfo
			// 
			this.m_oTbInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oTbInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_oTbInfo.Location = new System.Drawing.Point(0, 0);
			this.m_oTbInfo.Name = "m_oTbInfo";
			this.m_oTbInfo.Size = new System.Drawing.Size(360, 56);
			this.m_oTbInfo.TabIndex = 0;
			this.m_oTbInfo.Text = "Der Aufnahme können hier weitere Informationen und Eigenschaften zugeordnet werde" +
				"n.";
			this.m_oTbInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oTbMultiSequenzName
			// 
			this.m_oTbMultiSequenzName.Location = new System.Drawing.Point(128, 72);
			this.m_oTbMultiSequenzName.Name = "m_oTbMultiSequenzName";
			this.m_oTbMultiSequenzName.Size = new System.Drawing.Size(224, 20);
			this.m_oTbMultiSequenzName.TabIndex = 2;
			this.m_oTbMultiSequenzName.Text = "Name";
			// 
			// m_oLblMultiSequenzName
			// 
			this.m_oLblMultiSequenzName.Location = new System.Drawing.Point(8, 72);
			this.m_oLblMultiSequenzName.Name = "m_oLblMultiSequenzName";
			this.m_oLblMultiSequenzName.Size = new System.Drawing.Size(112, 24);
			this.m_oLblMultiSequenzName.TabIndex = 1;
			this.m_oLblMultiSequenzName.Text = "Name";
			this.m_oLblMultiSequenzName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oBtnOKClose
			// 
			this.m_oBtnOKClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_oBtnOKClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oBtnOKClose.Location = new System.Drawing.Point(72, 192);
			this.m_oBtnOKClose.Name = "m_oBtnOKClose";
			this.m_oBtnOKClose.Size = new System.Drawing.Size(104, 24);
			this.m_oBtnOKClose.TabIndex = 5;
			this.m_oBtnOKClose.Text = "OK";
			this.m_oBtnOKClose.Click += new System.EventHandler(this.m_oBtnOKClose_Click);
			// 
			// m_oBtnCancel
			// 
			this.m_oBtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_oBtnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oBtnCancel.Location = new System.Drawing.Point(192, 192);
			this.m_oBtnCancel.Name = "m_oBtnCancel";
			this.m_oBtnCancel.Size = new System.Drawing.Size(104, 24);
			this.m_oBtnCancel.TabIndex = 6;
			this.m_oBtnCancel.Text = "Abbrechen";
			// 
			// m_oTbMultiSequenzRemark
			// 
			this.m_oTbMultiSequenzRemark.Location = new System.Drawing.Point(128, 104);
			this.m_oTbMultiSequenzRemark.Multiline = true;
			this.m_oTbMultiSequenzRemark.Name = "m_oTbMultiSequenzRemark";
			this.m_oTbMultiSequenzRemark.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.m_oTbMultiSequenzRemark.Size = new System.Drawing.Size(224, 72);
			this.m_oTbMultiSequenzRemark.TabIndex = 4;
			this.m_oTbMultiSequenzRemark.Text = "Bemerkung";
			// 
			// m_oLblMultiSequenzRemark
			// 
			this.m_oLblMultiSequenzRemark.Location = new System.Drawing.Point(8, 104);
			this.m_oLblMultiSequenzRemark.Name = "m_oLblMultiSequenzRemark";
			this.m_oLblMultiSequenzRemark.Size = new System.Drawing.Size(112, 24);
			this.m_oLblMultiSequenzRemark.TabIndex = 3;
			this.m_oLblMultiSequenzRemark.Text = "Bemerkung";
			this.m_oLblMultiSequenzRemark.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// MultiSequenzProperty_Dlg
			// 
			this.AcceptButton = this.m_oBtnOKClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.m_oBtnCancel;
			this.ClientSize = new System.Drawing.Size(360, 229);
			this.Controls.Add(this.m_oTbMultiSequenzRemark);
			this.Controls.Add(this.m_oBtnOKClose);
			this.Controls.Add(this.m_oBtnCancel);
			this.Controls.Add(this.m_oTbMultiSequenzName);
			this.Controls.Add(this.m_oLblMultiSequenzName);
			this.Controls.Add(this.m_oTbInfo);
			this.Controls.Add(this.m_oLblMultiSequenzRemark);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "MultiSequenzProperty_Dlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Eigenschaften der Aufnahme";
			this.Load += new System.EventHandler(this.MultiSequenzProperty_Dlg_Load);
			this.ResumeLayout(false);

		}
		#endregion
		
		#region Public methods
		public Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Interfaces.IDevicePlugInModule_SBOX_M PlugInModule
		{
			get
			{
				if (m_oMultiSequenz == null)
					return null;
				return m_oMultiSequenz.PlugInModule;
			}
		}
		/// <summary>
		/// The EventHandler signature lets this method be subscribed to a language-change event so
		/// that the captions are translated again.
		/// </summary>
		public virtual void OnLanguageChanged (object sender, EventArgs e)
		{
			Translate ();
		}
		#endregion Public methods
		#region Protected methods
		protected void Translate ()
		{
			// Without a plug-in module, the designer's German captions stay as they are.
			if (m_oMultiSequenz.PlugInModule != null)
			{
				this.Text = ((Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)PlugInModule).Translate ("MultiSequenzProperty_Dlg.Title", "Eigenschaften der Aufnahme");
				m_oTbInfo.Text = ((Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)PlugInModule).Translate ("MultiSequenzProperty_Dlg.m_oTbInfo", "Der Aufnahme können hier weitere Informationen und Eigenschaften zugeordnet werden.");
				m_oLblMultiSequenzName.Text = ((Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)PlugInModule).Translate ("MultiSequenzProperty_Dlg.m_oLblMultiSequenzName", "Name");
				m_oLblMultiSequenzRemark.Text = ((Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)PlugInModule).Translate ("MultiSequenzProperty_Dlg.m_oLblMultiSequenzRemark", "Bemerkung");
				m_oBtnOKClose.Text = ((Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)PlugInModule).Translate ("DialogTitle.OK", "OK");
				m_oBtnCancel.Text = ((Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)PlugInModule).Translate ("DialogTitle.Cancel", "Abbrechen");
			}
		}

		#endregion
		#region Delegates For Events
		#region private void MultiSequenzProperty_Dlg_Load(object sender, System.EventArgs e)
		/// <summary>
		/// Overwrites the designer's placeholder text with the current values of the MultiSequenz.
		/// </summary>
		private void MultiSequenzProperty_Dlg_Load(object sender, System.EventArgs e)
		{
			m_oTbMultiSequenzName.Text = m_oMultiSequenz.MultiSequenzName;
			m_oTbMultiSequenzRemark.Text = m_oMultiSequenz.MultiSequenzRemark;
		}
		#endregion
		#region private void m_oBtnOKClose_Click(object sender, System.EventArgs e)
		/// <summary>
		/// The OK button's DialogResult closes the form after this handler has copied both texts
		/// back. The Cancel button has no handler, so nothing is written.
		/// </summary>
		private void m_oBtnOKClose_Click(object sender, System.EventArgs e)
		{
			m_oMultiSequenz.MultiSequenzName = m_oTbMultiSequenzName.Text;
			m_oMultiSequenz.MultiSequenzRemark = m_oTbMultiSequenzRemark.Text;
		}
		#endregion
		#endregion
	}
}
