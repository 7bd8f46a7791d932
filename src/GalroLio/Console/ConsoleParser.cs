/*
 * Rewrites space-separated command input into call form before ConsoleLogic parses it, and strips
 * leading '!' characters. Input that already ends in ')' is passed through with only the '!'
 * removed.
 */
using System.Text;
using UnityEngine;

namespace GalroLio.Console
{
    public static class ConsoleParser
    {
        private static readonly char[] SPLIT_SEPARATORS = new char[] { ' ' };

        public static string ParseBuiltinCommand(string input)
        {
            // E.g. "!spawn 3 4" splits into !spawn, 3 and 4; the loop appends "3," and the last
            // argument closes the call, giving "spawn(3,4)". A lone "!help" becomes "help()".
            if (!input.EndsWith(")"))
            {
                StringBuilder formattedString = new StringBuilder();
                string[] splitInput = input.Split(SPLIT_SEPARATORS, System.StringSplitOptions.RemoveEmptyEntries);
                if (splitInput.Length == 1)
                {
                    formattedString.AppendFormat("{0}()", splitInput[0]);
                }
                else
                {
                    formattedString.AppendFormat("{0}(", splitInput[0]);
                    var numOfArguments = splitInput.Length - 1;
                    for (int i = 1; i < numOfArguments; i++)
                    {
                        formattedString.AppendFormat("{0},", splitInput[i]);
                    }
                    formattedString.AppendFormat("{0})", splitInput[numOfArguments]);
                }

                return formattedString.ToString().TrimStart(new char[] { '!' });
            }

            return input.TrimStart(new char[] { '!' });
        }
    }
}
