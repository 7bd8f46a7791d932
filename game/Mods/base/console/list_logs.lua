-- The console command asset cmd_list_logs.
return ConsoleCommand(cmd_list_logs, [[list_logs: meant to list the file loggers by ID and path; it does nothing yet.]])
