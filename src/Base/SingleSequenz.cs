using System;
using System.IO;
using System.Security;
using System.Collections.Generic;
using System.Runtime;
using System.Runtime.Serialization;
using System.Reflection;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using Zallevia.Common.HelpSupport;
using Zallevia.Common.HelpSupport.Help;

using Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Interfaces;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Translation;


using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;

using SerializationException = System.Runtime.Serialization.SerializationException;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
	[Serializable]
	public class SingleSequenz : ISerializable, ISingleSequenz, IHelp_Host, IHelp_Provider
		, ITranslation_Host, ITranslation_Provider, ICloneable
	{
		// translation support events
		public event EventHandler LanguageChanged;

		// event for data changed
		public event EventHandler DataChanged;

		// define flag for IsDisposed property
		protected bool m_bIsDisposed = false;

		// the data
		private MultiSequenz m_oMultiSequenz = null;
		// Sequenz data and Device
		private ISequenzDataList m_itfSequenzDataList = null;
		private IDevice	m_itfDevice = null;

		// translation suport
		private TranslationTable m_oDevice_TranslationTable = null;

		// device plug-in manager
		private IDevice_PlugInManager m_itfDevice_PlugInManager = null;

		// the help support members
		private CHelp m_oDeviceHelpSupport = null;

		// the user controls
		private SettingsCtrl m_oSettingsCtrl = null;
		private PlayCtrl m_oPlayCtrl = null;
		private RecordCtrl m_oRecordCtrl = null;
		private ExportCtrl m_oExportCtrl = null;

		// 5.1.01 decided to store modification mark in sequence and not in device because then
		// it cannot be cleared by sequence manager
		bool m_bModifiedFlag = false;

		// construtor
		public SingleSequenz(MultiSequenz oMultiSequenz )
		{
			// check arguments
			if (oMultiSequenz == null)
				throw new System.ArgumentNullException("MultiSequenz oMultiSequenz"
					,"SingleSequenz(): Contructor was called with null reference");

			// member initialization
			m_oMultiSequenz = oMultiSequenz;

			// register event for translation support check
			if (m_oMultiSequenz.PlugInModule != null)
				m_oMultiSequenz.PlugInModule.LanguageChanged += new EventHandler(OnLanguageChanged);
			// Reads the module language at once, so panels created later start translated without
			// waiting for a change event.
			if (m_oMultiSequenz.PlugInModule != null)
				OnLanguageChanged(null, null);

			// 5.01.2 events for download and upload
			m_oMultiSequenz.DisplayRecordData += new DisplayData(OnDisplayRecordData);
			m_oMultiSequenz.DisplayLiveData += new DisplayData(OnDisplayLiveData);

			m_itfDevice_PlugInManager = null;
			m_itfDevice = null;
			m_itfSequenzDataList = null;
		}

		/// <summary>
		/// throw away constructor for clone()
		/// </summary>
		/// <param name="oMultiSequenz"></param>
		/// <param name="itfDevice_PlugInManager"></param>
		/// <param name="itfDevice"></param>
		/// <param name="itfSequenzDataList"></param>
		protected SingleSequenz(MultiSequenz oMultiSequenz, IDevice_PlugInManager itfDevice_PlugInManager
														, IDevice itfDevice, ISequenzDataList itfSequenzDataList)
		{
			m_oMultiSequenz             = oMultiSequenz;
			m_itfDevice_PlugInManager   = itfDevice_PlugInManager;
			m_itfDevice                 = itfDevice;
			m_itfSequenzDataList        = itfSequenzDataList;
		}

		// destructor
		~SingleSequenz()
		{
			//delete forms and controls
			Dispose();

			m_itfDevice_PlugInManager = null;

			m_itfDevice = null;
			m_itfSequenzDataList = null;
			m_oMultiSequenz = null;
		}

		protected SingleSequenz( SerializationInfo oSerInfo
													 , StreamingContext oStrmContext )
		{
			// A deserialized instance starts without a parent. Initialize must be called before
			// anything that needs PlugInModule.
			m_oMultiSequenz = null;

			// deserialize Sequenz data
			Deserialize(oSerInfo, oStrmContext);
		}

		// ReadOnly property
		public bool IsDisposed
		{
			get { return m_bIsDisposed; }
		}
		/// <summary>
		/// The flag makes repeated calls do nothing. Controls are removed from their parent before
		/// disposal so the parent holds no disposed child. The device and the list must implement
		/// IDisposable, or the cast throws.
		/// </summary>
		public void Dispose()
		{
			// check disposal flag
			if (m_bIsDisposed)
				return;

			// set disposal falg
			m_bIsDisposed = true;

			// destroy user controls
			if (m_oRecordCtrl != null)
			{
				if (m_oRecordCtrl.Parent != null)
					m_oRecordCtrl.Parent.Controls.Remove(m_oRecordCtrl);
				if (m_oRecordCtrl.IsDisposed == false)
					m_oRecordCtrl.Dispose();
				m_oRecordCtrl = null;
			}

			if (m_oPlayCtrl != null)
			{
				if (m_oPlayCtrl.Parent != null)
					m_oPlayCtrl.Parent.Controls.Remove(m_oPlayCtrl);
				if (m_oPlayCtrl.IsDisposed == false)
					m_oPlayCtrl.Dispose();
				m_oPlayCtrl = null;
			}

			if (m_oExportCtrl != null)
			{
				if (m_oExportCtrl.Parent != null)
					m_oExportCtrl.Parent.Controls.Remove(m_oExportCtrl);
				if (m_oExportCtrl.IsDisposed == false)
					m_oExportCtrl.Dispose();
				m_oExportCtrl = null;
			}

			if (m_oSettingsCtrl != null)
			{
				if (m_oSettingsCtrl.Parent != null)
					m_oSettingsCtrl.Parent.Controls.Remove(m_oSettingsCtrl);
				if (m_oSettingsCtrl.IsDisposed == false)
					m_oSettingsCtrl.Dispose();
				m_oSettingsCtrl = null;
			}
			//destroy the plugin objects

			if (m_itfDevice != null)
				((IDisposable)m_itfDevice).Dispose();

			if (m_itfSequenzDataList != null)
				((IDisposable)m_itfSequenzDataList).Dispose();

			// unregister events
			if (m_oMultiSequenz != null)
			{
				if (m_oMultiSequenz.PlugInModule != null)
					m_oMultiSequenz.PlugInModule.LanguageChanged -= new EventHandler(OnLanguageChanged);

				// 5.01.2 events for download and upload
				m_oMultiSequenz.DisplayRecordData -= new DisplayData(OnDisplayRecordData);
				m_oMultiSequenz.DisplayLiveData -= new DisplayData(OnDisplayLiveData);
			}
		}

		//
		// serialization methods
		//
		public virtual void GetObjectData(System.Runtime.Serialization.SerializationInfo oSerInfo,
			System.Runtime.Serialization.StreamingContext oStrmContext)
		{
			// serialize Sequenz data
			Serialize(oSerInfo, oStrmContext);
		}

		/// <summary>
		/// The parent is not written. After reading the data back, Initialize has to connect the
		/// instance again.
		/// </summary>
		protected void Serialize(System.Runtime.Serialization.SerializationInfo oSerInfo,
			System.Runtime.Serialization.StreamingContext oStrmContext)
		{
			// serialize
			//
			// save SingleSequenzList of SingleSequenz
			oSerInfo.AddValue("SequenzDataList", m_itfSequenzDataList);

			// save Device
			oSerInfo.AddValue("Device", m_itfDevice);

			// save Device_PlugInManager, which is a SingleSequenz-private reference.
			oSerInfo.AddValue("Device_PlugInManager", m_itfDevice_PlugInManager);
		}

		protected bool Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			bool bResult = true;

			// deserialize

			

			// restore SequenzDataList
			try
			{
				// Each entry is restored on its own: a missing or unreadable entry leaves that
				// member null and makes the result false, and the remaining entries are still
				// read.
				m_itfSequenzDataList = (ISequenzDataList)oSerInfo.GetValue("SequenzDataList", typeof(ISequenzDataList));
			}
			catch (System.Runtime.Serialization.SerializationException)
			{
				m_itfSequenzDataList = null;
				bResult = false;
			}

			// restore Device
			try 
			{ 
				m_itfDevice = (IDevice)oSerInfo.GetValue("Device", typeof(IDevice)); 
			}
			catch (System.Runtime.Serialization.SerializationException)
			{
				m_itfDevice = null;
				bResult = false;
			}

			// restore Device_PlugInManager  which should work, although it is private member
			try 
			{ 
				m_itfDevice_PlugInManager = (IDevice_PlugInManager)oSerInfo.GetValue
					("Device_PlugInManager", typeof(IDevice_PlugInManager));

			}
			catch (System.Runtime.Serialization.SerializationException)
			{
				m_itfDevice_PlugInManager = null;
				bResult = false;
			}

			return bResult;
		}

		//
		// Prototyye implementation for ICloneable interface
		#region ICloneable member
		// ICloneable interface declares a Clone( ) method
		// ICloneable is provided for cloning of SeqManager

		// purpose of throw away clone is to save data for UNDO function
		// so all the links to other PlugIns were cleared 
		// and so no other events apart from from WriteSequenz command can be fired

		// the m_oSequenceDataList is cloned also, because if it would not be done,
		// the instance in this class was altered, and becomes private,
		// and could not be restored.
		public object Clone()
		{
			Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_PlugInManager oDevice_PlugInManagerClone = null;
			Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice oDeviceClone = null;
			Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.ISequenzDataList oSequenzDataListClone = null;

			if (m_itfDevice_PlugInManager != null)
				oDevice_PlugInManagerClone = (Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_PlugInManager)((ICloneable)m_itfDevice_PlugInManager).Clone();
			if (m_itfDevice != null)
				oDeviceClone = (Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice)((ICloneable)m_itfDevice).Clone();
			if (m_itfSequenzDataList != null)
				oSequenzDataListClone = (Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.ISequenzDataList)((ICloneable)m_itfSequenzDataList).Clone();

			// throw away clone, cannot connect to parents
			SingleSequenz oClone = new SingleSequenz(null, oDevice_PlugInManagerClone, oDeviceClone, oSequenzDataListClone);

			return oClone;
		}
		#endregion

		// initilaization
		public void Initialize( SingleSequenzList oSingleSequenzList )
		{
			// check args
			if (oSingleSequenzList == null)
				throw new System.ArgumentNullException("SingleSequenzList oSingleSequenzList"
					,"SingleSequenz(): Initialize was called with null reference");

			// member initialization
			m_oMultiSequenz = oSingleSequenzList.MultiSequenz;
			// The parent is taken from the list, so Initialize can also re-parent a clone or a
			// deserialized instance.
			if (m_oMultiSequenz == null)
				throw new System.ArgumentNullException("MultiSequenz oMultiSequenz"
					,"SingleSequenz(): Initialize was called with indirect null reference");

			// 5.10.01 link SequenzDataList to Sequence
			if (m_itfSequenzDataList != null)
				m_itfSequenzDataList.Initialize(this, m_itfDevice);

			// 5.02.01 give values for device
			if (m_itfDevice != null && m_oMultiSequenz != null)
				if (m_oMultiSequenz.DeviceManager != null) 
					m_itfDevice.InitializeDevice(this, m_itfSequenzDataList, m_oMultiSequenz.DeviceManager
						,m_oMultiSequenz.DeviceManager.DeviceCommand, null);
			else
				m_itfDevice.InitializeDevice(this, m_itfSequenzDataList, null, null, null);


			// register event for translation support check
			if (m_oMultiSequenz != null)
			{
				if (m_oMultiSequenz.PlugInModule != null)
					m_oMultiSequenz.PlugInModule.LanguageChanged += new EventHandler(OnLanguageChanged);

				// 5.01.2 events for download and upload
				m_oMultiSequenz.DisplayRecordData += new DisplayData(OnDisplayRecordData);
				m_oMultiSequenz.DisplayLiveData += new DisplayData(OnDisplayLiveData);
			}

			// Pulls the current language now so translation handlers registered so far start in
			// the right language.
			OnLanguageChanged(null, null);
		}

		public MultiSequenz MultiSequenz
		{
			get { return m_oMultiSequenz; }
		}

		public Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Interfaces.IDevicePlugInModule_SBOX_M PlugInModule
		{ get { return m_oMultiSequenz.PlugInModule; } }

		public ISequenzDataList SequenzDataList
		{
			get { return m_itfSequenzDataList; }
		}
		/// <summary>
		/// The new list is stored and linked before the device is told. If the device rejects it,
		/// false is returned but the list stays assigned.
		/// </summary>
		public bool SetRecord_SequenzDataList(ISequenzDataList itfSequenzDataList)
		{
			m_itfSequenzDataList = itfSequenzDataList;
			if (itfSequenzDataList != null) itfSequenzDataList.Initialize(this, this.m_itfDevice);
			if ((this.m_itfDevice != null) && 
				(this.m_itfDevice.SetRecord_SequenzDataList(this, itfSequenzDataList) == false))
				return false;

			return true;
		}

		public IDevice Device
		{
			get { return m_itfDevice; }
		}

		/// <summary>
		/// Translation support
		/// creates a translation table for a specified file exactly once
		/// </summary>
		/// <returns></returns>
		public bool CreateTranslationSupport(string strTranslationPath)
		{
			// create translation support class instance
			try
			{
				m_oDevice_TranslationTable = new TranslationTable(strTranslationPath);

				// if the language was already defined, take it
				if( Language.Length > 0 )
					m_oDevice_TranslationTable.SetLanguage(Language);
			}
			catch ( Exception ex )
			{
				MessageBox.Show(PlugInModule.Translate("SingleSequenz.DlgText1", "Übersetzungstabelle des Gerätes konnte nicht geladen werden.") + "\r\n" + ex.Message
					, PlugInModule.Translate("DialogTitle.Error", "Fehler"));  
				Trace.WriteLine(ex.Message);
				return false;
			}

			// return success value
			return true;
		}

		public virtual void OnLanguageChanged(object sender, System.EventArgs e)
		{
			// Setting Language also raises LanguageChanged, so local handlers run here both from
			// the setter and from the raise below.
			Language = PlugInModule.Language;

			// propagate event to local registrants who will translate in this case
			if (LanguageChanged != null)
				LanguageChanged(this, e);
		}

		// ITranslation_Provider member
		// each device is provider and a host at the same time
		// because they all have a local translation file
		public string Language
		{
			get { return PlugInModule.Language; }
			set
			{
				try
				{
					// let the interface provider propagate the languages to all hosts
					if (PlugInModule.Language != value)
						PlugInModule.Language = value;

					// inform local translation file about language change
					if (m_oDevice_TranslationTable != null)
						m_oDevice_TranslationTable.SetLanguage(value);

					if (m_oDeviceHelpSupport != null)
						m_oDeviceHelpSupport.SetNationalLanguage(value);

					// propagate event to local registrants
					if (LanguageChanged != null)
						LanguageChanged(this, null);
				}
				catch ( Exception ex )
				{
					Trace.WriteLine("set_Languag " + ex.Message);
				}
			}
		}

		public ITranslation_Host Translation_Host
		{
			get { return this; }
		}
		public string Translate(string strID)
		{
			// Returns "" rather than null when no table exists, so the two-argument overload gives
			// "" and not its default in that case.
			if (m_oDevice_TranslationTable != null)
				return m_oDevice_TranslationTable.Translate(strID);
			else
				return "";
		}
		// translate the string specified and retrieve the default string if not found
		public string Translate( string strID, string strDefault )
		{
			if( strID == null )
				return strDefault;
			// Translation_Host always returns this, so this check never takes effect.
			if( Translation_Host == null )  // precondition
				return strDefault;
			
			string strTranslation = Translate( strID );
	
			// Only a null from the table falls back to the default text; an empty string is passed
			// through.
			if( strTranslation == null )
			{
				Trace.Write("Translate: String not found " + strID + "\r\n");
				return strDefault;
			}
			else
				return strTranslation;
		}

		// get Device_PlugInManager
		public IDevice_PlugInManager Device_PlugInManager
		{
			get{return m_itfDevice_PlugInManager;}
		}

		// initialize device plugin
		public virtual bool InitializeDevicePlugIn(string strAssemblyName, IDeviceManager itfDeviceManager
			,DelegateDeviceCommand dgtDeviceCommand, IDevice_NetworkProperties itfNetworkProperties)
		{
			// With an empty or null name nothing is loaded, and an existing manager, for example
			// one restored by deserialization, is used to create the device.
			if (strAssemblyName != null && strAssemblyName.Length > 0)
			{
				// 5.01.15 first load referenced assemblies, pass 1
				Assembly oAss = null;
				try
				{
					oAss = Assembly.Load(strAssemblyName);
					// Referenced assemblies are loaded before GetTypes so their types can be
					// resolved when the module's types are enumerated.
					foreach(AssemblyName oAssName in oAss.GetReferencedAssemblies())
						Assembly.Load(oAssName);
				}
				catch (System.IO.FileNotFoundException ex)
				{
					Trace.WriteLine(ex.Message);
					return false;
				}
				catch (System.Runtime.Serialization.SerializationException ex)
				{
					Trace.WriteLine(ex.Message);
					return false;
				}
				// 5.12.00 find IDevice_PlugInManager interface, dynamic binding required !
				Type oTypeDevice = null;

				try
				{
					Type[]  moduleTypes = oAss.GetTypes();
					TypeFilter myFilter = new TypeFilter( InterfaceFilterDelegate ); 
					string interfaceName =
						"Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces.IDevice_PlugInManager"; 

					// Walk through each module and get the classes
					// contained therein.
					bool bStop = false;
					// The search stops at the first type that implements the interface. If several
					// types do, the order returned by GetTypes decides which one is used.
					for(int i = 0; i < moduleTypes.Length && bStop == false; i++)
					{
						Type type = moduleTypes[i];
						// The filter compares full type names as strings, not Type identity. A
						// type still matches when its interface type comes from another load of
						// the interfaces assembly.
						Type[] myIntfs = type.FindInterfaces( myFilter, interfaceName );
						if ( myIntfs.Length > 0 )
						{
							oTypeDevice = type;
							bStop = true;
						}
					}
				}
				catch(ArgumentNullException ex){Trace.WriteLine("ArgumentNullException: " + ex.Message); return false;}
				catch(TargetInvocationException ex){Trace.WriteLine("TargetInvocationException: " + ex.Message); return false;}
				catch(Exception ex){Trace.WriteLine("Exception: " + ex.Message); return false;}

				// if interface wasn't found, don't try further
				if (oTypeDevice == null) 	return false;

				// This needs a public parameterless constructor. Any exception from CreateInstance
				// is not caught here and goes to the caller.
				m_itfDevice_PlugInManager = (IDevice_PlugInManager)Activator.CreateInstance(oTypeDevice);
			}

			// if it is still empty exit
			if(m_itfDevice_PlugInManager == null)
			{
				Trace.WriteLine("Konnte keinen Device_PlugInManager erstellen !");
				return false;
			}

			IDevice itfDevice = m_itfDevice_PlugInManager.CreateDevice();
			if (itfDevice != null)
			{
				// 5.03.00 return false if device is not supported by device manager (hardware)
				if (itfDeviceManager.IsDeviceSupported((IDevice_NetworkProperties)itfDevice) == false)
					return false;

				ISequenzDataList itfSequenzDataList = m_itfDevice_PlugInManager.CreateSequenceDataList();

				if (itfDevice != null)
					itfDevice.InitializeDevice(this, itfSequenzDataList, itfDeviceManager, dgtDeviceCommand
																		, itfNetworkProperties);
				if (itfSequenzDataList != null)
					itfSequenzDataList.Initialize(this, itfDevice);

				// only if everything was created
				if (itfSequenzDataList != null && itfDevice != null)
				{
					m_itfSequenzDataList = itfSequenzDataList;
					m_itfDevice = itfDevice;

					// first set usage to demanded mount point
					if (m_itfSequenzDataList.SequenzDataListFile_SetUsage(true, UseTempFileFolder) == false)
						return false;

					return true;
				}
			}
			return false;
		}

		private static int m_iLoadAssembly_Resolver_ReentrantCounter = 0;

		private static Assembly LoadAssembly_Resolver(Object sender, ResolveEventArgs args)
		{
			// Cut the assembly name at the first comma to drop version, culture and key, so "Lib,
			// Version=..." becomes "Lib".
			int index = args.Name.IndexOf(",", 0, args.Name.Length);
			string sShortName = args.Name;
			if (index > 0)
				sShortName = args.Name.Substring(0, index);

			// ".resources" is 10 characters long, so "Lib.resources" is cut back to "Lib" and the
			// main assembly is loaded for satellite resource requests.
			if (sShortName.EndsWith(".resources"))
				sShortName = args.Name.Substring(0, sShortName.Length - 10);

			Assembly assem = null;
			AssemblyName aname = new AssemblyName();
			aname.Name = sShortName;

			// The counter is static and shared by every instance. A second resolve request that
			// arrives while a load is still running throws FileNotFoundException instead of
			// loading again, so a failing load cannot recurse forever. The counter is reset on
			// both paths.
			m_iLoadAssembly_Resolver_ReentrantCounter++;
			if (m_iLoadAssembly_Resolver_ReentrantCounter < 2)
			{
				assem = Assembly.Load(aname);
			}
			else
			{
				m_iLoadAssembly_Resolver_ReentrantCounter = 0;
				string sMesg = "File " + sShortName + "not found";
				throw new FileNotFoundException(sMesg);
			}

			m_iLoadAssembly_Resolver_ReentrantCounter = 0;
			return assem;
		}

		// ProjectPath
		public string ProjectPath
		{
			get
			{
				if (m_oMultiSequenz != null && m_oMultiSequenz.PlugInModule != null)
					return m_oMultiSequenz.PlugInModule.ProjectPath;
				else
					return "";
			}
		}
		// FamilyPath
		public string FamilyPath
		{
			get
			{
				if (m_oMultiSequenz != null && m_oMultiSequenz.PlugInModule != null)
					return m_oMultiSequenz.PlugInModule.FamilyPath;
				else
					return "";
			}
		}

		#region Help support members
		// IHelpProvider
		// just route the help access point to the plug-in module
		public object HelpDelegate
		{
			get { return m_oMultiSequenz.PlugInModule.HelpDelegate; }
		}

		public IHelp_Host HelpHost
		{
			get { return this; }
		}

		// IHelp_Host
		public void AddHelpSupport(object oObject)
		{
			// Without device help support all requests are ignored.
			if (m_oDeviceHelpSupport != null)
			{
				// does oObject reference a windows form object
				if (oObject is Control)
				{
					Control oControl = (Control)oObject;
					// is it a form with childs
					if (oControl.Controls.Count > 0)
						m_oDeviceHelpSupport.AddHelpSupport(oObject);
					else
						m_oDeviceHelpSupport.AddHelpSupport(oControl);
				}
				else if (oObject is CTreeNode)
				{
					m_oDeviceHelpSupport.AddHelpSupport((CTreeNode)oObject);
				}
				else if (m_oDeviceHelpSupport != null)
					m_oDeviceHelpSupport.AddHelpSupport(oObject);
			}
		}
		#endregion

		// filters for interfaces
		public static bool InterfaceFilterDelegate(System.Type typeObj, object criteriaObj)
		{
			// Matches on the full type name, for example "Ns.IName", not on Type identity.
			if ( typeObj.ToString() == criteriaObj.ToString() )
				return true;
			else 
				return false;
		}

		//**************** display live and record data **************************************

		#region display event implementation
		// events...
		public event DisplayData DisplayRecordData;
		/// <summary>
		/// These handlers forward the parent's record and live data to this sequence's own
		/// subscribers, keeping the original sender.
		/// </summary>
		protected void OnDisplayRecordData(object sender, DisplayDataEventArgs e)
		{
			if (DisplayRecordData != null)
				DisplayRecordData(sender, e);
		}

		public event DisplayData DisplayLiveData;
		protected void OnDisplayLiveData(object sender, DisplayDataEventArgs e)
		{
			if(DisplayLiveData != null)
				DisplayLiveData(sender, e);
		}
		#endregion


		//**************** User control creation and display *********************************

		// creation
		// return user control object
		public virtual SettingsCtrl SettingsCtrl
		{ get { return m_oSettingsCtrl; } }

		public virtual PlayCtrl PlayCtrl
		{ get { return m_oPlayCtrl; } }
		public virtual RecordCtrl RecordCtrl
		{ get { return m_oRecordCtrl; } }
		public virtual ExportCtrl ExportCtrl
		{ get { return m_oExportCtrl; } }
		//**********************************************
		public virtual void UpdateRecordCtrl()
		{
			if (m_oRecordCtrl != null)
				m_oRecordCtrl.UpdateData(false);
		}
		public virtual Control oShowRecordCtrl(Control oParent, Rectangle oRectShow)
		{
			if (oParent == null)	return null;

			// The panel is created once and reused. Later calls only re-parent it if needed and
			// show it again.
			if (m_oRecordCtrl == null)
				m_oRecordCtrl = new RecordCtrl(this, m_itfDevice);

			// make new control visible
			if (oParent.Controls.Contains(m_oRecordCtrl) == false)
			{
				m_oRecordCtrl.Parent = oParent;
				oParent.Controls.Add(m_oRecordCtrl);
			}

			Size oSizeNew = new Size();
			oSizeNew = m_oRecordCtrl.oShowRecordCtrl_Selected(oParent, oRectShow);

			m_oRecordCtrl.Show();

			return m_oRecordCtrl;
		}

		public virtual void UpdatePlayCtrl()
		{
			if (m_oPlayCtrl != null)
				m_oPlayCtrl.UpdateData(false);
		}
		public virtual Control oShowPlayCtrl(Control oParent, Rectangle oRectShow)
		{
			// Here the parent is attached only when the panel is first created. Later calls with
			// another parent do not move it.
			if (m_oPlayCtrl == null)
			{
				m_oPlayCtrl = new PlayCtrl(this, m_itfDevice);

				// make new control visible
				if (oParent.Controls.Contains(m_oPlayCtrl) == false)
				{
					m_oPlayCtrl.Parent = oParent;
					oParent.Controls.Add(m_oPlayCtrl);
				}
			}

			Size oSize = new Size();
			oSize = m_oPlayCtrl.oShowPlayCtrl_Selected(oParent, oRectShow);

			m_oPlayCtrl.Show();

			return m_oPlayCtrl;
		}
		public virtual void HidePlayCtrl()
		{
			if (m_oPlayCtrl == null) return;

			m_oPlayCtrl.Hide();
		}

		public virtual void UpdateExportCtrl()
		{
			if (m_oExportCtrl != null)
				m_oExportCtrl.UpdateData(false);
		}
		public virtual Control ShowExportCtrl(Control oParent, Rectangle oRectShow)
		{
			if (oParent == null)	return null;

			if (m_oExportCtrl == null)
				m_oExportCtrl = new ExportCtrl(this, m_itfDevice);

			// make new control visible
			if (oParent.Controls.Contains(m_oExportCtrl) == false)
			{
				m_oExportCtrl.Parent = oParent;
				oParent.Controls.Add(m_oExportCtrl);
			}

			Size oSizeNew = new Size();
			oSizeNew = m_oExportCtrl.ShowExportCtrl_Selected(oParent, oRectShow);

			m_oExportCtrl.Show();

			return m_oExportCtrl;
		}
		public virtual void UpdateSettingsCtrl()
		{
			if (m_oSettingsCtrl != null)
				m_oSettingsCtrl.UpdateData(false);
		}
		public virtual Control ShowSettingsCtrl(Control oParent, Rectangle oRectShow)
		{
			if (oParent == null)	return null;

			if (m_oSettingsCtrl == null)
				m_oSettingsCtrl = new SettingsCtrl(this, m_itfDevice);

			// make new control visible
			if (oParent.Controls.Contains(m_oSettingsCtrl) == false)
			{
				m_oSettingsCtrl.Parent = oParent;
				oParent.Controls.Add(m_oSettingsCtrl);
			}

			Size oSizeNew = new Size();
			oSizeNew = m_oSettingsCtrl.ShowSettingsCtrl_Selected(oParent, oRectShow);

			m_oSettingsCtrl.Show();

			return m_oSettingsCtrl;
		}

		public bool UseTempFileFolder
		{
			get { return PlugInModule.UseTempFileFolder; }
		}

		public string TempFileFolderPath
		{
			get { return PlugInModule.TempFileFolderPath; }
		}

		// at least one modification on data will return true, 
		// until cleared explicitely by new value
		public bool ModifiedFlag
		{
			// The flag is sticky. Once the device reports a change, it stays true here even if the
			// device flag is cleared elsewhere, until the setter assigns a new value.
			get 
			{
				// ask device
				bool bDeviceModifiedFlag = false;

				if (m_itfDevice != null)
					bDeviceModifiedFlag = m_itfDevice.ModifiedFlag;

				// 5.01.14_2 samplerate was changed, member variable was never updated and command asking was updated in every call
				if (bDeviceModifiedFlag)
					m_bModifiedFlag = true;

				return m_bModifiedFlag;
			}
			// The setter writes both the sequence and the device flag and always raises
			// DataChanged with null args, even when the value does not change.
			set
			{
				// 5.1.01 decided to store modification mark in sequence and not in device because then
				// it cannot be cleared by sequence manager
				m_bModifiedFlag = value;

				if (m_itfDevice != null)
					m_itfDevice.ModifiedFlag = value;

				if (DataChanged != null)
					DataChanged(this, null);
			}
		}
	
	}
}
