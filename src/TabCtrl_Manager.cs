/*
 * Builds and manages the plug-in's user interface inside a host framework: a tab page on the
 * framework's tab control holding an inner WinForms TabControl with the plug-in's own pages, plus
 * an output page on a separate framework output tab control. InitializeTabCtrl_Manager must supply
 * the framework tab control before GenerateFramePlugInTab_SBOX_M can create the frame tab and the
 * inner control, and the add, remove and select methods return early until then. Device-settings
 * and archive-record pages are found by scanning the inner control for the page bound to a given
 * sequence object, and each page's Tag carries the tree node handed back on removal or renaming.
 * Selection changes on both tab controls are turned into this class's own events. Display updates
 * and preference loading and saving are passed on to each page or child control that implements
 * ITabPage_BasicCtrl.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Zallevia.Common;
using Zallevia.Common.HelpSupport;
using Zallevia.Common.HelpSupport.Help;
using Zallevia.FCT;
using Zallevia.FCT.Interfaces;
using Zallevia.FCT.Interfaces.Gui;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Base;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M
{
	/// <summary>
	/// One instance serves one PlugInModule_SBOX_M, whose LanguageChanged event it listens to from
	/// construction until finalization.
	/// </summary>
	public class TabCtrl_Manager
	{
		private PlugInModule_SBOX_M m_oPlugInModule;
		public Zallevia.FCT.Interfaces.Gui.ITabPage FramePlugInTab_SBOX_M {get {return m_oFramePlugInTab_SBOX_M;}}
		public TabControl PlugInTabCtrl {get {return m_oPlugInTabCtrl;}}
		public Panel WizardPanel {get {return m_oPlugInWizardPanel;}}
		/// <summary>
		/// Framework tab control supplied by InitializeTabCtrl_Manager; the frame tab page is
		/// created on it.
		/// </summary>
		private ITabControl m_oFrameTabCtrl = null;
		/// <summary>
		/// Framework output tab control last passed to GenerateOutputPage; DeleteOutputPages
		/// detaches from it but keeps the reference, so reactivation can reuse it.
		/// </summary>
		private ITabControl m_oFrameOutputTabCtrl = null;
		/// <summary>
		/// Framework page that hosts the output view, and below it the OutputPage control placed
		/// inside it; GenerateOutputPage creates them when their fields are null.
		/// </summary>
		private ITabPage m_oOutputTabPage = null;
		private OutputPage m_oOutputPage = null;
		private ITabPage m_oFramePlugInTab_SBOX_M = null;
		private TabControl m_oPlugInTabCtrl = null;
		protected System.Windows.Forms.Splitter m_oSplitter = null;
		/// <summary>
		/// References to well-known pages registered through the SetTabPage_ methods; the manager
		/// does not create them, and Translate retitles all of them except the main page.
		/// </summary>
		private TabPage m_oTabPage_Main = null;
		private TabPage m_oTabPage_NetworkManager = null;
		private TabPage m_oTabPage_RecordManager = null;
		private TabPage m_oTabPage_ArchiveManager = null;
		private Panel m_oPlugInWizardPanel = null;
		private bool m_bSomethingChanged = false;
		private string m_strFrameWorkTitle = "";
		/// <summary>
		/// Set only by this class's SuspendLayout and cleared by ResumeLayout; while set,
		/// OnSelectedIndexChanged ignores selection changes.
		/// </summary>
		private bool m_bLayoutSuspended = false;
		public TabCtrl_Manager (Zallevia.FCT.PlugInImplementation.SBOX_M.PlugInModule_SBOX_M oPlugInModule)
		{
			// The module is required: it supplies the embedded resources, translations,
			// preferences and the tree manager used by the other methods.
			if (oPlugInModule == null) throw new ArgumentNullException("PlugInModule_SBOX_M oPlugInModule","TabCtrl_Manager(): Contructor was called with null reference");
			m_oPlugInModule = oPlugInModule;
			// At this point the inner tab control does not exist yet, so only LanguageChanged is
			// hooked; AddEventHandlers has to run again after GenerateFramePlugInTab_SBOX_M for
			// the inner control's SelectedIndexChanged to reach this class.
			AddEventHandlers();
			Translate();
		}		~TabCtrl_Manager()
		{
			// Unhooks from the module so its LanguageChanged list no longer holds this instance's
			// handler.
			RemoveEventHandlers();
			m_oPlugInModule = null;
		}
		public Zallevia.FCT.PlugInImplementation.SBOX_M.PlugInModule_SBOX_M PlugInModule {get {return m_oPlugInModule;}}
		/// <summary>
		/// Suspends both the inner control and the frame tab and sets the flag that mutes
		/// OnSelectedIndexChanged until ResumeLayout. The add and remove methods below call the
		/// inner control's SuspendLayout directly and do not set the flag.
		/// </summary>
		public void SuspendLayout()
		{
			if (m_oPlugInTabCtrl != null) m_oPlugInTabCtrl.SuspendLayout();
			if (m_oFramePlugInTab_SBOX_M != null) m_oFramePlugInTab_SBOX_M.SuspendLayout();
			m_bLayoutSuspended = true;
		}
		public void ResumeLayout()
		{
			if (m_oPlugInTabCtrl != null) m_oPlugInTabCtrl.ResumeLayout();
			if (m_oFramePlugInTab_SBOX_M != null) m_oFramePlugInTab_SBOX_M.ResumeLayout();
			m_bLayoutSuspended = false;
		}
		/// <summary>
		/// Activation builds the output page on the output control remembered from earlier; with
		/// none remembered GenerateOutputPage returns at once. Deactivation removes the output page
		/// and reports it as deselected.
		/// </summary>
		public void SetPluginActivationState (bool bActivate)
		{
			if (bActivate)
			{
				// For example, after a deactivation the remembered control is unchanged, so
				// GenerateOutputPage skips DeleteOutputPages, reattaches the handlers and creates
				// a new output tab page because the old one was set to null.
				GenerateOutputPage(m_oFrameOutputTabCtrl);
			}
			else
			{
				DeleteOutputPages();
				if (OutputTabPageDeSelected != null) OutputTabPageDeSelected(this, null);
			}		}
		/// <summary>
		/// Raised by the output handlers below with this manager as sender and null event
		/// arguments.
		/// </summary>
		public event System.EventHandler SelectedOutputTabChanged;public event EventHandler OutputTabPageSelected;public event EventHandler OutputTabPageDeSelected;
		/// <summary>
		/// Each selection change on the framework output control is forwarded first. Then leaving
		/// the output page raises OutputTabPageDeSelected, and moving onto it from another page
		/// raises OutputTabPageSelected.
		/// </summary>
		private void OnSelectOutputTabHandler(ITabControl sender, ITabPage oldPage, ITabPage newPage)
		{
			if (SelectedOutputTabChanged != null) SelectedOutputTabChanged(this, null);
			if ((oldPage == m_oOutputTabPage) && ((object)newPage != this))
			{
				if (OutputTabPageDeSelected != null) OutputTabPageDeSelected(this, null);
			}
			else if ((oldPage != m_oOutputTabPage) && (newPage == m_oOutputTabPage))
			{
				if (OutputTabPageSelected != null) OutputTabPageSelected(this, null);
			}		}
		public bool IsOutputTabSelected()
		{
			// Returns false when no output control has been set yet.
			if ((m_oFrameOutputTabCtrl != null) && (m_oFrameOutputTabCtrl.SelectedTab == m_oOutputTabPage)) return true;
			else return false;
		}
		/// <summary>
		/// The else belongs to the inner Visible test: when the output control's parent becomes
		/// visible with the output page selected, OutputTabPageSelected fires; when the parent
		/// becomes hidden, OutputTabPageDeSelected fires whatever page is selected. Without a
		/// parent control nothing fires.
		/// </summary>
		protected void OnOutputHandlerVisibleChanged(object sender, EventArgs e)
		{
			if ((m_oFrameOutputTabCtrl != null) && (m_oFrameOutputTabCtrl.Control != null) && (m_oFrameOutputTabCtrl.Control.Parent != null)) 
				if (m_oFrameOutputTabCtrl.Control.Parent.Visible)
			{
				if (m_oFrameOutputTabCtrl.SelectedTab == m_oOutputTabPage) if (OutputTabPageSelected != null) OutputTabPageSelected(this, null);
			}
			else
			{
				if (OutputTabPageDeSelected != null) OutputTabPageDeSelected(this, null);
			}		}
		public void GenerateFramePlugInTab_SBOX_M (string strFrameWorkTitle)
		{
			// Does nothing until InitializeTabCtrl_Manager has supplied the framework tab control.
			if (m_oFrameTabCtrl != null)
			{
				m_oFramePlugInTab_SBOX_M = m_oFrameTabCtrl.CreateTabPage();
				if (m_oFramePlugInTab_SBOX_M != null)
				{
					m_oFramePlugInTab_SBOX_M.Control.Dock = DockStyle.Fill;
					// The frame tab gets its own one-entry image list, so ImageIndex 0 below is
					// that bitmap, with white drawn as transparent.
					m_oFramePlugInTab_SBOX_M.ImageList = new ImageList();
					m_oFramePlugInTab_SBOX_M.ImageList.ImageSize = new Size(16, 16);
					m_oFramePlugInTab_SBOX_M.ImageList.Images.Add(Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.FCT.PlugInImplementation.SBOX_M.EmbeddedResources.Network.bmp")));
					m_oFramePlugInTab_SBOX_M.ImageList.TransparentColor = Color.White;
					m_oFramePlugInTab_SBOX_M.ImageIndex = 0;
					m_oFramePlugInTab_SBOX_M.Name = "OFramePlugInTab_SBOX_M";
					m_oFramePlugInTab_SBOX_M.Title = strFrameWorkTitle;
					// Kept separately from the frame tab's Title, which SetNetworkName can later
					// overwrite.
					m_strFrameWorkTitle = strFrameWorkTitle;
					m_oFrameTabCtrl.TabPages.Add(m_oFramePlugInTab_SBOX_M);
					
					// The inner WinForms TabControl fills the frame tab and holds every page added
					// by the AddTabPage methods.
					m_oPlugInTabCtrl = new TabControl();
					if (m_oPlugInTabCtrl != null)
					{
						m_oFramePlugInTab_SBOX_M.Controls.Add(m_oPlugInTabCtrl);
						m_oPlugInTabCtrl.Name = "OPlugInTabCtrl";
						m_oPlugInTabCtrl.Dock = DockStyle.Fill;
						
						// A new TabControl has no image list, so one is created here; LoadImages
						// then fills it, and the eTabCtrlImageIndex values cast to int in the add
						// methods index into it.
						if (m_oPlugInTabCtrl.ImageList == null)
						{
							System.ComponentModel.IContainer components = new System.ComponentModel.Container();
							m_oPlugInTabCtrl.ImageList = new System.Windows.Forms.ImageList(components);
						}
						if (m_oPlugInTabCtrl.ImageList != null) LoadImages(m_oPlugInTabCtrl.ImageList);
	                    // Help support is attached once the inner control exists.
	                    PlugInModule.AddHelpSupport(PlugInTabCtrl);
	}
				}
			}		}
		public void RemoveFramePlugInTab_SBOX_M ()
		{
			// Only detaches the frame tab from the framework control; the field and the inner tab
			// control keep their references.
			if (m_oFramePlugInTab_SBOX_M != null) m_oFrameTabCtrl.TabPages.Remove(m_oFramePlugInTab_SBOX_M);
		}
		public void LoadImages(ImageList oImgList)
		{
			// Appends eight bitmaps from the plug-in assembly's embedded resources. Into an empty
			// list they land at indices 0 to 7 in the order written, so reordering these lines
			// changes which icon each image index shows. The system control colour is drawn as
			// transparent.
			if (oImgList != null)
			{
				oImgList.TransparentColor = Color.FromKnownColor(KnownColor.Control);
				oImgList.Images.Add(Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.FCT.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_FCTMotion.bmp")));
				oImgList.Images.Add(Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.FCT.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Device_NetworkCtrl.bmp")));
				oImgList.Images.Add(Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.FCT.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Device_NetworkCtrl_Offline.bmp")));
				oImgList.Images.Add(Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.FCT.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Device_PropertyCtrl.bmp")));
				oImgList.Images.Add(Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.FCT.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Device_PropertyCtrl_Offline.bmp")));
				oImgList.Images.Add(Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.FCT.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Record_ManagerCtrl.bmp")));
				oImgList.Images.Add(Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.FCT.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Record_ArchiveCtrl.bmp")));
				oImgList.Images.Add(Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.FCT.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Play_ManagerCtrl.bmp")));
			}
		}
		#region Event handling methods
		public void AddEventHandlers()
		{
			// Removing first keeps repeated calls from attaching the same handlers twice, because
			// a new delegate for the same target and method is removed as an equal one.
			RemoveEventHandlers();
			if (m_oPlugInTabCtrl != null) m_oPlugInTabCtrl.SelectedIndexChanged += new System.EventHandler(OnSelectedIndexChanged);
			if (m_oPlugInModule != null) 	m_oPlugInModule.LanguageChanged += new System.EventHandler(OnLanguageChanged);
		}
		public void RemoveEventHandlers()
		{
			if (m_oPlugInTabCtrl != null)	m_oPlugInTabCtrl.SelectedIndexChanged -= new System.EventHandler(OnSelectedIndexChanged);
			if (m_oPlugInModule != null)	m_oPlugInModule.LanguageChanged -= new System.EventHandler(OnLanguageChanged);
		}
		/// <summary>
		/// Ereignis wird ausgelöst, wenn ein selektiertes Tabsheet umgeschaltet wird. 
		/// </summary>
		public event System.EventHandler SelectedIndexChanged;
		
		private void OnSelectedIndexChanged(object sender, EventArgs e)
		{
			// Ignored while this class's SuspendLayout is in effect, so bulk changes neither move
			// the tree selection nor raise SelectedIndexChanged.
			if (m_bLayoutSuspended) return;
			if (sender == (object)m_oPlugInTabCtrl)
			{
				TabControl ctrlTabControl = sender as TabControl;
				// Keeps the tree view in step by asking the tree manager to select the node for
				// the newly selected page.
				if (ctrlTabControl != null)  m_oPlugInModule.TreeCtrl_Manager.SelectNode(ctrlTabControl.SelectedTab);
				if (SelectedIndexChanged != null) SelectedIndexChanged(sender, e);
			}
		}
		#endregion
		/// <summary>
		/// Initialisierung der Referenzierung der Frameworklayout-Komponenten
		/// </summary>
		public void InitializeTabCtrl_Manager(ITabControl oFrameTabCtrl) {	m_oFrameTabCtrl = oFrameTabCtrl; }
		/// <summary>
		/// Hinzufügen einer TabPage
		/// </summary>
		/// <returns>Referenz auf die hinzugefügte TabPages</returns>
		public TabPage AddTabPage(string strTabName, eTabCtrlImageIndex eImageIndex, Zallevia.Common.HelpSupport.Help.CTreeNode oTreeNode)
		{
			// Returns null until GenerateFramePlugInTab_SBOX_M has created the inner control.
			if (m_oPlugInTabCtrl == null) return null;
			m_oPlugInTabCtrl.SuspendLayout();
			TabPage_Basic ctrlTabPage_Basic = new TabPage_Basic(strTabName);
			m_oPlugInTabCtrl.TabPages.Add(ctrlTabPage_Basic);
			ctrlTabPage_Basic.Parent = m_oPlugInTabCtrl;
			ctrlTabPage_Basic.ImageIndex = (int)eImageIndex;
			// The tree node is stored in Tag so RemoveTabPage can hand it back; ImageIndex indexes
			// the list filled by LoadImages.
			ctrlTabPage_Basic.Tag = oTreeNode;
			ctrlTabPage_Basic.AddEventHandlers();
			m_oPlugInTabCtrl.ResumeLayout();
			return ctrlTabPage_Basic;
		}
		public TreeNode RemoveTabPage(TabPage oTabPage)
		{
			if (m_oPlugInTabCtrl == null) return null;
			// Returns the page's tree node when Tag holds one, otherwise null; a page not on the
			// inner control is left untouched and gives null. Tag is cleared before disposal so
			// the disposed page no longer references the node.
			if (oTabPage == null) return null;
			TreeNode oRetVal = null;
			if (m_oPlugInTabCtrl.TabPages.Contains(oTabPage))
			{
				m_oPlugInTabCtrl.SuspendLayout();
				if (oTabPage.Tag != null)
				{
					if (oTabPage.Tag is TreeNode) oRetVal = (TreeNode)oTabPage.Tag;
					oTabPage.Tag = null;
				}
				m_oPlugInTabCtrl.TabPages.Remove(oTabPage);
				oTabPage.Dispose();
				m_oPlugInTabCtrl.ResumeLayout();
			}
			return oRetVal;
		}
		public TabPage_DeviceSettings AddTabPage_DeviceSettings(string strTabName, TreeNode oTreeNode, SingleSequenz oSingleSequenz)
		{
			if (m_oPlugInTabCtrl == null) return null;
			m_oPlugInTabCtrl.SuspendLayout();
			// The page is bound to its SingleSequenz, which the removal, renaming and SelectPage
			// methods later compare with == to find it.
			TabPage_DeviceSettings ctrlTabPage = new TabPage_DeviceSettings(strTabName, oSingleSequenz);
			m_oPlugInTabCtrl.TabPages.Add(ctrlTabPage);
			ctrlTabPage.Parent = m_oPlugInTabCtrl;
			ctrlTabPage.AddEventHandlers();
			ctrlTabPage.Tag = oTreeNode;
			// New device-settings pages start with the DeviceSettings_Online image.
			ctrlTabPage.ImageIndex = (int)eTabCtrlImageIndex.DeviceSettings_Online;
			ctrlTabPage.DisplayUpdateControls();
			m_oPlugInTabCtrl.ResumeLayout();
			return ctrlTabPage;
		}
		public TreeNode RemoveTabPage_DeviceSettings(SingleSequenz oSingleSequenz)
		{
			if (m_oPlugInTabCtrl == null) return null;
			if (oSingleSequenz == null) return null;
			m_oPlugInTabCtrl.SuspendLayout();
			// Unhooks, untags and disposes each device-settings page bound to the sequence, and
			// returns the tree node of the last one handled; null when none matched or none
			// carried a TreeNode.
			TreeNode oRetVal = null;
			foreach (TabPage oPage in m_oPlugInTabCtrl.TabPages)	{	// iterion of TabPages
				if (oPage is TabPage_DeviceSettings)
				{
					TabPage_DeviceSettings ctrlPage = (TabPage_DeviceSettings)oPage;
					if (ctrlPage.SingleSequenz == oSingleSequenz) 
					{
						ctrlPage.RemoveEventHandlers();
						if (ctrlPage.Tag != null)
						{
							if (ctrlPage.Tag is TreeNode) oRetVal = (TreeNode)ctrlPage.Tag;
							ctrlPage.Tag = null;
						}
						ctrlPage.Dispose();
						m_oPlugInTabCtrl.TabPages.Remove(ctrlPage);
						ctrlPage = null;
					}
				}
			}	// iteration of TabPages
			m_oPlugInTabCtrl.ResumeLayout();
			return oRetVal;
		}
		public TreeNode TabPage_DeviceSettings_SetTabName(SingleSequenz oSingleSequenz, string strNodeName)
		{
			// A null name leaves the tabs unchanged and returns null. Otherwise each matching page
			// is renamed and the last match's tree node is returned.
			if ((oSingleSequenz == null) || (strNodeName == null)) return null;
			if (m_oPlugInTabCtrl == null) return null;
			if (oSingleSequenz == null) return null;
			TreeNode oRetVal = null;
			foreach (TabPage oPage in m_oPlugInTabCtrl.TabPages)	{	// iterion of TabPages
				if (oPage is TabPage_DeviceSettings)
				{
					TabPage_DeviceSettings ctrlPage = (TabPage_DeviceSettings)oPage;
					if (ctrlPage.SingleSequenz == oSingleSequenz) 
					{
						ctrlPage.Text = strNodeName;
						if ((ctrlPage.Tag != null) && (ctrlPage.Tag is TreeNode)) oRetVal = (TreeNode)ctrlPage.Tag;
					}
				}
			}	// iteration of TabPages
			return oRetVal;
		}
		/// <summary>
		/// Counterpart of AddTabPage_DeviceSettings for archive records, keyed by the page's
		/// m_oMultiSequenz field and shown with the RecordedArchive_Player image.
		/// </summary>
		public TabPage_ArchiveRecord AddTabPage_ArchiveRecord(string strTabName, TreeNode oTreeNode, MultiSequenz oMultiSequenz)
		{
			if (m_oPlugInTabCtrl == null) return null;
			m_oPlugInTabCtrl.SuspendLayout();
			TabPage_ArchiveRecord ctrlTabPage = new TabPage_ArchiveRecord(strTabName, oMultiSequenz);
			m_oPlugInTabCtrl.TabPages.Add(ctrlTabPage);
			ctrlTabPage.Parent = m_oPlugInTabCtrl;
			ctrlTabPage.AddEventHandlers();
			ctrlTabPage.Tag = oTreeNode;
			ctrlTabPage.ImageIndex = (int)eTabCtrlImageIndex.RecordedArchive_Player;
			ctrlTabPage.DisplayUpdateControls();
			m_oPlugInTabCtrl.ResumeLayout();
			return ctrlTabPage;
		}
		public TreeNode RemoveTabPage_ArchiveRecord(MultiSequenz oMultiSequenz)
		{
			if (m_oPlugInTabCtrl == null) return null;
			if (oMultiSequenz == null) return null;
			m_oPlugInTabCtrl.SuspendLayout();
			TreeNode oRetVal = null;
			foreach (TabPage oPage in m_oPlugInTabCtrl.TabPages)	{	// iterion of TabPages
				if (oPage is TabPage_ArchiveRecord)
				{
					TabPage_ArchiveRecord ctrlPage = (TabPage_ArchiveRecord)oPage;
					if (ctrlPage.m_oMultiSequenz == oMultiSequenz) 
					{
						ctrlPage.RemoveEventHandlers();
						if (ctrlPage.Tag != null)
						{
							if (ctrlPage.Tag is TreeNode) oRetVal = (TreeNode)ctrlPage.Tag;
							ctrlPage.Tag = null;
						}
						// The page is hidden before removal and removed by its current index,
						// looked up at this moment; a negative index means it is no longer in the
						// collection.
						ctrlPage.Hide();
                        ctrlPage.Visible = false;
						int iIndex = m_oPlugInTabCtrl.TabPages.IndexOf(ctrlPage);
						if (iIndex >= 0) m_oPlugInTabCtrl.TabPages.RemoveAt(iIndex);
						ctrlPage.Dispose();
						ctrlPage = null;
					}
				}
			}	// iteration of TabPages
			m_oPlugInTabCtrl.ResumeLayout();
			return oRetVal;
		}
		/// <summary>
		/// Same lookup as TabPage_DeviceSettings_SetTabName, but by MultiSequenz and inside a
		/// layout suspension of the inner control.
		/// </summary>
		public TreeNode TabPage_ArchiveRecord_SetTabName(MultiSequenz oMultiSequenz, string strNodeName)
		{
			if ((oMultiSequenz == null) || (strNodeName == null)) return null;
			if (m_oPlugInTabCtrl == null) return null;
			m_oPlugInTabCtrl.SuspendLayout();
			TreeNode oRetVal = null;
			foreach (TabPage oPage in m_oPlugInTabCtrl.TabPages)	{	// iterion of TabPages
				if (oPage is TabPage_ArchiveRecord)
				{
					TabPage_ArchiveRecord ctrlPage = (TabPage_ArchiveRecord)oPage;
					if (ctrlPage.m_oMultiSequenz == oMultiSequenz) 
					{
						ctrlPage.Text = strNodeName;
						if ((ctrlPage.Tag != null) && (ctrlPage.Tag is TreeNode)) oRetVal = (TreeNode)ctrlPage.Tag;
					}
				}
			}	// iteration of TabPages
			m_oPlugInTabCtrl.ResumeLayout();
			return oRetVal;
		}
		public TabPage TabPage_Main {get {return m_oTabPage_Main;}}
		public void SetTabPage_Main (TabPage oTabPage) { m_oTabPage_Main = oTabPage; }
		/// <summary>
		/// The select methods go through SelectedTab, so a page that was never registered or is not
		/// on the inner control is ignored.
		/// </summary>
		public void SelectTabPage_Main () { SelectedTab = m_oTabPage_Main; }
		
		public TabPage TabPage_NetworkManager {get {return m_oTabPage_NetworkManager;}}
		public void SetTabPage_NetworkManager (TabPage oTabPage) { m_oTabPage_NetworkManager = oTabPage; }
		public void SelectTabPage_NetworkManager () { SelectedTab = m_oTabPage_NetworkManager; }
		
		public TabPage TabPage_RecordManager {get {return m_oTabPage_RecordManager;}}
		public void SetTabPage_RecordManager (TabPage oTabPage) { m_oTabPage_RecordManager = oTabPage; }
		public void SelectTabPage_RecordManager () { SelectedTab = m_oTabPage_RecordManager; }
		
		public TabPage TabPage_ArchiveManager {get {return m_oTabPage_ArchiveManager;}}
		public void SetTabPage_ArchiveManager (TabPage oTabPage) { m_oTabPage_ArchiveManager = oTabPage; }
		public void SelectTabPage_ArchiveManager () { SelectedTab = m_oTabPage_ArchiveManager; }
		/// <summary>
		/// The getter needs the inner control to exist. The setter first brings the plug-in's frame
		/// tab to the front, then switches the inner control only when the page is present and not
		/// already selected.
		/// </summary>
		public virtual TabPage SelectedTab	{
			get	{	return m_oPlugInTabCtrl.SelectedTab;	}	// getter
			set
			{	// setter
				TabPage ctrlTabPage = value;
				if ((m_oFramePlugInTab_SBOX_M == null) || (ctrlTabPage == null)) return;
				if (m_oPlugInTabCtrl.TabPages.Contains(ctrlTabPage))
				{
					if (!m_oFramePlugInTab_SBOX_M.Selected) m_oFramePlugInTab_SBOX_M.Selected = true;
					int iPage = m_oPlugInTabCtrl.TabPages.IndexOf(ctrlTabPage);
					if (iPage != m_oPlugInTabCtrl.SelectedIndex) SelectTabPage(iPage);	
				}
			}	
		}
		public bool Contains(TabPage oTabPage)
		{	
			if ((oTabPage == null) || (m_oPlugInTabCtrl == null)) return false;
			return m_oPlugInTabCtrl.TabPages.Contains(oTabPage);
		}
		public void SelectTabPage(int iPage) 
		{
			if (m_oFramePlugInTab_SBOX_M == null) return;
			// Out-of-range indices are ignored. For example, with three pages, index 3 does
			// nothing, while index 1 selects the frame tab if needed and then sets SelectedIndex
			// to 1 unless it already is 1.
			if ((iPage >= 0) && (iPage < m_oPlugInTabCtrl.TabPages.Count))
			{
				if (!m_oFramePlugInTab_SBOX_M.Selected) m_oFramePlugInTab_SBOX_M.Selected = true;
				if (m_oPlugInTabCtrl.SelectedIndex != iPage) m_oPlugInTabCtrl.SelectedIndex = iPage;
			}		}
		/// <summary>
		/// Selects the device-settings page bound to the sequence; if several match, each is
		/// selected in turn and the last one stays selected.
		/// </summary>
		public void SelectPage(SingleSequenz oSingleSequenz)
		{
			if (m_oPlugInTabCtrl == null) return;
			if (oSingleSequenz == null) return;
			foreach (TabPage oPage in m_oPlugInTabCtrl.TabPages)	{	// iterion of TabPages
				if (oPage is TabPage_DeviceSettings)
				{
					TabPage_DeviceSettings ctrlPage = (TabPage_DeviceSettings)oPage;
					if (ctrlPage.SingleSequenz == oSingleSequenz) 
					{
						int iPage = m_oPlugInTabCtrl.TabPages.IndexOf(oPage);
						SelectTabPage(iPage);	
					}
				}
			}	// iteration of TabPages
		}
		/// <summary>
		/// Same as above for archive-record pages keyed by MultiSequenz.
		/// </summary>
		public void SelectPage(MultiSequenz oMultiSequenz)
		{
			if (m_oPlugInTabCtrl == null) return;
			if (oMultiSequenz == null) return;
			foreach (TabPage oPage in m_oPlugInTabCtrl.TabPages)	{	// iterion of TabPages
				if (oPage is TabPage_ArchiveRecord)
				{
					TabPage_ArchiveRecord ctrlPage = (TabPage_ArchiveRecord)oPage;
					if (ctrlPage.m_oMultiSequenz == oMultiSequenz) 
					{
						int iPage = m_oPlugInTabCtrl.TabPages.IndexOf(oPage);
						SelectTabPage(iPage);	
					}
				}
			}	// iteration of TabPages
		}
		public int DeleteTabControls()
		{
			if (m_oPlugInTabCtrl == null) return 0;
			m_oPlugInTabCtrl.SuspendLayout();
			// Walks backwards so removing a page does not shift the indices still to be visited.
			// Pages already disposed are skipped and stay in the collection. Returns 0 when there
			// is no inner control, otherwise 1; the registered references such as TabPage_Main are
			// not cleared.
			for (int iList = m_oPlugInTabCtrl.TabPages.Count - 1; iList >= 0 ; iList --)
			{
				TabPage oPage = m_oPlugInTabCtrl.TabPages[iList];
				if (!oPage.IsDisposed)
				{
					oPage.Hide();
					m_oPlugInTabCtrl.TabPages.Remove(oPage);
					oPage.Dispose();
					oPage = null;
				}
			}
			m_oPlugInTabCtrl.ResumeLayout();
			return 1;
		}
		public void GenerateOutputPage(ITabControl tbcOutputTab)
		{
			if (tbcOutputTab == null) return;
			// Switching to a different output control first tears down the page on the old one;
			// passing the same control again keeps the existing page.
			if ((m_oFrameOutputTabCtrl != null) && (m_oFrameOutputTabCtrl != tbcOutputTab)) DeleteOutputPages();
			m_oFrameOutputTabCtrl = tbcOutputTab;
			if (m_oFrameOutputTabCtrl != null)
			{
				// Handlers are removed before being added, so a second call with the same control
				// never attaches them twice.
				m_oFrameOutputTabCtrl.SelectionChanged -= new SelectTabHandler(OnSelectOutputTabHandler);
				m_oFrameOutputTabCtrl.SelectionChanged += new SelectTabHandler(OnSelectOutputTabHandler);
				if ((m_oFrameOutputTabCtrl.Control != null) && (m_oFrameOutputTabCtrl.Control.Parent != null)) 
				{
				    m_oFrameOutputTabCtrl.Control.Parent.VisibleChanged -= new EventHandler(OnOutputHandlerVisibleChanged);
				    m_oFrameOutputTabCtrl.Control.Parent.VisibleChanged += new EventHandler(OnOutputHandlerVisibleChanged);
				}
			}
			// The output page is only built while the module has an active MultiSequenz; otherwise
			// only the handlers are attached.
			if ((m_oPlugInModule.ActiveMultiSequenz != null) && (m_oFrameOutputTabCtrl != null))
			{
				// The framework tab page is created once and reused until DeleteOutputPages sets
				// it to null; Name and AccessibleName are fixed, while Title is translated.
				if (m_oOutputTabPage == null)
				{
					m_oOutputTabPage = m_oFrameOutputTabCtrl.CreateTabPage();
					m_oOutputTabPage.Name = "Ausgabe";
					m_oOutputTabPage.AccessibleName = "Ausgabe";
					m_oOutputTabPage.Title = PlugInModule.Translate("TabCtrl_Manager.OutputpageTitle","Video-Ausgabe");
				}
				// An existing OutputPage is reused, and the output tab is selected and given help
				// support only when the tab page was just added to the control.
				if ((m_oOutputTabPage != null) && (!m_oFrameOutputTabCtrl.TabPages.Contains(m_oOutputTabPage)))
				{
					m_oFrameOutputTabCtrl.TabPages.Add(m_oOutputTabPage);
					if (m_oOutputPage == null) 
                        m_oOutputPage = new OutputPage(m_oPlugInModule);
					if (!m_oOutputTabPage.Controls.Contains(m_oOutputPage)) m_oOutputTabPage.Controls.Add(m_oOutputPage);
					m_oOutputPage.Dock = DockStyle.Fill;
                    m_oOutputPage.Show();
					m_oFrameOutputTabCtrl.SelectedTab = m_oOutputTabPage;
                    PlugInModule.AddHelpSupport(m_oOutputPage);
                }
			}		}
		public int DeleteOutputPages()
		{
			// Returns 0 when no output control was ever set, otherwise 1. The selection and
			// visibility handlers are detached before anything is removed, while the control
			// reference itself is kept.
			if (m_oFrameOutputTabCtrl == null) return 0;
			if (m_oFrameOutputTabCtrl != null)
			{
				m_oFrameOutputTabCtrl.SelectionChanged -= new SelectTabHandler(OnSelectOutputTabHandler);
				if ((m_oFrameOutputTabCtrl.Control != null) && (m_oFrameOutputTabCtrl.Control.Parent != null)) 
				    m_oFrameOutputTabCtrl.Control.Parent.VisibleChanged -= new EventHandler(OnOutputHandlerVisibleChanged);
			}
			if (m_oOutputTabPage != null)
			{
				// A tab page that is already disposed is only dropped, and one not on the control
				// is disposed without being removed. The OutputPage is disposed and set to null
				// only when it is a child of the tab page.
				if (!m_oOutputTabPage.IsDisposed)
				    if (m_oFrameOutputTabCtrl.TabPages.Contains(m_oOutputTabPage))
					{
						if (m_oOutputTabPage.Controls.Contains(m_oOutputPage)) 
						{
							m_oOutputTabPage.Controls.Remove(m_oOutputPage);
							m_oOutputPage.Dispose();
							m_oOutputPage = null;
						}
						m_oFrameOutputTabCtrl.TabPages.Remove(m_oOutputTabPage);
						m_oOutputTabPage.Dispose();
					}
						else	m_oOutputTabPage.Dispose();
				m_oOutputTabPage = null;
			}
			return 1;
		}
		/// <summary>
		/// Methode fordert den Update bzw. die Aktualisieriung aller gültigen Ausgabeseiten (Output Tab) 
		/// </summary>
		public void UpdateOutputPages ()
		{
			// Refreshes only while every part exists and the output tab page is visible, so a
			// hidden output view is not redrawn.
			if ((m_oFrameOutputTabCtrl != null) && (m_oOutputTabPage != null) && (m_oOutputPage != null) && (m_oOutputTabPage.Visible)) 
				m_oOutputPage.DisplayUpdateControls();
		}

		/// <summary>
		/// Needs the frame tab to exist; the network name replaces the title set at creation, while
		/// m_strFrameWorkTitle keeps the original.
		/// </summary>
		public void SetNetworkName(string strNetworkName)	{	m_oFramePlugInTab_SBOX_M.Title = strNetworkName;	}


		public virtual void OnLanguageChanged(object sender, EventArgs e) 	{		Translate();	}
		/// <summary>
		/// Runs from the constructor, when no page references are set yet, and again on each
		/// LanguageChanged. Each registered page except TabPage_Main, plus the output tab, gets its
		/// title from the module's Translate with a key and a German text.
		/// </summary>
		protected void Translate ()
		{
			if (PlugInModule != null)
			{
				if (m_oTabPage_NetworkManager != null) m_oTabPage_NetworkManager.Text = PlugInModule.Translate("CommonTitle.Network", "Kamera-Netzwerk");
				if (m_oTabPage_RecordManager != null) m_oTabPage_RecordManager.Text = PlugInModule.Translate("CommonTitle.RecordControl", "Aufnahmesteuerung");
				if (m_oTabPage_ArchiveManager != null) m_oTabPage_ArchiveManager.Text = PlugInModule.Translate("CommonTitle.RecordArchive", "Aufnahmearchiv");
				if (m_oOutputTabPage != null) m_oOutputTabPage.Title = PlugInModule.Translate("TabCtrl_Manager.OutputpageTitle","Video-Ausgabe");
			}
		}
		public void UpdateControls()
		{
			// Needs the inner control to exist. A page implementing ITabPage_BasicCtrl is updated
			// itself; otherwise each of its direct child controls implementing it is updated,
			// without descending further.
			int iTabPages = m_oPlugInTabCtrl.TabPages.Count;
			for (int iTP = 0; iTP < iTabPages; iTP ++)
			{
				TabPage oPage = m_oPlugInTabCtrl.TabPages[iTP];
				ITabPage_BasicCtrl oBasic = oPage as ITabPage_BasicCtrl;
				if (oBasic != null) oBasic.DisplayUpdateControls();
				else
				{
					int iControls = oPage.Controls.Count;
					for (int iC = 0; iC < iControls; iC ++)
					{
						oBasic = oPage.Controls[iC] as ITabPage_BasicCtrl;
						if (oBasic != null) oBasic.DisplayUpdateControls();
					}
				}
			}
			// The output page and DisplayUpdate subscribers are updated after all inner pages.
			UpdateOutputPages();
			if (DisplayUpdate != null) DisplayUpdate(this, null);
		}
		public event EventHandler DisplayUpdate;
		
		public void LoadPreferences (string strFamilyPath)
		{
			if (m_oPlugInModule == null) return;
            Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Preferences ctrlPreferences = m_oPlugInModule.Preferences;
			// The Preferences object is only checked for null and is not passed on; each
			// ITabPage_BasicCtrl found receives strFamilyPath.
			if (ctrlPreferences != null)
			{
				if (m_oPlugInTabCtrl != null)
				{
					int iTabPages = m_oPlugInTabCtrl.TabPages.Count;
					for (int iTP = 0; iTP < iTabPages; iTP ++)
					{
						TabPage oPage = m_oPlugInTabCtrl.TabPages[iTP];
						ITabPage_BasicCtrl oBasic = oPage as ITabPage_BasicCtrl;
						if (oBasic != null) oBasic.LoadPreferences(strFamilyPath);
						else
						{
							int iControls = oPage.Controls.Count;
							for (int iC = 0; iC < iControls; iC ++)
							{
								oBasic = oPage.Controls[iC] as ITabPage_BasicCtrl;
								if (oBasic != null) oBasic.LoadPreferences(strFamilyPath);
							}
						}
					}
				}
				// On the output control only the direct children of each page are asked, never the
				// framework pages themselves, so an OutputPage takes part only if it implements
				// the interface.
				if (m_oFrameOutputTabCtrl != null)
				{
					int iTabPages = m_oFrameOutputTabCtrl.TabPages.Count;
					for ( int iTP = 0; iTP < iTabPages; iTP ++ )
					{
						ITabPage oPage = m_oFrameOutputTabCtrl.TabPages[iTP];
						int iControls = oPage.Controls.Count;
						for (int iC = 0; iC < iControls; iC ++)
						{
							ITabPage_BasicCtrl oBasic = oPage.Controls[iC] as ITabPage_BasicCtrl;
							if (oBasic != null) oBasic.LoadPreferences(strFamilyPath);
						}
					}
				}
			}		}
		public void SavePreferences (string strFamilyPath)
		{
			if (m_oPlugInModule == null) return;
            Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Preferences ctrlPreferences = m_oPlugInModule.Preferences;
			// Walks the same pages and child controls in the same order as LoadPreferences, with
			// the same null checks.
			if (ctrlPreferences != null)
			{
				if (m_oPlugInTabCtrl != null)
				{
					int iTabPages = m_oPlugInTabCtrl.TabPages.Count;
					for (int iTP = 0; iTP < iTabPages; iTP ++)
					{
						TabPage oPage = m_oPlugInTabCtrl.TabPages[iTP];
						ITabPage_BasicCtrl oBasic = oPage as ITabPage_BasicCtrl;
						if (oBasic != null) oBasic.SavePreferences(strFamilyPath);
						else
						{
							int iControls = oPage.Controls.Count;
							for (int iC = 0; iC < iControls; iC ++)
							{
								oBasic = oPage.Controls[iC] as ITabPage_BasicCtrl;
								if (oBasic != null) oBasic.SavePreferences(strFamilyPath);
							}
						}
					}
				}
				if (m_oFrameOutputTabCtrl != null)
				{
					int iTabPages = m_oFrameOutputTabCtrl.TabPages.Count;
					for ( int iTP = 0; iTP < iTabPages; iTP ++ )
					{
						ITabPage oPage = m_oFrameOutputTabCtrl.TabPages[iTP];
						int iControls = oPage.Controls.Count;
						for (int iC = 0; iC < iControls; iC ++)
						{
							ITabPage_BasicCtrl oBasic = oPage.Controls[iC] as ITabPage_BasicCtrl;
							if (oBasic != null) oBasic.SavePreferences(strFamilyPath);
						}
					}
				}
			}		}
	}
}
