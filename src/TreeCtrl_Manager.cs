/*
 * Links one branch of a Windows Forms TreeView to the plugin's tab control, so that choosing a
 * node shows its tab and choosing a tab can select its node. The constructor subscribes to the
 * plugin's language change. InitializeTreeCtrl_Manager must then receive the branch root before
 * any handler is attached or any node can be added. The network, record and archive group nodes
 * come in through their own setters. Each child node added here carries an ePrivate
 * CTreeNodeInformationTag holding its TabPage, which OnAfterSelect and SelectNode both read.
 * LoadImages sets the image offset that every icon index here is added to.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Zallevia.Common.HelpSupport.Help;
using Zallevia.FCT.Interfaces.PlugInInterface;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M
{
    /// <summary>
    /// Zentraler Manager für den Plugin-TreeCtrl
    /// </summary>
    public class TreeCtrl_Manager
    {
        #region members

        /// <summary>
        /// Root of this plugin's branch. While it is null, every Add method returns null and
        /// SelectNode returns false.
        /// </summary>
        public TreeNode m_oFrameTreeNode;               // Wurzel-Knoten aller Knoten
        /// <summary>
        /// Parent for device-settings nodes. UpdateControls swaps its icon with the network state.
        /// </summary>
        public TreeNode m_oNetworkTreeNode;             // Knoten zum Kameranetzwerk
        /// <summary>
        /// Only relabelled by Translate. No method here adds children under it or searches it.
        /// </summary>
        public TreeNode m_oRecordManagerTreeNode;       // Knoten zur Aufnahme-Steuerung
        /// <summary>
        /// Parent for record-archive nodes.
        /// </summary>
        public TreeNode m_oArchiveTreeNode;             // Knoten für das Aufnahmearchiv

        /// <summary>
        /// Set once by the constructor and cleared by the finalizer. The TreeView handlers and
        /// Translate depend on it.
        /// </summary>
        private PlugInModule_SBOX_M m_oPlugInModule;    // Verweis auf das PlugIn-Objekt

        /// <summary>
        /// Offset of this plugin's first icon in the shared image list, set by LoadImages. It stays
        /// 0 until LoadImages runs, so nodes added earlier get unshifted indexes.
        /// </summary>
        private int m_iImageStartIndex = 0;
        /// <summary>
        /// Used only to size the array in LoadImages, which sets it to 8.
        /// </summary>
        private int m_iAnzImages = 1;
        
        // Events-Handler 
        private TreeViewEventHandler evAfterSelect;
        /// <summary>
        /// The handler delegates are kept in fields so that DeleteTreeView can detach the same
        /// instances it attached.
        /// </summary>
        private TreeViewCancelEventHandler evBeforeSelect;
        private EventHandler evGotFocus;
        private EventHandler evLostFocus;
        private MouseEventHandler evMouseDown;
        private NodeLabelEditEventHandler evBeforeLabelEdit;
        private NodeLabelEditEventHandler evAfterLabelEdit;
        
        #endregion

        #region constructor/destructor

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <exception cref="ArgumentNullException">TreeCtrl_Manager was called with invalid argument
        /// </exception>
        public TreeCtrl_Manager(PlugInModule_SBOX_M oPlugInModule)
        {
            //--1-- argument checking
            if (oPlugInModule == null)
                throw new ArgumentNullException("PlugInModule_SBOX_M oPlugInModule", "TreeCtrl_Manager(): Contructor was called with null reference");
            
            //--2-- konstruktion
            m_oPlugInModule = oPlugInModule;

            //--3-- initialize event handler
            evAfterSelect = new TreeViewEventHandler(this.OnAfterSelect);
            // Delegates are created here but attached only in InitializeTreeCtrl_Manager, once a
            // TreeView is known.
            evBeforeSelect = new TreeViewCancelEventHandler(this.OnBeforeSelect);
            evGotFocus = new EventHandler(this.OnGotFocus);
            evLostFocus = new EventHandler(this.OnLostFocus);
            evMouseDown = new MouseEventHandler(OnMouseDown);
            evBeforeLabelEdit = new NodeLabelEditEventHandler(OnBeforeLabelEdit);
            // When Translate runs at the end of the constructor, the group node fields are still
            // null, so it changes no text. In this class only a later LanguageChanged event
            // relabels the group nodes.
            evAfterLabelEdit = new NodeLabelEditEventHandler(OnAfterLabelEdit);
            //--4-- Anmelden am Ereignis für die Sprachänderung
            m_oPlugInModule.LanguageChanged += new EventHandler(OnLanguageChanged);

            // TreeView-Bezeichnungen anpassen
            Translate();
        }

        /// <summary>
        /// Destruktor
        /// </summary>
        ~TreeCtrl_Manager()
        {
            //--1- Abmelden vom Ereignis für die Sprachänderung
            if (m_oPlugInModule != null)
                m_oPlugInModule.LanguageChanged -= new EventHandler(OnLanguageChanged);

            //--2-- 
            m_oPlugInModule = null;

        }
        
        /// <summary>
        /// gehoerende Plugin
        /// </summary>
        public PlugInModule_SBOX_M PlugInModule
        {
            // Also used by the Add methods for help registration and by Translate.
            get { return m_oPlugInModule; }
        }

        #endregion

        #region initialisation/modification

        /// <summary>
        /// Initialisiert den TreeCtrl-Manager mit dem Wurtzelknoten des Plugin-TreeCtrl
        /// </summary>
        /// <param name="oTreeNode_Top"></param>
        public void InitializeTreeCtrl_Manager(TreeNode oTreeNode_Top)
        {
            //--1- Top-Knoten = Plugin-Knoten merken
            m_oFrameTreeNode = oTreeNode_Top;
            // A null root leaves the manager inert. No handlers are attached, so tree selections
            // never reach the tab control.
            if (m_oFrameTreeNode != null)
            {
                // Einstellen des Namens für die DrillDown-Online-Hilfe
                if (m_oFrameTreeNode is CTreeNode)
                    ((CTreeNode)m_oFrameTreeNode).Name = "FrameTreeNode";

                // anmelden an die Ereignisse
                m_oFrameTreeNode.TreeView.AfterSelect += evAfterSelect;
                // Handlers attach to the whole TreeView that holds the root, so they fire for
                // selections anywhere in that tree, not only inside this branch.
                m_oFrameTreeNode.TreeView.BeforeSelect += evBeforeSelect;
                m_oFrameTreeNode.TreeView.GotFocus += evGotFocus;
                m_oFrameTreeNode.TreeView.LostFocus += evLostFocus;
                m_oFrameTreeNode.TreeView.MouseDown += evMouseDown;
                m_oFrameTreeNode.TreeView.BeforeLabelEdit += evBeforeLabelEdit;
                m_oFrameTreeNode.TreeView.AfterLabelEdit += evAfterLabelEdit;

            }
            
        }

        
        /// <summary>
        /// Aktiviert bzw. deaktiviert den FCTPlugin
        /// </summary>
        /// <param name="bActivate">True=aktivieren, False=deaktivieren</param>
        public void SetPluginActivationState(bool bActivate)
        {
            // Activation brings the tree in line with the tab control by selecting the node of the
            // currently shown tab.
            if (bActivate)
            {
                // den FCT-Plugin aktivieren
                if (m_oFrameTreeNode != null && m_oPlugInModule != null && m_oPlugInModule.TabCtrl_Manager != null)
                {
                    // The selected tab is read before SelectNode runs, because SelectNode's own
                    // selection raises OnAfterSelect, which may set SelectedTab again.
                    TabPage oSelTabPage = m_oPlugInModule.TabCtrl_Manager.SelectedTab;

                    // No node is selected when no tab is shown.
                    if (oSelTabPage != null)
                        // das selektierte TabPage im TreeView selektieren
                        SelectNode(oSelTabPage);
                    else
                    {
                    }
                }

            }
            else
            {
                // den FCT-Plugin deaktivieren
                if (m_oFrameTreeNode != null)
                {
                }
            }

        }

        /// <summary>
        /// The group setters only store the reference. They neither relabel the node nor check that
        /// it sits under the root.
        /// </summary>
        public void SetTreeNode_NetworkManager(TreeNode oNetworkTreeNode)
        {
            // Replacing this node leaves the old one in the tree. Later device nodes and icon
            // changes target only the new one.
            m_oNetworkTreeNode = oNetworkTreeNode;
        }

        public void SetTreeNode_RecordManager(TreeNode oRecordManagerTreeNode)
        {
            // Translate reads this field, but only the next LanguageChanged event applies the
            // label.
            m_oRecordManagerTreeNode = oRecordManagerTreeNode;
        }

        public void SetTreeNode_ArchiveManager(TreeNode oArchiveTreeNode)
        {
            // AddTreeNode_RecordArchive only accepts this node while it is a direct child of the
            // root.
            m_oArchiveTreeNode = oArchiveTreeNode;
        }

        /// <summary>
        /// Accepts a name and stores nothing. The network node text comes only from Translate.
        /// </summary>
        public void SetNetworkName(string strNetworkName)
        {
        }

        #endregion

        #region TreeNode-Funktionen

        /// <summary>
        /// Einfügen eines TreeNodes unter m_oFrameTreeNode
        /// </summary>
        /// <param name="strNodeName"></param>
        /// <param name="strNodeHelpName"></param>
        /// <param name="eImageIndex"></param>
        /// <param name="oTabPage"></param>
        /// <returns></returns>
        public CTreeNode AddTreeNode(string strNodeName, string strNodeHelpName, eTreeCtrlImageIndex eImageIndex, TabPage oTabPage)
        {
            // Without a root there is nowhere to attach the node, so null is returned and no help
            // is registered.
            if (m_oFrameTreeNode == null)
                return null;
            // The same index serves as normal and selected icon. With offset 20 and an enum value
            // of 3, both become 23.
            CTreeNode oTreeNode = new CTreeNode(strNodeName,
                                m_iImageStartIndex + (int)eImageIndex, m_iImageStartIndex + (int)eImageIndex);
            // The ePrivate tag holding the TabPage lets OnAfterSelect and SelectNode map between
            // this node and its tab.
            oTreeNode.Tag = new CTreeNodeInformationTag(CTreeNodeInformationTag.eTreeNodeInformation.ePrivate, oTabPage);

            // Added as a direct child of the root, which is the level TreeNode_SetNodeName and
            // RemoveTreeNode check.
            m_oFrameTreeNode.Nodes.Add(oTreeNode);

            // Einstellen des Namens für die DrillDown-Online-Hilfe
            oTreeNode.Name = strNodeHelpName;
            // The help name is set first so that it is already on the node when the node is
            // registered for help.
            PlugInModule.AddHelpSupport(oTreeNode);

            return oTreeNode;
        }

        /// <summary>
        /// Einfügen eines TreeNodes unter m_oNetworkTreeNode
        /// </summary>
        /// <param name="strNodeName"></param>
        /// <param name="eImageIndex"></param>
        /// <param name="oTabPage"></param>
        /// <returns></returns>
        public TreeNode AddTreeNode_DeviceSettings(string strNodeName, eTreeCtrlImageIndex eImageIndex, TabPage oTabPage)
        {
            // Both the root and the network node must be set.
            if (m_oFrameTreeNode == null || m_oNetworkTreeNode == null)
                return null;

            // Only a direct child of the root qualifies. A network node placed elsewhere, or not
            // yet inserted, makes this return null.
            if (!m_oFrameTreeNode.Nodes.Contains(m_oNetworkTreeNode))
                return null;

            CTreeNode oTreeNode = new CTreeNode(strNodeName,
                                m_iImageStartIndex + (int)eImageIndex, m_iImageStartIndex + (int)eImageIndex);
            // Tagged like AddTreeNode's nodes, so device pages take part in tree-to-tab selection
            // as well.
            oTreeNode.Tag = new CTreeNodeInformationTag(CTreeNodeInformationTag.eTreeNodeInformation.ePrivate, oTabPage);

            m_oNetworkTreeNode.Nodes.Add(oTreeNode);

            // Einstellen des Namens für die DrillDown-Online-Hilfe
            oTreeNode.Name = "TreeNode_DeviceSettings";
            // Every device-settings node shares one help name, so they all resolve to the same
            // help topic.
            PlugInModule.AddHelpSupport(oTreeNode);

            return oTreeNode;
        }

        
        /// <summary>
        /// Setzt den Knotentext des diesem TabPage zugeordneten TreeNodes
        /// </summary>
        /// <param name="oTreeNodeRef"></param>
        /// <param name="strNodeName"></param>
        /// <returns></returns>
        public void TreeNode_SetNodeName(TreeNode oTreeNodeRef, string strNodeName)
        {
            // Null input and the root itself are ignored. The root's text is never changed here.
            if (oTreeNodeRef == null)
                return;
            // Each check below looks only at direct children (Nodes.Contains). Nodes deeper down,
            // or under the record manager node, keep their text.
            if (oTreeNodeRef == m_oFrameTreeNode)
                return;

            // Aenderung erkannt -> Update der TreeView-Bezeichnung des Scopes 
            if (m_oFrameTreeNode != null && m_oFrameTreeNode.Nodes.Contains(oTreeNodeRef))
                oTreeNodeRef.Text = strNodeName;

            // The checks are independent, so a node is renamed whichever of the three parents
            // holds it.
            if (m_oNetworkTreeNode != null && m_oNetworkTreeNode.Nodes.Contains(oTreeNodeRef))
                oTreeNodeRef.Text = strNodeName;

            if (m_oArchiveTreeNode != null && m_oArchiveTreeNode.Nodes.Contains(oTreeNodeRef))
                oTreeNodeRef.Text = strNodeName;
        }
        /// <summary>
        /// Kamera-Verwaltungsknoten aufklappen
        /// </summary>
        public void ExpandTree_Network()
        {
            // Expand and collapse quietly do nothing until the network node has been set.
            if (m_oNetworkTreeNode == null)
                return;

            m_oNetworkTreeNode.Expand();
        }

        /// <summary>
        /// Kamera-Verwaltungsknoten zuklappen
        /// </summary>
        public void CollapseTree_Network()
        {
            // Counterpart of ExpandTree_Network, with the same null rule.
            if (m_oNetworkTreeNode == null)
                return;

            m_oNetworkTreeNode.Collapse();
        }

        /// <summary>
        /// Adds an archive entry under the archive group node, mirroring
        /// AddTreeNode_DeviceSettings.
        /// </summary>
        public TreeNode AddTreeNode_RecordArchive(string strNodeName, eTreeCtrlImageIndex eImageIndex, TabPage oTabPage)
        {
            // Unlike the other Add methods, a null name is also rejected with a null result.
            if (m_oFrameTreeNode == null || m_oArchiveTreeNode == null || strNodeName == null)
                return null;

            // The archive node must be a direct child of the root, or nothing is added.
            if (!m_oFrameTreeNode.Nodes.Contains(m_oArchiveTreeNode))
                return null;

            CTreeNode oTreeNode = new CTreeNode(strNodeName, m_iImageStartIndex + (int)eImageIndex, m_iImageStartIndex + (int)eImageIndex);
            // The TabPage is stored so that choosing this archive entry shows its page.
            oTreeNode.Tag = new CTreeNodeInformationTag(CTreeNodeInformationTag.eTreeNodeInformation.ePrivate, oTabPage);

            m_oArchiveTreeNode.Nodes.Add(oTreeNode);

            // Einstellen des Namens für die DrillDown-Online-Hilfe
            oTreeNode.Name = "TreeNode_RecordArchive";
            // Every archive entry shares one help name.
            PlugInModule.AddHelpSupport(oTreeNode);

            return oTreeNode;
        }

        /// <summary>
        /// Archivknoten aufklappen
        /// </summary>
        public void ExpandTree_Archive()
        {
            // Does nothing until SetTreeNode_ArchiveManager has supplied the node.
            if (m_oArchiveTreeNode == null)
                return;

            m_oArchiveTreeNode.Expand();
        }

        /// <summary>
        /// Archivknoten zuklappen
        /// </summary>
        public void CollapseTree_Archive()
        {
            // Counterpart of ExpandTree_Archive, with the same null rule.
            if (m_oArchiveTreeNode == null)
                return;

            m_oArchiveTreeNode.Collapse();
        }

        /// <summary>
        /// Entfernt den ValueTreeNode
        /// </summary>
        /// <param name="oTreeNodeRef"></param>
        public void RemoveTreeNode(TreeNode oTreeNodeRef)
        {
            // The root can never be removed this way. DeleteTreeView clears its children instead.
            if (oTreeNodeRef == null)
                return;
            // Removal, like renaming, only finds direct children of the root, network or archive
            // node.
            if (oTreeNodeRef == m_oFrameTreeNode)
                return;

            // Remove TreeNode from named TreeNode
            if (m_oFrameTreeNode != null && m_oFrameTreeNode.Nodes.Contains(oTreeNodeRef))
                m_oFrameTreeNode.Nodes.Remove(oTreeNodeRef);

            // Removing a node also removes its subtree, since WinForms moves children with their
            // parent.
            if (m_oNetworkTreeNode != null && m_oNetworkTreeNode.Nodes.Contains(oTreeNodeRef))
                m_oNetworkTreeNode.Nodes.Remove(oTreeNodeRef);

            if (m_oArchiveTreeNode != null && m_oArchiveTreeNode.Nodes.Contains(oTreeNodeRef))
                m_oArchiveTreeNode.Nodes.Remove(oTreeNodeRef);

            oTreeNodeRef = null;
        }

        /// <summary>
        /// Setzt das Tag-Feld des TreeNodes.
        /// 
        /// Das Tag-Feld des TreeNodes wird auf einen CTreeNodeInformationTag ( [in,out] ) gesetzt. Das Tag-Feld des TreeNodes muss dafür null oder vom CTreeNodeInformationTag abgeleitet sein.
        /// </summary>
        public bool SetTreeNodeInformationTag(TreeNode oTreeNode, object oObject)
        {
            // Returns true only when the tag ends up holding oObject.
            if (oTreeNode == null)
                return false;
            // An empty tag is replaced by a new ePrivate tag, so the node then takes part in tab
            // selection.
            if (oTreeNode.Tag == null)
            {
                oTreeNode.Tag = new CTreeNodeInformationTag(CTreeNodeInformationTag.eTreeNodeInformation.ePrivate, oObject);
                return true;
            }
            // A tag of any other type is left untouched and false is returned.
            if (oTreeNode.Tag is CTreeNodeInformationTag)
            {
                CTreeNodeInformationTag oTag = (CTreeNodeInformationTag)oTreeNode.Tag;
                // Only ePrivate tags are changed. Other kinds belong to other code and are kept.
                if (oTag.TreeNodeInformation == CTreeNodeInformationTag.eTreeNodeInformation.ePrivate)
                {
                    // The existing tag object is changed in place, so anyone holding it sees the
                    // new value.
                    oTag.TreeNodeObject = oObject;
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Images
        /// <summary>
        /// Lädt die Icons für die Imagelist des TreeCtrl
        /// </summary>
        /// <param name="oaImages"></param>
        /// <param name="iImageStartIndex"></param>
        /// <returns></returns>
        public bool LoadImages(ref Image[] oaImages, int iImageStartIndex)
        {
            // The offset is stored before any loading, so it applies even when loading fails.
            m_iImageStartIndex = iImageStartIndex;
            // The eight slots follow a fixed order. The position of each image is the offset added
            // to m_iImageStartIndex elsewhere, so UpdateControls relies on positions 1 and 2 being
            // the network icons.
            m_iAnzImages = 8;
            
            // The caller's array is replaced through ref by a fresh one, even if loading later
            // fails.
            oaImages = new Image[m_iAnzImages];
            
            // GetManifestResourceStream returns null for a missing name, and Image.FromStream then
            // throws. The catch below turns that into false.
            try
            {
                // Laden der ersten Gruppe von Icons für die Imagelist
                 oaImages[0] = Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.FCT.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_FCTMotion.bmp"));
                 // Positions 1 and 2 are the network icons that UpdateControls switches between.
                 oaImages[1] = Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.FCT.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Device_NetworkCtrl.bmp"));
                 oaImages[2] = Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.FCT.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Device_NetworkCtrl_Offline.bmp"));
                 oaImages[3] = Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.FCT.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Device_PropertyCtrl.bmp"));
                 oaImages[4] = Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.FCT.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Device_PropertyCtrl_Offline.bmp"));
                 oaImages[5] = Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.FCT.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Record_ManagerCtrl.bmp"));
                 oaImages[6] = Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.FCT.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Record_ArchiveCtrl.bmp"));
                 oaImages[7] = Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.FCT.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Play_ManagerCtrl.bmp"));
            }
            catch (Exception)
            {
                // On failure the caller still gets the array, with the images loaded so far and
                // nulls after them.
                return false;
            }
            return true;
        }

        #endregion

        #region events

        /// <summary>
        /// Node wurde gewaehlt
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnAfterSelect(object sender, TreeViewEventArgs e)
        {
            // Only events whose sender is a TreeView are handled.
            TreeView oTreeView = sender as TreeView;
            if (oTreeView == null)
                return;

            // Without the plugin or its tab manager there is nothing to switch, so the selection
            // is ignored.
            if (m_oPlugInModule == null)
                return;

            if (m_oPlugInModule.TabCtrl_Manager == null)
                return;

            // The TreeView's current selection is read rather than e.Node.
            TreeNode oTreeNode = oTreeView.SelectedNode;
            // Nodes that are not currently visible are skipped.
            if (oTreeNode != null && oTreeNode.IsVisible == true)
            {
                // The branches are checked in order. A node with a null tag, even the root, always
                // takes this first path.
                if (oTreeNode.Tag == null)
                {
                    bool bFound = false;
                    // Scans the plugin's tabs for the first one whose Tag has exactly the node's
                    // runtime type. Derived types do not match.
                    int iTabCount = m_oPlugInModule.TabCtrl_Manager.PlugInTabCtrl.TabPages.Count;
                    // bFound stops the scan after the first match, so later tabs with the same
                    // type are never chosen.
                    for (int i = 0; i < iTabCount && !bFound; i++)
                    {
                        TabPage oTabPage = m_oPlugInModule.TabCtrl_Manager.PlugInTabCtrl.TabPages[i];
                        if (oTabPage.Tag != null && oTabPage.Tag.GetType() == oTreeNode.GetType())
                        {
                            m_oPlugInModule.TabCtrl_Manager.SelectedTab = oTabPage;
                            bFound = true;
                        }
                    }
                }
                else if (oTreeNode == m_oFrameTreeNode)
                {
                    // The root only switches to the main tab when the host reports file version
                    // 1.0 with build 10 or lower. On any other host, choosing the root leaves the
                    // tab unchanged.
                    if (PlugInModule.IsFrameworkFCT && 
                        PlugInModule.FrameworkVersion.FileMajorPart == 1 &&
                        PlugInModule.FrameworkVersion.FileMinorPart == 0 &&
                        PlugInModule.FrameworkVersion.FileBuildPart <= 10)   // eventuell "hineinspringen", falls root-TreeNode des Botsbox-PIMs angeklickt wird
                        m_oPlugInModule.TabCtrl_Manager.SelectTabPage_Main();
                }
                else if (oTreeNode.Tag is CTreeNodeInformationTag)
                {
                    // Nodes added by this class always reach this branch, since each has an
                    // ePrivate tag.
                    CTreeNodeInformationTag oTnInfo = (CTreeNodeInformationTag)oTreeNode.Tag;
                    if (oTnInfo.TreeNodeInformation == CTreeNodeInformationTag.eTreeNodeInformation.ePrivate)
                    {
                        // Tags that hold something other than a TabPage give null and are ignored.
                        TabPage oTabPage = oTnInfo.TreeNodeObject as TabPage;
                        // The tab must still belong to the tab manager. A node whose page has been
                        // removed changes nothing.
                        if (oTabPage != null && m_oPlugInModule.TabCtrl_Manager.Contains(oTabPage))
                            m_oPlugInModule.TabCtrl_Manager.SelectedTab = oTabPage;
                    }
                }
            }
        }

        /// <summary>
        /// Node wird gewaehlt
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
        }
        
        /// <summary>
        /// TreeCtrl bekam Focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnGotFocus(object sender, System.EventArgs e)
        {
        }
        
        /// <summary>
        /// TreeCtrl verliert Focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLostFocus(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Mousebutton gedrückt 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseDown(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Menupunkt "Umbenennen" zum SelectedNode im TreeCtrl
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuPopup_Rename(object sender, EventArgs e)
        {
        }
        
        /// <summary>
        /// Menupunkt "Löschen" zum SelectedNode im TreeCtrl
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuPopup_Delete(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Called, wenn der Knoten in den Editiermodus versetzt wird
        /// </summary>
        private void OnBeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
        }
        /// <summary>
        /// Called, wenn der Knoten aus dem Editiermodus genommen wird
        /// </summary>
        private void OnAfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
        }
        #endregion


        #region public functions

        /// <summary>
        /// selektiert das TreeNode, dass dem übergebenen TabPage zugeordnet ist
        /// </summary>
        /// <param name="oSelectTabPage"></param>
        /// <returns>true, wenn das übergebene TabPage existiert, false wenn das übergebene TabPage nicht existiert</returns>
        public bool SelectNode(TabPage oSelectTabPage)
        {
            // Stays false unless a node with a matching TabPage is found and selected.
            bool bRet = false;

            // A null page or an uninitialised root gives false without searching.
            if (m_oFrameTreeNode != null && oSelectTabPage != null)
            {
                // Treeview holen.
                TreeView otv = m_oFrameTreeNode.TreeView;
                // A root not yet inserted into a TreeView has no TreeView, so nothing can be
                // selected.
                if (otv != null)
                {
                    // über die Knoten iterieren, bis der Knoten mit TabPage = oSelectTabPage
                    // gefunden wurde
                    bool bFound = false;
                    // Walks depth-first from the root. With Root→[A, Net→[D1, D2], Arc], the order
                    // is Root, A, Net, D1, D2, then Net.NextNode = Arc, and after Arc the walk
                    // stops because its parent is the root.
                    TreeNode oTavTreeNode = m_oFrameTreeNode;
                    while (!bFound && oTavTreeNode != null)
                    {
                        // Nodes without a CTreeNodeInformationTag are passed over but still walked
                        // through.
                        CTreeNodeInformationTag oTnInfo = oTavTreeNode.Tag as CTreeNodeInformationTag;
                        if (oTnInfo != null && oTnInfo.TreeNodeInformation == CTreeNodeInformationTag.eTreeNodeInformation.ePrivate)
                        {
                            TabPage oTabPage = oTnInfo.TreeNodeObject as TabPage;
                            // Compares object references, so only that exact TabPage instance
                            // matches.
                            if (oTabPage == oSelectTabPage)
                            {
                                // Setting SelectedNode raises AfterSelect, so OnAfterSelect runs
                                // and selects the same tab again.
                                bFound = true;
                                // After a match, the step code below still moves once before the
                                // loop exits. This does not affect the result.
                                bRet = true;
                                // selektieren
                                otv.SelectedNode = oTavTreeNode;
                            }
                        }

                        //--- weiter iterieren
                        if (oTavTreeNode.Nodes.Count > 0)
                            oTavTreeNode = oTavTreeNode.Nodes[0];
                        else if (oTavTreeNode.NextNode != null)
                            oTavTreeNode = oTavTreeNode.NextNode;
                        else if (oTavTreeNode.Parent != null && oTavTreeNode.Parent != m_oFrameTreeNode)
                            oTavTreeNode = oTavTreeNode.Parent.NextNode;
                        else
                            oTavTreeNode = null;
                    }   // while ...
                }   // if (otv != null)
            }

            // True means the matching node is now selected in the TreeView.
            return bRet;
        }

        /// <summary>
        /// Detaches the selection and focus handlers, then empties the root. The root node itself
        /// stays in the TreeView.
        /// </summary>
        public int DeleteTreeView()
        {
            // With a null root or a root outside any TreeView, the first line throws. The
            // exception is only traced, and nothing is removed.
            try
            {
                // abmelden an Ereignisse
                m_oFrameTreeNode.TreeView.AfterSelect -= evAfterSelect;
                // Handlers are removed by the same delegate instances stored in the constructor.
                m_oFrameTreeNode.TreeView.BeforeSelect -= evBeforeSelect;
                m_oFrameTreeNode.TreeView.GotFocus -= evGotFocus;
                // Children are removed last-first until LastNode is null, which leaves the root
                // with no children.
                m_oFrameTreeNode.TreeView.LostFocus -= evLostFocus;

                // entferne alle Knoten aus unterhalb des m_oFrameTreeNode
                while (m_oFrameTreeNode.LastNode != null)
                    m_oFrameTreeNode.LastNode.Remove();
            }
            catch (Exception ex)
            {
                // Failures are only written to the trace. The return value does not show them.
                Trace.WriteLine("DeleteTreeView() : " + ex.Message);
            }
            // The result is 1 whether or not an exception occurred.
            return 1;
        }

        #endregion

        #region Option-Dialog



        /// <summary>
        /// Wenn die Sprache geändert wird, 
        /// werden die Bezeichnungen der Knoten neu übersetzt.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void OnLanguageChanged(Object sender, EventArgs e)
        {
            // Runs when the plugin raises LanguageChanged, through the subscription made in the
            // constructor.
            Translate();
        }

        /// <summary>
        /// Relabels only the three group nodes. Nodes added with the Add methods keep the text they
        /// were given.
        /// </summary>
        protected void Translate()
        {
            // Each translation call passes a key and a fixed German text.
            if (PlugInModule != null)
            {
                // Group nodes that have not been set are skipped, so this can be called at any
                // time.
                if (m_oNetworkTreeNode != null)
                    m_oNetworkTreeNode.Text = PlugInModule.Translate("CommonTitle.Network", "Kamera-Netzwerk");
                if (m_oRecordManagerTreeNode != null)
                    m_oRecordManagerTreeNode.Text = PlugInModule.Translate("CommonTitle.RecordControl", "Aufnahmesteuerung");
                if (m_oArchiveTreeNode != null)
                    m_oArchiveTreeNode.Text = PlugInModule.Translate("CommonTitle.RecordArchive", "Aufnahmearchiv");
            }
        }

        /// <summary>
        /// aktualisieren der Steuerelemente
        /// </summary>
        public void UpdateControls()
        {
            // Icons are only adjusted once the network node and the plugin are both set.
            if (m_oNetworkTreeNode != null && m_oPlugInModule != null)
            {
                // The stored image offset is added so the right entries of the shared image list
                // are chosen.
                switch (m_oPlugInModule.NetworkState)
                {
                    case Interfaces.eDeviceManager_NetworkState.Online:
                    case Interfaces.eDeviceManager_NetworkState.State_Unknown:
                        {
                            // Online and State_Unknown share the online icon at offset 1; only
                            // Offline switches to the offline icon at offset 2. Any other
                            // state leaves the current icon as it is.
                            m_oNetworkTreeNode.ImageIndex = m_iImageStartIndex + 1;
                            m_oNetworkTreeNode.SelectedImageIndex = m_iImageStartIndex + 1;
                        } break;
                    // Uses the icon at offset 2 loaded by LoadImages.
                    case Interfaces.eDeviceManager_NetworkState.Offline:
                        {
                            m_oNetworkTreeNode.ImageIndex = m_iImageStartIndex + 2;
                            m_oNetworkTreeNode.SelectedImageIndex = m_iImageStartIndex + 2;
                        } break;
                }
            }
                
            // DisplayUpdate is raised with null event data, and even when the network node is not
            // set.
            if (DisplayUpdate != null)
                DisplayUpdate(this, null);
        }

        /// <summary>
        /// Raised by UpdateControls after the network icon has been updated.
        /// </summary>
        public event EventHandler DisplayUpdate;

        #endregion
        #region Preference

        /// <summary>
        /// Accepts a path and does nothing with it.
        /// </summary>
        public void LoadPreferences(string strFamilyPath)
        {
        }

        /// <summary>
        /// Accepts a path and does nothing with it.
        /// </summary>
        public void SavePreferences(string strFamilyPath)
        {
        }
        #endregion
    }
}
