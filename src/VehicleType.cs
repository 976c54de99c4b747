using UnityEngine;

/// <summary>
/// A traffic car's kind: 1 to 5 count toward tasks when lifted, 6 adds level time, 7 cannot be lifted.
/// </summary>
public class VehicleType : MonoBehaviour
{
    public int type = 1;
}
