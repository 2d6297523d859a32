// Stand-in for the UI library's label (NGUI): its text and colour, state only.
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text = string.Empty;
	public Color color = Color.white;

	public float alpha {
		get { return color.a; }
		set { color.a = value; }
	}
}
