/*
 * Base asset for a console command, holding its name, minimum argument count and description. The
 * base Execute only runs the argument-count check, which prints an error naming the command and
 * returns false when too few arguments arrive. Subclasses can override these members and use the
 * root object passed to RegisterRootObject.
 */
using UnityEngine;

namespace GalroLio.Console
{
    public class __ConsoleCmd : ScriptableObject
    {
        public string CommandString;
        public int MinNumOfArgs;

        [TextArea]
        public string Description;

        protected GameRoot _galroLioRoot;

        public virtual void Execute(object[] args)
        {
            this.ParseArgs(args);
        }

        public virtual string GetScriptSource()
        {
            return string.Empty;
        }

        protected virtual bool ParseArgs(object[] args)
        {
            if (args.Length < this.MinNumOfArgs)
            {
                ConsoleGUI.Output("'" + this.CommandString + "': too few arguments! " + this.MinNumOfArgs + " expected but only " + args.Length + " passed.", ConsoleMsgType.Error);
                return false;
            }

            return true;
        }

        public virtual void RegisterRootObject(GameRoot root)
        {
            _galroLioRoot = root;
        }
    }
}
