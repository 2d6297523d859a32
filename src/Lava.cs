/*
 * A lava blob that gets a random push which fades within a few physics steps, and keeps a ground
 * shadow that grows with height. Below height 3 it explodes once: it pushes nearby rigidbodies,
 * kills players near it through the game manager, and is destroyed five seconds later.
 */
using UnityEngine;

public class lava : MonoBehaviour {

	private const float PSP_EXP_FORCE 	= 0.5f;		// incidencia de la distancia en la explosi칩n de fuerza sobre los players
	private const float PSP_KILL_RADIUS	= 0.09f; 	// explosion de aniquilacion alrededor del bicho

	// usadas en nueva version, sin el colisionador secundario
	private const float START_FORCE 	= 15.0f;	// empuje inicial de lava
	/// <summary>
	/// Each physics step multiplies lavaForce by this, so the push goes 15, 1.5, 0.15 times
	/// forceDir.
	/// </summary>
	private const float FORCE_FALLOFF 	= 0.1f;		// incidencia de velocidad en empuje, resto cada frame
	
	// referencias a componentes y gameobjects prefabricados
	private GameMgr gMgr;
	public Transform pfx;
	public Transform renderObject;
	public Transform shadowObject;
	public Transform roof;
	private Vector3 forceDir;
	/// <summary>
	/// Set only by Explode; it stops a second explosion and all further pushing in FixedUpdate.
	/// </summary>
	private bool exploded = false;
	private float lavaForce = START_FORCE;
	
	
	// Use this for initialization
	void Start () {

		// preparamos sombra
		shadowObject.parent = gMgr.mapJunk;

		// calculamos fuerza y direcci铆n del impacto
		forceDir = new Vector3(
			Random.Range(-30.0f, 30.0f),
			Random.Range(25.0f, 100.0f),
			Random.Range(-50.0f, 50.0f)
		);
		
		// ignoramos la colision con el techo
		roof = GameObject.Find("blocking-ceiling").transform;
		Physics.IgnoreCollision(collider, roof.collider);
	}
	
	// set mandatory references
	void Awake(){
		GameObject state = GameObject.Find("state");
		// Awake runs before Start, so gMgr is ready when Start moves the shadow under mapJunk.
		gMgr = state.GetComponent<GameMgr>();
	}
	
	// Update is called once per frame
	void Update () {
		if(transform.position.y < 3 && !exploded)
			Explode ();
		
		// recalculamos posici贸n y deformaci贸n de la sombra
		shadowObject.localEulerAngles = new Vector3(0,0,0);
		shadowObject.position = new Vector3(transform.position.x, 1f, transform.position.z);
		// Heights below 20 count as 20, so the scale never falls below about 0.67; at y 30 it is 2
		// * 0.5 = 1, and from 60 up it stays at 2.
		float scale = 2f * Mathf.Clamp01(Mathf.Max(transform.position.y, 20.0f) / 60.0f);
		shadowObject.localScale = new Vector3(scale, scale, scale);
	}

	//  movimientos de lava
	void FixedUpdate(){
		if(exploded) return;

		rigidbody.AddForce(forceDir * lavaForce);
		
		lavaForce *= FORCE_FALLOFF;
	}

	// explotar enemigo
	void Explode ()
	{
		// evitamos entrar de nuevo
		exploded = true;
		
		// mostramos la explosion y ocultamos el render del objeto
		pfx.gameObject.SetActive(true);
		renderObject.gameObject.SetActive(false);
		shadowObject.gameObject.SetActive(false);
		
		// desactivamos la colision para no afectar la bala nuevamente
		collider.enabled = false;
		
		// explosi贸n para mover cosas cercanas
		foreach (Collider near in Physics.OverlapSphere(transform.position, gMgr.GetPlayAreaDistance(0.5f)))
			if (near.rigidbody != null)
				near.rigidbody.AddExplosionForce(100, transform.position, gMgr.GetPlayAreaDistance(0.5f));
		// Kinematic keeps physics from moving the body after the blast.
		rigidbody.isKinematic = true;
		
		// calculamos distancia en que debe estar una unidad para morir
		gMgr.KillPlayersNear(transform.position, gMgr.GetPlayAreaDistance(PSP_KILL_RADIUS), true);

		// sonido de explosi贸n, tomado desde SFX_ROOT
		gMgr.sfxRootExpl2.audio.Play();
		
		// borramos el objeto
		Invoke ("DestroyMe", 5.0f);
	}
	
	void DestroyMe (){
		// Start moved the shadow under mapJunk, so it is no longer a child and must be destroyed
		// on its own.
		Destroy(shadowObject.gameObject);
		Destroy(this.gameObject);
	}
}
