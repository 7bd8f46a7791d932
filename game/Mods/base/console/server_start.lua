-- The console command asset cmd_server_start.
return ConsoleCommand(cmd_server_start, [[server_start ["log_con"] ["log_file"] ['args=<arguments>']: starts the game server (backend/runner.exe, port 9090 unless args gives port=<n>); log_con shows its output in the log panel, log_file has it write runner.log.]])
