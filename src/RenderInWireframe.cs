using UnityEngine;

public class RenderInWireframe : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnPreRender () {
		GL.wireframe = true;
	}

	/// <summary>
	/// GL.wireframe is global state, so it is reset after this camera.
	/// </summary>
	void OnPostRender () {
		GL.wireframe = false;
	}
}
