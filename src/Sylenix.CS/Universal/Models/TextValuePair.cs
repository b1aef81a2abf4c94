/*
 * Read-only pair of a display text and a value of type T, both set by the constructor.
 */
namespace Sylenix.CS.Universal.Models
{
	public class TextValuePair<T>
	{

		public TextValuePair(string text, T value)
        {
			this.Text = text;
			this.Value = value;
		}

		public string Text { get; }

		public T Value { get; }

    }
}
