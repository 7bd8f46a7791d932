/*
 * Console command that lists every character look part from the game asset DB, two parts per
 * console row. The asset DB is taken once when the root object is registered, so Execute prints an
 * error if no DB was set at that point.
 */
using UnityEngine;
using ConsoleGUI = GalroLio.Console.ConsoleGUI;
using ConsoleMsgType = GalroLio.Console.ConsoleMsgType;

[CreateAssetMenuAttribute(menuName = "Console Command/list_lookparts", fileName = "list_lookparts")]
public sealed class cmd_list_lookparts : GalroLio.Console.__ConsoleCmd
{
	GameAssetDB _assetDB;

	public cmd_list_lookparts()
	{
		this.CommandString 	= "list_lookparts";
		this.MinNumOfArgs 	= 0;
	}

	public override void Execute(object[] args)
	{
		if (_assetDB == null)
		{
			ConsoleGUI.Output("No asset DB available!", ConsoleMsgType.Error);
		}
		else
		{
			ListLookParts(_assetDB.CharacterLookParts.ToArray());
		}
	}

	/// <summary>
	/// Overrides the base registration to also store the root's AssetDB.
	/// </summary>
	public override void RegisterRootObject(GameRoot root)
	{
		_galroLioRoot = root;
		_assetDB = _galroLioRoot.AssetDB;
	}

	private void ListLookParts(CharacterLookPart[] lookparts)
	{
		ConsoleGUI.Output(string.Format("{0, -5} {1, -30} {2, -5} {3, -30}", "ID", "AssetID", "ID", "AssetID"), ConsoleMsgType.Info);
		ConsoleGUI.Output("----------------------------------------------------------------------", ConsoleMsgType.Info);

		// Steps by two, pairing parts i and i+1; with 5 parts the rows are (0,1), (2,3) and a
		// final single-column row for part 4.
		for (int i = 0; i < lookparts.Length; i += 2)
		{
			if (i+1 < lookparts.Length)
			{
				ConsoleGUI.Output(string.Format("{0, -5} {1, -30} {2, -5} {3, -30}", 	lookparts[i].Id, lookparts[i].AssetId,
																						lookparts[i+1].Id, lookparts[i+1].AssetId), ConsoleMsgType.Info);
			}
			else
			{
				ConsoleGUI.Output(string.Format("{0, -5} {1, -30}", 	lookparts[i].Id, lookparts[i].AssetId), ConsoleMsgType.Info);
			}
		}
	}
}
