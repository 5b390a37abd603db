using UnityEngine;

/// <summary>
/// Hands the speed set from outside (e.g. for a remote racer) to the Animator on the same object.
/// </summary>
public class ToonAnimHandler : MonoBehaviour
{
    public float speed;

    void Update()
    {
        Animator animator = GetComponent<Animator>();
        if (animator != null)
        {
            animator.speed = speed;
        }
    }
}
