-- The console command asset cmd_list_logs.
return ConsoleCommand(cmd_list_logs, [[list_logs: lists the file loggers by ID and path.]])
