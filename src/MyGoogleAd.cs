/*
 * The banner ad: created at the bottom of the screen and loaded at Start, hidden by HideAdd.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;

public class MyGoogleAd : MonoBehaviour {
	static MyGoogleAd ms_Instance;
	
	public string _AdUnitId = "YOUR_AD_UNIT_ID";
	
	private IGoogleMobileAdsBannerClient _BannerClient;
	
	void Start() {
		_BannerClient = new BannerClient();
		_BannerClient.CreateBannerView(_AdUnitId, AdSize.SmartBanner, AdPosition.Bottom);
		_BannerClient.LoadAd(new AdRequest.Builder().Build());
	}
	
	public void HideAdd() {
		_BannerClient.HideBannerView();
	}
	
	public static MyGoogleAd Instance {
		get {
			if (ms_Instance == null) {
				ms_Instance = FindObjectOfType(typeof(MyGoogleAd)) as MyGoogleAd;
				if (ms_Instance == null) {
					GameObject initObject = new GameObject();
					initObject.AddComponent("MyGoogleAd");
					initObject.name = "MyGoogleAd";
					ms_Instance = FindObjectOfType(typeof(MyGoogleAd)) as MyGoogleAd;
				}
			}
			return ms_Instance;
		}
	}
}
