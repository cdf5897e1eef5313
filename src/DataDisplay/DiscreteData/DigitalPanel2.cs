/*
 * Shows one channel's newest reading as a single line of text in a bordered panel, sized so the
 * text fills most of the panel. SetChannel and UpdateData read the channel and turn the value into
 * a number with the set decimal places and units, or into the range status message. They keep that
 * text in _text and redraw it through SetText. Paint and Resize redraw the same _text, scaling the
 * font from a fixed 12 point bold Arial each time. The decimal places travel to and from a
 * DigitalOptionsPanel.
 */
using System.Windows.Forms;
using DaqCentral.Utilities.TreeOptions;
using Omega;
using Omega.Daq;
using System;
using System.Drawing;

namespace DaqCentral.DataDisplay.DiscreteData
{
    class DigitalPanel2 : DiscreteDataPanel
    {
        /// <summary>
        /// The parameterless constructor starts on NullChannel.Null. This lets MultipleDiscreteView
        /// build panels through its new() constraint and set the real channel afterwards.
        /// </summary>
        public DigitalPanel2() : this(NullChannel.Null) { }
        private int _decimalPlaces;
        private Panel _panel;

        private String _text = "";
        /// <summary>
        /// Replaced on every redraw; SetText disposes the previous font before choosing a new one.
        /// </summary>
        private Font _font = new Font("Arial",  12.0f,  FontStyle.Bold);
        /// <summary>
        /// Reference font that every scaling starts from, so the size doesn't drift from one redraw
        /// to the next.
        /// </summary>
        private Font _startingFont = new Font("Arial", 12.0f, FontStyle.Bold);

        internal DigitalPanel2(IChannel channel)
            : base(new Panel(), channel, false)
        {
            _panel              = _control as Panel;
            _panel.BorderStyle  = BorderStyle.Fixed3D;
            _panel.Dock         = DockStyle.Fill;
            _panel.Dock         = DockStyle.Fill;
            _panel.Resize       += new EventHandler(_uxDisplay_Resize);
            _panel.Padding      = new Padding(20);

            _decimalPlaces = 2;

            // Paint redraws with a Graphics from CreateGraphics inside SetText, not with the
            // event's own Graphics.
            _panel.Paint        += (  (sender, e)     =>  { SetText(_text); });
        }

        public override ITreeOptionsPanel CreateOptionsPanel()
        {
            return new DigitalOptionsPanel(_deviceList, _channel, _decimalPlaces);
        }

        protected override void EnactOptions(DiscreteOptionsPanel optionsForm)
        {
            base.EnactOptions(optionsForm);
            DigitalOptionsPanel dOptionsForm = optionsForm as DigitalOptionsPanel;


            if (dOptionsForm != null)
            {
                _decimalPlaces = dOptionsForm.DecimalPlaces;

                double num;
                // Reformats a stored reading to the new decimal places by parsing the number
                // before the first space, using the channel's current units: "3.14159 V" at two
                // places becomes "3.14 V". Status messages that don't parse are left alone, and
                // this method itself doesn't call SetText.
                if (Double.TryParse(_text.Split(' ')[0], out num))
                {
                    _text = FormatToDecimalPlaces(num, _channel.UnitsLabel);
                }
            }
        }
        public override void SetChannel(IChannel channel)
        {
            base.SetChannel(channel);
            // Passing true shows 0 in the new channel's units when it has no reading yet, so the
            // old channel's text doesn't linger.
            UpdateDataHelper(true);
        }
        public override bool UpdateData()
        {
            return UpdateDataHelper(false);
        }

        private void _uxDisplay_Resize(object sender, EventArgs e)
        {
                SetText(_text);
        }

        private void SetText(string text)
        {
            // The text may fill 85% of the width and 65% of the height: a 200 by 100 client area
            // gives a 170 by 65 target.
            SizeF size = _panel.ClientSize;
            size.Width *= 0.85f;
            size.Height *= 0.65f;
            // no font has a size of zero; a panel with no room shows nothing
            if (size.Width <= 0 || size.Height <= 0)
            {
                return;
            }
            using (Graphics g = _panel.CreateGraphics())
            {
                _font.Dispose();
                _font =     ChooseFont(g, size, _text, _startingFont);
                g.Clear(_panel.BackColor);
                // Draws over the whole client area, right aligned and vertically centred on one
                // line, with an ellipsis if the scaled text still overflows.
                TextRenderer.DrawText(g, _text, _font, _panel.ClientRectangle, Color.Black, _panel.BackColor,
                    TextFormatFlags.EndEllipsis | TextFormatFlags.Right | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
            }
        }

        /// <summary>
        /// Scales f by the smaller of the height and width ratios so the text fits both ways. A 170
        /// by 65 target with text measuring 85 by 20 at 12 points gives ratios 3.25 and 2, so the
        /// result is 24 points.
        /// </summary>
        private Font ChooseFont(Graphics g, SizeF desiredSize, string text, Font f)
        {
            SizeF stringSize =  g.MeasureString(text, f);
            float heightRatio = desiredSize.Height / stringSize.Height;
            float widthRatio = desiredSize.Width / stringSize.Width;
            float ratio = heightRatio < widthRatio ? heightRatio : widthRatio;
            float size = f.Size * ratio;
            return new Font(f.FontFamily, size, f.Style);
        }



        /// <summary>
        /// Builds a custom format of "0." plus one zero per decimal place, so 3 places gives
        /// "0.000" and 2.5 shows as "2.500". A space and the units follow the number.
        /// </summary>
        private string FormatToDecimalPlaces(double data, string units)
        {
            string formatString = "0.";
            for (int i = 0; i < _decimalPlaces; i++)
            {
                formatString += "0";
            }
            return data.ToString(formatString) + " " + units;
        }

        /// <summary>
        /// When zero is set, the display is updated with a 0.
        /// </summary>
        /// <param name="zeroIfNoData"></param>
        /// <returns></returns>
        private bool UpdateDataHelper(bool zeroIfNoData)
        {
            double data;
            if (_channel.LatestValue(out data))
            {

                RangeStatus status = _channel.RangeStatus;

                // An out-of-range reading shows the status message in place of the number.
                if (status == RangeStatus.Ok)
                {
                    _text = FormatToDecimalPlaces(data, _channel.UnitsLabel);
                }
                else
                {
                    _text = status.Message;
                }
                SetText(_text);
                return true;
            }
            else if (zeroIfNoData)
            {
                _text = FormatToDecimalPlaces(0, _channel.UnitsLabel);
                SetText(_text);
            }
            // Returns false whenever the channel had no value, even after the zero was drawn.
            return false;
        }

    }
}
