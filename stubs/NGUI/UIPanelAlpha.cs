// Stand-in for the UI library's panel fader (NGUI): the scripts only hold a reference to it.
using UnityEngine;

public class UIPanelAlpha : MonoBehaviour { }
