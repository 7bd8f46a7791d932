-- The console command asset cmd_set_look.
return ConsoleCommand(cmd_set_look, [[set_look <model> [part ...]: sets the model and look parts of the player's character (IDs as list_lookparts shows them).]])
