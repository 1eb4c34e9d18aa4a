using UnityEngine;

public class JoinChatCheck : MonoBehaviour {
	
	// Called once when the game starts
	void Start () {
		// The userAlias object is assigned the component of the text
		IUIObject userAlias = (IUIObject)GetComponent(typeof(IUIObject));
		userAlias.AddInputDelegate(MyDelegate);
	}
	
	private void MyDelegate(ref POINTER_INFO ptr) {
		//if the object is tapped join the chat
  		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			gameObject.SendMessage("JoinChat");
		}
	}
}
