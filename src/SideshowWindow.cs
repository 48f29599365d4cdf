/*
 * Shows another player's sideshow request with their name and avatar, and sends this player's
 * answer through EventDispatcher.SideShowResponse before hiding. Accept sends true; deny and close
 * both send false.
 */
using UnityEngine;

public class SideshowWindow : MonoBehaviour
{
    private UILabel messageLabel;
    private UILabel playerName;
    private UITexture playerAvatar;

    private ButtonEventHandler acceptButton;
    private ButtonEventHandler denyButton;
    private ButtonEventHandler closeButton;

    private EventDispatcher eventDispatcher;
    private AvatarManager avatarManager;

    private void Awake()
    {
        avatarManager = FindObjectOfType<AvatarManager>();

        playerName = transform.FindChild("CenterLabel").GetComponent<UILabel>();
        playerAvatar = transform.FindChild("AvatarImage").GetComponent<UITexture>();

        acceptButton = transform.FindChild("AcceptButton").GetComponent<ButtonEventHandler>();
        denyButton = transform.FindChild("DenyButton").GetComponent<ButtonEventHandler>();
        closeButton = transform.FindChild("CloseButton").GetComponent<ButtonEventHandler>();

        // The dispatcher is found by object name, unlike the avatar manager, so the scene object
        // must be named EventDispatcher.
        eventDispatcher = GameObject.Find("EventDispatcher").GetComponent<EventDispatcher>();
    }

    private void DoAccept()
    {
        eventDispatcher.SideShowResponse(true);
        Hide();
    }

    private void DoDeny()
    {
        eventDispatcher.SideShowResponse(false);
        Hide();
    }

    private void Start()
    {
        acceptButton.Clicked += DoAccept;
        denyButton.Clicked += DoDeny;
        closeButton.Clicked += DoDeny;
    }

    public void Show(string username, int avatarId)
    {
        gameObject.SetActive(true);
        playerName.text = username + " requested a sideshow. Do you want to accept?";

        // The texture is set from the avatar manager's callback instead of being returned, so the
        // earlier avatar can stay visible until the callback runs.
        avatarManager.GetAvatarImageById(avatarId, true, (texture) =>
        {
            playerAvatar.mainTexture = texture;
        });
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
