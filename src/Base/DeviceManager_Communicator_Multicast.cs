/*
 * Finds devices and changes their network settings over UDP multicast, using one socket per local
 * IPv4 address, each joined to a single multicast group and served by its own background receive
 * thread. Init_Multicast builds the sockets and threads, the Send methods cut a payload into
 * segments of at most 500 bytes behind a 34-byte header, and the receive threads parse replies
 * into data packages in a shared synchronized list. Callers clear that list, send, wait or poll,
 * then call MulticastStop before reading or dropping the results. Socket, thread and local address
 * arrays are index-aligned, so entry i of each belongs to the same network interface.
 */
using System;
using System.Collections;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Diagnostics;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
    /// <summary>
    /// Holds the multicast state for one DeviceManager; sockets and threads exist only between an
    /// Init_Multicast call and the next MulticastStop.
    /// </summary>
    public class DeviceManager_Communicator_Multicast
    {
        /// <summary>
        /// Owning manager, used here for translated texts, device passwords and as the parent of
        /// the progress window; the constructor guarantees it is never null.
        /// </summary>
        private DeviceManager m_oDeviceManager = null;
        /// <summary>
        /// Shared stop flag read by every receive thread on each loop pass and after each received
        /// datagram; Init_Multicast clears it and MulticastStop sets it.
        /// </summary>
        bool m_bMulticastReceivThread_Stop;
        /// <summary>
        /// Synchronized because the receive threads add packages while the calling thread clears
        /// the list, polls Count and reads items.
        /// </summary>
        ArrayList m_oaMulticast_ResponsePackages = ArrayList.Synchronized(new ArrayList());
        /// <summary>
        /// Group address, port and TTL come from the constructor; the group endpoint is built from
        /// the first two on each Init_Multicast call.
        /// </summary>
        IPAddress m_IPMulticastGroup;
        int m_iMulticastPort;
        int m_iMulticastTTL;
        IPEndPoint m_IPEndPointMulticastGroup;

        /// <summary>
        /// Index i of these two arrays matches index i of m_oaPCIPAddresses: thread i reads only
        /// from socket i, which is bound to address i.
        /// </summary>
        Socket[] m_oMulticastSockets = null;
        Thread[] m_oMulticastSockets_ReceiveThreads = null;

        /// <summary>
        /// Starts empty so MulticastStop can index it safely; Init_Multicast replaces it with the
        /// host's current address list.
        /// </summary>
        IPAddress[] m_oaPCIPAddresses = new IPAddress[0];

        /// <summary>
        /// Only the manager reference is checked; group, port and TTL are stored as given and first
        /// used in Init_Multicast.
        /// </summary>
        public DeviceManager_Communicator_Multicast(DeviceManager oDeviceManager, IPAddress IPMulticastGroup, int iMulticastPort, int iMulticastTTL)
        {
            if (oDeviceManager == null)
                throw new ArgumentNullException("DeviceManager oDeviceManager", "DeviceManager_Communicator_TCPIP(): Contructor was called with null reference");

            m_oDeviceManager = oDeviceManager;
            m_IPMulticastGroup = IPMulticastGroup;
            m_iMulticastPort = iMulticastPort;
            m_iMulticastTTL = iMulticastTTL;

        }

        /// <summary>
        /// Opens one UDP socket per local address and starts one receive thread per socket, using
        /// the plain or the filtered receive loop depending on bReceiveFrom. If sockets already
        /// exist, nothing new is created and true is returned with the old threads still running.
        /// Any exception tears down what was built and is rethrown.
        /// </summary>
        protected bool Init_Multicast(bool bReceiveFrom)
        {
            bool bRetVal = true;

            m_IPEndPointMulticastGroup = new IPEndPoint(m_IPMulticastGroup, m_iMulticastPort);

            // Host addresses are resolved again on every call, so an interface added or removed
            // since the last call changes the number of sockets.
            IPHostEntry pcIPs = Dns.GetHostByName(Dns.GetHostName());
            m_oaPCIPAddresses = pcIPs.AddressList;

            try
            {
                // Guard against a second initialization; MulticastStop nulls this array, which
                // lets the next call rebuild everything.
                if (m_oMulticastSockets == null)
                {
                    m_oMulticastSockets = new Socket[m_oaPCIPAddresses.Length];
                    for (int i = 0; i < m_oaPCIPAddresses.Length; i++)
                    {
                        // Binding to the concrete local address and the multicast port makes the
                        // socket receive the group traffic only on that interface.
                        m_oMulticastSockets[i] = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                        EndPoint ePoint = new IPEndPoint(m_oaPCIPAddresses[i], m_iMulticastPort);
                        m_oMulticastSockets[i].Bind(ePoint);
                        System.Diagnostics.Trace.WriteLine("Binding to: " + ((IPEndPoint)m_oMulticastSockets[i].LocalEndPoint).Address.ToString());

                        // MulticastInterface selects the outgoing interface for sends; it takes
                        // the IPv4 address as an int, hence the cast of the Address value.
                        m_oMulticastSockets[i].SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, (int)m_oaPCIPAddresses[i].Address);
                        // Joins the group on this socket's interface; MulticastStop drops the same
                        // membership using the same index into m_oaPCIPAddresses.
                        m_oMulticastSockets[i].SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(m_IPMulticastGroup, m_oaPCIPAddresses[i]));
                        m_oMulticastSockets[i].SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, m_iMulticastTTL);
                        // Loopback off keeps this host from receiving its own requests as if they
                        // were device replies.
                        m_oMulticastSockets[i].SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastLoopback, 0);
                    }
                    // The thread array is filled before any thread starts, so each thread can look
                    // up its own entry and, from it, its socket index.
                    m_oMulticastSockets_ReceiveThreads = new Thread[m_oMulticastSockets.Length];
                    // Must be cleared before Start; after a previous MulticastStop it is still
                    // true and the new loops would exit at once.
                    m_bMulticastReceivThread_Stop = false;

                    for (int i = 0; i < m_oMulticastSockets.Length; i++)
                    {
                        // bReceiveFrom selects between accepting every reply (device search) and
                        // accepting only replies that match the expected packet ID and unit ID
                        // (settings change).
                        if (bReceiveFrom == false)
                            m_oMulticastSockets_ReceiveThreads[i] = new Thread(new ThreadStart(MulticastReceiveAll_Thread));
                        else
                            m_oMulticastSockets_ReceiveThreads[i] = new Thread(new ThreadStart(MulticastReceiveFrom_Thread));

                        // Background threads do not keep the process alive if a stop is missed.
                        m_oMulticastSockets_ReceiveThreads[i].IsBackground = true;
                        // The name is only the index as text for tracing; the socket itself is
                        // found by comparing thread references.
                        m_oMulticastSockets_ReceiveThreads[i].Name = i.ToString();
                        m_oMulticastSockets_ReceiveThreads[i].Start();
                    }
                        
                    // wait before leaving as a background thread. receipts the response before
                    Thread.Sleep(100);
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Releases any sockets and threads created before the failure, then passes the
                // exception to the caller.
                bRetVal = false;
                MulticastStop();
                throw ex;
            }

            return bRetVal;
        }

        /// <summary>
        /// Shuts down all receive threads, leaves the group on every socket and closes them, and
        /// always ends with both arrays null, even if closing throws. It is safe to call when
        /// nothing is initialized.
        /// </summary>
        protected void MulticastStop()
        {
          
            try
            {
                if ((m_oMulticastSockets_ReceiveThreads != null) &&
                    (m_oMulticastSockets_ReceiveThreads.Length > 0))
                {
                    // The flag is set before interrupting so that a thread returning from
                    // ReceiveFrom sees it and leaves its loop instead of reading again.
                    m_bMulticastReceivThread_Stop = true;

                    for (int i = 0; i < m_oMulticastSockets_ReceiveThreads.Length; i++)
                    {
                        try
                        {
                            if (m_oMulticastSockets_ReceiveThreads[i] != null)
                            {
                                m_oMulticastSockets_ReceiveThreads[i].Interrupt();
                                // Each thread gets 200 ms to end after the interrupt; if it does
                                // not, it is aborted and given another 200 ms, so stopping takes
                                // at most about 400 ms per thread.
                                if (m_oMulticastSockets_ReceiveThreads[i].Join(200) == false)
                                {
                                    // The receive loops catch ThreadAbortException and call
                                    // ResetAbort, so the abort ends the thread method quietly
                                    // instead of propagating.
                                    m_oMulticastSockets_ReceiveThreads[i].Abort();
                                    m_oMulticastSockets_ReceiveThreads[i].Join(200);
                                }
                                m_oMulticastSockets_ReceiveThreads[i] = null;
                            }
                        }
                        catch (Exception ex)
                        {
                            // On a failure while stopping one thread, the loop sets the flag
                            // again, waits briefly, clears the entry and goes on with the next
                            // thread.
                            m_bMulticastReceivThread_Stop = true;
                            m_oMulticastSockets_ReceiveThreads[i].Join(200);
                            m_oMulticastSockets_ReceiveThreads[i] = null;
                        }
                    }
                }

                if (m_oMulticastSockets != null)
                {
                    for (int i = 0; i < m_oMulticastSockets.Length; i++)
                        if (m_oMulticastSockets[i] != null)
                        {
                            // Uses m_oaPCIPAddresses[i], which relies on the socket array and the
                            // address array having been built together in Init_Multicast.
                            m_oMulticastSockets[i].SetSocketOption(SocketOptionLevel.IP, SocketOptionName.DropMembership, new MulticastOption(m_IPMulticastGroup, m_oaPCIPAddresses[i]));
                            m_oMulticastSockets[i].Close();
                            m_oMulticastSockets[i] = null;
                        }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Nulling both arrays is what lets the next Init_Multicast build fresh sockets; it
                // also makes the send methods return false until then.
                m_oMulticastSockets_ReceiveThreads = null;
                m_oMulticastSockets = null;
            }
        }


        /// <summary>
        /// Sends the whole payload on every socket, so each interface carries the request once,
        /// with a new packet ID per socket. The out value is the ID used for the last socket, and
        /// the result reflects the sends of the last socket. Returns false when no sockets are
        /// open.
        /// </summary>
        protected bool MulticastSendAll(byte[] baPackageData, out int iPacketID)
        {
            iPacketID = 0;
            bool bRetVal = false;

            if ((m_oMulticastSockets != null) && (m_oMulticastSockets.Length > 0))
            {
                foreach (Socket oSendSocket in m_oMulticastSockets)
                {
                    try
                    {
                        bRetVal = true;
                        // Each segment starts with the 8-byte tag, then length, packet ID, segment
                        // number, segment count, a 6-byte field, a 4-byte extra length and the
                        // extra bytes, then the payload chunk.
                        byte[] baHeaderData = new byte[8];
                        String strApplication = "SBOMCAST";
                        uint uiProtocollType = 0;
                        // The ID is a hash of the current time, recomputed for each socket.
                        iPacketID = DateTime.Now.GetHashCode();
                        uint uiSegmentNumber = 0;
                        uint uiNumSegments = 0;
                        // In this broadcast form the 6-byte field is sent as zeros and the
                        // variable-length extra part is empty.
                        byte[] baPassword = new byte[6];
                        byte[] baExtra = new byte[0];

                        int iSend_Offset = 0;
                        int iSend_MaxPackateSize = 500;
                        // Segment count, e.g. a 1200-byte payload with no extra data: (1200 + 34)
                        // / 500 + 1 = 2 + 1 = 3, and the loop below sends chunks of 500, 500 and
                        // 200 bytes.
                        uiNumSegments = (uint)((baPackageData.Length+8+4+4+4+4+6+4+baExtra.Length) / iSend_MaxPackateSize + 1);

                        // An empty payload sends nothing for that socket; bRetVal stays true in
                        // that case.
                        while (baPackageData.Length > iSend_Offset)
                        {
                            if (bRetVal == false)
                                break;

                            int iSend_ByteToSend = baPackageData.Length - iSend_Offset;
                            if (iSend_ByteToSend > iSend_MaxPackateSize)
                                iSend_ByteToSend = iSend_MaxPackateSize;

                            // 34 is the fixed header size: 8 + 4 + 4 + 4 + 4 + 6 + 4 bytes. A full
                            // chunk gives 534 bytes.
                            byte[] baSend_Data = new byte[34 + baExtra.Length + iSend_ByteToSend];
                            MemoryStream oStream = null;
                            BinaryWriter oWriter = null;

                            oStream = new MemoryStream(baSend_Data, 0, baSend_Data.Length);
                            oWriter = new BinaryWriter(oStream);

                            // The tag is written as exactly 8 bytes, padded with '_' if the string
                            // were shorter; the receiver compares these 8 characters.
                            for (int i = 0; i < 8; i++)
                                if (strApplication.Length > i)
                                    oWriter.Write((byte)strApplication[i]);
                                else
                                    oWriter.Write((byte)'_');

                            // The length field counts every byte after the tag and itself, e.g.
                            // 534 - 8 - 4 = 522 for a full 500-byte chunk.
                            uiProtocollType = (uint)(baSend_Data.Length - 8 - 4);

                            oWriter.Write(uiProtocollType);
                            oWriter.Write(iPacketID);
                            oWriter.Write(uiSegmentNumber);
                            oWriter.Write(uiNumSegments);
                            for (int i = 0; i < 6; i++)
                                if (baPassword.Length > i)
                                    oWriter.Write(baPassword[i]);
                                else
                                    oWriter.Write((byte)0);
                            oWriter.Write((uint)baExtra.Length);
                            for (int i = 0; i < baExtra.Length; i++)
                                oWriter.Write(baExtra[i]);

                            for (int i = 0; i < iSend_ByteToSend; i++)
                                oWriter.Write(baPackageData[iSend_Offset + i]);
                            // Advancing the offset here is what ends the while loop once all
                            // payload bytes are in segments.
                            iSend_Offset += iSend_ByteToSend;
                            oWriter.Close();
                            oStream.Close();

                            // A short send marks the result false, and the break at the top of the
                            // loop skips the remaining segments for this socket.
                            if (baSend_Data.Length != oSendSocket.SendTo(baSend_Data, m_IPEndPointMulticastGroup))
                                bRetVal = false;

                            System.Diagnostics.Trace.WriteLine("MulticastSendAll on " + ((IPEndPoint)oSendSocket.LocalEndPoint).Address.ToString() + " Send Data to: " + m_IPEndPointMulticastGroup.Address.ToString());
                            // Segment numbers start at 0 and count up per socket, since they are
                            // reset for each socket.
                            uiSegmentNumber++;
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                 }
            }
            else
                bRetVal = false;

            return bRetVal;
        }


        /// <summary>
        /// Sends a payload addressed to one device. The 6-byte field carries the device's unique ID
        /// and the variable part carries the password, so the device can check both. The caller
        /// supplies the packet ID so that the receive-from threads can match the reply to this
        /// request. Segmenting and the result follow the same rules as MulticastSendAll.
        /// </summary>
        protected bool MulticastSendTo(byte[] baUniqueID, byte[] baPassword, byte[] baPackageData, int iPacketID)
        {
            bool bRetVal = false;

            // Returns false without sending unless sockets exist, the payload is non-empty, the
            // unique ID is exactly 6 bytes and a password array is given; an empty password still
            // passes this check.
            if ((m_oMulticastSockets != null) && (m_oMulticastSockets.Length > 0) &&
                (baPackageData != null) && (baPackageData.Length > 0) &&
                (baUniqueID != null) && (baUniqueID.Length == 6) &&
                (baPassword != null))
            {
                foreach (Socket oSendSocket in m_oMulticastSockets)
                {
                    try
                    {
                        bRetVal = true;
                        byte[] baHeaderData = new byte[8];
                        String strApplication = "SBOMCAST";
                        uint uiProtocollType = 0;
                        uint uiSegmentNumber = 0;
                        uint uiNumSegments = 0;

                        int iSend_Offset = 0;
                        int iSend_MaxPackateSize = 500;
                        // The password length takes the place of the extra data in the count, e.g.
                        // 1200 bytes with an 8-byte password: (1200 + 42) / 500 + 1 = 3.
                        uiNumSegments = (uint)((baPackageData.Length + 8 + 4 + 4 + 4 + 4 + 6 + 4 + baPassword.Length) / iSend_MaxPackateSize + 1);

                        while (baPackageData.Length > iSend_Offset)
                        {
                            if (bRetVal == false)
                                break;

                            int iSend_ByteToSend = baPackageData.Length - iSend_Offset;
                            if (iSend_ByteToSend > iSend_MaxPackateSize)
                                iSend_ByteToSend = iSend_MaxPackateSize;

                            // Each segment repeats the full header and the password, so a full
                            // chunk with an 8-byte password is 34 + 8 + 500 = 542 bytes.
                            byte[] baSend_Data = new byte[34 + baPassword.Length + iSend_ByteToSend];
                            MemoryStream oStream = null;
                            BinaryWriter oWriter = null;

                            oStream = new MemoryStream(baSend_Data, 0, baSend_Data.Length);
                            oWriter = new BinaryWriter(oStream);

                            for (int i = 0; i < 8; i++)
                                if (strApplication.Length > i)
                                    oWriter.Write((byte)strApplication[i]);
                                else
                                    oWriter.Write((byte)'_');

                            uiProtocollType = (uint)(baSend_Data.Length - 8 - 4);

                            oWriter.Write(uiProtocollType);
                            oWriter.Write(iPacketID);
                            oWriter.Write(uiSegmentNumber);
                            oWriter.Write(uiNumSegments);
                            // The 6-byte field carries the target device's unique ID; the reply is
                            // expected to echo it, which the receive-from filter checks.
                            for (int i = 0; i < 6; i++)
                                if (baUniqueID.Length > i)
                                    oWriter.Write(baUniqueID[i]);
                                else
                                    oWriter.Write((byte)0);
                            // Written as an unsigned length; the receiver reads the same 4 bytes
                            // as a signed int.
                            oWriter.Write((uint)baPassword.Length);
                            for (int i = 0; i < baPassword.Length; i++)
                                oWriter.Write(baPassword[i]);

                            for (int i = 0; i < iSend_ByteToSend; i++)
                                oWriter.Write(baPackageData[iSend_Offset + i]);
                            iSend_Offset += iSend_ByteToSend;
                            oWriter.Close();
                            oStream.Close();

                            if (baSend_Data.Length != oSendSocket.SendTo(baSend_Data, m_IPEndPointMulticastGroup))
                                bRetVal = false;
                            uiSegmentNumber++;

                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
            }
            return bRetVal;
        }

        /// <summary>
        /// Blocks on one datagram and splits it into header fields and payload. The out values keep
        /// their empty or zero defaults unless the result is true.
        /// </summary>
        protected bool MulticastReceive_Thread_Receive(Socket oSocket, out IPEndPoint oReceivedFrom, out byte[] baUniqueID, out int iPacketID, out uint uiSegmentNumber, out uint uiNumSegments, out byte[] baPassword, out byte[] baPackageData)
        {
            // Defaults let the callers use the out arrays safely even when false is returned, for
            // example Length checks on an empty payload.
            oReceivedFrom = new IPEndPoint(IPAddress.Any,0);
            baUniqueID = new byte[0];
            baPackageData = new byte[0];
            iPacketID = 0;
            uiSegmentNumber = 0;
            uiNumSegments= 0;
            baPassword = new byte[0];
            bool bRetVal = false;
            if (oSocket != null)
            {
                try
                {

                    // Every datagram is read into an 8000-byte buffer and then copied to an array
                    // of exactly the received size, so the stream below covers only the real data.
                    byte[] baRawReceiveData = new byte[8000];
                    EndPoint receiveEndPoint = new IPEndPoint(IPAddress.Any, 0);
                    int iReveivedBytes = oSocket.ReceiveFrom(baRawReceiveData, ref receiveEndPoint);
                    oReceivedFrom = (IPEndPoint)receiveEndPoint;

                    byte[] baReceivedData = new byte[iReveivedBytes];
                    for (int i = 0; i < iReveivedBytes; i++)
                        baReceivedData[i] = baRawReceiveData[i];

                    // Checked after ReceiveFrom returns because the thread may have been blocked
                    // there while MulticastStop ran; the datagram is then discarded.
                    if (m_bMulticastReceivThread_Stop == true)
                        return false;

                    byte[] baApplication = new byte[8];
                    uint uiProtocollType = 0;

                    // Only datagrams longer than the 34-byte header are parsed; a header-only
                    // datagram or anything shorter is ignored and false is returned.
                    if (baReceivedData.Length > 34)
                    {
                        MemoryStream oStream = null;
                        BinaryReader oReader = null;

                        oStream = new MemoryStream(baReceivedData, 0, baReceivedData.Length);
                        oReader = new BinaryReader(oStream);

                        baApplication = oReader.ReadBytes(8);

                        // The builder is pre-filled with 8 characters so every index can be set;
                        // each byte is mapped directly to a char.
                        StringBuilder sbSource = new StringBuilder("-_______");
                        for (int j = 0; j < 8 && j < baApplication.Length; j++)
                        {
                            sbSource[j] = (char)baApplication[j];
                        }
                        String strAppFromReceiv = sbSource.ToString(0, 8);
                        // Datagrams with any other tag are dropped, which also keeps out unrelated
                        // traffic on the same group and port.
                        if (strAppFromReceiv == "SBOMCAST")
                        {
                            uiProtocollType = oReader.ReadUInt32();
                            iPacketID = oReader.ReadInt32();
                            uiSegmentNumber = oReader.ReadUInt32();
                            uiNumSegments = oReader.ReadUInt32();
                            baUniqueID = oReader.ReadBytes(6);
                            // The length is read as a signed int; a negative or zero value leaves
                            // the password empty.
                            int iLen = oReader.ReadInt32();
                            // Only a length between 1 and the datagram size minus 6 is used;
                            // otherwise no password is read and the bytes that follow the length
                            // field all become payload.
                            if ((iLen > 0) && (iLen < (baReceivedData.Length-6)))
                                baPassword = oReader.ReadBytes(iLen);
                            // Everything after the header and password is the payload; segment
                            // number and count are only reported, and no reassembly is done here.
                            baPackageData = oReader.ReadBytes((int)(oReader.BaseStream.Length - oReader.BaseStream.Position));
                            bRetVal = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            return bRetVal;
        }

        /// <summary>
        /// Receive loop for device search: each thread finds its socket by its own position in the
        /// thread array and then adds every reply whose payload starts with '-' to the shared list,
        /// whatever its packet ID or sender ID. It ends on the stop flag or on any exception, which
        /// is only traced.
        /// </summary>
        protected void MulticastReceiveAll_Thread()
        {
            try
            {
                IPEndPoint oReceivedFrom;
                byte[] baUniqueID;
                int iPacketID = 0;
                uint uiSegmentNumber = 0;
                uint uiNumSegments = 0;
                byte[] baPassword;
                byte[] baPackageData;

                // If the arrays are already gone, MulticastStop has run before this thread got
                // going, and there is nothing to serve.
                if (m_oMulticastSockets_ReceiveThreads == null ||
                    m_oMulticastSockets_ReceiveThreads.Length == 0)
                    return;

                // using Thread.CurrentThread to get the correct socket information for responses 
                // addresses the WLAN issue coming from multiple network cards

                int iThreadNo = -1;
                // Linear search for the current thread's index; the loop stops at the first match,
                // and -1 remains if the thread is not in the array.
                for (int iCount = 0;
                    (iCount < m_oMulticastSockets_ReceiveThreads.Length) &&
                    (iThreadNo == -1);
                    iCount++)
                {
                    if (Thread.CurrentThread == m_oMulticastSockets_ReceiveThreads[iCount])
                        iThreadNo = iCount;
                }
                Socket oSocket = null;
                // Without a matching index the socket stays null and the thread ends at once
                // without reading.
                if ((iThreadNo >= 0) && (iThreadNo < m_oMulticastSockets.Length))
                    oSocket = m_oMulticastSockets[iThreadNo];


                if (oSocket != null)
                    while (m_bMulticastReceivThread_Stop == false && (oSocket != null))
                    {
                        // Blocks until a datagram arrives; a false result (other tag, too short,
                        // or stop set) just loops again.
                        if (MulticastReceive_Thread_Receive(oSocket, out oReceivedFrom, out baUniqueID, out iPacketID, out uiSegmentNumber, out uiNumSegments, out baPassword, out baPackageData))
                        {
                            // quickest way to split the responses into NetPropPackages and the rest
                            if (baPackageData.Length > 3 && baPackageData[0] == '-')
                            {
                                // we have a response with 8 string chars first
                                string strResponse;
                                // The first 8 payload bytes form the response tag, e.g.
                                // "-UNETINF"; the length check above ensures at least 4 bytes, and
                                // any missing positions keep the builder's padding characters.
                                StringBuilder sbSource = new StringBuilder("-_______");
                                for (int j = 0; j < 8 && j < baPackageData.Length; j++)
                                {
                                    sbSource[j] = (char) baPackageData[j];
                                }
                                strResponse = sbSource.ToString(0, 8);

                                System.Diagnostics.Trace.WriteLine("Multicast Received on Thread: " + iThreadNo.ToString() + " from: " + oReceivedFrom.Address.ToString() + " Length = " +  baPackageData.Length.ToString());

                                // Network info replies get their own package type so
                                // FindDevices_Multicast can select them; all other replies become
                                // generic packages.
                                switch (strResponse)
                                {
                                    case "-UNETINF":
                                        {
                                    // The package is only queued if it parses the payload; the
                                    // sender endpoint is recorded for later use.
                                    DeviceManager_DataPackage_NetInf oDataPackage = new DeviceManager_DataPackage_NetInf();
                                    if (oDataPackage.SetData_FromResponse(baPackageData))
                                    {
                                        oDataPackage.ReceivedFrom = oReceivedFrom;
                                        m_oaMulticast_ResponsePackages.Add(oDataPackage);
                                    }
                                        }
                                        break;
                                    default:
                                    {
                                // Generic replies are also queued, but FindDevices_Multicast skips
                                // them because its cast to the network info type yields null.
                                DeviceManager_DataPackage oDataPackage = new DeviceManager_DataPackage();
                                if (oDataPackage.SetData_FromResponse(baPackageData))
                                {
                                    oDataPackage.ReceivedFrom = oReceivedFrom;
                                    m_oaMulticast_ResponsePackages.Add(oDataPackage);
                                }
                                    }
                                        break;
                                }
                            }
                        }
                    }
            }
            catch (ThreadAbortException ex)
            {
                // ResetAbort turns the Abort from MulticastStop into a normal return, so the
                // exception does not propagate out of the thread.
                Thread.ResetAbort();
                Trace.WriteLine((string)ex.ExceptionState);
            }
            catch (ThreadInterruptedException ex)
            {
                // An interrupt from MulticastStop ends the loop here; only the message is traced.
                Trace.WriteLine(ex.Message);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Unit ID the receive-from threads require in the 6-byte header field; set before each
        /// targeted send. An array of any length other than 6 makes every reply invalid.
        /// </summary>
        private byte[] m_MulticastReceiveFrom_UniqueID = new byte[6];
        protected byte[] MulticastReceiveFrom_UniqueID
        {
            get { return m_MulticastReceiveFrom_UniqueID; }
            set { m_MulticastReceiveFrom_UniqueID = value; }
        }
        
        /// <summary>
        /// Packet ID the receive-from threads require; 0 means any packet ID is accepted.
        /// </summary>
        int m_MulticastReceiveFrom_Thread_PacketID = 0;
        protected int MulticastReceiveFrom_PacketID
        {
            get { return m_MulticastReceiveFrom_Thread_PacketID; }
            set { m_MulticastReceiveFrom_Thread_PacketID = value; }
        }

        /// <summary>
        /// Receive loop for targeted commands. It maps the thread to its socket like the search
        /// loop, but queues only replies whose packet ID and 6-byte unit ID match the filter
        /// properties. Tagged payloads become data packages and 2-byte payloads become error
        /// replies.
        /// </summary>
        protected void MulticastReceiveFrom_Thread()
        {
            try
            {
                IPEndPoint oReceivedFrom;
                int iPacketID = 0;
                uint uiSegmentNumber = 0;
                uint uiNumSegments = 0;
                byte[] baUniqueID;
                byte[] baPassword;
                byte[] baPackageData;

                if (m_oMulticastSockets_ReceiveThreads == null ||
                    m_oMulticastSockets_ReceiveThreads.Length == 0)
                    return;

                // using Thread.CurrentThread to get the correct socket information for responses 
                // addresses the WLAN issue coming from multiple network cards

                int iThreadNo = -1;
                for (int iCount = 0;
                    (iCount < m_oMulticastSockets_ReceiveThreads.Length) &&
                    (iThreadNo == -1);
                    iCount++)
                {
                    if (Thread.CurrentThread == m_oMulticastSockets_ReceiveThreads[iCount])
                        iThreadNo = iCount;
                }
                Socket oSocket = null;
                if ((iThreadNo >= 0) && (iThreadNo < m_oMulticastSockets.Length))
                    oSocket = m_oMulticastSockets[iThreadNo];

                if (oSocket != null)
                    while (m_bMulticastReceivThread_Stop == false && (oSocket != null))
                    {
                        if (MulticastReceive_Thread_Receive(oSocket, out oReceivedFrom, out baUniqueID, out iPacketID, out uiSegmentNumber, out uiNumSegments, out baPassword, out baPackageData))
                        {
                            // A reply starts valid and each failed check clears the flag; the
                            // checks never set it back to true.
                            bool bValidPackage = true;

                            // check the received PacketID with the send PacketID
                            if (MulticastReceiveFrom_PacketID != 0)
                            if (MulticastReceiveFrom_PacketID != iPacketID)
	                            bValidPackage = false;

                            // check the UnitID (MAC address) of the sender with the destination
                            if ( (m_MulticastReceiveFrom_UniqueID.Length == 6) &&
                                (baUniqueID.Length == 6) )
                            {
	                            // All 6 bytes are compared, so e.g. a reply whose last byte
	                            // differs is rejected even though the first five match.
	                            for	(int i = 0; i < 6; i++)
                                {
                                    if (m_MulticastReceiveFrom_UniqueID[i] != baUniqueID[i])
                                        bValidPackage = false;
                                }
                            }
                            else
                                // no destination element here
                                bValidPackage = false;

	                        // is the response ok?
                            if (bValidPackage)
                            {
                                // Payloads longer than 2 bytes are only queued if they start with
                                // '-'; other payloads of that size are dropped.
                                if (baPackageData.Length > 2)
                                {
                                    if (baPackageData[0] == '-')
                                    {
	                                    // we have a response with 8 string chars first
                                        string strResponse;
                                    StringBuilder sbSource = new StringBuilder("-_______");
                                    for (int j = 0; j < 8 && j < baPackageData.Length; j++)
                                    {
                                        sbSource[j] = (char) baPackageData[j];
                                    }
                                    strResponse = sbSource.ToString(0,8);


                                        Trace.WriteLine("Multicast Received from: " + oReceivedFrom.ToString() + " Length = " + baPackageData.Length.ToString());

	                                    // Same tag dispatch as the search loop;
	                                    // ChangeDeviceNetworkSettings then reads the first queued
	                                    // package's ErrorReply.
	                                    switch(strResponse)
	                                    {
		                                    case "-UNETINF":
		                                    {
                                                DeviceManager_DataPackage_NetInf oDataPackage = new DeviceManager_DataPackage_NetInf();
                                    			if (oDataPackage.SetData_FromResponse(baPackageData))
                                    			{
                                        			oDataPackage.ReceivedFrom = oReceivedFrom;
                                        			m_oaMulticast_ResponsePackages.Add(oDataPackage);
                                    			}
		                                    }
                                        	break;
		                                    default:
		                                    {
						                        DeviceManager_DataPackage oDataPackage = new DeviceManager_DataPackage();
                                    			if (oDataPackage.SetData_FromResponse(baPackageData))
                                    			{
                                        			oDataPackage.ReceivedFrom = oReceivedFrom;
                                        			m_oaMulticast_ResponsePackages.Add(oDataPackage);
                                    			}
		                                    }
                                        	break;
	                                    }
                                    }

                                }
                                else if (baPackageData.Length == 2)
                                {
		                            // possibly an errorpacket here
                                    DeviceManager_DataPackage oDataPackage = new DeviceManager_DataPackage();
                                    // A bare 2-byte payload is stored as the error reply;
                                    // ChangeDeviceNetworkSettings treats 0,0 as success and 17,17
                                    // as a refused password.
                                    oDataPackage.ErrorReply = baPackageData;
                                    oDataPackage.ReceivedFrom = oReceivedFrom;
                                    m_oaMulticast_ResponsePackages.Add(oDataPackage);
                                }
                            }
                        }
                    }
            }
            catch (ThreadAbortException ex)
            {
                Thread.ResetAbort();
                Trace.WriteLine((string)ex.ExceptionState);
            }
            catch (ThreadInterruptedException ex)
            {
                Trace.WriteLine(ex.Message);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Broadcasts one network info request, lets replies collect for the given search time
        /// behind an abortable progress window, then stops all threads and adds every valid reply
        /// with application type 1 to the list. Returns how many entries were added; if
        /// Init_Multicast returns false, the result is 0 and nothing is sent.
        /// </summary>
        public int FindDevices_Multicast(Device_NetworkPropertyList oDevice_NetworkPropertyList, int iDeviceNetwork_Search_Time)
        {
            int iRetVal = 0;

            try
            {
                // false selects the unfiltered receive loop, since replies to a search come from
                // unknown devices.
                if (Init_Multicast(false) == true)
                {
                    // Cleared after the threads start and before the request is sent, so only
                    // replies to this search are counted.
                    m_oaMulticast_ResponsePackages.Clear();

                    DeviceManager_DataPackage_NetInf oDataPackage = new DeviceManager_DataPackage_NetInf();
                    // The request carries the multicast TTL so that devices can answer with the
                    // same hop limit.
                    oDataPackage.HeaderData_ResponseTTL = (ushort)m_iMulticastTTL;

                    int iPacketNr;
                    if (MulticastSendAll(oDataPackage.GetRequestData(), out iPacketNr) == true)
                    {
                        ProgressWindow oProgressWindow = new ProgressWindow(m_oDeviceManager, m_oDeviceManager);
                        oProgressWindow.Text = m_oDeviceManager.Translate("CommonTitle.Searching", "Suche...");
                        oProgressWindow.InfoText = m_oDeviceManager.Translate("CommonTitle.Search", "Suche nach Geräten");
                        oProgressWindow.AllowAbort = true;

                        // This call is where the search time passes; the receive threads keep
                        // filling the list meanwhile.
                        oProgressWindow.StartThread_DoSleep(iDeviceNetwork_Search_Time);
                    }
                    // Stopping before reading means no thread can add entries while the list is
                    // scanned, so the Count read next is final.
                    MulticastStop();

                    int iCount = m_oaMulticast_ResponsePackages.Count;
                    for (int i = 0; i < iCount; i++)
                    {
                        // Generic packages give null here and are skipped, as are network info
                        // packages that are not valid multicast replies.
                        DeviceManager_DataPackage_NetInf oTmp = m_oaMulticast_ResponsePackages[i] as DeviceManager_DataPackage_NetInf;
                        if (oTmp != null)
                        {
                            if (oTmp.IsValidMuticasted)
                            {
                                // only SBOX application types
                                if (oTmp.ApplicationTypeID == 1)
                                {
                                    // The same package object is added to the caller's list
                                    // through its network properties interface.
                                    IDevice_NetworkProperties oNetProp = oTmp as IDevice_NetworkProperties;
                                    oDevice_NetworkPropertyList.Add(oNetProp);
                                    iRetVal++;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MulticastStop();
                throw ex;
            }

            return iRetVal;
        }

        /// <summary>
        /// Sends new network settings to one device by its unit ID, protected by its password, then
        /// asks it to reboot. The device's reply decides success; replies are awaited for up to 5
        /// seconds per step. Every outcome is shown to the user in a message box, and any exception
        /// is only traced and turns into a false result. Sockets are stopped on every path.
        /// </summary>
        public bool ChangeDeviceNetworkSettings(IDevice_NetworkProperties itfNetProp)
        {
            bool bRetVal = false;
            // Error lines for each failed step are appended to this text and shown together at the
            // end if the result is false.
            string strError = m_oDeviceManager.Translate("DeviceManager_Dlg.ChangeNetworkErr1", "Die Netzwerkeinstellungen konnten nicht geändert werden:\r\n\r\n");

            try
            {
                // first get the password
                byte[] baPassword = m_oDeviceManager.GetDevicePassword(itfNetProp);
                // Without a password no request is sent at all, and the function reports the
                // device as not verified.
                if ( (baPassword == null) ||
                    (baPassword.Length == 0) )
                {
                    strError += "  - " + itfNetProp.GetDisplayName() + ":" + m_oDeviceManager.Translate("DeviceManager.ConnectErr7", " konnte nicht verifiziert werden, da kein Passwort verwendet wurde\r\n");
                    bRetVal = false;
                }
                else if (Init_Multicast(true) == false)
                {
                    // This branch only runs if Init_Multicast returns false; an exception from it
                    // goes to the catch block instead.
                    strError += "  - " + itfNetProp.GetDisplayName() + ":" + m_oDeviceManager.Translate("DeviceManager.ConnectErr2", " konnte nicht verbunden werden\r\n");
                    bRetVal = false;
                }
                else
                {
                    // first send the Command to the Device
                    DeviceManager_DataPackage_NetInf oDataPackageSend = new DeviceManager_DataPackage_NetInf();
                    // The send package takes its settings and unit ID from the given properties.
                    oDataPackageSend.CopyFrom(itfNetProp);

                    bool bCommandCallOk = false;
                    bool bPasswordFail = false;

                    int iError = 0;

                    // The unit ID is both the target in the outgoing header and the filter for
                    // accepting the reply.
                    byte[] baUnitID = oDataPackageSend.DeviceUniqueID_Bytes;

                    // clear the old request
                    m_oaMulticast_ResponsePackages.Clear();

                    // then send init the REQUEST and send the bytes to the Receiver
                    int iPacketID = DateTime.Now.GetHashCode();
                    // Filters are set before sending so that the receive-from threads accept only
                    // the reply to this request from this device.
                    MulticastReceiveFrom_PacketID = iPacketID;
                    MulticastReceiveFrom_UniqueID = baUnitID;
                    // A failed send records a communication error and skips waiting;
                    // bCommandCallOk stays false, so the else branch below stops the sockets.
                    if (MulticastSendTo(baUnitID, baPassword, oDataPackageSend.GetSendData(), iPacketID) == false)
                    {
                        strError += "  - " + itfNetProp.GetDisplayName() + ":" + m_oDeviceManager.Translate("DeviceManager.ConnectErr9", " Daten konnten nicht ausgetauscht werden auf Grund von Kommunikationsproblemen");
                        bRetVal = false;
                    }
                    else
                    {
                        // wait for a max of X sec(s) for the response
                        for (iError = 0; (m_oaMulticast_ResponsePackages.Count == 0) && (iError < 50); iError++)
                            Thread.Sleep(100);

                        // is there a response at all?
                        if (m_oaMulticast_ResponsePackages.Count > 0)
                        {
                            DeviceManager_DataPackage oDataPackage = m_oaMulticast_ResponsePackages[0] as DeviceManager_DataPackage;
                            // Only the first queued reply is judged; an error reply of 0,0 means
                            // the settings were accepted.
                            if ((oDataPackage.ErrorReply[0] == 0) && (oDataPackage.ErrorReply[1] == 0))
                            {
                                bCommandCallOk = true;
                                bRetVal = true;
                            }
                            else
                            {
                                // 17,17 is treated as the device refusing the password; any other
                                // code is reported as a communication problem.
                                if ((oDataPackage.ErrorReply[0] == 17) && (oDataPackage.ErrorReply[1] == 17))
                                {
                                    // password error
                                    bPasswordFail = true;
                                    strError += "  - " + itfNetProp.GetDisplayName() + ":" + m_oDeviceManager.Translate("DeviceManager.ConnectErr3", " konnte nicht verifiziert werden, da Passwort verweigert wurde\r\n");
                                }
                                else
                                {
                                    bPasswordFail = false;
                                    strError += "  - " + itfNetProp.GetDisplayName() + ":" + m_oDeviceManager.Translate("DeviceManager.ConnectErr9", " Daten konnten nicht ausgetauscht werden auf Grund von Kommunikationsproblemen\r\n");
                                }

                                bRetVal = false;
                            }
                        }
                    }

                    bool bRebootOk = false;
                    if (bCommandCallOk)
                    {
                        // 2 + 2 + 4 = 8 bytes, exactly the two 4-byte ints written below.
                        int iArraySize = 2 + 2 + 4 ;
                        byte[] baData = new byte[iArraySize];

                        MemoryStream oStream = null;
                        BinaryWriter oWriter = null;

                        oStream = new MemoryStream(baData, 0, baData.Length);
                        oWriter = new BinaryWriter(oStream);

                        // The reboot data is the int 2 followed by the int 0.
                        oWriter.Write((int)0x02);
                        oWriter.Write((int)0x00);

                        oWriter.Close();
                        oStream.Close();

                        DeviceManager_CommandPackage oCommandPackage = new DeviceManager_CommandPackage("REBOOT");
                        oCommandPackage.Data = baData;

                        // A fresh packet ID keeps a late reply to the settings request from
                        // passing the filter as the reboot answer; the unit ID filter stays the
                        // same.
                        iPacketID = DateTime.Now.GetHashCode();
                        MulticastReceiveFrom_PacketID = iPacketID;
                        // Cleared before sending so that the poll below only sees replies to the
                        // reboot command.
                        m_oaMulticast_ResponsePackages.Clear();
                        if (MulticastSendTo(baUnitID, baPassword, oCommandPackage.GetSendData(), MulticastReceiveFrom_PacketID) == true)
                        {

                            // wait for a max of X sec(s) for the response
                            for (iError = 0; (m_oaMulticast_ResponsePackages.Count == 0) && (iError < 50); iError++)
                                Thread.Sleep(100);

                            // is there a response at all?
                            if (m_oaMulticast_ResponsePackages.Count > 0)
                            {
                                DeviceManager_DataPackage oDataPackage = m_oaMulticast_ResponsePackages[0] as DeviceManager_DataPackage;
                                if ((oDataPackage.ErrorReply[0] == 0) && (oDataPackage.ErrorReply[1] == 0))
                                {
                                    bRebootOk = true;
                                }
                            }
                        }
                        // Sockets are stopped before the modal message box, so no thread stays
                        // active while the user waits for the device.
                        MulticastStop();
                        // The message depends on whether the device confirmed the reboot;
                        // otherwise the user is asked to power-cycle it. Both wait for the user's
                        // OK before the function goes on.
                        if (bRebootOk)
                            MessageBox.Show(m_oDeviceManager.Translate("DeviceManager_Dlg.ChangeNetworkReboot1", "Die Kamera führt nun einen Neustart durch, um die Einstellungen zu übernehmen.\r\n\r\nSobald die LED 'A' am Gerät wieder Grün leuchtet drücken Sie hier den OK Knopf"), m_oDeviceManager.Translate("DialogTitle.Info", "Hinweis"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                        else
                            MessageBox.Show(m_oDeviceManager.Translate("DeviceManager_Dlg.ChangeNetworkReboot2", "Die Kamera muss nun neu gestartet werden, damit die Einstellungen übernommen werden.\r\nTrennen Sie dazu die Kamera von der Stromversorgung. Nach kurzer Wartezeit verbinden Sie sie wieder.\r\n\r\nSobald die LED 'A' am Gerät wieder Grün leuchtet drücken Sie hier den OK Knopf"), m_oDeviceManager.Translate("DialogTitle.Info", "Hinweis"), MessageBoxButtons.OK, MessageBoxIcon.Information);

                    }
                    else
                    {
                        // This path covers a refused or failed settings request.
                        MulticastStop();
                        // without the sleep here the receive listeners may receive the rest from the connection that was just made
                        // after reconnection, this results in odd behaviour
                        Thread.Sleep(100);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions end up here instead of reaching the caller; after stopping the
                // sockets the error message below is shown with whatever text was collected so
                // far.
                Trace.WriteLine("ChangeDeviceNetworkSettings: " + ex.Message);
                MulticastStop();
                bRetVal = false;
            }


            // The final message shows success or the collected error text, and the same result is
            // returned to the caller.
            if (bRetVal == true)
                MessageBox.Show(m_oDeviceManager.Translate("DeviceManager_Dlg.ChangeNetworkOK", "Die Netzwerkeinstellungen wurde erfolgreich geändert"), m_oDeviceManager.Translate("DialogTitle.Info", "Hinweis"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            else
                MessageBox.Show(strError, m_oDeviceManager.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);

            return bRetVal;
        }
    }

}
