// The LevelEditor scene as the Unity editor holds it. Names to type:
//   click Pick-<block name>   choose a block: Pick-Block#0 … Pick-Block#5, Pick-Bubble, Pick-Cage, Pick-Cracker,
//                             Pick-macaroon-colorless, Pick-macaroon-red, Pick-cupcake-01, Pick-EmptyGridBlock … (every name of LEController's table)
//   click Cell-ROW-COL        paint a grid cell with the chosen block (row 0 is the bottom row, as on the board)
//   click Goal1 … Goal4       make the chosen block that goal slot's type
//   click Save / Load         write / read Level<LevelNo>.json in the working directory (LEController's own path)
//   click Play                play level <PlayLevelNo> from Resources/Levels beside the program
//   type LevelNo N, type Moves N, type Goal1Amount N … Goal4Amount N, type NewBlockTypes 0,1,2,
//   type ColorChanging 50,51, type ToppingCount N, type PlayLevelNo N
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using B = Build;

public static class LevelEditor
{
    private static readonly string[] ToppingColors = { "", "yellow-", "blue-", "red-", "green-", "purple-", "orange-" };

    public static void Build()
    {
        // Its Play button needs the objects the menu keeps, so a session that starts here makes them.
        if (!GameController.instance)
        {
            MainMenu.Persistent();
        }
        Camera camera = B.Add<Camera>("Main Camera");
        camera.gameObject.tag = "MainCamera";
        camera.orthographic = true;
        camera.orthographicSize = 5f;
        camera.transform.position = new Vector3(0f, 0f, -10f);
        B.Add<EventSystem>("EventSystem");

        Canvas canvas = B.Add<Canvas>("Canvas");
        Transform root = canvas.transform;
        LEController le = B.Add<LEController>("LEController");

        Transform grid = B.UiNode("Grid", root).transform;
        for (int i = 0; i < 81; i++)
        {
            int row = i / 9, column = i % 9;
            Button cell = B.Button("Cell-" + row + "-" + column, grid, null);
            ((RectTransform)cell.transform).anchoredPosition = new Vector2(-200f + 50f * column, -200f + 50f * row);
            B.Image("Image", cell.transform).color = new Color(1f, 1f, 1f, 0f);
            GridButtonScript script = cell.gameObject.AddComponent<GridButtonScript>();
            B.Set(script, "row", row);
            B.Set(script, "column", column);
        }

        Transform picker = B.UiNode("BlockPicker", root).transform;
        foreach (var pair in le.BlockTypeNames)
        {
            int id = pair.Key;
            Button pick = B.Button("Pick-" + pair.Value, picker, () => le.ButtonBlock(id));
            pick.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Blocks/" + pair.Value);
        }

        Transform goals = B.UiNode("GoalsPanel", root).transform;
        Image[] reqImages = new Image[4];
        InputField[] reqTexts = new InputField[4];
        for (int i = 0; i < 4; i++)
        {
            int slot = i;
            reqImages[i] = B.Button("Goal" + (i + 1), goals, () => le.RequirementSet(slot)).GetComponent<Image>();
            reqTexts[i] = B.Add<InputField>("Goal" + (i + 1) + "Amount", goals);
        }

        Transform panel = B.UiNode("EditorPanel", root).transform;
        B.Set(le, "selectedBlockImage", B.Image("SelectedBlock", panel));
        B.Set(le, "levelNoText", B.Add<InputField>("LevelNo", panel));
        B.Set(le, "numberOfMovesText", B.Add<InputField>("Moves", panel));
        B.Set(le, "newBlockTypesText", B.Add<InputField>("NewBlockTypes", panel));
        B.Set(le, "colorChangingText", B.Add<InputField>("ColorChanging", panel));
        B.Set(le, "macaronToppingCountText", B.Add<InputField>("ToppingCount", panel));
        B.Set(le, "playLevelNoText", B.Add<InputField>("PlayLevelNo", panel));
        B.Set(le, "reqTexts", reqTexts);
        B.Set(le, "reqImages", reqImages);
        B.Set(le, "gridParentTransform", grid);
        B.Button("Save", panel, le.SaveLevel);
        B.Button("Load", panel, le.LoadLevel);
        B.Button("Play", panel, le.PlayLevel);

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
            B.Set(le, fields[f], sprites);
        }
    }
}
