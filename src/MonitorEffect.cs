/*
 * Animates the two picture sets on the monitor. Key presses while motivated flip through the pages
 * of the current set. Each progress step from GameManager calls advance, which after enough steps
 * switches to the other set and starts it on its first page.
 */
using UnityEngine;
using UnityEngine.UI;

public class MonitorEffect : MonoBehaviour {

	public GameObject[] sets;
	/// <summary>
	/// Progress steps each set stays up: 10 for set 0, 50 for set 1.
	/// </summary>
	private int[] durations;
	/// <summary>
	/// Key presses each page stays shown; set 0 has five pages and set 1 has three.
	/// </summary>
	private int[][] page_durations;
	
	/// <summary>
	/// Play starts on set 1, so the first switch to set 0 happens on the 50th advance.
	/// </summary>
	private int current_set = 1;
	private int advance_count;
	private int current_page;
	private int stroke_count;
	private GameManager game_manager;

	void Start () {
		game_manager = GameObject.Find("GameManager").GetComponent<GameManager>();

		durations = new int[2];
		durations[0] = 10;
		durations[1] = 50;

		page_durations = new int[2][];
		page_durations[0] = new int[5];
		page_durations[1] = new int[3];

		page_durations[0][0] = 5;
		page_durations[0][1] = 5;
		page_durations[0][2] = 5;
		page_durations[0][3] = 8;
		page_durations[0][4] = 8;
		
		page_durations[1][0] = 100;
		page_durations[1][1] = 8;
		page_durations[1][2] = 8;
		
	}
	
	// Update is called once per frame
	void Update () {

		if(game_manager.motivation > 0){
			if(Input.anyKeyDown){
				// A page of 5 flips on the fifth press: strokes count 0 to 4, and the press that
				// finds 4 + 1 not below 5 moves on, wrapping after the last page.
				if(stroke_count + 1 < page_durations[current_set][current_page]){
					stroke_count ++;
				} else {
					stroke_count = 0;
					if(current_page + 1 < page_durations[current_set].Length){
						current_page ++;
					} else {
						current_page = 0;
					}
					for(uint i = 0; i < page_durations[current_set].Length; i++){
						
						if(i == current_page){
							sets[current_set].transform.Find("pic_" + i).gameObject.SetActive(true);
						} else {
							sets[current_set].transform.Find("pic_" + i).gameObject.SetActive(false);
						}
						
					}
				}

			}
		}


	}

	public void advance(){

		if(advance_count + 1 < durations[current_set]){
			advance_count++;
		} else {
			advance_count = 0;
			current_page = 0;
			stroke_count = 0;
			if(current_set + 1 < sets.Length){
				current_set ++;
			} else {
				current_set = 0;
			}
			sets[0].gameObject.SetActive(false);
			sets[1].gameObject.SetActive(false);
			sets[current_set].gameObject.SetActive(true);
			// The new set starts again on its first page, where its strokes count from.
			for(uint i = 0; i < page_durations[current_set].Length; i++){
				sets[current_set].transform.Find("pic_" + i).gameObject.SetActive(i == current_page);
			}
		}
	}
}
