/*
 * String keys under which profile values are stored and read: the last played level, the last
 * profile, the company name and text styling, the character, the logo and the pet settings.
 */
namespace GalroLio
{
    public static class ProfileKeys
    {
        /// <summary>
        /// The strings themselves are the stored keys, so changing one loses access to any value
        /// already saved under the old string.
        /// </summary>
        public const string LAST_PLAYED_LEVEL = "lastplayedlevel";
        public const string LAST_PROFILE_KEY = "lastprofile";
        public const string PROFILE_COMPANY_NAME = "companyname";
        public const string PROFILE_CHARACTER_NAME = "charname";
        public const string PROFILE_CHARACTER_BODY = "charbody";
        public const string PROFILE_CHARACTER_LOOK = "charlook";
        public const string PROFILE_CHARACTER_COLORS = "charcolors";
        public const string PROFILE_LOGO_SHAPE = "logoshape";
        public const string PROFILE_LOGO_COLOR = "logocolor";
        public const string PROFILE_LOGO_BG_SHAPE = "logobgshape";
        public const string PROFILE_LOGO_BG_COLOR = "logobgcolor";
        public const string PROFILE_COMPANY_TEXT_COLOR = "companytextcolor";
        public const string PROFILE_COMPANY_TEXT_ALIGN = "companytextalign";
        public const string PROFILE_PET = "pet";
        public const string PROFILE_PET_NAME = "petname";
        public const string PROFILE_PET_BEHAVIOUR = "petbehaviour";
        public const string PROFILE_PET_VISIBLE = "petvisible";
    }
}
