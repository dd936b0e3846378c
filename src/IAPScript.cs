/*
 * Handles store screen buttons. Closing hands control back to whichever main menu or game scene UI
 * is present. Each purchase adds a fixed coin amount through UserSettings. Bundles also raise the
 * five ability counts and the three start booster counts.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class IAPScript : MonoBehaviour
{
    public void ButtonClose()
    {
        // The main menu wins when both exist; with neither present, closing does nothing.
        if (UIMainMenu.instance)
        {
            UIMainMenu.instance.ButtonIapScreenX();
        }
        else if (UIGameScene.instance)
        {
            UIGameScene.instance.ButtonIAPScreenX();
        }
    }

    public void ButtonPurchase30Golds()
    {
        UserSettings.instance.AddCoins(30);
    }

    public void ButtonPurchase100Golds()
    {
        UserSettings.instance.AddCoins(100);
    }

    public void ButtonPurchase200Golds()
    {
        UserSettings.instance.AddCoins(200);
    }

    public void ButtonPurchase500Golds()
    {
        UserSettings.instance.AddCoins(500);
    }

    public void ButtonPurchase1000Golds()
    {
        UserSettings.instance.AddCoins(1000);
    }

    public void ButtonPurchaseBeginnersBundle()
    {
        UserSettings.instance.AddCoins(30);

        // Indices 0 to 4 cover the five abilities and 0 to 2 the three start boosters, each raised
        // by one through the Increase methods.
        for (ObscuredInt i = 0; i < 5; i++)
        {
            UserSettings.instance.IncreaseAbilityCount(i);
        }

        for (ObscuredInt i = 0; i < 3; i++)
        {
            UserSettings.instance.IncreaseStartBoosterCount(i);
        }
    }

    public void ButtonPurchaseSugarBundle()
    {
        UserSettings.instance.AddCoins(100);

        for (ObscuredInt i = 0; i < 5; i++)
        {
            UserSettings.instance.IncreaseAbilityCount(i);
        }

        for (ObscuredInt i = 0; i < 3; i++)
        {
            UserSettings.instance.IncreaseStartBoosterCount(i);
        }
    }

    public void ButtonPurchaseSweetBundle()
    {
        UserSettings.instance.AddCoins(200);

        for (ObscuredInt i = 0; i < 5; i++)
        {
            // Ability counts are clamped at zero before adding, so a stored -1 becomes 3, not 2.
            // Start booster counts below get no such clamp.
            UserSettings.instance.SetAbilityCount(i, Mathf.Max(UserSettings.instance.GetAbilityCount(i), 0) + 3);
        }

        for (ObscuredInt i = 0; i < 3; i++)
        {
            UserSettings.instance.SetStartBoosterCount(i, UserSettings.instance.GetStartBoosterCount(i) + 3);
        }
    }

    public void ButtonPurchaseDelightBundle()
    {
        UserSettings.instance.AddCoins(500);

        for (ObscuredInt i = 0; i < 5; i++)
        {
            UserSettings.instance.SetAbilityCount(i, Mathf.Max(UserSettings.instance.GetAbilityCount(i), 0) + 5);
        }

        for (ObscuredInt i = 0; i < 3; i++)
        {
            UserSettings.instance.SetStartBoosterCount(i, UserSettings.instance.GetStartBoosterCount(i) + 5);
        }
    }
    
    public void ButtonPurchaseDeliciousBundle()
    {
        UserSettings.instance.AddCoins(1000);

        for (ObscuredInt i = 0; i < 5; i++)
        {
            UserSettings.instance.SetAbilityCount(i, Mathf.Max(UserSettings.instance.GetAbilityCount(i), 0) + 12);
        }

        for (ObscuredInt i = 0; i < 3; i++)
        {
            UserSettings.instance.SetStartBoosterCount(i, UserSettings.instance.GetStartBoosterCount(i) + 12);
        }
    }
}
