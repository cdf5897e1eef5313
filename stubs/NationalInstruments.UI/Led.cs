// Stands in for National Instruments Measurement Studio (NationalInstruments.UI):
// a round status lamp, written from DAQ Central's callers.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace NationalInstruments.UI.WindowsForms
{
    /// <summary>A round lamp: OnColor when Value is true, OffColor when false; blinks while on if asked.</summary>
    public class Led : Control
    {
        private Color _onColor = Color.LimeGreen;
        private Color _offColor = Color.DarkGreen;
        private bool _value;
        private LedBlinkMode _blinkMode = LedBlinkMode.None;
        private TimeSpan _blinkInterval = TimeSpan.FromMilliseconds(500);
        private readonly Timer _blinkTimer = new Timer();
        private bool _blinkLit = true;

        public Led()
        {
            DoubleBuffered = true;
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            _blinkTimer.Interval = 500;
            _blinkTimer.Tick += delegate { _blinkLit = !_blinkLit; Invalidate(); };
        }

        protected override Size DefaultSize { get { return new Size(24, 24); } }

        public Color OnColor
        {
            get { return _onColor; }
            set { _onColor = value; Invalidate(); }
        }

        public Color OffColor
        {
            get { return _offColor; }
            set { _offColor = value; Invalidate(); }
        }

        public bool Value
        {
            get { return _value; }
            set { _value = value; UpdateBlinking(); }
        }

        public LedBlinkMode BlinkMode
        {
            get { return _blinkMode; }
            set { _blinkMode = value; UpdateBlinking(); }
        }

        public TimeSpan BlinkInterval
        {
            get { return _blinkInterval; }
            set
            {
                _blinkInterval = value;
                _blinkTimer.Interval = (int)Math.Max(1, Math.Min(int.MaxValue, value.TotalMilliseconds));
            }
        }

        private void UpdateBlinking()
        {
            bool blink = _value && _blinkMode == LedBlinkMode.BlinkWhenOn;
            if (blink && !_blinkTimer.Enabled)
            {
                _blinkLit = true;
                _blinkTimer.Start();
            }
            else if (!blink && _blinkTimer.Enabled)
            {
                _blinkTimer.Stop();
            }
            if (!blink)
            {
                _blinkLit = true;
            }
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int size = Math.Min(ClientSize.Width, ClientSize.Height) - 3;
            if (size <= 0)
            {
                return;
            }
            Rectangle lamp = new Rectangle((ClientSize.Width - size) / 2, (ClientSize.Height - size) / 2, size, size);
            Color color = _value && _blinkLit ? _onColor : _offColor;
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (Brush fill = new SolidBrush(color))
            {
                e.Graphics.FillEllipse(fill, lamp);
            }
            e.Graphics.DrawEllipse(Pens.DimGray, lamp);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _blinkTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
