// Plain stand-in for the ad and sign-in (achievements) services that the menu reaches through the
// GoogleMobileAdsObj object; those services are not rebuilt. It prints and remembers what it is asked.
using System.Collections.Generic;
using UnityEngine;

public class ads_manager : MonoBehaviour
{
    public int banners;
    public List<int> unlocked = new List<int>();

    public void ShowBanner()
    {
        banners++;
        Debug.Log("ads: banner shown");
    }

    public void unlock_ach(int id)
    {
        unlocked.Add(id);
        Debug.Log("ads: achievement " + id + " unlocked");
    }
}
