/// <summary>
/// Splits a text at a delimiter and hands out the parts one after the other.
/// </summary>
public class Tokenizer
{
    private string[] tokens;
    private int position;

    public Tokenizer(string text, string delimiter)
    {
        tokens = (text ?? string.Empty).Split(new string[] { delimiter }, System.StringSplitOptions.RemoveEmptyEntries);
        position = 0;
    }

    public bool hasNext()
    {
        return position < tokens.Length;
    }

    public string nextAsString()
    {
        if (!hasNext())
        {
            throw new System.InvalidOperationException("No more tokens.");
        }
        return tokens[position++];
    }

    /// <summary>
    /// Parsed with a dot as the decimal separator, as RunRoute writes numbers on every device.
    /// </summary>
    public float nextAsFloat()
    {
        return float.Parse(nextAsString(), System.Globalization.CultureInfo.InvariantCulture);
    }
}
