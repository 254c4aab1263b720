// Stands in for CarouselView.FormsPlugin (CarouselView.FormsPlugin.Abstractions), without its Android
// renderer: a Forms view that holds its items and position, shows the item at Position through
// ItemTemplate, and raises PositionSelected when Position changes.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace CarouselView.FormsPlugin.Abstractions
{
    public enum IndicatorsShape { Circle, Square }

    public enum CarouselViewOrientation { Horizontal, Vertical }

    public class PositionSelectedEventArgs : EventArgs
    {
        public int NewValue { get; set; }
    }

    /// <summary>
    /// Only the item at Position is built and shown, with no swiping, so Position changes only when
    /// code or a binding sets it; the plugin's control pages through its items with a swipe and
    /// raises PositionSelected when the user does so.
    /// </summary>
    public class CarouselViewControl : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselViewControl),
                propertyChanged: (b, o, n) => ((CarouselViewControl)b).OnItemsSourceChanged(o as IEnumerable, n as IEnumerable));

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CarouselViewControl),
                propertyChanged: (b, o, n) => ((CarouselViewControl)b).ShowCurrent());

        public static readonly BindableProperty PositionProperty =
            BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselViewControl), 0, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((CarouselViewControl)b).OnPositionChanged((int)n));

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(CarouselViewControl), null, BindingMode.TwoWay);

        /// <summary>
        /// The indicator, shape, orientation and tint properties are only stored in this stub: no
        /// indicators are drawn and the layout ignores orientation, unlike the plugin's renderers.
        /// </summary>
        public static readonly BindableProperty ShowIndicatorsProperty =
            BindableProperty.Create(nameof(ShowIndicators), typeof(bool), typeof(CarouselViewControl), false);

        public static readonly BindableProperty IndicatorsShapeProperty =
            BindableProperty.Create(nameof(IndicatorsShape), typeof(IndicatorsShape), typeof(CarouselViewControl), IndicatorsShape.Circle);

        public static readonly BindableProperty OrientationProperty =
            BindableProperty.Create(nameof(Orientation), typeof(CarouselViewOrientation), typeof(CarouselViewControl), CarouselViewOrientation.Horizontal);

        public static readonly BindableProperty IndicatorsTintColorProperty =
            BindableProperty.Create(nameof(IndicatorsTintColor), typeof(Color), typeof(CarouselViewControl), Color.Silver);

        public static readonly BindableProperty CurrentPageIndicatorTintColorProperty =
            BindableProperty.Create(nameof(CurrentPageIndicatorTintColor), typeof(Color), typeof(CarouselViewControl), Color.Gray);

        public event EventHandler<PositionSelectedEventArgs> PositionSelected;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public int Position
        {
            get => (int)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public bool ShowIndicators
        {
            get => (bool)GetValue(ShowIndicatorsProperty);
            set => SetValue(ShowIndicatorsProperty, value);
        }

        public IndicatorsShape IndicatorsShape
        {
            get => (IndicatorsShape)GetValue(IndicatorsShapeProperty);
            set => SetValue(IndicatorsShapeProperty, value);
        }

        public CarouselViewOrientation Orientation
        {
            get => (CarouselViewOrientation)GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }

        public Color IndicatorsTintColor
        {
            get => (Color)GetValue(IndicatorsTintColorProperty);
            set => SetValue(IndicatorsTintColorProperty, value);
        }

        public Color CurrentPageIndicatorTintColor
        {
            get => (Color)GetValue(CurrentPageIndicatorTintColorProperty);
            set => SetValue(CurrentPageIndicatorTintColorProperty, value);
        }

        void OnItemsSourceChanged(IEnumerable oldItems, IEnumerable newItems)
        {
            if (oldItems is INotifyCollectionChanged oldObservable)
                oldObservable.CollectionChanged -= OnCollectionChanged;
            if (newItems is INotifyCollectionChanged newObservable)
                newObservable.CollectionChanged += OnCollectionChanged;
            ShowCurrent();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => ShowCurrent();

        void OnPositionChanged(int position)
        {
            ShowCurrent();
            PositionSelected?.Invoke(this, new PositionSelectedEventArgs { NewValue = position });
        }

        void ShowCurrent()
        {
            var items = ItemsSource?.Cast<object>().ToList();
            // A position outside the items shows the nearest one, as Android's pager does.
            var position = items == null ? -1 : Math.Max(0, Math.Min(Position, items.Count - 1));
            var item = items != null && position >= 0 && position < items.Count ? items[position] : null;
            SelectedItem = item;
            if (item == null || ItemTemplate == null)
            {
                Content = null;
                return;
            }
            var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
            var content = template.CreateContent();
            var view = content as View ?? (content as ViewCell)?.View;
            if (view != null)
                view.BindingContext = item;
            Content = view;
        }
    }
}
