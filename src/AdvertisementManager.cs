/*
 * Configures the ad handler for a horizontal banner, centred at the bottom, that slides in and
 * fades out, then turns ads on.
 */
using UnityEngine;

public class AdvertisementManager : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
		AdvertisementHandler.Instantiate("YOUR_AD_UNIT_ID", AdvertisementHandler.AdvSize.BANNER, AdvertisementHandler.AdvOrientation.HORIZONTAL, AdvertisementHandler.Position.BOTTOM, AdvertisementHandler.Position.CENTER_HORIZONTAL, false, AdvertisementHandler.AnimationInType.SLIDE_IN_LEFT, AdvertisementHandler.AnimationOutType.FADE_OUT, AdvertisementHandler.LevelOfDebug.LOW);
		AdvertisementHandler.EnableAds();

	}
	

}
