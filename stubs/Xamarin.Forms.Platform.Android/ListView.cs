// Stand-in for Xamarin.Forms.Platform.Android's list view and cell renderers: a list view's
// native control holds one row view per cell (group headers included) from the registered cell
// renderer, and a click on a row tells the list view which row was tapped.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms.Internals;
using AContext = Android.Content.Context;
using AListView = Android.Widget.ListView;
using ATextView = Android.Widget.TextView;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;
using Phone = StandIn.Phone;

namespace Xamarin.Forms.Platform.Android
{
    public class CellRenderer : IRegisterable
    {
        static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer", typeof(CellRenderer), typeof(Cell), null);
        static readonly BindableProperty RowViewProperty = BindableProperty.CreateAttached("RowView", typeof(AView), typeof(Cell), null);

        protected Cell Cell { get; set; }

        /// <summary>The cell's native view; from now on the cell's property changes reach OnCellPropertyChanged.</summary>
        public AView GetCell(Cell item, AView convertView, AViewGroup parent, AContext context)
        {
            if (Cell != null)
            {
                Cell.PropertyChanged -= OnPropertyChanged;
            }
            Cell = item;
            item.SetValue(RendererProperty, this);
            AView view = GetCellCore(item, convertView, parent, context);
            item.PropertyChanged += OnPropertyChanged;
            item.SendAppearing();
            return view;
        }

        /// <summary>
        /// convertView is ignored, so every call builds a new layout of plain text views. Forms'
        /// text, switch and entry cell renderers reuse a convertView of their own kind, and they
        /// show a real switch or entry field rather than only the label.
        /// </summary>
        protected virtual AView GetCellCore(Cell item, AView convertView, AViewGroup parent, AContext context)
        {
            var view = new global::Android.Widget.LinearLayout(context);
            switch (item)
            {
                case TextCell text:
                    view.AddView(new ATextView(context) { Text = text.Text });
                    if (!string.IsNullOrEmpty(text.Detail))
                    {
                        view.AddView(new ATextView(context) { Text = text.Detail });
                    }
                    break;
                case SwitchCell switchCell:
                    view.AddView(new ATextView(context) { Text = switchCell.Text });
                    break;
                case EntryCell entry:
                    view.AddView(new ATextView(context) { Text = entry.Label });
                    break;
            }
            return view;
        }

        protected virtual void OnCellPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
        }

        void OnPropertyChanged(object sender, PropertyChangedEventArgs e) => OnCellPropertyChanged(sender, e);

        internal void Release()
        {
            if (Cell != null)
            {
                Cell.PropertyChanged -= OnPropertyChanged;
                Cell.SendDisappearing();
            }
        }

        internal static CellRenderer GetRenderer(Cell cell) => (CellRenderer)cell.GetValue(RendererProperty);

        internal static AView GetRowView(Cell cell) => (AView)cell.GetValue(RowViewProperty);

