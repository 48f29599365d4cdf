using System.Collections;
using UnityEngine;

public class SweepStakesRankingView : MonoBehaviour
{
	public UIPanel parentPanel;

	public UILabel PlayerName;
	public UILabel RankLabel;
	public UILabel DetailLabel;
	public UISprite DetailImage;
	public UISprite Background;
	public GameObject _profileImageLoader;
	public UITexture _profileImage;

	public UISprite TopSpot;

	private long uniqueId;
	private long _facebookId= 0;
	private bool isVisible = false;
	private long fbIdForImageDownloadInProgress = 0;

	/// <summary>
	/// Gets or sets the facebook identifier.
	/// </summary>
	/// <value>The facebook identifier.</value>
	public long FacebookId
	{
		get { return _facebookId; }
		set 
		{ 
			_facebookId = value; 
			// Reset so the next visibility check sees a change and loads the new picture.
			isVisible = false; 
		}
	}

	/// <summary>
	/// Gets or sets the unique identifier.
	/// </summary>
	/// <value>The unique identifier.</value>
	public long UniqueId
	{
		get { return uniqueId; }
		set { uniqueId = value; }
	}

	/// <summary>
	/// Gets the profile image.
	/// </summary>
	/// <param name="facebookId">Facebook identifier.</param>
	public void GetProfileImage(long facebookId)
	{
		// Skips a repeat request for the same id while a load for it is pending or done.
		if (fbIdForImageDownloadInProgress != facebookId)
		{
			fbIdForImageDownloadInProgress = facebookId;
			_profileImageLoader.SetActive(true);
			_profileImage.gameObject.SetActive(false);
			FacebookHelper.instance.GetFacebookProfileImage(facebookId, (Texture2D tex) =>
			{
				_profileImageLoader.SetActive(false);
				_profileImage.gameObject.SetActive(true);
				// The loader is hidden in any case, but the texture is applied only if the row
				// still shows the same player, since rows are reused.
				if (_facebookId == facebookId)
				{
					_profileImage.mainTexture = tex;
				}
			});
		}
	}

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	void OnEnable()
	{
		// Started by name so OnDisable can stop it by name.
		StartCoroutine("ExecuteVisibilityCheck");
	}

	/// <summary>
	/// Raises the disable event.
	/// </summary>
	void OnDisable()
	{
		StopCoroutine("ExecuteVisibilityCheck");
	}

	/// <summary>
	/// Executes the visibility check.
	/// </summary>
	/// <returns>The visibility check.</returns>
	IEnumerator ExecuteVisibilityCheck()
	{
		while (true)
		{
			CheckVisibility();
			// Checks five times a second rather than every frame.
			yield return new WaitForSeconds(0.2f);
		}
	}

	/// <summary>
	/// Check the visibility.
	/// </summary>
	void CheckVisibility()
	{
		// A picture is loaded only when the row turns visible inside its panel, not while it is
		// scrolled out.
		bool isCellVisible = parentPanel.IsVisible(DetailImage);

		if (isCellVisible != isVisible)
		{
			isVisible = isCellVisible;

			if (isVisible)
			{
				GetProfileImage(_facebookId);
			}
		}
	}
}
