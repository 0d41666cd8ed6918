using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

using Zallevia.FCT.PlugInImplementation.SBOX_M.Base;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Translation;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Tests
{
	public class BaseTests
	{
		[Fact]
		public void DataPackage_SentFrame_IsReadBackByAPackageOfTheSameName()
		{
			DeviceManager_DataPackage oSend = new DeviceManager_DataPackage("TESTPK");
			oSend.Data = new byte[] { 1, 2, 3, 4, 5 };
			byte[] baFrame = oSend.GetSendData();

			// the device answers a request with a frame named like the package's send command
			DeviceManager_DataPackage oReceive = new DeviceManager_DataPackage("TESTPK");
			baFrame[1] = (byte)'U';
			Assert.True(oReceive.SetData_FromResponse(baFrame));
			Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, oReceive.Data);
		}

		[Fact]
		public void DataPackage_TwoByteReply_IsTheDevicesErrorStatus()
		{
			DeviceManager_DataPackage oPackage = new DeviceManager_DataPackage("TESTPK");
			Assert.False(oPackage.SetData_FromResponse(new byte[] { 5, 0 }));
		}

		[Fact]
		public void DataPackage_File_SentFrame_LengthFieldCountsWhatFollowsTheHeader_AsInTheOtherFrames()
		{
			DeviceManager_DataPackage_File oSend = new DeviceManager_DataPackage_File(null, 1, "firmware.bin", 0, new DateTime(0), 0);
			oSend.Data = new byte[] { 1, 2, 3 };
			byte[] baFrame = oSend.GetSendData();
			Assert.Equal((uint)(baFrame.Length - 26), BitConverter.ToUInt32(baFrame, 22));
		}

		[Fact]
		public void NetInf_NewPacket_KeepsTheDeviceName_AndEachFieldAtItsOwnBytes()
		{
			DeviceManager_DataPackage_NetInf oNetInf = new DeviceManager_DataPackage_NetInf();
			string strChangedTo = null;
			oNetInf.DeviceNameChanged += delegate(object sender, DeviceEventArgs e) { strChangedTo = (string)e.Tag; };
			oNetInf.SetDeviceName("Cam Nord");
			Assert.Equal("Cam Nord", oNetInf.DeviceName);
			Assert.Equal("Cam Nord", strChangedTo);

			// the IPv4 gateway after the IPv6 mask (bytes 54..69), not on its last bytes
			oNetInf.IPv6_Mask = IPAddress.Parse("ffff:ffff:ffff:ffff:ffff:ffff:ffff:ff00");
			oNetInf.IPv4_Gateway = IPAddress.Parse("127.0.0.1");
			Assert.Equal(IPAddress.Parse("ffff:ffff:ffff:ffff:ffff:ffff:ffff:ff00"), oNetInf.IPv6_Mask);
			Assert.Equal(new byte[] { 127, 0, 0, 1 }, oNetInf.Data.Skip(70).Take(4));
		}

		/// <summary>A list's enumerator goes on over its items when the list itself is collected meanwhile.</summary>
		[Fact]
		public void Lists_EnumeratorKeepsItsItems_WhenTheListIsCollected()
		{
			IEnumerator oSteps = null, oDevices = null;
			Thread oThread = new Thread(delegate()
			{
				ProcStepList oStepList = new ProcStepList(1);
				oStepList.Add(new ProcStep());
				oSteps = oStepList.GetEnumerator();
				Device_NetworkPropertyList oDeviceList = new Device_NetworkPropertyList();
				oDeviceList.Add(new Device_NetworkProperties());
				oDevices = oDeviceList.GetEnumerator();
			});
			oThread.Start();
			oThread.Join();
			GC.Collect();
			GC.WaitForPendingFinalizers();
			Assert.True(oSteps.MoveNext());
			Assert.True(oDevices.MoveNext());
		}

		/// <summary>'-' before the bar knows a recording: the value and the range start stay at the earliest time.</summary>
		[Fact]
		public void TimeRangeBar_MinusBeforeInitialize_StopsAtTheEarliestTime()
		{
			using (Time_RangePosition_Ctrl oBar = new Time_RangePosition_Ctrl())
			{
				typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(oBar, new object[] { new KeyPressEventArgs('-') });
				Assert.Equal(DateTime.MinValue, oBar.Value);
			}
		}

		[Fact]
		public void TranslationTable_TranslatesIntoTheChosenLanguage_AndGivesNullForUnknownIds()
		{
			string strPath = Path.GetTempFileName();
			File.WriteAllText(strPath,
				"<TranslationTable xmlns=\"http://Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Translation\" Version=\"1\">" +
				"<Language ID=\"DE\" Description=\"Deutsch\"/><Language ID=\"EN\" Description=\"English\"/>" +
				"<Item ID=\"A\"><Translation Language=\"DE\" Content=\"Verbinden\"/><Translation Language=\"EN\" Content=\"Connect\"/></Item>" +
				"<Item ID=\"B\"><Translation Language=\"DE\" Content=\"Nur deutsch\"/></Item>" +
				"</TranslationTable>");
			TranslationTable oTable = new TranslationTable(strPath);
			int iChanged = 0;
			oTable.LanguageChanged += delegate { iChanged++; };

			Assert.Equal("Verbinden", oTable.Translate("A"));
			oTable.SetLanguage("EN");
			Assert.Equal("Connect", oTable.Translate("A"));
			Assert.Null(oTable.Translate("B"));
			Assert.Null(oTable.Translate("Unknown"));
			Assert.Equal(1, iChanged);
			File.Delete(strPath);
		}

		[Fact]
		public void Stream_ProgressWrapper_ReportsEachBlockWhileBinaryFormatterReads()
		{
			MemoryStream oStream = new MemoryStream();
			new BinaryFormatter().Serialize(oStream, new string('x', 5000));
			oStream.Position = 0;

			Stream_ProgressWrapper oWrapper = new Stream_ProgressWrapper(oStream, 1024);
			long lLastEnd = 0;
			int iBlocks = 0;
			oWrapper.IOBlockFinished += delegate(object sender, ProgressIOEventArgs e)
			{
				Assert.Equal(lLastEnd, e.Position);
				Assert.True(e.Count <= 1024);
				lLastEnd = e.Position + e.Count;
				iBlocks++;
			};

			Assert.Equal(new string('x', 5000), new BinaryFormatter().Deserialize(oWrapper));
			Assert.True(iBlocks >= 5);
			Assert.Equal(oStream.Length, lLastEnd);
		}
	}
}
