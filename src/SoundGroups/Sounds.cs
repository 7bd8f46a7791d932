/*
 * Names the MasterAudio sound groups as string constants, so calls such as
 * MasterAudio.PlaySoundAndForget and fields marked with SoundGroup can refer to them. The string
 * value is what MasterAudio looks up, so a value must match a group name set up in the audio
 * setup. Because these are const, C# copies the values into every place that uses them when it
 * compiles. A changed value therefore reaches callers only when they are rebuilt. Unity fields
 * seeded from these constants use them only as defaults, which values saved in the Inspector
 * override.
 */
namespace SoundGroups
{
    public class Sounds
    {
        /// <summary>
        /// Unlike every other constant here, Sound_Undefined names no group.
        /// </summary>
        public const string Sound_Undefined = "";

        /// <summary>
        /// These are the ambient groups for the two named locations.
        /// </summary>
        public const string Ambient_Garage = "Ambient_Garage";
        public const string Ambient_Factory = "Ambient_Factory";

        public const string Facilities_Door_Simple = "Facilities_Door_Simple";
        public const string Facilities_Door_Metal = "Facilities_Door_Metal";
        public const string Facilities_Purchase = "Facilities_Purchase";

        /// <summary>
        /// These are the footstep groups, with a separate group for the player.
        /// </summary>
        public const string Character_Footsteps = "Character_Footsteps";
        public const string Character_Footsteps_Player = "Character_Footsteps_Player";

        /// <summary>
        /// NpcStateSounds picks one of these by employee gender and plays it in 3D at the NPC's
        /// transform.
        /// </summary>
        public const string Character_Gibberish_Male = "Character_Gibberish_Male";
        public const string Character_Gibberish_Female = "Character_Gibberish_Female";

        /// <summary>
        /// These are the workplace groups: placing and rotating a hologram, building or taking down
        /// a table, and one or more groups per kind of station. A _Loop suffix marks a separate
        /// group alongside the plain one.
        /// </summary>
        public const string Workplace_Hologram_Place = "Workplace_Hologram_Place";
        public const string Workplace_Hologram_Rotate = "Workplace_Hologram_Rotate";
        public const string Workplace_Table_Built = "Workplace_Table_Built";
        public const string Workplace_Table_Deconstruct = "Workplace_Table_Deconstruct";

        public const string Workplace_Assembly_Table = "Workplace_Assembly_Table";
        public const string Workplace_Assembly_Station = "Workplace_Assembly_Station";
        public const string Workplace_Assembly_Platform = "Workplace_Assembly_Platform";
        public const string Workplace_Assembly_Platform_Loop = "Workplace_Assembly_Platform_Loop";

        public const string Workplace_Tinker = "Workplace_Tinker";
        public const string Workplace_Workbench = "Workplace_Workbench";
        public const string Workplace_Welding = "Workplace_Welding";
        public const string Workplace_Welding_Loop = "Workplace_Welding_Loop";

        public const string Workplace_Analysis_Table = "Workplace_Analysis_Table";
        public const string Workplace_Analysis_Lab = "Workplace_Analysis_Lab";

        public const string Workplace_Research_Desk = "Workplace_Research_Desk";
        public const string Workplace_Research_Lab = "Workplace_Research_Lab";

        public const string Workplace_Electronics = "Workplace_Electronics";

        public const string Workplace_Mechanical = "Workplace_Mechanical";
        public const string Workplace_Mechanical_Loop = "Workplace_Mechanical_Loop";

        public const string Workplace_Precision = "Workplace_Precision";
        public const string Workplace_Hydraulics = "Workplace_Hydraulics";
        public const string Workplace_Hydraulics_Loop = "Workplace_Hydraulics_Loop";

        public const string Workplace_Placing = "Workplace_Placing";
        public const string Workplace_Plotter = "Workplace_Plotter";

        public const string Workplace_Office = "Workplace_Office";

