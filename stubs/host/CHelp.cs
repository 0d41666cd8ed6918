// Stand-in for the host configuration tool's type Zallevia.Common.HelpSupport.CHelp, which cannot be had.
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using Zallevia.Common.HelpSupport.Help;
using Zallevia.FCT.Host;

namespace Zallevia.Common.HelpSupport
{
	/// <summary>
	/// Context help: F1 on a control opens the help file named after the control (or after the
	/// nearest parent that has one) from the help folder; F1 in a tree view opens the file named
	/// after the selected tree node. Files are looked up as &lt;folder&gt;\&lt;language&gt;\&lt;name&gt;.htm(l),
	/// then &lt;folder&gt;\&lt;name&gt;.htm(l). Without a file F1 does nothing. The real tool's help table
	/// (XML) is not read.
	/// </summary>
	public class CHelp
	{
		private string	m_strHelpFolder = "";
		private string	m_strLanguage = "DE";

		public CHelp(string strHelpXmlFile, string strHelpFolder)
		{
			m_strHelpFolder = CHostPath.Local(strHelpFolder);
		}

		public void SetNationalLanguage(string strLanguage)
		{
			if ((strLanguage != null) && (strLanguage.Length > 0)) m_strLanguage = strLanguage;
		}

		/// <summary>A control together with all its child controls, or a tree node.</summary>
		public void AddHelpSupport(object oObject)
		{
			if (oObject is CTreeNode) AddHelpSupport((CTreeNode)oObject);
			else if (oObject is Control)
			{
				Control oControl = (Control)oObject;
				AddHelpSupport(oControl);
				foreach (Control oChild in oControl.Controls) AddHelpSupport((object)oChild);
			}
		}

		public void AddHelpSupport(Control oControl)
		{
			if (oControl == null) return;
			oControl.HelpRequested -= new HelpEventHandler(OnHelpRequested);
			oControl.HelpRequested += new HelpEventHandler(OnHelpRequested);
		}

		/// <summary>The node's tree view gets help support; the node's Name is its help topic.</summary>
		public void AddHelpSupport(CTreeNode oTreeNode)
		{
			if ((oTreeNode != null) && (oTreeNode.TreeView != null)) AddHelpSupport(oTreeNode.TreeView);
		}

		private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
		{
			string strFile = null;
			TreeView oTreeView = sender as TreeView;
			if (oTreeView != null)
				for (TreeNode oNode = oTreeView.SelectedNode; (oNode != null) && (strFile == null); oNode = oNode.Parent)
					strFile = FindHelpFile(oNode.Name);
			for (Control oControl = sender as Control; (oControl != null) && (strFile == null); oControl = oControl.Parent)
				strFile = FindHelpFile(oControl.Name);
			if (strFile == null) return;
			try
			{
				Process.Start(Path.GetFullPath(strFile));
				hlpevent.Handled = true;
			}
			catch (Exception ex) { Trace.WriteLine("CHelp: cannot show help file " + strFile + ": " + ex.Message); }
		}

		private string FindHelpFile(string strTopic)
		{
			if ((strTopic == null) || (strTopic.Length == 0) || (m_strHelpFolder == null) || (m_strHelpFolder.Length == 0)) return null;
			string[] astrCandidates = new string[] {
				Path.Combine(Path.Combine(m_strHelpFolder, m_strLanguage), strTopic + ".htm"),
				Path.Combine(Path.Combine(m_strHelpFolder, m_strLanguage), strTopic + ".html"),
				Path.Combine(m_strHelpFolder, strTopic + ".htm"),
				Path.Combine(m_strHelpFolder, strTopic + ".html") };
			foreach (string strCandidate in astrCandidates)
				if (File.Exists(strCandidate)) return strCandidate;
			return null;
		}
	}
}
