using UnityEngine;
using System.Collections.Generic;
using System.IO;
using ConsoleGUI = GalroLio.Console.ConsoleGUI;
using ConsoleMsgType = GalroLio.Console.ConsoleMsgType;

namespace GalroLio.Console
{
	public sealed class ConsoleCmdDB
	{
		/// <summary>
		/// Relative to Application.dataPath, so scripts live beside the data folder, not inside it.
		/// </summary>
		public const string CONSOLE_SCRIPTS_PATH 	= "/../Mods/base/console/";
		public const string CONSOLE_MODULE_PATH 	= "";
		public const string CONSOLE_INIT_SCRIPT 	= "_init.lua";

		// holds list of all found console command scripts
		private List<string> _commands;
		private LuaScripting.LuaScriptEnvironment _luaEnv;

		public ConsoleCmdDB(LuaScripting.LuaScriptEnvironment luaEnv)
		{
			_commands = new List<string>();

			_luaEnv = luaEnv;

			// setup search path
			string luaPath = string.Format("package.path = package.path .. \";{0}{1}?.lua\"", Application.dataPath, CONSOLE_SCRIPTS_PATH);
			// execute init script
			string initScript = string.Format("require(\"{0}\")", CONSOLE_INIT_SCRIPT.Replace(".lua", string.Empty));

			// setup script environment and require init script (which should load all other necessary LuaScripts)
			_luaEnv.EvaluateString(luaPath);
			// The init script is required before the commands are scanned, so commands can rely on
			// what it loads.
			_luaEnv.EvaluateString(initScript);

			GetAllCommands();
		}

		public string[] GetCommandsStartingWith(string startString)
		{
			List<string> commandList = new List<string>();

			for(int i = 0; i < _commands.Count; i++)
			{
				if(_commands[i].StartsWith(startString))
				{
					commandList.Add(_commands[i]);
				}
			}

			return commandList.ToArray();
		}
		public bool HasCommand(string commandName)
		{
			return _commands.Contains(commandName);
		}

		public void GetAllCommands()
		{
			_commands.Clear();

			string[] commandScripts = Directory.GetFiles(Application.dataPath + CONSOLE_SCRIPTS_PATH, "*.lua");
			for (int i = 0; i < commandScripts.Length; i++)
			{
				// The init script is compared by full file name and is never registered as a
				// command.
				if (Path.GetFileName(commandScripts[i]) != CONSOLE_INIT_SCRIPT)
				{
					string command = Path.GetFileNameWithoutExtension(commandScripts[i]);
					_commands.Add(command);
					// setup forced reloads!
					//loading, part 1: clear, loading, part 2: assignment --> causes reloading (which is wanted here)
					string luaReloadScript = string.Format("package.loaded.{0} = nil\n{0} = require(\"{0}\")", command);
					_luaEnv.EvaluateString(luaReloadScript);
				}
			}
		}

	}
}
