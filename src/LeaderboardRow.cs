/*
 * Drives one leaderboard row that loads the player's profile picture only while the row's detail
 * image is visible in its panel. While the row is enabled, a coroutine polls visibility every 0.2
 * s. Each change from hidden to visible requests the image for the current FacebookId.
 */
using UnityEngine;
using System.Collections;
public class LeaderboardRow:MonoBehaviour{
	public UIPanel parentPanel;
    public UILabel PlayerName,RankLabel,DetailLabel,Label_level;
    public UISprite DetailImage;
    public UISprite Background;
	public GameObject _profileImageLoader;
	public ButtonEventHandler button_info;
	public UITexture _profileImage;
	private long uniqueId=0;
	private long _facebookId=0;
	private bool isVisible=false;//visibility of DetailImage
	/// <summary>
	/// Id of the last requested image; a repeat request for the same id is skipped.
	/// </summary>
	private long fbIdForImageDownloadInProgress=-9999;

	public long FacebookId{
		get{return _facebookId;}
		// Clearing isVisible makes the next check treat the row as newly visible and fetch the new
		// player's image.
		set{_facebookId=value;isVisible=false;}
	}
	public long UniqueId{get{return uniqueId;}set{uniqueId=value;}}

	public void GetProfileImage(long facebookId){
			if(fbIdForImageDownloadInProgress!=facebookId){
				Debug.Log("Player: "+PlayerName.text+" FacebookId: "+facebookId);
				fbIdForImageDownloadInProgress=facebookId;
				_profileImageLoader.SetActive(true);
				_profileImage.gameObject.SetActive(false);
				FacebookHelper.instance.GetFacebookProfileImage(facebookId,(tex)=>{	
					_profileImageLoader.SetActive(false);
					_profileImage.gameObject.SetActive(true);
					// The row can be given another id while a download runs, so the texture is
					// applied only if it still holds this one.
					if(_facebookId==facebookId)
					_profileImage.mainTexture=tex;
				});
			}
	}
	void OnEnable()
	{
		// Started by name so OnDisable can stop it by name.
		StartCoroutine("ExecuteVisibilityCheck");
	}
	void OnDisable()
	{
		StopCoroutine("ExecuteVisibilityCheck");
	}
	IEnumerator ExecuteVisibilityCheck()
	{
		while(true)
		{
			CheckVisibility();
			yield return new WaitForSeconds(0.2f);
		}
	}
	void CheckVisibility()
	{
		bool isVisibleCurrent=parentPanel.IsVisible(DetailImage);
		if(isVisibleCurrent!= isVisible)
		{
			isVisible=isVisibleCurrent;
			if(isVisible)
			{
				GetProfileImage(_facebookId);
			}
		}
	}
}
