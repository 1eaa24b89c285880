using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TelviLix
{
    /// <summary>
    /// Draws DataSource as a polyline over a dashed grid, with axes and unit labels, inside
    /// Padding. The axes run from 0 to the largest X and Y of the data. X and Y share one scale
    /// (pixels per unit), so a segment's length on screen is its data length times that scale:
    /// grid_HallLACurve_MouseMove relies on this when it turns a screen offset back into data X.
    /// </summary>
    public class DrawPolyLine : Control
    {
        public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register("DataSource",
            typeof(PointCollection), typeof(DrawPolyLine),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        private double m_dXMax;
        private double m_dYMax;
        private double m_dScale;

        public DrawPolyLine()
        {
            // Room for the labels when the caller sets no Padding (the hall curve).
            Padding = new Thickness(50, 10, 20, 20);
        }

        /// <summary>
        /// A dependency property, so points added to the collection later redraw the curve.
        /// </summary>
        public PointCollection DataSource
        {
            get { return (PointCollection)GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }

        public string XUnit { get; set; }
        public string YUnit { get; set; }
        public Pen PolyPen { get; set; }
        public Pen DashPen { get; set; }
        public Pen AxisPen { get; set; }
        public Brush TextColor { get; set; }

        /// <summary>
        /// The DataSource points in this element's coordinates, one per data point, as drawn.
        /// </summary>
        public PointCollection GetCurvePoints()
        {
            PointCollection pts = new PointCollection();
            double dLeft = Padding.Left;
            double dBottom = ActualHeight - Padding.Bottom;

            m_dXMax = 1;
            m_dYMax = 1;
            if (DataSource != null)
            {
                foreach (Point pt in DataSource)
                {
                    m_dXMax = Math.Max(m_dXMax, pt.X);
                    m_dYMax = Math.Max(m_dYMax, pt.Y);
                }
            }
            m_dScale = Math.Min((ActualWidth - Padding.Left - Padding.Right) / m_dXMax,
                (dBottom - Padding.Top) / m_dYMax);
            m_dScale = Math.Max(m_dScale, 0);

            if (DataSource != null)
            {
                foreach (Point pt in DataSource)
                {
                    pts.Add(new Point(dLeft + pt.X * m_dScale, dBottom - pt.Y * m_dScale));
                }
            }
            return pts;
        }

        protected override void OnRender(DrawingContext dc)
        {
            PointCollection pts = GetCurvePoints();
            double dLeft = Padding.Left;
            double dBottom = ActualHeight - Padding.Bottom;
            double dRight = dLeft + m_dXMax * m_dScale;
            double dTop = dBottom - m_dYMax * m_dScale;
            DrawFrame(dc, this, DashPen, AxisPen, new Typeface(FontFamily, FontStyle, FontWeight, FontStretch), FontSize,
                TextColor, dLeft, dRight, dTop, dBottom, m_dXMax, m_dYMax, XUnit, YUnit);

            for (int i = 0; i < pts.Count - 1; i++)
            {
                dc.DrawLine(PolyPen, pts[i], pts[i + 1]);
            }
        }

        /// <summary>
        /// Draws the dashed grid with a value label on every other line, the last carrying the
        /// unit, and the two axes, for a frame whose axes run from 0 to dXMax and dYMax. The control
        /// curve element draws its frame the same way.
        /// </summary>
        internal static void DrawFrame(DrawingContext dc, Visual visual, Pen penGrid, Pen penAxis, Typeface typeface, double dFontSize,
            Brush textColor, double dLeft, double dRight, double dTop, double dBottom, double dXMax, double dYMax, string strXUnit, string strYUnit)
        {
            int iCols = DrawingConstants.Columms;
            Pen penDash = penGrid.Clone();

            penDash.DashStyle = DashStyles.Dash;
            for (int i = 0; i <= iCols; i++)
            {
                double dX = Snap(dLeft + (dRight - dLeft) * i / iCols);
                double dY = Snap(dBottom - (dBottom - dTop) * i / iCols);

                dc.DrawLine(penDash, new Point(dX, dTop), new Point(dX, dBottom));
                dc.DrawLine(penDash, new Point(dLeft, dY), new Point(dRight, dY));
                if (i % 2 == 0)
                {
                    string strX = (dXMax * i / iCols).ToString("0.##") + ((i == iCols) ? strXUnit : "");
                    string strY = (dYMax * i / iCols).ToString("0.##") + ((i == iCols) ? strYUnit : "");
                    FormattedText textX = new FormattedText(strX, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface,
                        dFontSize, textColor, VisualTreeHelper.GetDpi(visual).PixelsPerDip);
                    FormattedText textY = new FormattedText(strY, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface,
                        dFontSize, textColor, VisualTreeHelper.GetDpi(visual).PixelsPerDip);
                    dc.DrawText(textX, new Point(dX - textX.Width / 2, dBottom + 2));
                    dc.DrawText(textY, new Point(dLeft - 4 - textY.Width, dY - textY.Height / 2));
                }
            }
            dc.DrawLine(penAxis, new Point(Snap(dLeft), Snap(dBottom)), new Point(Snap(dRight), Snap(dBottom)));
            dc.DrawLine(penAxis, new Point(Snap(dLeft), Snap(dBottom)), new Point(Snap(dLeft), Snap(dTop)));
        }

        /// <summary>
        /// Centres a one-pixel line on a pixel so it is drawn sharp.
        /// </summary>
        private static double Snap(double dValue)
        {
            return Math.Round(dValue) + DrawingConstants.HalfOfPenThickness;
        }
    }
}
