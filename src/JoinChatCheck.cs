using UnityEngine;

public class JoinChatCheck : MonoBehaviour {
	
	// Called once when the game starts
	void Start () {
		// The button object is assigned the component of the text
		IUIObject button = (IUIObject)GetComponent(typeof(IUIObject));
		button.AddInputDelegate(OnInput);
	}
	
	private void OnInput(ref POINTER_INFO ptr) {
		//if the object is tapped join the chat
  		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			// Turns a tap into a JoinChat message to the components on this object.
			gameObject.SendMessage("JoinChat");
		}
	}
}
