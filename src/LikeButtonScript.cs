/*
 * Gives one motivation point each time clickMsg runs, then disables the host Button so it cannot
 * be pressed again. It also spawns a motivation effect under Fx_group at the button's x and y.
 */
using UnityEngine;
using UnityEngine.UI;

public class LikeButtonScript : MonoBehaviour {
	private GameManager game_manager;

	// Use this for initialization
	void Start () {
		game_manager = GameObject.Find("GameManager").GetComponent<GameManager>();
	}
	public void clickMsg(){
		game_manager.motivate();

		gameObject.GetComponent<Button>().interactable = false;
		
		GameObject fx = Resources.Load<GameObject>("Prefabs/motivation_fx");
		GameObject motfx = (GameObject)Instantiate(fx, new Vector3(transform.position.x,transform.position.y,transform.parent.parent.parent.transform.position.z-5), fx.transform.rotation);
		motfx.transform.parent = GameObject.Find("Fx_group").transform;
		// After parenting, the effect is moved onto Fx_group's depth.
		motfx.transform.position = new Vector3(transform.position.x, transform.position.y, motfx.transform.parent.transform.position.z);
			
	}
	
}
