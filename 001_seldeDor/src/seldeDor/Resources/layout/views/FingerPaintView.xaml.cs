/*
 * Draws finger strokes on top of a starting bitmap. Touch events build one SKPath per finger id in
 * inProgressPaths and move it to completedPaths on release. UpdateBitmap then renders finished,
 * completed and in-progress paths into Bitmap, moving completed paths into finishedPaths either as
 * plain lines or reshaped into arrows, depending on Settings.LineMode. All three path dictionaries
 * are keyed by the paint that was current when a stroke was drawn, so a new paint from Settings
 * gets its own collections while older strokes keep theirs. Clear rebuilds everything from a copy
 * of the start bitmap, and the paint-surface handler scales Bitmap onto the canvas.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System.Collections.Generic;
using System.Linq;
using seldeDor.Resources.layout.util.SkiaSharp;
using seldeDor.ErrorManagment;
using caltaVo;

namespace seldeDor.Resources.layout.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FingerPaintView : ContentView
    {
        /// <summary>
        /// Two-way bindable colour; each change is written straight to the background of
        /// XAML_MainGrid, whether it comes from code or from a binding.
        /// </summary>
        public static BindableProperty MainColorProperty =
        BindableProperty.Create(nameof(MainColor), typeof(Color), typeof(FingerPaintView),
            defaultValue: Color.Transparent, defaultBindingMode: BindingMode.TwoWay, propertyChanged: (bo, oldVal, newVal) => ((FingerPaintView)bo).XAML_MainGrid.BackgroundColor = (Color)newVal);


        public Color MainColor
        {
            get
            {
                return (Color)GetValue(MainColorProperty);
            }
            set
            {
                SetValue(MainColorProperty, value);
            }
        }

        private Helper helper = new Helper();

        // SettingsClass for preferences
        public SkiaSharpSettings Settings { get; private set; } = new SkiaSharpSettings();

        /// <summary>
        /// Set on the first Released touch after construction or Clear, and reset by Clear, so
        /// FirstPaint fires once per cleared drawing.
        /// </summary>
        private bool firstPaint = false;

        private SKBitmap startBitmap = null;
        private SKBitmap bitmap;
        private SKPaint paint;
        public event EventHandler FirstPaint;
        public SKBitmap Bitmap
        {
            get => bitmap;
            // The setter does not store value in bitmap. It keeps a copy as startBitmap and lets
            // Clear build the working bitmap from that copy, which discards all strokes. Assigning
            // null keeps the previous start bitmap and only clears.
            set
            {
                // When App has set a bitmap the start bitmap is initialized.
                if (value != null)
                {
                    startBitmap?.Dispose();
                    startBitmap = value.Copy();
                }
                // Clear paint bitmap
                Clear();
            }
        }

        /// <summary>
        /// Touches can come in parallel from multiple fingers
        /// Patharray for each finger
        /// </summary>
        private Dictionary<SKPaint, Dictionary<long, SKPath>> inProgressPaths;
        /// <summary>
        /// Released strokes not yet drawn by LMode or ArrowMode; those methods empty these lists
        /// after moving the drawn paths into finishedPaths.
        /// </summary>
        private Dictionary<SKPaint, List<SKPath>> completedPaths;
        private Dictionary<SKPaint, List<SKPath>> finishedPaths;

        public FingerPaintView()
        {
            try
            {
                InitializeComponent();

                BindingContext = this;

                MainColor = CaltaVo.Settings.Colors.MainColor;

                // On each "Paint" change a fresh clone becomes the current paint and gets empty
                // collections. Before the first Clear the dictionaries are still null, so only the
                // paint is taken; Clear later creates them and assigns Settings.Paint again.
                Settings.PropertyChanged += (object sender, System.ComponentModel.PropertyChangedEventArgs args) =>
                {
                    if (args.PropertyName == "Paint")
                    {
                        paint = Settings.Paint.Clone();
                        if (inProgressPaths != null) { inProgressPaths.Add(paint, new Dictionary<long, SKPath>()); }
                        if (completedPaths != null) { completedPaths.Add(paint, new List<SKPath>()); }
                        if (finishedPaths != null) { finishedPaths.Add(paint, new List<SKPath>()); }
                    }

                };
            }
            catch (Exception e)
            {
                // Construction failures are logged, then rethrown wrapped with the view name.
                ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, e.Message, e);
                throw new Exception("FingerPaintView", e);
            }
        }

        /// <summary>
        /// Call if the Bitmap used in the Skia paint GUI should be updated.
        /// </summary>
        public void InvalidateSurface()
        {
            canvasView.InvalidateSurface();
        }




        /// <summary>
        /// Draws onto Bitmap without clearing it first, so pixels from earlier calls stay. Finished
        /// paths are drawn first; the mode method then draws completed paths, moves them into
        /// finishedPaths and draws in-progress ones on top.
        /// </summary>
        void UpdateBitmap()
        {
            using (var cvs = new SKCanvas(Bitmap))
            {
                // Draw the others into the Bitmap
                foreach (var paint in finishedPaths.Keys)
                {
                    finishedPaths.TryGetValue(paint, out List<SKPath> pathCollection);
                    foreach (var path in pathCollection)
                    {
                        cvs.DrawPath(path, paint);
                    }
                }

                switch (Settings.LineMode)
                {
                    case LineMode.Line:
                        LMode(cvs);
                        break;
                    default:
                        ArrowMode(cvs);
                        break;
                }
            }

            // Trigger a redraw
            canvasView.InvalidateSurface();
        }



        /// <summary>
        /// Routes one touch event by finger id. Pressed starts a path at the converted location,
        /// Moved adds a line segment, Released hands the path to completedPaths and Cancelled drops
        /// it; each change redraws through UpdateBitmap.
        /// </summary>
        void OnTouchEffectAction(object sender, TouchTracking.TouchActionEventArgs args)
        {
            // Get the specific paint for multiple paint objects
            completedPaths.TryGetValue(paint, out List<SKPath> pathCollection);
            // Both lookups use the current paint, which needs entries registered by the Settings
            // handler; without them the out values are null.
            inProgressPaths.TryGetValue(paint, out Dictionary<long, SKPath> paths);

            switch (args.Type)
            {
                case TouchTracking.TouchActionType.Pressed:

                    // A second Pressed for an id that already has a path is ignored, so the
                    // existing stroke is kept.
                    if (!paths.ContainsKey(args.Id))
                    {
                        SKPath path = new SKPath();
                        path.MoveTo(helper.ConvertToBitmap(args.Location, canvasView, this));
                        paths.Add(args.Id, path);
                        UpdateBitmap();
                    }

                    break;

                case TouchTracking.TouchActionType.Moved:

                    if (paths.ContainsKey(args.Id))
                    {
                        paths[args.Id].LineTo(helper.ConvertToBitmap(args.Location, canvasView, this));
                        UpdateBitmap();
                    }

                    break;

                case TouchTracking.TouchActionType.Released:

                    if (paths.ContainsKey(args.Id))
                    {
                        // The same path object moves from the in-progress map to the completed
                        // list, so the next UpdateBitmap draws it in its final shape.
                        pathCollection.Add(paths[args.Id]);
                        paths.Remove(args.Id);
                        UpdateBitmap();
                    }
                    // Eventhandling for first paint
                    if (!firstPaint)
                    {
                        firstPaint = true;
                        FirstPaint?.Invoke(this, null);
                    }

                    break;

                case TouchTracking.TouchActionType.Cancelled:

                    if (paths.ContainsKey(args.Id))
                    {
                        paths.Remove(args.Id);
                        UpdateBitmap();
                    }

                    break;
            }
        }

        //// Event handler for painting 
        void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKCanvas canvas = args.Surface.Canvas;


            // Local Scope
            if (Bitmap == null)
            {
                var b = new SKBitmap(info.Width, info.Height, false);
                b.Erase(SKColors.White);
                // Through the Bitmap setter a copy of this becomes the start image, so Clear later
                // returns to a white canvas of the first surface size.
                Bitmap = b;
                b.Dispose();
            }
            else
            {
                //Never resize down old size in this app
                if (Bitmap.Width < info.Width || Bitmap.Height < info.Height)
                {
                    var expandedBitmap = new SKBitmap(
                        Math.Max(Bitmap.Width, Bitmap.Width),
                        Math.Max(Bitmap.Height, Bitmap.Height),
                        false);
                    using (var canvasWithBitmap = new SKCanvas(expandedBitmap))
                    {
                        canvasWithBitmap.Clear();
                        canvasWithBitmap.DrawBitmap(Bitmap, 0, 0);
                    }
                    expandedBitmap.Dispose();
                }
            }

            // Background for the Image
            canvas.Clear();

            // Draw the bitmap
            var scaledBitmap = helper.GetScaledBitmap(info, bitmap);
            // The destination rectangle from helper.GetScaledBitmap decides where and how large
            // Bitmap appears on the surface.
            canvas.DrawBitmap(Bitmap, scaledBitmap);
        }

        /// <summary>
        /// Resets the view to the start image: path collections become empty, the working bitmap
        /// becomes a fresh copy of startBitmap, and firstPaint is reset. Requires startBitmap to
        /// have been set through the Bitmap setter.
        /// </summary>
        public void Clear()
        {
            inProgressPaths = new Dictionary<SKPaint, Dictionary<long, SKPath>>();
            completedPaths = new Dictionary<SKPaint, List<SKPath>>();
            finishedPaths = new Dictionary<SKPaint, List<SKPath>>();
            // The following assignment of Settings.Paint to itself matters only if Settings
            // reports it as a "Paint" change. In that case the constructor's handler clones the
            // paint and registers it in the three new dictionaries, which touch handling needs.
            bitmap = startBitmap.Copy();
            // Initialize Paint Objects
            Settings.Paint = Settings.Paint;

            UpdateBitmap();
            // Force redraw of Canvas
            canvasView.InvalidateSurface();
            firstPaint = false;
        }

        /// <summary>
        /// Simple Line, no arrows.
        /// </summary>
        /// <param name="canvas"></param>
        private void LMode(SKCanvas canvas)
        {
            // Each completed path is drawn once, appended to finishedPaths under the same paint,
            // and then removed. In-progress paths are drawn but stay tracked.
            foreach (var key in completedPaths.Keys)
            {
                completedPaths.TryGetValue(key, out List<SKPath> pathCollection);
                finishedPaths.TryGetValue(key, out List<SKPath> pathCollectionOut);
                foreach (var path in pathCollection)
                {
                    canvas.DrawPath(path, key);
                    pathCollectionOut.Add(path);
                }
                pathCollection.Clear();
            }

            // Draw unfinished path
            foreach (var key in inProgressPaths.Keys)
            {
                inProgressPaths.TryGetValue(key, out Dictionary<long, SKPath> paths);
                foreach (var path in paths.Values)
                {
                    canvas.DrawPath(path, key);
                }
            }
        }

        /// <summary>
        /// Vector line chuked into Arrow Line.
        /// </summary>
        /// <param name="canvas"></param>
        private void ArrowMode(SKCanvas canvas)
        {
            // Each completed stroke is replaced by a straight arrow from its first point to its
            // last point, so a curved stroke becomes a straight shaft. The arrow path, not the
            // stroke, goes into finishedPaths. In-progress paths are not drawn here.
            for (int i = 0; i < completedPaths.Keys.Count; i++)
            {
                var key = completedPaths.Keys.ToArray()[i];

                completedPaths.TryGetValue(key, out List<SKPath> pathCollection);
                finishedPaths.TryGetValue(key, out List<SKPath> pathCollectionOut);

                foreach (var p in pathCollection)
                {
                    var newPath = new SKPath();
                    var sp = p.Points[0];
                    var mp = p.LastPoint;
                    // Shifts both points so the start lies at the origin and mp becomes the stroke
                    // vector. For example, start (100,100) and end (400,100) give n = (100,100),
                    // sp = (0,0) and mp = (300,0).
                    var n = new SKPoint(sp.X, sp.Y);
                    sp -= n;
                    mp -= n;

                    // The barb vector is 250 units long. Rotating it by 150 and by 210 beyond the
                    // stroke's angle gives two barbs placed symmetrically about 180.
                    var v = new SKPoint(250, 0);
                    var rightVector = new SKPoint(mp.X, 0);
                    var angle = VMath.AngeltoXaxis(mp);

                    var left = VMath.Rotate(v, 150 + angle);
                    var right = VMath.Rotate(v, 210 + angle);
                    // Adding n + mp anchors each barb at the absolute end point, which is
                    // (400,100) in the example.
                    left = n + left + mp;
                    right = n + right + mp;
                    sp += n;
                    mp += n;
                    // The shaft runs from start to end, then to the left barb, across to the right
                    // barb and back to the end, forming a triangular head.
                    newPath.MoveTo(sp);
                    newPath.LineTo(mp);
                    newPath.LineTo(left);
                    newPath.LineTo(right);
                    newPath.LineTo(mp);
                    canvas.DrawPath(newPath, key);
                    pathCollectionOut.Add(newPath);
                }
                // Emptying the list after the loop means each completed stroke is converted only
                // once.
                pathCollection.Clear();
            }
        }
    }
}
