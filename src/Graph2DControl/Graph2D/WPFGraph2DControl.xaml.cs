/*
 * Plots two signal traces, land and texture, as polylines in one WPF user control, with three
 * coloured pairs of draggable vertical marker lines that span both plots. UserControl_Loaded
 * connects each Path to a geometry built around a reusable PolyLineSegment, allocates the
 * per-graph arrays and creates the marker pairs, which then yield IndexList, a start and end
 * sample index for each pair. Callers fill GraphData, MaxValue, MinValue, ViewMinLabel and the
 * X-axis properties and call SetSignalInfo before Draw2DGraph, which refills both polylines and
 * then rewrites the value and unit labels. Dragging a marker moves it inside the land area, and
 * releasing it rebuilds IndexList and raises CalculateEndEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace SOLLAZA.Graph2D
{
    /// <summary>
    /// Event arguments carrying no data, created each time a marker drag ends.
    /// </summary>
    public class CalculateEndArgs : System.EventArgs
    {
        public CalculateEndArgs() { }
    }

    public partial class WPFGraph2DControl : UserControl
    {
        public delegate void CalculateEnd(object sender, CalculateEndArgs e);

        #region constant
        /// <summary>
        /// Width of the plot area's border; marker positions and sample indices are measured from
        /// inside it.
        /// </summary>
        private static readonly double GRAPH2D_BORDER_THICKNESS = 1.0;
        private static readonly double PATH_STROKETHICKNESS = 1.0;
        /// <summary>
        /// Offset added to a dragged marker's X and subtracted again in CalculateIndexList, so the
        /// two stay consistent.
        /// </summary>
        private static readonly double GRAPH2D_PROFLINE_HALFSTROKE = 1.0;

        /// <summary>
        /// Two graphs: index 0 is the land trace and index 1 the texture trace, used to index
        /// GraphData, MaxValue, MinValue and ViewMinLabel.
        /// </summary>
        private static readonly int GRAPH_NUMBER = 2;
        private static readonly int LAND_INDEX = 0;
        private static readonly int TEXTURE_INDEX = 1;

        /// <summary>
        /// Marker positions map onto sample indices 0 to SAMPLING_NUMBER - 1, that is 0..1023.
        /// </summary>
        private static readonly int SAMPLING_NUMBER = 1024;

        /// <summary>
        /// Six marker captions, two per pair: red gets A/B, green C/D, blue E/F.
        /// </summary>
        private static readonly string LABEL_A = "A";
        private static readonly string LABEL_B = "B";
        private static readonly string LABEL_C = "C";
        private static readonly string LABEL_D = "D";
        private static readonly string LABEL_E = "E";
        private static readonly string LABEL_F = "F";

        /// <summary>
        /// Compared by exact string equality with the units passed to SetSignalInfo, so other
        /// spellings skip the unit conversion in DrawYAxisLabel.
        /// </summary>
        private static readonly string UNIT_UM = "[um]";
        private static readonly string UNIT_NM = "[nm]";
        private static readonly string UNIT_V = "[V]";
        private static readonly string UNIT_MV = "[mV]";

        /// <summary>
        /// Number of marker pairs; RED_INDEX, GREEN_INDEX and BLUE_INDEX index _profLine.
        /// </summary>
        private static readonly int PROFLINE_NUM = 3;
        private static readonly int RED_INDEX = 0;
        private static readonly int GREEN_INDEX = 1;
        private static readonly int BLUE_INDEX = 2;
        #endregion constant

        #region Property
        /// <summary>
        /// One sample list per graph; Draw2DGraph needs at least two samples in each, since it
        /// divides by Count - 1 and reads Points[0].
        /// </summary>
        public List<double>[] GraphData
        { get; set; }

        /// <summary>
        /// Upper Y-scale bound per graph; it must differ from MinValue or the point heights divide
        /// by zero.
        /// </summary>
        public double[] MaxValue
        { get; set; }

        /// <summary>
        /// Lower Y-scale bound per graph; a sample equal to it maps to Y 0 and one equal to
        /// MaxValue maps to the full area height.
        /// </summary>
        public double[] MinValue
        { get; set; }

        /// <summary>
        /// Write-only; shows or hides the red pair. _profLine exists only after UserControl_Loaded,
        /// so setting this earlier throws a NullReferenceException. Hidden keeps the layout space.
        /// </summary>
        public bool ViewRedLine
        {
            set
            {
                if (value == true)
                {
                    _profLine[RED_INDEX].LineVisibility = Visibility.Visible;
                }
                else
                {
                    _profLine[RED_INDEX].LineVisibility = Visibility.Hidden;
                }
            }
        }

        public bool ViewGreenLine
        {
            set
            {
                if (value == true)
                {
                    _profLine[GREEN_INDEX].LineVisibility = Visibility.Visible;
                }
                else
                {
                    _profLine[GREEN_INDEX].LineVisibility = Visibility.Hidden;
                }
            }
        }

        public bool ViewBlueLine
        {
            set
            {
                if (value == true)
                {
                    _profLine[BLUE_INDEX].LineVisibility = Visibility.Visible;
                }
                else
                {
                    _profLine[BLUE_INDEX].LineVisibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Per graph: true shows the min label with the max label at the plot top; false hides it
        /// and shows the range (max - min) centred instead.
        /// </summary>
        public bool[] ViewMinLabel 
        { get; set; }

        /// <summary>
        /// Shown with XAxisUnit appended, two decimals; for example 12.3456 with "[um]" gives
        /// "12.35[um]".
        /// </summary>
        public double XAxisValue
        { get; set; }

        public string XAxisUnit
        { get; set; }

        /// <summary>
        /// One two-element list per marker pair, [start index, end index]; replaced by a new
        /// instance on each recalculation.
        /// </summary>
        public List<List<int>> IndexList
        { get; set; }
        #endregion Property

        #region variable
        /// <summary>
        /// Kept across draws: Draw2DGraph clears and refills these points in place, so the geometry
        /// built by RegGraphData never has to be reassigned.
        /// </summary>
        PolyLineSegment _landPolyline = new PolyLineSegment();
        PolyLineSegment _texturePolyline = new PolyLineSegment();
        PathFigure _landPathFigure = new PathFigure();
        PathFigure _texturePathFigure = new PathFigure();

        /// <summary>
        /// Units exactly as passed to SetSignalInfo. The displayed unit label may be converted, but
        /// each draw starts again from these.
        /// </summary>
        string _actualLandSignalUnit;
        string _actualTextureSignalUnit;

        ProfileLine[] _profLine;

        /// <summary>
        /// Original margins and heights, captured once so SetSignalInfo can restore them before
        /// adjusting; repeated calls therefore do not accumulate the +12/-10 shifts.
        /// </summary>
        Thickness landSignalMargin;
        Thickness textureSignalMargin;
        double landSignalLabelHeight;
        double textureSignalLabelHeight;
        #endregion variable

        public WPFGraph2DControl()
        {
           
            InitializeComponent();

            // Switches the window's HwndTarget to software rendering when the control loads; this
            // setting applies to the whole window, not only to this control.
            this.Loaded += (d, e) =>
            {
                PresentationSource source
                  = PresentationSource.FromVisual(this);
                var hwndTarget
                  = source.CompositionTarget as System.Windows.Interop.HwndTarget;
                if (hwndTarget != null)
                    hwndTarget.RenderMode =
                       System.Windows.Interop.RenderMode.SoftwareOnly;
            };

            // Read after InitializeComponent, because the labels only exist from that point.
            landSignalMargin = landSignalLabel.Margin;
            landSignalLabelHeight = landSignalLabel.Height;
            textureSignalMargin = textureSignalLabel.Margin;
            textureSignalLabelHeight = textureSignalLabel.Height;
        }

        /// <summary>
        /// Builds the chain Path -&gt; PathGeometry -&gt; PathFigure -&gt; PolyLineSegment. The
        /// caller keeps the figure and segment so later code can change StartPoint and Points
        /// directly.
        /// </summary>
        private void RegGraphData( Path path, PathFigure pathFigure, PolyLineSegment polyLineSegment )
        {
            PathSegmentCollection pSegs = new PathSegmentCollection();
            pSegs.Add(polyLineSegment);

            pathFigure.Segments = pSegs;
            // Left open so the last sample is not joined back to the first.
            pathFigure.IsClosed = false;

            PathFigureCollection pFigs = new PathFigureCollection();
            pFigs.Add(pathFigure);

            PathGeometry pGeom = new PathGeometry();
            pGeom.Figures = pFigs;

            path.Data = pGeom;
            path.StrokeThickness = PATH_STROKETHICKNESS;
        }

        /// <summary>
        /// Must run before Draw2DGraph, Clear2DGraph or the View*Line setters; GraphData entries
        /// stay null until the caller assigns lists.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            RegGraphData(landLine, _landPathFigure, _landPolyline);
            RegGraphData(textureLine, _texturePathFigure, _texturePolyline);

            landLine.Stroke = Brushes.Black;
            textureLine.Stroke = Brushes.Black;

            // データの初期化
            GraphData = new List<double>[GRAPH_NUMBER];
            MaxValue = new double[GRAPH_NUMBER];
            MinValue = new double[GRAPH_NUMBER];
            ViewMinLabel = new bool[GRAPH_NUMBER];

            _profLine = new ProfileLine[PROFLINE_NUM];

            InitProfileLine();

        }

        // プロファイル線の移動
        private void MoveProfileLine(Line line, double pointX)
        {
            if (line == null)
                return;

            if (GRAPH2D_BORDER_THICKNESS <= pointX && pointX <= landArea.ActualWidth - GRAPH2D_BORDER_THICKNESS)
            {
                line.X1 = pointX + landRect.Margin.Left + GRAPH2D_PROFLINE_HALFSTROKE;
                line.X2 = pointX + landRect.Margin.Left + GRAPH2D_PROFLINE_HALFSTROKE;
            }
        }

        /// <summary>
        /// Relies on ActualWidth and ActualHeight, so it gives real positions only after layout;
        /// with zero width every marker sits at the left margin. Lines run from the land plot's top
        /// to the bottom of the texture plot.
        /// </summary>
        private void InitProfileLine()
        {
            _profLine[RED_INDEX] = new ProfileLine();
            _profLine[RED_INDEX].Color = Brushes.Red;

            _profLine[GREEN_INDEX] = new ProfileLine();
            _profLine[GREEN_INDEX].Color = Brushes.Green;

            _profLine[BLUE_INDEX] = new ProfileLine();
            _profLine[BLUE_INDEX].Color = Brushes.Blue;

            List<string> ltLabel = new List<string>() 
            { 
                LABEL_A, 
                LABEL_B, 
                LABEL_C, 
                LABEL_D, 
                LABEL_E,
                LABEL_F 
            };

            // Pair i starts at (2i+1)/7 and ends at (2i+2)/7 of the land width. With width 700 and
            // margin 50, red lies at 150 and 250, green at 350 and 450, blue at 550 and 650.
            for (int i = 0; i < _profLine.Length; i++)
            {
                // LandレイヤーのArea左端から幅の奇数/7の位置
                _profLine[i].SetStartLinePos(
                    landRect.Margin.Left + landArea.ActualWidth * (2 * i + 1) / 7, 
                    landRect.Margin.Left + landArea.ActualWidth * (2 * i + 1) / 7, 
                    landRect.Margin.Top, 
                    ActualHeight - textureRect.Margin.Bottom);
                _profLine[i].SetStartLineLabel(ltLabel[2*i]);
                // LandレイヤーのArea左端から幅の偶数/7の位置
                _profLine[i].SetEndLinePos(
                    landRect.Margin.Left + landArea.ActualWidth * (2 * i + 2) / 7, 
                    landRect.Margin.Left + landArea.ActualWidth * (2 * i + 2) / 7, 
                    landRect.Margin.Top,
                    ActualHeight - textureRect.Margin.Bottom);
                _profLine[i].SetEndLineLabel(ltLabel[2 * i + 1]);

                // Added after the plot elements, so markers draw above them; all start hidden
                // until a View*Line setter shows them.
                LayoutRoot.Children.Add(_profLine[i].StartLine);
                LayoutRoot.Children.Add(_profLine[i].EndLine);
                LayoutRoot.Children.Add(_profLine[i].StartLineLabel);
                LayoutRoot.Children.Add(_profLine[i].EndLineLabel);
                _profLine[i].LineVisibility = System.Windows.Visibility.Hidden;

                // ドラッグ＆移動のためのイベント登録(マウス押し込み，押し上げ(リリース))
                _profLine[i].StartLine.MouseDown += new MouseButtonEventHandler(Line_MouseDown);
                _profLine[i].EndLine.MouseDown += new MouseButtonEventHandler(Line_MouseDown);
                _profLine[i].StartLine.MouseUp += new MouseButtonEventHandler(Line_MouseUp);
                _profLine[i].EndLine.MouseUp += new MouseButtonEventHandler(Line_MouseUp);
                _profLine[i].StartLine.MouseMove += new MouseEventHandler(StartLine_MouseMove);
                _profLine[i].EndLine.MouseMove += new MouseEventHandler(EndLine_MouseMove);
            }

            // 初期状態における描画範囲を計算する
            CalculateIndexList();
        }

        // 描画する代表値のインデックスを計算し，保持しておく
        private void CalculateIndexList()
        {
            // Reverses the marker placement: subtract the margin, border and half stroke, divide
            // by the inner width, then scale to 0..1023 and truncate. Red start at 150 with width
            // 700 gives 98/698*1023 = 143.6, stored as 143.
            IndexList = new List<List<int>>();

            for( int i = 0; i < _profLine.Length; i++ )
            {
                List<int> drawIntervalIndex = new List<int>();
                // Only X1 is read; X2 always holds the same value. After a drag X1 = pointX +
                // margin + 1, so pointX 1 gives 0 and pointX width-1 gives 1023.
                drawIntervalIndex.Add((int)((_profLine[i].StartLine.X1 - landRect.Margin.Left - GRAPH2D_BORDER_THICKNESS - GRAPH2D_PROFLINE_HALFSTROKE) / ( landArea.ActualWidth - GRAPH2D_BORDER_THICKNESS*2) * (SAMPLING_NUMBER-1)));
                
                drawIntervalIndex.Add((int)((_profLine[i].EndLine.X1 - landRect.Margin.Left - GRAPH2D_BORDER_THICKNESS - GRAPH2D_PROFLINE_HALFSTROKE) / ( landArea.ActualWidth - GRAPH2D_BORDER_THICKNESS*2) * (SAMPLING_NUMBER-1)));
                
                IndexList.Add(drawIntervalIndex);
            }
        }

        // Landレイヤ・Textureレイヤ
        public void Draw2DGraph()
        {
            // 保持しているPolylineの代表点を削除
            _landPolyline.Points.Clear();
            _texturePolyline.Points.Clear();

            // 代表点をPolylineに追加
            for (int i = 0; i < GraphData[LAND_INDEX].Count; i++)
            {
                _landPolyline.Points.Add(new Point(
                    i * landArea.ActualWidth / (GraphData[LAND_INDEX].Count - 1),
                    (GraphData[LAND_INDEX][i] - MinValue[LAND_INDEX]) * landArea.ActualHeight / (MaxValue[LAND_INDEX] - MinValue[LAND_INDEX]))
                    );
            }

            for (int i = 0; i < GraphData[TEXTURE_INDEX].Count; i++)
            {
                _texturePolyline.Points.Add(new Point(
                    i * (textureArea.ActualWidth / (GraphData[TEXTURE_INDEX].Count - 1)),
                    (GraphData[TEXTURE_INDEX][i] - MinValue[TEXTURE_INDEX]) * textureArea.ActualHeight / (MaxValue[TEXTURE_INDEX] - MinValue[TEXTURE_INDEX])));
            }

            // The figure begins at the first sample; the polyline repeats that point, adding only
            // a zero-length segment.
            _landPathFigure.StartPoint = _landPolyline.Points[0];
            _texturePathFigure.StartPoint = _texturePolyline.Points[0];

            // Order matters: DrawYAxisLabel overwrites some of the text DrawXAxisLabel writes.
            DrawXAxisLabel();
            DrawYAxisLabel();

        }

        public void SetSignalInfo( string landName, string landUnit, string textureName, string textureUnit )
        {
            // ラベルの文字数に合わせて，高さ・位置を調整する
            landSignalLabel.Height = landSignalLabelHeight;
            landSignalLabel.Margin = landSignalMargin;
            
            textureSignalLabel.Height = textureSignalLabelHeight;
            textureSignalLabel.Margin = textureSignalMargin;

            // Thickness is a struct, so this is a copy; editing it leaves the stored original
            // untouched. An original top of 30 and height 20 becomes 20 and 32. A null name throws
            // on Contains.
            var adjustSignalLabelParam = landSignalMargin;
            if( landName.Contains("Youngs" ) )
            {
                landSignalLabel.Height = landSignalLabel.Height + 12;
                adjustSignalLabelParam.Top = adjustSignalLabelParam.Top - 10;
                landSignalLabel.Margin = adjustSignalLabelParam;
            }

            var textureAdjustSignalLabelParam = textureSignalMargin;
            if (textureName.Contains("Youngs") )
            {
                textureSignalLabel.Height = textureSignalLabel.Height + 12;
                textureAdjustSignalLabelParam.Top = textureAdjustSignalLabelParam.Top - 10;
                textureSignalLabel.Margin = textureAdjustSignalLabelParam;
            }

            landSignalLabel.Content = landName;
            landSignalUnitLabel.Content = landUnit;

            textureSignalLabel.Content = textureName;
            textureSignalUnitLabel.Content = textureUnit;

            // Saved for DrawYAxisLabel; the unit labels show these as given until a draw converts
            // them.
            _actualLandSignalUnit = landUnit;
            _actualTextureSignalUnit = textureUnit;
        }

        /// <summary>
        /// Empties both traces, hides the value and X-axis labels and hides all marker pairs.
        /// Signal names, units and IndexList stay as they were.
        /// </summary>
        public void Clear2DGraph()
        {
            _landPolyline.Points.Clear();
            _texturePolyline.Points.Clear();

            landMaxLabel.Visibility = Visibility.Hidden;
            landMinLabel.Visibility = Visibility.Hidden;
            textureMaxLabel.Visibility = Visibility.Hidden;
            textureMinLabel.Visibility = Visibility.Hidden;
            xAxisLabel.Visibility = Visibility.Hidden;

            ViewRedLine = false;
            ViewGreenLine = false;
            ViewBlueLine = false;
        }

        // X軸ラベルの描画
        private void DrawXAxisLabel()
        {
            // Beyond the X label, this sets both graphs' max/min text and positions the max
            // labels. Its Right margin is the plot width plus the plot's right margin, which
            // places the label left of the plot.
            xAxisLabel.Content = XAxisValue.ToString("F2") + XAxisUnit;

            landMaxLabel.Content = MaxValue[LAND_INDEX].ToString("F2");
            landMinLabel.Content = MinValue[LAND_INDEX].ToString("F2");

            textureMaxLabel.Content = MaxValue[TEXTURE_INDEX].ToString("F2");
            textureMinLabel.Content = MinValue[TEXTURE_INDEX].ToString("F2");

            if (ViewMinLabel[LAND_INDEX] == true)
            {
                landMinLabel.Visibility = Visibility.Visible;

                landMaxLabel.Margin = new Thickness(
                   0,                               //Left
                   landRect.Margin.Top,            //Top
                    landRect.ActualWidth + landRect.Margin.Right,      //Right
                    0);                             //Bottom
            }
            else
            {
                // MIN値は表示しない
                landMinLabel.Visibility = Visibility.Hidden;

                // Centres the range label on the plot: top + height/2 - label/2. Top 10, height
                // 100 and label 20 gives 50. A label not yet measured has ActualHeight 0.
                landMaxLabel.Margin = new Thickness(
                    0,                               //Left
                    landRect.Margin.Top - landMaxLabel.ActualHeight / 2 + landRect.ActualHeight / 2,            //Top
                    landRect.ActualWidth + landRect.Margin.Right,      //Right
                    0);                             //Bottom

                //在中のMAX表示を変更する．
                landMaxLabel.Content = (MaxValue[LAND_INDEX] - MinValue[LAND_INDEX]).ToString("F2");
            }

            if (ViewMinLabel[TEXTURE_INDEX] == true)
            {
                textureMinLabel.Visibility = Visibility.Visible;

                textureMaxLabel.Margin = new Thickness(
                    0,                               //Left
                    textureRect.Margin.Top,            //Top
                    textureRect.ActualWidth + textureRect.Margin.Right,    //Right
                    0);                             //Bottom
            }
            else
            {
                // MIN値は表示しない
                textureMinLabel.Visibility = Visibility.Hidden;

                textureMaxLabel.Margin = new Thickness(
                    0,                               //Left
                    textureRect.Margin.Top - textureMaxLabel.ActualHeight / 2 + textureRect.ActualHeight / 2,            //Top
                    textureRect.ActualWidth + textureRect.Margin.Right,    //Right
                    0);                             //Bottom

                //在中のMAX表示を変更する．
                textureMaxLabel.Content = (MaxValue[TEXTURE_INDEX] - MinValue[TEXTURE_INDEX]).ToString("F2");
            }

            xAxisLabel.Visibility = Visibility.Visible;
            landMaxLabel.Visibility = Visibility.Visible;
            textureMaxLabel.Visibility = Visibility.Visible;
        }

        // Y軸ラベルの描画
        private void DrawYAxisLabel()
        {
            // Length units are converted to metres (nm ×1e-9, um ×1e-6). A range under 1e-6 m is
            // shown in nm, otherwise in um. [nm] with 0..500 stays 500.00 [nm]; 0..2000 becomes
            // 2.00 [um].
            if (_actualLandSignalUnit == UNIT_NM || _actualLandSignalUnit == UNIT_UM)
            {
                double landUnitScale = 0;
                if (_actualLandSignalUnit == UNIT_NM)
                {
                    landUnitScale = 1e-9;
                }
                else if (_actualLandSignalUnit == UNIT_UM)
                {
                    landUnitScale = 1e-6;
                }
                double landDelta = (MaxValue[LAND_INDEX] - MinValue[LAND_INDEX]) * landUnitScale;
                // MIN値を表示するときはMAX値，表示しないときは幅
                double landTop = (ViewMinLabel[LAND_INDEX] == true ? MaxValue[LAND_INDEX] * landUnitScale : landDelta);
                if (landDelta < 1e-6)
                {
                    landMaxLabel.Content = (landTop * 1e9).ToString("F2");
                    landMinLabel.Content = (MinValue[LAND_INDEX] * landUnitScale * 1e9).ToString("F2");
                    landSignalUnitLabel.Content = UNIT_NM;
                }
                else
                {
                    landMaxLabel.Content = (landTop * 1e6).ToString("F2");
                    landMinLabel.Content = (MinValue[LAND_INDEX] * landUnitScale * 1e6).ToString("F2");
                    landSignalUnitLabel.Content = UNIT_UM;
                }
            }
            else
            {
                // For [V] the larger magnitude decides. Max 0.25 and min -0.5 gives 0.5 < 1, so
                // the labels read 250.00 (or 750.00 as a range) and -500.00 [mV]. At 1 or more,
                // the DrawXAxisLabel text is kept. Other units change nothing.
                double landMaxMin = (Math.Abs(MaxValue[LAND_INDEX]) > Math.Abs(MinValue[LAND_INDEX]) ? Math.Abs(MaxValue[LAND_INDEX]) : Math.Abs(MinValue[LAND_INDEX]));
                if (_actualLandSignalUnit == UNIT_V && landMaxMin < 1)
                {
                    landSignalUnitLabel.Content = UNIT_MV;

                    landMaxLabel.Content = ((ViewMinLabel[LAND_INDEX] == true ? MaxValue[LAND_INDEX] : MaxValue[LAND_INDEX] - MinValue[LAND_INDEX]) * 1000).ToString("F2");
                    landMinLabel.Content = (MinValue[LAND_INDEX] * 1000).ToString("F2");
                }
                else if (_actualLandSignalUnit == UNIT_V && landMaxMin >= 1)
                {
                    landSignalUnitLabel.Content = UNIT_V;
                }
            }

            // Same conversion rules for the texture graph, using its own unit, bounds and
            // ViewMinLabel entry.
            if (_actualTextureSignalUnit == UNIT_NM || _actualTextureSignalUnit == UNIT_UM)
            {
                double textureUnitScale = 0;
                if (_actualTextureSignalUnit == UNIT_NM)
                {
                    textureUnitScale = 1e-9;
                }
                else if (_actualTextureSignalUnit == UNIT_UM)
                {
                    textureUnitScale = 1e-6;
                }
                double textureDelta = (MaxValue[TEXTURE_INDEX] - MinValue[TEXTURE_INDEX]) * textureUnitScale;
                // MIN値を表示するときはMAX値，表示しないときは幅
                double textureTop = (ViewMinLabel[TEXTURE_INDEX] == true ? MaxValue[TEXTURE_INDEX] * textureUnitScale : textureDelta);
                if (textureDelta < 1e-6)
                {
                    textureMaxLabel.Content = (textureTop * 1e9).ToString("F2");
                    textureMinLabel.Content = (MinValue[TEXTURE_INDEX] * textureUnitScale * 1e9).ToString("F2");
                    textureSignalUnitLabel.Content = UNIT_NM;
                }
                else 
                {
                    textureMaxLabel.Content = (textureTop * 1e6).ToString("F2");
                    textureMinLabel.Content = (MinValue[TEXTURE_INDEX] * textureUnitScale * 1e6).ToString("F2");
                    textureSignalUnitLabel.Content = UNIT_UM;
                }
            }
            else
            {
                double textureMaxMin = (Math.Abs(MaxValue[TEXTURE_INDEX]) > Math.Abs(MinValue[TEXTURE_INDEX]) ? Math.Abs(MaxValue[TEXTURE_INDEX]) : Math.Abs(MinValue[TEXTURE_INDEX]));
                if (_actualTextureSignalUnit == UNIT_V && textureMaxMin < 1)
                {
                    textureSignalUnitLabel.Content = UNIT_MV;

                    textureMaxLabel.Content = ((ViewMinLabel[TEXTURE_INDEX] == true ? MaxValue[TEXTURE_INDEX] : MaxValue[TEXTURE_INDEX] - MinValue[TEXTURE_INDEX]) * 1000).ToString("F2");
                    textureMinLabel.Content = (MinValue[TEXTURE_INDEX] * 1000).ToString("F2");
                }
                else if (_actualTextureSignalUnit == UNIT_V && textureMaxMin >= 1)
                {
                    textureSignalUnitLabel.Content = UNIT_V;
                }
            }
        }

        /// <summary>
        /// Returns the units currently displayed, which may differ from those given to
        /// SetSignalInfo after a draw converts them, indexed by LAND_INDEX and TEXTURE_INDEX.
        /// </summary>
        public string[] GetViewSignalUnit()
        {
            string[] viewSignalUnit = new string[GRAPH_NUMBER];

            viewSignalUnit[LAND_INDEX] = (string)landSignalUnitLabel.Content;
            viewSignalUnit[TEXTURE_INDEX] = (string)textureSignalUnitLabel.Content;

            return viewSignalUnit;
        }

        #region event
        /// <summary>
        /// Raised after every marker release, once IndexList has been rebuilt, so handlers can read
        /// the new indices.
        /// </summary>
        public event CalculateEnd CalculateEndEvent;
        /// <summary>
        /// Moves the end marker only while the left button is held. Because the line captured the
        /// mouse at MouseDown, moves keep arriving after the pointer leaves the thin line.
        /// </summary>
        private void EndLine_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Line line = (Line)sender;

                // LANDレイヤーのAreaからの距離
                double pointX = e.GetPosition(landArea).X;

                MoveProfileLine(line, pointX);
            }
            // Every move is marked handled, pressed or not, so none reaches the parent elements.
            e.Handled = true;
        }

        /// <summary>
        /// Same handling as EndLine_MouseMove, attached to start lines.
        /// </summary>
        private void StartLine_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Line line = (Line)sender;

                // LANDレイヤーのAreaからの距離
                double pointX = e.GetPosition(landArea).X;

                MoveProfileLine(line, pointX);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Runs on any button release over the line. It recomputes the indices of all three pairs,
        /// not only the moved one, and then notifies listeners.
        /// </summary>
        private void Line_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Line line = (Line)sender;
            line.ReleaseMouseCapture();

            // 線の変更が完了した．線の位置が変更されたことによる変数操作

            // 描画範囲を再計算する
            CalculateIndexList();
            CalculateEndArgs executeEnd = new CalculateEndArgs();
            if (CalculateEndEvent != null)
                CalculateEndEvent(this, executeEnd);
        }

        /// <summary>
        /// Moves the pressed line to the end of LayoutRoot.Children so it renders above its
        /// siblings; its caption label stays where it is. Capturing the mouse routes later moves
        /// and the release to this line.
        /// </summary>
        private void Line_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Line line = (Line)sender;

                //最前面に移動させ，他のオブジェクトのマウス動作を防止する
                for (int i = 0; i < LayoutRoot.Children.Count; i++)
                {
                    if (LayoutRoot.Children[i].Equals(line))
                    {
                        LayoutRoot.Children.RemoveAt(i);
                        LayoutRoot.Children.Add(line);
                        break;
                    }
                } 

                line.CaptureMouse();
            }
        }
        #endregion event
    }
}
