namespace Xamarin.Forms
{
	public static class ElementExtensions
	{
		/// <summary>
		///     Find parent element of the specified type (e.g. <see cref="TabbedPage" />).
		/// </summary>
		public static T FindParentOfType<T>(this Element element) where T : Element
		{
			// The element itself is never tested, and null is returned once the root is reached
			// without a match.
			if (element.Parent == null)
			{
				return null;
			}

			if (element.Parent is T)
			{
				return (T) element.Parent;
			}

			return element.Parent.FindParentOfType<T>();
		}

		/// <summary>
		///     Find first child element of specified type. Note that this method only searches the first found branch of element
		///     children. Able
		///     to find instances of <see cref="StackLayout" />, <see cref="ContentView" />, <see cref="ContentPage" />. If child is
		///     <typeparamref name="T" />, then <typeparamref name="T" /> will be returned.
		/// </summary>
		public static T FindFirstChildOfType<T>(this Element element) where T : Element
		{
			// Stays null when the element is not a Layout, ContentView or ContentPage, or when
			// nothing matches.
			T result = default;

			var layout = element as Layout;
			if (layout != null)
			{
				foreach (var childElement in layout.Children)
				{
					// Depth-first: each child's whole subtree is searched before its next sibling,
					// and the first match wins.
					if (childElement is T childType)
					{
						result = childType;
						break;
					}

					var searchChild = childElement.FindFirstChildOfType<T>();
					if (searchChild != null)
					{
						result = searchChild;
						break;
					}
				}
			}
			else if (element is ContentView contentView)
			{
				var childElement = contentView.Content;

				if (childElement is T childType)
				{
					result = childType;
				}
				else if (childElement != null)
				{
					var searchChild = childElement.FindFirstChildOfType<T>();
					if (searchChild != null)
					{
						result = searchChild;
					}
				}
			}
			else if (element is ContentPage contentPage)
			{
				var childElement = contentPage.Content;

				if (childElement is T childType)
				{
					result = childType;
				}
				else if (childElement != null)
				{
					var searchChild = childElement.FindFirstChildOfType<T>();
					if (searchChild != null)
					{
						result = searchChild;
					}
				}
			}

			return result;
		}
	}
}
