/*
 * One chat line in the history grid: SetMessage sets its text and shows the background sprite only
 * for private messages.
 */
using UnityEngine;

public class ChatObjectMono : MonoBehaviour {

    private UISprite sprite_background;
    private UILabel label_text;

    private void Awake()
    {
        sprite_background = transform.FindChild("Label_Text/Sprite_Background").GetComponent<UISprite>();
        label_text = transform.FindChild("Label_Text").GetComponent<UILabel>();
    }

    public void SetMessage(string message, bool isPublic)
    {
        label_text.text = message;
        sprite_background.enabled = !isPublic;
    }
}
