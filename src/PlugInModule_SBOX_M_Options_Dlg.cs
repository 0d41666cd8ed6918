/*
 * Shows and edits the SBOX_M plug-in preferences through the module passed to the constructor,
 * which supplies the preferences object, the translated texts, help support and the notification
 * sender. On Load the preferences are copied into the controls, and only the OK handler copies
 * them back, so the dialog keeps its own working state until then. The radio buttons and the
 * e-mail check box all route through UpdateEnableControls to keep the notification controls
 * consistent. Two actions bypass OK and Cancel: resetting the known-device list, and sending a
 * test e-mail with the edited values swapped into the preferences for the moment of the send.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Zallevia.Common;
using Zallevia.FCT.Interfaces.PlugIn;
using Zallevia.FCT.Interfaces.Gui;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Interfaces;
using System.Web;


namespace Zallevia.FCT.PlugInImplementation.SBOX_M
{
/// <summary>
/// Options dialog for the SBOX_M plug-in. It edits the plug-in preferences shared by all projects:
/// auto-save after download, the known-device list and the notification service.
/// </summary>
public class PlugInModule_SBOX_M_Options_Dlg
	: System.Windows.Forms.Form
{
	/// <summary>
	/// InitializeComponent creates and places these fields, and Translate then gives them their
	/// texts. The handlers below read and write them directly.
	/// </summary>
	private System.Windows.Forms.Button m_oBtnOKClose;
	private System.Windows.Forms.Button m_oBtnCancel;
	private System.Windows.Forms.Label m_oTbInfo;
	private System.Windows.Forms.Label m_oLblEMailAddress;
	private System.Windows.Forms.TextBox m_oTbEMailAddress;
	private System.Windows.Forms.CheckBox m_oChbAutoSaveAfterRecord;
	private System.Windows.Forms.Button m_oBtnResetKnownDevices;
	private System.Windows.Forms.Label m_oLblResetKnownDevices;
	private System.Windows.Forms.Label m_oLblEMailServer;
	private System.Windows.Forms.TextBox m_oTbEMailServer;
	private System.Windows.Forms.Button m_oBtnTestEMail;
	private System.Windows.Forms.CheckBox m_oChbBInformationService_SendEMailNotification;
	private System.Windows.Forms.GroupBox m_oGrpBInformationService;
	/// <summary>
	/// The three radio buttons stand for the service types Off, Recorded and ProgramStartStop. The
	/// Load and OK handlers use the same mapping, so both must change together.
	/// </summary>
	private System.Windows.Forms.RadioButton m_oRdoBInformationService_Off;
	private System.Windows.Forms.RadioButton m_oRdoBInformationService_Basic;
	private System.Windows.Forms.RadioButton m_oRdoBInformationService_Extended;
	private System.Windows.Forms.CheckBox m_oChbBInformationService_WriteLogFile;

	/// <summary>
	/// Set once in the constructor and never null afterwards, which is why the handlers use it
	/// without checks. Its Preferences property may still be null, and each handler that touches
	/// the preferences tests for that.
	/// </summary>
	private PlugInModule_SBOX_M m_oPlugInModule;
	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.Container components = null;

	/// <summary>
	/// Preferences are not read here. The controls get their values later in the Load handler, so
	/// anything that must see the stored settings belongs there.
	/// </summary>
	public PlugInModule_SBOX_M_Options_Dlg( PlugInModule_SBOX_M oPlugInModule )
	{
		// Every handler uses the module without a null check, so a null module is rejected here.
		if ( oPlugInModule == null )
			throw new System.ArgumentNullException( "PlugInModule_SBOX_M oPlugInModule", "PlugInModule_SBOX_M_Options_Dlg(): Contructor was called with null reference" );

		m_oPlugInModule = oPlugInModule;

		//
		// Required for Windows Form Designer support
		//
		InitializeComponent();

		// Help support is attached once the controls exist.
		m_oPlugInModule.AddHelpSupport( this );

		// This must run after InitializeComponent, because it overwrites the designer texts. A key
		// missing from the translation gives the German fallback shown here.
		Translate();
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		// Components are released only on an explicit Dispose, not during finalization.
		// base.Dispose then releases the form and its child controls.
		if ( disposing )
		{
			if ( components != null )
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	#region Windows Form Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PlugInModule_SBOX_M_Options_Dlg));
		this.m_oLblEMailAddress = new System.Windows.Forms.Label();
		this.m_oTbEMailAddress = new System.Windows.Forms.TextBox();
		this.m_oBtnOKClose = new System.Windows.Forms.Button();
		this.m_oBtnCancel = new System.Windows.Forms.Button();
		this.m_oTbInfo = new System.Windows.Forms.Label();
		this.m_oChbBInformationService_SendEMailNotification = new System.Windows.Forms.CheckBox();
		this.m_oChbAutoSaveAfterRecord = new System.Windows.Forms.CheckBox();
		this.m_oBtnResetKnownDevices = new System.Windows.Forms.Button();
		this.m_oLblResetKnownDevices = new System.Windows.Forms.Label();
		this.m_oLblEMailServer = new System.Windows.Forms.Label();
		this.m_oTbEMailServer = new System.Windows.Forms.TextBox();
		this.m_oBtnTestEMail = new System.Windows.Forms.Button();
		this.m_oGrpBInformationService = new System.Windows.Forms.GroupBox();
		this.m_oRdoBInformationService_Off = new System.Windows.Forms.RadioButton();
		this.m_oRdoBInformationService_Basic = new System.Windows.Forms.RadioButton();
		this.m_oRdoBInformationService_Extended = new System.Windows.Forms.RadioButton();
		this.m_oChbBInformationService_WriteLogFile = new System.Windows.Forms.CheckBox();
		this.m_oGrpBInformationService.SuspendLayout();
		this.SuspendLayout();
		// 
		// m_oLblEMailAddress
		// 
		this.m_oLblEMailAddress.Location = new System.Drawing.Point(32, 152);
		this.m_oLblEMailAddress.Name = "m_oLblEMailAddress";
		this.m_oLblEMailAddress.Size = new System.Drawing.Size(120, 20);
		this.m_oLblEMailAddress.TabIndex = 5;
		this.m_oLblEMailAddress.Text = "Email Adresse";
		this.m_oLblEMailAddress.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		// 
		// m_oTbEMailAddress
		// 
		this.m_oTbEMailAddress.Location = new System.Drawing.Point(152, 152);
		this.m_oTbEMailAddress.MaxLength = 64;
		this.m_oTbEMailAddress.Name = "m_oTbEMailAddress";
		this.m_oTbEMailAddress.Size = new System.Drawing.Size(288, 20);
		this.m_oTbEMailAddress.TabIndex = 6;
		this.m_oTbEMailAddress.Text = "";
		// 
		// m_oBtnOKClose
		// 
		this.m_oBtnOKClose.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.m_oBtnOKClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.m_oBtnOKClose.Location = new System.Drawing.Point(104, 384);
		this.m_oBtnOKClose.Name = "m_oBtnOKClose";
		this.m_oBtnOKClose.Size = new System.Drawing.Size(112, 24);
		this.m_oBtnOKClose.TabIndex = 3;
		this.m_oBtnOKClose.Text = "OK";
		this.m_oBtnOKClose.Click += new System.EventHandler(this.m_oBtnOKClose_Click);
		// 
		// m_oBtnCancel
		// 
		this.m_oBtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.m_oBtnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.m_oBtnCancel.Location = new System.Drawing.Point(248, 384);
		this.m_oBtnCancel.Name = "m_oBtnCancel";
		this.m_oBtnCancel.Size = new System.Drawing.Size(112, 24);
		this.m_oBtnCancel.TabIndex = 4;
		this.m_oBtnCancel.Text = "Abbrechen";
		this.m_oBtnCancel.Click += new System.EventHandler(this.m_oBtnCancel_Click);
		// 
		// m_oTbInfo
		// 
		this.m_oTbInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		this.m_oTbInfo.Dock = System.Windows.Forms.DockStyle.Top;
		this.m_oTbInfo.Location = new System.Drawing.Point(0, 0);
		this.m_oTbInfo.Name = "m_oTbInfo";
		this.m_oTbInfo.Size = new System.Drawing.Size(464, 48);
		this.m_oTbInfo.TabIndex = 5;
		this.m_oTbInfo.Text = "Diese Einstellungen beziehen sich auf das \'SBO..-M Network\' PlugIn und sind für al" +
"le Projekte gültig.";
		this.m_oTbInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		// 
		// m_oChbBInformationService_SendEMailNotification
		// 
		this.m_oChbBInformationService_SendEMailNotification.Location = new System.Drawing.Point(16, 128);
		this.m_oChbBInformationService_SendEMailNotification.Name = "m_oChbBInformationService_SendEMailNotification";
		this.m_oChbBInformationService_SendEMailNotification.Size = new System.Drawing.Size(424, 16);
		this.m_oChbBInformationService_SendEMailNotification.TabIndex = 4;
		this.m_oChbBInformationService_SendEMailNotification.Text = "Sende Informationen als Email Benachrichtigung";
		this.m_oChbBInformationService_SendEMailNotification.CheckedChanged += new System.EventHandler(this.m_oChbBInformationService_SendEMailNotification_CheckedChanged);
		// 
		// m_oChbAutoSaveAfterRecord
		// 
		this.m_oChbAutoSaveAfterRecord.Location = new System.Drawing.Point(8, 64);
		this.m_oChbAutoSaveAfterRecord.Name = "m_oChbAutoSaveAfterRecord";
		this.m_oChbAutoSaveAfterRecord.Size = new System.Drawing.Size(448, 24);
		this.m_oChbAutoSaveAfterRecord.TabIndex = 0;
		this.m_oChbAutoSaveAfterRecord.Text = "Projekt automatisch speichern nach Herunterladen der Aufnahme";
		// 
		// m_oBtnResetKnownDevices
		// 
		this.m_oBtnResetKnownDevices.Location = new System.Drawing.Point(344, 96);
		this.m_oBtnResetKnownDevices.Name = "m_oBtnResetKnownDevices";
		this.m_oBtnResetKnownDevices.Size = new System.Drawing.Size(112, 24);
		this.m_oBtnResetKnownDevices.TabIndex = 2;
		this.m_oBtnResetKnownDevices.Text = "Zurücksetzen";
		this.m_oBtnResetKnownDevices.Click += new System.EventHandler(this.m_oBtnResetKnownDevices_Click);
		// 
		// m_oLblResetKnownDevices
		// 
		this.m_oLblResetKnownDevices.Location = new System.Drawing.Point(8, 96);
		this.m_oLblResetKnownDevices.Name = "m_oLblResetKnownDevices";
		this.m_oLblResetKnownDevices.Size = new System.Drawing.Size(336, 24);
		this.m_oLblResetKnownDevices.TabIndex = 1;
		this.m_oLblResetKnownDevices.Text = "Liste der bekannten Geräte und Passwörter zurücksetzen";
		this.m_oLblResetKnownDevices.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		// 
		// m_oLblEMailServer
		// 
		this.m_oLblEMailServer.Location = new System.Drawing.Point(32, 176);
		this.m_oLblEMailServer.Name = "m_oLblEMailServer";
		this.m_oLblEMailServer.Size = new System.Drawing.Size(120, 20);
		this.m_oLblEMailServer.TabIndex = 7;
		this.m_oLblEMailServer.Text = "Email Server (SMTP)";
		this.m_oLblEMailServer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		// 
		// m_oTbEMailServer
		// 
		this.m_oTbEMailServer.Location = new System.Drawing.Point(152, 176);
		this.m_oTbEMailServer.MaxLength = 64;
		this.m_oTbEMailServer.Name = "m_oTbEMailServer";
		this.m_oTbEMailServer.Size = new System.Drawing.Size(288, 20);
		this.m_oTbEMailServer.TabIndex = 8;
		this.m_oTbEMailServer.Text = "";
		// 
		// m_oBtnTestEMail
		// 
		this.m_oBtnTestEMail.Location = new System.Drawing.Point(328, 200);
		this.m_oBtnTestEMail.Name = "m_oBtnTestEMail";
		this.m_oBtnTestEMail.Size = new System.Drawing.Size(112, 24);
		this.m_oBtnTestEMail.TabIndex = 9;
		this.m_oBtnTestEMail.Text = "Email testen";
		this.m_oBtnTestEMail.Click += new System.EventHandler(this.m_oBtnTestEMail_Click);
		// 
		// m_oGrpBInformationService
		// 
		this.m_oGrpBInformationService.Controls.Add(this.m_oRdoBInformationService_Off);
		this.m_oGrpBInformationService.Controls.Add(this.m_oRdoBInformationService_Basic);
		this.m_oGrpBInformationService.Controls.Add(this.m_oRdoBInformationService_Extended);
		this.m_oGrpBInformationService.Controls.Add(this.m_oChbBInformationService_SendEMailNotification);
		this.m_oGrpBInformationService.Controls.Add(this.m_oChbBInformationService_WriteLogFile);
		this.m_oGrpBInformationService.Controls.Add(this.m_oLblEMailAddress);
		this.m_oGrpBInformationService.Controls.Add(this.m_oTbEMailAddress);
		this.m_oGrpBInformationService.Controls.Add(this.m_oLblEMailServer);
		this.m_oGrpBInformationService.Controls.Add(this.m_oTbEMailServer);
		this.m_oGrpBInformationService.Controls.Add(this.m_oBtnTestEMail);
		this.m_oGrpBInformationService.Location = new System.Drawing.Point(8, 136);
		this.m_oGrpBInformationService.Name = "m_oGrpBInformationService";
		this.m_oGrpBInformationService.Size = new System.Drawing.Size(448, 232);
		this.m_oGrpBInformationService.TabIndex = 23;
		this.m_oGrpBInformationService.TabStop = false;
		this.m_oGrpBInformationService.Text = "Informations-Dienst";
		// 
		// m_oRdoBInformationService_Off
		// 
		this.m_oRdoBInformationService_Off.Location = new System.Drawing.Point(16, 24);
		this.m_oRdoBInformationService_Off.Name = "m_oRdoBInformationService_Off";
		this.m_oRdoBInformationService_Off.Size = new System.Drawing.Size(424, 16);
		this.m_oRdoBInformationService_Off.TabIndex = 0;
		this.m_oRdoBInformationService_Off.Text = "Aus";
		this.m_oRdoBInformationService_Off.CheckedChanged += new System.EventHandler(this.m_oRdoBInformationService_Off_CheckedChanged);
		// 
		// m_oRdoBInformationService_Basic
		// 
		this.m_oRdoBInformationService_Basic.Location = new System.Drawing.Point(16, 48);
		this.m_oRdoBInformationService_Basic.Name = "m_oRdoBInformationService_Basic";
		this.m_oRdoBInformationService_Basic.Size = new System.Drawing.Size(424, 16);
		this.m_oRdoBInformationService_Basic.TabIndex = 1;
		this.m_oRdoBInformationService_Basic.Text = "Informiere nach Herunterladen einer Aufnahme";
		this.m_oRdoBInformationService_Basic.CheckedChanged += new System.EventHandler(this.m_oRdoBInformationService_Basic_CheckedChanged);
		// 
		// m_oRdoBInformationService_Extended
		// 
		this.m_oRdoBInformationService_Extended.Location = new System.Drawing.Point(16, 72);
		this.m_oRdoBInformationService_Extended.Name = "m_oRdoBInformationService_Extended";
		this.m_oRdoBInformationService_Extended.Size = new System.Drawing.Size(424, 16);
		this.m_oRdoBInformationService_Extended.TabIndex = 2;
		this.m_oRdoBInformationService_Extended.Text = "Informiere über Programm-Start/Stop, Störungen und Aufnahmen";
		this.m_oRdoBInformationService_Extended.CheckedChanged += new System.EventHandler(this.m_oRdoBInformationService_Extended_CheckedChanged);
		// 
		// m_oChbBInformationService_WriteLogFile
		// 
		this.m_oChbBInformationService_WriteLogFile.Location = new System.Drawing.Point(16, 104);
		this.m_oChbBInformationService_WriteLogFile.Name = "m_oChbBInformationService_WriteLogFile";
		this.m_oChbBInformationService_WriteLogFile.Size = new System.Drawing.Size(424, 16);
		this.m_oChbBInformationService_WriteLogFile.TabIndex = 3;
		this.m_oChbBInformationService_WriteLogFile.Text = "Speichere Informationen in Log-File";
		// 
		// PlugInModule_SBOX_M_Options_Dlg
		// 
		this.AcceptButton = this.m_oBtnOKClose;
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.CancelButton = this.m_oBtnCancel;
		this.ClientSize = new System.Drawing.Size(464, 413);
		this.Controls.Add(this.m_oGrpBInformationService);
		this.Controls.Add(this.m_oLblResetKnownDevices);
		this.Controls.Add(this.m_oBtnResetKnownDevices);
		this.Controls.Add(this.m_oChbAutoSaveAfterRecord);
		this.Controls.Add(this.m_oTbInfo);
		this.Controls.Add(this.m_oBtnOKClose);
		this.Controls.Add(this.m_oBtnCancel);
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.Name = "PlugInModule_SBOX_M_Options_Dlg";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = "Eigenschaften des \'SBO..-M Network\' PlugIns";
		this.Load += new System.EventHandler(this.PlugInModule_SBOX_M_Options_Dlg_Load);
		this.m_oGrpBInformationService.ResumeLayout(false);
		this.ResumeLayout(false);

	}
	#endregion

	/// <summary>
	/// Each key is the class name followed by the control name, for example
	/// PlugInModule_SBOX_M_Options_Dlg.m_oBtnTestEMail. Changing a key here makes the lookup fall
	/// back to the German text until the translations use the new key.
	/// </summary>
	protected void Translate()
	{
		if ( m_oPlugInModule != null )
		{
			// This title fallback differs from the designer title. When the key has no
			// translation, this fallback is the title that appears, because the designer text is
			// overwritten either way.
			this.Text = m_oPlugInModule.Translate( "PlugInModule_SBOX_M_Options_Dlg.Title", "Eigenschaften des SBO..-M PlugIns" );

			m_oTbInfo.Text                = m_oPlugInModule.Translate( "PlugInModule_SBOX_M_Options_Dlg.m_oTbInfo", "Diese Einstellungen beziehen sich auf das 'SBO..-M Network' PlugIn und sind für alle Projekte gültig." );

			m_oChbAutoSaveAfterRecord.Text      = m_oPlugInModule.Translate( "PlugInModule_SBOX_M_Options_Dlg.m_oChbAutoSaveAfterRecord", "Projekt automatisch speichern nach Herunterladen der Aufnahme" );
			m_oLblResetKnownDevices.Text          = m_oPlugInModule.Translate( "PlugInModule_SBOX_M_Options_Dlg.m_oLblResetKnownDevices", "Liste der bekannten Geräte und Passwörter zurücksetzen" );
			m_oBtnResetKnownDevices.Text                   = m_oPlugInModule.Translate( "PlugInModule_SBOX_M_Options_Dlg.m_oBtnResetKnownDevices", "Zurücksetzen" );

			m_oGrpBInformationService.Text      = m_oPlugInModule.Translate( "PlugInModule_SBOX_M_Options_Dlg.m_oGrpBInformationService", "Informations-Dienst" );
			m_oRdoBInformationService_Off.Text  = m_oPlugInModule.Translate( "PlugInModule_SBOX_M_Options_Dlg.m_oRdoBInformationService_Off", "Aus" );
			m_oRdoBInformationService_Basic.Text                 = m_oPlugInModule.Translate( "PlugInModule_SBOX_M_Options_Dlg.m_oRdoBInformationService_Basic", "Informiere nach Herunterladen einer Aufnahme" );
			m_oRdoBInformationService_Extended.Text                = m_oPlugInModule.Translate( "PlugInModule_SBOX_M_Options_Dlg.m_oRdoBInformationService_Extended", "Informiere über Programm-Start/Stop, Störungen und Aufnahmen" );
			m_oChbBInformationService_WriteLogFile.Text               = m_oPlugInModule.Translate( "PlugInModule_SBOX_M_Options_Dlg.m_oChbBInformationService_WriteLogFile", "Speichere Informationen in Log-File" );
			m_oChbBInformationService_SendEMailNotification.Text  = m_oPlugInModule.Translate( "PlugInModule_SBOX_M_Options_Dlg.m_oChbBInformationService_SendEMailNotification", "Sende Informationen als Email Benachrichtigung" );
			m_oLblEMailAddress.Text             = m_oPlugInModule.Translate( "PlugInModule_SBOX_M_Options_Dlg.m_oLblEMailAddress", "Email Adresse" );
			m_oLblEMailServer.Text              = m_oPlugInModule.Translate( "PlugInModule_SBOX_M_Options_Dlg.m_oLblEMailServer", "Email Server (SMTP)" );
			m_oBtnTestEMail.Text                = m_oPlugInModule.Translate( "PlugInModule_SBOX_M_Options_Dlg.m_oBtnTestEMail", "Email testen" );

			// OK and Cancel use generic DialogTitle keys rather than keys prefixed with this
			// dialog's name.
			m_oBtnOKClose.Text                  = m_oPlugInModule.Translate( "DialogTitle.OK", "OK" );
			m_oBtnCancel.Text                   = m_oPlugInModule.Translate( "DialogTitle.Cancel", "Abbrechen" );
		}
	}
	
	/// <summary>
	/// Only OK writes the check boxes, radio buttons and text fields to the preferences. Closing
	/// here discards those edits.
	/// </summary>
	private void m_oBtnCancel_Click(object sender, System.EventArgs e)
	{
		// Setting DialogResult ends a modal ShowDialog by itself. Close also closes the form when
		// it was shown with Show.
		this.DialogResult = DialogResult.Cancel;
		this.Close();
	}

	/// <summary>
	/// With no preferences object the dialog still closes with OK, but nothing is saved.
	/// </summary>
	private void m_oBtnOKClose_Click(object sender, System.EventArgs e)
	{
		if ( m_oPlugInModule.Preferences != null )
		{
			// Each value is written straight into the live preferences object, one property at a
			// time, with no separate commit step in this handler.
			m_oPlugInModule.Preferences.AutoSave                          = m_oChbAutoSaveAfterRecord.Checked;
			// If no radio button is checked, the stored service type is kept unchanged rather than
			// being forced to one of the three.
			if ( m_oRdoBInformationService_Off.Checked )
				m_oPlugInModule.Preferences.UserInformationServiceType    = eUserInformationServiceType.Off;
			else if ( m_oRdoBInformationService_Basic.Checked )
				m_oPlugInModule.Preferences.UserInformationServiceType    = eUserInformationServiceType.Recorded;
			else if ( m_oRdoBInformationService_Extended.Checked )
				m_oPlugInModule.Preferences.UserInformationServiceType    = eUserInformationServiceType.ProgramStartStop;
			m_oPlugInModule.Preferences.UserInformationService_WriteLogFile         = m_oChbBInformationService_WriteLogFile.Checked;
			m_oPlugInModule.Preferences.UserInformationService_SendNotificationEMail = m_oChbBInformationService_SendEMailNotification.Checked;
			// Address and server are stored as typed, up to the 64 characters the text boxes
			// allow. They are not validated here.
			m_oPlugInModule.Preferences.UserInformationService_NotificationEMailAddress  = m_oTbEMailAddress.Text;
			m_oPlugInModule.Preferences.UserInformationService_NotificationEMailServer   = m_oTbEMailServer.Text;
		}

		this.DialogResult = DialogResult.OK;
		this.Close();
	}

	/// <summary>
	/// Runs when the form is first loaded, before it is shown. The controls therefore reflect the
	/// preferences as they are at that moment, not as they were when the dialog was constructed.
	/// </summary>
	private void PlugInModule_SBOX_M_Options_Dlg_Load(object sender, System.EventArgs e)
	{
		// With no preferences object the controls keep their designer defaults and their enabled
		// state is not updated.
		if ( m_oPlugInModule.Preferences != null )
		{
			m_oChbAutoSaveAfterRecord.Checked              = m_oPlugInModule.Preferences.AutoSave;
			// All three are cleared first. A stored type that matches none of them (for example
			// ProgramDiagnosis) leaves no radio button checked.
			m_oRdoBInformationService_Off.Checked          = false;
			// Any of these assignments that changes a button's state fires its CheckedChanged
			// handler, which calls UpdateEnableControls before all values are loaded. The explicit
			// call at the end settles the final state.
			m_oRdoBInformationService_Basic.Checked        = false;
			m_oRdoBInformationService_Extended.Checked     = false;
			// Example: a stored Recorded checks Basic, and OK then maps Basic back to Recorded, so
			// opening and confirming leaves the type unchanged.
			if ( m_oPlugInModule.Preferences.UserInformationServiceType == eUserInformationServiceType.Off )
				m_oRdoBInformationService_Off.Checked = true;
			else if ( m_oPlugInModule.Preferences.UserInformationServiceType == eUserInformationServiceType.Recorded )
				m_oRdoBInformationService_Basic.Checked = true;
			else if ( m_oPlugInModule.Preferences.UserInformationServiceType == eUserInformationServiceType.ProgramStartStop )
				m_oRdoBInformationService_Extended.Checked = true;
			m_oChbBInformationService_WriteLogFile.Checked          = m_oPlugInModule.Preferences.UserInformationService_WriteLogFile;
			m_oChbBInformationService_SendEMailNotification.Checked = m_oPlugInModule.Preferences.UserInformationService_SendNotificationEMail;
			m_oTbEMailAddress.Text                                  = m_oPlugInModule.Preferences.UserInformationService_NotificationEMailAddress;
			m_oTbEMailServer.Text                                   = m_oPlugInModule.Preferences.UserInformationService_NotificationEMailServer;

			// This is called directly because the loaded values may equal the designer defaults.
			// In that case no CheckedChanged fires, and the enabled state would not follow the
			// loaded settings.
			UpdateEnableControls();
		}
	}

	/// <summary>
	/// Off disables every notification option. Otherwise the address, server and test button are
	/// enabled only while e-mail notification is checked. Disabled controls keep their values, and
	/// OK still saves them.
	/// </summary>
	protected void UpdateEnableControls()
	{
		if ( ! m_oRdoBInformationService_Off.Checked )
		{
			m_oChbBInformationService_WriteLogFile.Enabled = true;
			m_oChbBInformationService_SendEMailNotification.Enabled = true;
			// Example: with Basic selected and e-mail unchecked, the log and e-mail check boxes
			// are enabled. The address, server and test button stay disabled until e-mail is
			// checked.
			if ( m_oChbBInformationService_SendEMailNotification.Checked )
			{
				m_oTbEMailAddress.Enabled = true;
				m_oTbEMailServer.Enabled = true;
				m_oBtnTestEMail.Enabled = true;
			}
			else
			{
				m_oTbEMailAddress.Enabled = false;
				m_oTbEMailServer.Enabled = false;
				m_oBtnTestEMail.Enabled = false;
			}
		}
		else
		{
			// The e-mail check box keeps its Checked value while disabled. Choosing Basic or
			// Extended again therefore gives the address and server fields back the enabled state
			// they had before Off.
			m_oChbBInformationService_WriteLogFile.Enabled = false;
			m_oChbBInformationService_SendEMailNotification.Enabled = false;
			m_oTbEMailAddress.Enabled = false;
			m_oTbEMailServer.Enabled = false;
			m_oBtnTestEMail.Enabled = false;
		}
	}

	private void m_oBtnResetKnownDevices_Click(object sender, System.EventArgs e)
	{
		// With no preferences object the button does nothing and no question is shown.
		if ( m_oPlugInModule.Preferences != null )
		{
			// The list is reset at once on Yes. Cancelling the options dialog afterwards does not
			// bring it back.
			if ( DialogResult.Yes == MessageBox.Show( m_oPlugInModule.Translate( "PlugInModule_SBOX_M_Options_Dlg.ResetKnownDevicesWarning", "Liste der bekannten Geräte wirklich zurücksetzen ?\r\nBekannte Geräte und Passwörter gehen dabei verloren" ), m_oPlugInModule.Translate( "PlugInModule_SBOX_M_Options_Dlg.ResetKnownDevicesWarning_DlgTitle", "Liste der bekannten Geräte zurücksetzen" ), MessageBoxButtons.YesNo ) )
				m_oPlugInModule.Preferences.ResetKnownDeviceList();
		}
	}

	/// <summary>
	/// Sends a test e-mail with the values currently in the dialog, not the stored ones. The
	/// preferences are swapped in for the send and put back afterwards, so a later Cancel leaves
	/// the stored e-mail settings as they were.
	/// </summary>
	private void m_oBtnTestEMail_Click(object sender, System.EventArgs e)
	{
		// With no preferences object there is no send and no message box.
		if ( m_oPlugInModule.Preferences == null )
			return;

		// Store current settings
		eUserInformationServiceType eServiceType = m_oPlugInModule.Preferences.UserInformationServiceType;
		// These values are captured before anything changes, so the restore below puts back
		// exactly what was stored, including a service type that none of the radio buttons can
		// show.
		bool bSendNotificationEMail              = m_oPlugInModule.Preferences.UserInformationService_SendNotificationEMail;
		String sNotificationEMailAddress         = m_oPlugInModule.Preferences.UserInformationService_NotificationEMailAddress;
		String sNotificationEMailServer          = m_oPlugInModule.Preferences.UserInformationService_NotificationEMailServer;

		// The type is ProgramDiagnosis during the send, whatever service level the user has chosen, so
		// the test also runs when the service is set to Off.
		m_oPlugInModule.Preferences.UserInformationServiceType          = eUserInformationServiceType.ProgramDiagnosis;
		// Only these four preferences are swapped. AutoSave and WriteLogFile keep their stored
		// values during the send.
		m_oPlugInModule.Preferences.UserInformationService_SendNotificationEMail = m_oChbBInformationService_SendEMailNotification.Checked;
		m_oPlugInModule.Preferences.UserInformationService_NotificationEMailAddress  = m_oTbEMailAddress.Text;
		m_oPlugInModule.Preferences.UserInformationService_NotificationEMailServer   = m_oTbEMailServer.Text;

		String sSubject = m_oPlugInModule.Translate( "InformationService.SendTestEMail", "Test-Email wurde gesendet" );
		String sTitle  = m_oPlugInModule.Translate( "InformationService.TestEMail", "Test-Email" );
		// The test mail body repeats its title.
		String sBody = sTitle;

		// The dialog waits for UserInformationService_Write to return, and its boolean result
		// alone selects the success or the error message.
		if ( m_oPlugInModule.UserInformationService_Write( eUserInformationServiceType.ProgramDiagnosis,
																											   sSubject,
																											   sTitle,
																											   sBody,
																											   null ) )
			System.Windows.Forms.MessageBox.Show( m_oPlugInModule.Translate( "PlugInModule_SBOX_M_Options_Dlg.TestMailSuccess", "Die Test eMail wurde erfolgreich gesendet" ),
											      m_oPlugInModule.Translate( "DialogTitle.Result", "Ergebnis" ),
												  MessageBoxButtons.OK,
												  MessageBoxIcon.Information );
		else
			System.Windows.Forms.MessageBox.Show( m_oPlugInModule.Translate( "PlugInModule_SBOX_M_Options_Dlg.TestMailError1", "Die Test eMail konnte nicht gesendet werden" ),
											      m_oPlugInModule.Translate( "DialogTitle.Error", "Fehler" ),
												  MessageBoxButtons.OK,
												  MessageBoxIcon.Error );
		// Restore settings
		m_oPlugInModule.Preferences.UserInformationServiceType          = eServiceType;
		// Restoring must follow the message box. Moving it before the send would mail with the
		// stored settings instead of the edited ones.
		m_oPlugInModule.Preferences.UserInformationService_SendNotificationEMail = bSendNotificationEMail;
		m_oPlugInModule.Preferences.UserInformationService_NotificationEMailAddress  = sNotificationEMailAddress;
		m_oPlugInModule.Preferences.UserInformationService_NotificationEMailServer   = sNotificationEMailServer;
	}

	/// <summary>
	/// This fires on both check and uncheck, so the enabled state is refreshed whichever radio
	/// button changes. Only the newly checked one clears the others.
	/// </summary>
	private void m_oRdoBInformationService_Off_CheckedChanged(object sender, System.EventArgs e)
	{
		if ( m_oRdoBInformationService_Off.Checked )
		{
			// Clearing a sibling fires that sibling's CheckedChanged as well. Its handler sees
			// itself unchecked, skips its clearing block and only refreshes the enabled state, so
			// the calls go no deeper. Example: moving from Off to Basic runs the Basic handler,
			// which clears Off, and the Off handler then just calls UpdateEnableControls.
			// Extended, already unchecked, fires nothing.
			m_oRdoBInformationService_Basic.Checked       = false;
			m_oRdoBInformationService_Extended.Checked    = false;
		}
		UpdateEnableControls();
	}

	/// <summary>
	/// Follows the same pattern as the Off handler, with Basic as the button that clears the other
	/// two.
	/// </summary>
	private void m_oRdoBInformationService_Basic_CheckedChanged(object sender, System.EventArgs e)
	{
		if ( m_oRdoBInformationService_Basic.Checked )
		{
			m_oRdoBInformationService_Off.Checked         = false;
			m_oRdoBInformationService_Extended.Checked    = false;
		}
		UpdateEnableControls();
	}

	/// <summary>
	/// Follows the same pattern, with Extended as the button that clears the other two.
	/// </summary>
	private void m_oRdoBInformationService_Extended_CheckedChanged(object sender, System.EventArgs e)
	{
		if ( m_oRdoBInformationService_Extended.Checked )
		{
			m_oRdoBInformationService_Off.Checked         = false;
			m_oRdoBInformationService_Basic.Checked       = false;
		}
		UpdateEnableControls();
	}

	/// <summary>
	/// Toggling e-mail changes only the address, server and test button, and only while Off is not
	/// selected. Under Off they stay disabled.
	/// </summary>
	private void m_oChbBInformationService_SendEMailNotification_CheckedChanged(object sender, System.EventArgs e)
	{
		UpdateEnableControls();
	}
}
}
