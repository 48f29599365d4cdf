/*
 * Fetches profile pictures from the Facebook Graph picture endpoint by numeric id and keeps them
 * in a per-id texture cache, falling back to a default texture when the id is not positive or the
 * download returns no bytes. Awake publishes the component as the static instance and loads the
 * default and mask textures, so it must run before any request. LoadFriendsFacebookImages
 * prefetches every friend of the current player into the cache. GetFacebookProfileImage answers
 * from the cache when it can and otherwise downloads through a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.AttributeUsage(System.AttributeTargets.Property)]
public class ExposePropertyAttribute : System.Attribute
{
    public ExposePropertyAttribute()
    {
    }
}

public class FacebookHelper : MonoBehaviour
{
    public static FacebookHelper instance;
    public string AccessToken;

    public Texture photoMask
    {
        get;
        private set;
    }

    public Texture2D DefaultProfileImage;
    GameModel gameModel;

    /// <summary>
    /// Keyed by Facebook id. Once an id is present, GetFacebookProfileImage returns its texture
    /// without making a request.
    /// </summary>
    private Dictionary<long, Texture2D> facebookImages = new Dictionary<long, Texture2D>();

    void Awake()
    {
        instance = this;
        DefaultProfileImage = (Texture2D)Resources.Load("CallezaImage");
        photoMask = Resources.Load<Texture>("PhotoMask");
        gameModel = FindObjectOfType<GameModel>();
    }

    public void LoadFriendsFacebookImages()
    {
        foreach (var kvp in gameModel.ThisPlayer.Friends)
        {
            // This callback stores whatever texture arrives, including the default for ids of zero
            // or below or for empty responses, so those ids are later served the default without a
            // retry.
            GetProfileImageForCaching(kvp.Value.friendFacebookId, StoreInFacebookImages);
        }
    }

    private void StoreInFacebookImages(long id, Texture2D texture)
    {
        // Overwriting an existing key avoids the exception Dictionary.Add throws on a duplicate
        // id.
        if (facebookImages.ContainsKey(id))
        {
            facebookImages[id] = texture;
        }
        else
        {
            facebookImages.Add(id, texture);
        }
    }

    private void GetProfileImageForCaching(long id, System.Action<long,Texture2D> callback)
    {
        if (id > 0)
            StartCoroutine(GetProfileImageForCachingCo(id, callback));
        else
            callback(id, DefaultProfileImage);
    }

    private IEnumerator GetProfileImageForCachingCo(long id, System.Action<long,Texture2D> callback)
    {
        WWW imageRequest = new WWW("http://graph.facebook.com/" + id + "/picture?height=200&type=normal&width=200");
        yield return imageRequest;

        // A response of zero bytes counts as a failed download.
        if (imageRequest.size > 0)
            callback(id, imageRequest.texture);
        else
            callback(id, DefaultProfileImage);
    }

    public void GetFacebookProfileImage(long id, System.Action<Texture2D> callback)
    {
        // On a cache hit the callback runs synchronously, before this method returns.
        if (facebookImages.ContainsKey(id))
        {
            if (callback != null)
                callback(facebookImages[id]);
            return;
        }

        if (id > 0)
            StartCoroutine(GetFacebookProfileImageCo(id, callback));
        else if (callback != null)
            callback(DefaultProfileImage);
    }

    private IEnumerator GetFacebookProfileImageCo(long id, System.Action<Texture2D> callback)
    {
        WWW imageRequest;

        // If the request constructor throws, imageRequest becomes null and the caller receives the
        // default texture.
        try
        {
            imageRequest = new WWW("http://graph.facebook.com/" + id + "/picture?height=200&type=normal&width=200");
        }
        catch
        {
            imageRequest = null;
        }

        if (imageRequest != null)
        {
            yield return imageRequest;

            if (imageRequest.size > 0)
            {
                if (callback != null)
                    callback(imageRequest.texture);

                // Only successful downloads are cached on this path. A failed id is requested
                // again on its next call.
                UpdateCachedImages(id, imageRequest.texture);
            }
            else
            {
                if (callback != null)
                    callback(DefaultProfileImage);
            }
        }
        else
            if (callback != null)
            callback(DefaultProfileImage);
    }

    private void UpdateCachedImages(long id, Texture2D texture)
    {
        if (facebookImages.ContainsKey(id))
        {
            facebookImages[id] = texture;
        }
        else
        {
            facebookImages.Add(id, texture);
        }
    }

}
