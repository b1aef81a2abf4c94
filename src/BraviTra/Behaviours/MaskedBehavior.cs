using Xamarin.Forms;

namespace BraviTra.Behaviours
{
    /// <summary>
    /// Shapes what is typed into an entry after a mask: each X takes the next typed character, and
    /// every other mask character is put in by itself ("XXXX-XX-XX" turns 20240131 into
    /// 2024-01-31). Text longer than the mask is cut off.
    /// </summary>
    public class MaskedBehavior : Behavior<Entry>
    {
        public string Mask { get; set; }

        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            var entry = (Entry)sender;
            var text = args.NewTextValue;

            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(Mask))
            {
                return;
            }

            var masked = ApplyMask(text);
            if (masked != text)
            {
                entry.Text = masked;
            }
        }

        internal string ApplyMask(string text)
        {
            // The literals already in the text are dropped first, so re-masking gives the same text.
            var typed = new System.Text.StringBuilder();
            foreach (var c in text)
            {
                if (Mask.IndexOf(c) < 0 || c == 'X')
                {
                    typed.Append(c);
                }
            }

            var result = new System.Text.StringBuilder();
            var next = 0;
            foreach (var m in Mask)
            {
                if (next >= typed.Length)
                {
                    break;
                }

                result.Append(m == 'X' ? typed[next++] : m);
            }

            return result.ToString();
        }
    }
}
