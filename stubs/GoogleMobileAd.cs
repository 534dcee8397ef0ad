// Stand-in for the mobile ad plugin (GoogleMobileAd): no ad service is reached. It keeps the banners
// that were created and whether each is shown, so the host can print it.
using System.Collections.Generic;
using UnityEngine;

public enum GoogleGender { Male }
public enum AndroidMonth { APRIL }
public enum GADBannerSize { BANNER }

public class GoogleMobileAdBanner
{
	public int id;
	public bool ShowOnLoad = true;
	public bool IsShown;

	public void Show() { IsShown = true; }
	public void Hide() { IsShown = false; }
	public void Refresh() { }
}

public static class GoogleMobileAd
{
	public static readonly List<GoogleMobileAdBanner> banners = new List<GoogleMobileAdBanner>();
	static int lastId;

	public static void Init() { }
	public static void SetBannersUnitID(string unitId, string tabletUnitId, string iosUnitId) { }
	public static void SetGender(GoogleGender gender) { }
	public static void AddKeyword(string keyword) { }
	public static void SetBirthday(int year, AndroidMonth month, int day) { }
	public static void TagForChildDirectedTreatment(bool tag) { }

	public static GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
	{
		var banner = new GoogleMobileAdBanner { id = ++lastId };
		banners.Add(banner);
		return banner;
	}

	public static void DestroyBanner(int id) { banners.RemoveAll(b => b.id == id); }
}
