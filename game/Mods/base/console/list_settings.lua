-- The console command asset cmd_list_settings.
return ConsoleCommand(cmd_list_settings, [[list_settings: meant to list the game settings; it does nothing yet.]])
