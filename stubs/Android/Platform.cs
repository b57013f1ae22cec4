// Stand-in for Xamarin.Forms.Platform.Android: FormsAppCompatActivity, the renderer base classes
// the head derives from, ColorExtensions and Platform, which renders the page shown: for every
// element it makes the registered renderer (else a plain DefaultRenderer), gives it the element
// (OnElementChanged) and forwards property changes (OnElementPropertyChanged); list rows go
// through the cell's renderer (GetCell -> GetCellCore) with the previous view of that row.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Android.App;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using SyraLix.Stubs.Droid;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;
using AContext = Android.Content.Context;
using AColor = Android.Graphics.Color;
using ATextView = Android.Widget.TextView;
using AButton = Android.Widget.Button;
using AEditText = Android.Widget.EditText;
using ASwitch = Android.Widget.Switch;
using AImageView = Android.Widget.ImageView;
using ABundle = Android.OS.Bundle;

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public static class ColorExtensions
    {
        public static AColor ToAndroid(this Color color) =>
            new AColor((int)(color.R * 255), (int)(color.G * 255), (int)(color.B * 255), (int)(color.A * 255));
    }

    public class FormsAppCompatActivity : Activity
    {
        Application application;

        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        protected override void OnCreate(ABundle savedInstanceState) => base.OnCreate(savedInstanceState);

        /// <summary>Makes the app current, starts it (OnStart) and shows its pages.</summary>
        protected void LoadApplication(Application application)
        {
            this.application = application;
            Application.Current = application;
            AndroidDevice.FormsApplication = application;
            var start = typeof(Application).GetMethod("SendStart", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            start.Invoke(application, null);
            Platform.Attach(application);
        }

        /// <summary>The top modal page, else the main page, handles back; unhandled, the activity
        /// finishes.</summary>
        public override void OnBackPressed()
        {
            var main = application?.MainPage;
            var modal = main?.Navigation.ModalStack.LastOrDefault();
            if (modal != null)
            {
                if (!modal.SendBackButtonPressed()) main.Navigation.PopModalAsync();
                return;
            }
            if (main == null || !main.SendBackButtonPressed()) base.OnBackPressed();
        }
    }

    public interface IVisualElementRenderer : IRegisterable
    {
        VisualElement Element { get; }
        AViewGroup ViewGroup { get; }
        AView View { get; }
        void SetElement(VisualElement element);
    }

    public abstract class VisualElementRenderer<TElement> : AViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer() : base(Forms.Context) { }

        public TElement Element { get; private set; }
        VisualElement IVisualElementRenderer.Element => Element;
        public AViewGroup ViewGroup => this;
        public AView View => this;

        public event EventHandler<ElementChangedEventArgs<TElement>> ElementChanged;

        public void SetElement(TElement element)
        {
            var old = Element;
            if (old != null) old.PropertyChanged -= Forward;
            Element = element;
            if (element != null) element.PropertyChanged += Forward;
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
        }

        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);
        void Forward(object sender, PropertyChangedEventArgs e) => OnElementPropertyChanged(sender, e);

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) => ElementChanged?.Invoke(this, e);
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
        /// <summary>
        /// Lays out nothing and leaves child views unpositioned, unlike Xamarin.Forms, whose
        /// renderers place their children here; in this stub a view's size comes only from
        /// View.Layout, called in NewRenderer from the element's Width and Height.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b) { }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Element != null) Element.PropertyChanged -= Forward;
            base.Dispose(disposing);
        }
    }

    /// <summary>The renderer of an element that has no registered one.</summary>
    public sealed class DefaultRenderer : VisualElementRenderer<VisualElement> { }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null) RemoveView(Control);
            Control = control;
            if (control != null) AddView(control);
        }
    }

    public class ViewRenderer : ViewRenderer<View, AView> { }

    public class BoxRenderer : VisualElementRenderer<BoxView> { }

    public class ButtonRenderer : ViewRenderer<Button, AButton>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null) return;
            if (Control == null) SetNativeControl(new AButton(Context));
            Control.Text = Element.Text;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the Text property is mirrored onto the native button; the Xamarin.Forms
            // renderer also follows colors, font, border and the other Button properties.
            if (e.PropertyName == Button.TextProperty.PropertyName && Control != null) Control.Text = Element.Text;
        }
    }

    public class LabelRenderer : ViewRenderer<Label, ATextView>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null) return;
            if (Control == null) SetNativeControl(new ATextView(Context));
            Control.Text = Element.Text;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the Text property is mirrored onto the TextView; the Xamarin.Forms renderer
            // also follows text color, font, alignment, formatted text and more.
            if (e.PropertyName == Label.TextProperty.PropertyName && Control != null) Control.Text = Element.Text;
        }
    }

    public class ImageRenderer : ViewRenderer<Image, AImageView>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            base.OnElementChanged(e);
            // Only an empty ImageView is made; the image Source is never loaded, unlike
            // Xamarin.Forms, which loads it into the control.
            if (e.NewElement != null && Control == null) SetNativeControl(new AImageView(Context));
        }

        /// <summary>
        /// Ignores every property change, so a new Source or Aspect never reaches the ImageView,
        /// unlike the Xamarin.Forms renderer.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
    }

    public class SwitchRenderer : ViewRenderer<Switch, ASwitch>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Switch> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null) return;
            if (Control == null) SetNativeControl(new ASwitch(Context));
            Control.Checked = Element.IsToggled;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Switch.IsToggledProperty.PropertyName && Control != null) Control.Checked = Element.IsToggled;
        }
    }

    public class DatePickerRenderer : ViewRenderer<DatePicker, AEditText>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null) return;
            if (Control == null) SetNativeControl(new AEditText(Context));
            Control.Text = Element.Date.ToString(Element.Format);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Control != null && (e.PropertyName == DatePicker.DateProperty.PropertyName || e.PropertyName == DatePicker.FormatProperty.PropertyName))
                Control.Text = Element.Date.ToString(Element.Format);
        }
    }

    /// <summary>The native view of a list row: the cell it shows and its views.</summary>
    public sealed class CellView : AViewGroup
    {
        public CellView(AContext context, Cell cell) : base(context) { Cell = cell; }
        public Cell Cell { get; }
        protected override void OnLayout(bool changed, int l, int t, int r, int b) { }
    }

    public class CellRenderer : IRegisterable
    {
        public AView GetCell(Cell item, AView convertView, AViewGroup parent, AContext context) => GetCellCore(item, convertView, parent, context);
        protected virtual AView GetCellCore(Cell item, AView convertView, AViewGroup parent, AContext context) => new CellView(context, item);
    }

    public class ViewCellRenderer : CellRenderer
    {
        /// <summary>A new row view holding the renderers of the cell's view.</summary>
        protected override AView GetCellCore(Cell item, AView convertView, AViewGroup parent, AContext context)
        {
            // Ignores convertView and builds a new row view with new renderers on every call,
            // unlike Xamarin.Forms, whose ViewCellRenderer reuses the recycled row's container
            // when it can.
            var row = new CellView(context, item);
            var view = ((ViewCell)item).View;
            if (view != null) row.AddView(Platform.CreateRenderer(view).View);
            return row;
        }
    }

    /// <summary>A row of a list as rendered: its position, the list's cell for it, the cell the
    /// row view shows (a cell renderer may make its own), and the row view.</summary>
    public sealed class ListRow
    {
        internal ListRow(int position, Cell cell, AView view) { Position = position; Cell = cell; View = view; }
        public int Position { get; }
        public Cell Cell { get; }
        public AView View { get; }
        public Cell DisplayedCell => (View as CellView)?.Cell ?? Cell;
    }

    public static class Platform
    {
        sealed class Rows : AViewGroup
        {
            public Rows(AContext c) : base(c) { }
            protected override void OnLayout(bool changed, int l, int t, int r, int b) { }
            public bool Dirty = true;
            public List<ListRow> List = new List<ListRow>();
            public List<IVisualElementRenderer> Renderers = new List<IVisualElementRenderer>();
            public readonly Dictionary<Type, CellRenderer> CellRenderers = new Dictionary<Type, CellRenderer>();
        }

        static readonly object subscriber = new object();
        static readonly Dictionary<Element, IVisualElementRenderer> live = new Dictionary<Element, IVisualElementRenderer>();
        static readonly List<IVisualElementRenderer> created = new List<IVisualElementRenderer>();
        static readonly Dictionary<ListView, Rows> lists = new Dictionary<ListView, Rows>();
        static readonly HashSet<Page> watched = new HashSet<Page>();
        static List<IVisualElementRenderer> visible = new List<IVisualElementRenderer>();
        static List<Page> visiblePages = new List<Page>();
        static List<IVisualElementRenderer> collector;
        static Application app;
        static int syncQueued;

        /// <summary>Every registered renderer made so far (not the DefaultRenderers).</summary>
        public static IReadOnlyList<IVisualElementRenderer> Renderers => created.Where(r => !(r is DefaultRenderer)).ToList();
        /// <summary>The registered renderers of the pages shown (list rows included).</summary>
        public static IReadOnlyList<IVisualElementRenderer> VisibleRenderers => visible.Where(r => !(r is DefaultRenderer)).ToList();
        /// <summary>The pages shown, outermost first.</summary>
        public static IReadOnlyList<Page> VisiblePages => visiblePages.ToList();

        public static IVisualElementRenderer GetRenderer(VisualElement element) =>
            live.TryGetValue(element, out var r) ? r : created.LastOrDefault(c => c.Element == element);

        /// <summary>The rows of a list on the pages shown, as last rendered.</summary>
        public static IReadOnlyList<ListRow> GetRows(ListView list) => UiThread.Invoke(() => lists.TryGetValue(list, out var rows) ? rows.List.ToList() : new List<ListRow>());

        /// <summary>A new renderer for the element and, inside it, for its children.</summary>
        public static IVisualElementRenderer CreateRenderer(VisualElement element)
        {
            var renderer = NewRenderer(element);
            foreach (var child in Children(element)) renderer.ViewGroup.AddView(CreateRenderer(child).View);
            return renderer;
        }

        static IVisualElementRenderer NewRenderer(VisualElement element)
        {
            var type = Registrar.Registered.GetHandlerType(element.GetType());
            var renderer = type != null && typeof(IVisualElementRenderer).IsAssignableFrom(type)
                ? (IVisualElementRenderer)Activator.CreateInstance(type) : new DefaultRenderer();
            element.IsPlatformEnabled = true;
            renderer.SetElement(element);
            if (element.Width > 0) renderer.View.Layout((int)element.Width, (int)element.Height);
            renderer.View.Invalidate();
            created.Add(renderer);
            collector?.Add(renderer);
            return renderer;
        }

        static IEnumerable<VisualElement> Children(VisualElement element)
        {
            if (element is ILayoutController layout) return layout.Children.OfType<VisualElement>();
            if (element is Page) return ((IElementController)element).LogicalChildren.OfType<VisualElement>();
            return Enumerable.Empty<VisualElement>();
        }

        internal static void Attach(Application application)
        {
            app = application;
            app.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(Application.MainPage)) RequestSync(); };
            app.DescendantAdded += (s, e) => RequestSync();
            app.DescendantRemoved += (s, e) => RequestSync();
            app.ModalPushed += (s, e) => RequestSync();
            app.ModalPopped += (s, e) => RequestSync();
            RequestSync();
        }

        /// <summary>Renders soon: after the work queued on the UI thread.</summary>
        public static void RequestSync()
        {
            if (System.Threading.Interlocked.Exchange(ref syncQueued, 1) == 0) UiThread.Post(SyncNow);
        }

        /// <summary>Renders the pages shown now (on the UI thread; waits for it).</summary>
        public static void Sync() => UiThread.Invoke(SyncNow);

        static void SyncNow()
        {
            System.Threading.Interlocked.Exchange(ref syncQueued, 0);
            var main = app?.MainPage;
            var newVisible = new List<IVisualElementRenderer>();
            var newPages = new List<Page>();
            if (main != null) Walk(main.Navigation.ModalStack.LastOrDefault() ?? main, null, newVisible, newPages);
            visible = newVisible;
            foreach (var gone in visiblePages.Except(newPages).Reverse()) gone.SendDisappearing();
            visiblePages = newPages;
            foreach (var page in newPages) page.SendAppearing();
        }

        static void Walk(VisualElement element, AViewGroup parent, List<IVisualElementRenderer> seen, List<Page> pages)
        {
            if (!live.TryGetValue(element, out var renderer)) live[element] = renderer = NewRenderer(element);
            seen.Add(renderer);
            if (parent != null && renderer.View.Parent != parent) parent.AddView(renderer.View);
            if (element is Page page)
            {
                pages.Add(page);
                if (watched.Add(page)) page.PropertyChanged += (s, e) => { if (e.PropertyName == "CurrentPage" || e.PropertyName == "Detail" || e.PropertyName == "Flyout") RequestSync(); };
                IEnumerable<Page> shown = page is FlyoutPage f ? new[] { f.Flyout, f.Detail }
                    : page is IPageContainer<Page> container ? new[] { container.CurrentPage } : null;
                if (shown != null)
                {
                    foreach (var p in shown.Where(p => p != null)) Walk(p, renderer.ViewGroup, seen, pages);
                    return;
                }
            }
            foreach (var child in Children(element)) Walk(child, renderer.ViewGroup, seen, pages);
            if (element is ListView list) RenderRows(list, renderer.ViewGroup, seen);
        }

        static void RenderRows(ListView list, AViewGroup parent, List<IVisualElementRenderer> seen)
        {
            if (!lists.TryGetValue(list, out var rows))
            {
                lists[list] = rows = new Rows(Forms.Context);
                void Dirty() { rows.Dirty = true; RequestSync(); }
                list.PropertyChanged += (s, e) => { if (e.PropertyName == ListView.ItemsSourceProperty.PropertyName || e.PropertyName == ListView.ItemTemplateProperty.PropertyName || e.PropertyName == ListView.IsGroupingEnabledProperty.PropertyName) Dirty(); };
                list.TemplatedItems.CollectionChanged += (s, e) => Dirty();
                list.TemplatedItems.GroupedCollectionChanged += (s, e) => Dirty();
            }
            if (rows.Parent != parent) parent.AddView(rows);
            if (rows.Dirty)
            {
                rows.Dirty = false;
                var old = rows.List;
                rows.List = new List<ListRow>();
                rows.RemoveAllViews();
                collector = rows.Renderers = new List<IVisualElementRenderer>();
                try
                {
                    int position = 0;
                    foreach (var cell in Cells(list))
                    {
                        var handler = Registrar.Registered.GetHandlerType(cell.GetType());
                        if (handler == null || !typeof(CellRenderer).IsAssignableFrom(handler)) handler = cell is ViewCell ? typeof(ViewCellRenderer) : typeof(CellRenderer);
                        if (!rows.CellRenderers.TryGetValue(handler, out var cellRenderer)) rows.CellRenderers[handler] = cellRenderer = (CellRenderer)Activator.CreateInstance(handler);
                        var convertView = position < old.Count ? old[position].View : null;
                        var view = cellRenderer.GetCell(cell, convertView, rows, Forms.Context);
                        rows.List.Add(new ListRow(position, cell, view));
                        if (view.Parent != rows) rows.AddView(view);
                        position++;
                    }
                }
                finally { collector = null; }
            }
            seen.AddRange(rows.Renderers);
        }

        static IEnumerable<Cell> Cells(ListView list)
        {
            var items = (ITemplatedItemsList<Cell>)list.TemplatedItems;
            if (!list.IsGroupingEnabled) return items.ToList();
            var cells = new List<Cell>();
            for (int g = 0; g < items.Count; g++)
            {
                var group = items.GetGroup(g);
                if (group.HeaderContent != null) cells.Add(group.HeaderContent);
                cells.AddRange(group);
            }
            return cells;
        }

        internal static void SubscribeDialogs()
        {
            // Alerts, action sheets and prompts are queued on AndroidDevice rather than shown as
            // Android dialogs, so the awaited result stays pending until a button is chosen there.
            // For an alert, choosing Accept gives true and any other choice gives false.
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (page, a) =>
                AndroidDevice.AddDialog(new PendingDialog("alert", a.Title, a.Message, new[] { a.Accept, a.Cancel }, a.Cancel, b => a.SetResult(a.Accept != null && b == a.Accept))));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (page, a) =>
                AndroidDevice.AddDialog(new PendingDialog("actionsheet", a.Title, null, new[] { a.Destruction }.Concat(a.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { a.Cancel }), a.Cancel, b => a.SetResult(b))));
            MessagingCenter.Subscribe<Page, PromptArguments>(subscriber, Page.PromptSignalName, (page, a) =>
                AndroidDevice.AddDialog(new PendingDialog("prompt", a.Title, a.Message, new[] { a.Accept, a.Cancel }, null, t => a.SetResult(t))));
        }
    }
}

namespace Xamarin.Forms.Maps.Android
{
    using global::Android.Gms.Maps;
    using Xamarin.Forms.Platform.Android;

    /// <summary>Its Control is a MapView.</summary>
    public class MapRenderer : ViewRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<View> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null) SetNativeControl(new MapView(Context));
        }
    }
}
