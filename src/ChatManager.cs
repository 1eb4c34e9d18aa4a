using UnityEngine;
using System.IO;
using System;

// Anything to do with the chat should go in here

public class ChatManager : MonoBehaviour {

	string userName;
	
    // Path to log text file
    private static string chatLogLocation = "/Users/" + System.Environment.UserName +
        "/Library/Application Support/TelreLin/kirei chat/Chat Logs/";
    /// <summary>
    /// The name is fixed when the component is created, so one Chat session writes a single file
    /// named by its start time.
    /// </summary>
    private string chatLogFile = chatLogLocation +
        System.DateTime.Today.Day + "-" +
        System.DateTime.Today.Month + "-" +
        System.DateTime.Today.Year + " " +
        System.DateTime.Now.Hour + "." +
        System.DateTime.Now.Minute + ".txt";
	
	public SpriteText allText;
	public UITextField userMessage;
	
	// Called once when the game starts
	void Start () {
		// Finds the userAlias var from the Network GameObject
		userName = GameObject.Find("Network").GetComponent<NetworkCode>().userAlias;
		
		//Checks to see if the directory for the log files exists
        if(!Directory.Exists(chatLogLocation)) {
             //If it doesn't exist (first time starting the app), create it
             Directory.CreateDirectory(chatLogLocation);
        }
	    
	}
	
	// Called once every frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Return)) {
			Post();
			// Puts focus back on the field so the next message can be typed straight away.
			UIManager.instance.FocusObject = userMessage;
		}
	}
	
	void Post() {
		// RPCMode.All also runs MessageToPost on this machine, so the sender's own line is shown
		// through the same path.
		networkView.RPC("MessageToPost", RPCMode.All, userName + ": " + userMessage.Text);
		userMessage.Text = string.Empty;
		
		
		//Writes to text file
        using (StreamWriter streamWriter = File.CreateText(chatLogFile)) {
            // CreateText replaces the file each time, so the whole transcript is rewritten rather
            // than appended.
            streamWriter.WriteLine(allText.Text);
        }
		
	}
	
	[RPC]
	void MessageToPost(string message) {
		allText.Text += "\n" + message;
	}
	
}
