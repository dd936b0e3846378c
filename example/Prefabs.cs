using System;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefab assets the Unity editor would hold: the blocks under Resources/Prefabs/Blocks and the
/// effect, frame and tutorial prefabs that scenes reference.
/// </summary>
public static class Prefabs
{
    public const float CellSize = 0.5f;

    private static readonly Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Type code to prefab name: LevelManager's own table.
    /// </summary>
    public static readonly Dictionary<int, string> BlockNames = new LevelManager().BlockTypeNames;

    public static void Register()
    {
        foreach (KeyValuePair<int, string> entry in BlockNames)
        {
            int code = entry.Key;
            Engine.RegisterPrefab("Prefabs/Blocks/" + entry.Value, () => Block(code));
        }
    }

    /// <summary>
    /// A prefab asset by name (case ignored), built once: LevelManager's frame pieces (its field
    /// names), and the effect and tutorial prefabs the game scene references. Unknown names give a
    /// plain sprite object.
    /// </summary>
    public static GameObject Asset(string name)
    {
        GameObject asset;
        if (!assets.TryGetValue(name, out asset))
        {
            asset = Engine.BuildAsset(() => BuildAsset(name));
            assets[name] = asset;
        }
        return asset;
    }

    private static GameObject Block(int code)
    {
        string name = BlockNames[code];
        if (code < 6)
        {
            return Shape<BasicShape>(name, (ShapeType)code, code, true).gameObject;
        }
        if (code >= 8 && code < 14)
        {
            return BoosterShape(name, (ShapeType)(code - 8), code, BoosterType.Bomb);
        }
        if (code >= 16 && code < 22)
        {
            SurpriseBox box = Shape<SurpriseBox>(name, ShapeType.SurpriseBox, code, true);
            box.surpriseBoxType = (SurpriseBoxType)Enum.Parse(typeof(SurpriseBoxType), ((ShapeType)(code - 16)).ToString());
            return box.gameObject;
        }
        if (code == 14 || (code >= 22 && code < 28))
        {
            Macaron macaron = code == 14 ? Shape<Macaron>(name, ShapeType.MacaronColorless, code, true) : Shape<MacaronColored>(name, ShapeType.MacaronColored, code, true);
            if (macaron is MacaronColored colored)
            {
                colored.macaronType = (MacaronColoredType)Enum.Parse(typeof(MacaronColoredType), ((ShapeType)(code - 22)).ToString());
            }
            macaron.toppingSR = Sprite("Topping", macaron.transform, false);
            macaron.toppingSprites = new Sprite[4];
            for (int i = 0; i < 4; i++)
            {
                macaron.toppingSprites[i] = Resources.Load<Sprite>("Sprites/Blocks/macaroon-topping-" + (i + 1));
            }
            return macaron.gameObject;
        }
        if (code >= 31 && code < 37)
        {
            return BoosterShape(name, (ShapeType)(code - 31), code, BoosterType.DestroyAType);
        }
        if (code >= 40 && code < 48)
        {
            return Shape<BasicShape>(name, ShapeType.Toy, code, true).gameObject;
        }
        if (code >= 50 && code < 56)
        {
            ColorChangingBlock block = Shape<ColorChangingBlock>(name, (ShapeType)(code - 50), code, true);
            Build.Set(block, "sr", block.GetComponent<SpriteRenderer>());
            Build.Set(block, "shineSkeletonAnimation", Build.Add<SkeletonAnimation>("Shine", block.transform));
            return block.gameObject;
        }
        switch (code)
        {
            case 6:
                return Shape<BasicShape>(name, ShapeType.CottonCandy, code, true).gameObject;
            case 7:
                // Only a booster or an ability breaks it: no ShapeType but Cage is left alone by
                // neighbouring pops and still destroyed by a direct hit.
                return Shape<BasicShape>(name, ShapeType.Cage, code, false).gameObject;
            case 15:
                Windmill windmill = Shape<Windmill>(name, ShapeType.Windmill, code, true);
                GameObject[] wings = new GameObject[5];
                for (int i = 0; i < wings.Length; i++)
                {
                    wings[i] = Sprite("Wing" + i, windmill.transform, false).gameObject;
                }
                Build.Set(windmill, "wings", wings);
                return windmill.gameObject;
            case 28:
                return BoosterShape(name, ShapeType.Yellow, code, BoosterType.VerticalRocket);
            case 29:
                return BoosterShape(name, ShapeType.Yellow, code, BoosterType.HorizontalRocket);
            case 30:
                return BoosterShape(name, ShapeType.Yellow, code, BoosterType.Bomb);
            case 38:
                return Shape<BasicShape>(name, ShapeType.Cracker, code, true).gameObject;
            case 37:
            case 48:
                // Overlays over a cell: no collider, so a tap reaches the block under them; their
                // destroy still reports the goal (bubble 37, cage 48).
                GameObject overlay = Plain(name, -7f);
                BasicShape layer = overlay.AddComponent<BasicShape>();
                layer.type = ShapeType.Cage;
                layer.generalTypeCode = code;
                if (code == 48)
                {
                    Sprite("Lock", overlay.transform, true);
                }
                Node("DieAnim", overlay.transform, false);
                return overlay;
            case 56:
                WrappedCandy candy = Shape<WrappedCandy>(name, ShapeType.WrappedCandy, code, true);
                Build.Set(candy, "wrap", Sprite("Wrap", candy.transform, true).gameObject);
                Build.Set(candy, "candy", Sprite("Candy", candy.transform, false).gameObject);
                return candy.gameObject;
            default:
                // 39 and 49 mark cells in level files; nothing places them.
                return Plain(name, 0f);
        }
    }

