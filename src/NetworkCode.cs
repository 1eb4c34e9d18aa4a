using UnityEngine;
using System.Collections;

public class NetworkCode : MonoBehaviour {

	// Listening port
	string port;
	public int networkPort;
	
	//Grabs the number from the listenPort
	GameObject listenPort;
	
	//How many users can be in a chatroom
	public int maximumConnections;
	/// <summary>
	/// ChatManager reads this alias to prefix every message sent.
	/// </summary>
	public string userAlias;
	string serverName;
	
	public SpriteText warningText;
	
	// Called once when the game starts
	void Start () {
		//Makes this object (the Network object) not be destroyed when another level is loaded
		//This is intended to be in the login game and be called from there
		DontDestroyOnLoad(this);
		
		//listenPort grabs the object tagged "listenPort" (the listenPort)
		listenPort = GameObject.FindGameObjectWithTag("listenPort");
		
		//If the stored userAlias isnt the default
		if(PlayerPrefs.GetString("User Name", "chat alias") != "chat alias") {
			// Set the userAlias variable to the stored username
			userAlias = PlayerPrefs.GetString("User Name");
			
			//The username UI text is set to the username from last time
			GameObject.FindGameObjectWithTag("name").GetComponent<SpriteText>().Text = PlayerPrefs.GetString("User Name");
		}
		//If the userAlias is default
		else {
			//Make the userAlias object what the user enters in the UI
			userAlias = GameObject.FindGameObjectWithTag("name").GetComponent<SpriteText>().Text;
		}
	}
	
	/// <summary>
	/// Reached through SendMessage from ButtonCode.StartChat. Convert.ToInt32 throws if the port
	/// text is not a whole number or is out of int range.
	/// </summary>
	void GetInfo(string getServerName) {
		serverName = getServerName;
		
		//Grabs maxConnections from the ButtonCode component
		maximumConnections = ButtonCode.maxConnections;
		
		//string port becomes the listenPort text
		port = listenPort.GetComponent<SpriteText>().Text;
		
		//Grabs Integers from the Port
		networkPort = System.Convert.ToInt32(port);
		
		// ButtonCode.serverName is set just before GetInfo is sent, so the alias becomes the
		// server name, including the "unnammed user" fallback.
		userAlias = ButtonCode.serverName;
		
		//Starts setting up the server
		StartCoroutine("StartServer");
	}
	
	/// <summary>
	/// NAT is asked for only when the machine has no public address. The host is then registered
	/// under "kirei chat", the name ButtonCode requests lists for.
	/// </summary>
	IEnumerator StartServer() {
		//Waits briefly before starting the server
		yield return new WaitForSeconds(0.3f);
		
		//Creates the connection for locally hosted games
		Network.InitializeServer(maximumConnections, networkPort, !Network.HavePublicAddress());
		
		//Casues the computer to shout out their location and ask people to come chat with them
		MasterServer.RegisterHost("kirei chat", serverName, "talk to " + serverName);
		
		//Loads the chat window
		Application.LoadLevel("Chat");
	}
	
	// Registers the username text into a string
	void GetName() {
		// The saved alias is read back in Start on the next launch, where "chat alias" means
		// nothing was stored.
		userAlias = GameObject.FindGameObjectWithTag("name").GetComponent<SpriteText>().Text;
		
		//Stores the username for when the user comes back
		PlayerPrefs.SetString("User Name", userAlias);
	}
}
