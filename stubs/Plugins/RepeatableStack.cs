// Stands in for AiForms.Layouts (RepeatableStack): a Forms StackLayout that makes one child from
// ItemTemplate for each item of ItemsSource.
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace AiForms.Layouts
{
    public class RepeatableStack : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(RepeatableStack),
                propertyChanged: (b, o, n) => ((RepeatableStack)b).OnItemsSourceChanged(o as IEnumerable, n as IEnumerable));

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(RepeatableStack),
                propertyChanged: (b, o, n) => ((RepeatableStack)b).BuildChildren());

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

        void OnItemsSourceChanged(IEnumerable oldItems, IEnumerable newItems)
        {
            if (oldItems is INotifyCollectionChanged oldObservable)
                oldObservable.CollectionChanged -= OnCollectionChanged;
            if (newItems is INotifyCollectionChanged newObservable)
                newObservable.CollectionChanged += OnCollectionChanged;
            BuildChildren();
        }

        /// <summary>
        /// Any change, even one added item, rebuilds every child here; AiForms.Layouts updates only
        /// the affected children.
        /// </summary>
        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => BuildChildren();

        void BuildChildren()
        {
            Children.Clear();
            if (ItemsSource == null || ItemTemplate == null)
                return;
            foreach (var item in ItemsSource)
            {
                var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
                var content = template.CreateContent();
                var view = content as View ?? (content as ViewCell)?.View;
                if (view == null)
                    continue;
                view.BindingContext = item;
                Children.Add(view);
            }
        }
    }
}
