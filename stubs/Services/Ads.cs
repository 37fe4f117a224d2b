// Stand-in for the ad service's manager: no ad is shown, the call is printed.
using UnityEngine;

public class Ads
{
    public static Ads manager = new Ads();

    public void ShowInterstitial()
    {
        Debug.Log("[ads] an interstitial would show here");
    }
}
