using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Small builders for scene and prefab objects (what the Unity editor would have authored).
// A child is parented before its components are added, so under an inactive root or a prefab it gets no Awake yet.
public static class Ui
{
	public static GameObject Node(string name, Transform parent = null, bool active = true)
	{
		var g = new GameObject(name);
		if (parent) g.transform.SetParent(parent, false);
		if (!active) g.SetActive(false);
		return g;
	}

	public static RectTransform Rect(string name, Transform parent, float x = 0, float y = 0)
	{
		var r = Node(name, parent).AddComponent<RectTransform>();
		r.anchoredPosition = new Vector2(x, y);
		return r;
	}

	public static T Add<T>(string name, Transform parent, bool active = true) where T : Component => Node(name, parent, active).AddComponent<T>();

	// An inactive object with T: set its fields, then SetActive(true) so Awake sees them.
	public static T Panel<T>(string name, Transform parent = null) where T : Component => Add<T>(name, parent, false);

	// Sets a field by name (for the [SerializeField] private ones the inspector fills).
	public static void Set(object target, string field, object value) =>
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

	public static Text Text(string name, Transform parent, string text = "")
	{
		var t = Add<Text>(name, parent);
		t.text = text;
		return t;
	}

	public static Image Image(string name, Transform parent) => Add<Image>(name, parent);

	public static Button Button(string name, Transform parent, UnityAction onTap = null) => Button<Button>(name, parent, onTap);

	public static T Button<T>(string name, Transform parent, UnityAction onTap = null) where T : Button
	{
		var b = Add<T>(name, parent);
		b.gameObject.AddComponent<Image>();
		if (onTap != null) b.onClick.AddPersistentListener(onTap);
		return b;
	}

	public static MyButton MyButton(string name, Transform parent, UnityAction onTap = null)
	{
		var b = Button<MyButton>(name, parent, onTap);
		b.backgroundImage = b.GetComponent<Image>();
		b.leftImage = Image("Icon", b.transform);
		b.mainText = Text("Label", b.transform);
		return b;
	}

	// A GameItem (or subclass) with its text, image and state overlays, tappable through a Button on its root.
	public static T Item<T>(string name, Transform parent, UnityAction onTap = null) where T : GameItem => Item<T>(Node(name, parent), onTap);

	public static T Item<T>(GameObject g, UnityAction onTap = null) where T : GameItem
	{
		var i = g.AddComponent<T>();
		var b = i.gameObject.AddComponent<Button>();
		if (onTap != null) b.onClick.AddPersistentListener(onTap);
		i.itemImage = Image("Image", i.transform);
		i.mainText = Text("Text", i.transform);
		i.highlightObject = Node("Highlight", i.transform, false);
		i.selectedObject = Node("Selected", i.transform, false);
		i.unavailableObject = Node("Unavailable", i.transform, false);
		return i;
	}

	public static Toggle Toggle(string name, Transform parent, UnityAction<bool> onChange = null)
	{
		var t = Add<Toggle>(name, parent);
		if (onChange != null) t.onValueChanged.AddPersistentListener(onChange);
		return t;
	}

	public static Slider Slider(string name, Transform parent, float max = 1)
	{
		var s = Add<Slider>(name, parent);
		s.maxValue = max;
		return s;
	}
}
