/*
 * Runs end-to-end tests that start copies of the KireiChat program, type commands into standard
 * input and wait for expected text on standard output. Copies in one test share one
 * XDG_CONFIG_HOME folder, so a saved alias and the registered host files pass between them; each
 * test uses its own port, and Dispose kills every copy.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;

// A copy of the program: typed lines in, printed screen out
public class Copy {
	public Process process;
	StringBuilder output = new StringBuilder();

	public Copy(string config) {
		ProcessStartInfo info = new ProcessStartInfo("KireiChat") { RedirectStandardInput = true, RedirectStandardOutput = true };
		info.Environment["XDG_CONFIG_HOME"] = config;
		process = Process.Start(info);
		// Output lines arrive on another thread, so the builder is locked here and in Output.
		process.OutputDataReceived += (sender, e) => { lock(output) output.AppendLine(e.Data); };
		process.BeginOutputReadLine();
	}

	public string Output { get { lock(output) return output.ToString(); } }

	public Copy Type(params string[] lines) {
		// The lines go out in one write joined by '\n', and the program reads each one with its
		// own Console.ReadLine.
		process.StandardInput.WriteLine(string.Join('\n', lines));
		return this;
	}

	// Waits for the copy to print the text
	public Copy Shows(string text) {
		// Polls up to 600 times at 100 ms, about a minute, before the assertion reports the
		// missing text.
		for(int i = 0; i < 600 && !Output.Contains(text); i++) Thread.Sleep(100);
		Assert.Contains(text, Output);
		return this;
	}
}

public class ChatTests : IDisposable {
	// Shared by this test's copies
	string config = Directory.CreateTempSubdirectory().FullName;
	List<Copy> copies = new List<Copy>();

	Copy Start(params string[] lines) {
		copies.Add(new Copy(config));
		return copies.Last().Type(lines);
	}

	Copy Host(params string[] lines) => Start(lines).Type("start").Shows("Chat level opened");
	Copy Joiner(int item) => Start("list", "join " + item).Shows("Chat level opened");
	public void Dispose() => copies.ForEach(copy => copy.process.Kill());

	[Fact]
	public void TypedAliasIsUsedOnTheNextStart() {
		Assert.True(Start("name Ann", "quit").process.WaitForExit(60000));
		Host("port 26001").Type("hi").Shows("Ann: hi");
	}

	[Fact]
	public void RoomSizeSteps12_16_2AndTurnsOnePlayerTooManyAway() {
		// Three presses leave the room at two players, so two joiners get in and the third is
		// turned away.
		Host("max", "max", "max", "port 26002").Shows("12 Connections\n16 Connections\n2 Connections");
		Assert.DoesNotContain("Failed", Joiner(0).Output + Joiner(0).Output);
		Joiner(0).Shows("Failed to connect: TooManyConnectedPlayers");
	}

	[Fact]
	public void EachListedRoomIsJoinedByItsOwnItem() {
		// The joiner starts before the rooms
		Copy joiner = Start(), bob = Host("name Bob", "port 26004");
		Host("name Ann", "port 26003");
		// Host files are listed in order of file name, which is the port, so Ann on 26003 is item
		// 0 and Bob on 26004 is item 1.
		joiner.Type("list", "join 1").Shows("0: Ann\n1: Bob").Shows("Chat level opened").Type("hi");
		bob.Shows(": hi");
	}

	[Fact]
	public void UnnamedUsersChatAndBothScreensAndTheLogKeepEveryLine() {
		// The joiner's first line keeps the host's earlier one
		Copy host = Host("port 26005").Type("a1").Shows(": a1"), joiner = Joiner(0).Type("b1");
		// The host writes the log before it shows a2
		host.Shows(": b1").Type("a2").Shows(": a2");
		joiner.Shows(": a2");
		string logs = "/Users/" + Environment.UserName + "/Library/Application Support/TelreLin/kirei chat/Chat Logs/";
		foreach(string line in new string[] { "a1", "b1", "a2" }) {
			host.Shows("unnammed user: " + line);
			// Only the log file written most recently is checked for each line.
			Assert.Contains("unnammed user: " + line, File.ReadAllText(Directory.GetFiles(logs).OrderBy(File.GetLastWriteTime).Last()));
		}
	}
}
