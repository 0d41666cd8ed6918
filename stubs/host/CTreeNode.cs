// Stand-in for the host configuration tool's types Zallevia.Common.HelpSupport.Help.CTreeNode and
// CTreeNodeInformationTag, which cannot be had.
using System.Windows.Forms;

namespace Zallevia.Common.HelpSupport.Help
{
	/// <summary>Tree node of the host's tree; its Name is the help topic (see CHelp).</summary>
	public class CTreeNode : TreeNode
	{
		public CTreeNode(string strText, int iImageIndex, int iSelectedImageIndex)
			: base(strText, iImageIndex, iSelectedImageIndex)
		{
		}
	}

	/// <summary>Tag of a tree node: who owns the node and the object it stands for.</summary>
	public class CTreeNodeInformationTag
	{
		public enum eTreeNodeInformation
		{
			ePrivate
		}

		private eTreeNodeInformation	m_eTreeNodeInformation;
		private object					m_oTreeNodeObject;

		public CTreeNodeInformationTag(eTreeNodeInformation eInformation, object oObject)
		{
			m_eTreeNodeInformation = eInformation;
			m_oTreeNodeObject = oObject;
		}

		public eTreeNodeInformation TreeNodeInformation { get { return m_eTreeNodeInformation; } }

		public object TreeNodeObject
		{
			get { return m_oTreeNodeObject; }
			set { m_oTreeNodeObject = value; }
		}
	}
}
