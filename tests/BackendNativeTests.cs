using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using BackendStandIn;
using GalroLio;
using Xunit;

namespace Tests
{
    /// <summary>
    /// [backend-native]: the game's calls into DLLInterface, answered by libDLLInterface.so and the registered stand-in.
    /// </summary>
    [Collection("Engine")]
    public class BackendNativeTests : IDisposable
    {
        readonly string _folder = Path.Combine(Path.GetTempPath(), "backend-native-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void ProfileHelperStoresAProfileThatIsReadBackAfterARestart()
        {
            Backend.Register(_folder);
            DLLInterface.ActivateProfile(2);
            ProfileHelper.SetValue("companyname", "Ünïcode & Co");
            ProfileHelper.SetValue("charbody", 3);
            ProfileHelper.SetValue("charlook", new ushort[] { 4, 700, 65535 });
            ProfileHelper.SetValue("petvisible", true);
            DLLInterface.SaveActiveProfile();
            DLLInterface.ActivateProfile(0);
            ProfileHelper.SetValue("companyname", "never saved");

            Backend.Register(_folder);

            Assert.True(DLLInterface.HasProfile(2));
            Assert.False(DLLInterface.HasProfile(0));
            DLLInterface.ActivateProfile(2);
            Assert.Equal("Ünïcode & Co", ProfileHelper.GetStringValue("companyname", "noname"));
            Assert.Equal(3, ProfileHelper.GetIntValue("charbody"));
            Assert.Equal(new ushort[] { 4, 700, 65535 }, ProfileHelper.GetUshortArray("charlook"));
            Assert.True(ProfileHelper.GetBoolValue("petvisible", false));
            Assert.Equal(1, ProfileHelper.GetIntValue("logobgcolor", 1));
        }

        [Fact]
        public void SavegameEnumerationListsBothSavegamesOfTheFolder()
        {
            Backend.Register(_folder);
            var saved = new DateTime(2024, 5, 17, 8, 30, 0, DateTimeKind.Utc);
            int savedSeconds = (int)new DateTimeOffset(saved).ToUnixTimeSeconds();
            Savegames.Write("FRP_b", 12.5f, saved, new byte[] { 1, 2, 3 });
            Savegames.Write("FRP_a", 0.25f, saved.AddDays(1), new byte[0]);

            // SaveManager.GetLocalSavegames' calls (SaveManager.cs is not in the build yet).
            int count = DLLInterface.StartSavegameEnumeration();
            var listed = Enumerable.Range(0, count)
                .Select(i => (Marshal.PtrToStringAnsi(DLLInterface.GetSavegameName(i)), DLLInterface.GetSavegamePlaytimeDays(i), DLLInterface.GetSavegameSaveTimePoint(i)))
                .ToArray();
            DLLInterface.EndSavegameEnumeration();

            Assert.Equal(new[] { ("FRP_a", 0.25f, savedSeconds + 86400), ("FRP_b", 12.5f, savedSeconds) }, listed);
        }
    }
}
