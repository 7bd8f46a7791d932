/*
 * Console command that applies a character look: the first argument is a model ID and any further
 * arguments are look part IDs. The look manager is fetched from the current session on each call,
 * and nothing is applied unless parsing succeeds, a manager exists and the model ID is above zero.
 */
using UnityEngine;
using ConsoleGUI = GalroLio.Console.ConsoleGUI;
using ConsoleMsgType = GalroLio.Console.ConsoleMsgType;

[CreateAssetMenuAttribute(menuName = "Console Command/set_look", fileName = "set_look")]
public sealed class cmd_set_look : GalroLio.Console.__ConsoleCmd
{
	uint _characterModelID;
	ushort[] _characterLookParts;

	GalroLio.CharacterLookManager _lookManager;	

	public cmd_set_look()
	{
		this.CommandString 	= "set_look";
		this.MinNumOfArgs 	= 1;
	}

	public override void Execute(object[] args)
	{
		_lookManager = _galroLioRoot.CurrentSession.CharacterLookManager;

		// A model ID of 0 parses without error but is rejected here silently.
		if (ParseArgs(args) && _lookManager != null && _characterModelID > 0)
		{
			_lookManager.SetCharacterLook(_characterModelID, _characterLookParts, null);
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

		if (uint.TryParse(args[0].ToString(), out _characterModelID) == false)
		{
			ConsoleGUI.Output("Could not parse character model id!", ConsoleMsgType.Error);
			return false;
		}

		if (args.Length > 1)
		{
			// For "set_look 4 10 12" this builds the array {10, 12}, since argument i fills slot
			// i-1; a value outside the ushort range, such as 70000, fails to parse and stops the
			// command.
			_characterLookParts = new ushort[args.Length - 1];

			for (int i = 1; i < args.Length; i++)
			{
				if (ushort.TryParse(args[i].ToString(), out _characterLookParts[i-1]) == false)
				{
					ConsoleGUI.Output("Could not parse character look part id! (arg #" + i + ")", ConsoleMsgType.Error);
					return false;
				}
			}
		}

		return true;
	}
}
