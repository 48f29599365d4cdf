/*
 * Supplies textures for avatars (front and side views), themes, gifts and dealers, each cached by
 * id in its own dictionary of DownloadContainer. A Get call hands back a placeholder texture at
 * once and the real one later. The real texture comes from Resources if the app ships it,
 * otherwise from a versioned asset bundle fetched from the CDN. Every waiting callback is kept in
 * the container and fired when the texture arrives. Downloads share one counter that caps how many
 * run at once, with a lower cap on cellular data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TeenPatti.Network.Packets;
using UnityEngine;

internal class AssetBundleManager : MonoBehaviour
{
		private const int MAX_CONCURRENT_DOWNLOAD_COUNT_WIFI = 15;
		private const int MAX_CONCURRENT_DOWNLOAD_COUNT_CELLULAR = 5;

		/// <summary>
		/// Awake combines the folder names below with this base and the platform folder, so they
		/// hold full URLs only after Awake has run.
		/// </summary>
		private static string URL_LOCATION = "https://cdn.example/v2/";
		private static string AVATARS_URL = "avatars/";
		private static string THEMES_URL = "themes/";
		private static string GIFTS_URL = "gifts/";
		private static string DEALERS_URL = "dealers/";

		public static AssetBundleManager instance;

		private int downloadCount;
		private string platform;

		public Dictionary<int, DownloadContainer> frontAvatars = new Dictionary<int, DownloadContainer> ();
		public Dictionary<int, DownloadContainer> sideAvatars = new Dictionary<int, DownloadContainer> ();
		public Dictionary<int, DownloadContainer> themes = new Dictionary<int, DownloadContainer> ();
		public Dictionary<int, DownloadContainer> gifts = new Dictionary<int, DownloadContainer> ();
		public Dictionary<int, DownloadContainer> dealers = new Dictionary<int, DownloadContainer> ();

		private Texture loadingFrontAvatar;
		private Texture loadingSideAvatar;
		private Texture loadingTheme;
		private Texture defaultTheme;
		private Texture loadingGift;
		private Texture loadingDealer;

		/// <summary>
		/// Holds one asset's texture and every callback waiting for it. The Get methods add a
		/// container before starting its download, and the download coroutines look the container
		/// up by id.
		/// </summary>
		public class DownloadContainer
		{
				public readonly List<Action<Texture>> OnDownloadedEvents = new List<Action<Texture>> ();
				public Texture Texture;

				public DownloadContainer (Action<Texture> onDownloaded)
				{
						OnDownloadedEvents.Add (onDownloaded);
				}

				/// <summary>
				/// True until OnDownloaded stores a texture, so a newly created container counts as
				/// still downloading.
				/// </summary>
				public bool IsDownloading {
						get { return Texture == null; }
				}

				/// <summary>
				/// Stores the texture, then calls each queued callback. A callback that throws is
				/// skipped so the callbacks after it still run.
				/// </summary>
				public void OnDownloaded (Texture texture)
				{
						Texture = texture;
						foreach (var onDownloaded in OnDownloadedEvents) {
								try {
										onDownloaded (texture);
								} catch {
								}
						}	
				}
		}

		void Awake ()
		{
				platform = Application.platform == RuntimePlatform.Android ? "android" : "ios";
				// The URLs are static and outlive this instance. The prefix check stops a second
				// Awake from prefixing them twice. For example, on Android AVATARS_URL becomes
				// URL_LOCATION + "android/avatars/" once and then stays that way.
				if (!AVATARS_URL.StartsWith (URL_LOCATION, StringComparison.Ordinal)) {
						AVATARS_URL = URL_LOCATION + platform + "/" + AVATARS_URL;
						THEMES_URL = URL_LOCATION + platform + "/" + THEMES_URL;
						GIFTS_URL = URL_LOCATION + platform + "/" + GIFTS_URL;
						DEALERS_URL = URL_LOCATION + platform + "/" + DEALERS_URL;
				}
				// The placeholder textures below must load before any Get call, because every Get
				// passes one of them to its callback straight away.
				instance = this;
				loadingFrontAvatar = (Texture)Resources.Load ("Avatars/front_loading");
				loadingSideAvatar = (Texture)Resources.Load ("Avatars/side_loading");
				loadingTheme = (Texture)Resources.Load ("Themes/Theme_Loading");
				defaultTheme = (Texture)Resources.Load ("Themes/Theme1");
				loadingGift = (Texture)Resources.Load ("Gifts/Gift_Loading");
				loadingDealer = (Texture)Resources.Load ("Dealers/Dealer_Loading");
		}

		/// <summary>
		/// Uses a copy built into the app when there is one; otherwise it fetches the bundle. There
		/// is no yield on the Resources path, so that callback fires while StartCoroutine is still
		/// running inside GetFrontAvatar.
		/// </summary>
		private IEnumerator DownloadAvatarFrontTextureCo (AvatarPacketData avatar)
		{
				var frontTex = (Texture)Resources.Load ("Avatars/front_" + avatar.id);
				if (frontTex != null) {
						frontAvatars[avatar.id].OnDownloaded (frontTex);
				} else {
						yield return StartCoroutine (DownloadAssetBundleCo<Texture> (
								"Avatars/Uncompressed/front_" + avatar.id + ".unity3d",
								AVATARS_URL + "front_" + avatar.id + ".unity3d",
								avatar.version,
								bundle => {
										frontAvatars [avatar.id].OnDownloaded ((Texture)bundle.Load ("front_" + avatar.id, typeof(Texture)));
										// Unload(false) frees the bundle but keeps the texture
										// just loaded from it, which the container still holds.
										bundle.Unload (false);
								}));
				}
		}

		private IEnumerator DownloadAvatarSideTextureCo (AvatarPacketData avatar)
		{
				var sideTex = (Texture)Resources.Load ("Avatars/side_" + avatar.id);
				if (sideTex != null) {
						sideAvatars [avatar.id].OnDownloaded (sideTex);
				} else {
						yield return StartCoroutine (DownloadAssetBundleCo<Texture> (
								"Avatars/Uncompressed/side_" + avatar.id + ".unity3d",
								AVATARS_URL + "side_" + avatar.id + ".unity3d",
								avatar.version,
								bundle => {
										sideAvatars [avatar.id].OnDownloaded ((Texture)bundle.Load ("side_" + avatar.id, typeof(Texture)));
										bundle.Unload (false);
								}));
				}
		}

		private IEnumerator DownloadThemeTextureCo (ThemePacketData theme)
		{
				var themeTex = (Texture)Resources.Load ("Themes/Theme" + theme.id);
				if (themeTex != null) {
						themes [theme.id].OnDownloaded (themeTex);
				} else {
						yield return StartCoroutine (DownloadAssetBundleCo<Texture> (
								"Themes/Uncompressed/Theme" + theme.id + ".unity3d",
								THEMES_URL + "Theme" + theme.id + ".unity3d",
								theme.version,
								bundle => {
										themes [theme.id].OnDownloaded ((Texture)bundle.Load ("Theme" + theme.id, typeof(Texture)));
										bundle.Unload (false);
								}));
				}
		}

		private IEnumerator DownloadDealerTextureCo (DealerTemplatePacketData dealer)
		{
				var dealerTex = (Texture)Resources.Load ("Dealers/Dealer" + dealer.Id);
				if (dealerTex != null) {
						dealers [dealer.Id].OnDownloaded (dealerTex);
				} else {
						yield return StartCoroutine (DownloadAssetBundleCo<Texture> (
								"Dealers/Uncompressed/Dealer" + dealer.Id + ".unity3d",
								DEALERS_URL + "Dealer" + dealer.Id + ".unity3d",
								dealer.Version,
								bundle => {
										dealers [dealer.Id].OnDownloaded ((Texture)bundle.Load ("Dealer" + dealer.Id, typeof(Texture)));
										bundle.Unload (false);
								}));
				}
		}

		private IEnumerator DownloadGiftTextureCo (GiftTemplatePacketData gift)
		{
				var giftTex = (Texture)Resources.Load ("Gifts/gift_" + gift.Id);
				if (giftTex != null) {
						gifts [gift.Id].OnDownloaded (giftTex);
				} else {
						yield return StartCoroutine (DownloadAssetBundleCo<Texture> (
								"Gifts/Uncompressed/gift_" + gift.Id + ".unity3d",
								GIFTS_URL + "gift_" + gift.Id + ".unity3d",
								gift.Version,
								bundle => {
										gifts [gift.Id].OnDownloaded ((Texture)bundle.Load ("gift_" + gift.Id, typeof(Texture)));
										bundle.Unload (false);
								}));
				}
		}

		/// <summary>
		/// Three cases by id. A finished entry gets its texture at once. A running download gets
		/// the placeholder now and the real texture later. An unknown id gets the placeholder, a
		/// new container and a new download. One call can therefore invoke the callback twice.
		/// </summary>
		public void GetFrontAvatar (AvatarPacketData avatarPacketData, Action<Texture> onLoadedTexture)
		{
				DownloadContainer frontAvatarDownloadContainer;
				if (frontAvatars.TryGetValue (avatarPacketData.id, out frontAvatarDownloadContainer)) {
						if (frontAvatarDownloadContainer.IsDownloading) {
								onLoadedTexture (loadingFrontAvatar);
								frontAvatarDownloadContainer.OnDownloadedEvents.Add (onLoadedTexture);
						} else {
								onLoadedTexture (frontAvatarDownloadContainer.Texture);
						}
				} else {
						onLoadedTexture (loadingFrontAvatar);
						// The container must be stored before StartCoroutine, because the
						// coroutine indexes frontAvatars by this id at once and would throw if the
						// entry were missing.
						frontAvatars [avatarPacketData.id] = new DownloadContainer (onLoadedTexture);
						StartCoroutine (DownloadAvatarFrontTextureCo (avatarPacketData));
				}
		}

		public void GetSideAvatar (AvatarPacketData avatarPacketData, Action<Texture> onLoadedTexture)
		{
				DownloadContainer sideAvatarDownloadContainer;
				if (sideAvatars.TryGetValue (avatarPacketData.id, out sideAvatarDownloadContainer)) {
						if (sideAvatarDownloadContainer.IsDownloading) {
								onLoadedTexture (loadingSideAvatar);
								sideAvatarDownloadContainer.OnDownloadedEvents.Add (onLoadedTexture);
						} else {
								onLoadedTexture (sideAvatarDownloadContainer.Texture);
						}
				} else {
						onLoadedTexture (loadingSideAvatar);
						sideAvatars [avatarPacketData.id] = new DownloadContainer (onLoadedTexture);
						StartCoroutine (DownloadAvatarSideTextureCo (avatarPacketData));
				}
		}

		public void GetTheme (ThemePacketData themePacketData, Action<Texture> onLoadedTexture, bool showDefault)
		{
				DownloadContainer themeDownloadContainer;
				if (themes.TryGetValue (themePacketData.id, out themeDownloadContainer)) {
						if (themeDownloadContainer.IsDownloading) {
								onLoadedTexture (showDefault ? defaultTheme : loadingTheme);
								themeDownloadContainer.OnDownloadedEvents.Add (onLoadedTexture);
						} else {
								onLoadedTexture (themeDownloadContainer.Texture);
						}
				} else {
						onLoadedTexture (showDefault ? defaultTheme : loadingTheme);
						themes [themePacketData.id] = new DownloadContainer (onLoadedTexture);
						StartCoroutine (DownloadThemeTextureCo (themePacketData));
				}
		}

		public void GetGift (GiftTemplatePacketData giftPacketData, Action<Texture> onLoadedTexture)
		{
				DownloadContainer giftDownloadContainer;
				if (gifts.TryGetValue (giftPacketData.Id, out giftDownloadContainer)) {
						if (giftDownloadContainer.IsDownloading) {
								onLoadedTexture (loadingGift);
								giftDownloadContainer.OnDownloadedEvents.Add (onLoadedTexture);
						} else {
								onLoadedTexture (giftDownloadContainer.Texture);
						}
				} else {
						onLoadedTexture (loadingGift);
						gifts [giftPacketData.Id] = new DownloadContainer (onLoadedTexture);
						StartCoroutine (DownloadGiftTextureCo (giftPacketData));
				}
		}

		public void GetDealer (DealerTemplatePacketData dealerPacketData, Action<Texture> onLoadedTexture)
		{
				DownloadContainer dealerDownloadContainer;
				if (dealers.TryGetValue (dealerPacketData.Id, out dealerDownloadContainer)) {
						if (dealerDownloadContainer.IsDownloading) {
								onLoadedTexture (loadingDealer);
								dealerDownloadContainer.OnDownloadedEvents.Add (onLoadedTexture);
						} else {
								onLoadedTexture (dealerDownloadContainer.Texture);
						}
				} else {
						onLoadedTexture (loadingDealer);
						dealers [dealerPacketData.Id] = new DownloadContainer (onLoadedTexture);
						StartCoroutine (DownloadDealerTextureCo (dealerPacketData));
				}
		}

		/// <summary>
		/// Polls every 2 seconds while there is no network. It then waits frame by frame until the
		/// cache is ready and fewer downloads are running than the cap: 5 on carrier data, 15
		/// otherwise. For example, a sixth request on cellular waits until one of the five running
		/// ones finishes.
		/// </summary>
		public IEnumerator DownloadAssetBundleCo<T> (string asset, string url, int version, Action<AssetBundle> callback) where T : UnityEngine.Object
		{
				while (Application.internetReachability == NetworkReachability.NotReachable) {
						yield return new WaitForSeconds (2);
				}

				while (!Caching.ready || downloadCount >= (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ? MAX_CONCURRENT_DOWNLOAD_COUNT_CELLULAR : MAX_CONCURRENT_DOWNLOAD_COUNT_WIFI)) {
						yield return null;
				}
				downloadCount++;
				// The cache key is url plus version, so raising the version in the packet data
				// forces a new download instead of using the cached bundle.
				using (var www = WWW.LoadFromCacheOrDownload (url, version)) {
						www.threadPriority = ThreadPriority.Low;
						yield return www;
						if (www.error == null) {
								callback (www.assetBundle);
						} else {
								Debug.LogWarning ("Error downloading assetbundle: " + www.error);
								yield return new WaitForSeconds (2);
								// The retry is a new coroutine with the same arguments, started
								// after a 2 second pause. It repeats for as long as the download
								// keeps failing. This coroutine then releases its own slot below.
								StartCoroutine (DownloadAssetBundleCo<T> (asset, url, version, callback));
						}
				}
				downloadCount--;
		}
}
