using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The player's saved state. Progress and items live in ObscuredPrefs, settings and flags in
/// PlayerPrefs; every getter reads the prefs again, so nothing is cached between sessions.
/// </summary>
public class UserSettings : SingletonBehaviour<UserSettings>
{
    #region COINS
    public ObscuredInt GetCoinCount()
    {
        return ObscuredPrefs.GetInt("coins", 0);
    }

    public void AddCoins(ObscuredInt amount)
    {
        ObscuredPrefs.SetInt("coins", GetCoinCount() + amount);
    }

    public void RemoveCoins(ObscuredInt amount)
    {
        ObscuredPrefs.SetInt("coins", GetCoinCount() - amount);
    }
    #endregion

    #region LEVELS
    public ObscuredInt GetActiveLevel()
    {
        return ObscuredPrefs.GetInt("active_level", 1);
    }

    /// <summary>
    /// Called with the level just won: only winning the active level unlocks the next one, and
    /// the map's avatar then walks to it.
    /// </summary>
    public void IncreaseActiveLevel(int wonLevel)
    {
        if (wonLevel != GetActiveLevel() || wonLevel >= Constants.NumberOfLevels)
        {
            return;
        }

        ObscuredPrefs.SetInt("active_level", wonLevel + 1);
        SingletonBehaviour<GameController>.instance.ChangeAvatarPosition = true;
        if (SingletonBehaviour<GPGSController>.instance)
        {
            SingletonBehaviour<GPGSController>.instance.ReportReachedLevel2Leaderboard(wonLevel + 1);
        }
    }

    public ObscuredInt GetNumberOfStars(int level)
    {
        return ObscuredPrefs.GetInt("stars_" + level, 0);
    }

    /// <summary>
    /// Keeps the best star count of the level; the stars gained over it go to the chest.
    /// </summary>
    public void SetNumberOfStars(int level, ObscuredInt stars)
    {
        int gained = stars - GetNumberOfStars(level);
        if (gained > 0)
        {
            ObscuredPrefs.SetInt("stars_" + level, stars);
            ObscuredPrefs.SetInt("chest_stars", GetNumberOfChestStars() + gained);
        }
    }

    public void SetLevelHighscore(int level, ObscuredInt score)
    {
        if (score > ObscuredPrefs.GetInt("highscore_" + level, 0))
        {
            ObscuredPrefs.SetInt("highscore_" + level, score);
            if (SingletonBehaviour<GPGSController>.instance)
            {
                SingletonBehaviour<GPGSController>.instance.ReportScore2Leaderboard(score);
            }
        }
    }
    #endregion

    #region CHEST
    public ObscuredInt GetNumberOfChestStars()
    {
        return ObscuredPrefs.GetInt("chest_stars", 0);
    }

    public void Remove20FromNumberOfChestStars()
    {
        ObscuredPrefs.SetInt("chest_stars", GetNumberOfChestStars() - 20);
    }

    /// <summary>
    /// The coins rolled for the open chest; 0 when none is rolled yet.
    /// </summary>
    public ObscuredInt GetCurrentChestRewardAmount()
    {
        return ObscuredPrefs.GetInt("chest_reward", 0);
    }

    public void SetCurrentChestRewardAmount(ObscuredInt amount)
    {
        ObscuredPrefs.SetInt("chest_reward", amount);
    }
    #endregion

    #region ABILITIES AND START BOOSTERS
    /// <summary>
    /// -1 while the ability is locked, else the uses left.
    /// </summary>
    public ObscuredInt GetAbilityCount(int index)
    {
        return ObscuredPrefs.GetInt("ability_" + index, -1);
    }

    public void SetAbilityCount(int index, ObscuredInt count)
    {
        ObscuredPrefs.SetInt("ability_" + index, count);
    }

    /// <summary>
    /// Gives one use; a locked ability is unlocked with that use.
    /// </summary>
    public void IncreaseAbilityCount(int index)
    {
        SetAbilityCount(index, System.Math.Max((int)GetAbilityCount(index), 0) + 1);
    }

    public ObscuredInt GetStartBoosterCount(int index)
    {
        return ObscuredPrefs.GetInt("start_booster_" + index, 0);
    }

    public void SetStartBoosterCount(int index, ObscuredInt count)
    {
        ObscuredPrefs.SetInt("start_booster_" + index, count);
    }

