-- The console command asset cmd_disconnect.
return ConsoleCommand(cmd_disconnect, [[disconnect: ends the current session.]])
