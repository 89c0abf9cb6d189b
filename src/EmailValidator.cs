using System.Text.RegularExpressions;

public class EmailValidator
{
	/// <summary>
	/// Something before one @, and a domain with a dot after it, with no spaces anywhere.
	/// </summary>
	public static bool isValidEmailID(string emailID)
	{
		return emailID != null && Regex.IsMatch(emailID, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
	}
}
