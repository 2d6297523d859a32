using UnityEngine;

public class CFX3_Demo_Translate : MonoBehaviour {
    //Demo effect projectile script
    //Moves CFX3 demo effect translate, on build version just disable

    public float speed = 30.0f;
    public Vector3 rotation = Vector3.forward;
    public Vector3 axis = Vector3.forward;
    public bool gravity;
    Vector3 dir;

    void Start()
    {
        // Each random angle is scaled per axis by rotation. The default forward vector randomizes
        // only the z roll.
        dir = new Vector3(Random.Range(0, 360.0f), Random.Range(0, 360.0f), Random.Range(0, 360.0f));
        dir.Scale(rotation);
        transform.localEulerAngles = dir;
    }

    void Update()
    {
        // Movement is in local space, so the random start rotation sets the travel direction.
        transform.Translate(axis * speed * Time.deltaTime, Space.Self);
    }
}
