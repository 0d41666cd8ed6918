using System;
using System.Net;
using System.Management;
using System.Windows.Forms;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
    /// <summary>
    /// Summary description for NetwrokUtils.
    /// </summary>
    public class NetworkUtils
    {
        public NetworkUtils()
        {
        }

        #region Public Methods
        /// <summary>
        /// Checks if the host specified by the peers IP adress, network mask and default gateway is 
        /// reachable by any NetworkInterface of the local PC.
        /// </summary>
        /// <param name="oRemote_IPAddress">The peers IP address.</param>
        /// <param name="oRemote_NetworkMask">The peers network mask.</param>
        /// <param name="oRemote_GatewayAddress">The peers default gateway address (may be IPAddress(0)).</param>
        /// <returns>True: if at least one local network adapter can be assigned to host specified by IP, Network Mask and Gateway.</returns>
        public static bool IsHostReachable(IPAddress oRemote_IPAddress, IPAddress oRemote_NetworkMask, IPAddress oRemote_GatewayAddress)
        {
            bool bRetVal = false;
            bool bAssignedVal = false;

            string sQuery = "SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled = 'TRUE'";
            ManagementObjectSearcher oOS = new ManagementObjectSearcher(sQuery);
            ManagementObjectCollection oOMC = oOS.Get();

            IPAddress oLocal_IPAddress;
            IPAddress oLocal_SubnetMask;
            IPAddress oLocal_GatewayAddress;

            // loop all network adapters enabled for IP traffic ...
            foreach(ManagementObject oOE_NAC in oOMC)
            {
                string[] sIPAddresses = (string[])oOE_NAC["IPAddress"];
                if(sIPAddresses == null)
                    sIPAddresses = new string[0];

                // loop all IP addresses of the network adapter ...
                for(int nIPIndex=0; nIPIndex<sIPAddresses.Length; nIPIndex++)
                {
                    bAssignedVal = false;
                    if(sIPAddresses[nIPIndex] != null && sIPAddresses[nIPIndex].Length > 0)
                    {
                        // Parse errors are not caught here and propagate to the caller.
                        oLocal_IPAddress = IPAddress.Parse(sIPAddresses[nIPIndex]);
                        if(oLocal_IPAddress.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
                            continue;   // only IPv4 addresses can be checked

                        // Every IPv4 address is tried with every mask and gateway of the adapter;
                        // the arrays are not paired by index.
                        string[] sSubnetMasks = (string[])oOE_NAC["IPSubnet"];
                        if(sSubnetMasks == null)    
                        {
                            sSubnetMasks = new string[1];
                            sSubnetMasks[0] = "0.0.0.0";
                        }

                        // loop all network masks of the network adapter
                        for(int nSMIndex=0; nSMIndex<sSubnetMasks.Length;nSMIndex++)
                        {
                            oLocal_SubnetMask = IPAddress.Parse(sSubnetMasks[nSMIndex]);
                            string[] sDefaultIPGateway  = (string[])oOE_NAC["DefaultIPGateway"];
                            if(sDefaultIPGateway == null)
                            {
                                sDefaultIPGateway = new string[1];
                                sDefaultIPGateway[0] = "0.0.0.0";
                            }

                            // loop all default gateways of the network adapter
                            for(int nIPGIndex=0; nIPGIndex<sDefaultIPGateway.Length; nIPGIndex++)
                            {
                                oLocal_GatewayAddress = IPAddress.Parse(sDefaultIPGateway[nIPGIndex]);
                                if(oLocal_GatewayAddress.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
                                    continue;   // only IPv4 gateways can be checked
                                // Returns on the first matching combination; false also results
                                // when no adapter has IP enabled.
                                if(IsHostReachable(oLocal_IPAddress, oLocal_SubnetMask, oLocal_GatewayAddress, oRemote_IPAddress, oRemote_NetworkMask, oRemote_GatewayAddress))
                                    return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Checks if peer specified by IP, Network Mask and GatewayAddress is in range of the local NetworkInterface (defined by adresses)
        /// </summary>
        /// <param name="oLocal_IPAddress">The local ip address (NetworkInterface)</param>
        /// <param name="oLocal_NetworkMask">The local network mask.</param>
        /// <param name="oLocal_GatewayAddress">The local gateway address (NetworkInterface).</param>
        /// <param name="oRemote_IPAddress">The remote (peer) ip address.</param>
        /// <param name="oRemote_NetworkMask">The remote (peer) network mask.</param>
        /// <param name="oRemote_GatewayAddress">The remote (peer) gatewayaddress</param>
        /// <returns>True: if host specified by remote (peer) adresses is reachable by local interface (defined by local adresses).</returns>
        public static bool IsHostReachable(IPAddress oLocal_IPAddress,  IPAddress oLocal_NetworkMask,  IPAddress oLocal_GatewayAddress,
                                                        IPAddress oRemote_IPAddress, IPAddress oRemote_NetworkMask, IPAddress oRemote_GatewayAddress)
        {
            // Gateways are not checked here but are dereferenced below; pass IPAddress(0) for
            // none, never null.
            if(oLocal_IPAddress == null || oLocal_NetworkMask == null || oRemote_IPAddress == null || oRemote_NetworkMask == null)
                throw new System.ArgumentNullException("oLocal_IPAddress , oLocal_NetworkMask , oRemote_IPAddress , oRemote_NetworkMask ", "Parameter was null");

            // IPAddress.Address throws SocketException for IPv6, so all six arguments must be
            // IPv4. These two values are used only in the gateway branch.
            long LocalGateway = oLocal_NetworkMask.Address & oLocal_GatewayAddress.Address;			// this is the network id of the local gateway
            long RemoteGateway = oRemote_NetworkMask.Address & oRemote_GatewayAddress.Address;			// this is the network id of the device gateway

            // PC OR device has no gateway set. This means normally a direct connection via crossover cable, e.g.
            // in this case IP address PC and device must be the same, even if masked with common network mask...
            if(oLocal_GatewayAddress.Address == 0 || oRemote_GatewayAddress.Address == 0)
            {
                long CommonMask			= oLocal_NetworkMask.Address | oRemote_NetworkMask.Address;			// mask both PC and device network masks into commonmask

                long LocalNetworkId		= CommonMask & oLocal_IPAddress.Address;							// store both machine and device ip addresses into variables
                long RemoteNetworkId	= CommonMask & oRemote_IPAddress.Address;

                if(LocalNetworkId == 0 || RemoteNetworkId == 0 || LocalNetworkId != RemoteNetworkId)		// if ip address logic fails somewhere - break up !
                    return false;
            }
            // both PC and device have gateways set, each address must lie in the network of its own gateway ...
            else
            {
                long LocalNetworkId  = oLocal_NetworkMask.Address & oLocal_IPAddress.Address;
                long RemoteNetworkId = oRemote_NetworkMask.Address & oRemote_IPAddress.Address;

                if(	LocalNetworkId == 0 || RemoteNetworkId == 0 || LocalNetworkId != LocalGateway || LocalGateway == 0 || RemoteGateway == 0 || RemoteNetworkId != RemoteGateway )
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Uses IPv4 protocol to check if the specified ip address and network mask are valid or not.
        /// </summary>
        /// <param name="oIPAddress"></param>
        /// <param name="oNetworkMask"></param>
        /// <returns></returns>
        public static bool ValidateNetworkAddress(IPAddress oIPAddress, IPAddress oNetworkMask)
        {
            if(oIPAddress == null || oNetworkMask == null)
                return false;

            // GetAddressBytes yields 16 bytes for IPv6, which the length test rejects.
            byte[] pIP4 = oIPAddress.GetAddressBytes() ;		// Determine whether the provided IP address is an IPv4 address ...
            byte[] pMask4 = oNetworkMask.GetAddressBytes() ;

            if(pIP4.Length == 4 && pMask4.Length == 4)			// if it is an IPv4 address ...
            {
                // Only 1..223 pass as first byte, which excludes 0 and 224 and above; host bits of
                // the address are not checked against the mask.
                if(pIP4[0] < 1 || pIP4[0] > 223)					// check if first byte of IP is in valid IP range ...
                    return false ;
                else
                    // check if each byte of Netmask is a valid mask value ...
                    for(int i = 0; i < pMask4.Length; i++)
                    {
                        // Each byte must be a run of leading one bits.
                        if( pMask4[i] != 0 && 
                            pMask4[i] != 128 && 
                            pMask4[i] != 192 && 
                            pMask4[i] != 224 && 
                            pMask4[i] != 240 && 
                            pMask4[i] != 248 &&
                            pMask4[i] != 252 && 
                            pMask4[i] != 254 && 
                            pMask4[i] != 255 
                            )
                            return false ;
                    }

                if(pMask4[0] == 0)		// First byte of Network mask must not be 0 ...
                    return false ;
                else
                {
                    if(pMask4[0] != 255)
                        if(pMask4[1] != 0 || pMask4[2] != 0 || pMask4[3] != 0)	// First element of Network Mask not set to 255, thus all others must be set to 0 ...
                            return false ;
                    if(pMask4[1] != 0 && pMask4[0] != 255)	// Second byte may only be set if the first is full 255
                        return false ;
                    else
                    {
                        if(pMask4[1] != 255)
                            if(pMask4[2] != 0 || pMask4[3] != 0)		// Second element od network mask set to x<255 thus elements 3,4 must be set to 0.
                                return false ;
                        if(pMask4[2] != 0)	// Third byte only allowed o be different than 0 if first and second byte have 255
                            if(pMask4[0] != 255 || pMask4[1] != 255)
                                return false ;
                        if(	pMask4[2] != 255 &&
                            pMask4[3] != 0  )						// consequence of above check .....
                            return false ;
                        else
                        {
                            if(pMask4[3] == 254 || pMask4[3] == 255)		// device firmware does not allow setting network mask of 254 or 255
                                return false ;
                            else
                            {
                                if(pMask4[3] != 0)				// First three bytes of network mask must be 255
                                    if(pMask4[0] != 255 || pMask4[1] != 255 || pMask4[2] != 255)
                                        return false ;
                                return true;
                            }
                        }
                    }
                }
            }
            else		// Only IPv4 protocol supported
                return false;
        }
        #endregion

    }
}
