/*
 * Console command that changes the main camera's grid from a single argument. An integer turns the
 * grid on when it is above zero and off otherwise, while an HTML colour string sets the grid to
 * that colour. The camera is checked before parsing, so a missing camera reports an error whatever
 * the arguments are.
 */
using UnityEngine;

using ConsoleGUI = GalroLio.Console.ConsoleGUI;
using ConsoleMsgType = GalroLio.Console.ConsoleMsgType;

[CreateAssetMenuAttribute(menuName = "Console Command/grid", fileName = "grid")]
public sealed class cmd_grid : GalroLio.Console.__ConsoleCmd
{
	Color _color;
	bool _changeColor;
	bool _enable;

	public cmd_grid ()
	{
		this.CommandString 	= "grid";
		this.MinNumOfArgs 	= 1;
	}

	public override void Execute (object[] args)
	{
		if (_galroLioRoot == null || _galroLioRoot.MainCamera == null)
		{
			ConsoleGUI.Output("'" + CommandString + "': MainCamera object could not be found!", ConsoleMsgType.Error);
			return;
		}

		if (ParseArgs(args))
		{
			if (_changeColor)
			{
				_galroLioRoot.MainCamera.SetGridWithColor(_color);
			}
			else
			{
				_galroLioRoot.MainCamera.SetGrid(_enable);
			}
		}
	}

	protected override bool ParseArgs (object[] args)
	{
		if (args.Length < MinNumOfArgs)
		{
			ConsoleGUI.Output("'" + CommandString + "': too few arguments! "
				+ MinNumOfArgs + " expected but only " + args.Length + " passed.", ConsoleMsgType.Error);

			return false;
		}

		int val = 0;
		bool allArgsParsed = false;
		// For "1" this sets _enable true, and for "0" or "-3" false; the || keeps the integer
		// result even when the colour parse below fails.
		allArgsParsed = allArgsParsed || int.TryParse(args[0].ToString(), out val);
		if (allArgsParsed)
		{
			_enable = (val > 0);
		}
		// A colour such as "#00FF00" sets _changeColor, and Execute then takes the colour branch,
		// ignoring _enable.
		_changeColor = ColorUtility.TryParseHtmlString(args[0].ToString(), out _color);
		allArgsParsed = allArgsParsed || _changeColor;
		if (allArgsParsed == false)
		{
			ConsoleGUI.Output("'" + CommandString + "': could not parse value or color argument '" + args[0].ToString() + "'.", ConsoleMsgType.Error);
			return false;
		}

		return true;
	}
}
