// Stand-in for Unity's engine (UnityEngine): objects, game objects, components, behaviours and transforms, run as the Unity player runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		string m_Name = "";
		internal bool destroyed;
		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && IsNull(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static Object Instantiate(Object original) {
			Component c = original as Component;
			GameObject go = c != null ? c.gameObject : (GameObject)original;
			Transform t = go.transform;
			return Instantiate(original, t.position, t.rotation);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			Component c = original as Component;
			GameObject src = c != null ? c.gameObject : original as GameObject;
			// Only game objects and components can be cloned here; Unity's Instantiate also copies
			// other objects, such as materials.
			if (src == null) throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = CloneHierarchy(src, null, map);
			foreach (KeyValuePair<Object, Object> p in map)
				if (p.Key is Component) CopyFields((Component)p.Key, (Component)p.Value, map);
			clone.name = src.name + "(Clone)";
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			foreach (Component comp in map.Values.OfType<Component>().ToList()) Engine.Awaken(comp);
			return map[original];
		}
		static GameObject CloneHierarchy(GameObject src, Transform parent, Dictionary<Object, Object> map) {
			GameObject go = new GameObject(src.name);
			go.tag = src.tag; go.layer = src.layer; go.activeSelf = src.activeSelf;
			map[src] = go; map[src.transform] = go.transform;
			go.transform.parent = parent;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
				if (!(c is Transform)) map[c] = go.AddRaw(c.GetType());
			foreach (Transform child in src.transform.children.ToList()) CloneHierarchy(child.gameObject, go.transform, map);
			return go;
		}
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map) {
			if (from is Behaviour) ((Behaviour)to).enabled = ((Behaviour)from).enabled;
			if (from is Transform) return;
			// Every instance field is copied, private and unserialized ones included. Unity's
			// clone copies only serialized fields and leaves the others as the new component's
			// constructor set them.
			for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(to, Remap(f.GetValue(from), map));
		}
		static object Remap(object v, Dictionary<Object, Object> map) {
			Object o = v as Object;
			if (o != null) return map.ContainsKey(o) ? map[o] : o;
			Array a = v as Array;
			if (a != null && !a.GetType().GetElementType().IsValueType) {
				Array copy = (Array)a.Clone();
				for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
				return copy;
			}
			IList l = v as IList;
			if (l != null && v.GetType().IsGenericType && typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0])) {
				IList copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) copy.Add(Remap(e, map));
				return copy;
			}
			return v;
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (obj) Engine.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target) {
			Component c = target as Component;
			GameObject go = c != null ? c.gameObject : target as GameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}
		public static Object[] FindObjectsOfType(Type type) {
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.Live().Where(g => g.activeInHierarchy))
				if (type.IsInstanceOfType(go)) found.Add(go);
				else foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
			Array a = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) a.SetValue(found[i], i);
			return (Object[])a;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		public Type m_Type0;
		/// <summary>
		/// Takes one type; Unity's attribute also has constructors for two and three types.
		/// </summary>
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	public class ExecuteInEditMode : Attribute { }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane }
	public enum Space { World, Self }

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool keep, prefab;
		internal int order;
		/// <summary>
		/// Any string is taken as a tag here, unlike Unity, which throws when a tag is set that the
		/// project doesn't define.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is kept here; Unity accepts only layers 0 to 31.
		/// </summary>
		public int layer;
		public bool activeSelf = true;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) { this.name = name; order = Engine.NextOrder(); Engine.objects.Add(this); AddRaw(typeof(Transform)); }

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeInHierarchy { get { Transform p = transform.parent; return activeSelf && (p == null || p.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { activeSelf = value; } }
		public void SetActiveRecursively(bool state) { foreach (Transform t in transform.GetComponentsInChildren<Transform>(true)) t.gameObject.activeSelf = state; }

		internal Component AddRaw(Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddRaw(r.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			components.Add(c);
			return c;
		}
		public Component AddComponent(Type componentType) { Component c = AddRaw(componentType); Engine.Awaken(c); return c; }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className) { return AddComponent(Engine.FindType(className)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && c); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(string type) { Type t = Engine.FindType(type); return t == null ? null : GetComponent(t); }
		public T[] GetComponents<T>() where T : Component { return components.OfType<T>().Where(c => c).ToArray(); }
		public T GetComponentInChildren<T>() where T : Component { return GetComponentsInChildren<T>().FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component {
			List<T> list = new List<T>();
			if (includeInactive || activeInHierarchy) {
				list.AddRange(GetComponents<T>());
				foreach (Transform child in transform.children) list.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
			}
			return list.ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			bool received = false;
			foreach (Component c in components.OfType<MonoBehaviour>().ToList()) {
				MethodInfo m = Engine.Method(c.GetType(), methodName, true);
				if (m == null || !c) continue;
				received = true;
				Engine.Call(c, m, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name) {
			string[] parts = name.Split('/');
			bool rooted = name.StartsWith("/");
			IEnumerable<GameObject> cands = Engine.Live().Where(g => g.name == parts[rooted ? 1 : 0] && g.activeInHierarchy && (!rooted || g.transform.parent == null));
			foreach (GameObject g in cands) {
				Transform t = g.transform;
				for (int i = rooted ? 2 : 1; i < parts.Length && t != null; i++) t = t.FindChild(parts[i]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.Live().Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }
		public static GameObject CreatePrimitive(PrimitiveType type) {
			GameObject go = new GameObject(type.ToString());
			// The filter gets no mesh and the renderer no material in this stub, whereas Unity
			// gives a primitive its built-in mesh and default material.
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			go.AddComponent(type == PrimitiveType.Cube ? typeof(BoxCollider) : type == PrimitiveType.Sphere ? typeof(SphereCollider) : type == PrimitiveType.Plane ? typeof(MeshCollider) : typeof(CapsuleCollider));
			return go;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
	}

	public class Component : Object {
		internal GameObject m_GameObject;
		internal bool awoken, started;
		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }
		public T[] GetComponents<T>() where T : Component { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }

		public Renderer renderer { get { return m_GameObject.renderer; } }
		public Rigidbody rigidbody { get { return m_GameObject.rigidbody; } }
		public Collider collider { get { return m_GameObject.collider; } }
		public AudioSource audio { get { return m_GameObject.audio; } }
		public Camera camera { get { return m_GameObject.camera; } }
		public Animation animation { get { return m_GameObject.animation; } }
		public GUIText guiText { get { return m_GameObject.guiText; } }
		public GUITexture guiTexture { get { return m_GameObject.guiTexture; } }
		public ParticleEmitter particleEmitter { get { return m_GameObject.particleEmitter; } }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value) {
			MethodInfo m = Engine.Method(GetType(), methodName, true);
			object[] args = m.GetParameters().Length == 1 ? new object[] { value } : new object[0];
			return Engine.StartRoutine(this, (IEnumerator)m.Invoke(this, args), methodName);
		}
		public void StopCoroutine(string methodName) { Engine.routines.RemoveAll(r => r.owner == this && r.name == methodName); }
	}

	public class Transform : Component, IEnumerable {
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		Transform m_Parent;
		internal List<Transform> children = new List<Transform>();

		public Transform parent {
			get { return m_Parent; }
			set {
				Vector3 p = position; Quaternion r = rotation; Vector3 s = lossyScale;
				if (m_Parent != null) m_Parent.children.Remove(this);
				m_Parent = value;
				if (value != null) value.children.Add(this);
				position = p; rotation = r;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
			}
		}
		public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }
		public Vector3 position {
			get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
			set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
			set {
				float m = Mathf.Sqrt(value.x * value.x + value.y * value.y + value.z * value.z + value.w * value.w);
				value = new Quaternion(value.x / m, value.y / m, value.z / m, value.w / m);
				localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
			}
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 l = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
			return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }
		public void Rotate(Vector3 eulerAngles, Space relativeTo) {
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) localRotation = localRotation * q; else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 worldPosition) { Vector3 d = worldPosition - position; if (d != Vector3.zero) rotation = Quaternion.LookRotation(d); }

		public int childCount { get { return children.Count; } }
		public int GetChildCount() { return children.Count; }
		public Transform GetChild(int index) { return children[index]; }
		public Transform FindChild(string name) { return Find(name); }
		public Transform Find(string name) {
			Transform t = this;
			foreach (string part in name.Split('/')) {
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}
}
