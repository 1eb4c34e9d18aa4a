// The start: plays Unity's part, builds the levels, turns typed lines into taps and keys.
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

public static class Program {
	static ButtonCode buttons;
	static SpriteText alias, port;
	static ChatManager chat;
	static string shown = "";

	static void Main() {
		Application.build = Build;
		Application.LoadLevel("Menu");
		// Read on a worker so frames go on while nothing is typed.
		Task<string> typed = Task.Run(Console.ReadLine);
		while(true) {
			Application.Frame();
			// The transcript's last line, each time it changes
			if(chat != null && chat.allText.Text != shown) {
				shown = chat.allText.Text;
				// Only the text after the last newline: of lines added within one frame, only the
				// last is printed.
				Console.WriteLine(shown.Substring(shown.LastIndexOf('\n') + 1));
			}
			Thread.Sleep(20);
			if(typed.IsCompleted) {
				// Null means standard input has closed.
				if(typed.Result == null) {
					return;
				}
				Type(typed.Result);
				typed = Task.Run(Console.ReadLine);
			}
		}
	}

	// On the Chat level a line is a message and Return; on the menu, a command
	static void Type(string line) {
		string[] words = line.Split(' ', 2);
		if(chat != null) {
			chat.userMessage.Text = line;
			// Frame clears the key at its end, so only the next frame's Update sees Return.
			Input.pressed = KeyCode.Return;
			return;
		}
		switch(words[0]) {
			case "name": alias.Text = words[1]; GameObject.Find("Network").SendMessage("GetName"); break;
			case "port": port.Text = words[1]; break;
			case "max": buttons.SendMessage("MaxConnections"); break;
			case "start": buttons.SendMessage("StartChat"); break;
			// Frames run until no coroutine is left before the items are printed below.
			case "list": buttons.SendMessage("JoinChat"); while(MonoBehaviour.coroutines.Count > 0) Application.Frame(); break;
			case "join": buttons.avaliableChats.items[int.Parse(words[1])].Tap(); break;
			case "quit": buttons.SendMessage("End"); break;
		}
		for(int i = 0; words[0] == "list" && i < buttons.avaliableChats.items.Count; i++) {
			Console.WriteLine(i + ": " + buttons.avaliableChats.items[i].Text);
		}
	}

	static void Build(string level) {
		if(level == "Chat") {
			GameObject room = new GameObject("Chat");
			room.AddComponent<NetworkView>();
			chat = room.AddComponent<ChatManager>();
			chat.allText = room.AddComponent<SpriteText>();
			chat.userMessage = room.AddComponent<UITextField>();
			Console.WriteLine("Chat level opened");
			return;
		}
		// Before "Network", so that ButtonCode takes the alias field's default first
		buttons = new GameObject("UI Manager", "uimanager").AddComponent<ButtonCode>();
		buttons.chatName = new GameObject("Chat Alias", "name");
		alias = buttons.chatName.AddComponent<SpriteText>();
		alias.Text = "chat alias";
		port = new GameObject("Listen Port", "listenPort").AddComponent<SpriteText>();
		port.Text = "25000";
		new GameObject("Network").AddComponent<NetworkCode>();
		new GameObject("Main Camera").AddComponent<MainCameraCode>();
		buttons.avaliableChats = buttons.gameObject.AddComponent<UIScrollList>();
		// The list item prefab, kept out of the level
		buttons.serverButton = new GameObject("Server Button");
		// Off the scene it gets no Start or Update and Find skips it; CreateItem copies it in.
		GameObject.scene.Remove(buttons.serverButton);
		buttons.serverButton.AddComponent<UIListItem>();
		buttons.serverButton.AddComponent<ButtonInfo>();
		buttons.serverButton.AddComponent<JoinChatCheck>();
	}
}
