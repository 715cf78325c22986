// Stand-in for the banner-ad plug-in: keeps the banner's settings and prints the banner it would show. No network.
public static class AdvertisementHandler
{
	public enum AdvSize { BANNER }
	public enum AdvOrientation { HORIZONTAL }
	public enum Position { BOTTOM, CENTER_HORIZONTAL }
	public enum AnimationInType { SLIDE_IN_LEFT }
	public enum AnimationOutType { FADE_OUT }
	public enum LevelOfDebug { LOW }

	static string banner;

	public static void Instantiate(string adUnitId, AdvSize size, AdvOrientation orientation, Position vertical,
		Position horizontal, bool testing, AnimationInType animationIn, AnimationOutType animationOut, LevelOfDebug levelOfDebug)
	{
		banner = $"{size} {orientation} banner of {adUnitId} at {vertical} {horizontal}, in {animationIn}, out {animationOut}";
	}

	public static void EnableAds() => UnityEngine.Debug.Log("Ads enabled: " + banner);
}
