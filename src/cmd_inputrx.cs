/*
 * Console command that takes no arguments and prints the name of the game root's current input
 * receiver as an info message.
 */
using UnityEngine;
using ConsoleGUI = GalroLio.Console.ConsoleGUI;
using ConsoleMsgType = GalroLio.Console.ConsoleMsgType;

[CreateAssetMenuAttribute(menuName = "Console Command/inputrx", fileName = "inputrx")]
public sealed class cmd_inputrx : GalroLio.Console.__ConsoleCmd
{
	public cmd_inputrx()
	{
		CommandString 	= "inputrx";
		MinNumOfArgs 	= 0;
	}

	public override void Execute(object[] args)
	{
		if(ParseArgs(args))
		{	
			ConsoleGUI.Output(_galroLioRoot.CurrentInputReceiverName, ConsoleMsgType.Info);
		}
	}

	protected override bool ParseArgs(object[] args)
	{
		return true;
	}
}
