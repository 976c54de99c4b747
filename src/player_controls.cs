using UnityEngine;

/// <summary>
/// Drives the player forward. Lifted cars ride under child.
/// </summary>
public class player_controls : MonoBehaviour
{
    public GameObject child;
    // Below the traffic's 15 to 20, so cars spawned behind the player pass it.
    public float speed = 10;

    void Update()
    {
        transform.Translate(0, 0, speed * Time.deltaTime);
    }
}
