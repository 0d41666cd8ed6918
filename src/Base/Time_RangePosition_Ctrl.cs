/*
 * Draws and edits a time bar. The background bar spans TotalMinimum to TotalMaximum, two handles
 * bound a selected range, a position handle shows Value, and an optional marker can be shown; the
 * bar can lie horizontally or vertically. Times map linearly to pixels through Range2Pos and
 * Time2Pos. OnPaint rebuilds the handle polygons on every paint, and the mouse handlers hit-test
 * against those same polygons, so hit areas follow the last drawn frame. Dragging, the arrow keys
 * (which jump to neighbouring record times of the MultiSequenz passed to Initialize) and the
 * '+'/'-' keys move the active handle and raise the Changing events at once; mouse-up or key-up
 * then raises the matching Changed events. Setters and input handlers push neighbouring handles
 * along to keep TotalMinimum <= RangeMinimum <= Value <= RangeMaximum <= TotalMaximum, and in
 * extended view each sequence gets its own strip with recorded segments and trigger times.
 */
#region usings

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;

using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;

#endregion

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
    public partial class Time_RangePosition_Ctrl : System.Windows.Forms.UserControl
    {
        #region Member

        /// <summary>
        /// Holds designer components. Dispose releases it only when disposing is true and the
        /// container exists.
        /// </summary>
        private System.ComponentModel.Container components;

        /// <summary>
        /// String format passed to every label DrawString in the vertical layout. There the labels
        /// sit to the right of the scale, on the handle's pixel row.
        /// </summary>
        private StringFormat m_strformatNearCenter;

        /// <summary>
        /// Font for all handle labels and, in extended view, for the device names. In the
        /// horizontal layout its measured text width decides each label's alignment.
        /// </summary>
        private Font m_fontText;
        /// <summary>
        /// Light and dark pens draw the bevel edges of the handle shapes, the tick marks (dark) and
        /// the short notches that highlight the active handle.
        /// </summary>
        private Pen m_penShadowLight;
        private Pen m_penShadowDark;
        private Pen m_penTrigger;
        /// <summary>
        /// Fills the small downward triangles drawn for trigger times in extended view.
        /// </summary>
        private SolidBrush m_brushTrigger;
        /// <summary>
        /// Shadow brushes paint the bevelled bar frame: dark along the top and left edges, light
        /// along the bottom and right. The dark brush also draws most label text and the device
        /// names.
        /// </summary>
        private SolidBrush m_brushShadowLight;
        private SolidBrush m_brushShadowDark;
        /// <summary>
        /// Fills both range handles in either layout.
        /// </summary>
        private SolidBrush m_brushRange;
        private Pen m_penRange;
        /// <summary>
        /// Fills the position handle in both layouts, and the marker too in the vertical layout.
        /// </summary>
        private SolidBrush m_brushPosition;
        /// <summary>
        /// Fills the marker triangle in the horizontal layout.
        /// </summary>
        private SolidBrush m_brushMarker;

        /// <summary>
        /// Colour settings. InnerColor, ValueColor and MarkerColor expose three of them. OnPaint
        /// builds the inner fill brush from m_oColorInner on each paint, and a few label brushes
        /// from m_oColorShadowDark.
        /// </summary>
        private Color m_oColorPosition = Color.Red;
        private Color m_oColorInner = Color.Blue;
        private Color m_oColorRange = Color.Yellow;
        private Color m_oColorShadowLight = Color.White;
        private Color m_oColorShadowDark = Color.Gray;
        private Color m_oColorSingeFrame = Color.Blue;
        private Color m_oColorMarker = Color.Red;
        private Color m_oColorTrigger = Color.Red;

        /// <summary>
        /// Bevel thickness in pixels for the bar frames. The inner fill of the bar is inset by this
        /// amount from the frame edges.
        /// </summary>
        private int sizeShadow = 3;

        /// <summary>
        /// Position value. The Value setter and all input handlers keep it between m_oRangeMin and
        /// m_oRangeMax.
        /// </summary>
        private DateTime m_oValue;
        /// <summary>
        /// Outer bounds of the scale: the usable pixel span maps onto exactly this interval. Until
        /// they are set they cover the whole DateTime range, so Range2Pos then works with a tick
        /// difference of about 3.2e18.
        /// </summary>
        private DateTime m_oTotalMinimum = System.DateTime.MinValue;
        private DateTime m_oTotalMaximum = System.DateTime.MaxValue;
        /// <summary>
        /// Selected range. m_oRangeMin starts at DateTime.MinValue (the default) and m_oRangeMax at
        /// MaxValue, so the first TotalMinimum/TotalMaximum assignment clamps the selection onto
        /// the whole new span.
        /// </summary>
        private DateTime m_oRangeMin;
        private DateTime m_oRangeMax = System.DateTime.MaxValue;
        /// <summary>
        /// Marker time. While DisplayMarker is false, the Marker getter and several setters
        /// overwrite it with m_oRangeMin, so it keeps a value of its own only while the marker is
        /// shown.
        /// </summary>
        private DateTime m_oMarker;

        /// <summary>
        /// Names the handle that keyboard input moves and that gets a highlight notch. OnMouseDown
        /// and OnMouseMove set it, and mouse-up does not clear it, so the keys keep acting on the
        /// last grabbed handle.
        /// </summary>
        public enum eActiveMarkType
        {
            /// <summary>
            /// With none, the arrow and '+'/'-' keys act on the position value, exactly as with
            /// position.
            /// </summary>
            none = 0,
            left = 1,
            right = 2,
            position = 3,
            marker = 4
        } ;

        /// <summary>
        /// Starts at none, so until a handle is clicked the keys move Value.
        /// </summary>
        private eActiveMarkType ActiveMark = eActiveMarkType.none;

        /// <summary>
        /// Horizontal maps time along X and uses the control width; vertical maps it along Y and
        /// the height, and draws the bar as a column.
        /// </summary>
        public enum eRangeBarOrientation
        {
            horizontal = 0,
            vertical = 1
        } ;

        /// <summary>
        /// Where the tick rows are drawn relative to the bar; both draws two rows. Label positions
        /// are derived from the bottom row.
        /// </summary>
        public enum eTopBottomOrientation
        {
            top = 0,
            bottom = 1,
            both = 2
        } ;

        /// <summary>
        /// Default layout is a horizontal bar with ticks below it.
        /// </summary>
        private eRangeBarOrientation orientationBar = eRangeBarOrientation.horizontal;
        private eTopBottomOrientation orientationScale = eTopBottomOrientation.bottom;

        /// <summary>
        /// Bar thickness and handle height in pixels. HeightOfBar and HeightOfMark keep the bar at
        /// least 2 pixels thinner than the handles.
        /// </summary>
        private int m_iBarHeight = 4;
        /// <summary>
        /// Handle width, and also the margin at each end of the scale: the usable span starts at
        /// m_iMarkWidth + 1, so a range handle drawn beyond the range edge still fits inside the
        /// control.
        /// </summary>
        private int m_iMarkWidth = 10;
        private int m_iMarkHeight = 16;
        /// <summary>
        /// Tick length in pixels; HeightOfTick keeps it between 1 and the bar height.
        /// </summary>
        private int m_iTickHeight = 10;
        /// <summary>
        /// Number of scale intervals. OnPaint draws DivisionNum + 1 ticks, and none at all when the
        /// value is 1 or less.
        /// </summary>
        private int m_iNumAxisDivision = 10;

        /// <summary>
        /// Pixel coordinates of the handles along the bar axis. Range2Pos derives them from the
        /// times, and OnMouseMove writes them directly during a drag.
        /// </summary>
        private int m_iValuePixelPos;
        private int m_iMinRangePixelPos;
        private int m_iMaxRangePixelPos;
        private int m_iMarkerPixelPos;

        /// <summary>
        /// First and last usable pixel of the scale, recomputed at the start of every paint.
        /// Range2Pos, Time2Pos and the drag clamps use them; a width of 344 gives 11 and 333.
        /// </summary>
        private int m_iPixelPos_Min;
        private int m_iPixelPos_Max;

        /// <summary>
        /// Polygon vertices rebuilt by each paint. OnMouseDown and OnMouseMove reuse them as hit
        /// areas, so hit tests match what was last drawn.
        /// </summary>
        private Point[] m_oaValueShape = new Point[7];
        private Point[] m_oaLeftRangeShape = new Point[5];
        private Point[] m_oaRightRangeShape = new Point[5];
        private Point[] m_oaMarkerShape = new Point[3];

        /// <summary>
        /// Drag flags. OnMouseDown sets at most one of them, OnMouseMove acts on the first one set
        /// in its if-chain, and HandleUserInput_Finished clears them.
        /// </summary>
        private bool m_bValue_Move = false;
        private bool m_bMinRange_Move = false;
        private bool m_bMaxRange_Move = false;
        private bool m_bMarker_Move = false;

        /// <summary>
        /// Data source set by Initialize. The arrow keys move handles only while it is set.
        /// </summary>
        private MultiSequenz m_oMultiSequenz = null;
        /// <summary>
        /// Per-sequence arrays indexed like MultiSequenz.SingleSequenzList. A null sequence, device
        /// or data list leaves its slot null.
        /// </summary>
        private string[] m_saDeviceNames = null;
        /// <summary>
        /// Each list holds DateTime values in start/stop pairs, start at an even index and stop at
        /// the next odd one, as the extended-view loop in OnPaint reads them.
        /// </summary>
        private System.Collections.ArrayList[] m_oaSequenzData_StartTimes_StopTimes = null;
        /// <summary>
        /// Trigger times per sequence, drawn as triangles on that sequence's strip.
        /// </summary>
        private System.Collections.ArrayList[] m_oaTriggerSignals = null;


        /// <summary>
        /// FixedSingle draws a flat border, Fixed3D a sunken one; any other value draws none.
        /// </summary>
        private BorderStyle m_oBorderStyle = BorderStyle.FixedSingle;

        /// <summary>
        /// When set, OnPaint draws one strip per sequence below the main bar, spaced
        /// ExtendedViewItemHeight pixels apart.
        /// </summary>
        private bool m_bExtendedView = false;
        private int m_iExtendedViewItemHeight = 20;

        /// <summary>
        /// Step for the '+' and '-' keys. "00:00:00.10" parses as 0.10 seconds, which is 100 ms.
        /// </summary>
        private TimeSpan m_oTimeSpan_ScrollStep = TimeSpan.Parse("00:00:00.10");

        /// <summary>
        /// Marker visibility and whether the range and value labels stay visible. Without the last
        /// two flags, each label appears only while its own handle is being dragged.
        /// </summary>
        protected bool m_bDisplayMarker = false;
        private bool m_bDisplayRangeValues = false;
        private bool m_bDisplayPositionValue = false;

        /// <summary>
        /// Label formats: absolute with date, absolute time of day, seconds only, or relative to
        /// the range start or to the marker.
        /// </summary>
        public enum eDisplayType_Time
        {
            Abs_WithDate = 0,
            Abs_WithoutDate = 1,
            Abs_Seconds = 2,
            Rel_Start = 3,
            Rel_Marker = 4
        };

        protected eDisplayType_Time m_eDisplayType_Time = eDisplayType_Time.Abs_WithoutDate;

        // für das Lock beim OnPaint(...)
        protected object m_oPaintLock = new Object();

        // Variablen auf die die Events, welche vom Nutzer ausgelöst werden, reagieren
        private bool m_bMinRangeChanged = false;
        /// <summary>
        /// Record which values a drag or key step moved. HandleUserInput_Finished raises one
        /// Changed event per set flag and then clears all four, and OnMouseDown clears them on
        /// every press.
        /// </summary>
        private bool m_bMaxRangeChanged = false;
        private bool m_bPosChanged = false;
        private bool m_bMarkerChanged = false;

        #endregion

        #region Überschreibungen

        /// <summary>
        /// Drops the MultiSequenz reference before releasing the component container and calling
        /// the base Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            m_oMultiSequenz = null;
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires every input and paint handler to this control. The Load handler turns on
        /// double-buffered painting, and Resize forces a full repaint.
        /// </summary>
        private void InitializeComponent()
        {
            this.Name = "Time_RangePosition_Ctrl";
            this.Size = new System.Drawing.Size(344, 64);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress);
            this.Resize += new System.EventHandler(this.OnResize);
            this.Load += new System.EventHandler(this.OnLoad);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnKeyUp);
            this.Leave += new System.EventHandler(this.OnLeave);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
        }

        #endregion

        #region public methods

        /// <summary>
        /// Loads sequence data for the bar; a null argument changes nothing. The total span comes
        /// from the sequence's record time bounds, and the TotalMinimum/TotalMaximum setters clamp
        /// range, value and marker along with it. Each sequence's device name, start/stop list and
        /// trigger list is then stored in the per-sequence arrays that extended view draws. A wait
        /// cursor is shown meanwhile.
        /// </summary>
        public void Initialize(MultiSequenz oMultiSequenz)
        {
            if (oMultiSequenz != null)
            {
                m_oMultiSequenz = oMultiSequenz;
                Cursor oCursor_before = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                // TotalMinimum is assigned first. With the default TotalMaximum of MaxValue this
                // step cannot pull the maximum down, and the TotalMaximum assignment that follows
                // brings RangeMaximum in from its default.
                TotalMinimum = m_oMultiSequenz.GetRecordData_MinTime();
                TotalMaximum = m_oMultiSequenz.GetRecordData_MaxTime();
                // All three arrays are sized to the sequence count, so index i refers to the same
                // sequence in each of them.
                int i_SeqCount = m_oMultiSequenz.SingleSequenzList.Count;
                m_saDeviceNames = new string[i_SeqCount];
                m_oaSequenzData_StartTimes_StopTimes = new System.Collections.ArrayList[i_SeqCount];
                m_oaTriggerSignals = new System.Collections.ArrayList[i_SeqCount];
                for (int i = 0; i < i_SeqCount; i++)
                {
                    SBOX_M.Base.SingleSequenz oSingleSequenz = m_oMultiSequenz.SingleSequenzList[i];
                    if (oSingleSequenz != null)
                    {
                        if (oSingleSequenz.Device != null)
                        {
                            // The device must implement IDevice_NetworkProperties; otherwise the
                            // cast throws InvalidCastException.
                            m_saDeviceNames[i] = ((IDevice_NetworkProperties)oSingleSequenz.Device).DeviceName;
                        }
                        if (oSingleSequenz.SequenzDataList != null)
                        {
                            // "arbeitsfähige Liste" holen
                            m_oaSequenzData_StartTimes_StopTimes[i] = oSingleSequenz.SequenzDataList.GetSequenzData_StartTimes_StopTimes();
                            // Trigger times come from the same data list as the start/stop pairs.
                            m_oaTriggerSignals[i] = oSingleSequenz.SequenzDataList.GetSequenzData_TriggerTimes();
                        }
                    }
                }
                // With the marker hidden it is pinned to the start of the range, matching what the
                // Marker getter returns.
                if (!DisplayMarker)
                    Marker = RangeMinimum;
                // Restores the cursor that was current before loading.
                Cursor.Current = oCursor_before;
            }
        }

        #endregion public methods

        #region public properties

        /// <summary>
        /// Höhe der Hilfsmarkierungen
        /// </summary>
        [
        Category("Darstellung"),
        Browsable(true),
        Description("Höhe der Ticks"),
        ]
        public int HeightOfTick
        {
            // Tick length in pixels. The setter keeps it between 1 and the bar height, so with a
            // 4-pixel bar a request of 10 becomes 4.
            get { return m_iTickHeight; }
            set
            {
                m_iTickHeight = Math.Min(Math.Max(1, value), m_iBarHeight);
                this.Refresh();
            }
        }

        public int HeightOfMark
        {
            // Handle height. The setter enforces at least HeightOfBar + 2, so with a 4-pixel bar
            // any value below 6 becomes 6.
            get { return m_iMarkHeight; }
            set
            {
                m_iMarkHeight = Math.Max(m_iBarHeight + 2, value);
                this.Refresh();
            }
        }


        /// <summary>
        /// Höhe der Leiste
        /// </summary>
        public int HeightOfBar
        {
            // Bar thickness. The setter caps it at HeightOfMark - 2 (14 for the default 16) but
            // sets no lower bound, and it does not re-clamp HeightOfTick.
            get { return m_iBarHeight; }
            set
            {
                m_iBarHeight = Math.Min(value, m_iMarkHeight - 2);
                this.Refresh();
            }
        }

        /// <summary>
        /// Switching the layout changes which control size feeds the scale and whether the mouse X
        /// or Y drives a drag. Pixel positions are re-derived on the next paint.
        /// </summary>
        public eRangeBarOrientation Orientation
        {
            get { return orientationBar; }
            set
            {
                orientationBar = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// Tick placement. It also moves the labels, whose positions are computed from the tick
        /// rows.
        /// </summary>
        public eTopBottomOrientation ScaleOrientation
        {
            get { return orientationScale; }
            set
            {
                orientationScale = value;
                this.Refresh();
            }
        }

        public BorderStyle BorderStyle
        {
            get { return m_oBorderStyle; }
            set
            {
                m_oBorderStyle = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// Switch for the per-sequence strips; turning it on needs the arrays that Initialize
        /// fills.
        /// </summary>
        public bool ExtendedView
        {
            get { return m_bExtendedView; }
            set
            {
                m_bExtendedView = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// Height of each strip item, used both to centre the whole layout and to space the strips.
        /// The value is not validated.
        /// </summary>
        public int ExtendedViewItemHeight
        {
            get { return m_iExtendedViewItemHeight; }
            set
            {
                m_iExtendedViewItemHeight = value;
                this.Refresh();
            }
        }

        public TimeSpan TimeSpan_ScrollStep
        {
            // Step used by the '+' and '-' keys. A new step changes nothing on screen, so the
            // setter does not refresh.
            get { return m_oTimeSpan_ScrollStep; }
            set { m_oTimeSpan_ScrollStep = value; }
        }

        /// <summary>
        /// Sets the position, clamped into the selected range: with a range of 10:00 to 10:30,
        /// assigning 10:45 stores 10:30. Range2Pos and a repaint follow, but no ValueChanging or
        /// ValueChanged event is raised.
        /// </summary>
        public DateTime Value
        {
            get { return m_oValue; }
            set
            {
                if (value > m_oRangeMax)
                    value = m_oRangeMax;
                else if (value < m_oRangeMin)
                    value = m_oRangeMin;
                m_oValue = value;
                Range2Pos();
                this.Refresh();
            }
        }

        /// <summary>
        /// Clamps in a fixed order: first into the total span, then not below RangeMinimum, then
        /// pulls Value down if it now lies above. Example: totals 10:00–11:00, RangeMinimum 10:30,
        /// Value 10:40. Assigning 10:15 passes the total check, is raised to 10:30, and Value drops
        /// to 10:30. The marker is not touched.
        /// </summary>
        public DateTime RangeMaximum
        {
            get { return m_oRangeMax; }
            set
            {
                m_oRangeMax = value;
                if (m_oRangeMax < m_oTotalMinimum)
                    m_oRangeMax = m_oTotalMinimum;
                else if (m_oRangeMax > m_oTotalMaximum)
                    m_oRangeMax = m_oTotalMaximum;
                if (m_oRangeMax < m_oRangeMin)
                    m_oRangeMax = m_oRangeMin;

                if (m_oValue > m_oRangeMax)
                    m_oValue = m_oRangeMax;

                Range2Pos();
                this.Refresh();
            }
        }

        /// <summary>
        /// Mirror of RangeMaximum: clamp into the total span, then not above RangeMaximum, then
        /// push Value up. While the marker is hidden, the Marker setter also moves it to the new
        /// minimum.
        /// </summary>
        public DateTime RangeMinimum
        {
            get { return m_oRangeMin; }
            set
            {
                m_oRangeMin = value;
                if (m_oRangeMin < m_oTotalMinimum)
                    m_oRangeMin = m_oTotalMinimum;
                else if (m_oRangeMin > m_oTotalMaximum)
                    m_oRangeMin = m_oTotalMaximum;
                if (m_oRangeMin > m_oRangeMax)
                    m_oRangeMin = m_oRangeMax;

                if (m_oValue < m_oRangeMin)
                    m_oValue = m_oRangeMin;

                if (!DisplayMarker)
                {
                    // The Marker setter runs its own Range2Pos and Refresh before the ones below.
                    Marker = m_oRangeMin;
                }

                Range2Pos();
                this.Refresh();
            }
        }

        /// <summary>
        /// Marker time. While the marker is hidden, reading it resets the stored marker to
        /// RangeMinimum.
        /// </summary>
        public DateTime Marker
        {
            get
            {
                if (!DisplayMarker)
                    m_oMarker = m_oRangeMin;

                return m_oMarker;
            }
            // The setter clamps only to the total span, not to the selected range, so a shown
            // marker may sit outside the range. While the marker is hidden, the stored value is
            // replaced on the next read.
            set
            {
                m_oMarker = value;
                if (m_oMarker < m_oTotalMinimum)
                    m_oMarker = m_oTotalMinimum;
                else if (m_oMarker > m_oTotalMaximum)
                    m_oMarker = m_oTotalMaximum;

                Range2Pos();
                this.Refresh();
            }
        }

        /// <summary>
        /// Turning the marker off snaps it to RangeMinimum; turning it on leaves it there as the
        /// starting point. Assigning the current value does nothing.
        /// </summary>
        public bool DisplayMarker
        {
            get { return m_bDisplayMarker; }
            set
            {
                if (m_bDisplayMarker != value)
                {
                    m_bDisplayMarker = value;
                    if (!m_bDisplayMarker)
                        m_oMarker = m_oRangeMin;

                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// When set, the range handle labels stay visible; otherwise each shows only while its
        /// handle is dragged.
        /// </summary>
        public bool DisplayRangeText
        {
            get { return m_bDisplayRangeValues; }
            set
            {
                if (m_bDisplayRangeValues != value)
                {
                    m_bDisplayRangeValues = value;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// When set, the value label stays visible; otherwise it shows only while the position
        /// handle is dragged.
        /// </summary>
        public bool DisplayValueText
        {
            get { return m_bDisplayPositionValue; }
            set
            {
                if (m_bDisplayPositionValue != value)
                {
                    m_bDisplayPositionValue = value;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Sets the upper end of the scale and cascades: TotalMinimum is pulled down if needed,
        /// then RangeMaximum, RangeMinimum, Value and a shown marker are clamped in turn, and a
        /// hidden marker goes to RangeMinimum. Example: totals 10:00–11:00, range 10:10–10:50,
        /// Value 10:45. Setting 10:30 gives range 10:10–10:30 and Value 10:30. Setting 09:00
        /// instead collapses totals, range and value onto 09:00.
        /// </summary>
        public DateTime TotalMaximum
        {
            get { return m_oTotalMaximum; }
            set
            {
                m_oTotalMaximum = value;
                if (m_oTotalMinimum > m_oTotalMaximum)
                    m_oTotalMinimum = m_oTotalMaximum;

                if (m_oRangeMax > m_oTotalMaximum)
                    m_oRangeMax = m_oTotalMaximum;

                if (m_oRangeMin > m_oRangeMax)
                    m_oRangeMin = m_oRangeMax;
                if (m_oRangeMin < m_oTotalMinimum)
                    m_oRangeMin = m_oTotalMinimum;

                if (m_oValue > m_oRangeMax)
                    m_oValue = m_oRangeMax;
                if (m_oValue < m_oRangeMin)
                    m_oValue = m_oRangeMin;

                if (!DisplayMarker)
                    m_oMarker = m_oRangeMin;
                else
                {
                    if (m_oMarker > m_oRangeMax)
                        m_oMarker = m_oRangeMax;
                    if (m_oMarker < m_oRangeMin)
                        m_oMarker = m_oRangeMin;
                }


                Range2Pos();
                this.Refresh();
            }
        }

        /// <summary>
        /// Lower end of the scale, the mirror of TotalMaximum. Example: totals 10:00–11:00, range
        /// 10:10–10:50. Setting 10:20 moves RangeMinimum to 10:20 and leaves RangeMaximum alone.
        /// Setting 11:30 raises TotalMaximum to 11:30 and puts range and value on 11:30.
        /// </summary>
        public DateTime TotalMinimum
        {
            get { return m_oTotalMinimum; }
            set
            {
                m_oTotalMinimum = value;
                if (m_oTotalMaximum < m_oTotalMinimum)
                    m_oTotalMaximum = m_oTotalMinimum;

                if (m_oRangeMin < m_oTotalMinimum)
                    m_oRangeMin = m_oTotalMinimum;

                if (m_oRangeMax > m_oTotalMaximum)
                    m_oRangeMax = m_oTotalMaximum;
                if (m_oRangeMax < m_oRangeMin)
                    m_oRangeMax = m_oRangeMin;

                if (m_oValue < m_oRangeMin)
                    m_oValue = m_oRangeMin;
                if (m_oValue > m_oRangeMax)
                    m_oValue = m_oRangeMax;

                if (!DisplayMarker)
                    m_oMarker = m_oRangeMin;
                else
                {
                    if (m_oMarker < m_oRangeMin)
                        m_oMarker = m_oRangeMin;
                    if (m_oMarker > m_oRangeMax)
                        m_oMarker = m_oRangeMax;
                }


                Range2Pos();
                this.Refresh();

            }
        }

        /// <summary>
        /// Anzahl der Einteilungen
        /// </summary>
        public int DivisionNum
        {
            // Number of scale intervals. It is not validated; values of 1 or less suppress the
            // ticks.
            get { return m_iNumAxisDivision; }
            set
            {
                m_iNumAxisDivision = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// Fill colour of the selected part of the bar and of the recorded segments in extended
        /// view. A disabled control uses the system inactive-caption colour instead.
        /// </summary>
        public Color InnerColor
        {
            get { return m_oColorInner; }
            set
            {
                m_oColorInner = value;
                this.Refresh();
            }
        }

        public Color ValueColor
        {
            get { return m_oColorPosition; }
            set
            {
                m_oColorPosition = value;
                this.Refresh();
            }
        }

        public Color MarkerColor
        {
            get { return m_oColorMarker; }
            set
            {
                m_oColorMarker = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// Label format. Only a real change triggers a repaint.
        /// </summary>
        public eDisplayType_Time DisplayType_Time
        {
            get { return m_eDisplayType_Time; }
            set
            {
                if (m_eDisplayType_Time != value)
                {
                    m_eDisplayType_Time = value;
                    this.Refresh();
                }
            }
        }

        #endregion

        #region Ereignisse und Ereignishandler

        /// <summary>
        /// Paints the whole control. Each call formats the labels, derives the usable pixel span
        /// from the current size and recomputes the handle positions from the times. It then draws
        /// either the horizontal layout (bar, ticks, handles, labels, optional per-sequence strips)
        /// or the vertical one, and finally the border. Any exception is traced and ends painting
        /// for that call.
        /// </summary>
        private void OnPaint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // A disposed or hidden control has nothing to draw.
            if (this.IsDisposed)
                return;

            if (!this.Visible)
                return;

            // TryEnter does not wait, so a paint that arrives while another holds the lock is
            // skipped. The return comes before the try block, so the finally only exits a lock
            // that was actually taken.
            if (!Monitor.TryEnter(m_oPaintLock))
                return; // im Zweifelsfall Aktion abbrechen, das Ergebnis ist ohne Bedeutung!

            try
            {
                // Labels are formatted up front from the stored times, not from the pixel
                // positions.
                string strValueText = FormatDateTime(m_oValue, DisplayType_Time);
                string strMaxText = FormatDateTime(m_oRangeMax, DisplayType_Time);
                string strMinText = FormatDateTime(m_oRangeMin, DisplayType_Time);
                string strMarkerText;
                // In Rel_Marker mode the marker relative to itself would always read zero, so its
                // own label uses the absolute format with date.
                if (DisplayType_Time == eDisplayType_Time.Rel_Marker)
                    strMarkerText = FormatDateTime(m_oMarker, eDisplayType_Time.Abs_WithDate);
                else
                    strMarkerText = FormatDateTime(m_oMarker, DisplayType_Time);


                // These locals serve both branches. Their meaning turns with the orientation: rows
                // in the horizontal layout, columns in the vertical one.
                int iHeight = this.Height;
                int iWidth = this.Width;
                int iBasePos;
                int iExtendedBasePos;
                int iMarkerPos;
                int iTopPos;
                int iBottomPos;
                int iTextTopPos;
                int iTextBaseline;
                double dTicksPerPixel;
                int iPixelTick;

                // Innenfarbe
                SolidBrush brushInner;
                // A new brush is created on each paint; the disabled colour shows that the control
                // cannot be edited.
                if (this.Enabled)
                {
                    brushInner = new SolidBrush(m_oColorInner);
                }
                else
                {
                    brushInner = new SolidBrush(SystemColors.InactiveCaption);
                }

                // Handles need m_iMarkWidth pixels beyond each end, so the scale runs from
                // m_iMarkWidth + 1 to the size minus (m_iMarkWidth + 1). With width 344 and mark
                // width 10 that is 11 to 333.
                m_iPixelPos_Min = m_iMarkWidth + 1;
                if (orientationBar == eRangeBarOrientation.horizontal)
                    m_iPixelPos_Max = iWidth - m_iMarkWidth - 1;
                else
                    m_iPixelPos_Max = iHeight - m_iMarkWidth - 1;

                // Keeps the stored range pixel positions inside the span just computed.
                if (m_iMinRangePixelPos < m_iPixelPos_Min)
                    m_iMinRangePixelPos = m_iPixelPos_Min;
                if (m_iMinRangePixelPos > m_iPixelPos_Max)
                    m_iMinRangePixelPos = m_iPixelPos_Max;
                if (m_iMaxRangePixelPos > m_iPixelPos_Max)
                    m_iMaxRangePixelPos = m_iPixelPos_Max;
                if (m_iMaxRangePixelPos < m_iPixelPos_Min)
                    m_iMaxRangePixelPos = m_iPixelPos_Min;

                // Positions are re-derived from the stored times using the new span, so after a
                // resize the shapes below match the DateTime values.
                Range2Pos();

                if (orientationBar == eRangeBarOrientation.horizontal)
                {
                    // horizontale Ausrichtung
                    int iNrOfPlugs;
                    if (!ExtendedView)
                    {
                        // Centres the bar vertically: height 64 and a 4-pixel bar give a top edge
                        // at 30.
                        iBasePos = (iHeight - m_iBarHeight) / 2;
                        iExtendedBasePos = 0;
                    }
                    else
                    {
                        // Centres the bar and all strips together, then starts the strips at twice
                        // that offset. With height 200, three sequences of 20 pixels and a 4-pixel
                        // bar, iBasePos is 68 and the strip bars sit at 152, 172 and 192. This
                        // needs the arrays that Initialize fills.
                        iNrOfPlugs = m_oaSequenzData_StartTimes_StopTimes.Length;
                        iBasePos = (iHeight - (iNrOfPlugs * ExtendedViewItemHeight) - m_iBarHeight) / 2;
                        iExtendedBasePos = 2 * iBasePos;
                    }

                    // der Marker ist auf der Leiste zentriert
                    iMarkerPos = iBasePos + ((m_iBarHeight - m_iMarkHeight) / 2) - 1;

                    // Bar
                    e.Graphics.FillRectangle(m_brushShadowDark, 0, iBasePos, iWidth - 1, sizeShadow);
                    // Bevel frame: dark top and left edges, light bottom and right, each
                    // sizeShadow pixels thick.
                    e.Graphics.FillRectangle(m_brushShadowDark, 0, iBasePos, sizeShadow, m_iBarHeight - 1);
                    e.Graphics.FillRectangle(m_brushShadowLight, 0, iBasePos + m_iBarHeight - 1 - sizeShadow, iWidth - 1, sizeShadow);
                    e.Graphics.FillRectangle(m_brushShadowLight, iWidth - 1 - sizeShadow, iBasePos, sizeShadow, m_iBarHeight - 1);
                    // Only the selected part, between the two range handles, gets the inner
                    // colour.
                    e.Graphics.FillRectangle(brushInner, m_iMinRangePixelPos, iBasePos + sizeShadow, m_iMaxRangePixelPos - m_iMinRangePixelPos, m_iBarHeight - 1 - (2 * sizeShadow));

                    // Tick rows sit 2 pixels below the bar, or tick length plus 4 above its top
                    // edge. With base 30, bar 4 and ticks 10, those rows start at 36 and 16.
                    if (orientationScale == eTopBottomOrientation.bottom)
                        iBottomPos = iTopPos = iBasePos + m_iBarHeight + 2;
                    else if (orientationScale == eTopBottomOrientation.top)
                        iBottomPos = iTopPos = iBasePos - m_iTickHeight - 4;
                    else
                    {
                        iBottomPos = iBasePos + m_iBarHeight + 2;
                        iTopPos = iBasePos - m_iTickHeight - 4;
                    }

                    // All handle labels except the value share one baseline above the handles; the
                    // value label goes below the bottom tick row. With the numbers above, that is
                    // 30 - 10 - 10 - 10 = 0 and 36 + 10 + 2 = 48.
                    iTextBaseline = iBasePos - m_iMarkWidth - m_iTickHeight - 10;
                    iTextTopPos = iBottomPos + m_iTickHeight + 2;

                    // Achsenteilung
                    if (m_iNumAxisDivision > 1)
                    {
                        // Tick spacing as a fraction, rounded per tick so the last tick lands
                        // exactly on m_iPixelPos_Max. A span of 322 over 10 intervals gives 32.2,
                        // so tick 3 lands at 11 + round(96.6) = 108 and tick 10 at 333.
                        dTicksPerPixel = (double)(m_iPixelPos_Max - m_iPixelPos_Min) / (double)(m_iNumAxisDivision);
                        for (int i = 0; i < (m_iNumAxisDivision + 1); i++)
                        {
                            iPixelTick = (int)System.Math.Round((i) * dTicksPerPixel);
                            if (orientationScale == eTopBottomOrientation.bottom ||
                                orientationScale == eTopBottomOrientation.both)
                            {
                                e.Graphics.DrawLine(m_penShadowDark, m_iMarkWidth + 1 + iPixelTick, iBottomPos, m_iMarkWidth + 1 + iPixelTick, iBottomPos + m_iTickHeight);
                            }
                            if (orientationScale == eTopBottomOrientation.top ||
                                orientationScale == eTopBottomOrientation.both)
                            {
                                e.Graphics.DrawLine(m_penShadowDark, m_iMarkWidth + 1 + iPixelTick, iTopPos, m_iMarkWidth + 1 + iPixelTick, iTopPos + m_iTickHeight);
                            }
                        }
                    }

                    // linker Bereichsmarker
                    int iMarkHeight_Pos2 = m_iMarkHeight / 3;
                    // Handles are split into thirds of their height and halves of their width.
                    // With 16 and 10, the notch points sit 5 and 10 pixels down, and the value
                    // handle reaches 5 pixels to either side.
                    int iMarkWidth_Pos2 = m_iMarkWidth / 2;

                    // Left handle: its flat edge sits on the range-start pixel and its notched
                    // back edge lies m_iMarkWidth to the left, outside the selected range.
                    // iMarkerPos centres it on the bar: base 30 gives 30 + (4 - 16) / 2 - 1 = 23,
                    // so the handle spans rows 23 to 39.
                    m_oaLeftRangeShape[0].X = m_iMinRangePixelPos - m_iMarkWidth;
                    m_oaLeftRangeShape[0].Y = iMarkerPos + iMarkHeight_Pos2;
                    m_oaLeftRangeShape[1].X = m_iMinRangePixelPos;
                    m_oaLeftRangeShape[1].Y = iMarkerPos;
                    m_oaLeftRangeShape[2].X = m_iMinRangePixelPos;
                    m_oaLeftRangeShape[2].Y = iMarkerPos + m_iMarkHeight;
                    m_oaLeftRangeShape[3].X = m_iMinRangePixelPos - m_iMarkWidth;
                    m_oaLeftRangeShape[3].Y = iMarkerPos + 2 * iMarkHeight_Pos2;
                    m_oaLeftRangeShape[4].X = m_iMinRangePixelPos - m_iMarkWidth;
                    m_oaLeftRangeShape[4].Y = iMarkerPos;
                    e.Graphics.FillPolygon(m_brushRange, m_oaLeftRangeShape);

                    // Bevel lines: light on the outer edges, dark on the lower slanted edge.
                    e.Graphics.DrawLine(m_penShadowDark, m_oaLeftRangeShape[3].X - 1, m_oaLeftRangeShape[3].Y, m_oaLeftRangeShape[1].X - 1, m_oaLeftRangeShape[2].Y);
                    e.Graphics.DrawLine(m_penShadowLight, m_oaLeftRangeShape[0].X - 1, m_oaLeftRangeShape[0].Y, m_oaLeftRangeShape[0].X - 1, m_oaLeftRangeShape[3].Y);
                    e.Graphics.DrawLine(m_penShadowLight, m_oaLeftRangeShape[0].X - 1, m_oaLeftRangeShape[0].Y, m_oaLeftRangeShape[1].X - 1, m_oaLeftRangeShape[1].Y);
                    // The inner edge line is left out when both handles share a pixel, so it does
                    // not draw over the right handle.
                    if (m_iMinRangePixelPos < m_iMaxRangePixelPos)
                        e.Graphics.DrawLine(m_penShadowDark, m_oaLeftRangeShape[1].X, m_oaLeftRangeShape[1].Y + 1, m_oaLeftRangeShape[1].X, m_oaLeftRangeShape[2].Y);

                    // The active handle gets a short light and dark notch halfway across it.
                    if (ActiveMark == eActiveMarkType.left)
                    {
                        e.Graphics.DrawLine(m_penShadowLight, m_iMinRangePixelPos - iMarkWidth_Pos2 - 1, iMarkerPos + iMarkHeight_Pos2, m_iMinRangePixelPos - iMarkWidth_Pos2 - 1, iMarkerPos + 2 * iMarkHeight_Pos2);
                        e.Graphics.DrawLine(m_penShadowDark, m_iMinRangePixelPos - iMarkWidth_Pos2, iMarkerPos + iMarkHeight_Pos2, m_iMinRangePixelPos - iMarkWidth_Pos2, iMarkerPos + 2 * iMarkHeight_Pos2);
                    }


                    // rechter Bereichsmarker
                    m_oaRightRangeShape[0].X = m_iMaxRangePixelPos + m_iMarkWidth;
                    // The right handle mirrors the left one and lies to the right of the range-end
                    // pixel.
                    m_oaRightRangeShape[0].Y = iMarkerPos + iMarkHeight_Pos2;
                    m_oaRightRangeShape[1].X = m_iMaxRangePixelPos;
                    m_oaRightRangeShape[1].Y = iMarkerPos;
                    m_oaRightRangeShape[2].X = m_iMaxRangePixelPos;
                    m_oaRightRangeShape[2].Y = iMarkerPos + m_iMarkHeight;
                    m_oaRightRangeShape[3].X = m_iMaxRangePixelPos + m_iMarkWidth;
                    m_oaRightRangeShape[3].Y = iMarkerPos + 2 * iMarkHeight_Pos2;
                    m_oaRightRangeShape[4].X = m_iMaxRangePixelPos + m_iMarkWidth;
                    m_oaRightRangeShape[4].Y = iMarkerPos;
                    e.Graphics.FillPolygon(m_brushRange, m_oaRightRangeShape);
                    if (m_iMinRangePixelPos < m_iMaxRangePixelPos)
                        e.Graphics.DrawLine(m_penShadowLight, m_oaRightRangeShape[1].X - 1, m_oaRightRangeShape[1].Y + 1, m_oaRightRangeShape[2].X - 1, m_oaRightRangeShape[2].Y);
                    e.Graphics.DrawLine(m_penShadowDark, m_oaRightRangeShape[2].X, m_oaRightRangeShape[2].Y, m_oaRightRangeShape[3].X, m_oaRightRangeShape[3].Y);
                    e.Graphics.DrawLine(m_penShadowDark, m_oaRightRangeShape[0].X, m_oaRightRangeShape[0].Y, m_oaRightRangeShape[1].X, m_oaRightRangeShape[1].Y);
                    e.Graphics.DrawLine(m_penShadowDark, m_oaRightRangeShape[0].X, m_oaRightRangeShape[0].Y + 1, m_oaRightRangeShape[3].X, m_oaRightRangeShape[3].Y);

                    if (ActiveMark == eActiveMarkType.right)
                    {
                        e.Graphics.DrawLine(m_penShadowLight, m_iMaxRangePixelPos + iMarkWidth_Pos2 - 1, iMarkerPos + iMarkHeight_Pos2, m_iMaxRangePixelPos + iMarkWidth_Pos2 - 1, iMarkerPos + 2 * iMarkHeight_Pos2);
                        e.Graphics.DrawLine(m_penShadowDark, m_iMaxRangePixelPos + iMarkWidth_Pos2, iMarkerPos + iMarkHeight_Pos2, m_iMaxRangePixelPos + iMarkWidth_Pos2, iMarkerPos + 2 * iMarkHeight_Pos2);
                    }


                    // Positionsmarker
                    m_oaValueShape[0].X = m_iValuePixelPos - iMarkWidth_Pos2;
                    // Position handle: a six-sided shape centred on the value pixel, pointed at
                    // top and bottom and m_iMarkWidth wide. The seventh point repeats the first.
                    m_oaValueShape[0].Y = iMarkerPos + iMarkHeight_Pos2;
                    m_oaValueShape[1].X = m_iValuePixelPos;
                    m_oaValueShape[1].Y = iMarkerPos;
                    m_oaValueShape[2].X = m_iValuePixelPos + iMarkWidth_Pos2;
                    m_oaValueShape[2].Y = iMarkerPos + iMarkHeight_Pos2;
                    m_oaValueShape[3].X = m_iValuePixelPos + iMarkWidth_Pos2;
                    m_oaValueShape[3].Y = iMarkerPos + 2 * iMarkHeight_Pos2;
                    m_oaValueShape[4].X = m_iValuePixelPos;
                    m_oaValueShape[4].Y = iMarkerPos + m_iMarkHeight;
                    m_oaValueShape[5].X = m_iValuePixelPos - iMarkWidth_Pos2;
                    m_oaValueShape[5].Y = iMarkerPos + 2 * iMarkHeight_Pos2;
                    m_oaValueShape[6].X = m_iValuePixelPos - iMarkWidth_Pos2;
                    m_oaValueShape[6].Y = iMarkerPos + iMarkHeight_Pos2;
                    e.Graphics.FillPolygon(m_brushPosition, m_oaValueShape);
                    e.Graphics.DrawLine(m_penShadowLight, m_oaValueShape[5].X - 1, m_oaValueShape[5].Y, m_oaValueShape[0].X - 1, m_oaValueShape[0].Y);
                    e.Graphics.DrawLine(m_penShadowLight, m_oaValueShape[0].X - 1, m_oaValueShape[0].Y, m_oaValueShape[1].X - 1, m_oaValueShape[1].Y);
                    e.Graphics.DrawLine(m_penShadowDark, m_oaValueShape[1].X, m_oaValueShape[1].Y, m_oaValueShape[2].X, m_oaValueShape[2].Y);
                    e.Graphics.DrawLine(m_penShadowDark, m_oaValueShape[2].X, m_oaValueShape[2].Y, m_oaValueShape[3].X, m_oaValueShape[3].Y);
                    e.Graphics.DrawLine(m_penShadowDark, m_oaValueShape[3].X, m_oaValueShape[3].Y, m_oaValueShape[4].X, m_oaValueShape[4].Y);
                    e.Graphics.DrawLine(m_penShadowDark, m_oaValueShape[4].X, m_oaValueShape[4].Y, m_oaValueShape[5].X - 1, m_oaValueShape[5].Y);

                    // A vertical notch through the middle marks the position handle as active.
                    if (ActiveMark == eActiveMarkType.position)
                    {
                        e.Graphics.DrawLine(m_penShadowLight, m_iValuePixelPos - 1, iMarkerPos + iMarkHeight_Pos2, m_iValuePixelPos - 1, iMarkerPos + 2 * iMarkHeight_Pos2);
                        e.Graphics.DrawLine(m_penShadowDark, m_iValuePixelPos, iMarkerPos + iMarkHeight_Pos2, m_iValuePixelPos, iMarkerPos + 2 * iMarkHeight_Pos2);
                    }

                    // Marker
                    if (DisplayMarker)
                    {
                        // Marker: a downward triangle over the upper half of the handle height,
                        // centred on the marker pixel.
                        m_oaMarkerShape[0].X = m_iMarkerPixelPos - iMarkWidth_Pos2;
                        m_oaMarkerShape[0].Y = iMarkerPos;
                        m_oaMarkerShape[1].X = m_iMarkerPixelPos + iMarkWidth_Pos2;
                        m_oaMarkerShape[1].Y = iMarkerPos;
                        m_oaMarkerShape[2].X = m_iMarkerPixelPos;
                        m_oaMarkerShape[2].Y = iMarkerPos + m_iMarkHeight / 2;
                        e.Graphics.FillPolygon(m_brushMarker, m_oaMarkerShape);

                        if (ActiveMark == eActiveMarkType.marker)
                        {
                            e.Graphics.DrawLine(m_penShadowLight, m_oaMarkerShape[0].X, m_oaMarkerShape[0].Y, m_oaMarkerShape[1].X, m_oaMarkerShape[1].Y);
                            e.Graphics.DrawLine(m_penShadowDark, m_oaMarkerShape[1].X, m_oaMarkerShape[1].Y, m_oaMarkerShape[2].X, m_oaMarkerShape[2].Y);
                            e.Graphics.DrawLine(m_penShadowLight, m_oaMarkerShape[2].X, m_oaMarkerShape[2].Y, m_oaMarkerShape[0].X, m_oaMarkerShape[0].Y);
                        }

                        // The marker label shows while the marker is dragged, and at all times
                        // unless the format is Rel_Marker. In Rel_Marker mode a plain "0" is drawn
                        // instead, since every label is then measured from the marker.
                        if (m_bMarker_Move || DisplayType_Time != eDisplayType_Time.Rel_Marker)
                        {
                            StringFormat sf = new StringFormat();
                            sf.LineAlignment = StringAlignment.Near;
                            SizeF sizeText = e.Graphics.MeasureString(strMarkerText, m_fontText);
                            // Alignment depends on the room to the left end. If the full text
                            // width fits, the label ends at the marker; if half fits, it is
                            // centred; otherwise it starts at the marker. Example: marker 49
                            // pixels from the span start and text 80 wide: 49 < 80 but 49 >= 40,
                            // so Center.
                            if (m_iMarkerPixelPos - m_iPixelPos_Min >= sizeText.Width)
                                sf.Alignment = StringAlignment.Far;
                            else if (((float)(m_iMarkerPixelPos - m_iPixelPos_Min)) >= ((float)sizeText.Width / 2))
                                sf.Alignment = StringAlignment.Center;
                            else
                                sf.Alignment = StringAlignment.Near;

                            e.Graphics.DrawString(strMarkerText, m_fontText, m_brushShadowDark, (float)m_iMarkerPixelPos, (float)iTextBaseline, sf);
                        }
                        else
                        {
                            // A new Arial font sized by the mark width draws the "0".
                            Font font = new Font("Arial", (float)m_iMarkWidth);
                            SolidBrush brush = new SolidBrush(m_oColorShadowDark);
                            StringFormat sf = new StringFormat();
                            sf.LineAlignment = StringAlignment.Near;
                            sf.Alignment = StringAlignment.Center;
                            e.Graphics.DrawString("0", font, brush, (float)m_iMarkerPixelPos, (float)iTextBaseline, sf);
                        }
                    }

                    // linker Bereichsmarker
                    if (m_bMinRange_Move || DisplayRangeText)
                    {
                        // Min-range label, shown while dragging or when DisplayRangeText is set.
                        // Like the marker label, it is aligned by the room to the left.
                        StringFormat sf = new StringFormat();
                        sf.LineAlignment = StringAlignment.Near;
                        SizeF sizeText = e.Graphics.MeasureString(strMinText, m_fontText);
                        if (m_iMinRangePixelPos - m_iPixelPos_Min >= sizeText.Width)
                            sf.Alignment = StringAlignment.Far;
                        else if (((float)(m_iMinRangePixelPos - m_iPixelPos_Min)) >= ((float)sizeText.Width / 2))
                            sf.Alignment = StringAlignment.Center;
                        else
                            sf.Alignment = StringAlignment.Near;

                        e.Graphics.DrawString(strMinText, m_fontText, m_brushShadowDark, (float)m_iMinRangePixelPos, (float)iTextBaseline, sf);
                    }

                    // rechter Bereichsmarker
                    if (m_bMaxRange_Move || DisplayRangeText)
                    {
                        // Max-range label, mirroring that test with the room to the right. If the
                        // full width fits, the text starts at the handle; if half fits, it is
                        // centred; otherwise it ends at the handle.
                        StringFormat sf = new StringFormat();
                        sf.LineAlignment = StringAlignment.Near;
                        SizeF sizeText = e.Graphics.MeasureString(strMaxText, m_fontText);
                        if ((float)(m_iPixelPos_Max - m_iMaxRangePixelPos) >= sizeText.Width)
                            sf.Alignment = StringAlignment.Near;
                        else if (((float)(m_iPixelPos_Max - m_iMaxRangePixelPos)) >= ((float)sizeText.Width / 2))
                            sf.Alignment = StringAlignment.Center;
                        else
                            sf.Alignment = StringAlignment.Far;
                        e.Graphics.DrawString(strMaxText, m_fontText, m_brushShadowDark, (float)m_iMaxRangePixelPos, (float)iTextBaseline, sf);
                    }

                    // Positionsmarker
                    if (m_bValue_Move || DisplayValueText)
                    {
                        // Value label below the scale. Near the left end it starts at the handle,
                        // near the right end it ends there, and elsewhere it is centred.
                        StringFormat sf = new StringFormat();
                        sf.LineAlignment = StringAlignment.Near;
                        SizeF sizeText = e.Graphics.MeasureString(strValueText, m_fontText);
                        if ((float)(m_iValuePixelPos - m_iPixelPos_Min) < ((float)sizeText.Width / 2))
                            sf.Alignment = StringAlignment.Near;
                        else if ((float)(m_iPixelPos_Max - m_iValuePixelPos) < ((float)sizeText.Width / 2))
                            sf.Alignment = StringAlignment.Far;
                        else
                            sf.Alignment = StringAlignment.Center;

                        e.Graphics.DrawString(strValueText, m_fontText, m_brushShadowDark, (float)m_iValuePixelPos, (float)iTextTopPos, sf);
                    }


                    if (ExtendedView)
                    {
                        // Flaschenhalsdarstellung
                        int iCount_Devices = m_oaSequenzData_StartTimes_StopTimes.Length;
                        int iBasePos2;
                        int iSequenzData_StartTimes_StopTimes_Count;

                        int iLeftPos;
                        int iWidth_SequenzData;

                        DateTime oTime;
                        DateTime oTime2;
                        int iPixelPos_Left;
                        int iWidth_Step = 0;
                        int iTriggerPos;
                        Point[] aPoints = new Point[3];
                        DateTime dtSignalTime;

                        // Extended view: for each sequence a bevelled strip, its device name, its
                        // recorded segments in the inner colour and its trigger triangles.
                        for (int i = 0; i < iCount_Devices; i++)
                        {
                            // Strips stack downward ExtendedViewItemHeight apart, each bar ending
                            // m_iBarHeight above the bottom of its item.
                            iBasePos2 = iExtendedBasePos + (ExtendedViewItemHeight * (i + 1)) - m_iBarHeight;
                            // Background
                            e.Graphics.FillRectangle(m_brushShadowDark, 0, iBasePos2, iWidth - 1, sizeShadow);
                            e.Graphics.FillRectangle(m_brushShadowDark, 0, iBasePos2, sizeShadow, m_iBarHeight - 1);
                            e.Graphics.FillRectangle(m_brushShadowLight, 0, iBasePos2 + m_iBarHeight - 1 - sizeShadow, iWidth - 1, sizeShadow);
                            e.Graphics.FillRectangle(m_brushShadowLight, iWidth - 1 - sizeShadow, iBasePos2, sizeShadow, m_iBarHeight - 1);

                            // Device name drawn above the strip; slots past the name array are
                            // left unlabelled.
                            if (i < m_saDeviceNames.Length)
                                e.Graphics.DrawString(m_saDeviceNames[i], m_fontText, m_brushShadowDark, 1, iBasePos2 - m_iMarkWidth - 8);

                            // Count - 1 with a step of 2 reads pairs (k, k+1) without passing the
                            // end of the list. With 5 entries the loop reads pairs (0,1) and (2,3)
                            // and skips the unpaired last start time.
                            iSequenzData_StartTimes_StopTimes_Count = m_oaSequenzData_StartTimes_StopTimes[i].Count - 1;
                            iLeftPos = -1;
                            iWidth_SequenzData = -1;

                            for (int k = 0; k < iSequenzData_StartTimes_StopTimes_Count; k = k + 2)
                            {
                                oTime = (DateTime)m_oaSequenzData_StartTimes_StopTimes[i][k];
                                oTime2 = (DateTime)m_oaSequenzData_StartTimes_StopTimes[i][k + 1];

                                // nur Abschnitte innerhalb des Gesamtbereichs darstellen
                                if (!(oTime2 < m_oTotalMinimum) && !(oTime > m_oTotalMaximum))
                                {
                                    // Segments wholly outside the total span were skipped by the
                                    // test above; segments partly outside it are clipped here.
                                    if (oTime < m_oTotalMinimum)
                                        oTime = m_oTotalMinimum;
                                    if (oTime2 > m_oTotalMaximum)
                                        oTime2 = m_oTotalMaximum;

                                    // The width counts both end pixels, so a segment that starts
                                    // and ends on one pixel is 1 pixel wide.
                                    iPixelPos_Left = Time2Pos(oTime);
                                    iWidth_Step = Time2Pos(oTime2) - iPixelPos_Left + 1;

                                    // Consecutive segments that touch or overlap in pixels merge
                                    // into one rectangle; the run starts at -1/-1, so the first
                                    // segment always opens a new run. Example: a run at 50 with
                                    // width 10 ends at 60. A segment at 58 with width 5 extends it
                                    // to width 13, and a later one at 70 draws pixels 50 to 62 and
                                    // opens a new run.
                                    if ((iLeftPos + iWidth_SequenzData) >= iPixelPos_Left)
                                    {
                                        iWidth_SequenzData = iPixelPos_Left + iWidth_Step - iLeftPos;
                                    }
                                    else
                                    {
                                        if (iWidth_SequenzData > 0)
                                        {
                                            e.Graphics.FillRectangle(brushInner, iLeftPos, iBasePos2 + sizeShadow, iWidth_SequenzData, m_iBarHeight - 2 - sizeShadow);
                                        }

                                        iLeftPos = iPixelPos_Left;
                                        iWidth_SequenzData = iWidth_Step;
                                    }
                                }
                            }

                            // Draws the run still open after the loop.
                            if (iWidth_SequenzData > 0)
                            {
                                e.Graphics.FillRectangle(brushInner, iLeftPos, iBasePos2 + sizeShadow, iWidth_SequenzData, m_iBarHeight - 2 - sizeShadow);
                            }

                            // TriggerSignale
                            iSequenzData_StartTimes_StopTimes_Count = m_oaTriggerSignals[i].Count;
                            // Trigger triangles start half a handle height above the strip and
                            // point down onto it.
                            iMarkerPos = iBasePos2 - (m_iMarkHeight / 2);

                            for (int k = 0; k < iSequenzData_StartTimes_StopTimes_Count; k++)
                            {
                                dtSignalTime = (DateTime)m_oaTriggerSignals[i][k];
                                // Time2Pos does not clamp, so triggers outside the total span are
                                // placed outside the scale.
                                iTriggerPos = Time2Pos(dtSignalTime);

                                aPoints[0].X = iTriggerPos - iMarkWidth_Pos2;
                                aPoints[0].Y = iMarkerPos;
                                aPoints[1].X = iTriggerPos + iMarkWidth_Pos2;
                                aPoints[1].Y = iMarkerPos;
                                aPoints[2].X = iTriggerPos;
                                aPoints[2].Y = iMarkerPos + m_iMarkHeight / 2;
                                e.Graphics.FillPolygon(m_brushTrigger, aPoints);
                            }
                        }

                        // A guide line through all strips marks the active position handle at any
                        // time, and a range handle or the marker only while it is being dragged.
                        int iPixelTop = iExtendedBasePos + 2;
                        int iPixelBottom = iExtendedBasePos + (ExtendedViewItemHeight * iCount_Devices) + 2;
                        if (ActiveMark == eActiveMarkType.position)
                        {
                            e.Graphics.DrawLine(m_penShadowLight, m_iValuePixelPos - 1, iPixelTop, m_iValuePixelPos - 1, iPixelBottom);
                            e.Graphics.DrawLine(m_penShadowDark, m_iValuePixelPos, iPixelTop, m_iValuePixelPos, iPixelBottom);
                        }
                        else if (ActiveMark == eActiveMarkType.left && m_bMinRange_Move)
                        {
                            e.Graphics.DrawLine(m_penShadowLight, m_iMinRangePixelPos - 1, iPixelTop, m_iMinRangePixelPos - 1, iPixelBottom);
                            e.Graphics.DrawLine(m_penShadowDark, m_iMinRangePixelPos, iPixelTop, m_iMinRangePixelPos, iPixelBottom);
                        }
                        else if (ActiveMark == eActiveMarkType.right && m_bMaxRange_Move)
                        {
                            e.Graphics.DrawLine(m_penShadowLight, m_iMaxRangePixelPos - 1, iPixelTop, m_iMaxRangePixelPos - 1, iPixelBottom);
                            e.Graphics.DrawLine(m_penShadowDark, m_iMaxRangePixelPos, iPixelTop, m_iMaxRangePixelPos, iPixelBottom);
                        }
                        else if (ActiveMark == eActiveMarkType.marker && m_bMarker_Move)
                        {
                            e.Graphics.DrawLine(m_penShadowLight, m_iMarkerPixelPos - 1, iPixelTop, m_iMarkerPixelPos - 1, iPixelBottom);
                            e.Graphics.DrawLine(m_penShadowDark, m_iMarkerPixelPos, iPixelTop, m_iMarkerPixelPos, iPixelBottom);
                        }
                    }
                }
                else
                {
                    // vertikale Ausrichtung
                    iBasePos = (iWidth + m_iBarHeight) / 2;
                    // Vertical layout: iBasePos is the right edge of the bar column, and the
                    // handles are centred on the column. Width 64 and a 4-pixel bar give a bar
                    // from x 30 to 34 and handles from x 24 to 40.
                    iMarkerPos = iBasePos - (m_iBarHeight / 2) - (m_iMarkHeight / 2);

                    // Tick columns lie 2 pixels right of the bar, or tick length plus 2 left of
                    // its left edge.
                    if (orientationScale == eTopBottomOrientation.bottom)
                        iBottomPos = iTopPos = iBasePos + 2;
                    else if (orientationScale == eTopBottomOrientation.top)
                        iBottomPos = iTopPos = iBasePos - m_iBarHeight - 2 - m_iTickHeight;
                    else
                    {
                        iBottomPos = iBasePos + 2;
                        iTopPos = iBasePos - m_iBarHeight - 2 - m_iTickHeight;
                    }

                    // Background
                    e.Graphics.FillRectangle(m_brushShadowDark, iBasePos - m_iBarHeight, 0, m_iBarHeight, sizeShadow);
                    // Bevel frame of the column: dark on the left and top, light on the right and
                    // bottom.
                    e.Graphics.FillRectangle(m_brushShadowDark, iBasePos - m_iBarHeight, 0, sizeShadow, iHeight - 1);
                    e.Graphics.FillRectangle(m_brushShadowLight, iBasePos, 0, sizeShadow, iHeight - 1);
                    e.Graphics.FillRectangle(m_brushShadowLight, iBasePos - m_iBarHeight, iHeight - sizeShadow, m_iBarHeight, sizeShadow);
                    // Inner colour fills the column between the range pixels along Y.
                    e.Graphics.FillRectangle(brushInner, iBasePos - m_iBarHeight + sizeShadow, m_iMinRangePixelPos, m_iBarHeight - 2 * sizeShadow, m_iMaxRangePixelPos - m_iMinRangePixelPos);

                    // Achsenteilung
                    if (m_iNumAxisDivision > 1)
                    {
                        // Same tick spacing as in the horizontal layout, applied along Y.
                        dTicksPerPixel = (double)(m_iPixelPos_Max - m_iPixelPos_Min) / (double)(m_iNumAxisDivision);
                        for (int i = 0; i < (m_iNumAxisDivision + 1); i++)
                        {
                            iPixelTick = (int)System.Math.Round((i) * dTicksPerPixel);
                            if (orientationScale == eTopBottomOrientation.bottom ||
                                orientationScale == eTopBottomOrientation.both)
                            {
                                e.Graphics.DrawLine(m_penShadowDark, iBottomPos, m_iMarkWidth + 1 + iPixelTick, iBottomPos + m_iTickHeight, m_iMarkWidth + 1 + iPixelTick);
                            }
                            if (orientationScale == eTopBottomOrientation.top ||
                                orientationScale == eTopBottomOrientation.both)
                            {
                                e.Graphics.DrawLine(m_penShadowDark, iTopPos, m_iMarkWidth + 1 + iPixelTick, iTopPos + m_iTickHeight, m_iMarkWidth + 1 + iPixelTick);
                            }
                        }
                    }

                    int iMarkHeight_Pos2 = m_iMarkHeight / 3;
                    int iMarkWidth_Pos2 = m_iMarkWidth / 2;

                    // linker Bereichsmarker
                    m_oaLeftRangeShape[0].Y = m_iMinRangePixelPos - m_iMarkWidth;
                    // The handle shapes reuse the horizontal geometry with X and Y exchanged. The
                    // range-start handle sits above the range and the end handle below it.
                    m_oaLeftRangeShape[0].X = iMarkerPos + iMarkHeight_Pos2;
                    m_oaLeftRangeShape[1].Y = m_iMinRangePixelPos;
                    m_oaLeftRangeShape[1].X = iMarkerPos;
                    m_oaLeftRangeShape[2].Y = m_iMinRangePixelPos;
                    m_oaLeftRangeShape[2].X = iMarkerPos + m_iMarkHeight;
                    m_oaLeftRangeShape[3].Y = m_iMinRangePixelPos - m_iMarkWidth;
                    m_oaLeftRangeShape[3].X = iMarkerPos + 2 * iMarkHeight_Pos2;
                    m_oaLeftRangeShape[4].Y = m_iMinRangePixelPos - m_iMarkWidth;
                    m_oaLeftRangeShape[4].X = iMarkerPos;
                    e.Graphics.FillPolygon(m_brushRange, m_oaLeftRangeShape);

                    e.Graphics.DrawLine(m_penShadowDark, m_oaLeftRangeShape[3].X, m_oaLeftRangeShape[3].Y, m_oaLeftRangeShape[2].X, m_oaLeftRangeShape[2].Y);
                    e.Graphics.DrawLine(m_penShadowLight, m_oaLeftRangeShape[0].X - 1, m_oaLeftRangeShape[0].Y, m_oaLeftRangeShape[3].X - 1, m_oaLeftRangeShape[3].Y);
                    e.Graphics.DrawLine(m_penShadowLight, m_oaLeftRangeShape[0].X - 1, m_oaLeftRangeShape[0].Y, m_oaLeftRangeShape[1].X - 1, m_oaLeftRangeShape[1].Y);
                    // Same guard as in the horizontal layout, so the two handles do not overdraw
                    // each other.
                    if (m_iMinRangePixelPos < m_iMaxRangePixelPos)
                        e.Graphics.DrawLine(m_penShadowDark, m_oaLeftRangeShape[1].X, m_oaLeftRangeShape[1].Y, m_oaLeftRangeShape[2].X, m_oaLeftRangeShape[2].Y);

                    if (ActiveMark == eActiveMarkType.left)
                    {
                        e.Graphics.DrawLine(m_penShadowLight, iMarkerPos + iMarkHeight_Pos2, m_iMinRangePixelPos - iMarkWidth_Pos2, iMarkerPos + 2 * iMarkHeight_Pos2, m_iMinRangePixelPos - iMarkWidth_Pos2);
                        e.Graphics.DrawLine(m_penShadowDark, iMarkerPos + iMarkHeight_Pos2, m_iMinRangePixelPos - iMarkWidth_Pos2 + 1, iMarkerPos + 2 * iMarkHeight_Pos2, m_iMinRangePixelPos - iMarkWidth_Pos2 + 1);
                    }

                    // rechter Bereichsmarker
                    m_oaRightRangeShape[0].Y = m_iMaxRangePixelPos + m_iMarkWidth;
                    m_oaRightRangeShape[0].X = iMarkerPos + iMarkHeight_Pos2;
                    m_oaRightRangeShape[1].Y = m_iMaxRangePixelPos;
                    m_oaRightRangeShape[1].X = iMarkerPos;
                    m_oaRightRangeShape[2].Y = m_iMaxRangePixelPos;
                    m_oaRightRangeShape[2].X = iMarkerPos + m_iMarkHeight;
                    m_oaRightRangeShape[3].Y = m_iMaxRangePixelPos + m_iMarkWidth;
                    m_oaRightRangeShape[3].X = iMarkerPos + 2 * iMarkHeight_Pos2;
                    m_oaRightRangeShape[4].Y = m_iMaxRangePixelPos + m_iMarkWidth;
                    m_oaRightRangeShape[4].X = iMarkerPos;
                    e.Graphics.FillPolygon(m_brushRange, m_oaRightRangeShape);

                    e.Graphics.DrawLine(m_penShadowDark, m_oaRightRangeShape[2].X, m_oaRightRangeShape[2].Y, m_oaRightRangeShape[3].X, m_oaRightRangeShape[3].Y);
                    e.Graphics.DrawLine(m_penShadowDark, m_oaRightRangeShape[0].X, m_oaRightRangeShape[0].Y, m_oaRightRangeShape[1].X, m_oaRightRangeShape[1].Y);
                    e.Graphics.DrawLine(m_penShadowDark, m_oaRightRangeShape[0].X, m_oaRightRangeShape[0].Y, m_oaRightRangeShape[3].X, m_oaRightRangeShape[3].Y);
                    if (m_iMinRangePixelPos < m_iMaxRangePixelPos)
                        e.Graphics.DrawLine(m_penShadowLight, m_oaRightRangeShape[1].X, m_oaRightRangeShape[1].Y, m_oaRightRangeShape[2].X, m_oaRightRangeShape[2].Y);

                    if (ActiveMark == eActiveMarkType.right)
                    {
                        e.Graphics.DrawLine(m_penShadowLight, iMarkerPos + iMarkHeight_Pos2, m_iMaxRangePixelPos + iMarkWidth_Pos2 - 1, iMarkerPos + 2 * iMarkHeight_Pos2, m_iMaxRangePixelPos + iMarkWidth_Pos2 - 1);
                        e.Graphics.DrawLine(m_penShadowDark, iMarkerPos + iMarkHeight_Pos2, m_iMaxRangePixelPos + iMarkWidth_Pos2, iMarkerPos + 2 * iMarkHeight_Pos2, m_iMaxRangePixelPos + iMarkWidth_Pos2);
                    }

                    // Positionsmarker
                    m_oaValueShape[0].Y = m_iValuePixelPos - iMarkWidth_Pos2;
                    m_oaValueShape[0].X = iMarkerPos + iMarkHeight_Pos2;
                    m_oaValueShape[1].Y = m_iValuePixelPos;
                    m_oaValueShape[1].X = iMarkerPos;
                    m_oaValueShape[2].Y = m_iValuePixelPos + iMarkWidth_Pos2;
                    m_oaValueShape[2].X = iMarkerPos + iMarkHeight_Pos2;
                    m_oaValueShape[3].Y = m_iValuePixelPos + iMarkWidth_Pos2;
                    m_oaValueShape[3].X = iMarkerPos + 2 * iMarkHeight_Pos2;
                    m_oaValueShape[4].Y = m_iValuePixelPos;
                    m_oaValueShape[4].X = iMarkerPos + m_iMarkHeight;
                    m_oaValueShape[5].Y = m_iValuePixelPos - iMarkWidth_Pos2;
                    m_oaValueShape[5].X = iMarkerPos + 2 * iMarkHeight_Pos2;
                    m_oaValueShape[6].Y = m_iValuePixelPos - iMarkWidth_Pos2;
                    m_oaValueShape[6].X = iMarkerPos + iMarkHeight_Pos2;
                    // Outline: dark on the lower and right edges, light on the upper left ones.
                    e.Graphics.FillPolygon(m_brushPosition, m_oaValueShape);
                    e.Graphics.DrawLine(m_penShadowDark, m_oaValueShape[1].X, m_oaValueShape[1].Y, m_oaValueShape[2].X, m_oaValueShape[2].Y);
                    e.Graphics.DrawLine(m_penShadowDark, m_oaValueShape[2].X, m_oaValueShape[2].Y, m_oaValueShape[3].X, m_oaValueShape[3].Y);
                    e.Graphics.DrawLine(m_penShadowDark, m_oaValueShape[3].X, m_oaValueShape[3].Y, m_oaValueShape[4].X, m_oaValueShape[4].Y);
                    e.Graphics.DrawLine(m_penShadowDark, m_oaValueShape[4].X, m_oaValueShape[4].Y, m_oaValueShape[5].X - 1, m_oaValueShape[5].Y);
                    e.Graphics.DrawLine(m_penShadowLight, m_oaValueShape[5].X - 1, m_oaValueShape[5].Y, m_oaValueShape[0].X - 1, m_oaValueShape[0].Y);
                    e.Graphics.DrawLine(m_penShadowLight, m_oaValueShape[0].X - 1, m_oaValueShape[0].Y, m_oaValueShape[1].X - 1, m_oaValueShape[1].Y);
                    if (ActiveMark == eActiveMarkType.position)
                    {
                        e.Graphics.DrawLine(m_penShadowLight, m_iValuePixelPos - 1, iMarkerPos + iMarkHeight_Pos2, m_iValuePixelPos - 1, iMarkerPos + 2 * iMarkHeight_Pos2);
                        e.Graphics.DrawLine(m_penShadowDark, m_iValuePixelPos, iMarkerPos + iMarkHeight_Pos2, m_iValuePixelPos, iMarkerPos + 2 * iMarkHeight_Pos2);
                    }

                    // Marker
                    if (DisplayMarker)
                    {
                        m_oaMarkerShape[0].Y = m_iMarkerPixelPos - iMarkWidth_Pos2;
                        m_oaMarkerShape[0].X = iMarkerPos;
                        m_oaMarkerShape[1].Y = m_iMarkerPixelPos + iMarkWidth_Pos2;
                        m_oaMarkerShape[1].X = iMarkerPos;
                        m_oaMarkerShape[2].Y = m_iMarkerPixelPos;
                        m_oaMarkerShape[2].X = iMarkerPos + m_iMarkHeight / 2;
                        // The vertical layout fills the marker with the position brush and always
                        // outlines it.
                        e.Graphics.FillPolygon(m_brushPosition, m_oaMarkerShape);
                        e.Graphics.DrawLine(m_penShadowLight, m_oaMarkerShape[0].X, m_oaMarkerShape[0].Y, m_oaMarkerShape[1].X, m_oaMarkerShape[1].Y);
                        e.Graphics.DrawLine(m_penShadowDark, m_oaMarkerShape[1].X, m_oaMarkerShape[1].Y, m_oaMarkerShape[2].X, m_oaMarkerShape[2].Y);
                        e.Graphics.DrawLine(m_penShadowLight, m_oaMarkerShape[2].X, m_oaMarkerShape[2].Y, m_oaMarkerShape[0].X, m_oaMarkerShape[0].Y);
                        // In this layout the marker label appears only while dragging; otherwise
                        // "0" is written beside the marker.
                        if (m_bMarker_Move)
                        {
                            SolidBrush brush = new SolidBrush(m_oColorShadowDark);
                            // Vertical labels are drawn to the right of the bottom tick column, on
                            // the handle's row.
                            e.Graphics.DrawString(strMarkerText, m_fontText, brush, (float)(iBottomPos + m_iTickHeight + 2), (float)m_iMarkerPixelPos, m_strformatNearCenter);
                        }
                        else
                        {
                            SolidBrush brush = new SolidBrush(m_oColorShadowDark);
                            e.Graphics.DrawString("0", m_fontText, brush, (float)(iBottomPos + m_iTickHeight + 2), (float)m_iMarkerPixelPos, m_strformatNearCenter);
                        }
                    }

                    // linker Bereichsmarker
                    if (m_bMinRange_Move || DisplayRangeText)
                    {
                        SolidBrush brush = new SolidBrush(m_oColorShadowDark);
                        e.Graphics.DrawString(strMinText, m_fontText, brush, (float)(iBottomPos + m_iTickHeight + 2), (float)m_iMinRangePixelPos, m_strformatNearCenter);
                    }

                    // rechter Bereichsmarker
                    if (m_bMaxRange_Move || DisplayRangeText)
                    {
                        SolidBrush brush = new SolidBrush(m_oColorShadowDark);
                        e.Graphics.DrawString(strMaxText, m_fontText, brush, (float)(iBottomPos + m_iTickHeight), (float)m_iMaxRangePixelPos, m_strformatNearCenter);
                    }

                    // Positionsmarker
                    if (m_bValue_Move || DisplayValueText)
                    {
                        SolidBrush brush = new SolidBrush(m_oColorShadowDark);
                        e.Graphics.DrawString(strValueText, m_fontText, brush, (float)(iBottomPos + m_iTickHeight), (float)m_iValuePixelPos, m_strformatNearCenter);
                    }
                }

                // The border is drawn last so it lies over everything else.
                if (m_oBorderStyle == BorderStyle.FixedSingle)
                {
                    Rectangle rect = this.ClientRectangle;
                    ControlPaint.DrawBorder3D(e.Graphics, rect, Border3DStyle.Flat);
                }
                else if (m_oBorderStyle == BorderStyle.Fixed3D)
                {
                    Rectangle rect = this.ClientRectangle;
                    ControlPaint.DrawBorder3D(e.Graphics, rect, Border3DStyle.Sunken);
                }
            }
            catch (Exception ex)
            {
                // Errors end the paint and are only written to the trace listeners; whatever was
                // already drawn stays.
                System.Diagnostics.Trace.WriteLine(" TimeRange Bar OnPaint:" + ex.Message);
            }
            finally
            {
                // Releases the lock taken by TryEnter.
                Monitor.Exit(m_oPaintLock);
            }
        }

        /// <summary>
        /// Starts a drag. All move flags and pending Changed flags are cleared, so a press drops
        /// changes not yet reported. When the control is enabled, bounding rectangles of the last
        /// painted shapes are tested in the order left, right, marker, value. The first hit
        /// captures the mouse, sets its move flag and becomes the active handle. Where handles
        /// overlap, for example Value equal to RangeMinimum, the range handle wins.
        /// </summary>
        private void OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            m_bValue_Move = false;
            m_bMinRange_Move = false;
            m_bMaxRange_Move = false;
            m_bMarker_Move = false;

            // im Zweifelsfall Ereignisse zurücksetzen
            m_bPosChanged = false;
            m_bMinRangeChanged = false;
            m_bMaxRangeChanged = false;
            m_bMarkerChanged = false;

            if (this.Enabled)
            {
                // The value hit box covers the handle's width and full height: 10 by 16 pixels
                // with the default sizes in the horizontal layout.
                Rectangle rectValueMarker = new Rectangle(
                    Math.Min(m_oaValueShape[0].X, m_oaValueShape[2].X),
                    Math.Min(m_oaValueShape[1].Y, m_oaValueShape[4].Y),
                    Math.Abs(m_oaValueShape[2].X - m_oaValueShape[0].X),
                    Math.Abs(m_oaValueShape[1].Y - m_oaValueShape[4].Y));

                Rectangle rectLeftRange = new Rectangle(
                    Math.Min(m_oaLeftRangeShape[0].X, m_oaLeftRangeShape[1].X),
                    Math.Min(m_oaLeftRangeShape[0].Y, m_oaLeftRangeShape[3].Y),
                    Math.Abs(m_oaLeftRangeShape[2].X - m_oaLeftRangeShape[0].X),
                    Math.Max(Math.Abs(m_oaLeftRangeShape[0].Y - m_oaLeftRangeShape[3].Y), Math.Abs(m_oaLeftRangeShape[0].Y - m_oaLeftRangeShape[1].Y)));

                Rectangle rectRightRange = new Rectangle(
                    Math.Min(m_oaRightRangeShape[0].X, m_oaRightRangeShape[2].X),
                    Math.Min(m_oaRightRangeShape[0].Y, m_oaRightRangeShape[1].Y),
                    Math.Abs(m_oaRightRangeShape[0].X - m_oaRightRangeShape[2].X),
                    Math.Max(Math.Abs(m_oaRightRangeShape[2].Y - m_oaRightRangeShape[0].Y), Math.Abs(m_oaRightRangeShape[1].Y - m_oaRightRangeShape[0].Y)));

                Rectangle rectMarker = new Rectangle(
                    Math.Min(m_oaMarkerShape[0].X, m_oaMarkerShape[1].X),
                    Math.Min(m_oaMarkerShape[0].Y, m_oaMarkerShape[2].Y),
                    Math.Abs(m_oaMarkerShape[1].X - m_oaMarkerShape[0].X),
                    Math.Abs(m_oaMarkerShape[0].Y - m_oaMarkerShape[2].Y));


                if (rectLeftRange.Contains(e.X, e.Y))
                {
                    // Capture keeps mouse events coming to the control while the pointer leaves it
                    // during the drag.
                    Capture = true;
                    m_bMinRange_Move = true;
                    ActiveMark = eActiveMarkType.left;
                    this.Refresh();
                }
                else if (rectRightRange.Contains(e.X, e.Y))
                {
                    Capture = true;
                    m_bMaxRange_Move = true;
                    ActiveMark = eActiveMarkType.right;
                    this.Refresh();
                }
                else if (rectMarker.Contains(e.X, e.Y))
                {
                    Capture = true;
                    m_bMarker_Move = true;
                    ActiveMark = eActiveMarkType.marker;
                    this.Refresh();
                }
                else if (rectValueMarker.Contains(e.X, e.Y))
                {
                    Capture = true;
                    m_bValue_Move = true;
                    ActiveMark = eActiveMarkType.position;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Ends a drag or click by reporting the changes and releasing the capture. Because
        /// OnMouseDown set a move flag, even a click without movement raises that handle's Changed
        /// event.
        /// </summary>
        private void OnMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (this.Enabled)
            {
                // Changes are reported before the capture is released.
                HandleUserInput_Finished();

                Capture = false;
            }
        }

        /// <summary>
        /// Gives hover feedback and performs dragging. Over any handle the cursor becomes a resize
        /// arrow for the bar direction. While a move flag is set, the mouse coordinate along the
        /// bar becomes that handle's pixel, clamped to the usable span. Neighbouring handles are
        /// pushed along to keep min &lt;= value &lt;= max, Pos2Range receives the new pixels, and
        /// the Changing events follow the repaint.
        /// </summary>
        private void OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (this.Enabled)
            {
                Rectangle rectValueMarker = new Rectangle(
                    Math.Min(m_oaValueShape[0].X, m_oaValueShape[2].X),
                    Math.Min(m_oaValueShape[1].Y, m_oaValueShape[4].Y),
                    Math.Abs(m_oaValueShape[2].X - m_oaValueShape[0].X),
                    Math.Abs(m_oaValueShape[1].Y - m_oaValueShape[4].Y));

                Rectangle rectLeftRange = new Rectangle(
                    Math.Min(m_oaLeftRangeShape[0].X, m_oaLeftRangeShape[1].X),
                    Math.Min(m_oaLeftRangeShape[0].Y, m_oaLeftRangeShape[3].Y),
                    Math.Abs(m_oaLeftRangeShape[2].X - m_oaLeftRangeShape[0].X),
                    Math.Max(Math.Abs(m_oaLeftRangeShape[0].Y - m_oaLeftRangeShape[3].Y), Math.Abs(m_oaLeftRangeShape[0].Y - m_oaLeftRangeShape[1].Y)));

                Rectangle rectRightRange = new Rectangle(
                    Math.Min(m_oaRightRangeShape[0].X, m_oaRightRangeShape[2].X),
                    Math.Min(m_oaRightRangeShape[0].Y, m_oaRightRangeShape[1].Y),
                    Math.Abs(m_oaRightRangeShape[0].X - m_oaRightRangeShape[2].X),
                    Math.Max(Math.Abs(m_oaRightRangeShape[2].Y - m_oaRightRangeShape[0].Y), Math.Abs(m_oaRightRangeShape[1].Y - m_oaRightRangeShape[0].Y)));

                Rectangle rectMarker = new Rectangle(
                    Math.Min(m_oaMarkerShape[0].X, m_oaMarkerShape[1].X),
                    Math.Min(m_oaMarkerShape[0].Y, m_oaMarkerShape[2].Y),
                    Math.Abs(m_oaMarkerShape[1].X - m_oaMarkerShape[0].X),
                    Math.Abs(m_oaMarkerShape[0].Y - m_oaMarkerShape[2].Y));


                // The hover test ORs the same hit boxes OnMouseDown uses; it only needs to know
                // whether any handle is under the pointer.
                if (rectLeftRange.Contains(e.X, e.Y) || rectRightRange.Contains(e.X, e.Y) || rectValueMarker.Contains(e.X, e.Y) || rectMarker.Contains(e.X, e.Y))
                {
                    if (orientationBar == eRangeBarOrientation.horizontal)
                        this.Cursor = Cursors.SizeWE;
                    else
                        this.Cursor = Cursors.SizeNS;
                }
                else
                {
                    this.Cursor = Cursors.Arrow;
                }

                if (m_bValue_Move)
                {
                    if (orientationBar == eRangeBarOrientation.horizontal)
                        this.Cursor = Cursors.SizeWE;
                    else
                        this.Cursor = Cursors.SizeNS;

                    // je nach Ausrichtung Position im Bereich bei 0 beginnend berechnen bzw. begrenzen
                    if (orientationBar == eRangeBarOrientation.horizontal)
                        m_iValuePixelPos = e.X;
                    else
                        m_iValuePixelPos = e.Y;
                    // The clamp keeps the value out of the end margins where the range handles are
                    // drawn.
                    if (m_iValuePixelPos < m_iPixelPos_Min)
                        m_iValuePixelPos = m_iPixelPos_Min;
                    if (m_iValuePixelPos > m_iPixelPos_Max)
                        m_iValuePixelPos = m_iPixelPos_Max;

                    bool bMinRangeMuss = false;
                    bool bMaxRangeMuss = false;
                    // Dragging the value past a range handle drags that handle with it. The handle
                    // is flagged as changed, so its Changed event follows at release.
                    if (m_iValuePixelPos < m_iMinRangePixelPos)
                    {
                        m_iMinRangePixelPos = m_iValuePixelPos;
                        bMinRangeMuss = true;
                        m_bMinRangeChanged = true;
                    }
                    if (m_iValuePixelPos > m_iMaxRangePixelPos)
                    {
                        m_iMaxRangePixelPos = m_iValuePixelPos;
                        bMaxRangeMuss = true;
                        m_bMaxRangeChanged = true;
                    }

                    // Pos2Range gets the updated pixel positions before the repaint and the
                    // events.
                    Pos2Range();
                    ActiveMark = eActiveMarkType.position;
                    this.Refresh();
                    // ValueChanging is raised first, then the Changing event of each range end
                    // that was pushed.
                    OnValueChanging(System.EventArgs.Empty);

                    if (bMinRangeMuss)
                        OnMinRangeChanging(System.EventArgs.Empty);
                    if (bMaxRangeMuss)
                        OnMaxRangeChanging(System.EventArgs.Empty);
                }
                else if (m_bMinRange_Move)
                {
                    if (orientationBar == eRangeBarOrientation.horizontal)
                        this.Cursor = Cursors.SizeWE;
                    else
                        this.Cursor = Cursors.SizeNS;

                    if (orientationBar == eRangeBarOrientation.horizontal)
                        m_iMinRangePixelPos = e.X;
                    else
                        m_iMinRangePixelPos = e.Y;
                    if (m_iMinRangePixelPos < m_iPixelPos_Min)
                        m_iMinRangePixelPos = m_iPixelPos_Min;
                    if (m_iMinRangePixelPos > m_iPixelPos_Max)
                        m_iMinRangePixelPos = m_iPixelPos_Max;
                    // Dragging the start past the end pushes the end along to the same pixel.
                    if (m_iMaxRangePixelPos < m_iMinRangePixelPos)
                        m_iMaxRangePixelPos = m_iMinRangePixelPos;

                    bool bPosMuss = false;
                    // A value pushed up by the range start is flagged, so ValueChanged follows at
                    // release.
                    if (m_iValuePixelPos < m_iMinRangePixelPos)
                    {
                        m_iValuePixelPos = m_iMinRangePixelPos;
                        m_bPosChanged = true;
                        bPosMuss = true;
                    }

                    Pos2Range();
                    ActiveMark = eActiveMarkType.left;
                    this.Refresh();

                    if (bPosMuss)
                        OnValueChanging(System.EventArgs.Empty);

                    // MinRangeChanging fires on every mouse move during the drag, even when the
                    // pixel did not change.
                    OnMinRangeChanging(System.EventArgs.Empty);
                }
                else if (m_bMaxRange_Move)
                {
                    if (orientationBar == eRangeBarOrientation.horizontal)
                        this.Cursor = Cursors.SizeWE;
                    else
                        this.Cursor = Cursors.SizeNS;
                    if (orientationBar == eRangeBarOrientation.horizontal)
                        m_iMaxRangePixelPos = e.X;
                    else
                        m_iMaxRangePixelPos = e.Y;
                    if (m_iMaxRangePixelPos > m_iPixelPos_Max)
                        m_iMaxRangePixelPos = m_iPixelPos_Max;
                    if (m_iMaxRangePixelPos < m_iPixelPos_Min)
                        m_iMaxRangePixelPos = m_iPixelPos_Min;
                    // Mirror of the start drag: the end pushes the start and the value down.
                    if (m_iMinRangePixelPos > m_iMaxRangePixelPos)
                        m_iMinRangePixelPos = m_iMaxRangePixelPos;

                    bool bPosMuss = false;
                    if (m_iValuePixelPos > m_iMaxRangePixelPos)
                    {
                        m_iValuePixelPos = m_iMaxRangePixelPos;
                        m_bPosChanged = true;
                        bPosMuss = true;
                    }

                    Pos2Range();
                    ActiveMark = eActiveMarkType.right;
                    this.Refresh();

                    if (bPosMuss)
                        OnValueChanging(System.EventArgs.Empty);

                    OnMaxRangeChanging(System.EventArgs.Empty);
                }
                else if (m_bMarker_Move)
                {
                    if (orientationBar == eRangeBarOrientation.horizontal)
                        this.Cursor = Cursors.SizeWE;
                    else
                        this.Cursor = Cursors.SizeNS;

                    if (orientationBar == eRangeBarOrientation.horizontal)
                        m_iMarkerPixelPos = e.X;
                    else
                        m_iMarkerPixelPos = e.Y;
                    // The marker is clamped only to the scale span, not to the selected range,
                    // matching the Marker setter.
                    if (m_iMarkerPixelPos > m_iPixelPos_Max)
                        m_iMarkerPixelPos = m_iPixelPos_Max;
                    if (m_iMarkerPixelPos < m_iPixelPos_Min)
                        m_iMarkerPixelPos = m_iPixelPos_Min;

                    Pos2Range();
                    ActiveMark = eActiveMarkType.marker;
                    this.Refresh();
                    OnMarkerChanging(System.EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Handles Left and Right inside IsInputKey. When a MultiSequenz is loaded, the active
        /// handle jumps to the time that GetRecordData_NextExistingTime or
        /// GetRecordData_PreviousExistingTime returns for it. Neighbours are pushed as in a drag,
        /// the Changing events fire, and true is returned so the control receives these keys
        /// instead of focus navigation. Changed events follow from OnKeyUp.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            if (keyData == Keys.Left || keyData == Keys.Right)
            {
                if (m_oMultiSequenz != null)
                {
                    if (ActiveMark == eActiveMarkType.none || ActiveMark == eActiveMarkType.position)
                    {
                        if (keyData == Keys.Right)
                        {
                            m_oValue = m_oMultiSequenz.GetRecordData_NextExistingTime(m_oValue);
                            // The result is clamped into the selected range, so at RangeMaximum a
                            // Right press leaves the value where it is.
                            if (m_oValue < m_oRangeMin)
                                m_oValue = m_oRangeMin;
                            if (m_oValue > m_oRangeMax)
                                m_oValue = m_oRangeMax;

                            // Flags the change so OnKeyUp raises ValueChanged.
                            m_bPosChanged = true;
                            OnValueChanging(System.EventArgs.Empty);
                        }
                        else if (keyData == Keys.Left)
                        {
                            m_oValue = m_oMultiSequenz.GetRecordData_PreviousExistingTime(m_oValue);
                            if (m_oValue < m_oRangeMin)
                                m_oValue = m_oRangeMin;
                            if (m_oValue > m_oRangeMax)
                                m_oValue = m_oRangeMax;

                            m_bPosChanged = true;
                            OnValueChanging(System.EventArgs.Empty);
                        }
                    }
                    else if (ActiveMark == eActiveMarkType.left)
                    {
                        if (keyData == Keys.Right)
                        {
                            // Moving the start right may push the end and the value along, and a
                            // hidden marker follows the start.
                            m_oRangeMin = m_oMultiSequenz.GetRecordData_NextExistingTime(m_oRangeMin);
                            if (m_oRangeMin > m_oTotalMaximum)
                                m_oRangeMin = m_oTotalMaximum;
                            if (!DisplayMarker)
                                m_oMarker = m_oRangeMin;
                            if (m_oRangeMax < m_oRangeMin)
                                m_oRangeMax = m_oRangeMin;
                            if (m_oValue < m_oRangeMin)
                            {
                                m_oValue = m_oRangeMin;
                                m_bPosChanged = true;
                                OnValueChanging(System.EventArgs.Empty);
                            }

                            m_bMinRangeChanged = true;
                            OnMinRangeChanging(System.EventArgs.Empty);
                        }
                        else if (keyData == Keys.Left)
                        {
                            // Moving the start left cannot pass the end or the value, so only the
                            // total minimum and a hidden marker are handled.
                            m_oRangeMin = m_oMultiSequenz.GetRecordData_PreviousExistingTime(m_oRangeMin);
                            if (m_oRangeMin < m_oTotalMinimum)
                                m_oRangeMin = m_oTotalMinimum;
                            if (!DisplayMarker)
                                m_oMarker = m_oRangeMin;

                            m_bMinRangeChanged = true;
                            OnMinRangeChanging(System.EventArgs.Empty);
                        }
                    }
                    else if (ActiveMark == eActiveMarkType.right)
                    {
                        if (keyData == Keys.Right)
                        {
                            // Moving the end right can only run into the total maximum.
                            m_oRangeMax = m_oMultiSequenz.GetRecordData_NextExistingTime(m_oRangeMax);
                            if (m_oRangeMax > m_oTotalMaximum)
                                m_oRangeMax = m_oTotalMaximum;

                            m_bMaxRangeChanged = true;
                            OnMaxRangeChanging(System.EventArgs.Empty);
                        }
                        else if (keyData == Keys.Left)
                        {
                            // Moving the end left may push the start and the value down with it.
                            m_oRangeMax = m_oMultiSequenz.GetRecordData_PreviousExistingTime(m_oRangeMax);
                            if (m_oRangeMax < m_oTotalMinimum)
                                m_oRangeMax = m_oTotalMinimum;
                            if (m_oRangeMax < m_oRangeMin)
                                m_oRangeMin = m_oRangeMax;
                            if (!DisplayMarker)
                                m_oMarker = m_oRangeMin;
                            if (m_oValue > m_oRangeMax)
                            {
                                m_oValue = m_oRangeMax;
                                m_bPosChanged = true;
                                OnValueChanging(System.EventArgs.Empty);
                            }

                            m_bMaxRangeChanged = true;
                            OnMaxRangeChanging(System.EventArgs.Empty);
                        }
                    }
                    else if (ActiveMark == eActiveMarkType.marker)
                    {
                        if (keyData == Keys.Right)
                        {
                            // The marker is bounded only by the total span.
                            m_oMarker = m_oMultiSequenz.GetRecordData_NextExistingTime(m_oMarker);
                            if (m_oMarker > m_oTotalMaximum)
                                m_oMarker = m_oTotalMaximum;

                            m_bMarkerChanged = true;
                            OnMarkerChanging(System.EventArgs.Empty);
                        }
                        else if (keyData == Keys.Left)
                        {
                            m_oMarker = m_oMultiSequenz.GetRecordData_PreviousExistingTime(m_oMarker);
                            if (m_oMarker < m_oTotalMinimum)
                                m_oMarker = m_oTotalMinimum;
                            if (m_oMarker > m_oTotalMaximum)
                                m_oMarker = m_oTotalMaximum;

                            m_bMarkerChanged = true;
                            OnMarkerChanging(System.EventArgs.Empty);
                        }
                    }

                    // The repaint re-derives pixel positions from the new times through Range2Pos
                    // in OnPaint.
                    this.Refresh();
                    return true;
                }

            }

            // Up, Down and all other keys, and Left or Right without loaded data, go to the base
            // class.
            return base.IsInputKey(keyData);
        }

        /// <summary>
        /// '+' and '-' step the active handle by TimeSpan_ScrollStep, following the same push rules
        /// as the arrow keys. A step that would pass the bound stops at the bound, so it does not leave
        /// the DateTime range while the values still hold their MinValue and MaxValue defaults.
        /// </summary>
        private void OnKeyPress(object sender, KeyPressEventArgs e)
        {
            if (this.Enabled)
            {
                // Each branch raises its Changing events at once; OnKeyUp later raises the Changed
                // events.
                TimeSpan timespan_step = m_oTimeSpan_ScrollStep;
                if (ActiveMark == eActiveMarkType.none || ActiveMark == eActiveMarkType.position)
                {
                    if (e.KeyChar == '+')
                    {
                        // '+' on the value adds the step and then clamps into the range. With
                        // RangeMaximum 10:00:00.15 and Value 10:00:00.10, the sum 10:00:00.20
                        // becomes 10:00:00.15.
                        m_oValue += timespan_step;
                        if (m_oValue < m_oRangeMin)
                            m_oValue = m_oRangeMin;
                        if (m_oValue > m_oRangeMax)
                            m_oValue = m_oRangeMax;

                        m_bPosChanged = true;
                        OnValueChanging(System.EventArgs.Empty);
                    }
                    else if (e.KeyChar == '-')
                    {
                        // The step is subtracted only when the value lies more than one step above
                        // RangeMinimum; otherwise the value snaps to RangeMinimum. With the value
                        // 0.05 s above the start and a 0.1 s step, it lands on the start.
                        m_oValue = (m_oValue - m_oRangeMin > timespan_step) ? m_oValue - timespan_step : m_oRangeMin;
                        if (m_oValue < m_oRangeMin)
                            m_oValue = m_oRangeMin;

                        m_bPosChanged = true;
                        OnValueChanging(System.EventArgs.Empty);
                    }
                }
                else if (ActiveMark == eActiveMarkType.left)
                {
                    if (e.KeyChar == '+')
                    {
                        // Start moved right: clamped to the total maximum, a hidden marker
                        // follows, and the end and the value are pushed if passed.
                        m_oRangeMin += timespan_step;
                        if (m_oRangeMin > m_oTotalMaximum)
                            m_oRangeMin = m_oTotalMaximum;
                        if (!DisplayMarker)
                            m_oMarker = m_oRangeMin;
                        if (m_oRangeMax < m_oRangeMin)
                            m_oRangeMax = m_oRangeMin;
                        if (m_oValue < m_oRangeMin)
                        {
                            m_oValue = m_oRangeMin;
                            m_bPosChanged = true;
                            OnValueChanging(System.EventArgs.Empty);
                        }

                        m_bMinRangeChanged = true;
                        OnMinRangeChanging(System.EventArgs.Empty);
                    }
                    else if (e.KeyChar == '-')
                    {
                        // Start moved left by at most its distance to the total minimum, so it
                        // stops there.
                        m_oRangeMin = (m_oRangeMin - m_oTotalMinimum > timespan_step) ? m_oRangeMin - timespan_step : m_oTotalMinimum;
                        if (m_oRangeMin < m_oTotalMinimum)
                            m_oRangeMin = m_oTotalMinimum;
                        if (!DisplayMarker)
                            m_oMarker = m_oRangeMin;

                        m_bMinRangeChanged = true;
                        OnMinRangeChanging(System.EventArgs.Empty);
                    }
                }
                else if (ActiveMark == eActiveMarkType.right)
                {
                    if (e.KeyChar == '+')
                    {
                        // End moved right by at most its distance to the total maximum.
                        m_oRangeMax = (m_oTotalMaximum - m_oRangeMax > timespan_step) ? m_oRangeMax + timespan_step : m_oTotalMaximum;
                        if (m_oRangeMax > m_oTotalMaximum)
                            m_oRangeMax = m_oTotalMaximum;

                        m_bMaxRangeChanged = true;
                        OnMaxRangeChanging(System.EventArgs.Empty);
                    }
                    else if (e.KeyChar == '-')
                    {
                        // End moved left: clamped to the total minimum, the start is pushed down
                        // if passed, a hidden marker follows, and the value is pushed down.
                        m_oRangeMax -= timespan_step;
                        if (m_oRangeMax < m_oTotalMinimum)
                            m_oRangeMax = m_oTotalMinimum;
                        if (m_oRangeMax < m_oRangeMin)
                            m_oRangeMin = m_oRangeMax;
                        if (!DisplayMarker)
                            m_oMarker = m_oRangeMin;
                        if (m_oValue > m_oRangeMax)
                        {
                            m_oValue = m_oRangeMax;
                            m_bPosChanged = true;
                            OnValueChanging(System.EventArgs.Empty);
                        }

                        m_bMaxRangeChanged = true;
                        OnMaxRangeChanging(System.EventArgs.Empty);

                    }
                }
                else if (ActiveMark == eActiveMarkType.marker)
                {
                    if (e.KeyChar == '+')
                    {
                        // '+' on the marker is bounded only by the total maximum.
                        m_oMarker += timespan_step;
                        if (m_oMarker > m_oTotalMaximum)
                            m_oMarker = m_oTotalMaximum;

                        m_bMarkerChanged = true;
                        OnMarkerChanging(System.EventArgs.Empty);
                    }
                    else if (e.KeyChar == '-')
                    {
                        // '-' on the marker moves it by at most its distance to the total minimum.
                        m_oMarker = (m_oMarker - m_oTotalMinimum > timespan_step) ? m_oMarker - timespan_step : m_oTotalMinimum;
                        if (m_oMarker < m_oTotalMinimum)
                            m_oMarker = m_oTotalMinimum;
                        if (m_oMarker > m_oTotalMaximum)
                            m_oMarker = m_oTotalMaximum;

                        m_bMarkerChanged = true;
                        OnMarkerChanging(System.EventArgs.Empty);
                    }
                }
                // Repaints after any character while the control is enabled, including characters
                // other than '+' and '-'.
                this.Refresh();
            }
        }

        /// <summary>
        /// Any key release while the control is enabled reports the changes made by IsInputKey or
        /// OnKeyPress as Changed events.
        /// </summary>
        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            if (this.Enabled)
                HandleUserInput_Finished();
        }

        /// <summary>
        /// Turns each active move flag into a pending change and repaints; with the move flags
        /// cleared, labels shown only during a drag disappear. For each pending change it then
        /// raises ValueChanged, MinRangeChanged, MaxRangeChanged and MarkerChanged, in that order,
        /// and clears the flags so each change is reported once.
        /// </summary>
        private void HandleUserInput_Finished()
        {
            if (m_bMinRange_Move)
            {
                m_bMinRange_Move = false;
                m_bMinRangeChanged = true;
            }
            if (m_bMaxRange_Move)
            {
                m_bMaxRange_Move = false;
                m_bMaxRangeChanged = true;
            }
            if (m_bValue_Move)
            {
                m_bValue_Move = false;
                m_bPosChanged = true;
            }
            if (m_bMarker_Move)
            {
                m_bMarker_Move = false;
                m_bMarkerChanged = true;
            }

            this.Refresh();

            // je nach Bedarf Event auslösen
            if (m_bPosChanged)
                OnValueChanged(System.EventArgs.Empty);
            if (m_bMinRangeChanged)
                OnMinRangeChanged(System.EventArgs.Empty);
            if (m_bMaxRangeChanged)
                OnMaxRangeChanged(System.EventArgs.Empty);
            if (m_bMarkerChanged)
                OnMarkerChanged(System.EventArgs.Empty);

            m_bPosChanged = false;
            m_bMinRangeChanged = false;
            m_bMaxRangeChanged = false;
            m_bMarkerChanged = false;
        }

        /// <summary>
        /// Maps the stored times onto the scale: pixel = m_iPixelPos_Min + round((time -
        /// TotalMinimum) in ticks × span / total ticks). Example: totals 10:00–11:00 (3.6e10 ticks)
        /// and width 344 (span 322). Value 10:30 maps to 11 + round(1.8e10 × 322 / 3.6e10) = 11 +
        /// 161 = 172.
        /// </summary>
        private void Range2Pos()
        {
            int iScaleWidth;
            if (orientationBar == eRangeBarOrientation.horizontal)
                iScaleWidth = this.Width;
            else
                iScaleWidth = this.Height;

            // Equals m_iPixelPos_Max - m_iPixelPos_Min. A zero span is replaced by 1 so the scale
            // stays finite.
            double dExtension = iScaleWidth - (2 * m_iMarkWidth) - 2;
            if (dExtension == 0)
                dExtension = 1;

            // Equal total bounds give a zero difference, which is replaced by 1 tick. Every handle
            // is then clamped to that one instant and maps onto m_iPixelPos_Min.
            double ddiffValue = m_oTotalMaximum.Ticks - m_oTotalMinimum.Ticks;
            if (ddiffValue <= 0)
                ddiffValue = 1;

            double ddPixelPerDigit = (double)dExtension / (double)ddiffValue;
            long iMinRangeDigit = m_oTotalMinimum.Ticks;

            // The offset is m_iPixelPos_Min as last set by OnPaint.
            m_iValuePixelPos = m_iPixelPos_Min + (int)System.Math.Round(ddPixelPerDigit * (m_oValue.Ticks - iMinRangeDigit));
            m_iMinRangePixelPos = m_iPixelPos_Min + (int)System.Math.Round(ddPixelPerDigit * (m_oRangeMin.Ticks - iMinRangeDigit));
            m_iMaxRangePixelPos = m_iPixelPos_Min + (int)System.Math.Round(ddPixelPerDigit * (m_oRangeMax.Ticks - iMinRangeDigit));

            // A hidden marker takes the range-start pixel, matching its time.
            if (!DisplayMarker)
                m_iMarkerPixelPos = m_iMinRangePixelPos;
            else
                m_iMarkerPixelPos = m_iPixelPos_Min + (int)System.Math.Round(ddPixelPerDigit * (m_oMarker.Ticks - iMinRangeDigit));
        }

        /// <summary>
        /// Same linear mapping as Range2Pos for any single time, used for extended-view segments
        /// and triggers. It does not clamp, so times before TotalMinimum or after TotalMaximum land
        /// outside the scale.
        /// </summary>
        private int Time2Pos(DateTime oTime)
        {
            int iScaleWidth;
            if (orientationBar == eRangeBarOrientation.horizontal)
                iScaleWidth = this.Width;
            else
                iScaleWidth = this.Height;

            double dExtension = iScaleWidth - (2 * m_iMarkWidth) - 2;
            if (dExtension == 0)
                dExtension = 1;

            double ddiffValue = m_oTotalMaximum.Ticks - m_oTotalMinimum.Ticks;
            if (ddiffValue <= 0)
                ddiffValue = 1;

            double ddPixelPerDigit = (double)dExtension / (double)ddiffValue;

            DateTime time_TotalMinimum = m_oTotalMinimum;

            return m_iPixelPos_Min + (int)System.Math.Round(ddPixelPerDigit * (oTime.Ticks - time_TotalMinimum.Ticks));
        }

        private void OnResize(object sender, System.EventArgs e)
        {
            // A size change redraws, which also recomputes the pixel span.
            this.Refresh();
        }

        private void OnLoad(object sender, System.EventArgs e)
        {
            // Double buffering, with all painting done in WM_PAINT by the control itself, avoids
            // flicker during drags; ResizeRedraw invalidates the control on every resize.
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        private void OnLeave(object sender, System.EventArgs e)
        {
        }

        #region Ereignisse und Ereignishandler

        /// <summary>
        /// Changing events fire during a drag or key step. Changed events fire once, at mouse-up or
        /// key-up, through HandleUserInput_Finished.
        /// </summary>
        public delegate void ValueChangedEventHandler(object sender, System.EventArgs e);
        public delegate void ValueChangingEventHandler(object sender, System.EventArgs e);
        public event ValueChangedEventHandler ValueChanged;
        public event ValueChangedEventHandler ValueChanging;

        public delegate void MinRangeChangedEventHandler(object sender, System.EventArgs e);
        public delegate void MinRangeChangingEventHandler(object sender, System.EventArgs e);
        public event MinRangeChangedEventHandler MinRangeChanged;
        public event MinRangeChangedEventHandler MinRangeChanging;

        public delegate void MaxRangeChangedEventHandler(object sender, System.EventArgs e);
        public delegate void MaxRangeChangingEventHandler(object sender, System.EventArgs e);
        public event MaxRangeChangedEventHandler MaxRangeChanged;
        public event MaxRangeChangedEventHandler MaxRangeChanging;

        public delegate void MarkerChangedEventHandler(object sender, System.EventArgs e);
        public delegate void MarkerChangingEventHandler(object sender, System.EventArgs e);
        public event MarkerChangedEventHandler MarkerChanged;
        public event MarkerChangedEventHandler MarkerChanging;

        /// <summary>
        /// Each raise helper checks for subscribers before invoking. The helpers are public and
        /// virtual, so callers can raise them and derived classes can override them.
        /// </summary>
        public virtual void OnValueChanged(System.EventArgs e)
        {
            if (ValueChanged != null)
                ValueChanged(this, e);
        }
        public virtual void OnValueChanging(System.EventArgs e)
        {
            if (ValueChanging != null)
                ValueChanging(this, e);
        }

        public virtual void OnMinRangeChanged(System.EventArgs e)
        {
            if (MinRangeChanged != null)
                MinRangeChanged(this, e);
        }
        public virtual void OnMinRangeChanging(System.EventArgs e)
        {
            if (MinRangeChanging != null)
                MinRangeChanging(this, e);
        }

        public virtual void OnMaxRangeChanged(System.EventArgs e)
        {
            if (MaxRangeChanged != null)
                MaxRangeChanged(this, e);
        }
        public virtual void OnMaxRangeChanging(System.EventArgs e)
        {
            if (MaxRangeChanging != null)
                MaxRangeChanging(this, e);
        }

        public virtual void OnMarkerChanged(System.EventArgs e)
        {
            if (MarkerChanged != null)
                MarkerChanged(this, e);
        }
        public virtual void OnMarkerChanging(System.EventArgs e)
        {
            if (MarkerChanging != null)
                MarkerChanging(this, e);
        }

        #endregion

        #endregion Ereignisse und Ereignishandler

        #region help methodes

        /// <summary>
        /// Formats a time for the labels. The absolute formats use the current culture's patterns
        /// and append a dot with six fractional digits. Abs_Seconds keeps only seconds and
        /// fraction, so 10:15:07.1234567 becomes "..:07.123456". The relative formats subtract
        /// RangeMinimum or the marker and pass the result to FormatTimeSpan.
        /// </summary>
        public string FormatDateTime(DateTime oTime, eDisplayType_Time eFormat)
        {
            switch (eFormat)
            {
                case eDisplayType_Time.Abs_WithDate:
                    return oTime.ToString() + "." + oTime.ToString("ffffff");

                case eDisplayType_Time.Abs_WithoutDate:
                    // "T" is the culture's long time pattern, so the fraction follows whatever
                    // that pattern ends with.
                    return oTime.ToString("T") + "." + oTime.ToString("ffffff");

                case eDisplayType_Time.Abs_Seconds:
                    return String.Format("..:{0:d2}.{1}",
                        oTime.Second, oTime.ToString("ffffff"));

                case eDisplayType_Time.Rel_Start:
                    // In Rel_Start mode the range-start label reads 00:00:00, and the range-end
                    // label shows the length of the selection.
                    return FormatTimeSpan(oTime - m_oRangeMin);

                case eDisplayType_Time.Rel_Marker:
                    // In Rel_Marker mode each label shows its distance from the marker.
                    return FormatTimeSpan(oTime - m_oMarker);

                // Unknown values fall back to the with-date format.
                default:
                    return oTime.ToString() + "." + oTime.ToString("ffffff");
            }
        }

        /// <summary>
        /// Shortens the seven fractional digits of TimeSpan.ToString to six by dropping the last
        /// character, so 00:00:01.2500000 becomes 00:00:01.250000.
        /// </summary>
        public string FormatTimeSpan(TimeSpan oTimeSpan)
        {
            // Anhand von String-Operationen die Nachkommastellen der Sekunden kürzen.
            string strTemp = oTimeSpan.ToString();
            int arrayLenght = strTemp.Length;
            // Eight characters is exactly hh:mm:ss; a whole-second span such as 00:01:05 passes
            // unchanged.
            if (arrayLenght > 8)   // Nach den Sekunden kommt dann '.FFFFFFF'
                strTemp = strTemp.Remove(arrayLenght - 1, 1);

            return strTemp;
        }
        #endregion help methodes
    }
}
