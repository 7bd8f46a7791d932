/*
 * Console command that prints a table of the file logger's IDs and paths, one row per logger.
 * Execute skips argument parsing, so any arguments are ignored.
 */
using UnityEngine;
using ConsoleGUI = GalroLio.Console.ConsoleGUI;
using ConsoleMsgType = GalroLio.Console.ConsoleMsgType;

[CreateAssetMenuAttribute(menuName = "Console Command/list_logs", fileName = "list_logs")]
public sealed class cmd_list_logs : GalroLio.Console.__ConsoleCmd
{
	public cmd_list_logs()
	{
		this.CommandString 	= "list_logs";
		this.MinNumOfArgs 	= 0;
	}

	public override void Execute(object[] args)
	{
		ListLogs(_galroLioRoot.Logger);
	}

	private void ListLogs(FileLogger logger)
	{
		if (logger == null)
		{
			ConsoleGUI.Output("No FileLogger object found!", ConsoleMsgType.Error);
			return;
		}

		// The fixed column widths, 5 for the ID and 80 for the path, left-align both header and
		// rows.
		ConsoleGUI.Output(string.Format("{0, -5} {1, -80}", "ID", "Path"), ConsoleMsgType.Info);
		ConsoleGUI.Output("-----------------------------------------------------------------------------", ConsoleMsgType.Info);

		string[] loggerIDs   = null;
		string[] loggerPaths = null;

		logger.GetLoggerLists(out loggerIDs, out loggerPaths);

		// IDs and paths are paired by the same index, so the loop relies on GetLoggerLists
		// returning two arrays of equal length.
		for (int i = 0; i < loggerIDs.Length; i++)
		{
			ConsoleGUI.Output(string.Format("{0, -5} {1, -80}", loggerIDs[i], loggerPaths[i]), ConsoleMsgType.Info);
		}
	}
}
