using System;

namespace QualaNor.Core.Import.CsvParsing
{
	/// <summary>
	/// Escape and unescape values for CSV parsing.
	/// </summary>
	public class CsvValueEscaper
	{
		/// <summary>
		/// Escape csv string.
		/// </summary>
		/// <param name="value">Value.</param>
		public string Escape(string value)
		{
			string output = value;

			if (output != null)
			{
				// Quotes are doubled before the check, so any value containing a quote is always
				// wrapped, e.g. a"b becomes "a""b".
				output = output.Replace("\"", "\"\"");
				if (output.Contains(',') || output.Contains('"'))
					output = $"\"{output}\"";
			}

			return output;
		}

		/// <summary>
		/// Unescape csv string.
		/// </summary>
		/// <param name="value">Value.</param>
		public string Unescape(string value)
		{
			string output = value;

			if (output != null)
			{
				output = output.Replace("\"\"", "\"");
				// Assumes a value holding a comma or quote arrived wrapped in quotes and strips
				// its first and last characters.
				if (output.Contains(',') || output.Contains('"'))
					output = output.Substring(1, output.Length - 2);
			}

			return output;
		}
	}
}
