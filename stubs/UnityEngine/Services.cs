// Stand-in for Unity (not the engine): time, input, clicks, sound, particles, animation events,
// assets and the application, as src/ calls them and the example host drives them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public static class Time {
		// Summed in double, so that long runs do not drift.
		internal static double clock;

		public static float time => (float)clock;
		public static float deltaTime { get; internal set; }
	}

	public enum KeyCode { Space, Escape }

	/// <summary>The host sets the input before a frame; the frame step clears it.</summary>
	public static class Input {
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static bool mouseDown;
		public static Vector3 mousePosition;

		public static bool anyKeyDown => keysDown.Count > 0 || mouseDown;
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
		public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

		internal static void Clear(){
			keysDown.Clear();
			mouseDown = false;
		}
	}

	public static class Debug {
		public static void Log(object message){
			Console.WriteLine(message);
		}
	}

	public static class Application {
		public static void LoadLevel(string name){
			Engine.pending = name;
		}

		/// <summary>Marks the game as quitting; the host ends it.</summary>
		public static void Quit(){
			Engine.quit = true;
		}
	}

	public static class Resources {
		public static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object => assets.TryGetValue(path, out Object asset) ? asset as T : null;
	}

	public class WaitForSeconds {
		public WaitForSeconds(float seconds){
		}
	}

	public struct Ray {
		public Vector3 origin;
	}

	public struct RaycastHit {
		public Transform transform;
	}

	/// <summary>Marks what can be clicked.</summary>
	public class Collider : Component {
	}

	/// <summary>Has no perspective: a screen point is the world's (x, y).</summary>
	public class Camera : Component {
		public static Camera main => Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

		public Ray ScreenPointToRay(Vector3 point) => new Ray { origin = point };
	}

	public static class Physics {
		/// <summary>Hits the active object with a Collider nearest the ray's (x, y), within 1 unit.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit){
			hit = default;
			float nearest = 1;
			foreach(GameObject o in Engine.objects.Where(o => o.activeInHierarchy && o.GetComponent<Collider>() != null)){
				Vector3 d = o.transform.position - ray.origin;
				float distance = MathF.Sqrt(d.x * d.x + d.y * d.y);
				if(distance <= nearest){
					nearest = distance;
					hit.transform = o.transform;
				}
			}
			return hit.transform != null;
		}
	}

	public class AudioClip : Object {
	}

	/// <summary>Stands in for the speakers by printing what it plays.</summary>
	public class AudioSource : Component {
		public void PlayOneShot(AudioClip clip){
			Console.WriteLine("sound: " + clip.name);
		}
	}

	public class Renderer : Component {
		public string sortingLayerName;
		public int sortingOrder;
	}

	/// <summary>Plays for lifetime seconds from the moment its object becomes active in hierarchy.</summary>
	public class ParticleSystem : Component {
		public float lifetime;
		float end;

		internal override void Activated(){
			end = Time.time + lifetime;
		}

		public bool IsAlive() => Time.time < end;
	}

	/// <summary>
	/// Plays for length seconds from the moment its object becomes active in hierarchy, then calls the
	/// method named eventName on the object's scripts, as an animation event does.
	/// </summary>
	public class Animation : Component {
		public float length;
		public string eventName;
		float? end;

		internal override void Activated(){
			end = Time.time + length;
		}

		internal void Step(){
			if(end <= Time.time && gameObject.activeInHierarchy){
				end = null;
				foreach(MonoBehaviour script in gameObject.components.OfType<MonoBehaviour>()){
					Engine.Call(script, eventName);
				}
			}
		}
	}
}
