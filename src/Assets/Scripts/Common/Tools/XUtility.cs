using System.IO;
using System.Collections.Generic;
using System;
using System.Reflection;
using System.Text;
using DG.Tweening;

using Object = UnityEngine.Object;

using UnityEngine;
using UnityEngine.UI;

public static class XUtility
{
	#region Pre-process
	/// <summary>
	/// Convert the path to URi friendly format
	/// </summary>
	/// <param name="path"></param>
	/// <returns></returns>
	public static string PathToURI(string protocol, string path)
	{
		return path.StartsWith(protocol) ? path : protocol + path;
	}

	
	/// <summary>
	/// Convert the local path to URi friendly format
	/// </summary>
	/// <param name="path"></param>
	/// <returns></returns>
	public static string FileURI(string path)
	{
		return PathToURI("file://", path);
	}

	/// <summary>
	/// Convert the compressed local path to URi friendly format
	/// </summary>
	/// <param name="path"></param>
	/// <returns></returns>
	public static string JarFileURI(string path)
	{
		return PathToURI("jar:file://", path);
	}

	/// <summary>
	/// Convert the path which is remote in Http protocol to URi friendly format
	/// </summary>
	/// <param name="path"></param>
	/// <returns></returns>
	public static string HttpURI(string path)
	{
		return PathToURI("http://", path);
	}

	/// <summary>
	/// Makes the dir if it is not existed.
	/// </summary>
	public static void MakeDir(string path)
	{
		if(!Directory.Exists(path))
			Directory.CreateDirectory(path);
	}

	/// <summary>
	/// Converts unicode string to Utf8 encoding.
	/// </summary>
	/// <param name="str">The string need be converted.</param>
	/// <returns></returns>
	public static string encodeUTF8(string str)
	{
		// Each UTF-8 byte becomes one char in 0..255, so "é" (2 bytes) turns into a 2-char string.
		byte[] bytes = Encoding.UTF8.GetBytes(str);

		StringBuilder wstr = new StringBuilder();
		for(int i = 0; i < bytes.Length; i++)
		{
			wstr.Append((char)bytes[i]);
		}

		return wstr.ToString();
	}

	/// <summary>
	/// Convert Utf8 to unicode.
	/// </summary>
	/// <param name="utf8">The string need be converted.</param>
	/// <returns></returns>
	public static string decodeUTF8(string utf8)
	{
		// Only chars below 256, as made by encodeUTF8, come back intact, because the (byte) cast
		// keeps just the low 8 bits.
		byte[] cs = new byte[utf8.Length];

		for(int i = 0; i < utf8.Length; i++)
		{
			cs[i] = (byte)utf8[i];
		}

		return Encoding.UTF8.GetString(cs, 0, cs.Length);
	}
	#endregion

	#region Traverse
	/// <summary>
	/// traverse the enum type's enumeration
	/// </summary>
	/// <returns>The results with array type.</returns>
	/// <typeparam name="T">enum type.</typeparam>
	public static string[] EnumNames<T>()
	{
		return Enum.GetNames(typeof(T));
	}

	/// <summary>
	/// traverse the enum type's enumeration
	/// </summary>
	/// <returns>The results with array type.</returns>
	/// <typeparam name="T">Enum type.</typeparam>
	public static Array EnumValues<T>()
	{
		return Enum.GetValues(typeof(T));
	}

	/// <summary>
	/// Convert string value to enum type.
	/// </summary>
	/// <returns>The enum type. The type is T.</returns>
	/// <param name="enumStr">Enum string.</param>
	/// <typeparam name="T">Enum type.</typeparam>
	public static T ParseEnum<T>(string enumStr)
	{
		// Enum.Parse is case-sensitive and also accepts numeric strings. It throws
		// ArgumentException for an unknown name.
		return (T)Enum.Parse(typeof(T), enumStr);
	}

