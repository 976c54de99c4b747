using UnityEngine;

/// <summary>
/// Counts the road sections that the player has passed in for_bridge, and starts a wave of traffic
/// for each new one.
/// </summary>
public class path_manager : MonoBehaviour
{
    public int for_bridge;
    public float section_length = 30;
    public enemy_spawner_controller spawner;
    private Transform player;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void Update()
    {
        if (player.position.z >= (for_bridge + 1) * section_length)
        {
            for_bridge++;
            StartCoroutine(spawner.make_cars());
        }
    }
}
