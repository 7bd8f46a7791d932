/*
 * Console command that prints each game setting's name and value, one line per setting. It walks
 * the SettingFields enum from zero up to, but not including, the FieldCount member, and reads
 * every value through the static GameSettings.GetSetting.
 */
using UnityEngine;
using ConsoleGUI = GalroLio.Console.ConsoleGUI;
using ConsoleMsgType = GalroLio.Console.ConsoleMsgType;

[CreateAssetMenuAttribute(menuName = "Console Command/list_settings", fileName = "list_settings")]
public sealed class cmd_list_settings : GalroLio.Console.__ConsoleCmd
{

	public cmd_list_settings ()
	{
		this.CommandString 	= "list_settings";
		this.MinNumOfArgs 	= 0;
	}

	public override void Execute (object[] args)
	{
		ListSettings(new GameSettings());
	}

	private void ListSettings(GameSettings settings)
	{
		for (SettingFields field = 0; field < SettingFields.FieldCount; field++)
		{
			ConsoleGUI.Output(string.Format("{0, -16} {1}", field, GameSettings.GetSetting(field)), ConsoleMsgType.Info);
		}
	}
}
