/*
 * Extends the base packet into a "FILEXC" file exchange whose packets carry a path type, a flag,
 * an operation code and the device file name, and, for sends, file content. With
 * LocalFile_FileMode set to Open, GetSendData first loads the local file into the payload. With
 * Append, Create or CreateNew, SetData_FromResponse writes the received payload into the local
 * file after parsing. The constructor leaves the mode at its default of 0, which matches none of
 * the named FileMode values, so neither file step runs until it is assigned. The base send and
 * async methods reach these overrides through virtual calls.
 */
using System;
using System.IO;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
	
	/// <summary>
	/// Mehrschichtigen Paketes für den DeviceManager
	/// </summary>
	public class DeviceManager_DataPackage_File : DeviceManager_DataPackage
	{

		#region Private Attributes

		/// <summary>
		/// Written as four-byte integers after the header in both packet kinds, and replaced from a
		/// parsed reply.
		/// </summary>
		protected int m_iDeviceFilePathType;
		protected string m_strDeviceFile;
		protected int m_iDeviceFileFileFlag;
		/// <summary>
		/// Stored and exposed through FileFlag_CheckDate; neither packet builder writes it.
		/// </summary>
		protected DateTime m_oFileFlag_CheckDate;
		protected int m_iDeviceFileFileOperation;
		protected System.IO.FileInfo m_oLocalFile;// Lokales Datei
		/// <summary>
		/// Selects the local file step: Open reads before sending, while Append, Create and
		/// CreateNew write after a reply.
		/// </summary>
		protected System.IO.FileMode m_eLocalFile_FileMode;

		#endregion

		#region Constructor
		/// <summary>
		/// Passes "FILEXC", so the names become "-DFILEXC" and "-UFILEXC".
		/// </summary>
		public DeviceManager_DataPackage_File(System.IO.FileInfo oLocalFile, int iDeviceFilePathType, string strDeviceFile,
			int iDeviceFileFileFlag, DateTime oFileFlag_CheckDate, int iDeviceFileFileOperation)
			: base("FILEXC")
		{
			m_oLocalFile = oLocalFile;
			m_iDeviceFilePathType = iDeviceFilePathType;
			m_strDeviceFile = strDeviceFile;
			m_iDeviceFileFileFlag = iDeviceFileFileFlag;
			m_oFileFlag_CheckDate = oFileFlag_CheckDate;
			m_iDeviceFileFileOperation = iDeviceFileFileOperation;
		}
		#endregion


        #region Property

        public int DeviceFilePathType
		{
			get
			{
				return m_iDeviceFilePathType;
			}
			set
			{
				m_iDeviceFilePathType = value;
			}
		}
		public string DeviceFile
		{
			get
			{
				return m_strDeviceFile;
			}
			set
			{
				m_strDeviceFile = value;
			}
		}

		public int DeviceFileFileFlag
		{
			get
			{
				return m_iDeviceFileFileFlag;
			}
			set
			{
				m_iDeviceFileFileFlag = value;
			}
		}

		public DateTime FileFlag_CheckDate
		{
			get
			{
				return m_oFileFlag_CheckDate;
			}
			set
			{
				m_oFileFlag_CheckDate = value;
			}
		}

		public int DeviceFileFileOperation
		{
			get
			{
				return m_iDeviceFileFileOperation;
			}
			set
			{
				m_iDeviceFileFileOperation = value;
			}
		}

		public System.IO.FileInfo LocalFile
		{
			get
			{
				return m_oLocalFile;
			}
			set
			{
				m_oLocalFile = value;
			}
		}

		public System.IO.FileMode LocalFile_FileMode
		{
			get
			{
				return m_eLocalFile_FileMode;
			}
			set
			{
				m_eLocalFile_FileMode = value;
			}
		}

		#endregion

		#region Private Methoden ICommunicationPackage

		/// <summary>
		/// Erstellen eines Protokollpaketes
		/// </summary>
		public override byte[] GetSendData()
		{
			// Only in Open mode is the payload replaced by the file content; otherwise the current
			// m_baData is sent. A missing file, an unreadable stream or a short read returns null
			// instead of a packet.
			if( m_eLocalFile_FileMode == FileMode.Open)
			{
				if( m_oLocalFile==null)
					return null;
		
				if( !m_oLocalFile.Exists)
					return null;

				using( FileStream oFileStream = m_oLocalFile.OpenRead() )
				{
					if( !oFileStream.CanRead )
						return null;

					m_baData = new byte[oFileStream.Length];
					// A single Read may return fewer bytes than asked; that case returns null
					// rather than sending a partial file.
					if( oFileStream.Length != oFileStream.Read(m_baData, 0, (int)oFileStream.Length))
						return null;
				}
			}

			// ASCII encoding turns non-ASCII chars into '?'. An empty name returns null, and a
			// null name throws.
			byte[] caDeviceFileName = System.Text.ASCIIEncoding.ASCII.GetBytes( m_strDeviceFile.ToCharArray() );

			if( caDeviceFileName.Length == 0 )
				return null;
			
			// Example: a 5-byte name and 100 data bytes give 42 + 5 + 4 + 100 + 4 = 155 bytes.
			// That is the 26-byte header, four uint fields of 16 bytes, the name, the data length,
			// the data and the trailer.
			uint uiLen = 42+(uint)caDeviceFileName.Length+4 + (uint)m_baData.Length + 4; //Headergröße + Datenlänge
			
			byte []caSendData = new byte[uiLen];


			System.IO.MemoryStream oMemoryStream = null;
			System.IO.BinaryWriter oBinaryWriter = null;

			oMemoryStream = new System.IO.MemoryStream(caSendData, 0, caSendData.Length);
			oBinaryWriter = new BinaryWriter(oMemoryStream);

			for( int i=0; i<8; i++)
			{
				if( m_strCommandName_Send.Length>i )
					oBinaryWriter.Write( (byte)m_strCommandName_Send[i] );
				else
					oBinaryWriter.Write( (byte)'_' );
			}
			oBinaryWriter.Write( (ushort)0 );						
			oBinaryWriter.Write( (ushort)1 );						
			oBinaryWriter.Write( m_usiVersionSend );						
			oBinaryWriter.Write( m_usiHeaderDataSend );						
			oBinaryWriter.Write( m_caEmpty );	
			// Like GetRequestData and the base class, the length field excludes the 26-byte header.
			oBinaryWriter.Write( uiLen - 26 );		

			//Daten
			oBinaryWriter.Write( (uint)m_iDeviceFilePathType );						
			// The ints are written as uint; the bytes are the same as the int writes in
			// GetRequestData.
			oBinaryWriter.Write( (uint)m_iDeviceFileFileFlag );						
			oBinaryWriter.Write( (uint)m_iDeviceFileFileOperation );					
			oBinaryWriter.Write( (uint)caDeviceFileName.Length );	
			oBinaryWriter.Write( caDeviceFileName );

			// This length counts only the payload, unlike the header's length field.
			oBinaryWriter.Write( (uint)m_baData.Length );	
			oBinaryWriter.Write( m_baData );						

			oBinaryWriter.Write( (uint)0 );
			oBinaryWriter.Close();
			oMemoryStream.Close();


			return caSendData;
		}


		/// <summary>
		/// Erstellen eines Anforderungspaketes
		/// </summary>
		public override byte[] GetRequestData()
		{


			byte[] caDeviceFileName = System.Text.ASCIIEncoding.ASCII.GetBytes( m_strDeviceFile.ToCharArray() );

			if( caDeviceFileName.Length == 0 )
				return null;

			// 16 bytes for path type, flag, operation and name length, plus the name, a zero data
			// length and the trailer. For example, a 5-byte name gives 29 and a 55-byte packet.
			uint uiLen = 16 + (uint)caDeviceFileName.Length + 4 + 4; //Headergröße + Dateiname + Länge des Dateinames + Protokollabschluss

			byte []caRequestData = new byte[26+uiLen];

			System.IO.MemoryStream oMemoryStream = null;
			System.IO.BinaryWriter oBinaryWriter = null;

			oMemoryStream = new System.IO.MemoryStream(caRequestData, 0, caRequestData.Length);
			oBinaryWriter = new BinaryWriter(oMemoryStream);

			for( int i=0; i<8; i++)
			{
				if( m_strCommandName_Request.Length>i )
					oBinaryWriter.Write( (byte)m_strCommandName_Request[i] );
				else
					oBinaryWriter.Write( (byte)'_' );
			}
			oBinaryWriter.Write( (ushort)0 );						
			oBinaryWriter.Write( (ushort)1 );						
			oBinaryWriter.Write( m_usiVersionSend );						
			oBinaryWriter.Write( m_usiHeaderDataSend );						
			oBinaryWriter.Write( m_caEmpty );	
			oBinaryWriter.Write( uiLen );		

			//Daten
			oBinaryWriter.Write( (int)m_iDeviceFilePathType );
			oBinaryWriter.Write( (int)m_iDeviceFileFileFlag );
			oBinaryWriter.Write( (int)m_iDeviceFileFileOperation );
			oBinaryWriter.Write( caDeviceFileName.Length );
			oBinaryWriter.Write( caDeviceFileName );
			oBinaryWriter.Write( (int)0 );	// Länge im Anfordern immer 0

			oBinaryWriter.Write( (uint)0 );						
			oBinaryWriter.Close();
			oMemoryStream.Close();

		
			return caRequestData;
		}


		/// <summary>
		/// Einlesen der empfangenen Daten in das Datenpaket
		/// </summary>
		public override bool SetData_FromResponse( byte [] baReceivedData)
		{
			if( baReceivedData == null )
				return false;

			if( baReceivedData.Length<2 )
				return false;
			
			if( baReceivedData.Length == 2 )
			{
				m_caErrorReply = new byte[2];
				baReceivedData.CopyTo( m_caErrorReply,0 );

				if( baReceivedData[0] == 0 && baReceivedData[1] == 0 )
					return true;
				else
					return false;
			}
			else
			{
				m_caErrorReply = new byte[2];
				m_caErrorReply[0]= 0;
				m_caErrorReply[1]= 0;
				// Same size split as the base class, but no request name is adopted here, so an
				// empty m_strCommandName_Request can never match the 8 chars read.
				if( baReceivedData.Length<=22)
					return false;

				string strCommandName="";

				MemoryStream oMemoryStream=null;
				BinaryReader oBinaryReader=null;
		
				oMemoryStream = new MemoryStream(baReceivedData, 0, baReceivedData.Length);
				oBinaryReader = new BinaryReader(oMemoryStream);

				strCommandName="";
				for( int i=0; i<8; i++)
				{
					strCommandName+= (char)oBinaryReader.ReadByte();
				}

				if( strCommandName!=m_strCommandName_Request )
				{
					oBinaryReader.Close();
					oMemoryStream.Close();
					return false;
				}

				oBinaryReader.ReadInt16();			
				oBinaryReader.ReadInt16();		
				m_usiVersionReceived = oBinaryReader.ReadUInt16();			
				m_usiHeaderDataReceived = oBinaryReader.ReadUInt16();		
				m_caEmpty = new byte[6];
				for( int i=0; i<6;i++ )	
					m_caEmpty[i] = oBinaryReader.ReadByte();			
				uint uiDataLen = oBinaryReader.ReadUInt32();

				//Daten
				if( uiDataLen>=20 )
				{
					m_iDeviceFilePathType = oBinaryReader.ReadInt32();
					m_iDeviceFileFileFlag = oBinaryReader.ReadInt32();
					m_iDeviceFileFileOperation = oBinaryReader.ReadInt32();
					int iLen = oBinaryReader.ReadInt32();
					// ReadBytes returns fewer bytes at the end of the reply. The name is taken
					// only when all iLen bytes arrived and iLen is positive, and it stops at the
					// first zero byte. A negative iLen makes ReadBytes throw.
					byte [] caFile = oBinaryReader.ReadBytes(iLen);
					if( caFile.Length>=iLen && iLen>0 )
					{
						m_strDeviceFile = "";
				bool bHasFinished = false;
				for( int i=0; i<caFile.Length && !bHasFinished ; i++)
							if( caFile[i] != 0 )
								m_strDeviceFile +=(char)caFile[i];
							else
								bHasFinished = true;
					}	
					// This length counts only the payload; a length past the end of the reply
					// yields a shorter m_baData.
					iLen = oBinaryReader.ReadInt32();
					m_baData = oBinaryReader.ReadBytes((int)iLen);
				}
					
				
				oBinaryReader.Close();
				oMemoryStream.Close();

				// In the write modes the payload goes to the local file after parsing. With no
				// local file or on any I/O exception the method returns false, even though the
				// header was parsed.
				if( m_eLocalFile_FileMode == System.IO.FileMode.Append
					|| m_eLocalFile_FileMode == System.IO.FileMode.Create
					|| m_eLocalFile_FileMode == System.IO.FileMode.CreateNew )
				{
					if( m_oLocalFile==null)
						return false;
		
					try
					{
						System.IO.FileStream oFileStream = m_oLocalFile.Open(m_eLocalFile_FileMode, System.IO.FileAccess.Write);

						if( !oFileStream.CanWrite )
							return false;

						oFileStream.Write(m_baData, 0, m_baData.Length);
						oFileStream.Flush();
						oFileStream.Close();
						oFileStream = null;
					}
					catch( Exception)
					{
						return false;
					}

				}
				return true;
			}
		}

		#endregion
		#region Funktionen direkt auf IDevice_Communicator
		
		/// <summary>
		/// Anforderung eines Paketes
		/// </summary>
		/// <returns>true, wenn die Daten erfolgreich angefordert wurden</returns>
		public override bool RequestPackage( Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_Communicator itfDevice_Communicator)
		{	
			// Same flow as the base RequestPackage: preset {1,0}, cleared on a non-null reply,
			// with the final status and result coming from the overridden SetData_FromResponse,
			// which may also write the local file.
			m_caErrorReply[0] = 1;
			m_caErrorReply[1] = 0;

			if( itfDevice_Communicator == null )
				return false;

			byte [] caResponse = null;
			// Exceptions from building or sending the request reach the caller.
			try
			{
				caResponse = itfDevice_Communicator.RequestData(GetRequestData());
			}
			catch( Exception ex)
			{
				throw ex;
			}
			if( caResponse == null)
				return false;

			
				m_caErrorReply[0] = 0;
				m_caErrorReply[1] = 0;

			
			return SetData_FromResponse(caResponse);
		}

		#endregion
	}
}
