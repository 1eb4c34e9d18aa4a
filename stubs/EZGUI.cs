// A small working stand-in for the EZ GUI controls that the scripts use.
using System.Collections.Generic;
using UnityEngine;

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public struct POINTER_INFO {
	public enum INPUT_EVENT { TAP }
	public INPUT_EVENT evt;
}

public interface IUIObject {
	void AddInputDelegate(EZInputDelegate del);
}

public class SpriteText : MonoBehaviour {
	public string text = "";
	public string Text { get => text; set => text = value; }
}

public class UITextField : SpriteText {}

// A UIScrollList item; a tap reaches its delegates
public class UIListItem : SpriteText, IUIObject {
	EZInputDelegate input;
	public void AddInputDelegate(EZInputDelegate del) => input += del;

	public void Tap() {
		POINTER_INFO ptr = new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.TAP };
		input?.Invoke(ref ptr);
	}
}

public class UIScrollList : MonoBehaviour {
	public List<UIListItem> items = new List<UIListItem>();

	public void ClearList(bool destroy) {
		items.ForEach(item => GameObject.scene.Remove(item.gameObject));
		items.Clear();
	}

	// Copies the prefab into the level as an item showing the text
	public UIListItem CreateItem(GameObject prefab, string text) {
		UIListItem item = Instantiate(prefab).GetComponent<UIListItem>();
		item.Text = text;
		items.Add(item);
		return item;
	}
}

public class UIManager {
	public static UIManager instance = new UIManager();
	public MonoBehaviour FocusObject;
}
