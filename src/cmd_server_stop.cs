/*
 * Console command that takes no arguments and closes the backend process through
 * BackendProcessManager.
 */
using UnityEngine;
using ConsoleGUI = GalroLio.Console.ConsoleGUI;
using ConsoleMsgType = GalroLio.Console.ConsoleMsgType;

[CreateAssetMenuAttribute(menuName = "Console Command/server_stop", fileName = "server_stop")]
public sealed class cmd_server_stop : GalroLio.Console.__ConsoleCmd
{
	public cmd_server_stop()
	{
		this.CommandString 	= "server_stop";
		this.MinNumOfArgs 	= 0;
	}

	public override void Execute(object[] args)
	{
		if(ParseArgs(args))
		{	
			BackendProcessManager.CloseBackend();
		}
	}

	/// <summary>
	/// Always succeeds, so any arguments given are ignored.
	/// </summary>
	protected override bool ParseArgs(object[] args)
	{
		return true;
	}
}