	/// <summary>
	/// traverse all the enum type's enumeration and do some operatons by invoking the function.
	/// </summary>
	/// <param name="onTraverse">On traverse method.</param>
	/// <typeparam name="T">Enum type.</typeparam>
	public static void TraverseEnum<T>(ForeachMethod<T> onTraverse)
	{
		if(onTraverse == null)
			return;

		foreach(T val in Enum.GetValues(typeof(T)))
		{
			onTraverse(val);
		}
	}

	public class GameObjectTraverseParam
	{
		public GameObject CurrentGameObject;
		public bool Continuative;	// set false, if you want to stop the traverse progress.

		public GameObjectTraverseParam()
		{
			CurrentGameObject = null;
			Continuative = true;
		}
	}
	public delegate void ForeachMethod<T>(T o);
	#endregion

	#region Ser/Des
	/// <summary>
	/// Serialize the "o" and return a stream.
	/// Write the fields into the stream with the sorted name order.
	/// </summary>
	/// <returns>The serialized stream type is MemoryStream.</returns>
	/// <param name="o">object to be serialized</param>
	public static MemoryStream Serialize(object o)
	{
		MemoryStream stream = new MemoryStream();

		BinaryWriter writer = new BinaryWriter(stream);

		// Fields, including statics and constants, are written in name order with no names, tags
		// or lengths, so Deserialize must see the same field set to stay aligned.
		FieldInfo[] fields = o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static);
		Array.Sort(fields, delegate(FieldInfo a, FieldInfo b) { return a.Name.CompareTo(b.Name); });	// sort the order.

		foreach(FieldInfo field in fields)
		{
			Type fieldType = field.FieldType;
			object fieldVal = field.GetValue(o);

			switch(fieldType.FullName)
			{
			case "System.Boolean":
				writer.Write((bool)fieldVal);
				break;
			case "System.Char":
				writer.Write((char)fieldVal);
				break;
			case "System.Byte":
				writer.Write((byte)fieldVal);
				break;
			case "System.SByte":
				writer.Write((sbyte)fieldVal);
				break;
			case "System.Int16":
				writer.Write((short)fieldVal);
				break;
			case "System.UInt16":
				writer.Write((ushort)fieldVal);
				break;
			case "System.Int32":
				writer.Write((int)fieldVal);
				break;
			case "System.UInt32":
				writer.Write((uint)fieldVal);
				break;
			case "System.Int64":
				writer.Write((long)fieldVal);
				break;
			case "System.UInt64":
				writer.Write((ulong)fieldVal);
				break;
			case "System.Single":
				writer.Write((float)fieldVal);
				break;
			case "System.Double":
				writer.Write((double)fieldVal);
				break;
			case "System.Decimal":
				writer.Write((decimal)fieldVal);
				break;
			case "System.String":
				// A null string is written as empty, so it reads back as "" rather than null.
				writer.Write((string)fieldVal ?? string.Empty);
				break;
			default:
				// for struct, class.
				writer.Write(Serialize(fieldVal ?? Activator.CreateInstance(fieldType)).ToArray());
				break;
			}
		}

