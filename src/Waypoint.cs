/*
 * One recorded sample of a run: position, 2D velocity and time in seconds from the route's start,
 * serializable for Unity.
 */
using System;
using UnityEngine;

[Serializable]
public class Waypoint
{
    public Vector3 position;
    public Vector2 velocity;
    public float time;
    
    public Waypoint()
    {

    }

    public Waypoint(Vector3 position, Vector2 velocity, float time)
    {
        this.position = position;
        this.velocity = velocity;
        this.time = time;
    }
}
