namespace Sylenix.ElectronicDosemeter.RadFlash.Extensions;

public static class WearerDetailsHelper
{
	/// <summary>
	/// Produces two upper-case characters, or two spaces for null, empty or blank input.
	/// </summary>
	public static string GetInitials( string wearerName )
	{
		var result = "  ";

		if ( !string.IsNullOrWhiteSpace( wearerName ) )
		{
			var names = wearerName.Trim().Split( ' ', StringSplitOptions.RemoveEmptyEntries );
			// A single name shorter than two characters is padded with a space, so "a" gives "A ".
			if ( names.Length == 1 )
			{
				// Only 1 name - take first two chars of name and pad to two characters if necessary
				result = names[0].ToUpperInvariant().PadRight( 2, ' ' ).Substring( 0, 2 );
			}
			else
			{
				// More than one name - take the first character of the first name and the first character of the last name
				result = ( names.First().FirstOrDefault().ToString() + names.Last().FirstOrDefault().ToString() ).ToUpperInvariant();
			}
		}

		return result;
	}

	/// <summary>
	/// Returns exactly three characters; "12345" gives "345", "7" gives two NUL characters then
	/// "7", and null or empty gives three NULs.
	/// </summary>
	public static string GetLastThreeWearerIdDigits( string wearerId )
	{
		var result = "\0\0\0";

		if ( !string.IsNullOrEmpty( wearerId ) )
		{
			result = wearerId.Length <= 3
				? wearerId.PadLeft( 3, '\0' )
				: wearerId[^3..];
		}

		return result;
	}
}
