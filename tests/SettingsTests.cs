// Settings: sound, music, language, clear cache; and the rules they rest on.
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : AppTest
{
    [Fact]
    public void SettingsSwitchSoundMusicLanguageAndClearTheCache()
    {
        Start();
        // Animals is downloaded first so that clearing the cache later has folders to remove.
        Download("Animals");
        Do("click Settings");
        Until(() => Active("SettingsView"));
        Wait(2f);

        // Each toggle is checked twice: once on the live volume of the sound manager and once on
        // the value saved in player preferences, and both must be zero.
        Do("toggle Sound");
        Assert.True(Active("Sound/Off"));
        Assert.Equal(0f, SoundManager.instance.SfxVolume);
        Assert.Equal(0f, PlayerPrefs.GetFloat("SfxVolume"));
        Do("toggle Music");
        Assert.Equal(0f, SoundManager.instance.MusicVolume);
        Assert.Equal(0f, PlayerPrefs.GetFloat("MusicVolume"));

        Do("click SettingsView/Language");
        Wait(1f);
        Do("toggle RU");
        Assert.Equal(LanguageCode.RU, Language.CurrentLanguage());
        // The switch to Russian is checked through the sprite name of the title image, which ends
        // in the language suffix.
        Assert.Equal("settings_title_ru", Get<Image>("SettingsView/Title").sprite.name);

        Do("click SettingsView/ClearCache");
        Do("click ClearCacheView/Yes");
        Assert.Matches(@"^\d+(\.\d+)?Mb$", TextOf("CacheSize"));
        // After the clear, the size label must still read as a megabyte figure, and the folders
        // Effect gives for 1 with 11 and with 12 must be gone.
        Assert.False(Directory.Exists(Effect(1, 11)));
        Assert.False(Directory.Exists(Effect(1, 12)));

        Do("click SettingsView/Back");
        // With the cache cleared, the collection falls back to its inactive play button and shows
        // its Russian name; the click starts a new download at 0% that ends in the active state.
        Until(() => Active("Животные/PlayInactive"));
        Assert.Equal("Животные", TextOf("Животные/Name"));
        Do("click Животные/PlayInactive");
        Wait(0.1f);
        Assert.Equal("0%", TextOf("Животные/Percent"));
        Until(() => Active("Животные/PlayActive"));

        // The restart checks that switching music off was saved: the toggle starts off and the
        // music source is silent.
        Clear();
        Start();
        Do("click Settings");
        Until(() => Active("SettingsView"));
        Assert.False(Get<Toggle>("SettingsView/Music").isOn);
        Assert.Equal(0f, Get<AudioSource>("MusicSource").volume);
    }

    [Fact]
    public void MusicVolumeIsCappedAtSevenTenths()
    {
        Start();
        SoundManager.instance.MusicVolume = 1f;
        // A value of 1 is capped at 0.7, both in the property and in the saved preference; 0.5 is
        // under the cap and reaches the audio source unchanged.
        Assert.Equal(0.7f, SoundManager.instance.MusicVolume);
        Assert.Equal(0.7f, PlayerPrefs.GetFloat("MusicVolume"));
        SoundManager.instance.MusicVolume = 0.5f;
        Assert.Equal(0.5f, Get<AudioSource>("MusicSource").volume);
    }

    [Fact]
    public void CacheSizeIsShownInMegabytes()
    {
        Start();
        Download("Animals");
        // Every file under collection 1 is deleted except its large icon, so the file written next
        // is the only downloaded content there.
        foreach (var file in Directory.GetFiles(Data + "/collections/1", "*", SearchOption.AllDirectories))
        {
            if (!file.EndsWith("large_icon.jpg"))
            {
                File.Delete(file);
            }
        }
        // 3 * 1024 * 1024 / 2 = 1,572,864 bytes, which is exactly 1.5 MiB, so the label must read
        // "1.5Mb".
        File.WriteAllBytes(Effect(1, 11, "/big"), new byte[3 * 1024 * 1024 / 2]);
        Get<SettingsView>("SettingsView").ClearCache();
        Assert.Equal("1.5Mb", TextOf("CacheSize"));
    }

    [Fact]
    public void NamesFollowTheLanguageWithUkrainianShownInRussian()
    {
        Start();
        var animals = AppController.Instance.AppModel.Collections[1];
        // Under UK the name must be the Russian one, and under ES the English one.
        Language.SwitchLanguage(LanguageCode.UK);
        Assert.Equal("Животные", animals.Name);
        Language.SwitchLanguage(LanguageCode.ES);
        Assert.Equal("Animals", animals.Name);
    }
}
