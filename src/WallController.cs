/*
 * Left-clicking an object named wall or table while the phone is up sets GameManager to
 * zoomout_phone, which lowers the phone, locks its screen again and returns to normal mode.
 */
using UnityEngine;

public class WallController : MonoBehaviour {
	private GameManager game_manager;

	void Start () {
		game_manager = GameObject.Find("GameManager").GetComponent<GameManager>();
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown(0))
		{
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit ray_hit;
			if (Physics.Raycast (ray, out ray_hit))
			{
			 		if(ray_hit.transform.gameObject.name == "wall" || ray_hit.transform.gameObject.name == "table"){
						if(game_manager.mode == "phone"){
							game_manager.mode = "zoomout_phone";
						}
					}
				}
		}
	}
}
