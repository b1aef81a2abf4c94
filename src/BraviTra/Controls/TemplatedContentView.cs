/*
 * Shows a single data item through a template that is picked at run time. Setting the item, the
 * template or the selector runs the same rebuild, so each change creates a fresh view from the
 * template and replaces whatever view was shown before.
 */
using Xamarin.Forms;

namespace BraviTra.Controls
{
    public class TemplatedContentView : ContentView
    {
        /// <summary>
        /// All three properties share one change handler, so the shown view reflects their current
        /// values whichever of them is set last.
        /// </summary>
        public static readonly BindableProperty ItemProperty =
            BindableProperty.Create(nameof(Item), typeof(object), typeof(TemplatedContentView),
                propertyChanged: OnItemOrTemplateChanged);

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(TemplatedContentView),
                propertyChanged: OnItemOrTemplateChanged);

        public static readonly BindableProperty ItemTemplateSelectorProperty =
            BindableProperty.Create(nameof(ItemTemplateSelector), typeof(DataTemplateSelector), typeof(TemplatedContentView),
                propertyChanged: OnItemOrTemplateChanged);

        public object Item
        {
            get => GetValue(ItemProperty);
            set => SetValue(ItemProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        /// <summary>
        /// Selector that returns a <see cref="DataTemplate"/> for an item.
        /// Takes precedence over <see cref="ItemTemplate"/> when it returns a template.
        /// </summary>
        public DataTemplateSelector ItemTemplateSelector
        {
            get => (DataTemplateSelector)GetValue(ItemTemplateSelectorProperty);
            set => SetValue(ItemTemplateSelectorProperty, value);
        }

        private static void OnItemOrTemplateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((TemplatedContentView)bindable).UpdateContent();
        }

        private void UpdateContent()
        {
            object item = this.Item;

            // A null item empties the view even when a template or selector is set.
            if (item is null)
            {
                this.Content = null;
                return;
            }

            // With no selector, or a selector that returns null, this falls back to ItemTemplate.
            var template = this.ItemTemplateSelector?.SelectTemplate(item, this)
                        ?? this.ItemTemplate;

            if (template is null)
            {
                this.Content = null;
                return;
            }

            // A template whose root is not a View, such as a ViewCell, leaves the content empty
            // rather than throwing.
            if (template.CreateContent() is View view)
            {
                // Giving the view the item as its own binding context keeps it from inheriting
                // this control's binding context once it becomes Content.
                view.BindingContext = item;
                this.Content = view;
            }
            else
            {
                this.Content = null;
            }
        }
    }
}
