// Stand-in for Unity (not the engine): objects, components and transforms as src/ calls them, and
// the scene and frame step that the example host drives. There is no renderer and no physics.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public virtual string name { get; set; }

		/// <summary>Copies a GameObject with its children and components, unstarted, with no parent.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation){
			GameObject copy = ((GameObject)original).Copy(null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.Activated();
			return copy;
		}

		/// <summary>The object leaves the scene at the end of the frame.</summary>
		public static void Destroy(Object obj){
			Engine.destroyed.Add((GameObject)obj);
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();

		public Transform transform { get; private set; }
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public GameObject gameObject => this;

		/// <summary>A new object in the scene; typeof(RectTransform) gives it a RectTransform.</summary>
		public GameObject(string name, params Type[] components){
			this.name = name;
			transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			Attach(transform);
			Engine.objects.Add(this);
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			Attach(component);
			if(activeInHierarchy){
				component.Activated();
			}
			return component;
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		/// <summary>The first object of that name that is active in hierarchy.</summary>
		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

		public void SetActive(bool value){
			bool was = activeInHierarchy;
			activeSelf = value;
			if(!was){
				Activated();
			}
		}

		void Attach(Component component){
			component.gameObject = this;
			components.Add(component);
		}

		/// <summary>Tells the components that have just become active in hierarchy.</summary>
		internal void Activated(){
			if(!activeInHierarchy){
				return;
			}
			foreach(Component c in components){
				c.Activated();
			}
			foreach(Transform child in transform.children){
				child.gameObject.Activated();
			}
		}

		internal GameObject Copy(Transform parent){
			GameObject copy = new GameObject(name);
			copy.activeSelf = activeSelf;
			copy.components.Clear();
			foreach(Component c in components){
				Component k = c.Copy();
				copy.Attach(k);
				if(k is Transform t){
					copy.transform = t;
				}
			}
			copy.transform.Link(parent);
			foreach(Transform child in transform.children){
				child.gameObject.Copy(copy.transform);
			}
			return copy;
		}

		internal void Remove(){
			transform.Link(null);
			Engine.objects.Remove(this);
			// A copy of the list, as each child unlinks itself from it.
			foreach(Transform child in transform.children.ToList()){
				child.gameObject.Remove();
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public AudioSource audio => GetComponent<AudioSource>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
		public Renderer renderer => GetComponent<Renderer>();

		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

		/// <summary>Called when the object becomes active in hierarchy.</summary>
		internal virtual void Activated(){
		}

		internal virtual Component Copy() => (Component)MemberwiseClone();
	}

	public class MonoBehaviour : Component {
		public bool started { get; internal set; }

		/// <summary>Calls the named method of this script, private ones too, after that many seconds.</summary>
		public void Invoke(string methodName, float time){
			Engine.invokes.Add((Time.time + time, this, methodName));
		}

		internal override Component Copy(){
			MonoBehaviour copy = (MonoBehaviour)base.Copy();
			copy.started = false;
			return copy;
		}
	}

	/// <summary>A parent moves its children; it does not turn or scale them.</summary>
	public class Transform : Component {
		Transform _parent;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Vector3 position {
			get => _parent == null ? localPosition : _parent.position + localPosition;
			set => localPosition = _parent == null ? value : value - _parent.position;
		}

		public Vector3 eulerAngles => rotation.eulerAngles;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		/// <summary>Setting it keeps the world position.</summary>
		public Transform parent {
			get => _parent;
			set => SetParent(value, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays){
			bool was = gameObject.activeInHierarchy;
			Vector3 world = position;
			Link(parent);
			if(worldPositionStays){
				position = world;
			}
			if(!was){
				gameObject.Activated();
			}
		}

		internal void Link(Transform parent){
			_parent?.children.Remove(this);
			_parent = parent;
			parent?.children.Add(this);
		}

		public void Translate(float x, float y, float z){
			localPosition += new Vector3(x, y, z);
		}

		/// <summary>The child of that name, active or not.</summary>
		public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);

		internal override Component Copy(){
			Transform copy = (Transform)base.Copy();
			copy._parent = null;
			copy.children = new List<Transform>();
			return copy;
		}
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta;
	}

	/// <summary>
	/// The host's side of the engine: scenes registered by name, the frame step, and the quit flag.
	/// </summary>
	public static class Engine {
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static bool quit;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<(float due, MonoBehaviour target, string method)> invokes = new List<(float, MonoBehaviour, string)>();
		internal static readonly List<GameObject> destroyed = new List<GameObject>();
		internal static string pending;

		/// <summary>Drops the whole scene and every pending Invoke, then builds the named scene.</summary>
		public static void Load(string scene){
			objects.Clear();
			invokes.Clear();
			destroyed.Clear();
			Resources.assets.Clear();
			pending = null;
			quit = false;
			scenes[scene]();
		}

		/// <summary>
		/// One frame: Start on new active scripts, Update on each active one, the Invokes that are due,
		/// animation events, Destroy, a pending LoadLevel, and last the frame's input is cleared.
		/// </summary>
		public static void Step(float delta){
			Time.deltaTime = delta;
			Time.clock += delta;
			List<Component> all = objects.SelectMany(o => o.components).ToList();
			List<MonoBehaviour> scripts = all.OfType<MonoBehaviour>().ToList();
			foreach(MonoBehaviour s in scripts.Where(s => !s.started && s.gameObject.activeInHierarchy)){
				s.started = true;
				Call(s, "Start");
			}
			foreach(MonoBehaviour s in scripts){
				if(s.started && s.gameObject.activeInHierarchy){
					Call(s, "Update");
				}
			}
			foreach(var i in invokes.Where(i => i.due <= Time.time).OrderBy(i => i.due).ToList()){
				invokes.Remove(i);
				Call(i.target, i.method);
			}
			foreach(Animation a in all.OfType<Animation>()){
				a.Step();
			}
			foreach(GameObject o in destroyed){
				o.Remove();
			}
			destroyed.Clear();
			if(pending != null){
				Load(pending);
			}
			Input.Clear();
		}

		internal static void Call(Component target, string method){
			target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, null);
		}
	}
}
