/*
 * Holds session state that lives across scene loads: the level being played, a flag asking the
 * level map to animate the avatar, picks for three start boosters, and whether Continue was
 * pressed along with the level it leads to. Start allocates the booster flags, so the booster
 * methods must not run before it.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class GameController : SingletonBehaviour<GameController>
{
    ObscuredInt activeLevel;

    bool changeAvatarPosition;

    bool[] startBoosterSelected;

    bool continuePressed;
    int continueLevel;

    public ObscuredInt ActiveLevel
    {
        get { return activeLevel; }
        set { activeLevel = value; }
    }

    public bool ChangeAvatarPosition
    {
        get { return changeAvatarPosition; }
        set { changeAvatarPosition = value; }
    }

    public bool ContinuePressed
    {
        get { return continuePressed; }
    }

    public int ContinueLevel
    {
        get { return continueLevel; }
    }
    
    void Start()
    {
        Application.targetFrameRate = 60;

        startBoosterSelected = new bool[3];

        DontDestroyOnLoad(gameObject);
    }

    public bool IsStartBoosterSelected(int index)
    {
        return startBoosterSelected[index];
    }

    public void SelectStartBooster(int index)
    {
        startBoosterSelected[index] = true;
    }

    public void DeselectStartBooster(int index)
    {
        startBoosterSelected[index] = false;
    }

    public void SetContinuePressed()
    {
        continuePressed = true;

        // Continue only advances while activeLevel is below Constants.NumberOfLevels; otherwise
        // continueLevel keeps its earlier value. For example, activeLevel 4 gives continueLevel 5.
        if (activeLevel < Constants.NumberOfLevels)
        {
            continueLevel = activeLevel + 1;
        }
    }

    public void ResetContinuePressed()
    {
        continuePressed = false;
    }
}
