using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// The one instance that lives across scenes: it keeps the chosen map and counts the time towards
/// the next advert.
/// </summary>
public class AdsControl : MonoBehaviour
{
	public static AdsControl Instance;

	public int currentMapInt;
	public float playTimeToAd;

	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
		playTimeToAd += Time.deltaTime;
	}

	public void showAds()
	{
		Advertisement.Show();
	}
}
