using System;

namespace BraviTra.Controls
{
	using BraviTra.Services;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Keypad : ContentView
	{
		/// <summary>
		/// Raised only by backspace on an empty field while AllowsCancel is true.
		/// </summary>
		public event EventHandler<EventArgs> Cancelled;

		public Keypad()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Indicates whether the device supports pointer input.
		/// </summary>
		public static bool IsPointerSupported => DependencyService.Get<IInputService>()?.IsPointerSupported ?? true;

		/// <summary>
		/// Indicates whether a keyboard is currently connected to the device.
		/// </summary>
		public static bool IsKeyboardConnected => DependencyService.Get<IInputService>()?.IsKeyboardConnected ?? false;

		/// <summary>
		/// Indicates whether the device exposes a touch keyboard.
		/// </summary>
		public static bool IsTouchKeyboardSupported => DependencyService.Get<IInputService>()?.IsTouchKeyboardSupported ?? false;

		/// <summary>
		/// Indicates whether focusing the entry is permissible.
		/// </summary>
		public static bool IsFocusAllowed
		{
			// With no IInputService registered, touch keyboard support reads as false, so focus is
			// allowed.
			get
			{
				// If no touch keyboard is supported, allow focus regardless of other conditions
				if (!IsTouchKeyboardSupported)
				{
					return true;
				}

				// Else, if a keyboard is connected, allow focus
				if (IsKeyboardConnected)
				{
					return true;
				}

				// Otherwise, disallow focus
				return false;
			}
		}

		#region Backing Fields

		/// <summary>
		/// Backing field for Entry property.
		/// </summary>
		public static readonly BindableProperty EntryProperty =
			BindableProperty.Create(nameof(Entry), typeof(Entry), typeof(Keypad));

		public Entry Entry
		{
			get => (Entry)GetValue(EntryProperty);
			set => SetValue(EntryProperty, value);
		}

		/// <summary>
		/// Backing field for AllowsSkip property.
		/// </summary>
		public static readonly BindableProperty AllowsSkipProperty =
			BindableProperty.Create(nameof(AllowsSkip), typeof(bool), typeof(Keypad));

		/// <summary>
		/// Backing field for AllowsCancel property.
		/// </summary>
		public static readonly BindableProperty AllowsCancelProperty =
			BindableProperty.Create(nameof(AllowsCancel), typeof(bool), typeof(Keypad));

		/// <summary>
		/// Defaults to false, which keeps the Skip button hidden.
		/// </summary>
		public bool AllowsSkip
		{
			get => (bool)GetValue(AllowsSkipProperty);
			set => SetValue(AllowsSkipProperty, value);
		}

		/// <summary>
		/// Defaults to false; the XAML enables backspace at cursor 0 with no selection only when
		/// this is true.
		/// </summary>
		public bool AllowsCancel
		{
			get => (bool)GetValue(AllowsCancelProperty);
			set => SetValue(AllowsCancelProperty, value);
		}

		#endregion // Backing Fields

		#region Event Handlers

		/// <summary>
		/// Event handler that is raised when a keypad number button is tapped.
		/// </summary>
		/// <param name="sender">The event source of type <see cref="CustomButton"/>.</param>
		/// <param name="e">The event arguments.</param>
		void KeypadInput_Tapped(object sender, EventArgs e)
		{
			if (Entry is not null)
			{
				CustomButton button = (CustomButton)sender;
				// A null Text is treated as empty so the length and substring steps below work.
				string text = Entry.Text ?? string.Empty;
				int cursorPosition = Entry.CursorPosition;
				int currentLength = text.Length;
				string newText;
				// Insert at the cursor only when the cursor and selection lie within the text;
				// otherwise append. E.g. "12" with cursor 1 and selection 1 becomes "1", then
				// tapping "5" gives "15" with cursor 2.
				if (cursorPosition >= 0 && cursorPosition + Entry.SelectionLength <= currentLength)
				{
					newText = text.Substring(0, cursorPosition) +
						text.Substring(cursorPosition + Entry.SelectionLength);
					newText = newText.Insert(cursorPosition, button.Text);
				}
				else
				{
					newText = text + button.Text;
				}
				// Clamp so the cursor never passes the end of the new text.
				int newCursorPosition = Math.Min(cursorPosition + button.Text.Length, newText.Length);
				// Text is set before the cursor so the new cursor position refers to the new text.
				Entry.SetValue(Entry.TextProperty, newText);
				Entry.SetValue(Entry.CursorPositionProperty, newCursorPosition);
				Entry.SetValue(Entry.SelectionLengthProperty, 0);
			}
		}

		/// <summary>
		/// Event handler that is raised when the OK keypad button is tapped.
		/// </summary>
		/// <param name="sender">The event source of type <see cref="CustomButton"/>.</param>
		/// <param name="e">The event arguments.</param>
		void KeypadOk_Tapped(object sender, EventArgs e)
		{
			Entry?.SendCompleted();
		}

		/// <summary>
		/// Event handler that is raised when the Skip keypad button is tapped.
		/// </summary>
		/// <param name="sender">The event source of type <see cref="CustomButton"/>.</param>
		/// <param name="e">The event arguments.</param>
		void KeypadSkip_Tapped(object sender, EventArgs e)
		{
			// The XAML shows Skip only when AllowsSkip is set and the text is empty, so this
			// Completed carries empty text, unlike OK, which is enabled only for non-empty text.
			Entry?.SendCompleted();
		}

		/// <summary>
		/// Event handler that is raised when the Backspace keypad button is tapped.
		/// </summary>
		/// <param name="sender">The event source of type <see cref="CustomButton"/>.</param>
		/// <param name="e">The event arguments.</param>
		void KeypadBack_Tapped(object sender, EventArgs e)
		{
			// A null Entry also counts as empty here, so Cancelled can be raised without a linked
			// entry.
			if (!string.IsNullOrEmpty(Entry?.Text))
			{
				string text = Entry.Text;
				int cursorPosition = Entry.CursorPosition;
				int selectionLength = Entry.SelectionLength;

				if (selectionLength > 0)
				{
					// Remove the selected characters at the cursor when the selection lies within the text
					bool inRange = cursorPosition >= 0 && cursorPosition + selectionLength <= text.Length;
					string newText = inRange ? text.Remove(cursorPosition, selectionLength) : ((selectionLength < text.Length) ? text.Remove(0, selectionLength) : string.Empty);
					Entry.SetValue(Entry.TextProperty, newText);
					Entry.SetValue(Entry.CursorPositionProperty, inRange ? cursorPosition : 0);
					// No selection anymore
					Entry.SetValue(Entry.SelectionLengthProperty, 0);
				}
				else
				{
					// Remove the last character
					if (text.Length > 0)
					{
						string newText = text.Remove(text.Length - 1, 1);
						int newCursorPosition = (cursorPosition > 1) ? cursorPosition - 1 : cursorPosition;
						Entry.SetValue(Entry.TextProperty, newText);
						Entry.SetValue(Entry.CursorPositionProperty, newCursorPosition);
					}
				}
			}
			// Perform the following if the entry is empty and exit button is allowed
			else if (AllowsCancel)
			{
				// Raise the cancelled event
				Cancelled?.Invoke(this, e);
			}
		}

		#endregion // Event Handlers
	}
}
