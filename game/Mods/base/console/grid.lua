-- The console command asset cmd_grid.
return ConsoleCommand(cmd_grid, [[grid <number|colour>: a number above 0 shows the grid, 0 or below hides it; a colour ("#RRGGBB", "#RRGGBBAA" or a name, in quotes) shows it in that colour: !grid "#FF000080"]])
