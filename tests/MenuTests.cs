/*
 * xUnit tests that build the main menu with SceneBuilder and step frames with GameTests.Run. They
 * then check button styles, the saved control mode, banner ads, background car motion and
 * achievement unlocking, all read through PlayerPrefs and the ads_manager component.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    static main_menu_car Load(bool withAds = true)
    {
        var menu = SceneBuilder.BuildMenu(withAds);
        GameTests.Run(1);
        return menu;
    }

    /// <summary>
    /// xUnit makes a new instance for each test, so every test starts with empty saved prefs.
    /// </summary>
    public MenuTests() => PlayerPrefs.DeleteAll();

    [Fact]
    public void SavedSettings_MusicYesShowsMutedAndNoControlModeStoresAndGives1()
    {
        PlayerPrefs.SetString("Music", "yes");
        var menu = Load();
        // Same compares references, so the normal state must reuse the active style object.
        Assert.Same(menu.music_btn.active, menu.music_btn.normal);
        Assert.Same(menu.sound_btn.focused, menu.sound_btn.normal);
        Assert.Equal(1, InGameGUI.control_modes);
        Assert.Equal(1, PlayerPrefs.GetInt("control_modes"));
    }

    [Fact]
    public void SavedSettings_SoundYesMutedOtherMusicNotAndASavedControlModeKept()
    {
        PlayerPrefs.SetString("Music", "no");
        PlayerPrefs.SetString("Sound", "yes");
        PlayerPrefs.SetInt("control_modes", 2);
        var menu = Load();
        Assert.Same(menu.music_btn.focused, menu.music_btn.normal);
        Assert.Same(menu.sound_btn.active, menu.sound_btn.normal);
        Assert.Equal(2, InGameGUI.control_modes);
        Assert.Equal(2, PlayerPrefs.GetInt("control_modes"));
    }

    [Fact]
    public void Banner_ShownOnceWhenTheAdsObjectIsThere()
    {
        Load();
        Assert.Equal(1, GameObject.Find("GoogleMobileAdsObj").GetComponent<ads_manager>().banners);
        // Building the menu without the ads object must not throw.
        Assert.Null(Record.Exception(() => Load(withAds: false)));
    }

    [Fact]
    public void BackgroundCar_Drives40UnitsASecond()
    {
        var menu = Load();
        GameTests.Run(60);
        // Load already ran one frame, so 61 frames in total. The expected 40.67 assumes 1/60 s per
        // frame and is checked to 2 decimals.
        Assert.Equal(40 * 61 / 60f, menu.transform.position.z, 2);
    }

    [Fact]
    public void Achievements_UnlocksOnlyTheIdsFrom1To12StoredAs1()
    {
        // Id 5 is stored as 2 and 13 is outside 1 to 12, so neither should unlock.
        foreach (var (id, value) in new[] { (1, 1), (3, 1), (5, 2), (12, 1), (13, 1) })
            PlayerPrefs.SetInt("ach_unlocked_" + id, value);
        var menu = Load();
        menu.check_ach();
        Assert.Equal(new[] { 1, 3, 12 }, GameObject.Find("GoogleMobileAdsObj").GetComponent<ads_manager>().unlocked);
    }
}