        public const string Workplace_Chemistry = "Workplace_Chemistry";
        public const string Workplace_Chemistry_Loop = "Workplace_Chemistry_Loop";

        /// <summary>
        /// This is a workplace-side group, kept apart from the UI order and contract groups below.
        /// </summary>
        public const string Workplace_Order_Ready = "Workplace_Order_Ready";

        /// <summary>
        /// From here on the groups are interface sounds: tabs, selection, confirm and cancel, and
        /// hover.
        /// </summary>
        public const string UI_Tabs_Toggle = "UI_Tabs_Toggle";
        public const string UI_Item_Select = "UI_Item_Select";
        public const string UI_Action_Confirm = "UI_Action_Confirm";
        /// <summary>
        /// PlayerStateSounds plays this when a player activity ends with cancel set.
        /// </summary>
        public const string UI_Action_Cancel = "UI_Action_Cancel";
        public const string UI_Mouse_Over = "UI_Mouse_Over";

        public const string UI_Items_Drag = "UI_Items_Drag";
        public const string UI_Items_Drop = "UI_Items_Drop";

        /// <summary>
        /// These are the default open and close sounds that EnableDisableSounds plays when its
        /// GameObject is enabled or disabled.
        /// </summary>
        public const string UI_Window_Open = "UI_Window_Open";
        public const string UI_Window_Close = "UI_Window_Close";

        public const string UI_Special_Connect = "UI_Special_Connect";

        public const string UI_Task_Check = "UI_Task_Check";

        /// <summary>
        /// These groups cover input errors, amount steppers and the options screen.
        /// </summary>
        public const string UI_Input_Error = "UI_Input_Error";
        public const string UI_Amount_Decrease = "UI_Amount_Decrease";
        public const string UI_Amount_Increase = "UI_Amount_Increase";
        public const string UI_Options_Open = "UI_Options_Open";
        public const string UI_Options_Close = "UI_Options_Close";

        public const string UI_Contract_Accepted = "UI_Contract_Accepted";
        public const string UI_Contract_Completed = "UI_Contract_Completed";

        public const string UI_Notifications_Incoming = "UI_Notifications_Incoming";
        public const string UI_Notifications_Open = "UI_Notifications_Open";

        public const string UI_Logistics_Drag = "UI_Logistics_Drag";
        public const string UI_Logistics_Drop = "UI_Logistics_Drop";

        public const string UI_Goal_Tutorial = "UI_Goal_Tutorial";
        public const string UI_Goal_Challenge = "UI_Goal_Challenge";

        /// <summary>
        /// There are three intro groups and one shared outro group for event celebrations.
        /// </summary>
        public const string UI_EventCelebration_Intro_Milestone = "UI_EventCelebration_Intro_Milestone";
        public const string UI_EventCelebration_Intro_Research = "UI_EventCelebration_Intro_Research";
        public const string UI_EventCelebration_Intro_Report = "UI_EventCelebration_Intro_Report";
        public const string UI_EventCelebration_Outro = "UI_EventCelebration_Outro";

        public const string UI_Designer_PickUp = "UI_Designer_PickUp";
        public const string UI_Designer_Rotate = "UI_Designer_Rotate";
        public const string UI_Designer_Drop = "UI_Designer_Drop";

        /// <summary>
        /// In these two constants the value differs from the name; callers get the value strings
        /// shown here.
        /// </summary>
        public const string UI_Paused = "UI_Pause_Off";
        public const string UI_UnPaused = "UI_Pause_On";

        /// <summary>
        /// This is a single group for the conveyor belt.
        /// </summary>
        public const string Transportation_ConveyorBelt = "Transportation_ConveyorBelt";

        /// <summary>
        /// This is a jingle group; its value matches its name.
        /// </summary>
        public const string UI_Scenario_Noddy_Jingle = "UI_Scenario_Noddy_Jingle";
    }
}
