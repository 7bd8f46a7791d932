/*
 * Keeps the MasterAudio mixer in step with the three stored volume settings. Each setting's change
 * event recomputes every volume from all three current values, so the incoming value is ignored.
 * Sound buses and the playlist are each scaled by the master volume.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

[ScriptOrder(600)]
public class AudioSettingsApplier : MonoBehaviour
{
    private void Awake()
    {
        GlobalSettings.AudioMaster.OnChanged += AnyAudioSettingApplied;
        GlobalSettings.AudioSound.OnChanged += AnyAudioSettingApplied;
        GlobalSettings.AudioMusic.OnChanged += AnyAudioSettingApplied;
        // Applies the stored settings once at startup; the argument is a placeholder because the
        // handler rereads every value itself.
        AnyAudioSettingApplied(0f);
    }

    private void OnDestroy()
    {
        // Unsubscribing stops the settings from calling back into this component after it is
        // destroyed.
        GlobalSettings.AudioMaster.OnChanged -= AnyAudioSettingApplied;
        GlobalSettings.AudioSound.OnChanged -= AnyAudioSettingApplied;
        GlobalSettings.AudioMusic.OnChanged -= AnyAudioSettingApplied;
    }


    private void AnyAudioSettingApplied(float unneeded)
    {
        var masterVolume = GlobalSettings.AudioMaster.Value;
        var soundVolume = GlobalSettings.AudioSound.Value;
        var musicVolume = GlobalSettings.AudioMusic.Value;

        // apply sound volume in game:
        MasterAudio.SetBusVolumeByName("UI", soundVolume * masterVolume);
        // Each bus gets the product of the two settings; for example, sound 0.5 and master 0.8
        // give 0.4.
        MasterAudio.SetBusVolumeByName("Character", soundVolume * masterVolume);
        MasterAudio.SetBusVolumeByName("Workplace", soundVolume * masterVolume);
        MasterAudio.SetBusVolumeByName("Ambience", soundVolume * masterVolume);

        // apply playlist volume in game
        MasterAudio.PlaylistMasterVolume = musicVolume * masterVolume;
    }
}
