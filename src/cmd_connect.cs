/*
 * Console command that joins a remote session using host, port and user name, and keeps the
 * console busy until the session either starts or disconnects. Execute subscribes OnSessionStarted
 * and OnSessionEnded to the session state, sets _waiting, and gives the console UI a coroutine
 * that polls that flag once per frame. Whichever handler fires first clears the flag, unsubscribes
 * both handlers and prints the outcome, which lets the coroutine finish.
 */
using UnityEngine;
using System.Collections;
using GalroLio.GUI;

using ConsoleGUI = GalroLio.Console.ConsoleGUI;
using ConsoleMsgType = GalroLio.Console.ConsoleMsgType;

[CreateAssetMenu(menuName = "Console Command/connect", fileName = "connect")]
public sealed class cmd_connect : GalroLio.Console.__ConsoleCmd
{
	/// <summary>
	/// Arguments are read by position: host, port, user name; any beyond the third are ignored.
	/// </summary>
	const int EXPECTED_ARGC		= 3;

	string _host;
	int _port;
	string _userName;

	bool _waiting;
	GalroLio.SessionManager _session;


	public cmd_connect()
	{
		CommandString = "connect";
		MinNumOfArgs = EXPECTED_ARGC;
	}

	public override void Execute(object[] args)
	{
		if(ParseArgs(args))
		{	
			ConsoleGUI.Output("connecting to host: " + _host, ConsoleMsgType.Info);
			ConsoleGUI.Output("port: " + _port, ConsoleMsgType.Info);
			ConsoleGUI.Output("user name: " + _userName, ConsoleMsgType.Info);

			var backendStartParms = new BackendThreadManager.StartParams();
			_galroLioRoot.InitializeSession(MainMenu.StartMode.Join, backendStartParms, true);
			_galroLioRoot.SessionState.JoinRemoteSessionWithCredentials(_userName, _host, _port.ToString());
			_galroLioRoot.SessionState.GameStarted += OnSessionStarted;
			_galroLioRoot.SessionState.Disconnected += OnSessionEnded;

			// The same enumerator is registered as the console's wait target and then started, so
			// the console waits on the coroutine that is actually running.
			_waiting = true;
			var wait = WaitForSessionStart();
			ConsoleGUI.WaitForCoroutine(wait);
			ConsoleGUI.StartCoroutineViaUI(wait);
		}
	}

	protected override bool ParseArgs(object[] args)
	{
		if (args.Length < MinNumOfArgs)
		{
			ConsoleGUI.Output("'" + CommandString + "': too few arguments! "
				+ MinNumOfArgs + " expected but only " + args.Length + " passed.", ConsoleMsgType.Error);
			return false;
		}

		// parse port number
		if (int.TryParse(args[1].ToString(), out _port) == false)
		{
			ConsoleGUI.Output("Could not parse port number!", ConsoleMsgType.Error);
			return false;
		}
		// Host and user name are assigned only once the port has parsed, so a call that fails on
		// the port leaves them unchanged.
		_host = args[0].ToString();
		_userName = args[2].ToString();
		return true;
	}

	IEnumerator WaitForSessionStart()
	{
		while (_waiting)
		{
			// Waits one frame per pass; if neither event fires, the loop never ends.
			yield return null;
		}
	}

	void OnSessionStarted()
	{
		_waiting = false;
		_galroLioRoot.SessionState.GameStarted -= OnSessionStarted;
		_galroLioRoot.SessionState.Disconnected -= OnSessionEnded;
		ConsoleGUI.Output("connection established", ConsoleMsgType.Success);
	}

	void OnSessionEnded(Connection.DisconnectReason reason)
	{
		_waiting = false;
		_galroLioRoot.SessionState.GameStarted -= OnSessionStarted;
		_galroLioRoot.SessionState.Disconnected -= OnSessionEnded;
		ConsoleGUI.Output("disconnected: session ended", ConsoleMsgType.Warning);
	}
}
