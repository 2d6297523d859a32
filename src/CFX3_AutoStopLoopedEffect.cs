using UnityEngine;

[RequireComponent(typeof (ParticleSystem))]
public class CFX3_AutoStopLoopedEffect : MonoBehaviour
{
	public float effectDuration = 2.5f;
	private float d;

	void OnEnable()
	{
		// The countdown restarts on every enable, so a re-enabled effect runs its full duration
		// again.
		d = effectDuration;
	}

	void Update()
	{
		//Stops an effect gradually after duration 
		//Can be useful for AOE spells
		if(d > 0)
		{
			d -= Time.deltaTime;
			if(d <= 0)
			{
				// Passing true stops child systems too. Particles already emitted live out their
				// lifetime.
				particleSystem.Stop(true);
				//if cfx3_demo_translate.cs is used, then disable animation
				CFX3_Demo_Translate componentCFX3_Demo_Translate = gameObject.GetComponent<CFX3_Demo_Translate>();
				if(componentCFX3_Demo_Translate != null)
				{
					componentCFX3_Demo_Translate.enabled = false;
				}
			}
		}
	}
}
