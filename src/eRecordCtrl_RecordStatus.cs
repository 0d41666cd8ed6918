using System.Windows.Forms;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Base;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Interfaces;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Base.MessageLib;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M
{
	//--------------------------------------------------------
	public enum eRecordCtrl_RecordStatus
	{
		/// <summary>0 = Inactive</summary>
		Inactive							= 0,

		/// <summary>1 = Initialize Record</summary>
		InitializeRecord					= 1,
		/// <summary>
		/// Each error value is the negative of the step that failed, for example -3 for StartRecord
		/// = 3.
		/// </summary>
		Error_InitializeRecord				= -1,

		/// <summary>2 = Wait for answer from Record Initialize</summary>
		Wait_RecordInitialized				= 2,

		/// <summary>3 = Start Record</summary>
		StartRecord							= 3,
		Error_StartRecord					= -3,

		/// <summary>4 = Wait for answer from Start recording</summary>
		Wait_RecordRecorded					= 4,

		/// <summary>5 = Wait for answer from Stop recording</summary>
		Wait_RecordStopped					= 5,

		/// <summary>6 = Wait for data status</summary>
		WaitDataStatus						= 6,

		/// <summary>7 = Download Record</summary>
		DownloadRecord						= 7,
		Error_DownloadRecord				= -7,

		/// <summary>8 = Wait for answer from Record Download</summary>
		Wait_RecordDownloaded				= 8,


		/// <summary>9 = Archivate Record</summary>
		ArchivateRecord						= 9,
		Error_ArchivateRecord				= -9,

		/// <summary>10 = Wait for answer from Record Archivate</summary>
		Wait_RecordArchivated				= 10,


		/// <summary>11 = Abort Record</summary>
		AbortRecord							= 11,
		/// <summary>
		/// Wait states have no error counterpart. Only the action steps 1, 3, 7, 9 and 11 do.
		/// </summary>
		Error_AbortRecord					= -11,
	}
}
