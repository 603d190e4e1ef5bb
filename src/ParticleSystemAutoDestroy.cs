/*
 * Draws its particle system on the custom_fx sorting layer and destroys its object once the system
 * has finished.
 */
using UnityEngine;

public class ParticleSystemAutoDestroy : MonoBehaviour {

	private ParticleSystem ps;

	void Start () {

		ps = particleSystem;
		ps.renderer.sortingLayerName = "custom_fx";
		ps.renderer.sortingOrder = 2;
	}
	
	// Update is called once per frame
	void Update () {
		if(!ps.IsAlive()) {
			Destroy(this.gameObject);
		}
	}
}
