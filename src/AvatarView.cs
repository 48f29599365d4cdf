/*
 * Draws one avatar tile: its texture, its locked or unlocked state, and either a price or an owned
 * label. Awake finds the child objects by path, so both setters work only after Awake has run.
 * SetAvatarData is used for the first fill and also writes the unlock-level and cost texts.
 * UpdateAvatarData refreshes only the image and the visibility state.
 */
using UnityEngine;

public class AvatarView : MonoBehaviour
{
    /// <summary>
    /// Set by the popup on tiles that hold an avatar; its refresh loops skip inactive tiles.
    /// </summary>
    public bool IsActive = false;

    [HideInInspector]
    public int AvatarId;

    private GameObject group_locked;
    private GameObject group_unlocked;

    private UILabel label_cost;
    private UILabel label_owned;
    private UILabel label_locked;

    private UITexture sprite_avatar;

    private GameModel gameModel;

    void Awake()
    {
        gameModel = FindObjectOfType<GameModel>();

        group_locked = transform.FindChild("Group_Locked").gameObject;
        group_unlocked = transform.FindChild("Group_Unlocked").gameObject;

        label_cost = transform.FindChild("Label_Cost").GetComponent<UILabel>();
        label_owned = transform.FindChild("Label_Owned").GetComponent<UILabel>();
        label_locked = transform.FindChild("Group_Locked/Label_Unlock").GetComponent<UILabel>();
        sprite_avatar = transform.FindChild("Sprite_Avatar").GetComponent<UITexture>();
    }

    public void SetAvatarData(Texture tex, bool isUnlocked, bool hasPurchased, int cost, bool costChips, int requiredLevel)
    {
        sprite_avatar.mainTexture = tex;

        group_unlocked.SetActive(isUnlocked);
        group_locked.SetActive(!isUnlocked);

        // The price shows only for unowned avatars with a positive cost. A free avatar counts as
        // owned once unlocked: cost 0 and unlocked shows the owned label, while cost 0 and locked
        // shows neither label.
        label_cost.gameObject.SetActive(!hasPurchased && cost > 0);
        label_owned.gameObject.SetActive(hasPurchased || (cost == 0 && isUnlocked));
        
        label_locked.text = string.Format("Unlock at\nLevel {0:n0}", requiredLevel);
        // The prefix chooses the chip or gold marker, and {1:n0} adds group separators, e.g. 25000
        // becomes "25,000" in a comma-grouping culture.
        label_cost.text = string.Format("{0}{1:n0}", costChips ? "[-Chip-] " : "[-Gold-]", cost);
    }
    public void UpdateAvatarData(Texture tex, bool isUnlocked, bool hasPurchased, int cost)
    {
        sprite_avatar.mainTexture = tex;

        group_unlocked.SetActive(isUnlocked);
        group_locked.SetActive(!isUnlocked);

        label_cost.gameObject.SetActive(!hasPurchased && cost > 0);
        label_owned.gameObject.SetActive(hasPurchased || (cost == 0 && isUnlocked));
    }
}
