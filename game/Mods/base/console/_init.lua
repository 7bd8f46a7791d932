-- Required by ConsoleCmdDB before it reads the command files of this folder: what they all use.

-- Execute takes an object[]; a Lua table does not convert to one, so the arguments are copied into a CLR array.
local SystemObject = luanet.import_type('System.Object')

-- Makes the console command asset of the given cmd_* type and returns the command table the console calls:
-- ExecuteCommand passes its arguments to the asset's Execute, PrintHelpString prints its Description.
function ConsoleCommand(cmdType, description)
    local cmd = ScriptableObject.CreateInstance(luanet.ctype(cmdType))
    cmd.Description = description
    cmd:RegisterRootObject(root)

    local command = {}

    function command.ExecuteCommand(...)
        cmd:Execute(luanet.make_array(SystemObject, {...}))
    end

    function command.PrintHelpString()
        ConsoleGUI.Output(cmd.Description, ConsoleMsgType.Info)
    end

    return command
end
