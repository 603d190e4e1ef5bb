/*
 * Runs the game as a string-keyed state machine held in mode: Update reads input and animates each
 * frame, while timeGoesBy ticks the clock and addMsg posts phone messages on their own Invoke
 * timers. Key taps in normal mode call progressUp, which spawns a bug, works off a bug or advances
 * progress, and advances MonitorEffect on every call. The phone and coffee modes share one
 * transition: startTransition sets it up, stepTransition runs it each frame, then Update switches
 * mode. A tap once progress has reached 300 wins, running out of time loses, and either end
 * reloads the scene after ten seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class GameManager : MonoBehaviour {

	#region Private members

	/// <summary>
	/// Clock ticks left; timeGoesBy calls timeUp on the tick that would bring it to 0, so 299 ticks
	/// are played out.
	/// </summary>
	private int time_remaining = 300;
	private float time_speed = 1f;
	private int progress;

	private int demotivation_timer;
	private int demotivation_rate = 8;


	public int motivation = 2; // 0min, 5max
	private int key_taps;
	/// <summary>
	/// Base taps per progress step before motivation, caffeine and bugs scale it; see the formula
	/// in Update.
	/// </summary>
	private int taps_to_progress = 10;

	private int bugs;
	private int bug_chance_a = 4; // out of 100
	private int bug_chance_b = 5; // out of 100 // after 50%
	private int bug_progress = 0;
	private float bug_difficulty = 1.65f;
	/// <summary>
	/// Progress a bug costs: it shifts the bug bar back this far, takes this many fix steps to
	/// clear, and each open bug needs this much progress behind it before another can spawn.
	/// </summary>
	private int bug_length = 30;
	/// <summary>
	/// Bugs spawned since a run of bugs was last cleared while bug_abuse was set; reaching 2 before
	/// 150 progress, or 5 after, sets bug_abuse.
	/// </summary>
	private int bug_abuse_counter = 0;
	private bool bug_abuse = false;
	/// <summary>
	/// Time all bugs were last cleared under bug_abuse; new bugs stay blocked for 1.75 seconds
	/// after it.
	/// </summary>
	private float bug_abuse_post_timer;


	public RectTransform time_rt;
	public RectTransform progress_rt;
	public RectTransform bug_progress_rt;

	/// <summary>
	/// Time the last bug spawned; buggable turns true again once the current rate has passed,
	/// checked only inside progressUp.
	/// </summary>
	private float bug_timer;
	private float bug_rate_a = 0.5f; // seconds between bug events, before 50% progress
	private float bug_rate_b = 1.5f;
	private bool buggable = true;

	/// <summary>
	/// Time the last coffee wore off; a new cup finished within caffeine_tolerancy_threshold
	/// seconds of it counts as too soon.
	/// </summary>
	private float caffeine_tolerancy_timer;

	/// <summary>
	/// Clock ticks one cup lasts; caffeine_level is set to it when brewing ends and counts down in
	/// timeGoesBy.
	/// </summary>
	public int caffeine_duration = 10;
	/// <summary>
	/// Taps subtracted from taps_to_progress while caffeinated; coffee timing moves it in steps of
	/// caffeine_tolerancy.
	/// </summary>
	private int caffeine_boost = 6;
	private int caffeine_tolerancy = 2;
	private int caffeine_tolerancy_threshold = 5;

	public int caffeine_level;
	/// <summary>
	/// Cups that have worn off; the first cup never changes the boost, because both tolerance
	/// branches need this above 0.
	/// </summary>
	private int coffee_count = 0;

	private float msg_rate_min = 2f;
	private float msg_rate_max = 5f;
	private float reply_rate_min = 2f;
	private float reply_rate_max = 15f;

	private float msg_margin_top = 0.1f;
	private float msg_padding = 0.02f;

	public GameObject[] motivation_icons;
	public GameObject motivation_zero;
	public GameObject[] coffee_icons;
	public GameObject[] bug_icons;

	public GameObject success;
	public GameObject fail;
	private float end_timer;

	public GameObject timeline;
	public GameObject[] msg_types;
	public GameObject phone_datetime;
	public GameObject locked_screen;
	public GameObject unlocking_screen;

	private GameObject msg;
	private int msg_count;

	/// <summary>
	/// Current game state, also read and set by the click scripts; phone has no branch in Update,
	/// so only WallController moves the game out of it.
	/// </summary>
	public string mode = "start";

	public GameObject phone;
	public GameObject phone_rest;
	public GameObject phone_up;
	public GameObject coffee;
	public GameObject coffee_in;
	public GameObject coffee_out;

	private Transform phone_rest_tf;
	private Transform phone_up_tf;
	private Transform coffee_in_tf;
	private Transform coffee_out_tf;

	/// <summary>
	/// Shared transition state: only one transition runs at a time, and Update reads
	/// transition_complete one frame after stepTransition sets it.
	/// </summary>
	private bool transitioning;
	private bool transition_complete;
	private GameObject transition_target;
	private Transform transition_from;
	private Transform transition_to;
	private float transition_duration;
	private float transition_timer;

	public bool vibrating;
	private float vibrate_decay;
	private float vibrate_intensity;

	public bool shaking;
	private float shaking_decay;
	private float shaking_intensity;

	public MonitorEffect monitor_effect;

	#endregion

	#region Mono behaviour

	void Start () {
	
		vibrating = false;

		phone_rest_tf = phone_rest.transform;
		phone_up_tf = phone_up.transform;
		coffee_in_tf = coffee_in.transform;
		coffee_out_tf = coffee_out.transform;

	}
	
	// Update is called once per frame
	void Update () {

		phone_datetime.GetComponent<Text>().text = DateTime.Now.ToString("HH:mm");

		// Cam shake

		if(shaking_intensity > 0){
			Camera.main.transform.position += new Vector3(UnityEngine.Random.insideUnitSphere.x,0,UnityEngine.Random.insideUnitSphere.z) * shaking_intensity;
			shaking_intensity -= shaking_decay;
		} else {
			if(shaking){
				shaking = false;
			} else {
				Camera.main.transform.position = new Vector3(0,23,-44);
			}
		}


		if(mode == "start"){
			if(Input.anyKeyDown){
				mode = "normal";
				GameObject.Find("start").gameObject.SetActive(false);
				Invoke("timeGoesBy",1f);
				Invoke("addMsg",UnityEngine.Random.Range(msg_rate_min,msg_rate_max));

			}

		} else if (mode == "end") {
			if(Time.time - end_timer > 10){
				Application.LoadLevel("main");
			}

		} else if (mode == "zoomin_phone") {
			// Each transition mode follows the same pattern: the first frame starts the move,
			// later frames step it, and the frame after it completes clears transitioning and
			// changes mode.
			if(!transitioning){
				transition_complete = false;
				startTransition(phone, phone_rest_tf, phone_up_tf, 1);
				this.locked_screen.SetActive(false);
				this.timeline.SetActive(true);
				this.unlocking_screen.SetActive(true);
			} else {
				if(transition_complete){
					transitioning = false;
					mode = "phone";
				} else {
					stepTransition();
				}
			}
		} else if (mode == "zoomout_phone") {
			if(!transitioning){
				transition_complete = false;
				startTransition(phone, phone_up_tf, phone_rest_tf, 1);

			} else {
				if(transition_complete){
					transitioning = false;
					this.locked_screen.SetActive(true);
					this.timeline.SetActive(false);
					mode = "normal";
				} else {
					stepTransition();
				}
			}
		} else if (mode == "makin_coffee") {
			// The clock ticks every 0.05 seconds while brewing, twenty times the normal rate, and
			// stays fast through coffee_done until normal mode resets it to 1.
			time_speed = 0.05f;
			if(!transitioning){
				transition_complete = false;
				startTransition(coffee, coffee_in_tf, coffee_out_tf, 1);
				
			} else {
				if(transition_complete){
					transitioning = false;
					this.coffee.GetComponent<CoffeeController>().fillUp();
					mode = "coffee_done";
				} else {
					stepTransition();
				}
			}
		} else if (mode == "coffee_done") {
			if(!transitioning){
				transition_complete = false;
				startTransition(coffee, coffee_out_tf, coffee_in_tf, 1);
			} else {
				if(transition_complete){
					transitioning = false;
					caffeine_level = caffeine_duration;

					showCoffeeFaces();
					// From the second cup on, the boost starts at 6: cups finished under 5 seconds
					// after the last one wore off lower it to 4, 2 and then 0 with a camera shake,
					// while slower cups raise it to 8 and then 10.
					if(Time.time - caffeine_tolerancy_timer < caffeine_tolerancy_threshold){ // it takes less time than tolerancy-threshold......
						if(coffee_count > 0){
							if(caffeine_boost > 0){
								caffeine_boost -= caffeine_tolerancy;
								cameraShake(0.06f,0.0001f);
							}

						}
					} else {
						if(coffee_count > 0){
							if(caffeine_boost < 9){
								caffeine_boost += caffeine_tolerancy;
							}
						}

					}

					mode = "normal";
				} else {
					stepTransition();
				}
			}
		} else if (mode == "normal") {
			time_speed = 1f;
			// Motivation at 0 blocks all progress, which also keeps the divisor below from being
			// zero.
			if(Input.anyKeyDown && motivation > 0){
				key_taps ++;
				
				int boost = 0;
				if(caffeine_level > 0){
					boost = caffeine_boost;
				}
				
				float diff = 1f;
				if(bugs > 0){
					diff = bug_difficulty;
				}

				
				// Taps needed are (taps_to_progress - boost) / (motivation * 1.5) times the bug
				// factor. Motivation 2 with no coffee or bugs gives 3.33, so every 4th tap counts;
				// with a bug it is 5.5, so 6 taps; with a boost of 10 it is 0, so every tap
				// counts.
				if(key_taps >= ((taps_to_progress - boost) / (motivation  * 1.5) ) * diff){
					progressUp();
					key_taps = 0;
				}	
			}
			if(Input.GetKeyDown(KeyCode.Escape)){
				Application.Quit();
			}

			// Vibe phone

			
			if(vibrate_intensity > 0){
				phone.transform.position += new Vector3(UnityEngine.Random.insideUnitSphere.x,0,UnityEngine.Random.insideUnitSphere.z) * vibrate_intensity;
				vibrate_intensity -= vibrate_decay;

			} else {
				if(vibrating){
					vibrating = false;
				} else {
					phone.transform.position = phone_rest_tf.position;
				}
			}




		}
	}

	#endregion

	#region Mode game

	/// <summary>
	/// Posts one random message and reschedules itself every 2 to 5 seconds; the chain stops for
	/// good once mode is end.
	/// </summary>
	private void addMsg(){
		if(mode != "start" && mode != "end"){
			int type = UnityEngine.Random.Range(0, msg_types.Length);
			msg = msg_types[type];
			// While the phone is up a pop plays; otherwise only message types 0 and 3 vibrate the
			// phone.
			if(mode == "phone"){
				audio.PlayOneShot(Resources.Load<AudioClip>("Sounds/pop"));
			} else {
				if(type == 0 || type == 3){
					vibratePhone (0.6f, 0.01f);
				}
			}
			// Messages stack downward: with a height of 0.2, the first sits at 0.1 and the second
			// at 0.1 + 0.22 = 0.32. The offset uses the newly picked prefab's height for every
			// earlier message.
			float pos_y = msg_margin_top + (msg_count * (msg.GetComponent<MsgScript>().height + msg_padding));
			msg_count++;
			GameObject m = (GameObject)Instantiate(msg, new Vector3(0,-pos_y,0), Quaternion.identity);
			m.transform.SetParent(timeline.transform, false);
	
			timeline.GetComponent<RectTransform>().sizeDelta = new Vector2(1, msg_margin_top + (msg_count * (msg.GetComponent<MsgScript>().height + msg_padding)));
			Invoke("addMsg",UnityEngine.Random.Range(msg_rate_min,msg_rate_max));
		}
	}

	/// <summary>
	/// One progress step, spent in this order of priority: on a new bug, on fixing an open bug, or
	/// on real progress.
	/// </summary>
	private void progressUp(){
		monitor_effect.advance();

		if(progress < 300){
			
			int bug_chance = bug_chance_a;
			float rate = bug_rate_a;
			// Past 150 progress, bugs come at 5% instead of 4% per step but need 1.5 seconds
			// between them instead of 0.5.
			if(progress > 150){
				bug_chance = bug_chance_b;
				rate = bug_rate_b;
			}



			if(Time.time - bug_timer > rate){
				buggable = true;
			}

			if(bug_abuse){
				if(bug_abuse_counter == 0 && Time.time - bug_abuse_post_timer > 1.75f){
					bug_abuse = false;
				}
			}

			// A bug needs the cooldown, no abuse lock, a roll under 40 or 50 in 1000, fewer than 5
			// bugs, and more progress than the bugs would cost. At progress 50 a first bug can
			// spawn (50 - 30 > 0), but a second cannot (50 - 60).
			if(buggable && !bug_abuse && UnityEngine.Random.Range(0,1000) < bug_chance*10 && bugs < 5 && (progress - ((bugs + 1) * bug_length)) > 0){

				audio.PlayOneShot(Resources.Load<AudioClip>("Sounds/bug"));

				GameObject fx = Resources.Load<GameObject>("Prefabs/bug_fx");
				GameObject fxi = (GameObject)Instantiate(fx, new Vector3(0,0,0), fx.transform.rotation);
				fxi.transform.parent = GameObject.Find("Fx_group").transform;
				fxi.transform.position = new Vector3(fxi.transform.parent.transform.position.x, fxi.transform.parent.transform.position.y+10, fxi.transform.parent.transform.position.z);

				GameObject tfx = Resources.Load<GameObject>("Prefabs/text_fx_" + UnityEngine.Random.Range(8,12));
				GameObject tfxi = (GameObject)Instantiate(tfx, new Vector3(0,0,0), tfx.transform.rotation);
				tfxi.transform.parent = GameObject.Find("Fx_group").transform;
				tfxi.transform.position = new Vector3(tfxi.transform.parent.transform.position.x, tfxi.transform.parent.transform.position.y+10, tfxi.transform.parent.transform.position.z);				


				bugs ++;
				bug_timer = Time.time;
				buggable = false;
				bug_progress_rt.Translate(-bug_length,0,0);
				updateBugIcons();
				if(bugs > 0){
					bug_abuse_counter ++;

					// Two bugs before 150 progress, or five after, set the abuse lock that blocks
					// further bugs.
					if(progress > 150){
						if(bug_abuse_counter == 5){
							bug_abuse = true;
						}
					} else {
						if(bug_abuse_counter == 2){
							bug_abuse = true;
						}
					}
				}


			} else if (bugs > 0){
				bug_progress ++;
				bug_progress_rt.Translate(1,0,0);
				if(bug_progress == bug_length){

					bug_progress = 0;
					bugs--;

					audio.PlayOneShot(Resources.Load<AudioClip>("Sounds/progress"));

					GameObject fx = Resources.Load<GameObject>("Prefabs/text_fx_2");
					GameObject fxi = (GameObject)Instantiate(fx, new Vector3(0,0,0), fx.transform.rotation);
					fxi.transform.parent = GameObject.Find("Fx_group").transform;
					fxi.transform.position = new Vector3(fxi.transform.parent.transform.position.x, fxi.transform.parent.transform.position.y+10, fxi.transform.parent.transform.position.z);

					// Clearing every bug under the abuse lock restarts the abuse count and rewards
					// a motivation point.
					if(bugs == 0 && bug_abuse){
						bug_abuse_counter = 0;
						bug_abuse_post_timer =	Time.time;
						motivate();
					}

					updateBugIcons();


				}

			} else {

				progress ++;
				progress_rt.Translate(1,0,0);

				// r runs from 3 to 499, so r < 8 fires for 5 of 497 values and loads text_fx_3 to
				// text_fx_7.
				int r = UnityEngine.Random.Range(3,500);
				if(r < 8){

					audio.PlayOneShot(Resources.Load<AudioClip>("Sounds/progress"));
					
					GameObject fx = Resources.Load<GameObject>("Prefabs/text_fx_" + r);
					GameObject fxi = (GameObject)Instantiate(fx, new Vector3(0,0,0), fx.transform.rotation);
					fxi.transform.parent = GameObject.Find("Fx_group").transform;
					fxi.transform.position = new Vector3(fxi.transform.parent.transform.position.x, fxi.transform.parent.transform.position.y+10, fxi.transform.parent.transform.position.z);
				}


			}

		} else {
			complete();
		}
	}

	/// <summary>
	/// Clock tick: runs every time_speed seconds, drains caffeine, demotivates in normal mode, and
	/// stops rescheduling once the game ends.
	/// </summary>
	private void timeGoesBy(){
		if(mode != "start" && mode != "end"){
			if(time_remaining-1 > 0){
				time_remaining --;
				time_rt.Translate(-1,0,0);
				
				if(caffeine_level > 0){
					caffeine_level--;
					// When caffeine runs out, the cup counts as finished and its time is kept for
					// the tolerance check.
					if(caffeine_level == 0){
						hideCoffeeFaces();
						coffee_count ++;
						caffeine_tolerancy_timer = Time.time;
					}
				}
				
				if(mode == "normal"){
					demotivation_timer ++;
					// Every 8 normal-mode ticks cost one motivation point; ticks in other modes do
					// not count.
					if(demotivation_timer == demotivation_rate){
						demotivate();
						demotivation_timer = 0;
					}
				}
				
				Invoke("timeGoesBy",time_speed);
			} else {
				timeUp();
			}
		}
	}

	private void demotivate(){
		if(motivation > 0){
			motivation --;
		}

		// The zero-motivation marker is shown here only while caffeinated; hideCoffeeFaces shows
		// it whenever caffeine ends.
		if(motivation == 0 && caffeine_level > 0){
			motivation_zero.SetActive(true);
		}

		updateMotivationFaces();
	}

	/// <summary>
	/// Adds a motivation point up to 5, with a text effect; the icon refresh and happy sound run
	/// even at the cap. Called by LikeButtonScript and when bugs are cleared under the abuse lock.
	/// </summary>
	public void motivate(){
		Debug.Log("motivation");
		if(motivation < 5){
			motivation ++;

			GameObject fx = Resources.Load<GameObject>("Prefabs/text_fx_1");
			GameObject fxi = (GameObject)Instantiate(fx, new Vector3(0,0,0), fx.transform.rotation);
			fxi.transform.parent = GameObject.Find("Fx_group").transform;
			fxi.transform.position = new Vector3(fxi.transform.parent.transform.position.x, fxi.transform.parent.transform.position.y+10, fxi.transform.parent.transform.position.z);

			
		}
		updateMotivationFaces();
		audio.PlayOneShot(Resources.Load<AudioClip>("Sounds/happy"));
	}

	/// <summary>
	/// Lights the first motivation-count icons, using the coffee set while caffeinated; both arrays
	/// need at least five entries.
	/// </summary>
	private void updateMotivationFaces(){
		for(uint i = 0; i < 5; i++){
			if(motivation - 1 >= i && motivation > 0){
				if(caffeine_level > 0){
					this.coffee_icons[i].SetActive(true);
				} else {
					this.motivation_icons[i].SetActive(true);
				}
			} else {
				if(caffeine_level > 0){
					this.coffee_icons[i].SetActive(false);
				} else {
					this.motivation_icons[i].SetActive(false);
				}
			}
		}

		if(motivation > 0 && caffeine_level > 0){
			this.motivation_zero.SetActive(false);
		}

	}

	private void updateBugIcons(){
		for(uint i = 0; i < 5; i++){
			if(bugs > i){
				this.bug_icons[i].SetActive(true);
			} else {
				this.bug_icons[i].SetActive(false);
			}
		}
	}


	private void showCoffeeFaces(){
		for(uint i = 0; i < 5; i++){
			if(motivation - 1 >= i && motivation > 0){
				this.coffee_icons[i].SetActive(true);
			} else {
				this.coffee_icons[i].SetActive(false);
			}
		}
		for(uint i = 0; i < 5; i++){
			this.motivation_icons[i].SetActive(false);
		}

		if(motivation > 0){
			this.motivation_zero.SetActive(false);
		}

	}

	/// <summary>
	/// caffeine_level is already 0 when this runs, so updateMotivationFaces restores the normal
	/// icon set.
	/// </summary>
	private void hideCoffeeFaces(){
		for(uint i = 0; i < 5; i++){
			this.coffee_icons[i].SetActive(false);
		}
		updateMotivationFaces();

		motivation_zero.SetActive(true);
	}


	// endgame
	private void complete(){
		this.mode = "end";
		this.success.SetActive(true);
		end_timer = Time.time;

		audio.PlayOneShot(Resources.Load<AudioClip>("Sounds/success"));

	}

	private void timeUp(){
		this.mode = "end";
		this.fail.SetActive(true);
		end_timer = Time.time;

		audio.PlayOneShot(Resources.Load<AudioClip>("Sounds/fail"));
	}

	private IEnumerator wait() {
		yield return new WaitForSeconds(5);
	}

	#endregion

	#region Transitions

	/// <summary>
	/// Records one move of target between two poses; calling it again replaces any move in
	/// progress.
	/// </summary>
	private void startTransition(GameObject target, Transform from, Transform to, float duration){
		
		this.transition_target = target;
		this.transition_from = from;
		this.transition_to = to;
		
		transition_timer = 0;
		transition_duration = duration;
		transitioning = true;
		
	}
	
	/// <summary>
	/// Advances the current move by this frame's time and sets the target's position, rotation and
	/// scale from the eased fraction.
	/// </summary>
	private void stepTransition(){
		
		transition_timer += Time.deltaTime;

		//if will (have) reached/surpassed duration
		if(transition_timer > transition_duration){

			transition_timer = transition_duration;
			transition_complete = true;
		}
		
		float t = (transition_timer / transition_duration);


		//quintic (smootherstep) interpolation
		t = t * t * t * (t * (6.0f * t - 15.0f) + 10.0f);
		
		// The eased t is 0.5 at the midpoint and has zero slope at both ends, so moves start and
		// stop gently.
		transition_target.transform.position = Vector3.Lerp (transition_from.position, transition_to.position,	t);		
		transition_target.transform.rotation = Quaternion.Slerp(transition_from.rotation, Quaternion.Euler(transition_to.eulerAngles.x,transition_to.eulerAngles.y,transition_to.eulerAngles.z), t);
		
		
		transition_target.transform.localScale = Vector3.Lerp (transition_from.localScale, transition_to.localScale, t);

		
	}

	#endregion


	/// <summary>
	/// Starts a phone buzz with a sound unless one is already running; intensity falls by decay
	/// each normal-mode frame, so 0.6 and 0.01 last 60 frames.
	/// </summary>
	public void vibratePhone(float intensity, float decay){

		if(!vibrating){
			audio.PlayOneShot(Resources.Load<AudioClip>("Sounds/brrr"));
			this.vibrate_intensity = intensity;
			this.vibrate_decay = decay;
			this.vibrating = true;
		}
	}

	private void testVibrate(){
		vibratePhone (0.6f, 0.01f);
		Invoke("testVibrate", 3);
	}

	/// <summary>
	/// Starts a camera shake unless one is running; 0.06 falling by 0.0001 per frame lasts 600
	/// frames.
	/// </summary>
	public void cameraShake(float intensity, float decay){

		if(!shaking){
			audio.PlayOneShot(Resources.Load<AudioClip>("Sounds/brrr"));
			this.shaking_intensity = intensity;
			this.shaking_decay = decay;
			this.shaking = true;
		}
	}


}
