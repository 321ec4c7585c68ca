/*
 * Holds the line colour and stroke width for drawing and rebuilds a rounded stroke SKPaint
 * whenever either changes. Only the Paint property raises PropertyChanged, so bindings should
 * watch Paint, not LineColor or LineStrokeWidth.
 */
using SkiaSharp;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace seldeDor.Resources.layout.util.SkiaSharp
{
    public class SkiaSharpSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// The public width is stored multiplied by this.
        /// </summary>
        private const int LINE_MULTIPLIKATOR = 2;

        SKColor lineColor = SKColors.Blue;
        /// <summary>
        /// The stored value, so the public LineStrokeWidth starts at 5.
        /// </summary>
        int lineStroke = 10; // * 2

        SKPaint paint;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public SKPaint Paint
        {
            get => paint;
            set { paint = value; OnPropertyChanged(nameof(Paint)); }
        }

        public SKColor LineColor
        {
            get => lineColor;
            // Each change replaces Paint with a new object instead of changing the old one.
            set { lineColor = value; SetPaint(lineColor, lineStroke); }
        }

        public int LineStrokeWidth
        {
            // Integer division. Setting 7 stores 14, gives the paint a width of 14, and reads back
            // 7.
            get => lineStroke / LINE_MULTIPLIKATOR;
            set { lineStroke = value * LINE_MULTIPLIKATOR; SetPaint(lineColor, lineStroke); }
        }

        /// <summary>
        /// A plain property that raises no notification.
        /// </summary>
        public LineMode LineMode { get; set; }

        public SkiaSharpSettings()
        {
            // Builds the first paint, so Paint is not null after construction.
            SetPaint(lineColor, lineStroke);
        }

        private void SetPaint(SKColor color, float lineStrokeWidth)
        {
            Paint = new SKPaint()
            {
                Style = SKPaintStyle.Stroke,
                Color = color,

                StrokeWidth = lineStrokeWidth,
                StrokeCap = SKStrokeCap.Round, //Batzen
                StrokeJoin = SKStrokeJoin.Round, //Ecken
            };
        }
    }
}
