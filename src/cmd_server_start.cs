/*
 * Console command that starts the backend process, optionally logging to the console or to a file,
 * with extra server arguments. ParseArgs resets its flags on every call, so nothing carries over
 * from an earlier run.
 */
using UnityEngine;
using ConsoleGUI = GalroLio.Console.ConsoleGUI;
using ConsoleMsgType = GalroLio.Console.ConsoleMsgType;
using GalroLio.GUI;

[CreateAssetMenuAttribute(menuName = "Console Command/server_start", fileName = "server_start")]
public sealed class cmd_server_start : GalroLio.Console.__ConsoleCmd
{
	bool _logConsole_arg;
	bool _logFile_arg;
	string _serverArgs_arg;

	public cmd_server_start()
	{
		this.CommandString 	= "server_start";
		this.MinNumOfArgs 	= 0;
	}

	public override void Execute(object[] args)
	{
		if(ParseArgs(args))
		{	
			string serverArgs = _serverArgs_arg;
			if (_logFile_arg)
			{
				// The log file option is appended after any user-supplied server arguments.
				serverArgs += " -logfile=\"runner.log\"";
				ConsoleGUI.Output("Server logging to file \"runner.log\" enabled", ConsoleMsgType.Warning );
			}
			BackendProcessManager.StartBackend(serverArgs,	false, 
																						_logConsole_arg);
		}
	}

	protected override bool ParseArgs(object[] args)
	{
		_logConsole_arg		= false;
		_logFile_arg 		= false;
		_serverArgs_arg 	= string.Empty;

		for (int i = 0; i < args.Length; i++)
		{
			string arg = args[i].ToString();
			if (arg == "log_con") // log_con == console logging
			{
				_logConsole_arg = true;
				continue;
			}
			if (arg == "log_file") // log_file == file logging
			{
				_logFile_arg = true;
				continue;
			}
			// Example: 'args="-x 1"' loses its first five characters, leaving '"-x 1"', and the
			// quote trim yields '-x 1'; if several args= tokens are given, the last one wins.
			if (arg.StartsWith("args="))
			{
				// store command and remove quotes
				_serverArgs_arg = arg.Remove(0, 5).Trim(new char[] {'\"'} );
			}
		}

		return true;
	}
}
