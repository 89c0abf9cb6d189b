// Stand-in for the Google Mobile Ads plug-in's AdRequest (not available here): only a parameter type of the project's
// IGoogleMobileAdsBannerClient; no member is used.
namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
	}
}
