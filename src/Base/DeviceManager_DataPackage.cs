/*
 * Builds and parses the little-endian binary packets exchanged with a device communicator, and
 * runs synchronous or asynchronous send and request exchanges with it. Every packet starts with a
 * 26-byte header and ends in a zero uint trailer. The header holds an 8-byte command name padded
 * with '_', the fixed ushorts 0 and 1, the version, the header data, the 6-byte m_caEmpty block
 * and a uint length. Send packets carry m_baData, while request packets carry no payload. Replies
 * go through SetData_FromResponse: a 2-byte reply is a status kept in m_caErrorReply, and a longer
 * one is parsed as a full packet. The async paths pass this object to the communicator; when a
 * *_Ready_Raise method is called, a background thread finishes the exchange and raises the
 * matching ready event.
 */
using System;
using System.IO;
using System.Text;
using System.Net;
using System.Threading;
using System.Diagnostics;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Zusammenfassung für DeviceManager_DataPackage.
	/// </summary> 
	public class DeviceManager_DataPackage: Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.ICommunicationPackage
	{
		#region Private Attributes
	        
		/// <summary>
		/// The send name starts with "-D" and the request name with "-U". Only the first 8
		/// characters go into a packet, and shorter names are padded with '_'.
		/// </summary>
		protected string m_strCommandName_Send;
		protected string m_strCommandName_Request;
		
		/// <summary>
		/// Version_Send goes into both send and request headers. Version_Received is filled only by
		/// SetData_FromResponse.
		/// </summary>
		protected ushort m_usiVersionSend;		
		protected ushort m_usiVersionReceived;		
	
		/// <summary>
		/// Same split as the version fields: the send value goes into every outgoing header, and
		/// the received value comes from a parsed reply.
		/// </summary>
		protected ushort m_usiHeaderDataSend;
		protected ushort m_usiHeaderDataReceived;
				
		/// <summary>
		/// Set and read only through ReceivedFrom; no method in this class uses it.
		/// </summary>
		protected IPEndPoint m_IPEndPoint_ReceivedFrom;
		/// <summary>
		/// Handler list behind the SendPackageAsync_Ready event. It is invoked from the worker
		/// thread, not from SendPackageAsync_Ready_Raise itself.
		/// </summary>
		private Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.SendPackageAsync_ReadyEventHandler SendPackageAsync_Ready_Event;
		/// <summary>
		/// Sender and arguments of the latest SendPackageAsync_Ready_Raise call. They are kept in
		/// fields because the ThreadStart worker takes no parameters, and a second call before the
		/// worker reads them replaces them.
		/// </summary>
		protected System.Object m_oSendPackageAsync_Ready_Sender;
		protected Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.SendPackageAsync_Ready_EventArgs m_oSendPackageAsync_Ready_EventArgs;

		private Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.RequestPackageAsync_ReadyEventHandler RequestPackageAsync_Ready_Event;
		protected System.Object m_oRequestPackageAsync_Ready_Sender;
		protected Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.RequestPackageAsync_Ready_EventArgs m_oRequestPackageAsync_Ready_EventArgs;
		#endregion
		
		#region Internal Memory
		
		/// <summary>
		/// Six header bytes, copied as they are into every outgoing header and replaced from each
		/// parsed reply. The array must stay 6 bytes long. A longer array overruns the fixed-size
		/// buffers, which cannot grow, so the write throws. A shorter array shifts the later header
		/// fields.
		/// </summary>
		protected byte[] m_caEmpty = new byte[6];
		
		/// <summary>
		/// Two-byte status of the last exchange, where {0,0} means success. The synchronous calls
		/// preset {1,0}, so a call that ends before any usable reply leaves a nonzero status.
		/// </summary>
		protected byte[] m_caErrorReply = new byte[2];

		/// <summary>
		/// Payload of send packets and of parsed replies. It is empty by default, so a default send
		/// packet is 30 bytes.
		/// </summary>
		protected byte[] m_baData = new byte[0];

		#endregion
		
		/// <summary>
		/// With "FILEXC" this gives the request name "-UFILEXC" and the send name "-DFILEXC", which
		/// fill the 8-byte name field exactly.
		/// </summary>
		public DeviceManager_DataPackage( string strPackageName )
		{//Konstruktor			
			m_strCommandName_Request = "-U" + strPackageName;
			m_strCommandName_Send = "-D" + strPackageName;
			m_usiVersionSend = 0;
			m_usiVersionReceived = 0;
			m_usiHeaderDataSend = 0;
			m_usiHeaderDataReceived = 0;
			
			m_caErrorReply[0]= 0;
			m_caErrorReply[1]= 0;
		}
		/// <summary>
		/// Leaves both names empty. Packets then carry "________", and SetData_FromResponse adopts
		/// the command name of the first parsed reply as the request name.
		/// </summary>
		public DeviceManager_DataPackage( )
		{//Konstruktor
			m_strCommandName_Request = "";
			m_strCommandName_Send = "";
			m_usiVersionSend = 0;
			m_usiVersionReceived = 0;
			m_usiHeaderDataSend = 0;
			m_usiHeaderDataReceived = 0;
			
			m_caErrorReply[0]= 0;
			m_caErrorReply[1]= 0;
		}		

        #region Private Methoden ICommunicationPackage

		/// <summary>
		/// Erstellen eines Protokollpaketes
		/// </summary>
		public virtual byte[] GetSendData()
		{
            // Size is the 26-byte header plus the payload plus the 4-byte zero trailer; for
            // example, 10 data bytes give 40 bytes.
            uint uiLen = 26 + (uint)m_baData.Length + 4; //Headergröße + Datenlänge
			
			byte []caSendData = new byte[uiLen];


			System.IO.MemoryStream oMemoryStream = null;
			System.IO.BinaryWriter oBinaryWriter = null;

			// The stream wraps the fixed array and cannot grow, so the writes must add up to
			// exactly uiLen bytes.
			oMemoryStream = new System.IO.MemoryStream(caSendData, 0, caSendData.Length);
			oBinaryWriter = new BinaryWriter(oMemoryStream);

			// The name is cut or padded to 8 bytes, and each char is cast to a byte, keeping only
			// its low 8 bits.
			for( int i=0; i<8; i++)
			{
				if( m_strCommandName_Send.Length>i )
					oBinaryWriter.Write( (byte)m_strCommandName_Send[i] );
				else
					oBinaryWriter.Write( (byte)'_' );
			}			
			// Two constant ushorts that SetData_FromResponse skips without checking.
			oBinaryWriter.Write( (ushort)0 );						
			oBinaryWriter.Write( (ushort)1 );						
			oBinaryWriter.Write( m_usiVersionSend );						
			oBinaryWriter.Write( m_usiHeaderDataSend );						
			oBinaryWriter.Write( m_caEmpty );						
			// The length counts the payload plus the trailer but not the header: 10 data bytes
			// write 14, and the packet ends at 26 + 14 = 40.
			oBinaryWriter.Write( (uint)(m_baData.Length+4) );						
			oBinaryWriter.Write( m_baData );						
			oBinaryWriter.Write( (uint)0 );

			oBinaryWriter.Close();
			oMemoryStream.Close();


			return caSendData;
		}


		/// <summary>
		/// Erstellen eines Anforderungspaketes
		/// </summary>
		public virtual byte[] GetRequestData()
		{

			// A request has no payload, so the length field covers only the 4-byte trailer and the
			// packet is 30 bytes.
			uint uiLen = 4;//Datenlänge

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
			oBinaryWriter.Write( (uint)0 );

			oBinaryWriter.Close();
			oMemoryStream.Close();

		
			return caRequestData;
		}


		/// <summary>
		/// Einlesen der empfangenen Daten in das Datenpaket
		/// </summary>
		public virtual bool SetData_FromResponse( byte [] baReceivedData)
		{
			// Three outcomes by size: fewer than 2 bytes fails, exactly 2 bytes is a status reply,
			// and anything longer is parsed as a packet.
			if( baReceivedData == null )
				return false;

			if( baReceivedData.Length<2 )
				return false;
			
			if( baReceivedData.Length == 2 )
			{
				// A fresh array is stored, so ErrorReply does not share the caller's buffer. {0,0}
				// returns true and any other pair returns false.
				m_caErrorReply = new byte[2];
				baReceivedData.CopyTo( m_caErrorReply,0 );

				if( baReceivedData[0] == 0 && baReceivedData[1] == 0 )
					return true;
				else
					return false;
			}
			else
			{
				// A packet-sized reply resets the status to {0,0} before parsing, whether or not
				// the name then matches.
				m_caErrorReply = new byte[2];
				m_caErrorReply[0]= 0;
				m_caErrorReply[1]= 0;
				if( baReceivedData.Length>22)
				{
					string strCommandName="";
					System.IO.MemoryStream oMemoryStream;
					System.IO.BinaryReader oBinaryReader;
					
					oMemoryStream = new System.IO.MemoryStream(baReceivedData, 0, baReceivedData.Length);
					oBinaryReader = new BinaryReader(oMemoryStream);
					
					strCommandName="";
					for( int i=0; i<8; i++)
					{
						// Bytes map one-to-one to chars, and the comparison is exact, including
						// the '_' padding. For example, a request name "-UABC" never matches the
						// padded "-UABC___".
						strCommandName+= (char)oBinaryReader.ReadByte();
					}

					// With no request name set, as after the parameterless constructor, the first
					// reply's name is adopted and so matches.
					if( m_strCommandName_Request == null || m_strCommandName_Request.Length==0 )
						m_strCommandName_Request = strCommandName;
			
					if( strCommandName==m_strCommandName_Request )
					{//testen, ob der Service anwortet

						// Skips the two ushorts that the packet builders write as 0 and 1.
						oBinaryReader.ReadInt16();			
						oBinaryReader.ReadInt16();		
						m_usiVersionReceived = oBinaryReader.ReadUInt16();			
						m_usiHeaderDataReceived = oBinaryReader.ReadUInt16();		
						m_caEmpty = new byte[6];
						for( int i=0; i<6;i++ )	
							m_caEmpty[i] = oBinaryReader.ReadByte();			
						// The length includes the 4-byte trailer, so 4 or less means no payload
						// and m_baData keeps its previous content.
						uint uiDataLen = oBinaryReader.ReadUInt32();

						if( uiDataLen>4 )
						{
							// Lengths of Int32.MaxValue or more throw. Below that, ReadBytes
							// returns at most the bytes left in the reply, so an oversized length
							// field yields a shorter m_baData.
							if( uiDataLen < Int32.MaxValue)
								m_baData = oBinaryReader.ReadBytes( (int)uiDataLen-4 );
							else
								throw new Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.DeviceCommunicationException( null, "Fehler in bSetData_FromResponse, Paketgröße überschritten", null );
						}

						oBinaryReader.Close();
						oMemoryStream.Close();
						return true;
					}

					oBinaryReader.Close();
					oMemoryStream.Close();
				}
				
				// Reached on a name mismatch or for a reply of 3 to 22 bytes.
				return false;
			}
		}

		#endregion


		#region Funktionen direkt auf IDevice_Communicator
		
		/// <summary>
		/// Senden eines Paketes
		/// </summary>
		/// <returns>true, wenn das Paket erfolgreich versendet wurde</returns>
		public virtual bool SendPackage( Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_Communicator itfDevice_Communicator)
		{	
			// Preset failure status. It stays {1,0} when the communicator is null or returns null
			// or a reply that is not 2 bytes. These writes go into the existing array, so an array
			// obtained earlier from ErrorReply changes too.
			m_caErrorReply[0] = 1;
			m_caErrorReply[1] = 0;

			if( itfDevice_Communicator == null )
				return false;

			byte [] caResponse = null;

			caResponse = itfDevice_Communicator.SendData(GetSendData());
			
			if( caResponse == null)
				return false;

			// Only a 2-byte status is accepted as the answer to a send; a longer reply is not
			// parsed here.
			if( caResponse.Length!= 2 )
				return false;

			// Keeps the communicator's own array, not a copy.
			m_caErrorReply = caResponse;

			if( caResponse[0]==0 && caResponse[1]==0)
				return true;

			return false;
		}

		/// <summary>
		/// Senden eines Paketes
		/// </summary>
		/// <returns>true, wenn die Daten verschickt werden</returns>
		public virtual bool SendPackageAsync( Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_Communicator itfDevice_Communicator)

		{
			if( itfDevice_Communicator == null )
				return false;

			// Starts only when the communicator reports Idle; otherwise returns false without
			// building a packet.
			if( itfDevice_Communicator.Status != Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.eDevice_CommunicatorStatus.Idle )
				return false;

			try 
			{

				// Passes this package along with the packet bytes. A false result from the
				// communicator returns false. Any exception, including one from GetSendData, is
				// rethrown wrapped in DeviceCommunicationException.
				if( !itfDevice_Communicator.BeginnSendDataAsync( this, GetSendData( ) ) )
					return false;

			} 
			catch ( Exception e)
			{
				throw new Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.DeviceCommunicationException( null, "bSendPackageAsync konnte nicht übertragen", e );
			}
			
			return true;
		}



		public event Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.SendPackageAsync_ReadyEventHandler SendPackageAsync_Ready
		{
			// Synchronized locks on this instance, so concurrent adds and removes of handlers do
			// not overwrite each other.
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{//Anmeldung am Event 
				SendPackageAsync_Ready_Event += value;
			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{//Abmeldung am Event 
				SendPackageAsync_Ready_Event -= value;
			}
		}

		/// <summary>
		/// Paket versenden ist beendet 
		/// </summary>
		public virtual void SendPackageAsync_Ready_Raise( System.Object sender, Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.SendPackageAsync_Ready_EventArgs e )
		{
		    m_oSendPackageAsync_Ready_Sender = sender;
			m_oSendPackageAsync_Ready_EventArgs = e;

			// Processing runs on a new thread, so the caller of this method returns at once, and
			// IsBackground keeps the thread from holding the process open.
			System.Threading.Thread oThread = new Thread( new ThreadStart ( SendPackageAsync_Ready_Raise_Thread ));

			// Startwerte für Antwort
			oThread.Name = "SendPackageAsync_Ready_Raise_Thread for " + CommandName_Send;
		    
			oThread.IsBackground = true;

			oThread.Start();
		}

		/// <summary>
		/// Thread zur Abarbeitung der Antwort
		/// </summary>
		protected virtual void SendPackageAsync_Ready_Raise_Thread()
		{
		    try
		    {
		        // The parse result is not checked. The event is raised whether or not the reply
		        // matched, and the outcome shows only in ErrorReply and the parsed fields.
		        SetData_FromResponse(m_oSendPackageAsync_Ready_EventArgs.ReceivedData);

				try
				{
					// Any failure while ending the communicator's async operation is swallowed, so
					// the event is still raised.
					if (m_oSendPackageAsync_Ready_Sender is Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_Communicator)
						((Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_Communicator)m_oSendPackageAsync_Ready_Sender).EndSendDataAsync();
				}
				catch
				{}

				// Handlers run on this worker thread, not on the thread that called
				// SendPackageAsync_Ready_Raise.
				if (SendPackageAsync_Ready_Event != null)
					SendPackageAsync_Ready_Event( m_oSendPackageAsync_Ready_Sender, m_oSendPackageAsync_Ready_EventArgs);
		    }
	        catch (ThreadAbortException exc)
		    {
		        // ResetAbort cancels the abort so the thread ends normally. ExceptionState is the
		        // object given to Thread.Abort, traced here as a string.
		        Thread.ResetAbort();
		        Trace.WriteLine((string)exc.ExceptionState);
		    }
		    catch ( Exception ex)
			{
			    throw new Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.DeviceCommunicationException( null, "Fehler in SendPackageAsync_Ready_Raise", ex );
			}
		}




		/// <summary>
		/// Anforderung eines Paketes
		/// </summary>
		/// <returns>true, wenn die Daten erfolgreich angefordert wurden</returns>
		public virtual bool RequestPackage( Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_Communicator itfDevice_Communicator)
		{	

			// Same preset as SendPackage. Here any non-null reply clears the status, and
			// SetData_FromResponse then sets the final status and the result.
			m_caErrorReply[0] = 1;
			m_caErrorReply[1] = 0;

			if( itfDevice_Communicator == null )
				return false;

			byte [] caResponse = null;

			caResponse = itfDevice_Communicator.RequestData(GetRequestData());
			
			if( caResponse == null)
				return false;

			m_caErrorReply[0] = 0;
			m_caErrorReply[1] = 0;

			
			return SetData_FromResponse(caResponse);
		}


		/// <summary>
		/// Anforderung eines Paketes
		/// </summary>
		/// <returns>true, wenn die Daten angefordert werden</returns>
		public virtual bool RequestPackageAsync( Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_Communicator itfDevice_Communicator)
		{
			if( itfDevice_Communicator == null )
				return false;

			// Same Idle check and exception wrapping as SendPackageAsync, but with the request
			// packet.
			if( itfDevice_Communicator.Status != Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.eDevice_CommunicatorStatus.Idle )
				return false;

			try
			{
				if( !itfDevice_Communicator.BeginnRequestDataAsync(this, GetRequestData() ) )
					return false;
			}
			catch ( Exception ex)
			{
				throw new Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.DeviceCommunicationException( null, "bRequestPackageAsync konnte nicht übertragen", ex );
			}
			
			return true;
		}

 


		public event Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.RequestPackageAsync_ReadyEventHandler RequestPackageAsync_Ready
		{
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{//Anmeldung am Event 
				RequestPackageAsync_Ready_Event += value;
			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{//Abmeldung am Event 
				RequestPackageAsync_Ready_Event -=  value;
			}
		}

		/// <summary>
		/// Paket anfordern ist beendet 
		/// </summary>
		public virtual void RequestPackageAsync_Ready_Raise( System.Object sender, Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.RequestPackageAsync_Ready_EventArgs e )
		{
			// Same hand-off as SendPackageAsync_Ready_Raise: the worker reads these fields, not
			// the parameters.
			m_oRequestPackageAsync_Ready_Sender = sender;
			m_oRequestPackageAsync_Ready_EventArgs = e;

			System.Threading.Thread oThread = new Thread( new ThreadStart ( RequestPackageAsync_Ready_Raise_Thread ));

			// Startwerte für Antwort
			oThread.Name = "RequestPackageAsync_Ready_Raise_Thread for " + CommandName_Request;

			oThread.IsBackground = true;

			oThread.Start();
		}

		/// <summary>
		/// Thread zur Abarbeitung der Antwort
		/// </summary>
		protected virtual void RequestPackageAsync_Ready_Raise_Thread()
		{
			try
			{
				// Result unchecked, as in the send worker. A matching full reply fills Data,
				// Version_Received and HeaderData_Received before the handlers run.
				SetData_FromResponse(m_oRequestPackageAsync_Ready_EventArgs.ReceivedData);

				if( m_oRequestPackageAsync_Ready_Sender is Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_Communicator )
				{
					try
					{
						if( m_oRequestPackageAsync_Ready_Sender is Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_Communicator )
							((Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_Communicator)m_oRequestPackageAsync_Ready_Sender).EndRequestDataAsync();
					}
					catch 
					{}
					
				}

				if( RequestPackageAsync_Ready_Event != null )
					RequestPackageAsync_Ready_Event(m_oRequestPackageAsync_Ready_Sender, m_oRequestPackageAsync_Ready_EventArgs);
			}
			catch (ThreadAbortException exc)
			{// Exception wenn Triggern wird bevor der Datenstrom vollständing von der Maschine
				// angekommen ist.
				Thread.ResetAbort();
				Trace.WriteLine((string)exc.ExceptionState);
			}
			catch ( Exception ex)
			{
				throw new Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.DeviceCommunicationException( null, "Fehler in RequestPackageAsync_Ready_Raise", ex );
			}
		}

		#endregion
		
		#region Property

		public virtual string CommandName_Send
		{
			get
			{
				return m_strCommandName_Send;
			}
			set
			{
				m_strCommandName_Send =value;
			}
		}

		public virtual string CommandName_Request
		{
			get
			{
				return m_strCommandName_Request;
			}
			set
			{
				m_strCommandName_Request =value;
			}
		}


		public virtual ushort Version_Send
		{
			get
			{
				return m_usiVersionSend;
			}
			set
			{
				m_usiVersionSend =value;
			}
		}

		/// <summary>
		/// Read-only; set only from a reply whose command name matches.
		/// </summary>
		public virtual ushort Version_Received
		{
			get
			{
				return m_usiVersionReceived;
			}
		}


		public virtual ushort HeaderData_Send
		{
			get
			{
				return m_usiHeaderDataSend;
			}
			set
			{
				m_usiHeaderDataSend =value;
			}
		}

		public virtual ushort HeaderData_Received
		{
			get
			{
				return m_usiHeaderDataReceived;
			}
		}


		public virtual IPEndPoint ReceivedFrom
		{
			get
			{
				return m_IPEndPoint_ReceivedFrom;
			}
			set
			{
				m_IPEndPoint_ReceivedFrom =value;
			}
		}

		public virtual byte[] ErrorReply
		{
			get
			{
				return m_caErrorReply;
			}
			set
			{
				m_caErrorReply = value;
			}
		}

		public virtual byte [] Data
		{
			get
			{
				return m_baData;
			}
			set
			{
				m_baData = value;
			}
		}

		/// <summary>
		/// The getter reads payload bytes up to the first zero byte, one char per byte; for
		/// example, 'O','K',0,'X' gives "OK". The setter ASCII-encodes, turning non-ASCII chars
		/// into '?', adds no zero terminator, and throws NullReferenceException on null.
		/// </summary>
		public string DataAsString
		{
			get
			{
				string strResult = "";

				bool bHasFinished = false;
				for( int i=0; i<m_baData.Length && !bHasFinished ; i++)
					if( m_baData[i] != 0 )
						strResult +=(char)m_baData[i];
					else
						bHasFinished = true;
				
				return strResult;
			}
			set
			{
			    System.Text.ASCIIEncoding enc = new System.Text.ASCIIEncoding();
                m_baData = enc.GetBytes(value.ToCharArray());
			}
		}

		public virtual byte [] Empty
		{
			get
			{
				return m_caEmpty;
			}
			set
			{
				m_caEmpty = value;
			}
		}

		#endregion

	}
}