    public void IncreaseStartBoosterCount(int index)
    {
        SetStartBoosterCount(index, GetStartBoosterCount(index) + 1);
    }
    #endregion

    #region WATCHED VIDEOS
    /// <summary>
    /// Videos watched toward the next reward: one count for all abilities (the RVCountType entries
    /// BubbleGum to Topping), one for the three keep-playing offers, one each for Spin2x and
    /// Chest2x.
    /// </summary>
    public ObscuredInt GetAbilityWatchedRVCount()
    {
        return ObscuredPrefs.GetInt("rv_watched_ability", 0);
    }

    public void SetAbilityWatchedRVCount(ObscuredInt count)
    {
        ObscuredPrefs.SetInt("rv_watched_ability", count);
    }

    public ObscuredInt GetKeepPlayingWatchedRVCount()
    {
        return ObscuredPrefs.GetInt("rv_watched_keep_playing", 0);
    }

    public void SetKeepPlayingWatchedRVCount(ObscuredInt count)
    {
        ObscuredPrefs.SetInt("rv_watched_keep_playing", count);
    }

    public ObscuredInt GetSpinx2WatchedRVCount()
    {
        return ObscuredPrefs.GetInt("rv_watched_spin2x", 0);
    }

    public void SetSpinx2WatchedRVCount(ObscuredInt count)
    {
        ObscuredPrefs.SetInt("rv_watched_spin2x", count);
    }

    public ObscuredInt GetChestx2WatchedRVCount()
    {
        return ObscuredPrefs.GetInt("rv_watched_chest2x", 0);
    }

    public void SetChestx2WatchedRVCount(ObscuredInt count)
    {
        ObscuredPrefs.SetInt("rv_watched_chest2x", count);
    }
    #endregion

    #region TUTORIALS
    public bool IsTutorialSeen(int number)
    {
        return PlayerPrefs.GetInt("tutorial_seen_" + number, 0) == 1;
    }

    public void SetTutorialSeen(int number)
    {
        PlayerPrefs.SetInt("tutorial_seen_" + number, 1);
    }

    public bool IsMainmenuTutorialSeen(string name)
    {
        return PlayerPrefs.GetInt("mainmenu_tutorial_seen_" + name, 0) == 1;
    }

    public void SetMainmenuTutorialSeen(string name)
    {
        PlayerPrefs.SetInt("mainmenu_tutorial_seen_" + name, 1);
    }
    #endregion

    #region SETTINGS
    public bool IsMusicOn()
    {
        return PlayerPrefs.GetInt("music_on", 1) == 1;
    }

    public void SetMusicOnOff(bool on)
    {
        PlayerPrefs.SetInt("music_on", on ? 1 : 0);
        if (SingletonBehaviour<BGMusicController>.instance)
        {
            if (on)
            {
                SingletonBehaviour<BGMusicController>.instance.VolumeOn();
            }
            else
            {
                SingletonBehaviour<BGMusicController>.instance.VolumeOff();
            }
        }
    }

    public bool IsSFXOn()
    {
        return PlayerPrefs.GetInt("sfx_on", 1) == 1;
    }

    public void SetSFXOnOff(bool on)
    {
        PlayerPrefs.SetInt("sfx_on", on ? 1 : 0);
    }

    public bool IsNotificationOn()
    {
        return PlayerPrefs.GetInt("notification_on", 1) == 1;
    }

    public void SetNotificationOnOff(bool on)
    {
        PlayerPrefs.SetInt("notification_on", on ? 1 : 0);
    }

    public bool IsShowRatePanel()
    {
        return PlayerPrefs.GetInt("show_rate_panel", 1) == 1;
    }

    public void DontShowRatePanelAgain()
    {
        PlayerPrefs.SetInt("show_rate_panel", 0);
    }
    #endregion

    #region FACEBOOK
    public void SetFacebookInfo(string name, string id)
    {
        PlayerPrefs.SetString("facebook_name", name);
        PlayerPrefs.SetString("facebook_id", id);
    }

    public string GetFacebookID()
    {
        return PlayerPrefs.GetString("facebook_id", string.Empty);
    }

    /// <summary>
    /// The friends' score data as JSON text, empty until it is first saved.
    /// </summary>
    public void SetFacebookFriendData(string data)
    {
        PlayerPrefs.SetString("facebook_friend_data", data);
    }

    public string GetFacebookFriendData()
    {
        return PlayerPrefs.GetString("facebook_friend_data", string.Empty);
    }
    #endregion
}
