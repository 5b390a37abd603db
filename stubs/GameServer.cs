// Stand-in for the game's HTTP game server: no real server is rebuilt here. It answers the
// scripts the game posts to, matched only by the script's file name, keeping its state in memory.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

public class GameServer : IDisposable
{
    private record TimeEntry(string Level, string Time, string Multi, string Name, string DeviceId, double Value, int Index);

    private record RouteEntry(string Level, string Name, string RunRoute, string DeviceId, double FinishTime);

    // Script name -> required form fields (a signed script ends with "sign") and its nonce type.
    private static readonly Dictionary<string, (string[] Fields, string NonceType)> Scripts = new Dictionary<string, (string[] Fields, string NonceType)>
    {
        ["retrieveNonce"] = (new[] { "deviceid", "type" }, null),
        ["uploadLevelTimes"] = (new[] { "level", "time", "multi", "name", "deviceid", "sign" }, "timeupload"),
        ["uploadRunRoute"] = (new[] { "level", "version", "name", "runroute", "numofwaypoints", "routelengthinsec", "finishtime", "deviceid", "sign" }, "routeupload"),
        ["retrieveBots"] = (new[] { "level", "version", "raceidentifier", "deviceid", "sign" }, "retrievebots"),
        ["updateDailyChallengeScreen"] = (new[] { "deviceid" }, null),
        ["getPledge"] = (new[] { "deviceid" }, null),
        ["isUnderFirstPlayers"] = (new string[0], null),
    };

    private readonly object sync = new object();
    private readonly string clientSecret;
    private readonly int[] challengeLevels;
    private readonly int firstPlayers;
    private readonly Dictionary<string, string> nonces = new Dictionary<string, string>();
    private readonly List<TimeEntry> times = new List<TimeEntry>();
    private readonly List<RouteEntry> routes = new List<RouteEntry>();
    private readonly Dictionary<string, int> pledges = new Dictionary<string, int>();
    private Dictionary<string, (int Rank, double Time)> lastResults = new Dictionary<string, (int Rank, double Time)>();
    private int challengeNumber;
    private int firstPlayerCalls;
    private HttpListener listener;

    public GameServer(string clientSecret, int[] challengeLevels, int firstPlayers = 100)
    {
        this.clientSecret = clientSecret;
        this.challengeLevels = challengeLevels;
        this.firstPlayers = firstPlayers;
    }

