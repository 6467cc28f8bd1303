using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
public class UnityADS : MonoBehaviour , IUnityAdsListener{
    string gameId = "YOUR_GAME_ID";

    public string myPlacementId = "rewardedVideo";

    Button myButton;

    void Start()
    {
        myButton = GameObject.Find("TechnologyPanel").transform.Find ("ADSBtn").GetComponent<Button>();
        // Once per day: the button is enabled only when an ad is ready and today's day number is
        // greater than the stored Day.
        myButton.interactable = Advertisement.IsReady(myPlacementId) && (System.DateTime.Today - System.DateTime.MinValue).Days > Database.instance.Day;
        print("现在时间" + (System.DateTime.Today - System.DateTime.MinValue).Days);
        print("上次时间" + Database.instance.Day);
        print((System.DateTime.Today - System.DateTime.MinValue).Days > Database.instance.Day);
        print(Advertisement.IsReady(myPlacementId) && (System.DateTime.Today - System.DateTime.MinValue).Days > Database.instance.Day);

        if (myButton)
            myButton.onClick.AddListener(ShowRewardedVideo);

        Advertisement.AddListener(this);
        // The second argument turns on test mode.
        Advertisement.Initialize(gameId , true);
    }

    void OnDestroy()
    {
        // The ad service keeps its listeners across scene loads; a destroyed panel must leave, or
        // the next ad doubles the coins once more for it.
        Advertisement.RemoveListener(this);
    }

    void ShowRewardedVideo()
    {
        Advertisement.Show(myPlacementId);
    }
    

    public void OnUnityAdsReady(string placementId)
    {
        // Readiness of any other placement leaves the button as it is.
        if (placementId == myPlacementId && (System.DateTime.Today - System.DateTime.MinValue).Days > Database.instance.Day)
            myButton.interactable = true;
        else if (placementId == myPlacementId)
            myButton.interactable = false;
    }

    public void OnUnityAdsDidFinish(string placementId, ShowResult showResult)
    {
        // Only a finished view records today and doubles the coins, for example 150 to 300.
        // Skipped or failed views change neither.
        if (showResult == ShowResult.Finished)
        {
            Database.instance.Day = (System.DateTime.Today - System.DateTime.MinValue).Days;
            Database.instance.Money *= 2;
            Debug.Log("金币*2");
            myButton.interactable = false;
        }
        else if (showResult == ShowResult.Failed)
        {
            Debug.LogWarning("The ad did not finish due to an error.");
        }
    }

    public void OnUnityAdsDidError(string message)
    {
    }

    public void OnUnityAdsDidStart(string placementId)
    {
    }
}
