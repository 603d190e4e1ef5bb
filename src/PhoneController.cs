/*
 * Left-clicking the object named phone in normal mode sets GameManager to zoomin_phone, whose
 * Update then raises the phone and shows its timeline.
 */
using UnityEngine;

public class PhoneController : MonoBehaviour {
	GameManager game_manager;
	
	void Start () {
		game_manager = GameObject.Find("GameManager").GetComponent<GameManager>();
	}
		
	void Update () {
		
		if (Input.GetMouseButtonDown(0))
		{
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit ray_hit;
			if (Physics.Raycast (ray, out ray_hit))
			{
				if(ray_hit.transform.gameObject.name == "phone"){
					if(game_manager.mode == "normal"){
						game_manager.mode = "zoomin_phone";
					}

				}
	 		}
		}
	}
}