    public string Start()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string baseUrl = "http://127.0.0.1:" + port;
        listener = new HttpListener();
        listener.Prefixes.Add(baseUrl + "/");
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
        return baseUrl;
    }

    public void Dispose()
    {
        listener?.Close();
    }

    public void CloseChallenge()
    {
        lock (sync)
        {
            List<TimeEntry> ranking = Ranking();
            lastResults = new Dictionary<string, (int Rank, double Time)>();
            for (int i = 0; i < ranking.Count; i++)
            {
                lastResults[ranking[i].DeviceId] = (i + 1, ranking[i].Value);
            }
            challengeNumber++;
            times.Clear();
        }
    }

    public void SetPledge(string deviceId, int pledge)
    {
        lock (sync)
        {
            pledges[deviceId] = pledge;
        }
    }

    private void Serve()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            ThreadPool.QueueUserWorkItem(_ => Handle(context));
        }
    }

    private void Handle(HttpListenerContext context)
    {
        try
        {
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            NameValueCollection form = HttpUtility.ParseQueryString(body);
            string script = Path.GetFileNameWithoutExtension(context.Request.Url.AbsolutePath);
            int status = 200;
            string type = "text/plain";
            string text;
            lock (sync)
            {
                text = Answer(script, form, ref status, ref type);
            }
            context.Response.StatusCode = status;
            context.Response.ContentType = type + "; charset=utf-8";
            context.Response.Close(Encoding.UTF8.GetBytes(text), false);
        }
        catch (Exception)
        {
            context.Response.Abort();
        }
    }

    private string Answer(string script, NameValueCollection form, ref int status, ref string type)
    {
        if (!Scripts.TryGetValue(script, out var spec))
        {
            status = 404;
            return "unknown script";
        }
        string[] v = spec.Fields.Select(n => form[n]).ToArray();
        if (v.Any(x => x == null))
        {
            status = 400;
            return "missing field";
        }
        if (spec.NonceType != null && !CheckSign(v, form["deviceid"], spec.NonceType))
        {
            status = 403;
            return "bad sign";
        }
        switch (script)
        {
            case "retrieveNonce":
                string nonce = RandomNumberGenerator.GetHexString(32, true);
                nonces[v[0] + "\n" + v[1]] = nonce;
                return nonce;
            case "uploadLevelTimes":
                double value = double.TryParse(v[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double t) ? t : double.NaN;
                times.Add(new TimeEntry(v[0], v[1], v[2], v[3], v[4], value, times.Count));
                return "ok";
            case "uploadRunRoute":
                routes.Add(new RouteEntry(v[0], v[2], v[3], v[7], double.TryParse(v[6], NumberStyles.Float, CultureInfo.InvariantCulture, out double f) ? f : 0));
                return "ok";
            case "retrieveBots":
                type = "application/json";
                return JsonSerializer.Serialize(new { bots = Bots(v[0]) });
            case "updateDailyChallengeScreen":
                type = "application/json";
                return DailyChallenge(v[0]);
            case "getPledge":
                pledges.TryGetValue(v[0], out int pledge);
                return pledge.ToString(CultureInfo.InvariantCulture);
            default:
                firstPlayerCalls++;
                return firstPlayerCalls <= firstPlayers ? "1" : "0";
        }
    }

    private bool CheckSign(string[] values, string deviceId, string nonceType)
    {
        string key = deviceId + "\n" + nonceType;
        if (!nonces.TryGetValue(key, out string nonce))
        {
            return false;
        }
        string data = string.Concat(values.Take(values.Length - 1)) + clientSecret + nonce;
        string expected = Convert.ToHexStringLower(SHA512.HashData(Encoding.UTF8.GetBytes(data)));
        if (expected != values[values.Length - 1])
        {
            return false;
        }
        nonces.Remove(key);
        return true;
    }

    private List<object> Bots(string level)
    {
        var style = new { characterColorEnum = "STANDARD", trailEnum = "NONE", particelEnum = "NONE", characterModelId = 0 };
        return Enumerable.Reverse(routes)
            .Where(r => level != "" && r.Level == level && r.FinishTime > 0)
            .Select(r => (Route: r, Queue: routes.LastOrDefault(q => q.Level == "" && q.DeviceId == r.DeviceId)))
            .Where(p => p.Queue != null)
            .Take(9)
            .Select((p, i) => (object)new { queueEntryTime = i + 1.0, name = p.Route.Name, style, levelRunRoute = p.Route.RunRoute, queueRunRoute = p.Queue.RunRoute })
            .ToList();
    }

    private int CurrentLevel => challengeLevels[challengeNumber % challengeLevels.Length];

    private List<TimeEntry> Ranking()
    {
        string level = CurrentLevel.ToString(CultureInfo.InvariantCulture);
        Dictionary<string, TimeEntry> best = new Dictionary<string, TimeEntry>();
        foreach (TimeEntry entry in times.Where(t => t.Level == level && t.Multi == "1" && !double.IsNaN(t.Value)))
        {
            if (!best.TryGetValue(entry.DeviceId, out TimeEntry old) || entry.Value < old.Value)
            {
                best[entry.DeviceId] = entry;
            }
        }
        return best.Values.OrderBy(e => e.Value).ThenBy(e => e.Index).ToList();
    }

    private string DailyChallenge(string deviceId)
    {
        List<TimeEntry> ranking = Ranking();
        int rank = ranking.FindIndex(e => e.DeviceId == deviceId) + 1;
        double time = rank > 0 ? ranking[rank - 1].Value : 0;
        lastResults.TryGetValue(deviceId, out var old);
        long next = new DateTimeOffset(DateTime.UtcNow.Date.AddDays(1), TimeSpan.Zero).ToUnixTimeSeconds();
        var ranklist = ranking.Take(10).Select(e => new { c = e.DeviceId == deviceId ? "1" : "0", n = e.Name, t = e.Time });
        return JsonSerializer.Serialize(new { level = CurrentLevel, rank, time, oldRank = old.Rank, oldTime = old.Time, next, ranklist });
    }
}
