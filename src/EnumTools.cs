/// <summary>
/// Generic helpers for enums.
/// </summary>
public class EnumTools
{
    /// <summary>
    /// Parses the name of a value, e.g. "RED" gives CharacterColor.RED.
    /// </summary>
    public static T fromString<T>(string value)
    {
        return (T)System.Enum.Parse(typeof(T), value);
    }

    public static T[] GetValues<T>()
    {
        return (T[])System.Enum.GetValues(typeof(T));
    }
}
