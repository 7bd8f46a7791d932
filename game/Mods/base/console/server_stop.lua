-- The console command asset cmd_server_stop.
return ConsoleCommand(cmd_server_stop, [[server_stop: stops the game server started by server_start.]])
