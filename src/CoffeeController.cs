/*
 * Handles the coffee cup: a left click whose raycast hits the object named coffee_cup starts
 * brewing through GameManager. The coffee object is hidden again once its smokinhot particle
 * effect has finished.
 */
using UnityEngine;

public class CoffeeController : MonoBehaviour {
	private GameManager game_manager;
	public GameObject coffee;

	// Use this for initialization
	void Start () {
		game_manager = GameObject.Find("GameManager").GetComponent<GameManager>();
	}
	
	// Update is called once per frame
	void Update () {

		if (Input.GetMouseButtonDown(0)){
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit ray_hit;
			if (Physics.Raycast (ray, out ray_hit)){
				
		 		if(ray_hit.transform.gameObject.name == "coffee_cup"){
		 			// Brewing only starts from normal mode and only after the previous caffeine
		 			// has run out.
		 			if(game_manager.mode == "normal" && game_manager.caffeine_level == 0){
						game_manager.mode = "makin_coffee";
					}
				}
			}
		}

		if(coffee.activeSelf){

			if(!coffee.transform.Find("smokinhot").gameObject.GetComponent<ParticleSystem>().IsAlive()){
				coffee.SetActive(false);
			}

		}


	
	}
	/// <summary>
	/// Called by GameManager when the brewing transition finishes.
	/// </summary>
	public void fillUp(){
		coffee.SetActive(true);

	}
}
