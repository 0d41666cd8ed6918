#region usings

using System;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Construction of the time range bar and the conversion of the pixel positions of its handles
	/// back into times (Pos2Range, the inverse of Range2Pos).
	/// </summary>
	public partial class Time_RangePosition_Ctrl
	{
		#region Construction

		/// <summary>
		/// Creates the control with the designer settings and the drawing tools that OnPaint uses.
		/// The times stay at their start values until Initialize or the properties set them.
		/// </summary>
		public Time_RangePosition_Ctrl()
		{
			InitializeComponent();

			// Text neben den Markierungen: links bündig, vertikal zentriert
			m_strformatNearCenter = new StringFormat();
			m_strformatNearCenter.Alignment = StringAlignment.Near;
			m_strformatNearCenter.LineAlignment = StringAlignment.Center;

			m_fontText = new Font("Arial", 8F);

			m_penShadowLight = new Pen(m_oColorShadowLight);
			m_penShadowDark = new Pen(m_oColorShadowDark);
			m_brushShadowLight = new SolidBrush(m_oColorShadowLight);
			m_brushShadowDark = new SolidBrush(m_oColorShadowDark);

			m_penRange = new Pen(m_oColorRange);
			m_brushRange = new SolidBrush(m_oColorRange);

			m_penTrigger = new Pen(m_oColorTrigger);
			m_brushTrigger = new SolidBrush(m_oColorTrigger);

			UpdateDrawingTools();

			this.Disposed += new EventHandler(OnDisposed_DrawingTools);
		}

		/// <summary>
		/// ValueColor and MarkerColor can change at any time; their brushes follow before each
		/// paint.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			UpdateDrawingTools();

			base.OnPaint(e);
		}

		private void UpdateDrawingTools()
		{
			if (m_brushPosition == null || m_brushPosition.Color != m_oColorPosition)
			{
				if (m_brushPosition != null)
					m_brushPosition.Dispose();
				m_brushPosition = new SolidBrush(m_oColorPosition);
			}

			if (m_brushMarker == null || m_brushMarker.Color != m_oColorMarker)
			{
				if (m_brushMarker != null)
					m_brushMarker.Dispose();
				m_brushMarker = new SolidBrush(m_oColorMarker);
			}
		}

		private void OnDisposed_DrawingTools(object sender, EventArgs e)
		{
			if (m_brushPosition != null) m_brushPosition.Dispose();
			if (m_brushMarker != null) m_brushMarker.Dispose();
			if (m_brushRange != null) m_brushRange.Dispose();
			if (m_penRange != null) m_penRange.Dispose();
			if (m_brushTrigger != null) m_brushTrigger.Dispose();
			if (m_penTrigger != null) m_penTrigger.Dispose();
			if (m_brushShadowLight != null) m_brushShadowLight.Dispose();
			if (m_brushShadowDark != null) m_brushShadowDark.Dispose();
			if (m_penShadowLight != null) m_penShadowLight.Dispose();
			if (m_penShadowDark != null) m_penShadowDark.Dispose();
			if (m_fontText != null) m_fontText.Dispose();
			if (m_strformatNearCenter != null) m_strformatNearCenter.Dispose();

			m_brushPosition = null;
			m_brushMarker = null;
		}

		#endregion Construction

		#region Pixel position -> time

		/// <summary>
		/// Converts the pixel positions of value, range start, range end and marker back into
		/// times, the inverse of Range2Pos: time = TotalMinimum + round((pixel - m_iPixelPos_Min) *
		/// total span in ticks / extent). A position that still is the one Range2Pos gives for the
		/// stored time keeps that time, so handles that were not moved do not lose precision to
		/// the pixel grid. The results are kept inside the total range, the value inside the
		/// selection and the selection in order; where a moved and an unmoved handle meet on one
		/// pixel, the moved one takes the other's time. A hidden marker follows the range start.
		/// </summary>
		private void Pos2Range()
		{
			bool bValueMoved = (m_iValuePixelPos != Time2Pos(m_oValue));
			bool bMinMoved = (m_iMinRangePixelPos != Time2Pos(m_oRangeMin));
			bool bMaxMoved = (m_iMaxRangePixelPos != Time2Pos(m_oRangeMax));
			bool bMarkerMoved = (m_iMarkerPixelPos != Time2Pos(m_oMarker));

			if (bValueMoved)
				m_oValue = Pos2Time(m_iValuePixelPos);
			if (bMinMoved)
				m_oRangeMin = Pos2Time(m_iMinRangePixelPos);
			if (bMaxMoved)
				m_oRangeMax = Pos2Time(m_iMaxRangePixelPos);

			// Bereich in richtiger Reihenfolge halten
			if (m_oRangeMax < m_oRangeMin)
			{
				if (bMaxMoved)
					m_oRangeMax = m_oRangeMin;
				else
					m_oRangeMin = m_oRangeMax;
			}

			// Position innerhalb des Bereichs halten
			if (m_oValue < m_oRangeMin)
			{
				if (bMinMoved && !bValueMoved)
					m_oRangeMin = m_oValue;
				else
					m_oValue = m_oRangeMin;
			}
			if (m_oValue > m_oRangeMax)
			{
				if (bMaxMoved && !bValueMoved)
					m_oRangeMax = m_oValue;
				else
					m_oValue = m_oRangeMax;
			}

			if (!DisplayMarker)
				m_oMarker = m_oRangeMin;
			else if (bMarkerMoved)
				m_oMarker = Pos2Time(m_iMarkerPixelPos);
		}

		/// <summary>
		/// The inverse of Time2Pos, with the same scale. The result is clamped to the total range.
		/// </summary>
		private DateTime Pos2Time(int iPixelPos)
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

			double dTicks = (double)m_oTotalMinimum.Ticks + ((double)(iPixelPos - m_iPixelPos_Min) / ddPixelPerDigit);

			// Grenzen: Gesamtbereich (liegt selbst innerhalb von DateTime)
			if (dTicks <= (double)m_oTotalMinimum.Ticks)
				return m_oTotalMinimum;
			if (dTicks >= (double)m_oTotalMaximum.Ticks)
				return m_oTotalMaximum;

			long lTicks = (long)System.Math.Round(dTicks);
			if (lTicks < m_oTotalMinimum.Ticks)
				lTicks = m_oTotalMinimum.Ticks;
			if (lTicks > m_oTotalMaximum.Ticks)
				lTicks = m_oTotalMaximum.Ticks;

			return new DateTime(lTicks, m_oTotalMinimum.Kind);
		}

		#endregion Pixel position -> time
	}
}