    private static GameObject BoosterShape(string name, ShapeType type, int code, BoosterType boosterType)
    {
        GameObject go = Plain(name, 0f);
        // BasicShape takes child 0 to be the booster's lightning effect.
        Sprite("LightningEffect", go.transform, true);
        GameObject multi = Sprite("MultiBoosterEffect", go.transform, false).gameObject;
        Node("DieAnim", go.transform, false);
        if (boosterType == BoosterType.Bomb)
        {
            Build.Add<SkeletonAnimation>("ExplodeAnimSpine", go.transform, false);
        }
        go.AddComponent<BoxCollider2D>().size = new Vector2(CellSize, CellSize);
        Booster booster = go.AddComponent<Booster>();
        booster.type = type;
        booster.generalTypeCode = code;
        booster.IsBooster = true;
        Build.Set(booster, "boostType", boosterType);
        Build.Set(booster, "multiBoosterEffect", multi);
        return go;
    }

    private static T Shape<T>(string name, ShapeType type, int code, bool dieAnim) where T : BasicShape
    {
        GameObject go = Plain(name, 0f);
        if (dieAnim)
        {
            Node("DieAnim", go.transform, false);
        }
        go.AddComponent<BoxCollider2D>().size = new Vector2(CellSize, CellSize);
        T shape = go.AddComponent<T>();
        shape.type = type;
        shape.generalTypeCode = code;
        return shape;
    }

    private static GameObject Plain(string name, float z)
    {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(0f, 0f, z);
        go.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/Blocks/" + name);
        return go;
    }

    private static SpriteRenderer Sprite(string name, Transform parent, bool active)
    {
        SpriteRenderer sr = Build.Add<SpriteRenderer>(name, parent, active);
        sr.sprite = Resources.Load<Sprite>("Sprites/Blocks/" + name);
        return sr;
    }

    private static GameObject Node(string name, Transform parent, bool active)
    {
        return Build.Node(name, parent, active);
    }

    private static GameObject BuildAsset(string name)
    {
        string key = name.ToLowerInvariant();
        if (key.StartsWith("abilityanim") || key == "remainingmovesanim" || key == "electricshortanim" || key == "collectedtogoalspine")
        {
            // UI effects instantiated under the canvas; a Spine graphic where the scripts play one.
            GameObject ui = new GameObject(name, typeof(RectTransform));
            if (key == "abilityanim#3" || key == "abilityanim#4" || key == "collectedtogoalspine")
            {
                ui.AddComponent<SkeletonGraphic>();
            }
            return ui;
        }
        if (key == "uiblock")
        {
            GameObject block = new GameObject(name, typeof(RectTransform));
            Build.Image("Image", block.transform);
            return block;
        }
        if (key == "tutorialoverlayui")
        {
            // Dims the screen for a tutorial; not a raycast target, the sprite overlay stops taps.
            return new GameObject(name, typeof(RectTransform));
        }
        if (key == "tutorialoverlaysprite")
        {
            // Covers the board just behind the raised blocks (z -8), so a tap elsewhere hits it.
            GameObject overlay = Plain(name, -7f);
            overlay.tag = "TutorialOverlay";
            overlay.AddComponent<BoxCollider2D>().size = new Vector2(40f, 40f);
            return overlay;
        }
        if (key == "tutorialhand")
        {
            GameObject hand = new GameObject(name);
            hand.AddComponent<SkeletonAnimation>();
            hand.AddComponent<TutorialHandScript>();
            return hand;
        }
        if (key == "destroyatypestartanim" || key == "dodecahedronanim")
        {
            GameObject anim = new GameObject(name);
            anim.AddComponent<SkeletonAnimation>();
            return anim;
        }
        // Frame pieces, rocket effects and the colour clearer's arrows: plain sprites.
        return Plain(name, 0f);
    }
}
