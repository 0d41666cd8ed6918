using System;
using System.IO;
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
