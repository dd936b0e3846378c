// The LevelEditor scene as the Unity editor holds it. Names to type:
//   click Pick-<block name>   choose a block: Pick-Block#0 … Pick-Block#5, Pick-Bubble, Pick-Cage, Pick-Cracker,
//                             Pick-macaroon-colorless, Pick-macaroon-red, Pick-cupcake-01, Pick-EmptyGridBlock … (every name of LEController's table)
//   click Cell-ROW-COL        paint a grid cell with the chosen block (row 0 is the bottom row, as on the board)
//   click Goal1 … Goal4       make the chosen block that goal slot's type
//   click Save / Load / Play  write Level<LevelNo>.json, read it back, play level <PlayLevelNo>
//   type LevelNo N, type Moves N, type Goal1Amount N … Goal4Amount N, type NewBlockTypes 0,1,2,
//   type ColorChanging 50,51, type ToppingCount N, type PlayLevelNo N
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class LevelEditor
{
    private static readonly string[] ToppingColors = { "", "yellow-", "blue-", "red-", "green-", "purple-", "orange-" };

    public static void Build()
    {
        Camera camera = global::Build.Add<Camera>("Main Camera");
        camera.gameObject.tag = "MainCamera";
        camera.orthographic = true;
        camera.orthographicSize = 5f;
        camera.transform.position = new Vector3(0f, 0f, -10f);
        global::Build.Add<EventSystem>("EventSystem");

        Canvas canvas = global::Build.Add<Canvas>("Canvas");
        Transform root = canvas.transform;
        LEController le = global::Build.Add<LEController>("LEController");

        Transform grid = global::Build.UiNode("Grid", root).transform;
        for (int i = 0; i < 81; i++)
        {
            int row = i / 9, column = i % 9;
            Button cell = global::Build.Button("Cell-" + row + "-" + column, grid, null);
            ((RectTransform)cell.transform).anchoredPosition = new Vector2(-200f + 50f * column, -200f + 50f * row);
            global::Build.Image("Image", cell.transform).color = new Color(1f, 1f, 1f, 0f);
            GridButtonScript script = cell.gameObject.AddComponent<GridButtonScript>();
            global::Build.Set(script, "row", row);
            global::Build.Set(script, "column", column);
        }

        Transform picker = global::Build.UiNode("BlockPicker", root).transform;
        foreach (var pair in le.BlockTypeNames)
        {
            int id = pair.Key;
            Button pick = global::Build.Button("Pick-" + pair.Value, picker, () => le.ButtonBlock(id));
            pick.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Blocks/" + pair.Value);
        }

        Transform goals = global::Build.UiNode("Goals", root).transform;
        Image[] reqImages = new Image[4];
        InputField[] reqTexts = new InputField[4];
        for (int i = 0; i < 4; i++)
        {
            int slot = i;
            reqImages[i] = global::Build.Button("Goal" + (i + 1), goals, () => le.RequirementSet(slot)).GetComponent<Image>();
            reqTexts[i] = global::Build.Add<InputField>("Goal" + (i + 1) + "Amount", goals);
        }

        Transform panel = global::Build.UiNode("Panel", root).transform;
        global::Build.Set(le, "selectedBlockImage", global::Build.Image("SelectedBlock", panel));
        global::Build.Set(le, "levelNoText", global::Build.Add<InputField>("LevelNo", panel));
        global::Build.Set(le, "numberOfMovesText", global::Build.Add<InputField>("Moves", panel));
        global::Build.Set(le, "newBlockTypesText", global::Build.Add<InputField>("NewBlockTypes", panel));
        global::Build.Set(le, "colorChangingText", global::Build.Add<InputField>("ColorChanging", panel));
        global::Build.Set(le, "macaronToppingCountText", global::Build.Add<InputField>("ToppingCount", panel));
        global::Build.Set(le, "playLevelNoText", global::Build.Add<InputField>("PlayLevelNo", panel));
        global::Build.Set(le, "reqTexts", reqTexts);
        global::Build.Set(le, "reqImages", reqImages);
        global::Build.Set(le, "gridParentTransform", grid);
        global::Build.Button("Save", panel, le.SaveLevel);
        global::Build.Button("Load", panel, le.LoadLevel);
        global::Build.Button("Play", panel, le.PlayLevel);

        // Topping sprites: colourless first, then one set per colour, four counts each.
        string[] fields = { "macaronToppingSprites", "macaronToppingYellowSprites", "macaronToppingBlueSprites", "macaronToppingRedSprites",
            "macaronToppingGreenSprites", "macaronToppingPurpleSprites", "macaronToppingOrangeSprites" };
        for (int f = 0; f < fields.Length; f++)
        {
            Sprite[] sprites = new Sprite[4];
            for (int i = 0; i < 4; i++)
            {
                sprites[i] = Resources.Load<Sprite>("Sprites/Blocks/macaroon-" + ToppingColors[f] + "topping-" + (i + 1));
            }
            global::Build.Set(le, fields[f], sprites);
        }
    }
}
