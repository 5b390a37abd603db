/// <summary>
/// Shared with the game server, which checks the request signatures with it.
/// </summary>
public class NetworkConfig
{
    public const string CLIENT_SECRET = "runner-client-secret-7f3a9c2e41";
}
