//////////////////////////////////////////////////////////////////////////
// STAND-IN for the SBOX-M camera device: the device services of the device manager dialog.
//  - reset:      "-CRESET_" (UINT reset type, UINT reboot delay in ms) ends the session; the device
//                answers nothing (discovery, data port) until it has restarted after the delay.
//                The session it ended still sends its LOGOUT later on: that one LOGOUT (within
//                c_iResetSessionLogout_s) leaves the session of the next login alone
//  - firmware:   "Firmware.bin" holds the image the device runs; the image begins with the line
//                "SBOX-M firmware <application name> <a.b.c.d> for <hardware version>", from which
//                the net-info's application name and version follow at each restart. A download
//                of an image without that line or for other hardware is refused (0xFF); a new
//                image runs from the restart that follows the LOGOUT after the download
//  - network:    settings sent by "-DNETINF" + "-CREBOOT" are taken at the restart (address mode,
//                address, mask, gateway, data and message port, search TTL); where the machine has
//                no such address the data port keeps listening on the command line's address
//                (loopback), while the net-info reports what was sent
//////////////////////////////////////////////////////////////////////////
using System;
using System.Text;
using System.Threading;

using Zallevia.FCT.PlugInImplementation.SBOX_M.Base;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.DeviceStandIn
{
	public partial class SBOX_M_DeviceStandIn
	{
		#region state of the services
		private bool m_bRestarting = false;					// between reset and restart: no answers
		private DateTime m_oResetSessionLogoutUntil = DateTime.MinValue;	// the reset session's LOGOUT is still to come
		private bool m_bFirmwareDownloaded = false;			// a new image runs from the next restart

		public const string c_strFirmwareHeader = "SBOX-M firmware ";
		public const int c_iResetSessionLogout_s = 30;
		#endregion

		#region reset, logout and restart
		/// <summary>"-CRESET_": the session ends; no answers until the restart after the delay.</summary>
		private byte[] Reset(byte[] baData)
		{
			int iDelay_ms = baData.Length >= 8 ? BitConverter.ToInt32(baData, 4) : 0;
			m_bLoggedIn = false;
			m_bRestarting = true;
			m_oResetSessionLogoutUntil = DateTime.Now.AddMilliseconds(iDelay_ms).AddSeconds(c_iResetSessionLogout_s);
			Console.WriteLine("reset (type " + (baData.Length >= 4 ? BitConverter.ToInt32(baData, 0) : 0) + "), restarts in " + iDelay_ms + " ms");
			Restart(iDelay_ms);
			return Status(0);
		}

		/// <summary>"-CLOGOUT": the session ends (not by the LOGOUT of a session a reset ended); a new image makes the device restart.</summary>
		private byte[] Logout()
		{
			if (DateTime.Now < m_oResetSessionLogoutUntil)
			{
				m_oResetSessionLogoutUntil = DateTime.MinValue;
				return Status(0);
			}
			m_bLoggedIn = false;
			if (m_bFirmwareDownloaded)
			{
				m_bRestarting = true;
				Restart(1000);
			}
			return Status(0);
		}

		/// <summary>Restarts once the reply is out and the delay is over.</summary>
		private void Restart(int iDelay_ms)
		{
			ThreadPool.QueueUserWorkItem(delegate
			{
				Thread.Sleep(200 + Math.Max(0, iDelay_ms));
				lock (this)
					try
					{
						Reboot();
						Console.WriteLine("restarted");
					}
					catch (Exception ex)
					{
						Console.Error.WriteLine("restart: " + ex.Message);
					}
					finally
					{
						m_bRestarting = false;
					}
			});
		}
		#endregion

		#region firmware
		public static string FirmwareImage(string strApplicationName, string strVersion, string strHardwareVersion)
		{
			return c_strFirmwareHeader + strApplicationName + " " + strVersion + " for " + strHardwareVersion + "\n";
		}

		/// <summary>Application name, packed version and hardware version of an image's first line; false for no image.</summary>
		private static bool ReadFirmware(byte[] baImage, out string strName, out uint uiVersion, out string strHardware)
		{
			strName = strHardware = null;
			uiVersion = 0;
			string strLine = Encoding.ASCII.GetString(baImage).Split('\n')[0];
			int iFor = strLine.LastIndexOf(" for ");
			if (!strLine.StartsWith(c_strFirmwareHeader) || iFor < 0)
				return false;
			string[] straApplication = strLine.Substring(c_strFirmwareHeader.Length, iFor - c_strFirmwareHeader.Length).Split(' ');
			strName = string.Join(" ", straApplication, 0, straApplication.Length - 1);
			strHardware = strLine.Substring(iFor + 5);
			return strName.Length > 0 && ParseVersion(straApplication[straApplication.Length - 1], out uiVersion);
		}

		/// <summary>"a.b.c.d" packed as the net-info's ApplicationVersion.</summary>
		private static bool ParseVersion(string strVersion, out uint uiVersion)
		{
			uiVersion = 0;
			string[] straParts = strVersion.Split('.');
			byte bPart;
			foreach (string strPart in straParts)
			{
				if (!byte.TryParse(strPart, out bPart))
					return false;
				uiVersion = (uiVersion << 8) | bPart;
			}
			return straParts.Length == 4;
		}

		/// <summary>True for an image this device's hardware runs.</summary>
		private bool FirmwareFits(byte[] baImage)
		{
			string strName, strHardware;
			uint uiVersion;
			return ReadFirmware(baImage, out strName, out uiVersion, out strHardware)
				&& string.Equals(strHardware, m_oNetInf.HardwareVersion, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>At a restart: the net-info names the application of the stored image.</summary>
		private void RunFirmware()
		{
			string strName, strHardware;
			uint uiVersion;
			m_bFirmwareDownloaded = false;
			if (!ReadFirmware(m_oFiles[c_strFirmware], out strName, out uiVersion, out strHardware))
				return;
			bool bNew = m_oNetInf.ApplicationVersion != uiVersion || m_oNetInf.ApplicationTypeName != strName;
			m_oNetInf.ApplicationTypeName = strName;
			m_oNetInf.ApplicationVersion = uiVersion;
			if (bNew)
				Console.WriteLine("runs firmware " + strName + " " + m_oNetInf.GetApplicationVersion());
		}
		#endregion
	}
}
