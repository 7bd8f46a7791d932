-- The console command asset cmd_list_lookparts.
return ConsoleCommand(cmd_list_lookparts, [[list_lookparts: lists the character look parts of the asset database by ID and asset ID.]])
