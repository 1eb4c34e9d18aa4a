// A plain stand-in for Unity: copies on this machine join over loopback; the master server is a folder.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine {
	public class RPC : Attribute {}
	public enum RPCMode { All }
	public enum KeyCode { None, Return }
	public enum MasterServerEvent { HostListReceived }

	public class GameObject {
		// The objects of the loaded level
		public static List<GameObject> scene = new List<GameObject>();
		public string name, tag;
		internal bool kept;
		internal List<MonoBehaviour> components = new List<MonoBehaviour>();

		public GameObject(string name, string tag = null) {
			this.name = name;
			this.tag = tag;
			scene.Add(this);
		}

		public static GameObject Find(string name) => scene.Find(o => o.name == name);
		public static GameObject FindGameObjectWithTag(string tag) => scene.Find(o => o.tag == tag);
		public object GetComponent(Type type) => components.Find(type.IsInstanceOfType);
		public T GetComponent<T>() => (T)GetComponent(typeof(T));

		public T AddComponent<T>() where T : MonoBehaviour, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		/// <summary>
		/// A missing method is passed over silently, unlike Unity's SendMessage, which logs an
		/// error when nothing receives it.
		/// </summary>
		public void SendMessage(string methodName, object value = null) => components.ForEach(c => MonoBehaviour.Call(c, methodName, value));
	}

	public class MonoBehaviour {
		public GameObject gameObject;
		internal bool started;
		internal static List<IEnumerator> coroutines = new List<IEnumerator>();

		public NetworkView networkView => GetComponent<NetworkView>();
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public object GetComponent(Type type) => gameObject.GetComponent(type);
		public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
		/// <summary>
		/// The first step waits for the next Frame, unlike Unity, which runs it at once until the
		/// first yield.
		/// </summary>
		public void StartCoroutine(string methodName) => Call(this, methodName);
		public static void DontDestroyOnLoad(MonoBehaviour target) => target.gameObject.kept = true;

		// Copies an object and its components into the level
		public static GameObject Instantiate(GameObject original) {
			// The copy keeps the original's name, unlike Unity, which adds "(Clone)".
			GameObject copy = new GameObject(original.name, original.tag);
			copy.components = original.components.Select(c => (MonoBehaviour)c.MemberwiseClone()).ToList();
			copy.components.ForEach(c => c.gameObject = copy);
			return copy;
		}

		// Calls the named method with the value where it takes one; one that yields becomes a coroutine
		internal static void Call(object target, string methodName, object value = null) {
			MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if(method?.Invoke(target, method.GetParameters().Length == 0 ? null : new object[] { value }) is IEnumerator routine) {
				coroutines.Add(routine);
			}
		}
	}

	public class WaitForSeconds {
		internal DateTime end;
		public WaitForSeconds(float seconds) => end = DateTime.Now.AddSeconds(seconds);
	}

	public static class Application {
		// Set by the start: builds the named level
		public static Action<string> build;

		public static void LoadLevel(string name) {
			GameObject.scene.RemoveAll(o => !o.kept);
			build(name);
		}

		public static void Quit() => Environment.Exit(0);

		// One frame: Start once, Update, the coroutines, then what the network brought
		public static void Frame() {
			foreach(MonoBehaviour component in GameObject.scene.SelectMany(o => o.components).ToArray()) {
				if(!component.started) {
					MonoBehaviour.Call(component, "Start");
					component.started = true;
				}
				MonoBehaviour.Call(component, "Update");
			}
			MonoBehaviour.coroutines.RemoveAll(r => !(r.Current is WaitForSeconds wait && wait.end > DateTime.Now) && !r.MoveNext());
			for(Action run; Network.received.TryDequeue(out run);) {
				run();
			}
			Input.pressed = KeyCode.None;
		}
	}

	public static class Input {
		// The key pressed in this frame
		public static KeyCode pressed;
		public static bool GetKeyDown(KeyCode key) => key == pressed;
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class PlayerPrefs {
		// A file for each key in kirei chat's config folder
		internal static string folder = Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "kirei chat")).FullName + "/";
		public static string GetString(string key, string defaultValue = "") => File.Exists(folder + key) ? File.ReadAllText(folder + key) : defaultValue;
		public static void SetString(string key, string value) => File.WriteAllText(folder + key, value);
	}

	public class HostData {
		public string gameName;
		public string guid;
	}

	public static class MasterServer {
		// A file per host, named by its guid (its port here), holding its game type and name
		static string folder = Directory.CreateDirectory(Path.Combine(PlayerPrefs.folder, "hosts")).FullName;
		static HostData[] hostList = new HostData[0];
		public static int updateRate;

		public static void RegisterHost(string type, string name, string comment) {
			string file = Path.Combine(folder, Network.port.ToString());
			File.WriteAllLines(file, new string[] { type, name });
			AppDomain.CurrentDomain.ProcessExit += (sender, e) => File.Delete(file);
		}

		// The hosts come on the next frame, told to every object
		public static void RequestHostList(string type) {
			HostData[] list = (from file in Directory.GetFiles(folder).Order() let host = File.ReadAllLines(file) where host[0] == type
				select new HostData { gameName = host[1], guid = Path.GetFileName(file) }).ToArray();
			Network.received.Enqueue(() => {
				hostList = list;
				GameObject.scene.ForEach(o => o.SendMessage("OnMasterServerEvent", MasterServerEvent.HostListReceived));
			});
		}

		public static void ClearHostList() => hostList = new HostData[0];
		public static HostData[] PollHostList() => hostList;
	}

	public static class Network {
		internal static int port;
		// The joined players, and what they sent, to run on the next frame
		static List<BinaryWriter> players = new List<BinaryWriter>();
		internal static ConcurrentQueue<Action> received = new ConcurrentQueue<Action>();

		/// <summary>
		/// Always false here, unlike Unity, which checks the machine for a public address.
		/// </summary>
		public static bool HavePublicAddress() => false;

		public static void InitializeServer(int connections, int listenPort, bool useNat) {
			port = listenPort;
			TcpListener listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Task.Run(() => {
				while(true) {
					NetworkStream stream = listener.AcceptTcpClient().GetStream();
					// One player more than the room takes is turned away
					bool room = players.Count < connections;
					new BinaryWriter(stream).Write(room);
					if(room) {
						Join(stream);
					}
				}
			});
		}

		/// <summary>
		/// Blocks until joined and only logs a failure, unlike Unity, which connects in the
		/// background and calls OnFailedToConnect.
		/// </summary>
		public static void Connect(string guid) {
			try {
				NetworkStream stream = new TcpClient("localhost", int.Parse(guid)).GetStream();
				if(!new BinaryReader(stream).ReadBoolean()) {
					throw new Exception("TooManyConnectedPlayers");
				}
				Join(stream);
			}
			catch(Exception e) {
				Debug.Log("Failed to connect: " + e.Message);
			}
		}

		static void Join(NetworkStream stream) {
			BinaryWriter writer = new BinaryWriter(stream);
			BinaryReader reader = new BinaryReader(stream);
			lock(players) players.Add(writer);
			Task.Run(() => {
				try {
					while(true) {
						string name = reader.ReadString(), value = reader.ReadString();
						// Runs on the NetworkView's object and goes on to the other players
						received.Enqueue(() => {
							GameObject.scene.Find(o => o.GetComponent<NetworkView>() != null)?.SendMessage(name, value);
							Send(name, value, writer);
						});
					}
				}
				catch(IOException) {
					lock(players) players.Remove(writer);
				}
			});
		}

		// Sends an RPC to every player but the one it came from
		internal static void Send(string name, string value, BinaryWriter from = null) {
			lock(players) {
				foreach(BinaryWriter player in players.Where(p => p != from)) {
					player.Write(name);
					player.Write(value);
				}
			}
		}
	}

	public class NetworkView : MonoBehaviour {
		public void RPC(string name, RPCMode mode, params object[] args) {
			SendMessage(name, args[0]);
			Network.Send(name, (string)args[0]);
		}
	}
}
