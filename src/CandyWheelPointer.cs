/*
 * Reports the wheel gift under the pointer. Each 2D trigger entry stores the entered object's
 * name, and GetSelectedGift turns that name into a WheelGift, so the last object entered decides
 * the result.
 */
using UnityEngine;

public enum WheelGift
{
    GummyBear,
    Topping,
    Booster3,
    Lollipop,
    Booster2,
    Cane,
    BubbleGum,
    Coin25
}

public class CandyWheelPointer : MonoBehaviour
{
    private string selectedGiftName;
    private WheelGift selectedGift;

    private void OnTriggerEnter2D(Collider2D col)
    {
        selectedGiftName = col.gameObject.name;
    }

    /// <summary>
    /// Names must match the enum member names exactly. Any other name, or no contact yet (null),
    /// falls through to Coin25.
    /// </summary>
    public WheelGift GetSelectedGift()
    {
        switch (selectedGiftName)
        {
            case "GummyBear":
                return WheelGift.GummyBear;
            case "Topping":
                return WheelGift.Topping;
            case "Booster3":
                return WheelGift.Booster3;
            case "Lollipop":
                return WheelGift.Lollipop;
            case "Booster2":
                return WheelGift.Booster2;
            case "Cane":
                return WheelGift.Cane;
            case "BubbleGum":
                return WheelGift.BubbleGum;
            case "Coin25":
            default:
                return WheelGift.Coin25;
        }
    }
}
