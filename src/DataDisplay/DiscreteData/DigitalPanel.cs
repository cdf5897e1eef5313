/*
 * Shows a channel's latest reading as large, right-aligned text in a label that fills the panel.
 * The text is formatted with a chosen number of decimal places followed by the channel's units.
 * UpdateData pulls the newest value from the channel and writes either the formatted number or the
 * range status message. Whenever the label resizes, its font is rescaled so the current text fits.
 * The decimal-place count is shared state: the options panel is seeded with it, and EnactOptions
 * reads the new count back and reformats the value already on screen.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DaqCentral.Utilities;
using DaqCentral.Utilities.TreeOptions;

namespace DaqCentral.DataDisplay.DiscreteData
{
    class DigitalPanel : DiscreteDataPanel
    {
        private Label _uxDisplay;
        /// <summary>
        /// Digits shown after the decimal point; starts at 2 and is replaced only through
        /// EnactOptions.
        /// </summary>
        private int _decimalPlaces;

        /// <summary>
        /// The parameterless form binds the panel to the null channel.
        /// </summary>
        public DigitalPanel()
            : this(NullChannel.Null)
        { }
        
        internal DigitalPanel(IChannel channel) :
            base(new Label(), channel, false)
        {
            // The base class holds the Label passed above as _control; this keeps a typed
            // reference to it.
            _uxDisplay = _control as Label;

            _uxDisplay.Size = new Size(1, 1);
            _uxDisplay.AutoSize = true;
            // Must be set before the FormatToDecimalPlaces call below, which reads it to build the
            // format string.
            _decimalPlaces = 2;
            // Starts from a zero reading, e.g. "0.00 V" when the units label is "V".
            _uxDisplay.Text = FormatToDecimalPlaces(0.0, channel.UnitsLabel);
            _uxDisplay.Font = new Font(_uxDisplay.Font.FontFamily, 50, FontStyle.Bold);
            _uxDisplay.TextAlign = ContentAlignment.MiddleRight;

            _uxDisplay.Dock = DockStyle.Fill;
            // Every resize recomputes the font through _uxDisplay_Resize.
            _uxDisplay.Resize += _uxDisplay_Resize;
        }

        public override ITreeOptionsPanel CreateOptionsPanel()
        {
            return new DigitalOptionsPanel(_deviceList, _channel, _decimalPlaces);
        }

        protected override void EnactOptions(DiscreteOptionsPanel optionsForm)
        {
            base.EnactOptions(optionsForm);

            DigitalOptionsPanel digitalOptions = optionsForm as DigitalOptionsPanel;
            if (digitalOptions != null)
            {
                _decimalPlaces = digitalOptions.DecimalPlaces;

                double data = 0.0;
                // The shown text is "number units", so the first word is parsed back and redrawn
                // at the new precision; e.g. 3.14159 shown at 2 places as "3.14" becomes "3.1400"
                // at 4 places, because the parse starts from the rounded text. If the first word
                // is not a number, the text is left unchanged.
                if (double.TryParse(_uxDisplay.Text.Split(' ')[0], out data))
                {
                    _uxDisplay.Text = FormatToDecimalPlaces(data, _channel.UnitsLabel);
                }
            }
        }

        private void _uxDisplay_Resize(object sender, EventArgs e)
        {
            // This font is only a measuring reference: ChooseFont scales its 12-point size by the
            // room available.
            using (Font maxFont = new Font("Arial", 12, FontStyle.Bold))
            {
                // The target is 85% of the client width and 65% of the client height; e.g. a
                // 400x200 client area gives 340x130.
                SizeF desiredSize = _uxDisplay.ClientSize;
                desiredSize.Width *= 0.85f;
                desiredSize.Height *= 0.65f;

                // no font has a size of zero; a label with no room keeps its font
                if (desiredSize.Width <= 0 || desiredSize.Height <= 0)
                {
                    return;
                }

                // the label keeps the font, so it isn't disposed here
                _uxDisplay.Font = ChooseFont(this.CreateGraphics(), desiredSize, _uxDisplay.Text, maxFont);
            }
        }

        public override bool UpdateData()
        {
            double data;

            // When LatestValue reports no value, the text is left as it was and false is returned.
            if (_channel.LatestValue(out data))
            {
                RangeStatus status = _channel.RangeStatus;

                // Out-of-range readings show the status message in place of the number.
                if (status == RangeStatus.Ok)
                {
                    _uxDisplay.Text = FormatToDecimalPlaces(data, _channel.UnitsLabel);
                }
                else
                {
                    _uxDisplay.Text = status.Message;
                }

                return true;
            }

            return false;
        }

        // Uses the renderer to choose a Font that will take up the desired space.
        private Font ChooseFont(Graphics g, SizeF desiredSize, String text, Font f)
        {
            // Uses the smaller of the two ratios so the text fits both ways; e.g. text measuring
            // 100x20 at 12 pt in a 340x130 target gives 6.5 vertically and 3.4 horizontally, so
            // the new size is 12 x 3.4 = 40.8 pt.
            SizeF renderedSize = g.MeasureString(text, f);

            float vertical = desiredSize.Height / renderedSize.Height;
            float horizontal = desiredSize.Width / renderedSize.Width;

            float desiredRatio = vertical < horizontal ? vertical : horizontal;

            float newSize = f.Size * desiredRatio;
            return new Font(f.FontFamily, newSize, f.Style);
        }

        private string FormatToDecimalPlaces(double data, string units)
        {
            // Builds a custom numeric format with one "0" per decimal place; e.g. 2 places gives
            // "0.00", so 3.14159 with units "V" becomes "3.14 V".
            string format = "0.";
            for (int i = 0; i < _decimalPlaces; i++)
            {
                format += "0";
            }

            return data.ToString(format) + " " + units;
        }
    }
}
