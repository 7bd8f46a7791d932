-- The console command asset cmd_inputrx.
return ConsoleCommand(cmd_inputrx, [[inputrx: prints the name of the current input receiver.]])
