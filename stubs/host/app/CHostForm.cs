// Stand-in for the host configuration tool (the maker's host program), which cannot be had: a window
// that does the host's part for the SBOX-M plug-in and no more. It creates PlugInModule_SBOX_M, hands it
// its tab control, output tab control, tree node, menu and toolbar, shows the output messages it sends,
// forwards the host's commands through SendPlugInCommand and closes it on exit.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Zallevia.Common.HelpSupport.Help;
using Zallevia.FCT.Interfaces.PlugInInterface;
using Zallevia.FCT.PlugInImplementation.SBOX_M;

namespace Zallevia.FCT.Host
{
	public class CHostForm : Form
	{
		#region Fields
		/// <summary>The host keeps a renamed network's name with the project, in this file of the project folder.</summary>
		private const string		NetworkNameFile = "Network name.txt";
		private PlugInModule_SBOX_M	m_oPlugIn = null;
		private string				m_strProjectPath = "";
		private string				m_strNetworkName = "";

		private CTabControl			m_oFrameTabCtrl;
		private CTabControl			m_oOutputTabCtrl;
		private TreeView			m_oTreeView;
		private CTreeNode			m_oDeviceTreeNode;
		private ToolStripMenuItem	m_oOnlineMenu;
		private ToolStrip			m_oToolStrip;
		private ListBox				m_oLstMessages;
		private Label				m_oLblProject;
		#endregion Fields

		#region Constructors
		public CHostForm()
		{
			Text = "Zallevia FCT (host stand-in)";
			Size = new Size(1100, 750);

			MenuStrip oMenuStrip = new MenuStrip();
			ToolStripMenuItem oProjectMenu = new ToolStripMenuItem("Project");
			oProjectMenu.DropDownItems.Add("Save", null, new EventHandler(OnSave));
			oProjectMenu.DropDownItems.Add("Rename network...", null, new EventHandler(OnRenameNetwork));
			oProjectMenu.DropDownItems.Add("Change project folder...", null, new EventHandler(OnChangeProjectFolder));
			ToolStripMenuItem oLanguageMenu = new ToolStripMenuItem("Language");
			oLanguageMenu.DropDownItems.Add("DE", null, new EventHandler(OnLanguage));
			oLanguageMenu.DropDownItems.Add("EN", null, new EventHandler(OnLanguage));
			oProjectMenu.DropDownItems.Add(oLanguageMenu);
			oProjectMenu.DropDownItems.Add("Exit", null, delegate { Close(); });
			m_oOnlineMenu = new ToolStripMenuItem("Online");
			oMenuStrip.Items.Add(oProjectMenu);
			oMenuStrip.Items.Add(m_oOnlineMenu);
			m_oToolStrip = new ToolStrip();

			m_oTreeView = new TreeView();
			m_oTreeView.Dock = DockStyle.Fill;
			m_oTreeView.HideSelection = false;
			m_oTreeView.ImageList = new ImageList();
			m_oFrameTabCtrl = new CTabControl();
			m_oFrameTabCtrl.Control.Dock = DockStyle.Fill;
			// the host's own page; the plug-in adds its tab beside it and selects it
			CTabPage oProjectPage = (CTabPage)m_oFrameTabCtrl.CreateTabPage();
			oProjectPage.Title = "Project";
			m_oLblProject = new Label();
			m_oLblProject.Dock = DockStyle.Fill;
			oProjectPage.Controls.Add(m_oLblProject);
			m_oFrameTabCtrl.TabPages.Add(oProjectPage);
			m_oOutputTabCtrl = new CTabControl();
			m_oOutputTabCtrl.Control.Dock = DockStyle.Fill;

			// the host's own output page: the messages the plug-in sends
			CTabPage oMessagePage = (CTabPage)m_oOutputTabCtrl.CreateTabPage();
			oMessagePage.Title = "Messages";
			m_oLstMessages = new ListBox();
			m_oLstMessages.Dock = DockStyle.Fill;
			m_oLstMessages.HorizontalScrollbar = true;
			oMessagePage.Controls.Add(m_oLstMessages);
			m_oOutputTabCtrl.TabPages.Add(oMessagePage);

			SplitContainer oRightSplit = new SplitContainer();
			oRightSplit.Dock = DockStyle.Fill;
			oRightSplit.Orientation = Orientation.Horizontal;
			oRightSplit.Panel1.Controls.Add(m_oFrameTabCtrl.Control);
			oRightSplit.Panel2.Controls.Add(m_oOutputTabCtrl.Control);
			SplitContainer oMainSplit = new SplitContainer();
			oMainSplit.Dock = DockStyle.Fill;
			oMainSplit.Panel1.Controls.Add(m_oTreeView);
			oMainSplit.Panel2.Controls.Add(oRightSplit);

			Controls.Add(oMainSplit);
			Controls.Add(m_oToolStrip);
			Controls.Add(oMenuStrip);
			MainMenuStrip = oMenuStrip;
			Load += delegate
			{
				oMainSplit.SplitterDistance = 220;
				oRightSplit.SplitterDistance = oRightSplit.Height - 230;
			};
		}
		#endregion Constructors

