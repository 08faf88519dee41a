/*
 * Supplies one UI button whose image and visibility follow the plugin's button status. GetButton
 * builds the button once and wires taps to the plugin. While the component is enabled, every
 * notification message, whatever its text, re-reads the status and refreshes the image and the
 * plugin-driven hidden flag. The nested button type merges that flag with the visibility the
 * caller asks for.
 */
using UnityEngine;

public class GGUIGiftizButton : MonoBehaviour {

    private GGGiftizButton button;

    public class GGGiftizButton : UIZoomButton { 
        /// <summary>
        /// The same UV rect serves as both the normal and the highlighted frame.
        /// </summary>
        public GGGiftizButton(UIToolkit manager, Rect frame, int depth, UIUVRect uvFrame) : base(manager, frame, depth, uvFrame, uvFrame) {
        }

        public static new GGGiftizButton create(UIToolkit manager, string filename) {
            UITextureInfo textureInfo = manager.textureInfoForFilename(filename);
            Rect frame = new Rect(0, 0, textureInfo.frame.width, textureInfo.frame.height);
            return new GGGiftizButton(manager, frame, 1, textureInfo.uvRect); 
        }

        public override void setSpriteImage (string filename) {
            base.setSpriteImage(filename);
            // This keeps the highlighted frame on the same image as the normal one after a swap.
            highlightedUVframe = manager.uvRectForFilename (filename);
        }

        private bool giftizHidden_;
        private bool userHiddenPreference;
    
        public override bool hidden {
            get {
                return base.hidden;
            }
            set {
                userHiddenPreference = value;
                // The button shows only when neither the caller nor the plugin hides it. For
                // example, caller false with the plugin flag true gives hidden, and clearing the
                // plugin flag later shows the button again because the caller's choice is stored.
                base.hidden = userHiddenPreference || giftizHidden;
            }
        }

        public virtual bool giftizHidden {
            get {
                return giftizHidden_;
            }
            set {
                giftizHidden_ = value;
                hidden = userHiddenPreference;
            }
        }
    }
    
    public static GGUIGiftizButton FindInScene() {
        // Returns null when no object has that name.
        GameObject gameObject = GameObject.Find("GiftizButton");
        if (gameObject != null) {
            return gameObject.GetComponent<GGUIGiftizButton>();
        }
        return null;
    }

    

    void OnDisable() {
        Debug.Log ("OnDisable Giftiz");
        GGNotificationCenter.instance.onMessage -= OnMessage;
    }

    void OnEnable() {
        Debug.Log ("OnEnable Giftiz");
        GGNotificationCenter.instance.onMessage += OnMessage;
    }

    public void OnMessage(string message) {
        Debug.Log ("GGUIGiftizButton messsage " + message);
        ReloadButton();
    }
    

    private void ReloadButton() {
        // There is nothing to refresh before GetButton has created the button.
        if (button == null)
            return;

        button.setSpriteImage(ImageNameForButton());
        button.giftizHidden = !IsButtonVisible();
    }

    public GGUIGiftizButton.GGGiftizButton GetButton(UIToolkit toolkit) {
        if (button != null)
            return button;

        string buttonImage = ImageNameForButton();
        button = GGUIGiftizButton.GGGiftizButton.create(toolkit, buttonImage);

        button.onTouchUpInside += (UIButton b) => {
            GGGiftizPlugin.instance.ButtonClicked();
        };

        button.giftizHidden = !IsButtonVisible();
        return button;
    }

    private bool IsButtonVisible() {
        
        string state = GGGiftizPlugin.instance.GetButtonStatus();
        return state != GGGiftizPlugin.ButtonInvisible;
    }

    private string ImageNameForButton() {
        string state = GGGiftizPlugin.instance.GetButtonStatus();
        if (state == GGGiftizPlugin.ButtonNaked) {
            return "giftiz_logo_self.png";
        } else if (state == GGGiftizPlugin.ButtonBadge) {
            return "giftiz_logo_badge_self.png";
        } else if (state == GGGiftizPlugin.ButtonWarning) {
            return "giftiz_logo_warning_self.png";
        } else {
            return "giftiz_logo_self.png";
        }
    }

    // Use this for initialization
    void Start () {
    }
    
    // Update is called once per frame
    void Update () {
    }
}
