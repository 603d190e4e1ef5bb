// The example host: stands in for Unity's player and for scene "main", which it builds in code with
// blank placeholders for the art and sound. It runs a person's commands from standard input as
// frames and prints what the screen would show.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host {
	/// <summary>
	/// Seconds per engine step; commands run in whole steps, so 0.1 s is 5 steps and "wait 1.2" is
	/// 60.
	/// </summary>
	const float frame = 0.02f;
	const string usage = "usage: keys N | click phone|coffee_cup|wall|table | like N | wait SECONDS | esc";

	/// <summary>
	/// Build assigns all three on each build of scene "main", a reload included, so they name the
	/// current scene's manager, start screen and code text.
	/// </summary>
	public static GameManager game;
	public static GameObject start;
	public static Text code;

	/// <summary>
	/// The quit flag is checked before each read, so after a command quits, that command's status
	/// is the last line printed.
	/// </summary>
	public static void Main(){
		Open();
		Console.WriteLine(Status());
		string line;
		while(!Engine.quit && (line = Console.ReadLine()) != null){
			Console.WriteLine(Run(line));
		}
	}

	/// <summary>
	/// Build is registered rather than called, so Engine.Load can rebuild the scene on a reload;
	/// Load clears objects and assets before calling it.
	/// </summary>
	public static void Open(){
		Engine.scenes["main"] = Build;
		Engine.Load("main");
	}

	/// <summary>Runs one command as frames and returns the screen's status.</summary>
	public static string Run(string line){
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string command = words.Length > 0 ? words[0] : "";
		string arg = words.Length > 1 ? words[1] : "";
		// Invariant culture keeps "1.2" meaning one and two tenths under any locale; a missing or
		// non-numeric argument leaves number false, and the numeric commands fall through to
		// usage.
		bool number = float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float n);
		// Find sees only objects active in hierarchy, so clicking a hidden or unknown name, or one
		// without a Collider, gives usage.
		GameObject target = command == "click" ? GameObject.Find(arg) : null;
		if(command == "keys" && number){
			// The bound is the float, so "keys 2.5" presses three times; each press gets 0.1 s,
			// and the step clears input after its first frame, so each press is seen once.
			for(int i = 0; i < n; i++){
				Input.keysDown.Add(KeyCode.Space);
				Frames(0.1f);
			}
		} else if(target != null && target.GetComponent<Collider>() != null){
			// The stub camera maps a screen point to world (x, y) and Raycast hits within 1 unit,
			// so aiming at the target's position hits it, as Build keeps clickables 2 units apart.
			Input.mousePosition = target.transform.position;
			Input.mouseDown = true;
			Frames(0.1f);
		} else if(command == "like" && number){
			// As the UI presses a button: only one that is shown, started and interactable.
			Transform timeline = game.timeline.transform;
			// Numbers are 1-based and truncated, so "like 1.7" likes the first message; a bad
			// index or another mode likes nothing, but the 0.1 s still runs.
			if(game.mode == "phone" && n >= 1 && n <= timeline.childCount){
				LikeButtonScript like = timeline.GetChild((int)n - 1).Find("like").GetComponent<LikeButtonScript>();
				if(like.started && like.GetComponent<Button>().interactable){
					like.clickMsg();
				}
			}
			Frames(0.1f);
		} else if(command == "wait" && number){
			Frames(n);
		} else if(command == "esc"){
			Input.keysDown.Add(KeyCode.Escape);
			Frames(0.1f);
		} else {
			return usage;
		}
		return Status();
	}

	static void Frames(float seconds){
		// Math.Round rounds halves to even, so "wait 0.01", half a step, runs no step; a negative
		// time runs none.
		for(int i = 0; i < Math.Round(seconds / frame); i++){
			Engine.Step(frame);
		}
	}

	static string Status(){
		GameManager g = game;
		// The shown set is the first active one and the page is the index of its first active
		// child; Build starts on set 1, page 0.
		GameObject set = g.monitor_effect.sets.First(s => s.activeSelf);
		int page = Enumerable.Range(0, set.transform.childCount).First(i => set.transform.GetChild(i).gameObject.activeSelf);
		Vector3 p = g.phone.transform.position;
		string status = $"mode {g.mode} | bars time {g.time_rt.position.x} progress {g.progress_rt.position.x} bug {g.bug_progress_rt.position.x}"
			+ $" | faces {Shown(g.motivation_icons)} coffee {Shown(g.coffee_icons)} bugs {Shown(g.bug_icons)}"
			+ $" | shown zero {Shown(g.motivation_zero)} start {Shown(start)} success {Shown(g.success)} fail {Shown(g.fail)}"
			+ $" | monitor set {Array.IndexOf(g.monitor_effect.sets, set)} page {page} | code {code.text.Length}"
			+ $" | phone {p.x:0.##},{p.y:0.##},{p.z:0.##} {g.phone_datetime.GetComponent<Text>().text}"
			+ $" | fx {GameObject.Find("Fx_group").transform.childCount} | messages {g.timeline.transform.childCount}";
		if(g.mode == "phone"){
			// In phone mode each message adds a line with its title, text and "like" while its
			// button can be pressed, "liked" after.
			foreach(Transform m in Enumerable.Range(0, g.timeline.transform.childCount).Select(g.timeline.transform.GetChild)){
				string liked = m.Find("like").GetComponent<Button>().interactable ? "like" : "liked";
				status += $"\n  {m.Find("Title").GetComponent<Text>().text} {m.Find("Msg").GetComponent<Text>().text} [{liked}]";
			}
		}
		return status;
	}

	/// <summary>
	/// Counts activeSelf, so an icon under a hidden parent still counts.
	/// </summary>
	static int Shown(params GameObject[] objects) => objects.Count(o => o.activeSelf);

	/// <summary>
	/// The position is set after parenting without keeping world position, so x and y are relative
	/// to the parent.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, bool active = true, bool rect = false){
		GameObject o = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		o.transform.SetParent(parent?.transform, false);
		o.transform.localPosition = new Vector3(x, y, 0);
		o.SetActive(active);
		return o;
	}

	/// <summary>
	/// Five icons, name_0 to name_4, the first shown active: Icons("motivation", 2) shows _0 and _1
	/// and hides the rest.
	/// </summary>
	static GameObject[] Icons(string name, int shown) => Enumerable.Range(0, 5).Select(i => Make(name + "_" + i, active: i < shown)).ToArray();

	/// <summary>
	/// Each prefab sits under the hidden holder with a 1-second particle lifetime and is registered
	/// as "Prefabs/" plus its name for Resources.Load.
	/// </summary>
	static void Effect(string name, GameObject holder){
		GameObject fx = Make(name, holder);
		fx.AddComponent<ParticleSystem>().lifetime = 1;
		fx.AddComponent<Renderer>();
		fx.AddComponent<ParticleSystemAutoDestroy>();
		Resources.assets["Prefabs/" + name] = fx;
	}

	/// <summary>Scene "main". Clickable objects stand at least 2 units apart in x and y.</summary>
	static void Build(){
		GameObject manager = Make("GameManager");
		GameManager g = game = manager.AddComponent<GameManager>();
		manager.AddComponent<AudioSource>();
		Make("camera").AddComponent<Camera>().transform.position = new Vector3(0, 23, -44);
		start = Make("start");
		Make("Fx_group", null, 0, 5);
		// Prefabs stay under a hidden holder: they neither update nor are found.
		GameObject prefabs = Make("prefabs", active: false);

		g.phone_rest = Make("phone_rest", null, -10, 0);
		g.phone_up = Make("phone_up");
		g.phone_up.transform.position = new Vector3(0, 10, -20);
		g.phone_up.transform.rotation = Quaternion.Euler(-60, 0, 0);
		g.phone_up.transform.localScale = new Vector3(2, 2, 2);
		g.phone = Make("phone", null, -10, 0);
		g.phone.AddComponent<Collider>();
		g.phone.AddComponent<PhoneController>();
		GameObject screen = Make("screen", g.phone);
		g.timeline = Make("timeline", screen, active: false, rect: true);
		g.locked_screen = Make("locked_screen", screen);
		// Hidden until unlocking; once shown, its Animation calls method hide on the screen's
		// scripts a second later.
		g.unlocking_screen = Make("unlocking_screen", screen, active: false);
		g.unlocking_screen.AddComponent<AnimHideScript>();
		Animation unlocking = g.unlocking_screen.AddComponent<Animation>();
		unlocking.length = 1;
		unlocking.eventName = "hide";
		g.phone_datetime = Make("phone_datetime", screen);
		g.phone_datetime.AddComponent<Text>();

		g.coffee_in = Make("coffee_in", null, 10, -6);
		g.coffee_out = Make("coffee_out", null, 10, -2);
		g.coffee = Make("coffee", null, 10, -6);
		CoffeeController cups = g.coffee.AddComponent<CoffeeController>();
		// The cup, not the coffee object, has the Collider that "click coffee_cup" hits; its
		// hidden coffee_fill child holds 3-second steam.
		GameObject cup = Make("coffee_cup", null, 10, -10);
		cup.AddComponent<Collider>();
		cups.coffee = Make("coffee_fill", cup, active: false);
		Make("smokinhot", cups.coffee).AddComponent<ParticleSystem>().lifetime = 3;

		GameObject wall = Make("wall", null, 20, 20);
		wall.AddComponent<Collider>();
		wall.AddComponent<WallController>();
		Make("table", null, -20, -20).AddComponent<Collider>();

		GameObject monitor = Make("monitor");
		g.monitor_effect = monitor.AddComponent<MonitorEffect>();
		// Set 0 has five pages and set 1 three; set 1 and each set's first page start shown.
		int[] pics = { 5, 3 };
		g.monitor_effect.sets = new GameObject[2];
		for(int s = 0; s < 2; s++){
			g.monitor_effect.sets[s] = Make("set_" + s, monitor, active: s == 1);
			for(int i = 0; i < pics[s]; i++){
				Make("pic_" + i, g.monitor_effect.sets[s], active: i == 0);
			}
		}
		GameObject code_text = Make("code");
		code = code_text.AddComponent<Text>();
		code_text.AddComponent<AutoCodeScript>().text = code;

		g.time_rt = (RectTransform)Make("time_bar", rect: true).transform;
		g.progress_rt = (RectTransform)Make("progress_bar", rect: true).transform;
		g.bug_progress_rt = (RectTransform)Make("bug_bar", rect: true).transform;
		g.motivation_icons = Icons("motivation", 2);
		g.motivation_zero = Make("motivation_zero", active: false);
		g.coffee_icons = Icons("coffee", 0);
		g.bug_icons = Icons("bug", 0);
		g.success = Make("success", active: false);
		g.fail = Make("fail", active: false);

		// Four message prefabs of types 0, 1, 1, 0; Run and Status look up their children Title,
		// Msg and like by these names.
		g.msg_types = new[] { 0, 1, 1, 0 }.Select((type, i) => {
			GameObject msg = Make("msg_" + i, prefabs, rect: true);
			MsgScript script = msg.AddComponent<MsgScript>();
			script.type = type;
			script.height = 0.3f;
			Make("Title", msg).AddComponent<Text>();
			Make("Msg", msg).AddComponent<Text>();
			GameObject like = Make("like", msg);
			like.AddComponent<Button>();
			like.AddComponent<LikeButtonScript>();
			return msg;
		}).ToArray();

		foreach(string sound in new[] { "pop", "bug", "progress", "happy", "success", "fail", "brrr" }){
			Resources.assets["Sounds/" + sound] = new AudioClip { name = sound };
		}
		Effect("bug_fx", prefabs);
		Effect("motivation_fx", prefabs);
		for(int i = 1; i <= 11; i++){
			Effect("text_fx_" + i, prefabs);
		}
	}
}