		#region Properties
		public PlugInModule_SBOX_M PlugIn { get { return m_oPlugIn; } }
		public CTabControl FrameTabCtrl { get { return m_oFrameTabCtrl; } }
		public CTabControl OutputTabCtrl { get { return m_oOutputTabCtrl; } }
		public TreeNode DeviceTreeNode { get { return m_oDeviceTreeNode; } }
		public ToolStripMenuItem OnlineMenu { get { return m_oOnlineMenu; } }
		public ToolStrip ToolStrip { get { return m_oToolStrip; } }
		public ListBox Messages { get { return m_oLstMessages; } }
		public string ProjectPath { get { return m_strProjectPath; } }
		#endregion Properties

		#region Plug-in
		/// <summary>
		/// Opens the plug-in on the project folder; the network has the name the host saved with the
		/// project, else the folder's name. The
		/// family folder holds the plug-in's data files (translation table, preferences). Returns
		/// false when the plug-in could not be opened (it has shown its message then).
		/// </summary>
		public bool OpenPlugIn(string strProjectPath, string strFamilyPath)
		{
			m_strProjectPath = WithSeparator(strProjectPath);
			Directory.CreateDirectory(m_strProjectPath);
			m_strNetworkName = File.Exists(m_strProjectPath + NetworkNameFile) ? File.ReadAllText(m_strProjectPath + NetworkNameFile).Trim() :
				Path.GetFileName(m_strProjectPath.TrimEnd(Path.DirectorySeparatorChar));
			ShowProjectPath();

			m_oDeviceTreeNode = new CTreeNode(m_strNetworkName, 0, 0);
			m_oTreeView.Nodes.Add(m_oDeviceTreeNode);

			// the host loads device plug-ins from the family folder, where the login script puts them
			AppDomain.CurrentDomain.AppendPrivatePath(strFamilyPath);
			m_oPlugIn = new PlugInModule_SBOX_M();
			Image[] aoImages = new Image[0];
			if (!m_oPlugIn.InitializePlugIn(m_strProjectPath, WithSeparator(strFamilyPath), m_strNetworkName, ref aoImages, m_oTreeView.ImageList.Images.Count))
			{
				AddMessage("InitializePlugIn failed");
				return false;
			}
			foreach (Image oImage in aoImages)
				if (oImage != null) m_oTreeView.ImageList.Images.Add(oImage);

			try
			{
				m_oPlugIn.OpenPlugIn(m_oFrameTabCtrl, m_strNetworkName, m_oOutputTabCtrl, m_oDeviceTreeNode,
					new CMenuCommand(m_oOnlineMenu), new CToolControl(m_oToolStrip),
					new DelegateSendFrameWorkCommand(OnFrameWorkCommand), null);
			}
			catch (Exception ex)
			{
				AddMessage("OpenPlugIn failed: " + ex.Message.Replace("\r\n", " "));
				return false;
			}
			m_oDeviceTreeNode.Expand();
			return true;
		}

		/// <summary>The plug-in's commands to the host.</summary>
		private int OnFrameWorkCommand(object sender, eFrameWorkCommand eCommand, object oData)
		{
			switch (eCommand)
			{
				case eFrameWorkCommand.eAppendOutputMessage:
					COutputWindowMessage oMessage = (COutputWindowMessage)oData;
					AddMessage(oMessage.MessageType + ": " + oMessage.sMessage.Trim());
					return 0;
				case eFrameWorkCommand.eRequestRename_DeviceInstanceName:
					string strName = oData as string;
					return ((strName != null) && (strName.Trim().Length > 0)) ? 1 : 0;
				case eFrameWorkCommand.eStartRename_DeviceInstanceName:
					// "<old name>.<new name>": the host renames the instance as it does from its menu
					string strMatch = (string)oData;
					RenameNetwork(strMatch.Substring(m_strNetworkName.Length + 1));
					return 0;
			}
			return 0;
		}

		public int Save()
		{
			object oData = null;
			File.WriteAllText(m_strProjectPath + NetworkNameFile, m_strNetworkName);
			return m_oPlugIn.SendPlugInCommand(ePlugInCommando.eSave, ref oData);
		}

		/// <summary>The plug-in renames its network and tab; the host its tree node, with the name the plug-in kept.</summary>
		public void RenameNetwork(string strNewName)
		{
			object oData = strNewName;
			m_oPlugIn.SendPlugInCommand(ePlugInCommando.eBeforeRename_DeviceInstanceName, ref oData);
			m_oPlugIn.SendPlugInCommand(ePlugInCommando.eRename_DeviceInstanceName, ref oData);
			m_strNetworkName = (string)oData;
			m_oDeviceTreeNode.Text = m_strNetworkName;
		}

