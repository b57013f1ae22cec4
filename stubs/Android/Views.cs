// Stand-in for Android.Views, Android.Widget and Android.Graphics: plain objects that keep what is
// set on them. Drawing records each operation on the Canvas; nothing is painted.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using SyraLix.Stubs.Droid;

namespace Android.Views
{
    public enum Keycode { Back = 4 }

    public enum KeyEventActions { Down = 0, Up = 1 }

    public class KeyEvent
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }

    public enum LayerType { None = 0, Software = 1, Hardware = 2 }

    public class View : IDisposable
    {
        public View(Context context) { Context = context; }

        public Context Context { get; }
        public ViewGroup Parent { get; internal set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        /// <summary>
        /// Starts true on every view, while on Android only ViewGroups start with it set; here the
        /// flag is only stored and never stops Draw.
        /// </summary>
        public bool WillNotDraw { get; private set; } = true;
        public LayerType LayerType { get; private set; }
        /// <summary>The canvas of the last draw pass.</summary>
        public Canvas LastCanvas { get; private set; }

        public void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
        public void SetWillNotDraw(bool willNotDraw) => WillNotDraw = willNotDraw;
        public void SetLayerType(LayerType layerType, Paint paint) => LayerType = layerType;
        public void GetDrawingRect(Rect outRect) { outRect.Left = 0; outRect.Top = 0; outRect.Right = Width; outRect.Bottom = Height; }

        /// <summary>Queues a draw pass on the UI thread (Draw with a fresh Canvas).</summary>
        public void Invalidate()
        {
            if (invalidated) return;
            invalidated = true;
            UiThread.Post(() => { invalidated = false; DrawNow(); });
        }
        bool invalidated;

        internal void DrawNow() { var c = new Canvas(); Draw(c); LastCanvas = c; }

        /// <summary>Sets a new size as a layout would, raising OnSizeChanged.</summary>
        public void Layout(int width, int height)
        {
            int ow = Width, oh = Height;
            Width = width; Height = height;
            if (ow != width || oh != height) OnSizeChanged(width, height, ow, oh);
        }

        public virtual void Draw(Canvas canvas) => DispatchDraw(canvas);
        protected virtual void DispatchDraw(Canvas canvas) { }
        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }

        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        protected virtual void Dispose(bool disposing) { }
    }

    public abstract class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        protected ViewGroup(Context context) : base(context) { }

        public int ChildCount => children.Count;
        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
        public IReadOnlyList<View> Children => children;

        public virtual void AddView(View child)
        {
            child.Parent?.RemoveView(child);
            children.Add(child);
            child.Parent = this;
        }

        public virtual void RemoveView(View child)
        {
            if (children.Remove(child)) child.Parent = null;
        }

        public void RemoveAllViews() { foreach (var c in children.ToList()) RemoveView(c); }

        protected abstract void OnLayout(bool changed, int l, int t, int r, int b);

        protected override void DispatchDraw(Canvas canvas)
        {
            foreach (var child in children.ToList()) DrawChild(canvas, child, Environment.TickCount64);
        }

        protected virtual bool DrawChild(Canvas canvas, View child, long drawingTime) { child.Draw(canvas); return true; }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }
        public string Text { get; set; }
        public Color TextColor { get; private set; }
        public Typeface Typeface { get; set; }
        public void SetTextColor(Color color) => TextColor = color;
        public override string ToString() => Text;
    }

    public class EditText : TextView { public EditText(Context context) : base(context) { } }

    public class Button : TextView { public Button(Context context) : base(context) { } }

    public class Switch : Button
    {
        public Switch(Context context) : base(context) { }
        public string TextOn { get; set; }
        public string TextOff { get; set; }
        public bool Checked { get; set; }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public Color? ColorFilter { get; private set; }
        public PorterDuff.Mode ColorFilterMode { get; private set; }
        public Bitmap Bitmap { get; private set; }
        public void SetColorFilter(Color color, PorterDuff.Mode mode) { ColorFilter = color; ColorFilterMode = mode; }
        public void SetImageBitmap(Bitmap bitmap) => Bitmap = bitmap;
    }

    public abstract class BaseAdapter
    {
        public abstract int Count { get; }
        internal abstract object ItemAt(int position);
    }

    public class ArrayAdapter<T> : BaseAdapter
    {
        readonly List<T> items;
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) { items = objects.ToList(); Resource = textViewResourceId; }
        public int Resource { get; }
        public int DropDownResource { get; private set; }
        public override int Count => items.Count;
        public T GetItem(int position) => items[position];
        public int GetPosition(T item) => items.IndexOf(item);
        public void SetDropDownViewResource(int resource) => DropDownResource = resource;
        internal override object ItemAt(int position) => items[position];
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }
        protected override void OnLayout(bool changed, int l, int t, int r, int b) { }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    /// <summary>Its child 0 is a TextView showing the choice. As on Android, a new selection (also
    /// the first item once an adapter is set) is reported by ItemSelected at the next layout pass,
    /// which runs on the UI thread after the current work.</summary>
    public class Spinner : AdapterView
    {
        BaseAdapter adapter;
        int reported = -1;
        bool layoutQueued;

        public Spinner(Context context) : base(context) { }

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public BaseAdapter Adapter
        {
            get => adapter;
            set { adapter = value; reported = -1; SelectedItemPosition = value != null && value.Count > 0 ? 0 : -1; RequestLayout(); }
        }

        public int SelectedItemPosition { get; private set; } = -1;
        public object SelectedItem => adapter != null && SelectedItemPosition >= 0 && SelectedItemPosition < adapter.Count ? adapter.ItemAt(SelectedItemPosition) : null;

        public void SetSelection(int position) { SelectedItemPosition = position; RequestLayout(); }

        void RequestLayout()
        {
            if (layoutQueued) return;
            layoutQueued = true;
            UiThread.Post(LayoutPass);
        }

        void LayoutPass()
        {
            layoutQueued = false;
            if (ChildCount == 0) AddView(new TextView(Context));
            var text = (TextView)GetChildAt(0);
            text.Text = SelectedItem?.ToString();
            if (SelectedItem != null && SelectedItemPosition != reported)
            {
                reported = SelectedItemPosition;
                ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, text, reported, reported));
            }
        }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b, int a) { R = (byte)Clamp(r); G = (byte)Clamp(g); B = (byte)Clamp(b); A = (byte)Clamp(a); }
        static int Clamp(int v) => Math.Max(0, Math.Min(255, v));
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }
        public int ToArgb() => (A << 24) | (R << 16) | (G << 8) | B;
        public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }

    public class Rect
    {
        public int Left, Top, Right, Bottom;
        public void Inset(int dx, int dy) { Left += dx; Top += dy; Right -= dx; Bottom -= dy; }
        public override string ToString() => $"({Left},{Top},{Right},{Bottom})";
    }

    public class RectF
    {
        public RectF(Rect r) { Left = r.Left; Top = r.Top; Right = r.Right; Bottom = r.Bottom; }
        public float Left, Top, Right, Bottom;
        public override string ToString() => $"({Left},{Top},{Right},{Bottom})";
    }

    public static class PorterDuff
    {
        public enum Mode { SrcAtop = 9 }
    }

    public class Paint : IDisposable
    {
        public enum Style { Fill = 0, Stroke = 1 }

        public Color Color { get; set; }
        public bool AntiAlias { get; set; }
        public float StrokeWidth { get; set; }
        public Style PaintStyle { get; private set; }
        public void SetStyle(Style style) => PaintStyle = style;
        public void Dispose() { }
        public override string ToString() => $"{PaintStyle} {Color} width {StrokeWidth}";
    }

    public class Path : IDisposable
    {
        public enum Direction { Cw = 0, Ccw = 1 }

        public List<string> Figures { get; } = new List<string>();
        public void AddCircle(float x, float y, float radius, Direction dir) => Figures.Add($"circle ({x},{y}) r {radius}");
        public void Dispose() { }
        public override string ToString() => string.Join(", ", Figures);
    }

    /// <summary>Records what is drawn on it.</summary>
    public class Canvas
    {
        public List<string> Operations { get; } = new List<string>();
        public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint) => Operations.Add($"roundrect {rect} r ({rx},{ry}) {paint}");
        public void DrawPath(Path path, Paint paint) => Operations.Add($"path {path} {paint}");
        /// <summary>
        /// Returns the count of recorded operations, not the save depth that Android's Canvas.save
        /// returns.
        /// </summary>
        public int Save() { Operations.Add("save"); return Operations.Count; }
        /// <summary>
        /// Always returns true, while Android returns false when the resulting clip is empty.
        /// </summary>
        public bool ClipPath(Path path) { Operations.Add($"clip {path}"); return true; }
        public void Restore() => Operations.Add("restore");
    }

    public class Bitmap
    {
        public Bitmap(byte[] data) { Data = data; }
        public byte[] Data { get; }
    }

    public class Typeface
    {
        Typeface(string path) { Path = path; }
        public string Path { get; }

        /// <summary>Throws, as Android does, when the asset file does not exist.</summary>
        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path)
        {
            if (string.IsNullOrEmpty(path) || !System.IO.File.Exists(System.IO.Path.Combine(mgr.Root, path)))
                throw new InvalidOperationException("native typeface cannot be made: " + path);
            return new Typeface(path);
        }
    }
}
