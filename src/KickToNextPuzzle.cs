/*
 * Routes the player after a finished puzzle: to the offer wall once every challenge in the mode is
 * done, otherwise to a house ad, a Chartboost interstitial or the Effects scene.
 */
using UnityEngine;

public class KickToNextPuzzle : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        if (SaveData.current.level >= Challenge.lists[SaveData.mode].Length)
        {
            Application.LoadLevel("OfferWall");
            return;
        }

        KickToNextLogicalDestination();
	}

    public static void KickToNextLogicalDestination()
    {
        // Level 0 also passes, since 0 % 9 == 0; once Advertisement.idx reaches 5, every house ad
        // has been shown.
        if (SaveData.noads == false && Advertisement.idx < 5 && SaveData.current.level % 9 == 0)
        {
            Application.LoadLevel("Advertisement");
            return;
        }

        // Restarts the house-ad cycle at level 100.
        if (SaveData.current.level == 100)
        {
            Advertisement.idx = 0;
        }

        bool advert = SaveData.noads == false && (SaveData.current.level % 3) == 0 && ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.LevelComplete);
        if (advert && ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.LevelComplete))
        {
            ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.LevelComplete);
        }
        else
        {
            Application.LoadLevel("Effects");

            if (ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.LevelComplete) == false)
            {
                ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.LevelComplete);
            }
        }
    }
}
