using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Hashes used to sign requests to the game server.
/// </summary>
public class Hash
{
    /// <summary>
    /// Lower-case hex SHA-512 of the UTF-8 bytes of the text.
    /// </summary>
    public static string sha512(string text)
    {
        byte[] hash;
        using (SHA512 sha = SHA512.Create())
        {
            hash = sha.ComputeHash(Encoding.UTF8.GetBytes(text));
        }
        StringBuilder sb = new StringBuilder(hash.Length * 2);
        foreach (byte b in hash)
        {
            sb.Append(b.ToString("x2"));
        }
        return sb.ToString();
    }
}
