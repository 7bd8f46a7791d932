/*
 * Int-backed console setting fields numbered 0 through 11. FieldCount comes last and equals 12,
 * the number of fields.
 */
using GalroLio.Console;

/// enum to declare console setting fields
public enum SettingFields : int {
    console = 0 ,
    log_messages = 1 ,
    log_states = 2 ,
    log_srv_file = 3 ,
    log_srv_console = 4 ,
    start_srv = 5 ,
    srv_args = 6 ,
    grid = 7 ,
    width = 8 ,
    height = 9 ,
    display = 10 ,
    fullscreen = 11 ,
    FieldCount = 12 
}
