-- The console command asset cmd_connect.
return ConsoleCommand(cmd_connect, [[connect <host> <port> <user>: joins the game server at host:port as user; the console waits until the game has started or the connection has ended. Strings are typed in quotes: !connect "127.0.0.1" 9090 "player"]])