		// The stream is returned positioned at its end, so read it with ToArray or reset Position
		// first.
		return stream;
	}

	/// <summary>
	/// Deserialize the specified stream in "offset" with type "type"
	/// Read the fields from the stream with the sorted name order.
	/// </summary>
	/// <returns>The deserialized object with the "type" type.</returns>
	/// <param name="stream">specified stream type</param>
	/// <param name="offset">the offset param is relative to the stream</param>
	/// <param name="type">the result type</param>
	public static object Deserialize(MemoryStream stream, long offset, Type type)
	{
		BinaryReader reader = new BinaryReader(stream);
		// offset is an absolute position in stream.
		reader.BaseStream.Position = offset;

		// type needs a parameterless constructor.
		object result = Activator.CreateInstance(type);

		FieldInfo[] fields = result.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static);
		Array.Sort(fields, delegate(FieldInfo a, FieldInfo b) { return a.Name.CompareTo(b.Name); });	// sort the order.

		foreach(FieldInfo field in fields)
		{
			Type fieldType = field.FieldType;
			object fieldVal = null;

			switch(fieldType.FullName)
			{
			case "System.Boolean":
				fieldVal = reader.ReadBoolean();
				break;
			case "System.Char":
				fieldVal = reader.ReadChar();
				break;
			case "System.Byte":
				fieldVal = reader.ReadByte();
				break;
			case "System.SByte":
				fieldVal = reader.ReadSByte();
				break;
			case "System.Int16":
				fieldVal = reader.ReadInt16();
				break;
			case "System.UInt16":
				fieldVal = reader.ReadUInt16();
				break;
			case "System.Int32":
				fieldVal = reader.ReadInt32();
				break;
			case "System.UInt32":
				fieldVal = reader.ReadUInt32();
				break;
			case "System.Int64":
				fieldVal = reader.ReadInt64();
				break;
			case "System.UInt64":
				fieldVal = reader.ReadUInt64();
				break;
			case "System.Single":
				fieldVal = reader.ReadSingle();
				break;
			case "System.Double":
				fieldVal = reader.ReadDouble();
				break;
			case "System.Decimal":
				fieldVal = reader.ReadDecimal();
				break;
			case "System.String":
				fieldVal = reader.ReadString();
				break;
			default:
				// for struct, class
				fieldVal = Deserialize(stream, reader.BaseStream.Position, fieldType);
				break;
			}

			// Statics and constants are still read to keep the stream aligned, but they are never
			// assigned.
			if(!field.IsLiteral && !field.IsStatic)
				field.SetValue(result, fieldVal);
		}

		return result;
	}
	#endregion

	#region GameObject Operations
	/// <summary>
	/// Traverse the specified root.
	/// If you want stop traverse, set the param.Continuative = false; in the callback function.
	/// </summary>
	/// <param name="root">Root.</param>
	/// <param name="onTraverse">On traverse.</param>
	public static void TraverseGameObject(GameObject root, ForeachMethod<GameObjectTraverseParam> onTraverse)
	{
		// This is a pre-order, depth-first walk. Setting Continuative = false skips only this
		// object's subtree, and siblings are still visited.
		if(root == null)
			return;

		if(onTraverse != null)
		{
			GameObjectTraverseParam param = new GameObjectTraverseParam();
			param.CurrentGameObject = root;

			onTraverse(param);

			if(!param.Continuative)
				return;
		}

		foreach(Transform trans in root.transform)
		{
			TraverseGameObject(trans.gameObject, onTraverse);
		}
	}

	/// <summary>
	/// Traverse all game object in the Hierarchy panel.
	/// </summary>
	/// <param name="func">Func.</param>
	/// <typeparam name="T">Display the game object which has some special component.</typeparam>
	public static void ForEachObjectInHierarchy<T>(ForeachMethod<T> func) where T : Object
	{
		if(func == null)
			return;

		T[] objs = UnityEngine.Object.FindObjectsOfType<T>();
		foreach(T obj in objs)
		{
			func(obj);
		}
	}

	public static void ForEachComponentInChildren<T>(GameObject root, ForeachMethod<T> func) where T : Component
	{
		if(root == null || func == null)
			return;

		T[] comps = root.GetComponentsInChildren<T>(true);	// include inactive child.
		foreach(T t in comps)
		{
			func(t);
		}
	}

	/// <summary>
	/// Sets the layer recursively.
	/// set all children include self.
	/// </summary>
	/// <returns>The layer recursively.</returns>
	/// <param name="root">Root.</param>
	/// <param name="layer">Layer.</param>
	public static void SetLayerRecursively(this GameObject root, string layerName)
	{
		TraverseGameObject(root, delegate(GameObjectTraverseParam param) {
			// NameToLayer is looked up again for every object in the tree.
			param.CurrentGameObject.layer = LayerMask.NameToLayer(layerName);
		});
	}

	/// <summary>
	/// Sets the visible recursively.
	/// set all children include self.
	/// </summary>
	/// <returns>The cached renderer.</returns>
	/// <param name="root">Root.</param>
	public static void SetVisibleRecursively(GameObject root, bool visible)
	{
		// GetComponentsInChildren includes root's own renderer and inactive children.
		ForEachComponentInChildren<Renderer>(root, delegate(Renderer r) {
			r.enabled = visible;
		});
	}

	/// <summary>
	/// Finds the game object in child with the specific instanceId.
	/// Non-recursion.
	/// </summary>
	/// <returns>The game object in child.</returns>
	/// <param name="root">Root.</param>
	/// <param name="name">Name.</param>
	public static GameObject FindGameObjectInChildren(GameObject root, int instanceId)
	{
		if(root == null)
			return null;

		// Only direct children are checked. The first match in sibling order wins, and root itself
		// is never compared.
		foreach(Transform trans in root.transform)
		{
			if(trans.gameObject.GetInstanceID() == instanceId)
				return trans.gameObject;
		}

		return null;
	}

	/// <summary>
	/// Finds the game object in child with the specific name.
	/// non-recursion.
	/// </summary>
	/// <returns>The game object in child.</returns>
	/// <param name="root">Root.</param>
	public static GameObject FindGameObjectInChildren(GameObject root, string name)
	{
		if(root == null)
			return null;

		foreach(Transform trans in root.transform)
		{
			if(trans.name == name)
				return trans.gameObject;
		}

		return null;
	}

	/// <summary>
	/// Finds the game object in child with the specific instanceId.
	/// reccursion.
	/// </summary>
	/// <returns>The game object in child.</returns>
	/// <param name="root">Root.</param>
	/// <param name="name">Name.</param>
	public static GameObject FindGameObjectInChildrenRecursively(GameObject root, int instanceId)
	{
		if(root == null)
			return null;

		// All direct children are checked before descending, so a direct child beats any deeper
		// match.
		GameObject result = FindGameObjectInChildren(root, instanceId);
		// Unity's bool conversion also treats destroyed objects as null.
		if(result)
			return result;

		foreach(Transform trans in root.transform)
		{
			result = FindGameObjectInChildrenRecursively(trans.gameObject, instanceId);
			if(result)
				return result;
		}

		return null;
	}

	/// <summary>
	/// Finds the game object in child with the specific name.
	/// reccursion.
	/// </summary>
	/// <returns>The game object in child.</returns>
	/// <param name="root">Root.</param>
	public static GameObject FindGameObjectInChildrenRecursively(this GameObject root, string name)
	{
		if(root == null)
			return null;

		GameObject result = FindGameObjectInChildren(root, name);
		if(result)
			return result;

		foreach(Transform trans in root.transform)
		{
			result = FindGameObjectInChildrenRecursively(trans.gameObject, name);
			if(result)
				return result;
		}

		return null;
	}

	/// <summary>
	/// Finds the or create game object.
	/// If "root" is NULL, the nearest game object is returned where it has the name of "name"
	/// in Hierarchy panel. If not defined, a new game object with the name of "name" is created 
	/// and returned.
	/// else if "root" is NOT NULL, the nearest game object(non-reccursion) is returned where it has 
	/// the name of "name" in Hiearachy panel. If not defined, a new game object with the name of 
	/// "name" is created and appended to the root.
	/// </summary>
	/// <returns>The or create game object.</returns>
	/// <param name="root">Root.</param>
	/// <param name="name">Name.</param>
	public static GameObject FindOrCreateGameObject(GameObject root, string name)
	{
		GameObject result = null;

		if(root == null)
		{
			// GameObject.Find only returns active objects, and a new one is created at the scene
			// root.
			result = GameObject.Find(name);

			if(result == null)
				result = new GameObject(name);
		}
		else
		{
			// Only direct children are searched, and a new child gets an identity local transform.
			result = FindGameObjectInChildren(root, name);

			if(result == null)
			{
				result = new GameObject (name);

				result.transform.SetParent(root.transform);
				result.transform.localPosition = Vector3.zero;
				result.transform.localRotation = Quaternion.identity;
				result.transform.localScale = Vector3.one;
			}
		}

		return result;
	}

	/// <summary>
	/// Finds the or create component.
	/// Find the component in "go", if it doesn't exist in "go", then create the component 
	/// and attach it to the "go".
	/// </summary>
	/// <returns>The or create component.</returns>
	/// <param name="go">Go.</param>
	/// <typeparam name="T">type of component</typeparam>
	public static T FindOrCreateComponent<T>(GameObject go) where T : Component
	{
		T r = go.GetComponent<T>();
		if(r == null)
			r = go.AddComponent<T>();

		return r;
	}

	public static T FindOrCreateComponent<T>(Component thisComp) where T : Component
	{
		T r = thisComp.GetComponent<T>();
		if(r == null)
			r = thisComp.gameObject.AddComponent<T>();

		return r;
	}

	/// <summary>
	/// Finds all children under the specified root.
	/// </summary>
	/// <returns>The list of children. Include self.</returns>
	/// <param name="root">Root.</param>
	public static List<Transform> FindAllChildren(this Transform root)
	{
		List<Transform> ans = new List<Transform>();
		if(root == null)
			return ans;

		// Returns a pre-order list starting with root. A null root gives an empty list.
		ans.Add(root);

		foreach(Transform child in root)
		{
			List<Transform> childCh = FindAllChildren(child);

			foreach(Transform c in childCh)
			{
				ans.Add(c);
			}
		}

		return ans;
	}

	/// <summary>
	/// Gets the component of the child object in the hierachy traversal process.
	/// just include non-recursion.
	/// </summary>
	/// <returns>The components in children.</returns>
	/// <param name="obj">Object.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static List<T> GetComponentsInChildren<T>(GameObject obj) where T : Component
	{
		List<T> result = new List<T>();
		// Covers direct children only and excludes root. A child lacking T adds null, so Count
		// always equals childCount.
		for(int i = 0; i < obj.transform.childCount; ++i)
		{
			Transform childTran = obj.transform.GetChild(i);
			result.Add(childTran.GetComponent<T>());
		}
		return result;
	}
	#endregion

	#region Meshs
	/// <summary>
	/// Computes the texture coordinate by area.
	/// Uv coordinate is refer to left-bottom as the origin.
	/// </summary>
	/// <returns>The texture coordinate by area.</returns>
	/// <param name="image">Image.</param>
	/// <param name="area">Area.</param>
	public static Rect ComputeTextureCoordByArea(Texture2D image, Rect area)
	{
		// area is in pixels with a top-left origin. For a 256x256 image, area (0,0,64,32) gives x
		// 0, y 0.875, width 0.25, height 0.125.
		return new Rect(0f, 0f, 0f, 0f)
		{
			x = area.x / image.width,
			y = 1f - (area.y + area.height) / image.height,
			width = area.width / image.width,
			height = area.height / image.height,
		};
	}

	public static Mesh CreateMesh(Vector3[] vertices, int[] triangles, Vector2[] uv, Vector3[] normals)
	{
		// The initializer assigns in order, so vertices are set before triangles index into them.
		return new Mesh()
		{
			vertices = vertices,
			triangles = triangles,
			uv = uv,
			normals = normals,
		};
	}
	#endregion

	#region Vector
	/// <summary>
	/// Draws the 3 point bezier.
	/// </summary>
	/// <returns>The 3 point bezier.</returns>
	/// <param name="p0">P0.</param>
	/// <param name="p1">P1.</param>
	/// <param name="p2">P2.</param>
	/// <param name="elapse">Elapse.</param>
	public static Vector3 Draw3PointBezier(Vector3 p0, Vector3 p1, Vector3 p2, float elapse)
	{
		// elapse runs from 0 to 1, where 0 gives p0 and 1 gives p2. With p0 (0,0,0), p1 (1,2,0),
		// p2 (2,0,0) and elapse 0.5, weights of 0.25, 0.5 and 0.25 give (1,1,0).
		return p0 * (1 - elapse) * (1 - elapse) + 2.0f * p1 * elapse * (1 - elapse) + p2 * elapse * elapse;
	}

	/// <summary>
	/// Draws the 4 point bezier.
	/// </summary>
	/// <returns>The 4 point bezier.</returns>
	/// <param name="p0">P0.</param>
	/// <param name="p1">P1.</param>
	/// <param name="p2">P2.</param>
	/// <param name="p3">P3.</param>
	/// <param name="elapse">Elapse.</param>
	public static Vector3 Draw4PointBezier(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float elapse)
	{
		// This is the cubic form, where 0 gives p0 and 1 gives p3. p1 and p2 pull the curve but
		// are not passed through.
		return p0 * (1-elapse) * (1-elapse) * (1-elapse) + 3 * p1 * elapse * (1-elapse) * (1-elapse) + 3 * p2 * elapse * elapse * (1-elapse) + p3 * elapse * elapse * elapse;
	}
	#endregion

	/// <summary>
	/// Raycast from the screen to the physics scene and check there are some physical object with colider attached or not.
	/// </summary>
	/// <returns>Nearest game object is picked.</returns>
	/// <param name="ray">the output of camera.ScreenPointToRay()</param>
	public static GameObject PickOne(Ray ray)
	{
		GameObject result = null;

		RaycastHit hitInfo;
		// Casts with infinite distance on the default layers, and returns null when nothing with a
		// collider is hit.
		if(Physics.Raycast(ray, out hitInfo))
		{
			result = hitInfo.collider.gameObject;
		}

		return result;
	}

	/// <summary>
	/// Converts the screen position to a position in your camera plane.
	/// </summary>
	/// <returns>The nearest position in plane.</returns>
	/// <param name="camera">Indicating which camera result from.</param>
	/// <param name="plane">The specified plane.</param>
	/// <param name="point">Convert this point to plane space.</param>
	public static Vector3 ScreenToPlanePoint(Camera camera, Plane plane, Vector3 point)
	{
		// Check if plane intersect with camera near plane.
		Ray ray = camera.ScreenPointToRay(point);

		float enter = 0.0f;
		// Plane.Raycast is false when the ray is parallel or the plane lies behind it, and the ray
		// origin is returned then.
		if(plane.Raycast(ray, out enter))
		{
			//get the hit point:
			return ray.GetPoint (enter);
		}

		return ray.origin;
	}

	/// <summary>
	/// Cuts the name of the animation delayed. just keep the pure animation name.
	/// </summary>
	/// <returns>The pure animation name.</returns>
	/// <param name="animPre">Anim pre.</param>
	public static string CutNameCloneMark(string animPre)
	{
		// 7 is the length of "(Clone)", so "Hero (Clone)" becomes "Hero " and Trim leaves "Hero".
		if(animPre.EndsWith("(Clone)"))
			animPre = animPre.Substring(0, animPre.Length - 7);

		animPre = animPre.Trim();

		return animPre;
	}

	/// <summary>
	/// Gets the object path from the root object.
	/// </summary>
	/// <returns>The object path.</returns>
	/// <param name="tr">Tr.</param>
	public static string GetObjPath(Transform tr)
	{
		// Builds the path from the scene root down, for example "UIRoot/Panel/Button".
		string path = tr.name;
		while(tr.parent != null)
		{
			tr = tr.parent;
			path = tr.name + "/" + path;
		}
		return path;
	}

	/// <summary>
	/// Convert the items of a list with IList type to a List type.
	/// </summary>
	/// <returns>The list items.</returns>
	/// <param name="src">Source.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static List<T> ConvertListItems<T>(System.Collections.IList src)
	{
		List<T> result = new List<T>();
		if(src != null)
		{
			for(int i = 0; i < src.Count; i++)
			{
				// Convert.ChangeType throws for items that cannot convert to T. A null src gives
				// an empty list.
				result.Add((T)Convert.ChangeType(src[i], typeof(T)));
			}
		}
		return result;
	}
	#region C# extend mthods

	/// <summary>
	/// Gets the or add component.
	/// </summary>
	/// <param name="go">Go.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T AddMissingComponent<T>(this GameObject go) where T : Component
	{
		var t = go.GetComponent<T>();

		if(t == null)
			t = go.AddComponent<T>();

		return t;
	}

	// the RectTransform of a UI object (FlyObj)
	public static RectTransform rectTransform(this Transform tr)
	{
		// Returns null when tr is a plain Transform.
		return tr as RectTransform;
	}

	/// <summary>
	/// Sets the position.
	/// </summary>
	/// <param name="tr">Tr.</param>
	/// <param name="screenPoint">Screen point.</param>
	public static void SetPos(this Transform tr, Vector3 screenPoint)
	{
		Vector3 worldPos;
		// tr must be a RectTransform. Its position stays unchanged when the point misses the
		// canvas plane.
		if(RectTransformUtility.ScreenPointToWorldPointInRectangle(UIManager.Instance.Canvas.transform as RectTransform, screenPoint, UIManager.Instance.Canvas.worldCamera, out worldPos))
		{
			(tr as RectTransform).position = worldPos;
		}
	}

	/// <summary>
	/// Adds the child.
	/// </summary>
	/// <returns>The child.</returns>
	/// <param name="parent">Parent.</param>
	/// <param name="prefab">Prefab.</param>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = GameObject.Instantiate (prefab) as GameObject;
		// With a null parent the instance stays at the scene root with the prefab's transform. The
		// layer is copied to the top object only.
		if(go != null && parent != null)
		{
			var tr = go.transform;
			tr.SetParent (parent.transform);
			tr.localPosition = Vector3.zero;
			tr.localRotation = Quaternion.identity;
			tr.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static System.Collections.IEnumerator Play(this Animation animation, string clipName, bool useTimeScale, Action onComplete = null)
	{
		// The unscaled path drives the clip by realtimeSinceStartup and Sample, so it plays while
		// Time.timeScale is 0.
		if(!useTimeScale)
		{
			AnimationState _currState = animation[clipName];
			bool isPlaying = true;
			float _startTime = 0.0f;
			float _progressTime = 0.0f;
			float _timeAtLastFrame = 0.0f;
			float _timeAtCurrentFrame = 0.0f;
			float deltaTime = 0.0f;
			animation.Play (clipName);
			_timeAtLastFrame = Time.realtimeSinceStartup;
			while (isPlaying) {
				_timeAtCurrentFrame = Time.realtimeSinceStartup;
				deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
				_timeAtLastFrame = _timeAtCurrentFrame;
				_progressTime += deltaTime;
				_currState.normalizedTime = _progressTime / _currState.length;
				animation.Sample();
				if(_progressTime >= _currState.length) {
					if(_currState.wrapMode != WrapMode.Loop) {
						isPlaying = false;
					} else {
						// A looping clip restarts here and never reaches onComplete. Any overshoot
						// past length is dropped.
						_progressTime = 0.0f;
					}
				}
				yield return new WaitForEndOfFrame();
			}
			yield return null;
			
			// onComplete runs one frame after the last sample.
			if(onComplete != null)
			{
				onComplete();
			}
		}
		else
		{
			animation.Play(clipName);
			// The scaled path just waits until the Animation stops playing the clip.
			while(animation.IsPlaying(clipName))
				yield return null;

			if(onComplete != null)
			{
				onComplete();
			}
		}
	}
	#endregion
}
