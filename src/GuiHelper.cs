/// <summary>
/// Formatting helpers for the GUI.
/// </summary>
public class GuiHelper
{
	/// <summary>
	/// Formats seconds as "m:ss", or "h:mm:ss" once there are whole hours, with ".hh" hundredths
	/// when asked. Example: 65.25 with hundredths gives "1:05.25".
	/// </summary>
	public static string toNiceTimeString (float seconds, bool withHundredths)
	{
		// Works in whole hundredths so rounding never shows ".100" or "60" seconds; without
		// hundredths the fraction is cut off.
		double value = withHundredths ? System.Math.Round (seconds * 100.0) : System.Math.Truncate (seconds) * 100.0;
		bool negative = value < 0;
		value = System.Math.Min (System.Math.Abs (value), 1e15);
		long totalHundredths = (long)value;
		long hundredths = totalHundredths % 100;
		long totalSeconds = totalHundredths / 100;
		long secs = totalSeconds % 60;
		long minutes = (totalSeconds / 60) % 60;
		long hours = totalSeconds / 3600;

		string result;
		if (hours > 0) {
			result = hours + ":" + minutes.ToString ("00") + ":" + secs.ToString ("00");
		} else {
			result = minutes + ":" + secs.ToString ("00");
		}
		if (withHundredths) {
			result += "." + hundredths.ToString ("00");
		}
		return negative ? "-" + result : result;
	}
}
