/*
 * Holds a recorded run as a finish time and a list of waypoints, and converts it to and from one
 * underscore-separated line. The line holds the version, the finish time, then six values per
 * waypoint: position x, y, z, velocity x, y, and time. toString and fromString must keep the same
 * order, because fromString reads fields by position.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public class RunRoute
{
    private const string version = "1.0";
    /// <summary>
    /// Waypoint values are rounded to two decimals, so a time of 1.234 is written and read back as
    /// 1.23.
    /// </summary>
    private const string decimalFormat = "0.00";
    private const string valueDelemiter = "_";

    public List<Waypoint> waypoints = new List<Waypoint>();
    public float finishTime;

    public RunRoute() { }

    public void addWaypoint(Waypoint waypoint)
    {
        waypoints.Add(waypoint);
    }

    public string toString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(version);
        sb.Append(valueDelemiter);
        // finishTime uses default float formatting, unlike the two-decimal waypoint values. All
        // numbers are written with a dot, whatever the device's locale.
        sb.Append(finishTime.ToString(CultureInfo.InvariantCulture));
        foreach (Waypoint wp in waypoints)
        {
            sb.Append(valueDelemiter);
            sb.Append(waypointToString(wp));
        }
        return sb.ToString();
    }

    public string waypointToString(Waypoint wp)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(wp.position.x.ToString(decimalFormat, CultureInfo.InvariantCulture));
        sb.Append(valueDelemiter);
        sb.Append(wp.position.y.ToString(decimalFormat, CultureInfo.InvariantCulture));
        sb.Append(valueDelemiter);
        sb.Append(wp.position.z.ToString(decimalFormat, CultureInfo.InvariantCulture));
        sb.Append(valueDelemiter);
        sb.Append(wp.velocity.x.ToString(decimalFormat, CultureInfo.InvariantCulture));
        sb.Append(valueDelemiter);
        sb.Append(wp.velocity.y.ToString(decimalFormat, CultureInfo.InvariantCulture));
        sb.Append(valueDelemiter);
        sb.Append(wp.time.ToString(decimalFormat, CultureInfo.InvariantCulture));
        return sb.ToString();
    }

    public static RunRoute fromString(string s)
    {
        Tokenizer tok = new Tokenizer(s, valueDelemiter);

        string tokenVersion = tok.nextAsString();
        // Any version other than 1.0 throws, rejecting text written in another format.
        if (!version.Equals(tokenVersion))
        {
            throw new System.Exception("Invalid version detected.");
        }
        RunRoute rr = new RunRoute();
        rr.finishTime = tok.nextAsFloat();
        // Tokens are read six at a time until none remain. Example:
        // 1.0_30_0.00_1.00_0.00_2.00_0.00_0.50 gives finish time 30 and one waypoint at time 0.50.
        while (tok.hasNext())
        {
            rr.addWaypoint(loadWaypoint(tok));
        }
        return rr;
    }

    private static Waypoint loadWaypoint(Tokenizer tokenizer)
    {
        // C# evaluates arguments left to right, so the tokens fill x, y and z in order.
        Vector3 position = new Vector3(tokenizer.nextAsFloat(), tokenizer.nextAsFloat(), tokenizer.nextAsFloat());
        Vector2 velocity = new Vector2(tokenizer.nextAsFloat(), tokenizer.nextAsFloat());
        float time = tokenizer.nextAsFloat();
        return new Waypoint(position, velocity, time);
    }
}
