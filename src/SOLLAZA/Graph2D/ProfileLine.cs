/*
 * Draws a pair of vertical-style marker lines, start and end, each with a small text label that
 * tracks its line's horizontal position. Callers place the lines through SetStartLinePos and
 * SetEndLinePos, which also move each label's left margin to sit at the line's X1. Color and
 * LineVisibility write to both lines, so the markers stay styled as one unit. Mouse handlers show
 * a horizontal-resize cursor while hovering and re-sync each label to its line's current X1 as the
 * pointer moves. The class never adds its elements to a panel, so the caller must take them from
 * the getters.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace SOLLAZA.Graph2D
{
    public sealed class ProfileLine
    {
        private static readonly int LINE_STROKE = 2;
        private static readonly int LABEL_HEIGHT = 23;
        private static readonly int LABEL_WIDTH  = 20;
        /// <summary>
        /// Subtracted from a line's X1 to get its label's left margin: for X1 = 100 the margin is
        /// 91, so the 20-wide label spans 91 to 111 across the line.
        /// </summary>
        private static readonly int LABEL_OFFSET = 9;

        /// <summary>
        /// Created once in the constructor and never replaced, so the getters always hand out the
        /// same instances.
        /// </summary>
        private Line  _startLine;
        private Line  _endLine;
        private Label _startLineLabel;
        private Label _endLineLabel;
        
        public ProfileLine()
        {
            _startLine           = new Line();
            _endLine             = new Line();
            _startLineLabel      = new Label();
            _endLineLabel        = new Label();

            _startLine.StrokeThickness = LINE_STROKE;
            _endLine.StrokeThickness   = LINE_STROKE;

            _startLineLabel.Height = LABEL_HEIGHT;
            _startLineLabel.Width  = LABEL_WIDTH;
            // Top/Left alignment makes Margin.Left act as the label's x offset from the
            // container's left edge.
            _startLineLabel.VerticalAlignment   = VerticalAlignment.Top;
            _startLineLabel.HorizontalAlignment = HorizontalAlignment.Left;
            
            _endLineLabel.Height = LABEL_HEIGHT;
            _endLineLabel.Width  = LABEL_WIDTH;
            _endLineLabel.VerticalAlignment     = VerticalAlignment.Top;
            _endLineLabel.HorizontalAlignment   = HorizontalAlignment.Left;

            // Both lines share the enter and leave handlers, while each has its own move handler
            // bound to its own label.
            _startLine.MouseEnter += Line_MouseEnter;
            _startLine.MouseLeave += Line_MouseLeave;
            _startLine.MouseMove  += StartLine_MouseMove;
            _endLine.MouseEnter   += Line_MouseEnter;
            _endLine.MouseLeave   += Line_MouseLeave;
            _endLine.MouseMove    += EndLine_MouseMove;
        }

        private void Line_MouseEnter(Object sender, MouseEventArgs e)
        {
            // The sender is always one of the two lines, since this handler is attached only to
            // them.
            Line line = (Line)sender;
            line.Cursor = Cursors.SizeWE;
        }

        private void Line_MouseLeave(Object sender, MouseEventArgs e)
        {
            Line line = (Line)sender;
            line.Cursor = Cursors.Arrow;
        }

        private void StartLine_MouseMove(Object sender, MouseEventArgs e)
        {
            // Reads the line's current X1, so the label catches up after X1 was changed directly
            // through StartLine.
            _startLineLabel.Margin = new Thickness(_startLine.X1 - LABEL_OFFSET, 
                                                   0.0, 0.0, 0.0);
        }

        private void EndLine_MouseMove(Object sender, MouseEventArgs e)
        {
            _endLineLabel.Margin = new Thickness(_endLine.X1 - LABEL_OFFSET, 
                                                 0.0, 0.0, 0.0);
        }

        public Brush Color
        {
            // Returns only the start line's stroke; it matches the end line unless a line's Stroke
            // was set directly.
            get { return _startLine.Stroke; }
            set 
            {
                _startLine.Stroke = value;
                _endLine.Stroke   = value;
            }
        }

        public Visibility LineVisibility
        {
            // Reports the start line only; the setter keeps the lines and labels equal.
            get { return _startLine.Visibility; }
            set 
            {
                _startLine.Visibility = value;
                _endLine.Visibility   = value;
                _startLineLabel.Visibility = value;
                _endLineLabel.Visibility   = value;
            }
        }

        /// <summary>
        /// Exposes the live line, so position edits made through it move the label only on the next
        /// mouse move or SetStartLinePos.
        /// </summary>
        public Line StartLine
        {
            get { return _startLine; }
        }

        public Line EndLine
        {
            get { return _endLine; }
        }

        public Label StartLineLabel
        {
            get { return _startLineLabel; }
        }

        public Label EndLineLabel
        {
            get { return _endLineLabel; }
        }

        public void SetStartLineLabel(String text)
        {
            _startLineLabel.Content = text;
        }

        public void SetEndLineLabel(String text)
        {
            _endLineLabel.Content = text;
        }

        /// <summary>
        /// Parameters come as x1, x2, y1, y2, not as point pairs.
        /// </summary>
        public void SetStartLinePos(double x1, double x2, double y1, double y2)
        {
            _startLine.X1 = x1;
            _startLine.X2 = x2;
            _startLine.Y1 = y1;
            _startLine.Y2 = y2;

            // Only X1 drives the label, so changing just the y values leaves it in place.
            _startLineLabel.Margin = new Thickness(_startLine.X1 - LABEL_OFFSET, 
                                                   0.0, 0.0, 0.0);
        }

        /// <summary>
        /// Mirrors SetStartLinePos for the end line and its label.
        /// </summary>
        public void SetEndLinePos(double x1, double x2, double y1, double y2)
        {
            _endLine.X1 = x1;
            _endLine.X2 = x2;
            _endLine.Y1 = y1;
            _endLine.Y2 = y2;

            _endLineLabel.Margin = new Thickness(_endLine.X1 - LABEL_OFFSET,
                                                 0.0, 0.0, 0.0);
        }
    }
}
