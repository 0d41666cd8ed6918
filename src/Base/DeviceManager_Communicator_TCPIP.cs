/*
 * Sends binary payloads to a device as HTTP POSTs to the "/FCT_MA" path on the configured address
 * and data port, and reads back exactly Content-Length bytes of reply. A mutex lets only one
 * request run at a time. HttpWebRequest_Lock takes the mutex and returns a configured request,
 * TransmitData uses it, and its finally block gives the mutex back through HttpWebRequest_Unlock.
 * Connect, Send_Login, SendPassword, SendReset and DisConnect each build a
 * DeviceManager_CommandPackage with a six-character command name and an optional little-endian
 * body, then pass this object to SendPackage. The shared connected flag is set only by the
 * two-argument constructor and cleared by DisConnect or a failed lock, and the synchronous calls
 * return null or false while it is cleared. The asynchronous members here start nothing and report
 * false.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Threading;
using System.IO;

using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
  public class DeviceManager_Communicator_TCPIP : IDevice_Communicator
  {
    //Member
    private Device_NetworkProperties m_oNetworkProperties = new Device_NetworkProperties();
    private DeviceManager m_oDeviceManager = null;
    /// <summary>
    /// Stays null when the one-argument constructor is used, which makes HttpWebRequest_Lock return
    /// null.
    /// </summary>
    protected Uri m_uriDevice_DataPort = null;
    /// <summary>
    /// Means only that the device URI was built; nothing has talked to the device when it becomes
    /// true.
    /// </summary>
    protected bool m_bIsConnected = false;
    /// <summary>
    /// Copied into every new request's KeepAlive; DisConnect clears it so the LOGOUT request goes
    /// out without keep-alive.
    /// </summary>
    protected bool m_bKeepAlive = true;
    /// <summary>
    /// The thread that acquires it owns it, and only that thread can release it.
    /// </summary>
    private Mutex m_oMutexWebRequest =  new Mutex();
    /// <summary>
    /// Refreshed after the request body is written, after each response chunk is read, and once
    /// more after the response is closed.
    /// </summary>
    protected DateTime m_oLastDataTime = DateTime.Now;

    //Constructure
    public DeviceManager_Communicator_TCPIP(DeviceManager oDeviceManager)
    {
      // With this constructor no URI is ever built, so every transmit returns null and Connect
      // returns false.
      m_bIsConnected = false;

      if (oDeviceManager == null)
        throw new ArgumentNullException("DeviceManager oDeviceManager", "DeviceManager_Communicator_TCPIP(): Contructor was called with null reference");

      m_oDeviceManager = oDeviceManager;
    }
    public DeviceManager_Communicator_TCPIP(DeviceManager oDeviceManager, IDevice_NetworkProperties itfNetworkProperties)
    {
      m_bIsConnected = false;

      if (oDeviceManager == null)
        throw new ArgumentNullException("DeviceManager oDeviceManager", "DeviceManager_Communicator_TCPIP(): Contructor was called with null reference");

      if (itfNetworkProperties == null)
        throw new ArgumentNullException("IDevice_NetworkProperties itfNetworkProperties",
                                        "DeviceManager_Communicator_TCPIP(): Contructor was called with null reference");
      m_oDeviceManager = oDeviceManager;
      m_oNetworkProperties.CopyFrom(itfNetworkProperties);

      Trace.Write("Erstelle Verbindung zu SBO..-M: " + m_oNetworkProperties.GetDisplayName() + "\r\n");

      try
      {
        String strUriPath;
        strUriPath = "http://" + 
                        m_oNetworkProperties.DeviceNetwork_Address + ":" +
                        m_oNetworkProperties.DeviceNetwork_DataPort + "/FCT_MA";

        m_uriDevice_DataPort = new Uri(strUriPath);

        // Set only after Uri parsing succeeds, so a malformed address leaves the object
        // disconnected and the exception goes to the caller.
        m_bIsConnected = true;
      }
      catch (Exception ex)
      {
        Trace.Write("DeviceManager_Communicator_TCPIP new Uri() failed " + ex.Message);
        throw ex;
      }
    }

    //Properties
    public eDevice_CommunicatorStatus Status
    {
      get
      {
        if (m_bIsConnected == false)
          return eDevice_CommunicatorStatus.IsNotConnected;
        else
          return eDevice_CommunicatorStatus.IsConnected;
      }
    }
    public virtual Boolean KeepAlive
    {
      get { return m_bKeepAlive; }
      set { m_bKeepAlive = value; }
    }
    //Synchrone HTTP Kommunikation mit dem Gerät
     public bool IsHttpWebRequest_Locked()
    {
      // A zero wait succeeds only when no other thread holds the mutex, and the mutex is then
      // released at once. True therefore means another thread is busy. Because Mutex is reentrant,
      // the owning thread itself gets false.
      bool internalValue = true;
      
      if( m_oMutexWebRequest.WaitOne(0,false))
      {
        internalValue =false;
        m_oMutexWebRequest.ReleaseMutex();
      }
      return internalValue;
    }

    public HttpWebRequest HttpWebRequest_Lock()
    {
      if (m_bIsConnected == false)
        return null;

      if (m_oNetworkProperties == null || m_uriDevice_DataPort == null)
        return null;

      HttpWebRequest oHttpWebRequest = null;

      try
      {
        // LOCK MUTEX
        if (m_oMutexWebRequest.WaitOne((int)(20 *m_oNetworkProperties.TimeOut), false))
        {
          // Create a request for the URL. 		
          oHttpWebRequest = (HttpWebRequest)WebRequest.Create(m_uriDevice_DataPort);

          //3.Parameter festlegen ->Steuern von Timeout verbindungen
          oHttpWebRequest.KeepAlive = m_bKeepAlive;  				//URL-Verbindung behalten
          // HttpWebRequest.Timeout is in milliseconds, so TimeOut is taken as milliseconds here
          // and in the wait above.
          oHttpWebRequest.Timeout = m_oNetworkProperties.TimeOut;	//Timeout bei Antwort   

          // Embedded Anwendung in der Regel im privaten Netz -> Kein PROXY erforderlich
          if (m_oNetworkProperties.UseProxy == false)
            oHttpWebRequest.Proxy = GlobalProxySelection.GetEmptyWebProxy();			//System Proxy ausblenden

          Trace.Write("Neuer HttpWebRequest (Daten-Verbindung) erfolgreich erstellt\r\n");
        }
        else
        {
          // In this branch the mutex was not acquired and null is returned, so the caller must not
          // unlock.
          Trace.WriteLine("HttpWebRequest_Lock: HttpWebRequest wurde nicht erstellt, da ein anderer Thread " +
                          "die Mutex länger als den Timeout gelockt hat");
        }
      }
      catch (Exception ex)
      {
        // If creating or configuring the request fails, the object is marked disconnected and the
        // mutex is released before the wrapped exception leaves. Later transmits then return null
        // until a new instance is built.
        m_bIsConnected = false;
        HttpWebRequest_Unlock();

 
        throw new DeviceCommunicationException(null, "Cound not get Http WebRequest", ex);
      }
      // On a non-null result the calling thread holds the mutex and must call
      // HttpWebRequest_Unlock from that same thread.
      return oHttpWebRequest;
    }

    public void HttpWebRequest_Unlock()
    {
      //Mutex Unlock
      try
      {
        // ReleaseMutex throws when the calling thread does not own the mutex; that case is only
        // traced.
        m_oMutexWebRequest.ReleaseMutex();
      }
      catch (Exception ex)
      {
        //Ignore this kind of error
        Trace.WriteLine("HttpWebRequest_Unlock: " + ex.Message);
      }
    }

    //Kommunikation mit dem Gerät
    public byte[] SendData(byte[] baSendData)
    {
        // Sending and requesting take the same synchronous path; both return the device's reply
        // bytes or null.
        return TransmitData(baSendData);
        
    }

		public byte[] RequestData(byte[] baRequestData)
		{			
				return TransmitData(baRequestData);
				
		}

    //transmit Data to the device
    protected virtual byte[] TransmitData(byte[] baTransmitData)
    {
      // Null comes back for four cases: not connected, null input, empty input, or the mutex
      // timing out. Once a request exists, failures surface as DeviceCommunicationException
      // instead.
      if (m_bIsConnected == false)
      {
        return null;
      }

      Stream strmRequestData = null;
      Stream strmResponseData = null;
      HttpWebResponse oHttpWebResponse = null;

      if (baTransmitData == null)
      {
        return null;
      }

      int iTransmitDataSize = baTransmitData.GetLength(0);

      if (iTransmitDataSize <= 0)
      {
        return null;
      }

      HttpWebRequest oHttpWebRequest = null;
      try
      {
        oHttpWebRequest = HttpWebRequest_Lock();
        if (oHttpWebRequest == null)
          return null;

        Trace.Write("Transmit Data mit SBO..-M:\r\n");
        
        oHttpWebRequest.Method = "POST";        //HTTP-Protokoll verwenden    
        oHttpWebRequest.ContentType = "application/octet-stream";	//Die Inhalte sind binary Files

        oHttpWebRequest.ContentLength = iTransmitDataSize;

        String strReadData = "";
        for (int i = 0;i< 8 && i < baTransmitData.Length;i++)
            strReadData = strReadData + (char)baTransmitData[i];
        

        //HttpWebRequest --> Stream Objekt
        strmRequestData = oHttpWebRequest.GetRequestStream();

        //Übertrage die Daten zum Server
        strmRequestData.Write(baTransmitData, 0, iTransmitDataSize);	//Übertragen eines Byte-Array
        // Closing the request stream completes the body; GetResponse must come after it.
        strmRequestData.Close();	// Übertragung der Daten beendet

        //Aktualisiere den last CommunicationDataTime
        m_oLastDataTime = DateTime.Now;

        // Server kommers nach Bearbeitung die Antowrt bzw, lese Daten zurück.
        // resultiert in einem Stream-Lesevorgang 
        oHttpWebResponse = (HttpWebResponse)oHttpWebRequest.GetResponse();

        // GetResponse itself throws WebException for HTTP error statuses, and the catch below
        // wraps it. This branch only sees statuses returned normally.
        if (oHttpWebResponse.StatusCode == HttpStatusCode.OK)        //Status Code == 200
        {
          //Content-Length auslesen
          long lResponseLength = oHttpWebResponse.ContentLength;            //Antwort in Array
          //Prepare Byte-Array to recieve
          byte[] baResponseData = new byte[lResponseLength];
          strmResponseData = oHttpWebResponse.GetResponseStream();

          // Content-Length is narrowed to int, so the body must fit in a single int-indexed array.
          int iBytesRemaining = (int)lResponseLength;
          int iOffset = 0;
          const int iBufferSize = 65536;  //64K Buffer-Size
          int iReadCount = 0;

          // Read may return fewer bytes than asked for, so the loop keeps the running offset. For
          // 150000 bytes the requests are for 65536, 65536 and 18928 bytes if each read is filled.
          while (iBytesRemaining > 0)
          {
            if (iBytesRemaining > iBufferSize)
              iReadCount = iBufferSize;
            else
              iReadCount = iBytesRemaining;

            //Lese Daten aus der HttpWebResponse
            int iBytesRead = strmResponseData.Read(baResponseData, iOffset, iReadCount);
            m_oLastDataTime = DateTime.Now;
            // Zero from Read means the stream ended before Content-Length bytes arrived.
            if (iBytesRead == 0)
            {
              throw new DeviceCommunicationException(null, "Transmit Data Response incomplete");
            }
            
            //Datenstream adjustieren um weitere Header-Content zu lesen
            iOffset += iBytesRead;
            iBytesRemaining -= iBytesRead;
          }


          strmResponseData.Close();				// STREAM schließen
          oHttpWebResponse.Close();				// Antwort-Kanal schließen    
          
          m_oLastDataTime = DateTime.Now;

          return baResponseData;
        }
        else
        {
          if (strmResponseData != null)
            strmResponseData.Close();				// STREAM schließen
          oHttpWebResponse.Close();				// Antwort-Kanal schließe
          // Exceptions thrown inside this try, including this one and the incomplete-response one,
          // are caught below and wrapped once more, so callers see the original only as
          // InnerException.
          throw new DeviceCommunicationException(null, "Transmit Data HTTP Error Code Received");
        }
        
        
      }
      catch (Exception ex)
      {
        // The request stream may already be closed at this point; closing a Stream twice is
        // permitted.
        if (strmRequestData != null)
          strmRequestData.Close();	// STREAM schließen

        if (strmResponseData != null)
          strmResponseData.Close();	// STREAM schließen

        if (oHttpWebResponse != null)
          oHttpWebResponse.Close();	// STREAM schließen

        throw new DeviceCommunicationException(null, "Cound not get Http WebRequest", ex);
      }
      finally
      {
        // Unlocking only when a request was obtained keeps the mutex balanced. A null result means
        // either the mutex was never taken or HttpWebRequest_Lock already released it before
        // throwing.
        if (oHttpWebRequest != null)
        {
          HttpWebRequest_Unlock();
          oHttpWebRequest = null;
        }
      }
    }//public byte[] TransmitData(byte[] oSendData)

    //Asynchrone Kommunikation mit dem Gerät

    // Event für den SendDataAsync_Ready-Event
    public event EventHandler SendDataAsync_Ready;

    /// <summary>
    /// Raises the event with the given sender only if a handler is attached; with no subscribers it
    /// does nothing.
    /// </summary>
    public virtual void SendDataAsync_Ready_Raise(object sender, EventArgs e)
    {
      if (SendDataAsync_Ready != null)
        SendDataAsync_Ready(sender, e);
    }

    // Event für den RequestDataAsync_Ready-Event
    public event EventHandler RequestDataAsync_Ready;

    public virtual void RequestDataAsync_Ready_Raise(object Requester, EventArgs e)
    {
      if (RequestDataAsync_Ready != null)
        RequestDataAsync_Ready(Requester, e);
    }


    public virtual Boolean BeginnSendDataAsync(ICommunicationPackage itfSenderPackage, byte[] baSendData)
    {
      return BeginnTransmitDataAsync(itfSenderPackage, baSendData, false);
    }
    public virtual Boolean BeginnRequestDataAsync(ICommunicationPackage itfSenderPackage, byte[] baSendData)
    {
      return BeginnTransmitDataAsync(itfSenderPackage, baSendData, true);
    }

    /// <summary>
    /// Both BeginnSendDataAsync and BeginnRequestDataAsync land here with the bIsRequest flag; the
    /// base version starts nothing and returns false.
    /// </summary>
    protected virtual Boolean BeginnTransmitDataAsync(ICommunicationPackage itfSenderPackage, byte[] oTransmitData, bool bIsRequest)
    {
      return false;
    }

    public virtual Boolean EndSendDataAsync()
    {
      return EndTransmitDataAsync();
    }

    public virtual Boolean EndRequestDataAsync()
    {
      return EndTransmitDataAsync();
    }

    /// <summary>
    /// Shared end point for both async directions; the base version returns false.
    /// </summary>
    protected virtual Boolean EndTransmitDataAsync()
    {
      return false;
    }
    public virtual Boolean SendDataAsync_GetReceivedData(byte[] baReceivedData)
    {
      return false;
    }
    public virtual Boolean RequestDataAsync_GetReceivedData(byte[] baReceivedData)
    {
      return false;
    }

    protected virtual Boolean TransmitDataAsync_GetReceivedData(byte[] baReceivedData)
    {
      return false;
    }

    public virtual DateTime LastCommunicationTime
    {
      get { return m_oLastDataTime; }
      set { m_oLastDataTime = value; }
    }

    //Create Connection

    public Boolean Connect()
    {
      // The SYNCRO package is attempted only when a URI exists, and its send result becomes
      // Connect's result.
      if (m_bIsConnected == false)
        return false;

      DeviceManager_CommandPackage oCommand;

      // Bereite Connect-Command-Package zum Gerät vor (SYNCRO)
      oCommand = new DeviceManager_CommandPackage("SYNCRO");

      // und übertrage das Paket synchron
      if (oCommand.SendPackage(this) == false)
        return false;

      return true;
    }

    public void Send_Login(byte[] baDevicePassword)
    {

      DeviceManager_CommandPackage oCommand;

      // Bereite Login-Command-Package zum Gerät vor (LOGIN)
      oCommand = new DeviceManager_CommandPackage("LOGIN_");

      // Erzeuge Daten-Buffer assemblieren
			byte[] baRequestData = new byte[4 + baDevicePassword.Length];
      MemoryStream oMemoryStream = null;
      BinaryWriter oBinaryWriter = null;
     
      // The MemoryStream wraps the preallocated array at a fixed size, so the writes must fill it
      // exactly. A password of 6 bytes gives a 10-byte body: the length 6 as a four-byte
      // little-endian int, then the password bytes.
      oMemoryStream = new MemoryStream(baRequestData, 0, baRequestData.Length);
      oBinaryWriter = new BinaryWriter(oMemoryStream); //Daten req packt in buffer

      oBinaryWriter.Write(baDevicePassword.Length);
      oBinaryWriter.Write(baDevicePassword);
      
      // oStreamBuffer-Inhalt abspeichern
      oBinaryWriter.Close();
      // Stream schliessen
			oMemoryStream.Close();	     

      //Paket mit Data zum Gerät
      oCommand.Data = baRequestData;

      bool blaReturn = true;
      try
      {
        // Any exception from SendPackage, timeouts included, is reported as SecurityException code
        // 2.
        blaReturn =  oCommand.SendPackage(this);
      }
      catch
      {
        throw new SecurityException(2, "Password Timeout");
      }
      
      if( blaReturn== false)
			{
				// A failed send is classified by the first two ErrorReply bytes into
				// SecurityException codes 1 to 3. A reply shorter than two bytes or an unknown
				// pair falls through to DeviceException.
				if (oCommand.ErrorReply.Length >= 2)
				{
					if (oCommand.ErrorReply[0] == 0x11 && oCommand.ErrorReply[1] == 0x11)	//Falsches Password
						throw new SecurityException(1, "Invalid Password");

					if (oCommand.ErrorReply[0] == 0x22 && oCommand.ErrorReply[1] == 0x22)	//Kein gültiges Password angegeben
						throw new SecurityException(2, "Password Timeout");

					if (oCommand.ErrorReply[0] == 0x33 && oCommand.ErrorReply[1] == 0x33)	//Gerät durch anderen User verwendet
						throw new SecurityException(3, "Device used by other user");
				}

        throw new DeviceException(null, "Could not send password to device");
      }
    }

    public Boolean DisConnect()
    {
      try
      {
        // Set before LOGOUT is sent, so that request is the one built without keep-alive.
        KeepAlive = false;      //Erzwingt das im Response ein Close angehängt wird erfolgt auf TCP-Ebene

        Trace.WriteLine("Send_Logout() Sende LOGOUT an Gerät !");
        try
        {
          DeviceManager_CommandPackage oCommand;

          // Bereite Logout-Command-Package zum Gerät vor (LOGOUT)
          oCommand = new DeviceManager_CommandPackage("LOGOUT");

          // und übertrage das Paket synchron
          if (oCommand.SendPackage(this) == false)
          {
          }
        }
        catch (Exception ex)
        {
          // A failing or rejected LOGOUT is only traced, so DisConnect still goes on to mark the
          // connection closed and return true.
          Trace.WriteLine("Send_Logout() Cause exception: " + ex.Message);
        }


        // After this, TransmitData returns null at once and Connect returns false for this
        // instance.
        m_bIsConnected = false;	// Verbindung auf Status disconnected

      }
      catch (Exception ex)
      {
        throw new DeviceCommunicationException(null, "Cound not disconnect Connection", ex);
      }
      return true;
    }

    public bool DisConnect_AfterSecurityException()
    {
      try
      {
        KeepAlive = false;      //Erzwingt das im Response ein Close angehängt wird erfolgt auf TCP-Ebene
        // Only local state changes; unlike DisConnect, no LOGOUT is sent to the device.
        m_bIsConnected = false;	// Verbindung auf Status disconnected
      }
      catch (Exception ex)
      {
        throw new DeviceCommunicationException(null, "Cound not disconnect Connection", ex);
      }
      return true;
    }

    public bool SendPassword(byte[] baCurrentPassword, byte[] baNewPassword)
    {

      // Null passwords are rejected with false before anything is sent; empty arrays are still
      // sent as zero-length fields.
      if (baCurrentPassword == null || baNewPassword == null)
        return false;

      DeviceManager_CommandPackage oCommand;

      // Bereite Password-Command-Package zum Gerät vor (PASSWD)
      oCommand = new DeviceManager_CommandPackage("PASSWD");

      // Erzeuge Daten-Buffer assemblieren  
      int iDataLength = 4 + baCurrentPassword.Length + 4 + baNewPassword.Length;
      // Each password is preceded by a four-byte length. A 4-byte current password and a 6-byte
      // new one give 4+4+4+6 = 18 bytes.
      byte[] baRequestData = new byte[iDataLength];
      MemoryStream oMemoryStream = null;
      BinaryWriter oBinaryWriter = null;
     
      oMemoryStream = new MemoryStream(baRequestData, 0, baRequestData.Length);
      oBinaryWriter = new BinaryWriter(oMemoryStream); //Daten req packt in buffer

      /* 
       Send Data via BinaryWriter
       UINT     Current password size 
       BYTES    Current password 
       UINT     New password size 
       BYTES    New password 
      */

      uint uiBufferLength = (uint)baCurrentPassword.Length;
      // Written as an unsigned four-byte little-endian value, the same byte layout Send_Login
      // produces from its int length.
      oBinaryWriter.Write(uiBufferLength);
      oBinaryWriter.Write(baCurrentPassword);

      uiBufferLength = (uint)baNewPassword.Length;
      oBinaryWriter.Write(uiBufferLength);
      oBinaryWriter.Write(baNewPassword);
      
      // oStreamBuffer-Inhalt abspeichern
      oBinaryWriter.Close();
      // Stream schliessen
			oMemoryStream.Close();	     

      //Paket mit Data zum Gerät
      oCommand.Data = baRequestData;

      bool bSendResult;
      try
      {
        bSendResult = oCommand.SendPackage(this);
      }
      catch
      {
        throw new SecurityException(2, "Password Timeout");
      }

      if (bSendResult == false)
      {
        // Only the 0x11 pair gets its own SecurityException here; every other failed reply becomes
        // DeviceException.
        if (oCommand.ErrorReply.Length >= 2 && oCommand.ErrorReply[0] == 0x11 && oCommand.ErrorReply[1] == 0x11)	//Falsches Password
          throw new SecurityException(1, "Invalid Password");

        throw new DeviceException(null, "Could not send password to device");
      }
      return true;
    }

    public bool SendReset(int iResetType, int iRebootDelay)
    {

      /* Terminating Command ResetRequest ( unreliable)

       Send Data via BinaryWriter
       UINT     Reset Type
       UINT     Reboot Delay
      */
      
      //Serialisiere Daten durch BinaryWriter   
      byte[] baRequestData = null;
      MemoryStream oMemoryStream = null;
      BinaryWriter oBinaryWriter = null;

      // UINT        Reset_Type
      // UINT        Reboot_Delay
      const int iDataLength = 2 * sizeof(int);
      // Eight bytes: the reset type, then the reboot delay, each as a four-byte little-endian int.
      baRequestData = new byte[iDataLength];
      oMemoryStream = new MemoryStream(baRequestData, 0, baRequestData.Length); 
      oBinaryWriter = new BinaryWriter(oMemoryStream); 	//Daten req packt in buffer

      oBinaryWriter.Write((int)iResetType);
      oBinaryWriter.Write((int)iRebootDelay);
     
      oBinaryWriter.Close();	                // oStreamBuffer-Inhalt abspeichern
      oMemoryStream.Close();	                // Stream schließen

      // Reset Packet erstellen
      DeviceManager_CommandPackage oCommand;

      // Bereite Reset-Command-Package zum Gerät vor (RESET_)
      oCommand = new DeviceManager_CommandPackage("RESET_");
      oCommand.Data = baRequestData;

      // Paket an das Gerät übertragen
      try
      {
        // A send reported as failed returns false, while an exception during the send is wrapped
        // in DeviceException.
        if (oCommand.SendPackage(this) == false)
        
          return false;
        
      }
      catch (Exception ex)
      {
        throw new DeviceException(null, "Could not send rebbot ", ex);
      }
      return true;

    }
  }
}
