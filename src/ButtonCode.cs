using UnityEngine;
using System.Collections;

public class ButtonCode : MonoBehaviour {
	
	public GameObject startButton;
	public GameObject chatName;
	public GameObject serverButton;
	public UIScrollList avaliableChats;
	
	NetworkCode networkCode;
	public HostData[] hostData;
	
	// How many connections the networking can take
	public static int maxConnections = 8;
	
	//A default user alias
	string defaultAlias;
	
	//The server name (equal to the user alias)
	public static string serverName;
	public static SpriteText chatAlias;
	
	// A number that keeps track of what state the connection size is in
	int state = 4;
	
	//Set when the host list has come
	bool hostListReceived;
	
	
	//Called once when the game starts
	void Start() {	
		MasterServer.updateRate = 1;

		//Grab the user alias componenet
		chatAlias = chatName.GetComponent<SpriteText>();
		
		//Remembers what the original name is (for checking within StartChat)
		defaultAlias = chatAlias.text;
		
		//Adds the NetworkCode components of the Network Object to a public variablem makign it easier to use.
		networkCode = GameObject.Find("Network").GetComponent<NetworkCode>();	
		avaliableChats.ClearList(true);
		
		MasterServer.RequestHostList("kirei chat");
		MasterServer.PollHostList();
		MasterServer.ClearHostList();
	}
	
	//This descides what the servername will be (The users username)
	void StartChat() {
		//If the user alias is default it makes the servername "unnamed user"
		if(chatAlias.text == defaultAlias) {
			// Used when the alias field still shows its starting text.
			serverName = "unnammed user";
		}
		//If not it makes the servername what the user types
		else {
			serverName = chatAlias.text;
		}
		
		//Sends a message to the Network code registering the servername so networkcode can handle
		networkCode.SendMessage("GetInfo", serverName);
	}
	
	// This displays the chatrooms avaliable
	IEnumerator JoinChat() {
		// Resets the list of available chats (to stop chats repeating)
		avaliableChats.ClearList(true);
		
		// Asks the Master Server for how many hosts there are running of this game
		hostListReceived = false;
		// hostListReceived is cleared just before the request, so an earlier list arrival cannot
		// end the wait below early.
		MasterServer.RequestHostList("kirei chat");
		// Waits one frame at a time until OnMasterServerEvent reports the new host list.
		while(!hostListReceived) {
			yield return null;
		}
		hostData = MasterServer.PollHostList();

		//For each host displays it's user alias
		for(int i = 0; i < hostData.Length; i++) {
			// The index is stored on the new button so ButtonInfo can look up hostData[i].
			// hostData must keep the same order until those buttons have run Start.
			avaliableChats.CreateItem(serverButton, hostData[i].gameName).GetComponent<ButtonInfo>().buttonInt = i;
			Debug.Log("New Button GUID: " + serverButton.GetComponent<ButtonInfo>().guidInformation);
			Debug.Log("Referencing: " + serverButton.name);
		}
		
		MasterServer.ClearHostList();
	}
	
	/// <summary>
	/// Each call steps to the next size in the cycle 2, 4, 8, 12, 16 and then wraps back to 2.
	/// Because state starts at 4, the first call gives 12, the second 16 and the third 2.
	/// </summary>
	void MaxConnections() {
		if(state > 5) {
			state = 1;
		}
		
		switch(state) {
			case 1 :
				Debug.Log("2 Connections");
				maxConnections = 2;
				state++;
				break;
			case 2 :
				Debug.Log("4 Connections");
				maxConnections = 4;
				state++;
				break;
			case 3 :
				Debug.Log("8 Connections");
				maxConnections = 8;
				state++;
				break;
			case 4 :
				Debug.Log("12 Connections");
				maxConnections = 12;
				state++;
				break;
			case 5 :
				Debug.Log("16 Connections");
				maxConnections = 16;
				state++;
				break;
		
			default :
				Debug.Log("Default case");
				break;
		}
		
	}
	
	/// <summary>
	/// Only HostListReceived matters here; it releases the wait in JoinChat.
	/// </summary>
	void OnMasterServerEvent(MasterServerEvent msEvent) {
		if(msEvent == MasterServerEvent.HostListReceived) {
			hostListReceived = true;
		}
	}
	
	//This closes the game (c# version)
	void End() {
		Application.Quit();
	}
	
}
