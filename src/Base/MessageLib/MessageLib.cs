namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base.MessageLib
{
	/// <summary>
	/// eRecordCtrl_RecordStatus.cs imports this namespace and takes no type from it; it holds none.
	/// </summary>
	internal class CMessageLibNamespace
	{
	}
}
