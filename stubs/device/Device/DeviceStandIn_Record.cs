//////////////////////////////////////////////////////////////////////////
// STAND-IN for the SBOX-M device's recorder (part of SBOX_M_DeviceStandIn, see DeviceStandIn.cs).
//  - "-CRECINI" (mode, address) prepares a recording: samples of an earlier one are dropped
//  - "-CRECSTA" (mode) starts it: Immediate and Live sample at once, Timed once its trigger
//                delay is over; every sample interval one time-stamped frame with a picture drawn
//                from the device's state is taken, until the record time is up (then the samples
//                are ready for download) or "-CRECABO" ends it; a device without a record time
//                refuses the start (0x55)
//  - "-CRECABO"  ends a recording and releases its samples (abort, or after the download)
//  - "-URECSTS"  status, mode, number of samples and the record settings
//  - "-URECDAT"  the samples from the index in the header data on, as many whole samples as fit
//                into the transfer buffer; a sample larger than the buffer cannot be sent (0x66)
// Settings (command line): --record-time <s> (default 3, 0: none set), --sample-interval <ms>
// (default 200), --trigger-delay <s> (default 2), --transfer-buffer <bytes> (default 1048576).
//////////////////////////////////////////////////////////////////////////
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Threading;

using Zallevia.FCT.PlugInImplementation.SBOX_M.Base;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.DeviceStandIn
{
	public partial class SBOX_M_DeviceStandIn
	{
		#region recorder state
		private eDevice_RecordMode m_eRecordMode = eDevice_RecordMode.Inactive;
		private eDevice_RecordStatus m_eRecordStatus = eDevice_RecordStatus.Inactive;
		private List<KeyValuePair<DateTime, byte[]>> m_oaSamples = new List<KeyValuePair<DateTime, byte[]>>();
		private DateTime m_oRecordTrigger = DateTime.MinValue;	// when the sampling begins (begun)
		private Timer m_oRecordTimer = null;
		private int m_iRecordTime_ms = -1;						// -1: settings not read yet
		private int m_iSampleInterval_ms;
		private int m_iTriggerDelay_ms;
		private int m_iTransferBuffer;
		#endregion

		#region commands
		/// <summary>The reply to a record command of a logged-in session.</summary>
		private byte[] RecordAnswer(string strCommand, DeviceManager_DataPackage oCommand)
		{
			ReadRecordSettings();
			BinaryReader oReader = new BinaryReader(new MemoryStream(oCommand.Data));
			switch (strCommand)
			{
				case "-CRECINI":
					if (oCommand.Data.Length < 4)
						return Status(0xFF);
					eDevice_RecordMode eMode = (eDevice_RecordMode)oReader.ReadInt32();
					if (eMode != eDevice_RecordMode.Immediate && eMode != eDevice_RecordMode.Timed && eMode != eDevice_RecordMode.Live)
						return Status(0xFF);
					StopRecordTimer();
					m_oaSamples.Clear();
					m_eRecordMode = eMode;
					m_eRecordStatus = eDevice_RecordStatus.Initialized;
					Console.WriteLine("record initialized: " + eMode);
					return Status(0);
				case "-CRECSTA":
					if (oCommand.Data.Length < 4 || m_eRecordStatus != eDevice_RecordStatus.Initialized || (eDevice_RecordMode)oReader.ReadInt32() != m_eRecordMode)
						return Status(0xFF);
					if (m_iRecordTime_ms <= 0)
					{
						Console.WriteLine("record start refused: no record time set");
						return Status(0x55);
					}
					m_oRecordTrigger = DateTime.Now.AddMilliseconds(m_eRecordMode == eDevice_RecordMode.Timed ? m_iTriggerDelay_ms : 0);
					m_eRecordStatus = m_eRecordMode == eDevice_RecordMode.Timed ? eDevice_RecordStatus.Wait_VariableLoad : eDevice_RecordStatus.Sample;
					m_oRecordTimer = new Timer(delegate { lock (this) RecordTick(); }, null, 0, m_iSampleInterval_ms);
					Console.WriteLine("record started: " + m_eRecordMode);
					return Status(0);
				case "-CRECABO":
					StopRecordTimer();
					Console.WriteLine("record ended, " + m_oaSamples.Count + " samples released");
					m_oaSamples.Clear();
					m_eRecordMode = eDevice_RecordMode.Inactive;
					m_eRecordStatus = eDevice_RecordStatus.Inactive;
					return Status(0);
				case "-URECSTS":
					MemoryStream oStatus = new MemoryStream();
					BinaryWriter oWriter = new BinaryWriter(oStatus);
					oWriter.Write((int)m_eRecordStatus);
					oWriter.Write((int)m_eRecordMode);
					oWriter.Write(m_oaSamples.Count);
					oWriter.Write(m_iRecordTime_ms);
					oWriter.Write(m_iSampleInterval_ms);
					oWriter.Write(m_iTriggerDelay_ms);
					return Reply(strCommand, oStatus.ToArray());
				case "-URECDAT":
					return Samples(strCommand, oCommand.HeaderData_Received);
			}
			return Status(0xFF);
		}

		/// <summary>
		/// Samples from iFirst on: count, ticks of the trigger (0 before it), then ticks, length and
		/// PNG of each sample. Without a recording there is nothing to send (0x44).
		/// </summary>
		private byte[] Samples(string strCommand, int iFirst)
		{
			if (m_eRecordStatus < eDevice_RecordStatus.Sample)
				return Status(0x44);
			int iCount = 0;
			int iSize = 12;
			while (iFirst + iCount < m_oaSamples.Count && iSize + 12 + m_oaSamples[iFirst + iCount].Value.Length <= m_iTransferBuffer)
				iSize += 12 + m_oaSamples[iFirst + iCount++].Value.Length;
			if (iCount == 0 && iFirst < m_oaSamples.Count)
			{
				Console.WriteLine("sample " + iFirst + " does not fit into the transfer buffer");
				return Status(0x66);
			}
			MemoryStream oData = new MemoryStream();
			BinaryWriter oWriter = new BinaryWriter(oData);
			oWriter.Write(iCount);
			oWriter.Write(m_eRecordStatus > eDevice_RecordStatus.Wait_VariableLoad ? m_oRecordTrigger.Ticks : 0L);
			for (int i = iFirst; i < iFirst + iCount; i++)
			{
				oWriter.Write(m_oaSamples[i].Key.Ticks);
				oWriter.Write(m_oaSamples[i].Value.Length);
				oWriter.Write(m_oaSamples[i].Value);
			}
			return Reply(strCommand, oData.ToArray());
		}

		private static byte[] Reply(string strCommand, byte[] baData)
		{
			DeviceManager_DataPackage oReply = new DeviceManager_DataPackage();
			oReply.CommandName_Send = strCommand;
			oReply.Data = baData;
			return oReply.GetSendData();
		}
		#endregion

		#region sampling
		/// <summary>Every sample interval: the trigger, one sample, the end of the record time.</summary>
		private void RecordTick()
		{
			if (m_oRecordTimer == null)
				return;
			DateTime oNow = DateTime.Now;
			if (m_eRecordStatus == eDevice_RecordStatus.Wait_VariableLoad && oNow >= m_oRecordTrigger)
			{
				m_eRecordStatus = eDevice_RecordStatus.Sample;
				m_oRecordTrigger = oNow;
			}
			if (m_eRecordStatus != eDevice_RecordStatus.Sample)
				return;
			if ((oNow - m_oRecordTrigger).TotalMilliseconds >= m_iRecordTime_ms)
			{
				StopRecordTimer();
				m_eRecordStatus = eDevice_RecordStatus.DataReady;
				m_eRecordMode = eDevice_RecordMode.Inactive;
				Console.WriteLine("recorded " + m_oaSamples.Count + " samples");
				return;
			}
			m_oaSamples.Add(new KeyValuePair<DateTime, byte[]>(oNow, RecordImage(oNow, m_oaSamples.Count)));
		}

		private void StopRecordTimer()
		{
			if (m_oRecordTimer != null)
				m_oRecordTimer.Dispose();
			m_oRecordTimer = null;
		}

		/// <summary>A PNG drawn from the device's state: name, sample number and time, a bar that grows with the recording.</summary>
		private byte[] RecordImage(DateTime oTime, int iSample)
		{
			int iHash = m_oNetInf.DeviceUniqueID.GetHashCode();
			using (Bitmap oBitmap = new Bitmap(320, 240))
			using (Graphics oGraphics = Graphics.FromImage(oBitmap))
			{
				oGraphics.Clear(Color.FromArgb(20 + (iHash & 0x5F), 20 + ((iHash >> 8) & 0x5F), 20 + ((iHash >> 16) & 0x5F)));
				oGraphics.FillRectangle(Brushes.Orange, 10, 200, Math.Min(300, 10 + iSample * 300 / Math.Max(1, m_iRecordTime_ms / m_iSampleInterval_ms)), 20);
				oGraphics.FillEllipse(Brushes.Red, 290, 10, 20, 20);
				try
				{
					using (Font oFont = new Font(FontFamily.GenericSansSerif, 12))
						oGraphics.DrawString(m_oNetInf.DeviceName + "\r\nREC " + m_eRecordMode + "\r\nSample " + iSample + "\r\n" + oTime.ToString("HH:mm:ss.fff"),
							oFont, Brushes.White, 10, 10);
				}
				catch (Exception)
				{
					// no font on this machine: the picture keeps its colour and bar
				}
				MemoryStream oStream = new MemoryStream();
				oBitmap.Save(oStream, ImageFormat.Png);
				return oStream.ToArray();
			}
		}

		/// <summary>The record settings of the command line (read once).</summary>
		private void ReadRecordSettings()
		{
			if (m_iRecordTime_ms >= 0)
				return;
			Dictionary<string, string> oArgs = new Dictionary<string, string>();
			string[] straArgs = Environment.GetCommandLineArgs();
			for (int i = 1; i + 1 < straArgs.Length; i++)
				if (straArgs[i].StartsWith("--"))
					oArgs[straArgs[i].Substring(2).ToLower()] = straArgs[i + 1];
			m_iRecordTime_ms = (int)(double.Parse(Arg(oArgs, "record-time", "3"), CultureInfo.InvariantCulture) * 1000);
			m_iSampleInterval_ms = Math.Max(10, int.Parse(Arg(oArgs, "sample-interval", "200")));
			m_iTriggerDelay_ms = (int)(double.Parse(Arg(oArgs, "trigger-delay", "2"), CultureInfo.InvariantCulture) * 1000);
			m_iTransferBuffer = int.Parse(Arg(oArgs, "transfer-buffer", "1048576"));
		}
		#endregion
	}
}