        internal static void SetRowView(Cell cell, AView view) => cell.SetValue(RowViewProperty, view);
    }

    public class ViewCellRenderer : CellRenderer
    {
        protected override AView GetCellCore(Cell item, AView convertView, AViewGroup parent, AContext context)
        {
            var container = new ViewCellContainer(context);
            View view = ((ViewCell)item).View;
            if (view != null)
            {
                IVisualElementRenderer renderer = Platform.GetRenderer(view) ?? Platform.CreateRenderer(view, context);
                container.SetContent(view, renderer);
            }
            return container;
        }

        /// <summary>Holds the renderer of a view cell's view, and lays the view out at the row's size.</summary>
        sealed class ViewCellContainer : global::Android.Widget.FrameLayout
        {
            View view;

            public ViewCellContainer(AContext context) : base(context)
            {
            }

            public void SetContent(View view, IVisualElementRenderer renderer)
            {
                this.view = view;
                if (renderer.View.Parent is AViewGroup old)
                {
                    old.RemoveView(renderer.View);
                }
                AddView(renderer.View);
            }

            protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
            {
                view?.Layout(new Rectangle(0, 0, (right - left) / Phone.Density, (bottom - top) / Phone.Density));
            }
        }
    }

    public class ListViewRenderer : ViewRenderer<ListView, AListView>
    {
        sealed class Row
        {
            public Cell Cell;
            public int Group;
            public int Index;
            public bool IsHeader;
            public AView View;
            public CellRenderer Renderer;
        }

        /// <summary>
        /// Set on the cell of the selected row (and cleared on the one before), as Forms' list
        /// adapter does, so a cell renderer sees "IsSelected" change.
        /// </summary>
        static readonly BindableProperty IsSelectedProperty = BindableProperty.CreateAttached("IsSelected", typeof(bool), typeof(Cell), false);

        readonly List<Row> rows = new List<Row>();
        Cell selected;

        public ListViewRenderer(AContext context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement != null)
            {
                e.OldElement.TemplatedItems.CollectionChanged -= OnItemsChanged;
                e.OldElement.TemplatedItems.GroupedCollectionChanged -= OnItemsChanged;
            }
            if (e.NewElement == null)
            {
                return;
            }
            if (Control == null)
            {
                var list = new AListView(Context);
                list.ItemClick += OnItemClick;
                SetNativeControl(list);
            }
            e.NewElement.TemplatedItems.CollectionChanged += OnItemsChanged;
            e.NewElement.TemplatedItems.GroupedCollectionChanged += OnItemsChanged;
            UpdateRows();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Here only these three properties rebuild the rows, and a cleared selection unmarks
            // the cell. Forms' renderer also follows the header, footer, separator and
            // pull-to-refresh properties, which this stub ignores.
            if (e.PropertyName == ListView.IsGroupingEnabledProperty.PropertyName || e.PropertyName == ListView.RowHeightProperty.PropertyName
                || e.PropertyName == ListView.HasUnevenRowsProperty.PropertyName)
            {
                UpdateRows();
            }
            else if (e.PropertyName == ListView.SelectedItemProperty.PropertyName && Element.SelectedItem == null)
            {
                Select(null);
            }
        }

        void Select(Cell cell)
        {
            selected?.SetValue(IsSelectedProperty, false);
            selected = cell;
            cell?.SetValue(IsSelectedProperty, true);
        }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => UpdateRows();

        /// <summary>One row per cell (each group's header first); rows of cells still there keep their views.</summary>
        void UpdateRows()
        {
            var old = rows.ToDictionary(r => r.Cell);
            rows.Clear();
            // Rows are added straight into the list as child views, with no adapter. Forms fills
            // the native list through an adapter that hands out row views as the list asks for
            // them.
            Control.RemoveAllViews();
            TemplatedItemsList<ItemsView<Cell>, Cell> items = Element.TemplatedItems;
            if (Element.IsGroupingEnabled)
            {
                var groups = (ITemplatedItemsList<Cell>)items;
                for (int g = 0; g < items.Count; g++)
                {
                    var group = (TemplatedItemsList<ItemsView<Cell>, Cell>)groups.GetGroup(g);
                    if (group.HeaderContent != null)
                    {
                        rows.Add(new Row { Cell = group.HeaderContent, Group = g, Index = -1, IsHeader = true });
                    }
                    for (int i = 0; i < group.Count; i++)
                    {
                        rows.Add(new Row { Cell = group[i], Group = g, Index = i });
                    }
                }
            }
            else
            {
                for (int i = 0; i < items.Count; i++)
                {
                    rows.Add(new Row { Cell = items[i], Index = i });
                }
            }
            foreach (Row row in rows)
            {
                if (old.TryGetValue(row.Cell, out Row kept))
                {
                    row.View = kept.View;
                    row.Renderer = kept.Renderer;
                    old.Remove(row.Cell);
                }
                else
                {
                    // When no renderer is registered for a cell, a plain CellRenderer is used, so
                    // a cell type it does not handle gets an empty row view.
                    row.Renderer = Registrar.Registered.GetHandlerForObject<CellRenderer>(row.Cell) ?? new CellRenderer();
                    var container = new RowView(Context, Control, row.IsHeader);
                    container.AddView(row.Renderer.GetCell(row.Cell, null, Control, Context));
                    row.View = container;
                    CellRenderer.SetRowView(row.Cell, container);
                }
                Control.AddView(row.View);
            }
            foreach (Row gone in old.Values)
            {
                gone.Renderer.Release();
                CellRenderer.SetRowView(gone.Cell, null);
            }
            LayoutRows();
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);
            LayoutRows();
        }

        /// <summary>Rows one below the other, at the cell's height, the list's row height or the height their content asks for.</summary>
        void LayoutRows()
        {
            double width = Element?.Width ?? 0;
            if (width <= 0)
            {
                return;
            }
            int y = 0;
            foreach (Row row in rows)
            {
                double height = RowHeight(row.Cell, width);
                int h = (int)Math.Round(height * Phone.Density);
                row.View.Layout(0, y, Control.Width, y + h);
                y += h;
            }
        }

        double RowHeight(Cell cell, double width)
        {
            if (cell.Height > 0)
            {
                return cell.Height;
            }
            if (!Element.HasUnevenRows && Element.RowHeight > 0)
            {
                return Element.RowHeight;
            }
            if (cell is ViewCell viewCell && viewCell.View != null)
            {
                return Math.Max(1, viewCell.View.Measure(width, double.PositiveInfinity, MeasureFlags.IncludeMargins).Request.Height);
            }
            return cell is TextCell text && !string.IsNullOrEmpty(text.Detail) ? 64 : 48;
        }

        void OnItemClick(object sender, global::Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            if (e.Position < 0 || e.Position >= rows.Count || Element == null)
            {
                return;
            }
            Row row = rows[e.Position];
            if (row.IsHeader || !row.Cell.IsEnabled)
            {
                return;
            }
            if (Element.SelectionMode != ListViewSelectionMode.None)
            {
                Select(row.Cell);
            }
            if (Element.IsGroupingEnabled)
            {
                Element.NotifyRowTapped(row.Group, row.Index, row.Cell);
            }
            else
            {
                Element.NotifyRowTapped(row.Index, row.Cell);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (Row row in rows)
                {
                    row.Renderer.Release();
                    CellRenderer.SetRowView(row.Cell, null);
                }
                rows.Clear();
                if (Element != null)
                {
                    Element.TemplatedItems.CollectionChanged -= OnItemsChanged;
                    Element.TemplatedItems.GroupedCollectionChanged -= OnItemsChanged;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>A row of the list: touching it clicks its item (headers are not clickable).</summary>
        sealed class RowView : global::Android.Widget.FrameLayout
        {
            readonly AListView list;

            public RowView(AContext context, AListView list, bool isHeader) : base(context)
            {
                this.list = list;
                Clickable = !isHeader;
            }

            public override bool PerformClick()
            {
                base.PerformClick();
                return list.PerformItemClick(this, list.IndexOfChild(this), list.IndexOfChild(this));
            }

            protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
            {
                for (int i = 0; i < ChildCount; i++)
                {
                    GetChildAt(i).Layout(0, 0, right - left, bottom - top);
                }
            }
        }
    }
}
