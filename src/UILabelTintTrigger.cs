using UnityEngine;

public class UILabelTintTrigger : MonoBehaviour {

    public Color tintTo;
    private Color originalColor;
    private UILabel label;

	// Use this for initialization
	void Start () {
        label = GetComponent<UILabel>();
        // Captured once in Start; TintOff restores this, undoing any color set later.
        originalColor = label.color;
	}

    public void TintOn() {
        label.color = tintTo;
    }

    public void TintOff() {
        label.color = originalColor;
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
