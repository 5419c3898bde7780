/*
 * Wraps a map icon's background, symbol and label. The sprites are set by ID through IconProvider
 * and read back as the sprite name. Width is the background's width, which CellView uses to space
 * icons.
 */
using UnityEngine;

public class MapIconView : MonoBehaviour {

	[SerializeField]
	SpriteRenderer background;

	[SerializeField]
	SpriteRenderer icon;

	[SerializeField]
	GameLabelView label;

    public float Width {
        get {
            return this.background.sprite.bounds.size.x;
        }
    }

	public string BackgroundId {
        get {
            return background.sprite.name;
        }
        set {
            background.sprite = IconProvider.GetIcon(value);
        }
	}

	public string IconId {
        get {
            return icon.sprite.name;
        }
        set {
            icon.sprite = IconProvider.GetIcon(value);
		}
	}	

	public bool ShowLabel {
        get {
            return this.label.gameObject.activeSelf;
        }
        set {
            label.gameObject.SetActive(value);
		}
	}

	public string LabelText {
        get {
            return label.Text;
        }
        set {
            label.Text = value;
		}
	}

}
