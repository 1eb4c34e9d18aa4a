using UnityEngine;

/// <summary>
/// Holds one host's index and GUID. buttonInt must be set before Start, because Start reads the
/// GUID once.
/// </summary>
public class ButtonInfo : MonoBehaviour {
	
	//Creates a variable to identify what button you have hit
	public int buttonInt;
	public string guidInformation;
	
	NetworkCode networkCode;
	
	// Called once when game starts
	void Start() {
		//Finds the Network object and adds the componenets to the variable networkCode
		networkCode = GameObject.Find("Network").GetComponent<NetworkCode>();
		//Stores the GUID of the host this button stands for
		guidInformation = GameObject.FindGameObjectWithTag("uimanager").GetComponent<ButtonCode>().hostData[buttonInt].guid;
	}
	
	// Connects to the server
	void JoinChat() {
		
		// "chat alias" is the same default that NetworkCode checks for in PlayerPrefs.
		if(networkCode.userAlias == "chat alias") {
			networkCode.userAlias = "unnammed user";
		}
		
		
		Network.Connect(guidInformation);
		
		//Loads the chat screen
		Application.LoadLevel("Chat");
	}
	
}
