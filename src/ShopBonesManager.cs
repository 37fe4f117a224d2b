/*
 * Opens the shop: logs a SHOP_OPENED analytics event whose LastScreen is DogShop when that object
 * is active in the hierarchy and MainMenu otherwise, then activates this object.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class ShopBonesManager : MonoBehaviour
{
    public GameObject DogShop;

    public void SetActiveInventory()
    {
        // activeInHierarchy is also false when any parent of DogShop is inactive, and the event
        // then reports MainMenu.
        if (DogShop.activeInHierarchy)
        {
            
            string logID = "SHOP_OPENED";
            var options = new Dictionary<string, object>
    {
          { "LastScreen", "DogShop" }, { "Action", "TopButtonClicked" }
    };
            Analytics.CustomEvent(logID, options);

        }
        else
        {

            string logID = "SHOP_OPENED";
            var options = new Dictionary<string, object>
    {
          { "LastScreen", "MainMenu" }, { "Action", "TopButtonClicked" }
    };
            Analytics.CustomEvent(logID, options);

        }

        gameObject.SetActive(true);
    }
}
