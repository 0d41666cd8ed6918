using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Base;
using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M
{
	/// <summary>
	/// Player page of one recording of the archive. A time range bar shows the recording's player
	/// window (Play_StartTime / Play_StopTime), its marker (Play_MarkerTime) and the current time;
	/// play, stop and the steps to the previous / next sample move the current time, and every
	/// move is sent to the devices' play and export controls below through MultiSequenz.PlayRecord.
	/// While playing, a timer advances the current time by Play_SpeedShift_TimeSpan per tick.
	/// </summary>
	public class Play_ManagerCtrl : TabPage_BasicCtrl
	{
		private System.ComponentModel.IContainer components;
		private Panel m_oPnlCommands;
		private Button m_oBtnPrevious;
		private Button m_oBtnPlay;
		private Button m_oBtnStop;
		private Button m_oBtnNext;
		private Label m_oLblTimeStep;
		private NumericUpDown m_oNumTimeStep;
		private Panel m_oPnlRange;
		private Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Time_RangePosition_Ctrl m_oTimeRangeCtrl;
		private Panel m_oPnlData;
		private System.Windows.Forms.Timer m_oTimerPlay;
		#region -------------- priv Members ------------------------
		private MultiSequenz					m_oMultiSequenz=null;
		private bool							m_bIsDisposed=false;	//to avoid multiple disposing
		private Control							m_oParent_UsedForEvents=null;
		protected bool							m_bUpdateControls_InProgress=false;
		/// <summary>
		/// Set while the time controls are written from the MultiSequenz or the MultiSequenz from
		/// the time controls, so the change events of the other side are not fed back.
		/// </summary>
		private bool							m_bUpdateTimeCtrls_InProgress=false;

		// time between two frames while playing
		private const int						c_iPlayInterval_ms=200;
		// layout of the time range bar: space above and below the device rows
		private const int						c_iRangeCtrl_Margin=40;
		private const int						c_iRangeCtrl_Height=72;
		private const int						c_iRangeCtrl_BarHeight=10;
		private const int						c_iRangeCtrl_ItemHeight=30;
		#endregion


		#region ---------------- Constructor ------------------------
		public Play_ManagerCtrl()
		{
			InitializeComponent();
		}
		public Play_ManagerCtrl(PlugInModule_SBOX_M oPlugInModule, MultiSequenz oMultiSequenz)
		{
			if (oPlugInModule == null)
				throw new System.ArgumentNullException("PlugInModule_SBOX_M oPlugInModule",
					"Play_ManagerCtrl(): Contructor was called with null reference");
			if (oMultiSequenz == null)
				throw new System.ArgumentNullException("MultiSequenz oMultiSequenz",
					"Play_ManagerCtrl(): Contructor was called with null reference");
			m_oPlugInModule = oPlugInModule;
			m_oMultiSequenz = oMultiSequenz;

			InitializeComponent();

			m_oTimerPlay.Interval = c_iPlayInterval_ms;

			// the bar covers the recorded data of all devices
			InitializeTimeRangeCtrl();
			UpdateTimeCtrls();

			m_oPlugInModule.AddHelpSupport(this);
			m_oPlugInModule.LanguageChanged += new System.EventHandler(OnLanguageChanged);
			m_oMultiSequenz.DataChanged += new System.EventHandler(OnMultiSequenzDataChanged);
			m_oMultiSequenz.DisplayRecordData += new DisplayData(OnDisplayRecordData);
		}
		#endregion

		#region -------------- Destructor/Dispose Method ------------
		/// <summary>
		/// The guard flag makes repeated calls return at once. The devices' play and export
		/// controls belong to their SingleSequenz, which disposes them; they are only taken out of
		/// this page here.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (m_bIsDisposed)
				return;

			m_bIsDisposed = true;

			if (m_oTimerPlay != null)
				m_oTimerPlay.Stop();

			if( m_oPlugInModule != null )
				m_oPlugInModule.LanguageChanged -= new System.EventHandler(OnLanguageChanged);
			if( m_oMultiSequenz != null )
			{
				m_oMultiSequenz.DataChanged -= new System.EventHandler(OnMultiSequenzDataChanged);
				m_oMultiSequenz.DisplayRecordData -= new DisplayData(OnDisplayRecordData);
				if (m_oMultiSequenz.Play_ManagerCtrl == this)
					m_oMultiSequenz.Play_ManagerCtrl = null;
			}
			RemoveEventHandlers();

			if (m_oPnlData != null)
				m_oPnlData.Controls.Clear();

			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
			m_oMultiSequenz = null;
		}
		#endregion


		#region -------------- Event Handling ----------------------
		/// <summary>
		/// The tab page events of the parent are passed on to the devices' controls, which
		/// register with this page. The parent is known only after the page was added, so the
		/// handlers follow ParentChanged.
		/// </summary>
		private void Play_ManagerCtrl_ParentChanged(object sender, System.EventArgs e)
		{
			AddEventHandlers();
		}

		public void AddEventHandlers()
		{
			// Handlers are removed first so that calling this again never subscribes twice.
			RemoveEventHandlers();

			if(base.Parent != null)
			{
				m_oParent_UsedForEvents = base.Parent;

				System.Reflection.EventInfo oEventInfo;
				oEventInfo = m_oParent_UsedForEvents.GetType().GetEvent("SelectedIndexChanged");
				if(oEventInfo != null)
					oEventInfo.AddEventHandler(m_oParent_UsedForEvents, new EventHandler(OnSelectedIndexChanged));

				oEventInfo = m_oParent_UsedForEvents.GetType().GetEvent("TabPageSelected");
				if(oEventInfo != null)
					oEventInfo.AddEventHandler(m_oParent_UsedForEvents, new EventHandler(OnTabPageSelected));

				oEventInfo = m_oParent_UsedForEvents.GetType().GetEvent("TabPageDeSelected");
				if(oEventInfo != null)
					oEventInfo.AddEventHandler(m_oParent_UsedForEvents, new EventHandler(OnTabPageDeSelected));
			}
		}

		public void RemoveEventHandlers()
		{
			if(m_oParent_UsedForEvents != null)
			{
				System.Reflection.EventInfo oEventInfo;
				oEventInfo = m_oParent_UsedForEvents.GetType().GetEvent("SelectedIndexChanged");
				if(oEventInfo != null)
					oEventInfo.RemoveEventHandler(m_oParent_UsedForEvents, new EventHandler(OnSelectedIndexChanged));

				oEventInfo = m_oParent_UsedForEvents.GetType().GetEvent("TabPageSelected");
				if(oEventInfo != null)
					oEventInfo.RemoveEventHandler(m_oParent_UsedForEvents, new EventHandler(OnTabPageSelected));

				oEventInfo = m_oParent_UsedForEvents.GetType().GetEvent("TabPageDeSelected");
				if(oEventInfo != null)
					oEventInfo.RemoveEventHandler(m_oParent_UsedForEvents, new EventHandler(OnTabPageDeSelected));

				m_oParent_UsedForEvents = null;
			}
		}

		/// <summary>
		/// The page was selected: its recording becomes the archive's selected one, whose record
		/// views the output page shows.
		/// </summary>
		protected override void OnTabPageSelected(object sender, System.EventArgs e)
		{
			if (PlugInModule != null && PlugInModule.MultiSequenzArchive != null && m_oMultiSequenz != null)
				PlugInModule.MultiSequenzArchive.SelectedMultiSequenz = m_oMultiSequenz;
			base.OnTabPageSelected(sender, e);
		}

		/// <summary>
		/// Player settings changed (e.g. the time step): the time controls follow.
		/// </summary>
		private void OnMultiSequenzDataChanged(object sender, System.EventArgs e)
		{
			UpdateTimeCtrls_Invoke();
		}

		/// <summary>
		/// A frame was sent to the devices: the bar follows the current time.
		/// </summary>
		private void OnDisplayRecordData(object sender, DisplayDataEventArgs e)
		{
			UpdateTimeCtrls_Invoke();
		}

		private void UpdateTimeCtrls_Invoke()
		{
			if (m_bIsDisposed)
				return;

			// The events may come from another thread; the controls are written on their own.
			if (this.InvokeRequired)
				this.BeginInvoke(new System.Windows.Forms.MethodInvoker(this.UpdateTimeCtrls));
			else
				UpdateTimeCtrls();
		}
		#endregion


		#region ---------------- Component Designer generated code -----------------
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.m_oPnlCommands = new System.Windows.Forms.Panel();
			this.m_oBtnPrevious = new System.Windows.Forms.Button();
			this.m_oBtnPlay = new System.Windows.Forms.Button();
			this.m_oBtnStop = new System.Windows.Forms.Button();
			this.m_oBtnNext = new System.Windows.Forms.Button();
			this.m_oLblTimeStep = new System.Windows.Forms.Label();
			this.m_oNumTimeStep = new System.Windows.Forms.NumericUpDown();
			this.m_oPnlRange = new System.Windows.Forms.Panel();
			this.m_oTimeRangeCtrl = new Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Time_RangePosition_Ctrl();
			this.m_oPnlData = new System.Windows.Forms.Panel();
			this.m_oTimerPlay = new System.Windows.Forms.Timer(this.components);
			this.m_oPnlCommands.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_oNumTimeStep)).BeginInit();
			this.m_oPnlRange.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_oPnlCommands
			// 
			this.m_oPnlCommands.Controls.AddRange(new System.Windows.Forms.Control[] {
																						 this.m_oBtnPrevious,
																						 this.m_oBtnPlay,
																						 this.m_oBtnStop,
																						 this.m_oBtnNext,
																						 this.m_oLblTimeStep,
																						 this.m_oNumTimeStep});
			this.m_oPnlCommands.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_oPnlCommands.Location = new System.Drawing.Point(0, 0);
			this.m_oPnlCommands.Name = "m_oPnlCommands";
			this.m_oPnlCommands.Size = new System.Drawing.Size(632, 36);
			this.m_oPnlCommands.TabIndex = 0;
			// 
			// m_oBtnPrevious
			// 
			this.m_oBtnPrevious.Location = new System.Drawing.Point(4, 6);
			this.m_oBtnPrevious.Name = "m_oBtnPrevious";
			this.m_oBtnPrevious.Size = new System.Drawing.Size(88, 24);
			this.m_oBtnPrevious.TabIndex = 0;
			this.m_oBtnPrevious.Text = "Zurück";
			this.m_oBtnPrevious.Click += new System.EventHandler(this.m_oBtnPrevious_Click);
			// 
			// m_oBtnPlay
			// 
			this.m_oBtnPlay.Location = new System.Drawing.Point(96, 6);
			this.m_oBtnPlay.Name = "m_oBtnPlay";
			this.m_oBtnPlay.Size = new System.Drawing.Size(88, 24);
			this.m_oBtnPlay.TabIndex = 1;
			this.m_oBtnPlay.Text = "Abspielen";
			this.m_oBtnPlay.Click += new System.EventHandler(this.m_oBtnPlay_Click);
			// 
			// m_oBtnStop
			// 
			this.m_oBtnStop.Location = new System.Drawing.Point(188, 6);
			this.m_oBtnStop.Name = "m_oBtnStop";
			this.m_oBtnStop.Size = new System.Drawing.Size(88, 24);
			this.m_oBtnStop.TabIndex = 2;
			this.m_oBtnStop.Text = "Anhalten";
			this.m_oBtnStop.Click += new System.EventHandler(this.m_oBtnStop_Click);
			// 
			// m_oBtnNext
			// 
			this.m_oBtnNext.Location = new System.Drawing.Point(280, 6);
			this.m_oBtnNext.Name = "m_oBtnNext";
			this.m_oBtnNext.Size = new System.Drawing.Size(88, 24);
			this.m_oBtnNext.TabIndex = 3;
			this.m_oBtnNext.Text = "Vor";
			this.m_oBtnNext.Click += new System.EventHandler(this.m_oBtnNext_Click);
			// 
			// m_oLblTimeStep
			// 
			this.m_oLblTimeStep.Location = new System.Drawing.Point(384, 6);
			this.m_oLblTimeStep.Name = "m_oLblTimeStep";
			this.m_oLblTimeStep.Size = new System.Drawing.Size(120, 24);
			this.m_oLblTimeStep.TabIndex = 4;
			this.m_oLblTimeStep.Text = "Zeitschritt [ms]:";
			this.m_oLblTimeStep.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// m_oNumTimeStep
			// 
			this.m_oNumTimeStep.Increment = new System.Decimal(100);
			this.m_oNumTimeStep.Location = new System.Drawing.Point(508, 8);
			this.m_oNumTimeStep.Maximum = new System.Decimal(86400000);
			this.m_oNumTimeStep.Minimum = new System.Decimal(1);
			this.m_oNumTimeStep.Name = "m_oNumTimeStep";
			this.m_oNumTimeStep.Size = new System.Drawing.Size(96, 20);
			this.m_oNumTimeStep.TabIndex = 5;
			this.m_oNumTimeStep.Value = new System.Decimal(100);
			this.m_oNumTimeStep.ValueChanged += new System.EventHandler(this.m_oNumTimeStep_ValueChanged);
			// 
			// m_oPnlRange
			// 
			this.m_oPnlRange.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.m_oTimeRangeCtrl});
			this.m_oPnlRange.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_oPnlRange.Location = new System.Drawing.Point(0, 36);
			this.m_oPnlRange.Name = "m_oPnlRange";
			this.m_oPnlRange.Size = new System.Drawing.Size(632, 72);
			this.m_oPnlRange.TabIndex = 1;
			// 
			// m_oTimeRangeCtrl
			// 
			this.m_oTimeRangeCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oTimeRangeCtrl.Location = new System.Drawing.Point(0, 0);
			this.m_oTimeRangeCtrl.Name = "m_oTimeRangeCtrl";
			this.m_oTimeRangeCtrl.Size = new System.Drawing.Size(632, 72);
			this.m_oTimeRangeCtrl.TabIndex = 0;
			this.m_oTimeRangeCtrl.ValueChanging += new Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Time_RangePosition_Ctrl.ValueChangedEventHandler(this.m_oTimeRangeCtrl_ValueChanged);
			this.m_oTimeRangeCtrl.ValueChanged += new Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Time_RangePosition_Ctrl.ValueChangedEventHandler(this.m_oTimeRangeCtrl_ValueChanged);
			this.m_oTimeRangeCtrl.MinRangeChanged += new Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Time_RangePosition_Ctrl.MinRangeChangedEventHandler(this.m_oTimeRangeCtrl_RangeChanged);
			this.m_oTimeRangeCtrl.MaxRangeChanged += new Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Time_RangePosition_Ctrl.MaxRangeChangedEventHandler(this.m_oTimeRangeCtrl_RangeChanged);
			this.m_oTimeRangeCtrl.MarkerChanged += new Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Time_RangePosition_Ctrl.MarkerChangedEventHandler(this.m_oTimeRangeCtrl_RangeChanged);
			// 
			// m_oPnlData
			// 
			this.m_oPnlData.AutoScroll = true;
			this.m_oPnlData.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oPnlData.Location = new System.Drawing.Point(0, 108);
			this.m_oPnlData.Name = "m_oPnlData";
			this.m_oPnlData.Size = new System.Drawing.Size(632, 340);
			this.m_oPnlData.TabIndex = 2;
			// 
			// m_oTimerPlay
			// 
			this.m_oTimerPlay.Interval = 200;
			this.m_oTimerPlay.Tick += new System.EventHandler(this.m_oTimerPlay_Tick);
			// 
			// Play_ManagerCtrl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.m_oPnlData,
																		  this.m_oPnlRange,
																		  this.m_oPnlCommands});
			this.Name = "Play_ManagerCtrl";
			this.Size = new System.Drawing.Size(632, 448);
			this.Load += new System.EventHandler(this.Play_ManagerCtrl_Load);
			this.VisibleChanged += new System.EventHandler(this.Play_ManagerCtrl_VisibleChanged);
			this.ParentChanged += new System.EventHandler(this.Play_ManagerCtrl_ParentChanged);
			this.m_oPnlCommands.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_oNumTimeStep)).EndInit();
			this.m_oPnlRange.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion


		#region -------------------- Properties -----------------
		/// <summary>
		/// The recording played on this page.
		/// </summary>
		public MultiSequenz MultiSequenz
		{
			get {return m_oMultiSequenz;}
		}

		public bool IsPlaying
		{
			get {return m_oTimerPlay != null && m_oTimerPlay.Enabled;}
		}
		#endregion


		#region -------------------- Interface: IPlugInCommandControl ------
		public virtual void OnLanguageChanged(Object sender, System.EventArgs e)
		{
			Translate();
		}
		//--------------------------------------
		//help function -> translate function
		//--------------------------------------
		/// <summary>
		/// Set all language dependend Ctrls
		/// </summary>
		protected void Translate()
		{
			if( PlugInModule != null )
			{
				m_oBtnPrevious.Text		= PlugInModule.Translate("Play_ManagerCtrl.m_oBtnPrevious","Zurück");
				m_oBtnPlay.Text			= PlugInModule.Translate("Play_ManagerCtrl.m_oBtnPlay","Abspielen");
				m_oBtnStop.Text			= PlugInModule.Translate("Play_ManagerCtrl.m_oBtnStop","Anhalten");
				m_oBtnNext.Text			= PlugInModule.Translate("Play_ManagerCtrl.m_oBtnNext","Vor");
				m_oLblTimeStep.Text		= PlugInModule.Translate("Play_ManagerCtrl.m_oLblTimeStep","Zeitschritt [ms]:");

				//Ctrl eventuell visible -> neu laden
				DisplayUpdateControls();
			}
		}
		#endregion


		#region   -------------UserCmdCtrl: Play / Stop / Step ------------------------
		private void m_oBtnPlay_Click(object sender, System.EventArgs e)
		{
			Play_Start();
		}

		private void m_oBtnStop_Click(object sender, System.EventArgs e)
		{
			Play_Stop();
		}

		private void m_oBtnPrevious_Click(object sender, System.EventArgs e)
		{
			Play_StepPrevious();
		}

		private void m_oBtnNext_Click(object sender, System.EventArgs e)
		{
			Play_StepNext();
		}

		/// <summary>
		/// Starts playing from the current time; from the start of the window if the current time
		/// lies outside it or at its end. Without recorded data nothing happens.
		/// </summary>
		public void Play_Start()
		{
			if (!HasRecordData())
				return;

			DateTime oCurrentTime = m_oMultiSequenz.Play_CurrentTime;
			if (oCurrentTime < m_oMultiSequenz.Play_StartTime || oCurrentTime >= m_oMultiSequenz.Play_StopTime)
				ShowTime(m_oMultiSequenz.Play_StartTime);

			m_oTimerPlay.Start();

			UpdateCommandCtrls();
		}

		/// <summary>
		/// Stops playing; the current time stays where it is.
		/// </summary>
		public void Play_Stop()
		{
			m_oTimerPlay.Stop();

			UpdateCommandCtrls();
		}

		/// <summary>
		/// Stops playing and shows the latest sample before the current time, not before the start
		/// of the window.
		/// </summary>
		public void Play_StepPrevious()
		{
			Play_Stop();

			if (!HasRecordData())
				return;

			DateTime oTime = m_oMultiSequenz.GetRecordData_PreviousExistingTime(m_oMultiSequenz.Play_CurrentTime);
			if (oTime < m_oMultiSequenz.Play_StartTime)
				oTime = m_oMultiSequenz.Play_StartTime;

			ShowTime(oTime);
		}

		/// <summary>
		/// Stops playing and shows the earliest sample after the current time, not after the end
		/// of the window.
		/// </summary>
		public void Play_StepNext()
		{
			Play_Stop();

			if (!HasRecordData())
				return;

			DateTime oTime = m_oMultiSequenz.GetRecordData_NextExistingTime(m_oMultiSequenz.Play_CurrentTime);
			if (oTime > m_oMultiSequenz.Play_StopTime)
				oTime = m_oMultiSequenz.Play_StopTime;

			ShowTime(oTime);
		}

		/// <summary>
		/// One frame while playing: the current time advances by Play_SpeedShift_TimeSpan (without
		/// a time step, to the next sample). At the end of the window the last frame is shown and
		/// playing stops.
		/// </summary>
		private void m_oTimerPlay_Tick(object sender, System.EventArgs e)
		{
			if (m_bIsDisposed || m_oMultiSequenz == null)
			{
				m_oTimerPlay.Stop();
				return;
			}

			DateTime oCurrentTime = m_oMultiSequenz.Play_CurrentTime;
			DateTime oStopTime = m_oMultiSequenz.Play_StopTime;
			if (oCurrentTime >= oStopTime)
			{
				Play_Stop();
				return;
			}

			DateTime oNextTime;
			TimeSpan oTimeStep = m_oMultiSequenz.Play_SpeedShift_TimeSpan;
			if (oTimeStep > TimeSpan.Zero)
			{
				if (oStopTime - oCurrentTime <= oTimeStep)
					oNextTime = oStopTime;
				else
					oNextTime = oCurrentTime + oTimeStep;
			}
			else
			{
				oNextTime = m_oMultiSequenz.GetRecordData_NextExistingTime(oCurrentTime);
				if (oNextTime <= oCurrentTime || oNextTime > oStopTime)
					oNextTime = oStopTime;
			}

			ShowTime(oNextTime);

			if (oNextTime >= oStopTime)
				Play_Stop();
		}

		/// <summary>
		/// Sends the frame of oTime, limited to the player window, to the devices' controls, with
		/// the marker as reference time. The MultiSequenz stores it as its current time.
		/// </summary>
		public void ShowTime(DateTime oTime)
		{
			if (m_oMultiSequenz == null)
				return;

			DateTime oStartTime = m_oMultiSequenz.Play_StartTime;
			DateTime oStopTime = m_oMultiSequenz.Play_StopTime;
			if (oStartTime <= oStopTime)
			{
				if (oTime < oStartTime)
					oTime = oStartTime;
				if (oTime > oStopTime)
					oTime = oStopTime;
			}

			try
			{
				m_oMultiSequenz.PlayRecord(oTime, m_oMultiSequenz.Play_MarkerTime);
			}
			catch (Exception exp)
			{
				// a device control that cannot show the frame must not stop the page
				Trace.WriteLine("Play_ManagerCtrl.ShowTime: " + exp.Message);
			}

			UpdateTimeCtrls();
		}

		private bool HasRecordData()
		{
			if (m_oMultiSequenz == null || m_oMultiSequenz.SingleSequenzList == null)
				return false;
			if (m_oMultiSequenz.SingleSequenzList.Count == 0)
				return false;

			try
			{
				return m_oMultiSequenz.GetRecordData_MinTime() != DateTime.MinValue;
			}
			catch (Exception exp)
			{
				Trace.WriteLine("Play_ManagerCtrl.HasRecordData: " + exp.Message);
				return false;
			}
		}
		#endregion


		#region   -------------UserCmdCtrl: Time range bar / time step ------------------------
		/// <summary>
		/// The current time was moved on the bar (dragged or stepped with the keys): playing stops
		/// and the frame follows. A range end pushed along by the drag is taken over first.
		/// </summary>
		private void m_oTimeRangeCtrl_ValueChanged(object sender, System.EventArgs e)
		{
			if (m_bUpdateTimeCtrls_InProgress || m_oMultiSequenz == null)
				return;

			if (IsPlaying)
				Play_Stop();

			TakeOverTimeRangeCtrl();

			ShowTime(m_oTimeRangeCtrl.Value);
		}

		/// <summary>
		/// Start, end or marker were moved on the bar: they become the player window and the frame
		/// is shown again inside it, with the new reference time.
		/// </summary>
		private void m_oTimeRangeCtrl_RangeChanged(object sender, System.EventArgs e)
		{
			if (m_bUpdateTimeCtrls_InProgress || m_oMultiSequenz == null)
				return;

			TakeOverTimeRangeCtrl();

			ShowTime(m_oMultiSequenz.Play_CurrentTime);
		}

		/// <summary>
		/// Writes the window and the marker of the bar into the MultiSequenz.
		/// </summary>
		private void TakeOverTimeRangeCtrl()
		{
			m_bUpdateTimeCtrls_InProgress = true;
			try
			{
				m_oMultiSequenz.Play_StartTime = m_oTimeRangeCtrl.RangeMinimum;
				m_oMultiSequenz.Play_StopTime = m_oTimeRangeCtrl.RangeMaximum;
				m_oMultiSequenz.Play_MarkerTime = m_oTimeRangeCtrl.Marker;
			}
			finally
			{
				m_bUpdateTimeCtrls_InProgress = false;
			}
		}

		private void m_oNumTimeStep_ValueChanged(object sender, System.EventArgs e)
		{
			if (m_bUpdateTimeCtrls_InProgress || m_oMultiSequenz == null)
				return;

			TimeSpan oTimeStep = TimeSpan.FromMilliseconds((double)m_oNumTimeStep.Value);

			m_bUpdateTimeCtrls_InProgress = true;
			try
			{
				m_oMultiSequenz.Play_SpeedShift_TimeSpan = oTimeStep;
				m_oTimeRangeCtrl.TimeSpan_ScrollStep = oTimeStep;
			}
			finally
			{
				m_bUpdateTimeCtrls_InProgress = false;
			}
		}

		/// <summary>
		/// Gives the bar the total range and the device rows of the recording. With every device's
		/// data list present the bar shows one row per device with its recorded intervals and
		/// triggers; its height follows the number of devices.
		/// </summary>
		private void InitializeTimeRangeCtrl()
		{
			m_oTimeRangeCtrl.Initialize(m_oMultiSequenz);

			// With the default bar height of 4 the shadows leave no room for the selected range.
			m_oTimeRangeCtrl.HeightOfBar = c_iRangeCtrl_BarHeight;
			// a device row holds its name above its bar
			m_oTimeRangeCtrl.ExtendedViewItemHeight = c_iRangeCtrl_ItemHeight;
			m_oTimeRangeCtrl.DisplayMarker = true;
			m_oTimeRangeCtrl.DisplayRangeText = true;
			m_oTimeRangeCtrl.DisplayValueText = true;

			int iCount = 0;
			bool bExtendedView = false;
			if (m_oMultiSequenz.SingleSequenzList != null)
			{
				iCount = m_oMultiSequenz.SingleSequenzList.Count;
				bExtendedView = (iCount > 0);
				for (int i = 0; i < iCount; i++)
				{
					SingleSequenz oSingleSequenz = m_oMultiSequenz.SingleSequenzList[i];
					if (oSingleSequenz == null || oSingleSequenz.Device == null || oSingleSequenz.SequenzDataList == null)
						bExtendedView = false;
				}
			}

			m_oTimeRangeCtrl.ExtendedView = bExtendedView;
			if (bExtendedView)
				m_oPnlRange.Height = (iCount * m_oTimeRangeCtrl.ExtendedViewItemHeight) + m_oTimeRangeCtrl.HeightOfBar + (2 * c_iRangeCtrl_Margin);
			else
				m_oPnlRange.Height = c_iRangeCtrl_Height;
		}

		/// <summary>
		/// Writes the player window, marker, current time and time step of the MultiSequenz into
		/// the bar and the time step field. Their change events are not fed back.
		/// </summary>
		private void UpdateTimeCtrls()
		{
			if (m_bIsDisposed || m_oMultiSequenz == null)
				return;
			if (m_bUpdateTimeCtrls_InProgress)
				return;

			m_bUpdateTimeCtrls_InProgress = true;
			try
			{
				// Only changed values are written: every property of the bar repaints it.
				DateTime oStartTime = m_oMultiSequenz.Play_StartTime;
				DateTime oStopTime = m_oMultiSequenz.Play_StopTime;
				if (m_oTimeRangeCtrl.RangeMinimum != oStartTime || m_oTimeRangeCtrl.RangeMaximum != oStopTime)
				{
					// The range end is opened first, so a start behind the old end is not cut off.
					if (oStartTime > m_oTimeRangeCtrl.RangeMaximum)
						m_oTimeRangeCtrl.RangeMaximum = m_oTimeRangeCtrl.TotalMaximum;
					m_oTimeRangeCtrl.RangeMinimum = oStartTime;
					m_oTimeRangeCtrl.RangeMaximum = oStopTime;
				}
				if (m_oTimeRangeCtrl.Marker != m_oMultiSequenz.Play_MarkerTime)
					m_oTimeRangeCtrl.Marker = m_oMultiSequenz.Play_MarkerTime;
				if (m_oTimeRangeCtrl.Value != m_oMultiSequenz.Play_CurrentTime)
					m_oTimeRangeCtrl.Value = m_oMultiSequenz.Play_CurrentTime;

				TimeSpan oTimeStep = m_oMultiSequenz.Play_SpeedShift_TimeSpan;
				if (oTimeStep > TimeSpan.Zero)
				{
					m_oTimeRangeCtrl.TimeSpan_ScrollStep = oTimeStep;

					decimal dcTimeStep_ms = (decimal)System.Math.Round(oTimeStep.TotalMilliseconds);
					if (dcTimeStep_ms < m_oNumTimeStep.Minimum)
						dcTimeStep_ms = m_oNumTimeStep.Minimum;
					if (dcTimeStep_ms > m_oNumTimeStep.Maximum)
						dcTimeStep_ms = m_oNumTimeStep.Maximum;
					if (m_oNumTimeStep.Value != dcTimeStep_ms)
						m_oNumTimeStep.Value = dcTimeStep_ms;
				}
			}
			catch (Exception exp)
			{
				Trace.WriteLine("Play_ManagerCtrl.UpdateTimeCtrls: " + exp.Message);
			}
			finally
			{
				m_bUpdateTimeCtrls_InProgress = false;
			}
		}

		private void UpdateCommandCtrls()
		{
			bool bHasRecordData = HasRecordData();
			bool bIsPlaying = IsPlaying;

			m_oBtnPlay.Enabled = bHasRecordData && !bIsPlaying;
			m_oBtnStop.Enabled = bIsPlaying;
			m_oBtnPrevious.Enabled = bHasRecordData;
			m_oBtnNext.Enabled = bHasRecordData;
			m_oNumTimeStep.Enabled = bHasRecordData;
			m_oTimeRangeCtrl.Enabled = bHasRecordData;
		}
		#endregion


		#region -------------------- DisplayUpdateControls -----------------
		public override void DisplayUpdateControls()
		{
			if (m_bIsDisposed)
				return;

			if(this.InvokeRequired)
				this.Invoke(new System.Windows.Forms.MethodInvoker(this.DisplayUpdateControls_Worker));
			else
				this.DisplayUpdateControls_Worker();
		}
		protected new void DisplayUpdateControls_Worker()
		{
			// A refresh that starts while another one runs returns at once.
			if(m_bUpdateControls_InProgress)
				return;

			m_bUpdateControls_InProgress = true;

			if(m_oMultiSequenz == null || m_oMultiSequenz.SingleSequenzList == null)
			{
				m_bUpdateControls_InProgress = false;
				return;
			}

			this.SuspendLayout();

			UpdateCommandCtrls();
			UpdateTimeCtrls();

			#region -------------- Play- und Export-Ctrls der Geräte ------------
			m_oPnlData.SuspendLayout();
			//jedes Device bekommt die volle Breite, die Ctrls werden untereinander angeordnet
			Rectangle oSubCtrlRectangle = new Rectangle(0,
				0,
				m_oPnlData.ClientSize.Width,
				m_oPnlData.ClientSize.Height);

			for( int i=0; i<m_oMultiSequenz.SingleSequenzList.Count; i++)
			{
				SingleSequenz oSingleSequenz=m_oMultiSequenz.SingleSequenzList[i];
				//ist Device valid
				if(oSingleSequenz == null || oSingleSequenz.Device == null)
					continue;

				try
				{
					Control oCtrl=oSingleSequenz.oShowPlayCtrl(m_oPnlData,oSubCtrlRectangle);
					ShowDeviceCtrl(oCtrl, ref oSubCtrlRectangle);

					oCtrl=oSingleSequenz.ShowExportCtrl(m_oPnlData,oSubCtrlRectangle);
					ShowDeviceCtrl(oCtrl, ref oSubCtrlRectangle);
				}
				catch (Exception exp)
				{
					Trace.WriteLine("Play_ManagerCtrl.DisplayUpdateControls: " + exp.Message);
				}
			}
			m_oPnlData.ResumeLayout();
			#endregion

			this.ResumeLayout();

			m_bUpdateControls_InProgress = false;

			base.DisplayUpdateControls();
		}

		/// <summary>
		/// The device controls are docked at the top in the order of the devices.
		/// </summary>
		private void ShowDeviceCtrl(Control oCtrl, ref Rectangle oSubCtrlRectangle)
		{
			if(oCtrl == null)
				return;

			oCtrl.SuspendLayout();

			if(oCtrl.Dock != DockStyle.Top)
				oCtrl.Dock = DockStyle.Top;

			ITabPage_BasicCtrl oTabPage_BasicCtrl=oCtrl as ITabPage_BasicCtrl;
			if(oTabPage_BasicCtrl != null)
				oTabPage_BasicCtrl.DisplayUpdateControls();

			oCtrl.BringToFront();

			oCtrl.ResumeLayout();
			oSubCtrlRectangle.Offset(0,oCtrl.Size.Height);
		}
		#endregion


		#region ------------------ FormEvents ----------------
		private void Play_ManagerCtrl_Load(object sender, System.EventArgs e)
		{
			//Texte von Ctrls in aktuelle Sprache
			Translate();

			//die Ctrls der Geräte zeigen das Bild der aktuellen Zeit
			if (m_oMultiSequenz != null && HasRecordData())
				ShowTime(m_oMultiSequenz.Play_CurrentTime);
		}

		private void Play_ManagerCtrl_VisibleChanged(object sender, System.EventArgs e)
		{
			//DisplayUpdateControls wenn eingeblendet
			if(this.Visible)
				DisplayUpdateControls();
		}
		#endregion
	}
}
