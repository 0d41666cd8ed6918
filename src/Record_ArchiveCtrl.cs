/*
 * Shows the plug-in module's archive of recordings (MultiSequenz objects in MultiSequenzArchive)
 * as a tab page with a detail ListView and a toolbar to open, edit, delete, delete all or
 * reactivate them. UpdateLstbRecordList_Worker reconciles the ListView with the archive list by
 * object reference, since each item's Tag holds its MultiSequenz. Selection flows both ways:
 * choosing a list item writes the archive's SelectedMultiSequenz, and selecting the tab page
 * selects the matching item again. On Load the control translates its texts, hooks the parent's
 * tab events through reflection and the module's LanguageChanged event, then refreshes. Refresh
 * methods marshal to the UI thread with Invoke when called from another thread.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using Zallevia.Common;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Base;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M
{
    /// <summary>
    /// Summary description for TabCtrl_Record_Archive.
    /// </summary>
    public class Record_ArchiveCtrl : TabPage_BasicCtrl
    {
        #region Declarations
        /// <summary>
        /// Designer container that owns the toolbar image list; Dispose(bool) releases it only on
        /// explicit disposal.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList m_oImgLstToolbar;
        private System.Windows.Forms.ToolBar m_oToolBar;
        /// <summary>
        /// The toolbar buttons are told apart in m_oToolBar_ButtonClick by reference, not by name
        /// or text.
        /// </summary>
        private Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnDeleteRecord;
        private Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnDeleteAllRecords;
        private Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnPropertiesRecord;
        private Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnOpenRecord;
        private Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnReactivate;
        private System.Windows.Forms.ListView m_oLstVArchiveList;
        private System.Windows.Forms.ColumnHeader m_oColRecordName;
        private System.Windows.Forms.ColumnHeader m_oColStart;
        private System.Windows.Forms.ColumnHeader m_oColStop;
        private System.Windows.Forms.ColumnHeader m_oColRemarks;
        /// <summary>
        /// Re-entry guard for UpdateLstbRecordList_Worker: while a reconciliation runs it is true,
        /// and any further call returns at once without touching the list.
        /// </summary>
        protected bool m_bUpdateLstb_InProgress = false;
        #endregion Declarations

        #region Contructor / Destructor

        /// <summary>
        /// Constructor
        /// </summary>
        public Record_ArchiveCtrl() 
            : base()
        {
            // With no plug-in module, Translate, LoadPreferences and SavePreferences do nothing
            // and AddEventHandlers attaches no LanguageChanged handler.
            m_oPlugInModule = null;

            // Required for Designer support
            InitializeComponent();

            // Tool Bar
            m_oBtnDeleteRecord.Name = "m_oBtnDeleteRecord";
            // The names are assigned after InitializeComponent because the designer code sets each
            // button's Name to an empty string.
            m_oBtnDeleteAllRecords.Name = "m_oBtnDeleteAllRecords";
            m_oBtnPropertiesRecord.Name = "m_oBtnPropertiesRecord";
            m_oBtnOpenRecord.Name = "m_oBtnOpenRecord";
            m_oBtnReactivate.Name = "m_oBtnReactivate";
        }

        /// <summary>
        /// Constructor with PlugIn Reference
        /// </summary>
        /// <param name="oPlugInModule"></param>
        public Record_ArchiveCtrl(PlugInModule_SBOX_M oPlugInModule) 
            : base()
        {
            // Rejected before InitializeComponent runs, so no controls are created for a null
            // module.
            if (oPlugInModule == null)
				throw new ArgumentNullException("PlugInModule_SBOX_M oPlugInModule", "Record_ArchiveCtrl(): Contructor was called with null reference");
			m_oPlugInModule = oPlugInModule;

            // Required for Designer support
            InitializeComponent();
            //
            // Tool Bar
            //
            m_oBtnDeleteRecord.Name = "m_oBtnDeleteRecord";
            m_oBtnDeleteAllRecords.Name = "m_oBtnDeleteAllRecords";
            m_oBtnPropertiesRecord.Name = "m_oBtnPropertiesRecord";
            m_oBtnOpenRecord.Name = "m_oBtnOpenRecord";
            m_oBtnReactivate.Name = "m_oBtnReactivate";

            // Only this constructor registers the control with the module's help support; the
            // parameterless one skips it.
            m_oPlugInModule.AddHelpSupport(this);
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~Record_ArchiveCtrl()
        {
            base.Dispose();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Handlers are detached first, while m_oPlugInModule is still set, because
            // RemoveEventHandlers needs it to unhook LanguageChanged and the field is cleared at
            // the end.
            RemoveEventHandlers();

            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);

            // Cleared after the base disposal, so later Translate or preference calls on this
            // instance find no module and return.
            m_oPlugInModule = null;
        }
        #endregion Contructor / Destructor

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Record_ArchiveCtrl));
            this.m_oImgLstToolbar = new System.Windows.Forms.ImageList(this.components);
            this.m_oToolBar = new System.Windows.Forms.ToolBar();
            this.m_oBtnOpenRecord = new Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
            this.m_oBtnPropertiesRecord = new Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
            this.m_oBtnDeleteRecord = new Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
            this.m_oBtnDeleteAllRecords = new Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
            this.m_oBtnReactivate = new Zallevia.FCT.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
            this.m_oLstVArchiveList = new System.Windows.Forms.ListView();
            this.m_oColRecordName = new System.Windows.Forms.ColumnHeader();
            this.m_oColStart = new System.Windows.Forms.ColumnHeader();
            this.m_oColStop = new System.Windows.Forms.ColumnHeader();
            this.m_oColRemarks = new System.Windows.Forms.ColumnHeader();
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
            this.m_oBtnOpenRecord,
            this.m_oBtnPropertiesRecord,
            this.m_oBtnDeleteRecord,
            this.m_oBtnDeleteAllRecords,
            this.m_oBtnReactivate});
            this.m_oToolBar.ButtonSize = new System.Drawing.Size(100, 45);
            this.m_oToolBar.Divider = false;
            this.m_oToolBar.DropDownArrows = true;
            this.m_oToolBar.ImageList = this.m_oImgLstToolbar;
            this.m_oToolBar.Location = new System.Drawing.Point(0, 0);
            this.m_oToolBar.Name = "m_oToolBar";
            this.m_oToolBar.ShowToolTips = true;
            this.m_oToolBar.Size = new System.Drawing.Size(640, 49);
            this.m_oToolBar.TabIndex = 0;
            this.m_oToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.m_oToolBar_ButtonClick);
            // 
            // m_oBtnOpenRecord
            // 
            this.m_oBtnOpenRecord.ImageIndex = 0;
            this.m_oBtnOpenRecord.Name = "";
            this.m_oBtnOpenRecord.Text = "Öffnen";
            // 
            // m_oBtnPropertiesRecord
            // 
            this.m_oBtnPropertiesRecord.ImageIndex = 1;
            this.m_oBtnPropertiesRecord.Name = "";
            this.m_oBtnPropertiesRecord.Text = "Eigenschaften";
            // 
            // m_oBtnDeleteRecord
            // 
            this.m_oBtnDeleteRecord.ImageIndex = 2;
            this.m_oBtnDeleteRecord.Name = "";
            this.m_oBtnDeleteRecord.Text = "Löschen";
            // 
            // m_oBtnDeleteAllRecords
            // 
            this.m_oBtnDeleteAllRecords.ImageIndex = 3;
            this.m_oBtnDeleteAllRecords.Name = "";
            this.m_oBtnDeleteAllRecords.Text = "Alle löschen";
            // 
            // m_oBtnReactivate
            // 
            this.m_oBtnReactivate.ImageIndex = 4;
            this.m_oBtnReactivate.Name = "";
            this.m_oBtnReactivate.Text = "Reaktivieren";
            // 
            // m_oLstVArchiveList
            // 
            this.m_oLstVArchiveList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_oColRecordName,
            this.m_oColStart,
            this.m_oColStop,
            this.m_oColRemarks});
            this.m_oLstVArchiveList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_oLstVArchiveList.FullRowSelect = true;
            this.m_oLstVArchiveList.GridLines = true;
            this.m_oLstVArchiveList.HideSelection = false;
            this.m_oLstVArchiveList.Location = new System.Drawing.Point(0, 49);
            this.m_oLstVArchiveList.Name = "m_oLstVArchiveList";
            this.m_oLstVArchiveList.Size = new System.Drawing.Size(640, 319);
            this.m_oLstVArchiveList.TabIndex = 1;
            this.m_oLstVArchiveList.View = System.Windows.Forms.View.Details;
            this.m_oLstVArchiveList.DoubleClick += new System.EventHandler(this.m_oLstVArchiveList_DoubleClick);
            this.m_oLstVArchiveList.KeyUp += new System.Windows.Forms.KeyEventHandler(this.m_oLstVArchiveList_KeyUp);
            this.m_oLstVArchiveList.SelectedIndexChanged += new System.EventHandler(this.m_oLstVArchiveList_SelectedIndexChanged);
            // 
            // m_oColRecordName
            // 
            this.m_oColRecordName.Text = "Name";
            this.m_oColRecordName.Width = 170;
            // 
            // m_oColStart
            // 
            this.m_oColStart.Text = "Start";
            this.m_oColStart.Width = 170;
            // 
            // m_oColStop
            // 
            this.m_oColStop.Text = "Stop";
            this.m_oColStop.Width = 170;
            // 
            // m_oColRemarks
            // 
            this.m_oColRemarks.Text = "Bemerkungen";
            this.m_oColRemarks.Width = 120;
            // 
            // Record_ArchiveCtrl
            // 
            this.AutoScroll = true;
            this.Controls.Add(this.m_oLstVArchiveList);
            this.Controls.Add(this.m_oToolBar);
            this.Name = "Record_ArchiveCtrl";
            this.Size = new System.Drawing.Size(640, 368);
            this.Load += new System.EventHandler(this.Record_ArchiveCtrl_Load);
            this.VisibleChanged += new EventHandler(Record_ArchiveCtrl_VisibleChanged);
            this.ResumeLayout(false);

        }
        #endregion Component Designer generated code

        /// <summary>
        /// Adds Event Handler to parent events
        /// </summary>
        public void AddEventHandlers()
        {
            // Removing first means a second call does not attach a duplicate: for events with
            // standard accessors, a new delegate to the same target and method matches and removes
            // the earlier one.
            RemoveEventHandlers();
            if (Parent != null)
            {
                // Reflection lets any parent type be hooked; each of the three events is attached
                // only if the parent's type exposes a public event of that name, and missing ones
                // are skipped silently.
                EventInfo objEventInfo = Parent.GetType().GetEvent("SelectedIndexChanged");
                if (objEventInfo != null)
                    objEventInfo.AddEventHandler(Parent, new EventHandler(OnSelectedIndexChanged));

                objEventInfo = Parent.GetType().GetEvent("TabPageSelected");
                if (objEventInfo != null)
                    objEventInfo.AddEventHandler(Parent, new EventHandler(OnTabPageSelected));

                objEventInfo = Parent.GetType().GetEvent("TabPageDeSelected");
                if (objEventInfo != null)
                    objEventInfo.AddEventHandler(Parent, new EventHandler(OnTabPageDeSelected));
            }

            // Language switches in the module re-run Translate through OnLanguageChanged.
            if (m_oPlugInModule != null)
                m_oPlugInModule.LanguageChanged += new EventHandler(OnLanguageChanged);
        }

        /// <summary>
        /// Removes the Event Handler from parent events
        /// </summary>
        public void RemoveEventHandlers()
        {
            // Mirrors AddEventHandlers; each new delegate equals the one added earlier because it
            // has the same target and method, so the removal matches it.
            if (Parent != null)
            {
                EventInfo objEventInfo = Parent.GetType().GetEvent("SelectedIndexChanged");
                if (objEventInfo != null)
                    objEventInfo.RemoveEventHandler(Parent, new EventHandler(OnSelectedIndexChanged));

                objEventInfo = Parent.GetType().GetEvent("TabPageSelected");
                if (objEventInfo != null)
                    objEventInfo.RemoveEventHandler(Parent, new EventHandler(OnTabPageSelected));

                objEventInfo = Parent.GetType().GetEvent("TabPageDeSelected");
                if (objEventInfo != null)
                    objEventInfo.RemoveEventHandler(Parent, new EventHandler(OnTabPageDeSelected));
            }

            if (m_oPlugInModule != null)
                m_oPlugInModule.LanguageChanged -= new EventHandler(OnLanguageChanged);
        }

        /// <summary>
        /// PlugIn Module
        /// </summary>
        public PlugInModule_SBOX_M PlugInModule
        {
            get
            {
                return m_oPlugInModule;
            }
        }

        /// <summary>
        /// Selected MultiSequenz
        /// </summary>
        public Zallevia.FCT.PlugInImplementation.SBOX_M.Base.MultiSequenz SelectedMultiSequenz
        {
            get
            {
                // Returns null when there is no module or no archive list, so callers only need a
                // null check.
                if (PlugInModule != null && PlugInModule.MultiSequenzArchive != null)
                    return PlugInModule.MultiSequenzArchive.SelectedMultiSequenz;
                else
                    return null;
            }
        }

        /// <summary>
        /// Language changed event
        /// </summary>
        public virtual void OnLanguageChanged(object sender, EventArgs e)
        {
            Translate();
        }

        /// <summary>
        /// Is the Tab selected
        /// </summary>
        protected override void OnTabPageSelected(object sender, EventArgs e)
        {
            // When the tab becomes active, the list item whose Tag is the archive's selected
            // MultiSequenz (same reference) is selected; the search stops at the first match and
            // leaves the selection alone if none matches.
            MultiSequenz oMultiSequenz = SelectedMultiSequenz;
            if (oMultiSequenz != null)
            {
                int iCount = m_oLstVArchiveList.Items.Count;
                ListViewItem oListViewItem = null;
                for (int iIndex = 0; iIndex < iCount && oListViewItem == null; iIndex++)
                {
                    ListViewItem oItem = m_oLstVArchiveList.Items[iIndex];
                    if (oItem != null && oItem.Tag != null && oItem.Tag == oMultiSequenz)
                        oListViewItem = oItem;
                }
                // If this item was not already selected, selecting it raises the list's
                // SelectedIndexChanged handler, which writes the same MultiSequenz back and
                // refreshes the buttons.
                if (oListViewItem != null)
                    oListViewItem.Selected = true;
            }
            base.OnTabPageSelected(sender, e);
        }

        /// <summary>
        /// Translate Text
        /// </summary>
        protected void Translate()
        {
            // Each text is looked up under the key "Record_ArchiveCtrl." plus the member name,
            // passing as second argument the same text the designer assigns.
            if (PlugInModule != null)
            {
                // Toolbar
                m_oBtnDeleteRecord.Text = PlugInModule.Translate("Record_ArchiveCtrl" + "." + "m_oBtnDeleteRecord", "Löschen");
                m_oBtnDeleteAllRecords.Text = PlugInModule.Translate("Record_ArchiveCtrl" + "." + "m_oBtnDeleteAllRecords", "Alle löschen");
                m_oBtnPropertiesRecord.Text = PlugInModule.Translate("Record_ArchiveCtrl" + "." + "m_oBtnPropertiesRecord", "Eigenschaften");
                m_oBtnOpenRecord.Text = PlugInModule.Translate("Record_ArchiveCtrl" + "." + "m_oBtnOpenRecord", "Öffnen");
                m_oBtnReactivate.Text = PlugInModule.Translate("Record_ArchiveCtrl" + "." + "m_oBtnReactivate", "Reaktivieren");

                //Lst_ViewList
                m_oColRecordName.Text = PlugInModule.Translate("Record_ArchiveCtrl" + "." + "m_oColRecordName", "Name");
                m_oColStart.Text = PlugInModule.Translate("Record_ArchiveCtrl" + "." + "m_oColStart", "Start");
                m_oColStop.Text = PlugInModule.Translate("Record_ArchiveCtrl" + "." + "m_oColStop", "Stop");
                m_oColRemarks.Text = PlugInModule.Translate("Record_ArchiveCtrl" + "." + "m_oColRemarks", "Bemerkungen");

                // Refreshes button states and the list after the texts change.
                DisplayUpdateControls();
            }
        }

        /// <summary>
        /// ToolBar Button Click Event Handler
        /// </summary>
        private void m_oToolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            // The toolbar raises one event for all buttons; the clicked one is matched by
            // reference.
            if (e.Button == m_oBtnOpenRecord)
            {
                // Opening hands the selected MultiSequenz to the tab manager to show its page;
                // nothing happens if none is selected.
                MultiSequenz oMultiSequenz = SelectedMultiSequenz;
                if(oMultiSequenz != null)
                    m_oPlugInModule.TabCtrl_Manager.SelectPage(oMultiSequenz);
            }
            else if (e.Button == m_oBtnDeleteRecord)
            {
                // Deletion asks for Yes/No confirmation with translated text; any answer other
                // than Yes leaves everything unchanged.
                if (DialogResult.Yes == MessageBox.Show(this,
                                                        PlugInModule.Translate("Record_ArchiveCtrl" + "." + "DlgText1", "Aufnahme(n) wirklich löschen ?"),
                                                        PlugInModule.Translate("Record_ArchiveCtrl" + "." + "DlgTitle1", "Aufnahme(n) löschen"),
                                                        MessageBoxButtons.YesNo))
                {
                    // Tab manager layout is suspended across all deletions, since each
                    // DeleteArchive removes record controls, and is resumed once afterwards.
                    m_oPlugInModule.TabCtrl_Manager.SuspendLayout();
                    // Selected items are walked from last to first so lower indices stay valid if
                    // the selection shrinks as archives are removed.
                    int iCount = m_oLstVArchiveList.SelectedItems.Count - 1;
                    for (int iIndex = iCount; iIndex >= 0; iIndex--)
                    {
                        ListViewItem oItem = m_oLstVArchiveList.SelectedItems[iIndex];
                        // Items whose Tag is not a MultiSequenz are skipped.
                        if (oItem != null && oItem.Tag != null && oItem.Tag is MultiSequenz)
                            DeleteArchive((MultiSequenz)oItem.Tag);
                    }
                    m_oPlugInModule.TabCtrl_Manager.ResumeLayout();
                    // One module-wide refresh after all selected archives are gone.
                    m_oPlugInModule.UpdateControls();
                }
            }
            else if (e.Button == m_oBtnDeleteAllRecords)
            {
                if (DialogResult.Yes == MessageBox.Show(this,
                                                        PlugInModule.Translate("Record_ArchiveCtrl" + "." + "DlgText1", "Aufnahme(n) wirklich löschen ?"),
                                                        PlugInModule.Translate("Record_ArchiveCtrl" + "." + "DlgTitle1", "Aufnahme(n) löschen"),
                                                        MessageBoxButtons.YesNo))
                {
                    // Delete all walks the archive list itself rather than the ListView; going
                    // from the end keeps indices valid while DeleteArchive removes each entry,
                    // e.g. with 3 entries it deletes indices 2, 1, 0.
                    MultiSequenzList oMultiSequenzList = m_oPlugInModule.MultiSequenzArchive;
                    if (oMultiSequenzList != null)
                    {
                        m_oPlugInModule.TabCtrl_Manager.SuspendLayout();
                        int iCount = oMultiSequenzList.Count - 1;
                        for (int iIndex = iCount; iIndex >= 0; iIndex--)
                            DeleteArchive(oMultiSequenzList[iIndex]);
                        m_oPlugInModule.TabCtrl_Manager.ResumeLayout();
                        m_oPlugInModule.UpdateControls();
                    }
                }
            }
            else if (e.Button == m_oBtnPropertiesRecord)
            {
                // The old name is captured before the dialog, which edits the MultiSequenz
                // directly, so a rename can be detected afterwards.
                MultiSequenz oMultiSequenz = SelectedMultiSequenz;
                if (oMultiSequenz != null)
                {
                    MultiSequenzProperty_Dlg oMultiSequenzProperty_Dlg = new MultiSequenzProperty_Dlg(oMultiSequenz);
                    string strOldArchiveName = oMultiSequenz.MultiSequenzName;
                    if (DialogResult.OK == oMultiSequenzProperty_Dlg.ShowDialog())
                    {
                        // Only a confirmed dialog with a changed name is passed to SetArchiveName;
                        // unchanged names and cancelled dialogs make no call.
                        if (strOldArchiveName != oMultiSequenz.MultiSequenzName)
                            m_oPlugInModule.SetArchiveName(oMultiSequenz, oMultiSequenz.MultiSequenzName);
                    }
                }
            }
            else if (e.Button == m_oBtnReactivate)
            {
                // Reactivation returns early and so skips the DisplayUpdateControls call at the
                // end of this method.
                MultiSequenz oMultiSequenz = SelectedMultiSequenz;
                if (oMultiSequenz != null)
                    m_oPlugInModule.ReactivateMultiSequenz(oMultiSequenz);
                return;
            }

            // Open, delete, delete all and properties all fall through to here to refresh buttons
            // and list.
            DisplayUpdateControls();
        }

        /// <summary>
        /// Deletes one archive in a fixed order: its record controls are removed from the module,
        /// its files are deleted, it is taken out of the archive list, disposed, a garbage
        /// collection is forced and the module refreshed. A null argument or a missing archive list
        /// does nothing. The wait cursor is shown during the work and the previous cursor put back
        /// afterwards.
        /// </summary>
        private void DeleteArchive(MultiSequenz oMultiSequenz)
        {
            MultiSequenzList oMultiSequenzList = m_oPlugInModule.MultiSequenzArchive;
            if (oMultiSequenz != null && oMultiSequenzList != null)
            {
                Cursor oOldCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                // Remove all Recorders
                m_oPlugInModule.RemoveArchiveRecordControls(oMultiSequenz);
                // Delete Files on Disk
                oMultiSequenz.DeleteMultiSequenz();
                // Remeove from List
                oMultiSequenzList.Remove(oMultiSequenz);
                oMultiSequenz.Dispose();
                GC.Collect();
                m_oPlugInModule.UpdateControls();
                Cursor.Current = oOldCursor;
            }
        }

        /// <summary>
        /// This method updates all controls for display
        /// </summary>
        public override void DisplayUpdateControls()
        {
            // Invoke runs the worker synchronously on the UI thread when called from another
            // thread, so the caller waits until the refresh is done.
            if (InvokeRequired)
                Invoke(new MethodInvoker(DisplayUpdateControls_Worker));
            else
                DisplayUpdateControls_Worker();
        }

        /// <summary>
        /// Helper for DisplayUpdateControls()
        /// </summary>
        protected void DisplayUpdateControls_Worker()
        {
            // Delete and Deleteall buttons
            if (m_oLstVArchiveList.Items.Count == 0)
                m_oBtnDeleteAllRecords.Enabled = false;
            else
                m_oBtnDeleteAllRecords.Enabled = true;

            // Open, Properties and Reactivate need exactly one selected item, Delete needs at
            // least one; e.g. with two items selected Delete is enabled and the other three are
            // disabled. Delete all depends only on the list having any item.
            int iCount = m_oLstVArchiveList.SelectedItems.Count;
            if (iCount == 1)
            {
                m_oBtnOpenRecord.Enabled = true;
                m_oBtnPropertiesRecord.Enabled = true;
                m_oBtnReactivate.Enabled = true;
            }
            else
            {
                m_oBtnOpenRecord.Enabled = false;
                m_oBtnPropertiesRecord.Enabled = false;
                m_oBtnReactivate.Enabled = false;
            }

            if (iCount >= 1)
                m_oBtnDeleteRecord.Enabled = true;
            else
                m_oBtnDeleteRecord.Enabled = false;

            // Update Archive List
            UpdateLstbRecordList();

            // The list is reconciled before the base class refresh runs.
            base.DisplayUpdateControls();
        }

        /// <summary>
        /// This displays the Archive-List
        /// </summary>
        private void UpdateLstbRecordList()
        {
            // Same UI-thread marshalling as DisplayUpdateControls.
            if (InvokeRequired)
                Invoke(new MethodInvoker(UpdateLstbRecordList_Worker));
            else
                UpdateLstbRecordList_Worker();
        }

        /// <summary>
        /// Helper for UpdateLstbRecordList()
        /// </summary>
        protected void UpdateLstbRecordList_Worker()
        {
            // With no archive list the ListView is left as it is, including any items already
            // shown.
            MultiSequenzList oRecordDataList = m_oPlugInModule.MultiSequenzArchive;
            if (oRecordDataList == null)
                return;

            if (m_bUpdateLstb_InProgress)
                return;

            // The reconciliation runs in two passes: remove stale items, then refresh or add one
            // item per archive entry.
            m_bUpdateLstb_InProgress = true;

            m_oLstVArchiveList.SuspendLayout();
            bool bListChanged = false;
            // Delete not existed
            ListViewItem oController;
            // Pass one goes from last to first so removing an item does not shift the ones not yet
            // checked; an item stays only if its Tag is the same object as some archive entry.
            int iCount = m_oLstVArchiveList.Items.Count - 1;
            int iIndex;
            for (iIndex = iCount; iIndex >= 0; iIndex--)
            {
                oController = m_oLstVArchiveList.Items[iIndex];
                if (oController != null)
                {
                    bool bUsed = false;
                    int iCount1 = oRecordDataList.Count;
                    for (int iIndex1 = 0; iIndex1 < iCount1 && !bUsed; iIndex1++)
                        if (oController.Tag == oRecordDataList[iIndex1])
                            bUsed = true;

                    if (!bUsed)
                    {
                        // Only items still in the collection are removed, and each removal marks
                        // the list as changed.
                        if (m_oLstVArchiveList.Items.Contains(oController))
                        {
                            m_oLstVArchiveList.Items.Remove(oController);
                            bListChanged = true;
                        }
                    }
                }
            }
            // Aktualisieren und hinzufügen
            int iCount2 = oRecordDataList.Count;
            // Pass two finds each archive entry's item by Tag reference, rewrites only sub-items
            // whose text differs, and appends any missing ones; null entries are skipped.
            for (int iIndex2 = 0; iIndex2 < iCount2; iIndex2++)
            {
                MultiSequenz oRecordData = oRecordDataList[iIndex2];
                if (oRecordData != null)
                {
                    bool bExist = false;
                    int iCount3 = m_oLstVArchiveList.Items.Count;
                    for (int iIndex1 = 0; iIndex1 < iCount3 && !bExist; iIndex1++)
                    {
                        // already on list, refresh
                        ListViewItem oTmpItem = m_oLstVArchiveList.Items[iIndex1];
                                                
                        if (oTmpItem.Tag == oRecordData)
                        {
                            bExist = true;
                            // Sub-item positions follow the column order: 0 name, 1 start, 2 stop,
                            // 3 remarks.
                            if (oTmpItem.SubItems.Count > 0)
                            {
                                if (oTmpItem.SubItems[0].Text != oRecordData.MultiSequenzName)
                                {
                                    oTmpItem.SubItems[0].Text = oRecordData.MultiSequenzName;
                                    bListChanged = true;
                                }
                            }
                            else
                            {
                                oTmpItem.SubItems.Add(oRecordData.MultiSequenzName);
                                bListChanged = true;
                            }

                            // Start and stop times are compared as formatted strings, so only a
                            // change visible in the text counts as a change.
                            if (oTmpItem.SubItems.Count > 1)
                            {
                                // Changes ???
                                if (oTmpItem.SubItems[1].Text != FormatDateTime(oRecordData.GetRecordData_MinTime()))
                                {
                                    oTmpItem.SubItems[1].Text = FormatDateTime(oRecordData.GetRecordData_MinTime());
                                    bListChanged = true;
                                }
                            }
                            else
                            {
                                oTmpItem.SubItems.Add(FormatDateTime(oRecordData.GetRecordData_MinTime()));
                                bListChanged = true;
                            }
                            if (oTmpItem.SubItems.Count > 2)
                            {
                                if (oTmpItem.SubItems[2].Text != FormatDateTime(oRecordData.GetRecordData_MaxTime()))
                                {
                                    oTmpItem.SubItems[2].Text = FormatDateTime(oRecordData.GetRecordData_MaxTime());
                                    bListChanged = true;
                                }
                            }
                            else
                            {
                                oTmpItem.SubItems.Add(FormatDateTime(oRecordData.GetRecordData_MaxTime()));
                                bListChanged = true;
                            }

                            if (oTmpItem.SubItems.Count > 3)
                            {
                                if (oTmpItem.SubItems[3].Text != oRecordData.MultiSequenzRemark)
                                {
                                    oTmpItem.SubItems[3].Text = oRecordData.MultiSequenzRemark;
                                    bListChanged = true;
                                }
                            }
                            else
                            {
                                oTmpItem.SubItems.Add(oRecordData.MultiSequenzRemark);
                                bListChanged = true;
                            }
                        }
                    }

                    // An archive entry with no matching item gets a new one, with the MultiSequenz
                    // as Tag so later passes and handlers can match it by reference.
                    if (!bExist)
                    {
                        // not on list, add it
                        string strName = oRecordData.MultiSequenzName;
                        ListViewItem oTmpItem = new ListViewItem(strName);
                        oTmpItem.Tag = oRecordData;
                        oTmpItem.SubItems.Add(FormatDateTime(oRecordData.GetRecordData_MinTime()));
                        oTmpItem.SubItems.Add(FormatDateTime(oRecordData.GetRecordData_MaxTime()));
                        oTmpItem.SubItems.Add(oRecordData.MultiSequenzRemark);
                        m_oLstVArchiveList.Items.Add(oTmpItem);
                        bListChanged = true;
                    }
                }
            }
            m_oLstVArchiveList.ResumeLayout();
            // Update is only requested when some item was added, removed or had its text changed.
            if(bListChanged)
                m_oLstVArchiveList.Update();

			// The guard is cleared so the next refresh can reconcile again.
			m_bUpdateLstb_InProgress = false;
        }

        /// <summary>
        /// Formats the presentation of the DateTime
        /// </summary>
        protected string FormatDateTime(DateTime oTime)
        {
            // The culture's default date and time text is followed by a dot and six fraction
            // digits, e.g. a time with 0.0405 s past the second ends in ".040500".
            return oTime.ToString() + "." + oTime.ToString("ffffff");
        }

		/// <summary>
		/// Initializes the TabCtrl_Record_Archive on first display
		/// </summary>
		private void Record_ArchiveCtrl_VisibleChanged(object sender, EventArgs e)
		{
			// The list and buttons are refreshed each time the control becomes visible, not only
			// on the first display.
			if(Visible)
				DisplayUpdateControls();
		}

		/// <summary>
		/// Initializes the TabCtrl_Record_Archive on form load
		/// </summary>
		private void Record_ArchiveCtrl_Load(object sender, System.EventArgs e)
		{
            // Order matters: texts first, then event hooks (which need Parent, set by the time
            // Load runs), then a refresh.
            Translate();
            AddEventHandlers();

			DisplayUpdateControls();
        }

		/// <summary>
		/// Adding or removing a device only reconciles the list; a network list change also
		/// refreshes the buttons.
		/// </summary>
		public override void OnDeviceAddedToNetwork(object sender, Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.DeviceManager_EventArgs e)
		{
			UpdateLstbRecordList();
		}

		public override void OnNetworkListChanged(object sender, Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.DeviceManager_EventArgs e)
		{
			DisplayUpdateControls();
        }

		public override void OnDeviceRemovedFromNetwork(object sender, Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.DeviceManager_EventArgs e)
		{
			UpdateLstbRecordList();
        }

		private void m_oLstVArchiveList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
            // The first selected item whose Tag is a MultiSequenz becomes the archive's selection;
            // with several selected, later ones are ignored, and with none selected the archive's
            // selection is left as it was.
            bool namefound = false;

            int iCount = m_oLstVArchiveList.SelectedItems.Count;
            for(int iIndex = 0; iIndex < iCount && !namefound; iIndex ++)
            {
                ListViewItem oItem = m_oLstVArchiveList.SelectedItems[iIndex];

                if (oItem != null && oItem.Tag != null && oItem.Tag is MultiSequenz)
                {
                    namefound = true;
                    
                    if (PlugInModule != null && PlugInModule.MultiSequenzArchive != null)
                        PlugInModule.MultiSequenzArchive.SelectedMultiSequenz = (MultiSequenz)oItem.Tag;
                }
            }
			// Runs even when nothing usable was selected, so button states follow every selection
			// change.
			DisplayUpdateControls();
        }

		private void m_oLstVArchiveList_DoubleClick(object sender, System.EventArgs e)
		{
			// Double-click selects the first selected MultiSequenz in the archive and asks the tab
			// manager to show its page.
			bool namefound = false;

            int iCount = m_oLstVArchiveList.SelectedItems.Count;
            for(int iIndex = 0; iIndex < iCount && !namefound; iIndex ++)
            {
                ListViewItem oItem = m_oLstVArchiveList.SelectedItems[iIndex];
                if (oItem != null && oItem.Tag != null && oItem.Tag is MultiSequenz)
                {
                    namefound = true;
                    if (PlugInModule != null && PlugInModule.MultiSequenzArchive != null)
                    {
                        PlugInModule.MultiSequenzArchive.SelectedMultiSequenz = (MultiSequenz)oItem.Tag;
                        PlugInModule.TabCtrl_Manager.SelectPage((MultiSequenz)oItem.Tag);
                    }
                }
            }
        }

        /// <summary>
        /// Preferences -> Load
        /// </summary>
        public override void LoadPreferences(string strFamilyPath)
        {
            // Column widths come from the module's preferences; without a module or preferences
            // the widths stay as they are.
            if (m_oPlugInModule == null)
                return;

            Preferences oPrefs = m_oPlugInModule.Preferences;
            if (oPrefs != null)
            {
                m_oColRecordName.Width = oPrefs.Record_ArchiveCtrl_ColRecordName_Width;
                m_oColStart.Width = oPrefs.Record_ArchiveCtrl_ColStart_Width;
                m_oColStop.Width = oPrefs.Record_ArchiveCtrl_ColStop_Width;
                m_oColRemarks.Width = oPrefs.Record_ArchiveCtrl_ColRemarks_Width;
            }
        }

        /// <summary>
        /// Preferences -> Save
        /// </summary>
        public override void SavePreferences(string strFamilyPath)
        {
            if (m_oPlugInModule == null)
                return;

            // Counterpart of LoadPreferences: writes the current column widths into the module's
            // preferences object.
            Preferences oPrefs = m_oPlugInModule.Preferences;
            if (oPrefs != null)
            {
                oPrefs.Record_ArchiveCtrl_ColRecordName_Width = m_oColRecordName.Width;
                oPrefs.Record_ArchiveCtrl_ColStart_Width = m_oColStart.Width;
                oPrefs.Record_ArchiveCtrl_ColStop_Width = m_oColStop.Width;
                oPrefs.Record_ArchiveCtrl_ColRemarks_Width = m_oColRemarks.Width;
            }
        }

		private void m_oLstVArchiveList_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// The Delete key, when not already handled, asks the same confirmation as the toolbar
			// and then removes the selected archives from last to first through DeleteArchive.
			if (e != null && !e.Handled && e.KeyCode == Keys.Delete)
			{
				if (DialogResult.Yes == MessageBox.Show(this,
														PlugInModule.Translate("Record_ArchiveCtrl" + "." + "DlgText1", "Aufnahme(n) wirklich löschen ?"),
														PlugInModule.Translate("Record_ArchiveCtrl" + "." + "DlgTitle1", "Aufnahme(n) löschen"),
														MessageBoxButtons.YesNo))
				{
					int iCount = m_oLstVArchiveList.SelectedItems.Count - 1;
                    for (int iIndex = iCount; iIndex >= 0; iIndex--)
                    {
                        ListViewItem oItem = m_oLstVArchiveList.SelectedItems[iIndex];
                        if (oItem != null && oItem.Tag != null && oItem.Tag is MultiSequenz)
                            DeleteArchive((MultiSequenz)oItem.Tag);
                    }
				}
			}
		}
	}
}
