/*
 * Console command that terminates the current session through the game root, or prints an error
 * when there is no session state; it takes no arguments.
 */
using UnityEngine;

using ConsoleGUI = GalroLio.Console.ConsoleGUI;
using ConsoleMsgType = GalroLio.Console.ConsoleMsgType;

[CreateAssetMenu(menuName = "Console Command/disconnect", fileName = "disconnect")]
public sealed class cmd_disconnect : GalroLio.Console.__ConsoleCmd
{

	public cmd_disconnect()
    {
        CommandString 	= "disconnect";
        MinNumOfArgs 	= 0;
    }

    public override void Execute(object[] args)
	{
		if (ParseArgs(args))
		{
			if (_galroLioRoot.SessionState == null)
			{
				ConsoleGUI.Output("cannot disconnect: no connected session available.", ConsoleMsgType.Error );
			}
			else
			{
				ConsoleGUI.Output("disconnecting from current session...", ConsoleMsgType.Info);
				_galroLioRoot.SessionState.Terminate();
			}
		}
	}

	/// <summary>
	/// Always succeeds, so any arguments given are accepted and ignored.
	/// </summary>
	protected override bool ParseArgs(object[] args)
	{
		return true;
	}
}
