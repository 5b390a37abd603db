/*
 * Checks that daily challenge level times which fail to upload are kept and sent later, in the
 * order they were made. The game is first pointed at a port nothing listens on. It is then pointed
 * back at the real server while other requests keep spending its nonces, and finally frames run
 * until both times arrive. RulesKit holds the helpers shared by every *RulesTest class: plain and
 * signed form posts to the server's PHP scripts, reads of the daily challenge state, level
 * lookups, best-time setting, event draining, achievement setup, shifting stored dates and the
 * ticket count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using Xunit;

public class ServerRulesTest : GameTest
{
    [Fact]
    public void FailedTimeUploadsStayQueuedThroughNoServerAndWrongSignsAndArriveInOrder()
    {
        string device = SystemInfo.deviceUniqueIdentifier;
        LevelInformation level = LevelManager.getInstance().getLevelInformationWithPermaId(RulesKit.Challenge().GetProperty("level").GetInt32());
        // The real server address is kept so it can be restored once the failing phase is over.
        string address = Environment.GetEnvironmentVariable("GAME_SERVER");

        // No server: the nonce cannot be fetched.
        System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        // Binding port 0 lets the system pick a free port, and stopping the listener right away
        // leaves that port closed, so connections to it fail.
        probe.Start();
        int closedPort = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + closedPort);
        // Both times are handed over while the server can't be reached, and neither may be lost.
        DailyChallengeLevelTimeHandler.addLevelTime(level, 9.5f, true);
        DailyChallengeLevelTimeHandler.addLevelTime(level, 6.25f, true);
        Do("wait 2");
        Environment.SetEnvironmentVariable("GAME_SERVER", address);
        // The challenge still shows no time, so nothing got through.
        Assert.Equal(0, RulesKit.ChallengeTime());

        // A nonce handed out after the game's own makes the game's sign wrong: the server refuses it.
        for (int i = 0; i < 90; i++)
        {
            // Each game frame is followed by another nonce request for the same device, which
            // keeps the server refusing the game's retries for all 90 rounds.
            EngineHost.Frame();
            RulesKit.Post("retrieveNonce", "deviceid", device, "type", "timeupload");
        }
        // The server still holds no time after these refused retries.
        Assert.Equal(0, RulesKit.ChallengeTime());

        // Collects each new challenge time the server reports and skips repeats of the last one,
        // so the list records the order the uploads landed in.
        List<double> seen = new List<double>();
        for (int i = 0; i < 120; i++)
        {
            EngineHost.Frame();
            double time = RulesKit.ChallengeTime();
            if (time != 0 && (seen.Count == 0 || seen[seen.Count - 1] != time)) seen.Add(time);
        }
        // 9.5 arrives before 6.25, the order the times were added in, even though 6.25 is the
        // better time.
        Assert.Equal(new[] { 9.5, 6.25 }, seen);
    }
}

/// <summary>Short helpers shared by the *RulesTest files.</summary>
static class RulesKit
{
    /// <summary>
    /// One client is shared by every helper call.
    /// </summary>
    static readonly HttpClient http = new HttpClient();

    /// <summary>
    /// Takes field names and values alternately, such as ("deviceid", d, "type", t). It posts them
    /// form-encoded to GAME_SERVER/script.php, dropping any trailing slash from the address, and
    /// returns the status code with the body text.
    /// </summary>
    public static (int Status, string Text) Post(string script, params string[] pairs)
    {
        List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        for (int i = 0; i < pairs.Length; i += 2) fields.Add(new KeyValuePair<string, string>(pairs[i], pairs[i + 1]));
        string url = Environment.GetEnvironmentVariable("GAME_SERVER").TrimEnd('/') + "/" + script + ".php";
        using (HttpResponseMessage r = http.Send(new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(fields) }))
            return ((int)r.StatusCode, new StreamReader(r.Content.ReadAsStream()).ReadToEnd());
    }

    /// <summary>Posts as another device would: its own nonce, the fields in order, then deviceid and sign.</summary>
    public static int Signed(string script, string nonceType, string device, params string[] pairs)
    {
        // A fresh nonce of the given type is fetched for this device first, and its body text goes
        // straight into the signed data.
        string nonce = Post("retrieveNonce", "deviceid", device, "type", nonceType).Text;
        List<string> all = pairs.Concat(new[] { "deviceid", device }).ToList();
        // The signed data is every value, taken from the odd positions in order with the device id
        // last, then the client secret, then the nonce. For example, level 3, time 6.5 and device
        // d give "36.5d" + secret + nonce.
        string data = string.Concat(all.Where((s, i) => i % 2 == 1)) + NetworkConfig.CLIENT_SECRET + nonce;
        // The sign field is appended after the data is built, so it is not part of its own hash.
        all.Add("sign");
        all.Add(Hash.sha512(data));
        return Post(script, all.ToArray()).Status;
    }

    public static void UploadTime(string device, int level, string time)
    {
        // multi is sent as 1 and the device id doubles as the player name. Any status other than
        // 200 fails the calling test.
        Assert.Equal(200, Signed("uploadLevelTimes", "timeupload", device, "level", level.ToString(), "time", time, "multi", "1", "name", device));
    }

    public static void UploadRoute(string device, string level, RunRoute route)
    {
        // routelengthinsec comes from the route's last waypoint, so the route needs at least one
        // waypoint.
        Assert.Equal(200, Signed("uploadRunRoute", "routeupload", device, "level", level, "version", "1.0", "name", device,
            "runroute", route.toString(), "numofwaypoints", route.waypoints.Count.ToString(),
            "routelengthinsec", route.waypoints[route.waypoints.Count - 1].time.ToString(), "finishtime", route.finishTime.ToString()));
    }

    public static JsonElement Challenge()
    {
        // Returns the daily challenge state as this device sees it. The level, time and rank
        // fields are read from this object.
        return JsonDocument.Parse(Post("updateDailyChallengeScreen", "deviceid", SystemInfo.deviceUniqueIdentifier).Text).RootElement;
    }

    public static int ChallengeLevel() { return Challenge().GetProperty("level").GetInt32(); }

    /// <summary>
    /// A value of 0 means the server holds no time for this device, which ServerRulesTest relies
    /// on.
    /// </summary>
    public static double ChallengeTime() { return Challenge().GetProperty("time").GetDouble(); }

    public static LevelInformation Level(string shownName) { return LevelManager.getInstance().getLevelInformationByShownName(shownName); }

    /// <summary>Sets best times and drops the pop-ups they queue.</summary>
    public static void Best(params (string Level, float Time)[] times)
    {
        // Each time goes through the normal best-time rule, so a time slower than the stored one
        // changes nothing.
        foreach ((string Level, float Time) t in times) Level(t.Level).setNewBestTimeIfNeeded(t.Time);
        DropEvents();
    }

    public static List<GameEvent> DropEvents()
    {
        List<GameEvent> events = new List<GameEvent>();
        // Takes the head of the queue and removes it until the manager returns null, then returns
        // the events in the order they came out.
        for (GameEvent e; (e = GameEventManager.getInstance().getNextGameEvent()) != null;)
        {
            events.Add(e);
            GameEventManager.getInstance().removeGameEvent(e);
        }
        return events;
    }

    public static T Achievement<T>(Action<T> set = null) where T : Achievement
    {
        // set runs before init, so the configured fields are in place when init runs.
        T a = new GameObject("achievement").AddComponent<T>();
        set?.Invoke(a);
        a.init();
        return a;
    }

    /// <summary>Moves every stored date of today back by some days, as if those days had passed.</summary>
    public static void DaysPass(int days)
    {
        // Reads the private static values dictionary of PlayerPrefs by reflection. This depends on
        // that field existing under this name and type.
        Dictionary<string, object> values = (Dictionary<string, object>)typeof(PlayerPrefs)
            .GetField("values", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        // Only stored strings equal to today's date, in DateTime's default format, are moved. With
        // days 2, for example, they become the date two days back.
        string today = DateTime.Now.Date.ToString(), then = DateTime.Now.Date.AddDays(-days).ToString();
        // The keys are copied first because the loop writes into the dictionary while walking it.
        foreach (string key in values.Keys.ToList())
            if (values[key] as string == today) values[key] = then;
    }

    public static int Tickets() { return ShopHandler.getNumOfOnlineGameTickets(); }
}
