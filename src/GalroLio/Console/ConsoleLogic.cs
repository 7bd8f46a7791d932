/*
 * Turns each line the player submits into Lua. Lines starting with ! become a call to the named
 * command's ExecuteCommand, lines starting with ? call its PrintHelpString, and anything else is
 * evaluated as a Lua expression whose first result is printed. Command names are checked against
 * ConsoleCmdDB first, and Lua errors are caught and printed. Each submitted line also goes to the
 * front of a 32-entry history that the arrow keys walk through, and Tab completes or lists the
 * command names that share the typed prefix.
 */
using GalroLio.LuaScripting;
using NLua;
using NLua.Exceptions;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace GalroLio.Console
{
    /// <summary>
    /// This class holds the code underlying what the console does in response to player input.
    /// This does not control the UserInterface module for the console, it is the logic that
    /// <code>ConsoleGUI.cs</code> calls into.
    /// </summary>
    sealed class ConsoleLogic
    {
        // Contains a parsed command call: the command name and its parameters
        private struct CommandCall
        {
            /// <summary>
            /// {0} is the command name, used as the Lua object whose function is called, and {1} is
            /// the comma-joined parameter list.
            /// </summary>
            private const string EXECUTE_COMMAND_FUNC = "{0}.ExecuteCommand({1})";
            private const string PRINT_HELP_FUNC = "{0}.PrintHelpString()";

            public string Name;
            public string[] Parameters;

            public string PrintHelpCode
            {
                get { return string.Format(PRINT_HELP_FUNC, Name); }
            }

            public string ExecuteCommandCode
            {
                get
                {
                    // Parameters are pasted into the Lua source verbatim, so each must already be
                    // a Lua expression; e.g. Name foo with parameters 1 and "x" yields
                    // foo.ExecuteCommand(1, "x").
                    StringBuilder parameterList = new StringBuilder(string.Empty);
                    for (int i = 0; i < Parameters.Length; i++)
                    {
                        parameterList.Append(Parameters[i]);
                        if (i < Parameters.Length - 1)
                        {
                            parameterList.Append(", ");
                        }
                    }

                    return string.Format(EXECUTE_COMMAND_FUNC, Name, parameterList.ToString());
                }
            }
        }

        /// <summary>
        /// Maximum number of remembered inputs; the oldest is dropped once a 33rd is added.
        /// </summary>
        private const int CONSOLE_INPUT_BUFFER_SIZE = 32;

        private static Assembly _consoleAssembly;

        private ConsoleGUI _ui;

        private LuaScriptEnvironment _luaEnv;

        private List<string> _inputBuffer = new List<string>();

        /// <summary>
        /// -1 means not browsing and shows an empty line; 0 is the newest entry.
        /// </summary>
        private int _cycleIndex;
        
        private ConsoleCmdDB _db;

        // Constructor
        public ConsoleLogic(ConsoleGUI uiObject, LuaScriptEnvironment luaEnv)
        {
            _ui = uiObject;
            _db = new ConsoleCmdDB(luaEnv);
            _luaEnv = luaEnv;

            // Make the console available from lua scripts
            _luaEnv["console"] = _ui;
        }

        // Reload console commands
        public void FetchCommands()
        {
            _db.GetAllCommands();
        }

        private CommandCall ParseBuiltinCommand(string commandString)
        {
            // The name is the text before the first '('; e.g. "foo(1,2)" gives name foo and
            // parameters 1 and 2, while "foo" gives no parameters. Empty pieces between commas are
            // dropped.
            string[] splitString = commandString.Split('(');
            string[] args = (splitString.Length > 1) ? splitString[1].TrimEnd(')').Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
            string name = splitString[0];
            return new CommandCall() { Name = name, Parameters = args };
        }

        // Message is a console command or lua method call, parse it and execute it
        public void ProcessInput(string input)
        {
            // The raw line is echoed before it runs, so its output and any errors appear under it.
            _ui.OutputString(input, ConsoleMsgType.Log);

            if (input.StartsWith("!"))
            {
                // Space-separated input such as "!spawn 3 4" is first rewritten to "spawn(3,4)" by
                // ConsoleParser.
                var parsed = ConsoleParser.ParseBuiltinCommand(input);
                HandleCommandInput(parsed);
            }
            else if (input.StartsWith("?"))
            {
                // TrimStart removes every leading '?', so "??foo" also asks for help on foo.
                HandleHelpInput(input.TrimStart('?'));
            }
            else
            {
                HandleLuaExpression(input);
            }

            // The newest input goes to index 0, and history browsing restarts from the empty line.
            _inputBuffer.Insert(0, input);
            if (_inputBuffer.Count > CONSOLE_INPUT_BUFFER_SIZE)
            {
                _inputBuffer.RemoveAt(_inputBuffer.Count - 1);
            }
            _cycleIndex = -1;
        }

        private void HandleHelpInput(string input)
        {
            if (input.Length == 0)
            {
                _ui.OutputString("<b>?</b>: Please enter a command name after the '?' to get its description.", ConsoleMsgType.Info);
                return;
            }

            CommandCall fixedInput = ParseBuiltinCommand(input);

            if (!_db.HasCommand(fixedInput.Name))
            {
                _ui.OutputString("No such command found: '" + fixedInput.Name + "'", ConsoleMsgType.Error);
            }
            else
            {
                // Only the name is used for help; any arguments typed after it are parsed but
                // ignored.
                _luaEnv.EvaluateString(fixedInput.PrintHelpCode, "chunk");
            }
        }


        private void HandleCommandInput(string input)
        {

            CommandCall fixedInput = ParseBuiltinCommand(input);
            if (!_db.HasCommand(fixedInput.Name))
            {
                _ui.OutputString("No such command found: '" + fixedInput.Name + "'", ConsoleMsgType.Error);
            }
            else
            {
                ExecuteCommand(fixedInput);
            }
        }

        private void HandleLuaExpression(string input)
        {
            try
            {
                object[] result = _luaEnv.EvaluateString(input, "chunk");
                // Only the first returned value is shown, in the success color; a null result or a
                // nil first value prints nothing.
                if (result != null && result[0] != null)
                {
                    _ui.OutputString(result[0].ToString(), ConsoleMsgType.Success);
                }
            }
            catch (LuaException expException)
            {
                _ui.OutputString(FormatException(expException), ConsoleMsgType.Error);
            }
        }

        public void TabCommands(string inputContent)
        {
            // Completion works only for input starting with ! or ?; plain Lua and empty input are
            // left alone.
            bool inputHelp = inputContent.StartsWith("?");
            bool inputCmd = inputContent.StartsWith("!");
            if (inputContent.Length == 0)
            {
                return;
            }

            if (!inputHelp && !inputCmd)
            {
                return;
            }

            // The prefix is everything after the first character; e.g. "!sp" asks for commands
            // starting with sp. A single match replaces the input with the full name and its sign,
            // several matches are listed, and none does nothing.
            string[] matchingCommands = _db.GetCommandsStartingWith(inputContent.Remove(0, 1)); // Remove '?' or '!'
            if (matchingCommands == null || matchingCommands.Length == 0)
            {
                return;
            }

            if (matchingCommands.Length == 1)
            {
                if (inputHelp)
                {
                    _ui.ChangeCurrentInput('?' + matchingCommands[0]);
                }
                else
                {
                    _ui.ChangeCurrentInput('!' + matchingCommands[0]);
                }
            }
            else
            {
                ListCommands(matchingCommands);
            }
        }

        /// <summary>
        /// Forward steps to older entries and wraps from the oldest back to -1, the empty line;
        /// backward wraps from -1 to the oldest. With three entries, forward from -1 visits 0, 1,
        /// 2, -1. With an empty history both directions land on -1 and clear the input.
        /// </summary>
        public void CycleCommands(bool forward)
        {
            if (forward)
            {
                _cycleIndex++;
                if (_cycleIndex >= _inputBuffer.Count)
                {
                    _cycleIndex = -1;
                }

            }
            else
            {
                _cycleIndex--;
                if (_cycleIndex < -1)
                {
                    _cycleIndex = _inputBuffer.Count - 1;
                }
            }
            
            if (_cycleIndex < 0)
            {
                _ui.ChangeCurrentInput(string.Empty);
            }
            else
            {
                _ui.ChangeCurrentInput(_inputBuffer[_cycleIndex]);
            }
        }

        private void ListCommands(string[] commands)
        {
            int longestCmd = 0;
            for (int i = 0; i < commands.Length; i++)
            {
                if (commands[i].Length > longestCmd)
                {
                    longestCmd = commands[i].Length;
                }
            }

            // Columns are two characters wider than the longest name; e.g. a longest name of 8
            // gives width 10, and 7 names print as rows of 3, 3 and 1.
            int padLength = longestCmd + 2;
            for (int i = 0; i < commands.Length; i += 3)
            {
                int remaining = commands.Length - i;
                if (remaining >= 3)
                {
                    // The last column of a row is not padded.
                    _ui.OutputString(string.Format("{0, -" + padLength + "} {1, -" + padLength + "} {2}", commands[i], commands[i + 1], commands[i + 2]), ConsoleMsgType.Info);
                }
                else if (remaining >= 2)
                {
                    _ui.OutputString(string.Format("{0, -" + padLength + "} {1}", commands[i], commands[i + 1]), ConsoleMsgType.Info);
                }
                else
                {
                    _ui.OutputString(string.Format("{0}", commands[i]), ConsoleMsgType.Info);
                }
            }
        }

        private object[] ExecuteCommand(CommandCall command)
        {
            // An empty array is returned when there is no Lua environment or the call throws.
            object[] result = new object[] { };

            if (_luaEnv == null)
            {
                return result;
            }

            try
            {
                result = _luaEnv.EvaluateString(command.ExecuteCommandCode, "chunk");
            }
            catch (LuaException expException)
            {
                _ui.OutputString(FormatException(expException), ConsoleMsgType.Error);
                // The inner exception's message is printed on its own line when one is present.
                if (expException.InnerException != null)
                {
                    _ui.OutputString(expException.InnerException.Message, ConsoleMsgType.Error);
                }
            }

            return result;
        }

        private static string FormatException(LuaException e)
        {
            // A missing source prints as <no source>; otherwise the source's last two characters
            // are cut off.
            string source = (string.IsNullOrEmpty(e.Source) ? "<no source>" : e.Source.Substring(0, e.Source.Length - 2));
            return string.Format("{0}\nLua (at {2})", e.Message, string.Empty, source);
        }
    }
}
