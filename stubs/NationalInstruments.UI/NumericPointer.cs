// Stands in for National Instruments Measurement Studio (NationalInstruments.UI):
// the numeric pointer controls (a gauge dial and a tank), written from DAQ Central's callers.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace NationalInstruments.UI.WindowsForms
{
    /// <summary>A control that shows one value within a range.</summary>
    public abstract class NumericPointer : Control
    {
        private Range _range = new Range(0, 10);
        private double _value;

        protected NumericPointer()
        {
            DoubleBuffered = true;
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public Range Range
        {
            get { return _range; }
            set
            {
                _range = value;
                Invalidate();
            }
        }

        public double Value
        {
            get { return _value; }
            set { _value = value; Invalidate(); }
        }

        /// <summary>Where Value lies in Range, from 0 to 1.</summary>
        internal double Fraction
        {
            get
            {
                double span = _range.Maximum - _range.Minimum;
                if (span <= 0 || double.IsNaN(_value))
                {
                    return 0;
                }
                return Math.Max(0, Math.Min(1, (_value - _range.Minimum) / span));
            }
        }

        internal static string Label(double value)
        {
            return value.ToString("G5");
        }
    }

    /// <summary>A round dial with a needle, the range's ends marked and the value written below.</summary>
    public class Gauge : NumericPointer
    {
        private const float StartAngle = 135f; // degrees, clockwise from 3 o'clock (GDI+ convention)
        private const float SweepAngle = 270f;

        protected override Size DefaultSize { get { return new Size(200, 155); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            int textHeight = Font.Height;
            int size = Math.Min(ClientSize.Width, ClientSize.Height - textHeight) - 8;
            if (size <= 10)
            {
                return;
            }
            Rectangle dial = new Rectangle((ClientSize.Width - size) / 2, 4, size, size);
            PointF centre = new PointF(dial.X + size / 2f, dial.Y + size / 2f);
            float radius = size / 2f;

            g.FillEllipse(Brushes.WhiteSmoke, dial);
            g.DrawEllipse(Pens.Gray, dial);
            using (Pen scale = new Pen(Color.DimGray, 3))
            {
                Rectangle arc = dial;
                arc.Inflate(-size / 10, -size / 10);
                g.DrawArc(scale, arc, StartAngle, SweepAngle);
            }

            using (StringFormat centred = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                g.DrawString(Label(Range.Minimum), Font, Brushes.Black, PointAt(centre, radius * 0.55f, StartAngle), centred);
                g.DrawString(Label(Range.Maximum), Font, Brushes.Black, PointAt(centre, radius * 0.55f, StartAngle + SweepAngle), centred);
                g.DrawString(Label(Value), Font, Brushes.Black,
                    new RectangleF(0, dial.Bottom, ClientSize.Width, textHeight + 4), centred);
            }

            float needleAngle = StartAngle + SweepAngle * (float)Fraction;
            using (Pen needle = new Pen(Color.DarkRed, 2))
            {
                g.DrawLine(needle, centre, PointAt(centre, radius * 0.85f, needleAngle));
            }
            g.FillEllipse(Brushes.Black, centre.X - 4, centre.Y - 4, 8, 8);
        }

        private static PointF PointAt(PointF centre, float radius, float angleDegrees)
        {
            double a = angleDegrees * Math.PI / 180.0;
            return new PointF(centre.X + radius * (float)Math.Cos(a), centre.Y + radius * (float)Math.Sin(a));
        }
    }

    /// <summary>A vertical bar filled from the bottom up to the value, with the range's ends marked.</summary>
    public class Tank : NumericPointer
    {
        private TankStyle _tankStyle = TankStyle.Raised3D;
        private Color _fillColor = Color.MidnightBlue;
        private Color _fillBackColor = Color.White;

        protected override Size DefaultSize { get { return new Size(100, 200); } }

        public TankStyle TankStyle
        {
            get { return _tankStyle; }
            set { _tankStyle = value; Invalidate(); }
        }

        public Color FillColor
        {
            get { return _fillColor; }
            set { _fillColor = value; Invalidate(); }
        }

        public Color FillBackColor
        {
            get { return _fillBackColor; }
            set { _fillBackColor = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            int textHeight = Font.Height;
            string maxText = Label(Range.Maximum);
            string minText = Label(Range.Minimum);
            int labelWidth = (int)Math.Ceiling(Math.Max(g.MeasureString(maxText, Font).Width, g.MeasureString(minText, Font).Width)) + 4;

            Rectangle tank = new Rectangle(labelWidth, textHeight / 2 + 2,
                ClientSize.Width - labelWidth - 4, ClientSize.Height - textHeight - 4);
            if (tank.Width <= 4 || tank.Height <= 4)
            {
                return;
            }

            using (Brush back = new SolidBrush(_fillBackColor))
            {
                g.FillRectangle(back, tank);
            }
            int filled = (int)Math.Round(tank.Height * Fraction);
            using (Brush fill = new SolidBrush(_fillColor))
            {
                g.FillRectangle(fill, tank.X, tank.Bottom - filled, tank.Width, filled);
            }
            ControlPaint.DrawBorder3D(g, Rectangle.Inflate(tank, 2, 2), Border3DStyle.Sunken);

            g.DrawString(maxText, Font, Brushes.Black, 0, tank.Top - textHeight / 2);
            g.DrawString(minText, Font, Brushes.Black, 0, tank.Bottom - textHeight / 2);
        }
    }
}
