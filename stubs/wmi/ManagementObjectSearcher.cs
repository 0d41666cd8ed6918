// Stand-in for WMI's System.Management (ManagementObjectSearcher, ManagementObjectCollection, ManagementObject),
// a Windows service that Mono does not implement. It answers only the query the plug-in asks,
// Win32_NetworkAdapterConfiguration WHERE IPEnabled = 'TRUE', from this machine's own network interfaces.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace System.Management
{
	/// <summary>Runs a WMI query: here only the enabled IP adapters' configuration.</summary>
	public class ManagementObjectSearcher
	{
		private const string AdapterQuery = "SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled = 'TRUE'";
		private string m_strQuery;

		public ManagementObjectSearcher(string queryString)
		{
			m_strQuery = queryString;
		}

		/// <summary>One object per interface that has an IPv4 address, with IPAddress, IPSubnet and DefaultIPGateway.</summary>
		public ManagementObjectCollection Get()
		{
			if (m_strQuery == null || String.Compare(m_strQuery.Trim(), AdapterQuery, StringComparison.OrdinalIgnoreCase) != 0)
				throw new NotSupportedException("Only the query \"" + AdapterQuery + "\" is answered: " + m_strQuery);

			List<ManagementObject> oAdapters = new List<ManagementObject>();
			foreach (NetworkInterface oInterface in NetworkInterface.GetAllNetworkInterfaces())
			{
				IPInterfaceProperties oProperties = oInterface.GetIPProperties();
				List<string> oAddresses = new List<string>();
				List<string> oMasks = new List<string>();
				foreach (UnicastIPAddressInformation oUnicast in oProperties.UnicastAddresses)
				{
					if (oUnicast.Address.AddressFamily != AddressFamily.InterNetwork)
						continue;
					oAddresses.Add(oUnicast.Address.ToString());
					oMasks.Add(oUnicast.IPv4Mask.ToString());
				}
				if (oAddresses.Count == 0)
					continue;
				List<string> oGateways = new List<string>();
				foreach (GatewayIPAddressInformation oGateway in oProperties.GatewayAddresses)
					if (oGateway.Address.AddressFamily == AddressFamily.InterNetwork)
						oGateways.Add(oGateway.Address.ToString());

				ManagementObject oAdapter = new ManagementObject();
				oAdapter.m_oProperties["IPAddress"] = oAddresses.ToArray();
				oAdapter.m_oProperties["IPSubnet"] = oMasks.ToArray();
				oAdapter.m_oProperties["DefaultIPGateway"] = oGateways.Count > 0 ? oGateways.ToArray() : null;	// WMI gives null where none is set
				oAdapters.Add(oAdapter);
			}
			return new ManagementObjectCollection(oAdapters);
		}
	}

	/// <summary>The objects a query found.</summary>
	public class ManagementObjectCollection : IEnumerable
	{
		private List<ManagementObject> m_oObjects;

		internal ManagementObjectCollection(List<ManagementObject> oObjects)
		{
			m_oObjects = oObjects;
		}

		public IEnumerator GetEnumerator()
		{
			return m_oObjects.GetEnumerator();
		}
	}

	/// <summary>One object of a query's result: its properties by name.</summary>
	public class ManagementObject
	{
		internal Dictionary<string, object> m_oProperties = new Dictionary<string, object>();

		public object this[string propertyName]
		{
			get { return m_oProperties[propertyName]; }
		}
	}
}
