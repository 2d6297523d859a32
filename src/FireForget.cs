using UnityEngine;
using System.Collections;
 
/// <summary>
/// Class to make an HTTP request. It's kind of a fire-and-forget thing - the response is only logged.
/// </summary>
public class FireForget : MonoBehaviour
{
    public string fireUrl;
 
    // Use this for initialization
    void Start ()
    {
		// The request is sent once at Start, so fireUrl must already be set.
		WWW www = new WWW(fireUrl);
		StartCoroutine(WaitForRequest(www));
    }
 
    IEnumerator WaitForRequest( WWW www )
    {
        yield return www;
 
        if (www.error == null)
        {
            Debug.Log("WWW Ok!: " + www.data);
        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
        }
		www.Dispose();

		// Removes only this component and leaves the GameObject in place.
		Destroy (this);
		
    }
}
