/*
 * Popup that previews a screenshot and collects an optional message. Show stores a confirmation
 * callback and the texture, then opens the popup. The yes button passes the typed text to that
 * callback, clears the field and hides. Close, no and Escape only hide. Awake finds its children
 * by fixed hierarchy paths, so renaming them in the scene breaks the lookup.
 */
using System;
using UnityEngine;

public class FbScreenshotView : PopupView
{
        GameView gameView;

        ButtonEventHandler button_close;
        ButtonEventHandler button_yes;
        ButtonEventHandler button_no;

        UILabel label_message;
        UITexture tex_screenshot;
        UIInput input;

        Action<string> yesEvent;

        protected override void Awake()
        {
            base.Awake();

            gameView = FindObjectOfType<GameView>();

            button_close = transform.FindChild("Button_Close").GetComponent<ButtonEventHandler>();
            button_yes = transform.FindChild("Button_Yes").GetComponent<ButtonEventHandler>();
            button_no = transform.FindChild("Button_No").GetComponent<ButtonEventHandler>();

            label_message = transform.FindChild("Sprite_MessageBg/Input_Message").GetComponent<UILabel>();
            // The label and the input sit on the same child. The label supplies the text and the
            // input is cleared with it after confirming.
            input = transform.FindChild("Sprite_MessageBg/Input_Message").GetComponent<UIInput>();
            tex_screenshot = transform.FindChild("Tex_Screenshot").GetComponent<UITexture>();

            gameView.RemoveCameraFromScreen(gameObject);
        }

        void Start()
        {
            button_close.Clicked += () => Hide();
            button_yes.Clicked += () =>
                {
                    if (yesEvent != null)
                    {
                        // Text that still holds the placeholder sends an empty string. For
                        // example, "(optional)" gives "", while "Nice hand" is passed through
                        // unchanged.
                        yesEvent(label_message.text.Contains("(optional)") ? string.Empty : label_message.text);
                        label_message.text = string.Empty;
                        input.value = string.Empty;
                    }
                    Hide();
                };
            button_no.Clicked += () => Hide();
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
                Hide();
        }

        public void Show(Texture2D texture, Action<string> yesCallback = null)
        {
            // Each Show replaces the previous callback. With null, yes only hides the popup.
            yesEvent = yesCallback;
            tex_screenshot.mainTexture = texture;
            base.Show();
        }

        public override void Hide()
        {
            base.Hide();
        }
    }
