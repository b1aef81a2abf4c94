/*
 * Renders each item of a bindable source as a view inside a replaceable layout panel and turns
 * taps into single or multiple selection. Changing the source, the template or the panel rebuilds
 * every item view through SetItems. SetItems also wraps a generic source that raises
 * collection-change notifications, so later adds, moves, removes, replaces and resets patch the
 * panel's children in place. Each item view is a ContentView whose binding context is the item.
 * Taps reach one shared command, which updates SelectedItem or SelectedItems according to
 * SelectionMode and then raises ItemTapped.
 */
using System;
using System.Linq;
using Sylenix.CS.EventArguments;
using System.Reflection;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using BraviTra.Effects;

namespace BraviTra.Controls
{
	public class ItemsControl : ContentView
	{
		public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ItemsControl), propertyChanged: ItemsSourceChanged);	
		public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(ItemsControl), null, BindingMode.TwoWay, propertyChanged: OnSelectedItemChanged);
		/// <summary>
		/// The tap command never modifies this collection; it always assigns a new array.
		/// </summary>
		public static readonly BindableProperty SelectedItemsProperty = BindableProperty.Create(nameof(SelectedItems), typeof(IEnumerable), typeof(ItemsControl), new List<object>(), BindingMode.TwoWay);
		public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ItemsControl), propertyChanged: OnItemTemplateChanged);
		public static readonly BindableProperty ItemsPanelProperty = BindableProperty.Create(nameof(ItemsPanel), typeof(Layout<View>), typeof(ItemsControl), propertyChanged: OnItemsPanelChanged);
		public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(nameof(SelectionMode), typeof(SelectionMode), typeof(ItemsControl), SelectionMode.Single);

		public event EventHandler<SelectedItemChangedEventArgs> SelectedItemChanged;
		public event EventHandler<EventArgs<object>> ItemTapped;

		protected readonly ICommand ItemTappedCommand;
		private IObservableReadOnlyCollection<object> _observableSource;
		
		public ItemsControl()
		{
			// Assigning the panel runs OnItemsPanelChanged, which sets Content and calls SetItems;
			// SetItems returns early here because ItemsSource is still null.
			ItemsPanel = new StackLayout();
			Content = ItemsPanel;
			
			// One command serves every item view, and its parameter is the tapped item.
			ItemTappedCommand = new Command<object>(
				item =>
				{
					switch (SelectionMode)
					{
						case SelectionMode.Single:
							SelectedItem = item;
							break;
						case SelectionMode.Multiple:
							// Multiple mode toggles the tapped item. With [A, B] selected, tapping
							// B gives [A] and tapping C gives [A, B, C]. A fresh array is assigned
							// each time, so the property value changes and the two-way binding
							// sees it.
							var selectedItems = SelectedItems.Cast<object>().ToArray();
							if (selectedItems.Contains(item))
							{
								SelectedItems = selectedItems.Except(new[] { item }).ToArray();
							}
							else
							{
								SelectedItems = selectedItems.Append(item).ToArray();
							}
							break;
						// None leaves the selection untouched, but ItemTapped below is still
						// raised.
						case SelectionMode.None:
							break;
					}

					ItemTapped?.Invoke(this, new EventArgs<object>(item));
				});
		}

		public IEnumerable ItemsSource
		{
			get => (IEnumerable)GetValue(ItemsSourceProperty);
			set => SetValue(ItemsSourceProperty, value);
		}

		public SelectionMode SelectionMode
		{
			get => (SelectionMode)GetValue(SelectionModeProperty);
			set => SetValue(SelectionModeProperty, value);
		}
		
		public object SelectedItem
		{
			get => GetValue(SelectedItemProperty);
			set => SetValue(SelectedItemProperty, value);
		}

		public IEnumerable SelectedItems
		{
			get => (IEnumerable)GetValue(SelectedItemsProperty);
			set => SetValue(SelectedItemsProperty, value);
		}
		
		public DataTemplate ItemTemplate
		{
			get => (DataTemplate)GetValue(ItemTemplateProperty);
			set => SetValue(ItemTemplateProperty, value);
		}

		public Layout<View> ItemsPanel
		{
			get => (Layout<View>)GetValue(ItemsPanelProperty);
			set => SetValue(ItemsPanelProperty, value);
		}

		private static void ItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var itemsControl = (ItemsControl)bindable;
			itemsControl.SetItems();
		}

		private static void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
		{
			// The comparison is by reference, so SelectedItemChanged is raised only when a
			// different object is set.
			if (newValue != oldValue)
			{
				var control = (ItemsControl)bindable;
				control.SetSelectedItem(newValue);
			}
		}

		private static void OnItemTemplateChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var itemsControl = (ItemsControl)bindable;
			itemsControl.SetItems();
		}

		private static void OnItemsPanelChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var itemsControl = (ItemsControl)bindable;
			// The new panel becomes Content before it is refilled, so the old panel is no longer
			// shown.
			itemsControl.Content = itemsControl.ItemsPanel;
			itemsControl.SetItems();
		}
		
		protected virtual void SetItems()
		{
			// Each rebuild discards all existing item views, along with their gestures or effects,
			// and creates new ones.
			ItemsPanel.Children.Clear();

			if (ItemsSource == null)
			{
				// Setting null also detaches from any previously wrapped source.
				ObservableSource = null;
				return;
			}
			
			foreach (var item in ItemsSource)
			{
				var view = GetItemView(item);
				ItemsPanel.Children.Add(view);
			}

			// Only a constructed generic type that implements INotifyCollectionChanged is wrapped.
			// For example, ObservableCollection<string> yields a wrapper built with the type
			// arguments ObservableCollection<string> and string. A non-generic notifying
			// collection or a plain list is drawn once and not tracked afterwards.
			var type = ItemsSource.GetType();
			if (type.IsConstructedGenericType && type.GetTypeInfo().ImplementedInterfaces.Contains(typeof(INotifyCollectionChanged)))
			{
				var innerType = type.GenericTypeArguments[0];
				// Reflection is used because the element type is known only at run time: the first
				// type argument is the source type itself and the second is its first generic
				// argument.
				var instance = Activator.CreateInstance(typeof(ObservableReadOnlyCollection<,>).MakeGenericType(type, innerType), ItemsSource);
				ObservableSource = (IObservableReadOnlyCollection<object>)instance;
			}
			else
			{
				ObservableSource = null;
			}
		}

		protected virtual View GetItemView(object item)
		{
			// With no template, or with template content that is not a View, the item still gets
			// an empty ContentView, so panel positions keep matching source positions.
			object content = ItemTemplate?.CreateContent();
			var layout = new ContentView 
			{ 
				BindingContext = item,
				Content = content as View ?? new ContentView()
			};

			// iOS uses a TapGestureRecognizer. Other platforms use a TouchEffect whose callback
			// runs the same command with the item captured by the closure.
			if (DeviceInfo.Platform.Equals(DevicePlatform.iOS))
			{
				var gesture = new TapGestureRecognizer { Command = ItemTappedCommand, CommandParameter = item };
				AddGesture(layout, gesture);
			}
			else
			{
				var effect = new TouchEffect(new Action<object, EventArgs>((sender, e) =>
				{
					ItemTappedCommand.Execute(item);
				}));

				AddEffect(layout, effect);
			}

			return layout;
		}

		/// <summary>
		/// Adds one recognizer instance to the view and, depth first, to every descendant reached
		/// through Layout&lt;View&gt; children. Views that are not Layout&lt;View&gt; are not
		/// descended into.
		/// </summary>
		protected void AddGesture(View view, IGestureRecognizer gesture)
		{
			view.GestureRecognizers.Add(gesture);
			
			if (view is Layout<View> layout)
			{
				foreach (View child in layout.Children)
				{
					AddGesture(child, gesture);
				}
			}
		}

		/// <summary>
		/// Uses the same traversal as AddGesture, attaching one effect instance to the view and to
		/// each Layout&lt;View&gt; descendant.
		/// </summary>
		protected void AddEffect(View view, Effect effect)
		{
			view.Effects.Add(effect);
			
			if (view is Layout<View> layout)
			{
				foreach (View child in layout.Children)
				{
					AddEffect(child, effect);
				}
			}
		}
		
		protected virtual void SetSelectedItem(object selectedItem)
		{
			// The index is passed as -1 because no position is looked up; the event is also raised
			// when the new value is null.
			SelectedItemChanged?.Invoke(this, new SelectedItemChangedEventArgs(selectedItem, -1));
		}

		/// <summary>
		/// Before attaching to the new wrapper, the setter detaches CollectionChanged from the
		/// previous one, so replacing the source leaves no handler on the old collection.
		/// </summary>
		protected IObservableReadOnlyCollection<object> ObservableSource
		{
			get => _observableSource;
			set
			{
				if (_observableSource != null)
				{
					_observableSource.CollectionChanged -= CollectionChanged;
				}

				_observableSource = value;

				if (_observableSource != null)
				{
					_observableSource.CollectionChanged += CollectionChanged;
				}
			}
		}

		private void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					// New views are inserted at consecutive panel positions starting at
					// NewStartingIndex. For example, two items added at index 3 land at positions
					// 3 and 4.
					int i = e.NewStartingIndex;
					foreach (object newItem in e.NewItems)
					{
						View view = GetItemView(newItem);
						ItemsPanel.Children.Insert(i++, view);
					}
					break;
				case NotifyCollectionChangedAction.Move:
					// The item is read from the wrapper at its new position. Its old view is
					// removed and a newly built view is inserted, so the item gets a fresh view
					// rather than a reused one.
					object fromItem = ObservableSource[e.NewStartingIndex];
					ItemsPanel.Children.RemoveAt(e.OldStartingIndex);
					View fromView = GetItemView(fromItem);
					ItemsPanel.Children.Insert(e.NewStartingIndex, fromView);
					break;
				case NotifyCollectionChangedAction.Remove:
					// Drops the view at the removed item's old position.
					ItemsPanel.Children.RemoveAt(e.OldStartingIndex);
					break;
				case NotifyCollectionChangedAction.Replace:
					// The old view is discarded, and a new one is built from the wrapper's item at
					// the new index.
					ItemsPanel.Children.RemoveAt(e.OldStartingIndex);
					object replaceWith = ObservableSource[e.NewStartingIndex];
					View replaceView = GetItemView(replaceWith);
					ItemsPanel.Children.Insert(e.NewStartingIndex, replaceView);
					break;
				case NotifyCollectionChangedAction.Reset:
					// Reset rebuilds from ItemsSource in the same way as SetItems but keeps the
					// current wrapper subscription.
					ItemsPanel.Children.Clear();
					foreach (var item in ItemsSource)
					{
						View view = GetItemView(item);
						ItemsPanel.Children.Add(view);
					}
					break;
			}
		}
	}
}
