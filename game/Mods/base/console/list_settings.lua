-- The console command asset cmd_list_settings.
return ConsoleCommand(cmd_list_settings, [[list_settings: lists the game settings, a name and its value a line.]])
