using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelEditorTests : GameTest
{
    [Fact]
    public void LevelEditor()
    {
        string workingDirectory = Directory.GetCurrentDirectory();
        Directory.SetCurrentDirectory(Engine.PersistentDataPath);
        try
        {
            SceneManager.LoadScene("LevelEditor");
            Host.RunUntilIdle();
            Do("type LevelNo 7", "type Moves 15", "type NewBlockTypes 0,1,3", "type ColorChanging 50,51",
                "click Pick-Block#3", "click Cell-0-0", "click Goal1", "type Goal1Amount 5",
                "click Pick-Bubble", "click Cell-1-2", "click Cell-2-2", "click Cell-2-2",
                "click Pick-Cage", "click Cell-1-2",
                "type ToppingCount 2", "click Pick-macaroon-red", "click Cell-3-4",
                "click Save");
            JsonElement level = JsonDocument.Parse(File.ReadAllText("Level7.json")).RootElement;
            Assert.Equal(3, level.GetProperty("gridTypeList0")[0].GetInt32());
            Assert.Equal(24, level.GetProperty("gridTypeList4")[3].GetInt32());
            // A cage replaces the bubble under it; a second bubble click takes it off again.
            Assert.True(level.GetProperty("gridCageList2")[1].GetBoolean());
            Assert.False(level.GetProperty("gridBubbleList2")[1].GetBoolean());
            Assert.False(level.GetProperty("gridBubbleList2")[2].GetBoolean());
            JsonElement macaron = level.GetProperty("macaronList")[0];
            Assert.Equal(new[] { 24f, 4f, 3f, 2f }, new[] { "x", "y", "z", "w" }.Select(k => macaron.GetProperty(k).GetSingle()));
            Assert.Equal(5, level.GetProperty("requirements")[3].GetInt32());
            Assert.Equal(15, level.GetProperty("numberOfMoves").GetInt32());
            Assert.Equal("[0,1,3]", level.GetProperty("newBlockTypesList").GetRawText());
            Assert.Equal("[50,51]", level.GetProperty("colorChangingList").GetRawText());

            // Loading it back undoes the changes made since.
            Do("click Pick-Block#5", "click Cell-0-0", "type Moves 99", "click Load");
            Assert.Equal("15", GameObject.Find("Moves").GetComponent<InputField>().text);
            Assert.Equal("Block#3", GameObject.Find("Cell-0-0").GetComponent<Image>().sprite.name);
            Assert.Equal("5", GameObject.Find("Goal1Amount").GetComponent<InputField>().text);

            // Saved again with another goal type, only the goal shown is kept; a block put over the
            // macaron takes its toppings away.
            Do("click Pick-Block#4", "click Goal1", "click Cell-3-4", "click Save");
            level = JsonDocument.Parse(File.ReadAllText("Level7.json")).RootElement;
            JsonElement requirements = level.GetProperty("requirements");
            Assert.Equal(0, requirements[3].GetInt32());
            Assert.Equal(5, requirements[4].GetInt32());
            Assert.Equal(0, level.GetProperty("macaronList").GetArrayLength());

            Do("type PlayLevelNo 7", "click Play");
            Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
            Assert.Equal(7, (int)GameController.instance.ActiveLevel);
        }
        finally
        {
            Directory.SetCurrentDirectory(workingDirectory);
        }
    }
}
