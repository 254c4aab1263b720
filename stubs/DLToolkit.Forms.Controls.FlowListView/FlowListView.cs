// Stands in for DLToolkit.Forms.Controls.FlowListView (FlowListView): a Forms ListView that lays the
// FlowItemsSource out in rows of FlowColumnCount columns, each cell made from FlowColumnTemplate,
// and raises FlowItemTapped with the item tapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace DLToolkit.Forms.Controls
{
    public class FlowListView : ListView
    {
        /// <summary>
        /// Rows are rebuilt only when this property is replaced or FlowColumnCount changes; adding
        /// to or removing from an observable collection set here does not update the rows, whereas
        /// the library's FlowListView follows such collection changes.
        /// </summary>
        public static readonly BindableProperty FlowItemsSourceProperty =
            BindableProperty.Create(nameof(FlowItemsSource), typeof(IList), typeof(FlowListView),
                propertyChanged: (b, o, n) => ((FlowListView)b).BuildRows());

        public static readonly BindableProperty FlowColumnCountProperty =
            BindableProperty.Create(nameof(FlowColumnCount), typeof(int), typeof(FlowListView), 1,
                propertyChanged: (b, o, n) => ((FlowListView)b).BuildRows());

        public static readonly BindableProperty FlowColumnTemplateProperty =
            BindableProperty.Create(nameof(FlowColumnTemplate), typeof(DataTemplate), typeof(FlowListView));

        public event EventHandler<ItemTappedEventArgs> FlowItemTapped;

        public static void Init()
        {
        }

        public FlowListView()
        {
            ItemTemplate = new DataTemplate(() => new FlowRowCell(this));
        }

        public IList FlowItemsSource
        {
            get => (IList)GetValue(FlowItemsSourceProperty);
            set => SetValue(FlowItemsSourceProperty, value);
        }

        public int FlowColumnCount
        {
            get => (int)GetValue(FlowColumnCountProperty);
            set => SetValue(FlowColumnCountProperty, value);
        }

        public DataTemplate FlowColumnTemplate
        {
            get => (DataTemplate)GetValue(FlowColumnTemplateProperty);
            set => SetValue(FlowColumnTemplateProperty, value);
        }

        void BuildRows()
        {
            var columns = Math.Max(1, FlowColumnCount);
            var items = FlowItemsSource?.Cast<object>().ToList() ?? new List<object>();
            var rows = new List<List<object>>();
            for (int i = 0; i < items.Count; i += columns)
                rows.Add(items.Skip(i).Take(columns).ToList());
            ItemsSource = rows;
        }

        internal void RaiseFlowItemTapped(object row, object item) =>
            FlowItemTapped?.Invoke(this, new ItemTappedEventArgs(row, item, FlowItemsSource?.IndexOf(item) ?? -1));

        class FlowRowCell : ViewCell
        {
            readonly FlowListView owner;

            public FlowRowCell(FlowListView owner) { this.owner = owner; }

            protected override void OnBindingContextChanged()
            {
                base.OnBindingContextChanged();
                var row = BindingContext as IList<object>;
                if (row == null)
                    return;
                var grid = new Grid { ColumnSpacing = 0 };
                var columns = Math.Max(1, owner.FlowColumnCount);
                for (int c = 0; c < columns; c++)
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                for (int c = 0; c < row.Count; c++)
                {
                    var item = row[c];
                    var template = owner.FlowColumnTemplate is DataTemplateSelector selector
                        ? selector.SelectTemplate(item, owner) : owner.FlowColumnTemplate;
                    var content = template?.CreateContent();
                    var view = content as View ?? (content as ViewCell)?.View ?? new Label { Text = item?.ToString() };
                    view.BindingContext = item;
                    var tap = new TapGestureRecognizer();
                    tap.Tapped += (s, e) => owner.RaiseFlowItemTapped(row, item);
                    view.GestureRecognizers.Add(tap);
                    Grid.SetColumn(view, c);
                    grid.Children.Add(view);
                }
                View = grid;
            }
        }
    }
}