		/// <summary>The project's files move with it: they are copied into the new folder between the two commands.</summary>
		public void ChangeProjectFolder(string strNewPath)
		{
			strNewPath = WithSeparator(strNewPath);
			if (strNewPath == m_strProjectPath) return;
			object oData = strNewPath;
			m_oPlugIn.SendPlugInCommand(ePlugInCommando.eBeforeChange_Repository, ref oData);
			Directory.CreateDirectory(strNewPath);
			foreach (string strFile in Directory.GetFiles(m_strProjectPath))
				File.Copy(strFile, strNewPath + Path.GetFileName(strFile), true);
			m_oPlugIn.SendPlugInCommand(ePlugInCommando.eChange_Repository, ref oData);
			m_strProjectPath = strNewPath;
			ShowProjectPath();
		}

		public void ChangeLanguage(string strLanguage)
		{
			object oData = strLanguage;
			m_oPlugIn.SendPlugInCommand(ePlugInCommando.eChange_Language, ref oData);
		}

		public bool QueryModified()
		{
			object oData = null;
			return m_oPlugIn.SendPlugInCommand(ePlugInCommando.eQuery_Modified, ref oData) != 0;
		}

		public void ClosePlugIn(bool bSaveChanges)
		{
			if (m_oPlugIn == null) return;
			if (bSaveChanges) File.WriteAllText(m_strProjectPath + NetworkNameFile, m_strNetworkName);
			m_oPlugIn.ClosePlugIn(bSaveChanges);
			m_oPlugIn.Dispose();
			m_oPlugIn = null;
		}

		private void AddMessage(string strMessage)
		{
			if (m_oLstMessages.InvokeRequired)
			{
				m_oLstMessages.BeginInvoke(new Action<string>(AddMessage), strMessage);
				return;
			}
			m_oLstMessages.Items.Add(strMessage);
			m_oLstMessages.TopIndex = m_oLstMessages.Items.Count - 1;
		}

		private void ShowProjectPath()
		{
			Text = "Zallevia FCT (host stand-in) - " + m_strProjectPath;
			m_oLblProject.Text = "Project folder: " + m_strProjectPath;
		}

		private static string WithSeparator(string strPath)
		{
			strPath = Path.GetFullPath(strPath);
			return strPath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? strPath : strPath + Path.DirectorySeparatorChar;
		}
		#endregion Plug-in

		#region Menu
		private void OnSave(object sender, EventArgs e)
		{
			if (m_oPlugIn != null) Save();
		}

		private void OnRenameNetwork(object sender, EventArgs e)
		{
			if (m_oPlugIn == null) return;
			using (Form oPrompt = new Form())
			{
				TextBox oTbName = new TextBox();
				Button oBtnOk = new Button();
				oPrompt.Text = "Rename network";
				oPrompt.ClientSize = new Size(320, 70);
				oPrompt.FormBorderStyle = FormBorderStyle.FixedDialog;
				oPrompt.StartPosition = FormStartPosition.CenterParent;
				oTbName.SetBounds(10, 10, 300, 20);
				oTbName.Text = m_strNetworkName;
				oBtnOk.SetBounds(235, 40, 75, 23);
				oBtnOk.Text = "OK";
				oBtnOk.DialogResult = DialogResult.OK;
				oPrompt.Controls.Add(oTbName);
				oPrompt.Controls.Add(oBtnOk);
				oPrompt.AcceptButton = oBtnOk;
				if ((oPrompt.ShowDialog(this) == DialogResult.OK) && (oTbName.Text.Trim().Length > 0))
					RenameNetwork(oTbName.Text.Trim());
			}
		}

		private void OnChangeProjectFolder(object sender, EventArgs e)
		{
			if (m_oPlugIn == null) return;
			using (FolderBrowserDialog oDialog = new FolderBrowserDialog())
			{
				oDialog.SelectedPath = m_strProjectPath.TrimEnd(Path.DirectorySeparatorChar);
				if (oDialog.ShowDialog(this) == DialogResult.OK)
					ChangeProjectFolder(oDialog.SelectedPath);
			}
		}

		private void OnLanguage(object sender, EventArgs e)
		{
			if (m_oPlugIn != null) ChangeLanguage(((ToolStripItem)sender).Text);
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			if ((m_oPlugIn == null) || e.Cancel) return;
			bool bSave = false;
			if (QueryModified())
			{
				DialogResult eResult = MessageBox.Show(this, "The project has been modified. Save it?", Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
				if (eResult == DialogResult.Cancel)
				{
					e.Cancel = true;
					return;
				}
				bSave = (eResult == DialogResult.Yes);
			}
			ClosePlugIn(bSave);
		}
		#endregion Menu

		#region Main
		/// <summary>
		/// Argument: the project folder (default: a new folder under ~/SBOX-M Projects). The family
		/// folder is Family/ beside the plug-in's assembly.
		/// </summary>
		[STAThread]
		public static void Main(string[] astrArgs)
		{
			string strProjectPath = (astrArgs.Length > 0) ? astrArgs[0] :
				Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "SBOX-M Projects"),
					"Project " + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss"));
			string strFamilyPath = Path.Combine(Path.GetDirectoryName(typeof(PlugInModule_SBOX_M).Assembly.Location), "Family");

			Application.EnableVisualStyles();
			CHostForm oForm = new CHostForm();
			oForm.Show();
			oForm.OpenPlugIn(strProjectPath, strFamilyPath);
			Application.Run(oForm);
		}
		#endregion Main
	}
}
