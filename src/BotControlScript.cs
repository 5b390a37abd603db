using UnityEngine;
using UnitySampleAssets.CrossPlatformInput;

/// <summary>
/// Moves the local runner from the cross-platform input: the horizontal axis runs, holding Jump
/// rises.
/// </summary>
public class BotControlScript : MonoBehaviour
{
    public float maxSpeed = 10f;
    public float jumpSpeed = 10f;

    void Update()
    {
        Rigidbody2D body = GetComponent<Rigidbody2D>();
        if (body == null)
        {
            return;
        }
        float horizontal = CrossPlatformInputManager.GetAxis("Horizontal");
        bool jump = CrossPlatformInputManager.GetButton("Jump");
        body.velocity = new Vector2(horizontal * maxSpeed, jump ? jumpSpeed : 0f);
    }
}
