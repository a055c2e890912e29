// Stand-in for the ad plug-in's AdsManager2: no ad service here, so it shows no ad and says so.
using UnityEngine;

public class AdsManager2
{
    public enum VIDEO_TYPE_INDEX { VIDEO_INDEX0 }

    public static AdsManager2 Instance { get; } = new AdsManager2();

    public void playFullVideoAds(GameObject caller, string placement, int index)
    {
        Debug.Log("AdsManager2: no ad shown (full video " + index + " for " + caller.name + ").");
    }

    public void playVideoAds(GameObject caller, string placement, VIDEO_TYPE_INDEX index)
    {
        Debug.Log("AdsManager2: no ad shown (video " + index + " for " + caller.name + ").");
    }
}
