// Stands in for National Instruments Measurement Studio (NationalInstruments.UI):
// a plain waveform graph with its axes, plots and legend, written from DAQ Central's callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace NationalInstruments.UI.WindowsForms
{
    /// <summary>The plots, axes or legend items of a graph or legend.</summary>
    public sealed class ItemCollection<T>
    {
        private readonly List<T> _items = new List<T>();
        private readonly Action<T> _added;
        private readonly Action<T> _removed;

        internal ItemCollection(Action<T> added, Action<T> removed)
        {
            _added = added;
            _removed = removed;
        }

        public void Add(T item)
        {
            _items.Add(item);
            _added(item);
        }

        public void Clear()
        {
            List<T> old = new List<T>(_items);
            _items.Clear();
            foreach (T item in old)
            {
                _removed(item);
            }
        }

        internal int Count { get { return _items.Count; } }
        internal T this[int index] { get { return _items[index]; } }
        internal List<T> Items { get { return _items; } }
    }

    /// <summary>Major divisions of an axis: how their labels are written.</summary>
    public sealed class AxisDivisions
    {
        private readonly Action _changed;
        private FormatString _labelFormat;

        internal AxisDivisions(Action changed)
        {
            _changed = changed;
        }

        public FormatString LabelFormat
        {
            get { return _labelFormat; }
            set { _labelFormat = value; _changed(); }
        }

        internal string Label(double value)
        {
            return _labelFormat != null ? _labelFormat.Format(value) : value.ToString("G5");
        }
    }

    /// <summary>What both axes have: a scaling mode and how the user may change the scale.</summary>
    public abstract class Axis
    {
        private AxisMode _mode;
        private ScaleInteractionMode _interactionMode = ScaleInteractionMode.Unlocked;
        internal WaveformGraph Owner;

        public AxisMode Mode
        {
            get { return _mode; }
            set { _mode = value; Changed(); }
        }

        /// <summary>
        /// The stub only stores this value and nothing reads it, so it changes nothing here; in
        /// Measurement Studio it governs how the user may change this axis's scale.
        /// </summary>
        public ScaleInteractionMode InteractionMode
        {
            get { return _interactionMode; }
            set { _interactionMode = value; }
        }

        internal void Changed()
        {
            if (Owner != null)
            {
                Owner.Changed();
            }
        }
    }

    /// <summary>The horizontal axis. It is always scaled to the plotted data.</summary>
    public class XAxis : Axis
    {
        private readonly AxisDivisions _majorDivisions;

        public XAxis()
        {
            // Setting Mode to Fixed later changes nothing in this stub, which gives XAxis no Range
            // and never reads its Mode; Measurement Studio's XAxis keeps a fixed Range in that
            // mode.
            Mode = AxisMode.AutoScaleExact;
            _majorDivisions = new AxisDivisions(Changed);
        }

        public AxisDivisions MajorDivisions { get { return _majorDivisions; } }
    }

    /// <summary>The vertical axis: fixed to Range when Mode is Fixed, else scaled to the plotted data.</summary>
    public class YAxis : Axis
    {
        private Range _range = new Range(0, 10);

        public YAxis()
        {
            Mode = AxisMode.Fixed;
        }

        public Range Range
        {
            get { return _range; }
            set { _range = value; Changed(); }
        }
    }

    /// <summary>
    /// One line of a graph: Y values appended over time, the last HistoryCapacity of them kept.
    /// Point n (counting every point appended since the last clear) lies at X = DefaultStart + n * DefaultIncrement.
    /// </summary>
    public class WaveformPlot
    {
        private readonly List<double> _data = new List<double>();
        private long _dropped;
        private int _historyCapacity = 1000;
        private double _defaultStart;
        private double _defaultIncrement = 1;
        internal WaveformGraph Owner;
        internal Color LineColor = Color.Red;

        public int HistoryCapacity
        {
            get { return _historyCapacity; }
            set
            {
                _historyCapacity = value;
                Trim();
                Changed();
            }
        }

        public double DefaultStart
        {
            get { return _defaultStart; }
            set { _defaultStart = value; Changed(); }
        }

        public double DefaultIncrement
        {
            get { return _defaultIncrement; }
            set { _defaultIncrement = value; Changed(); }
        }

        public void PlotYAppend(double[] yData)
        {
            _data.AddRange(yData);
            Trim();
            Changed();
        }

        internal int Count { get { return _data.Count; } }
        internal double Y(int index) { return _data[index]; }
        internal double X(int index) { return _defaultStart + (_dropped + index) * _defaultIncrement; }

        internal void ClearData()
        {
            _data.Clear();
            _dropped = 0;
            Changed();
        }

        private void Trim()
        {
            int excess = _data.Count - _historyCapacity;
            if (excess > 0)
            {
                _data.RemoveRange(0, excess);
                _dropped += excess;
            }
        }

        private void Changed()
        {
            if (Owner != null)
            {
                Owner.Changed();
            }
        }
    }

    /// <summary>A graph that draws each plot as a line against its first X and Y axes.</summary>
    public class WaveformGraph : Control
    {
        private static readonly Color[] Palette =
        {
            Color.Red, Color.Blue, Color.Green, Color.DarkOrange, Color.Purple,
            Color.Teal, Color.Brown, Color.Magenta, Color.Olive, Color.Black
        };

        private readonly ItemCollection<XAxis> _xAxes;
        private readonly ItemCollection<YAxis> _yAxes;
        private readonly ItemCollection<WaveformPlot> _plots;
        private bool _useColorGenerator;
        private GraphInteractionModes _interactionMode;
        private int _updateDepth;
        private readonly Rectangle[] _yEndLabels = new Rectangle[2];

        public WaveformGraph()
        {
            DoubleBuffered = true;
            SetStyle(ControlStyles.ResizeRedraw, true);
            BackColor = Color.White;
            _xAxes = new ItemCollection<XAxis>(
                delegate(XAxis a) { a.Owner = this; Changed(); },
                delegate(XAxis a) { a.Owner = null; Changed(); });
            _yAxes = new ItemCollection<YAxis>(
                delegate(YAxis a) { a.Owner = this; Changed(); },
                delegate(YAxis a) { a.Owner = null; Changed(); });
            _plots = new ItemCollection<WaveformPlot>(
                delegate(WaveformPlot p) { p.Owner = this; ColorPlots(); Changed(); },
                delegate(WaveformPlot p) { p.Owner = null; Changed(); });
        }

        // small, so that graphs in auto-sized tables can share a window's width
        protected override Size DefaultSize { get { return new Size(200, 100); } }

        public ItemCollection<XAxis> XAxes { get { return _xAxes; } }
        public ItemCollection<YAxis> YAxes { get { return _yAxes; } }
        public ItemCollection<WaveformPlot> Plots { get { return _plots; } }

        /// <summary>When true each plot gets its own colour; when false all are drawn in the first colour.</summary>
        public bool UseColorGenerator
        {
            get { return _useColorGenerator; }
            set { _useColorGenerator = value; ColorPlots(); Changed(); }
        }

        /// <summary>
        /// Only the EditRange flag has any effect in this stub (see OnMouseDown); Measurement
        /// Studio also acts on its zoom, pan and cursor-dragging modes.
        /// </summary>
        public GraphInteractionModes InteractionMode
        {
            get { return _interactionMode; }
            set { _interactionMode = value; }
        }

        public void BeginUpdate()
        {
            _updateDepth++;
        }

        public void EndUpdate()
        {
            if (_updateDepth > 0)
            {
                _updateDepth--;
            }
            Changed();
        }

        public void ClearData()
        {
            foreach (WaveformPlot plot in _plots.Items)
            {
                plot.ClearData();
            }
        }

        internal void Changed()
        {
            if (_updateDepth == 0)
            {
                Invalidate();
            }
        }

        private void ColorPlots()
        {
            for (int i = 0; i < _plots.Count; i++)
            {
                _plots[i].LineColor = _useColorGenerator ? Palette[i % Palette.Length] : Palette[0];
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            const int Divisions = 5;

            // ranges: X from the data, Y from the first Y axis when it is fixed
            double xMin = double.MaxValue, xMax = double.MinValue, yMin = double.MaxValue, yMax = double.MinValue;
            foreach (WaveformPlot plot in _plots.Items)
            {
                for (int i = 0; i < plot.Count; i++)
                {
                    double x = plot.X(i), y = plot.Y(i);
                    if (!double.IsNaN(x) && !double.IsInfinity(x)) { xMin = Math.Min(xMin, x); xMax = Math.Max(xMax, x); }
                    if (!double.IsNaN(y) && !double.IsInfinity(y)) { yMin = Math.Min(yMin, y); yMax = Math.Max(yMax, y); }
                }
            }
            if (xMin > xMax) { xMin = 0; xMax = 1; }
            if (xMin == xMax) { xMax = xMin + 1; }
            YAxis yAxis = _yAxes.Count > 0 ? _yAxes[0] : null;
            // Every mode other than Fixed fits Y exactly to the data in this stub; Measurement
            // Studio's loose autoscale instead widens the range out to round values.
            if (yAxis != null && yAxis.Mode == AxisMode.Fixed) { yMin = yAxis.Range.Minimum; yMax = yAxis.Range.Maximum; }
            if (yMin > yMax) { yMin = 0; yMax = 10; }
            if (yMin == yMax) { yMin -= 1; yMax += 1; }
            XAxis xAxis = _xAxes.Count > 0 ? _xAxes[0] : null;

            // labels and plot area
            string[] yLabels = new string[Divisions + 1];
            string[] xLabels = new string[Divisions + 1];
            float yLabelWidth = 0, lastXLabelWidth = 0;
            for (int d = 0; d <= Divisions; d++)
            {
                yLabels[d] = (yMin + (yMax - yMin) * d / Divisions).ToString("G5");
                double xv = xMin + (xMax - xMin) * d / Divisions;
                xLabels[d] = xAxis != null ? xAxis.MajorDivisions.Label(xv) : xv.ToString("G5");
                yLabelWidth = Math.Max(yLabelWidth, g.MeasureString(yLabels[d], Font).Width);
            }
            lastXLabelWidth = g.MeasureString(xLabels[Divisions], Font).Width;
            int textHeight = Font.Height;
            Rectangle area = new Rectangle((int)yLabelWidth + 6, textHeight / 2 + 2, 0, 0);
            area.Width = ClientSize.Width - area.X - (int)(lastXLabelWidth / 2) - 4;
            area.Height = ClientSize.Height - area.Y - textHeight - 6;
            if (area.Width < 10 || area.Height < 10)
            {
                return;
            }
            // where the lowest and highest Y labels go, for EditRange clicks
            _yEndLabels[0] = new Rectangle(0, area.Bottom - textHeight / 2, area.Left, textHeight);
            _yEndLabels[1] = new Rectangle(0, area.Top - textHeight / 2, area.Left, textHeight);

            // grid and labels
            using (Pen grid = new Pen(Color.Gainsboro))
            using (StringFormat right = new StringFormat { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center })
            using (StringFormat below = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Near })
            {
                for (int d = 0; d <= Divisions; d++)
                {
                    float py = area.Bottom - (float)area.Height * d / Divisions;
                    float px = area.Left + (float)area.Width * d / Divisions;
                    g.DrawLine(grid, area.Left, py, area.Right, py);
                    g.DrawLine(grid, px, area.Top, px, area.Bottom);
                    g.DrawString(yLabels[d], Font, Brushes.Black, area.Left - 3, py, right);
                    g.DrawString(xLabels[d], Font, Brushes.Black, px, area.Bottom + 3, below);
                }
            }
            g.DrawRectangle(Pens.Gray, area);

            // plots
            g.SetClip(area);
            foreach (WaveformPlot plot in _plots.Items)
            {
                List<PointF> run = new List<PointF>();
                using (Pen pen = new Pen(plot.LineColor, 1))
                {
                    for (int i = 0; i <= plot.Count; i++)
                    {
                        double y = i < plot.Count ? plot.Y(i) : double.NaN;
                        if (double.IsNaN(y) || double.IsInfinity(y))
                        {
                            DrawRun(g, pen, run);
                            run.Clear();
                            continue;
                        }
                        float px = (float)(area.Left + (plot.X(i) - xMin) / (xMax - xMin) * area.Width);
                        float py = (float)(area.Bottom - (y - yMin) / (yMax - yMin) * area.Height);
                        run.Add(new PointF(Clamp(px), Clamp(py)));
                    }
                }
            }
            g.ResetClip();
        }

        /// <summary>With EditRange, a click on the lowest or highest Y label lets the user type that end of the range.</summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            YAxis yAxis = _yAxes.Count > 0 ? _yAxes[0] : null;
            if ((_interactionMode & GraphInteractionModes.EditRange) == 0 || yAxis == null || yAxis.Mode != AxisMode.Fixed)
            {
                return;
            }
            for (int end = 0; end < 2; end++)
            {
                if (_yEndLabels[end].Contains(e.Location))
                {
                    EditRangeEnd(yAxis, end == 1);
                }
            }
        }

        private void EditRangeEnd(YAxis yAxis, bool maximum)
        {
            Rectangle label = _yEndLabels[maximum ? 1 : 0];
            TextBox box = new TextBox();
            box.Text = (maximum ? yAxis.Range.Maximum : yAxis.Range.Minimum).ToString("G5");
            box.SetBounds(label.X, label.Y, Math.Max(label.Width, 60), label.Height);
            // Mono crashes when a text box is disposed inside its own key or focus event
            MethodInvoker close = delegate { BeginInvoke((MethodInvoker)box.Dispose); };
            box.KeyDown += delegate(object sender, KeyEventArgs e)
            {
                double value;
                if (e.KeyCode == Keys.Enter && double.TryParse(box.Text, out value))
                {
                    Range range = maximum ? new Range(yAxis.Range.Minimum, value) : new Range(value, yAxis.Range.Maximum);
                    if (range.Minimum < range.Maximum)
                    {
                        yAxis.Range = range;
                    }
                }
                if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
                {
                    e.SuppressKeyPress = true;
                    close();
                }
            };
            box.LostFocus += delegate(object sender, EventArgs e) { close(); };
            Controls.Add(box);
            box.Focus();
            box.SelectAll();
        }

        private static float Clamp(float v)
        {
            return Math.Max(-100000f, Math.Min(100000f, v));
        }

        private static void DrawRun(Graphics g, Pen pen, List<PointF> run)
        {
            if (run.Count == 1)
            {
                g.DrawRectangle(pen, run[0].X - 1, run[0].Y - 1, 2, 2);
            }
            else if (run.Count > 1)
            {
                g.DrawLines(pen, run.ToArray());
            }
        }
    }

    /// <summary>One row of a legend: a plot's colour beside a text.</summary>
    public class LegendItem
    {
        internal readonly WaveformPlot Plot;
        internal readonly string Text;

        public LegendItem(WaveformPlot plot, string text)
        {
            Plot = plot;
            Text = text;
        }
    }

    /// <summary>Lists each item's text beside a line in its plot's colour.</summary>
    public class Legend : Control
    {
        private readonly ItemCollection<LegendItem> _items;

        public Legend()
        {
            DoubleBuffered = true;
            SetStyle(ControlStyles.ResizeRedraw, true);
            _items = new ItemCollection<LegendItem>(
                delegate(LegendItem i) { Invalidate(); },
                delegate(LegendItem i) { Invalidate(); });
        }

        protected override Size DefaultSize { get { return new Size(150, 100); } }

        public ItemCollection<LegendItem> Items { get { return _items; } }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            int rowHeight = Font.Height + 4;
            for (int i = 0; i < _items.Count; i++)
            {
                LegendItem item = _items[i];
                int y = 4 + i * rowHeight;
                Color color = item.Plot != null ? item.Plot.LineColor : ForeColor;
                using (Pen pen = new Pen(color, 2))
                {
                    g.DrawLine(pen, 4, y + rowHeight / 2, 28, y + rowHeight / 2);
                }
                using (Brush text = new SolidBrush(ForeColor))
                {
                    g.DrawString(item.Text ?? "", Font, text, 34, y + 2);
                }
            }
        }
    }
}
