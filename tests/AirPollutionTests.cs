/*
 * Boots the AirPollution scene through the host Program and checks, by scene object names and
 * TextMesh Pro text, three things: that the action cards are built from their data, that they turn
 * to their back on hover or select, and that clicking adds or removes their points in the total.
 */
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AirPollutionTests
{
    /// <summary>
    /// The index starts at 1 and follows the order of SceneObjects, so Card(1) is the first clone
    /// found.
    /// </summary>
    static Transform Card(int i) => Engine.SceneObjects.Where(g => g.name == "ActionCard(Clone)").ElementAt(i - 1).transform;

    /// <summary>
    /// Inactive children are included, since the side of the card that is hidden is inactive.
    /// </summary>
    static Transform Part(int i, string name) => Card(i).GetComponentsInChildren<Transform>(true).First(t => t.name == name);

    static string Side(int i) => Part(i, "Front").gameObject.activeSelf ? "front" : "back";

    static string Total(Program p) => p.Do("get AirPollution TextMeshProUGUI.text").Trim();

    [Fact]
    public void EachActionGetsACardWithItsNamePointsDescriptionAndLabel()
    {
        var p = Program.Boot("AirPollution");
        var show = p.Do("show");
        Assert.Contains("Cards/ActionCard(Clone)/Border/Front/Name: Drive to school", show);
        Assert.Equal(2, show.Split('\n').Count(l => l.EndsWith("Label(Clone)/Text: Sustainable choice")));
        // The children of each card's Points are grouped by the first letter of their names, so a
        // card with three children named from P gives P3.
        var icons = Enumerable.Range(1, 4).Select(i => string.Join(",", Part(i, "Points").Cast<Transform>().Select(t => t.name[0]).GroupBy(c => c).Select(g => g.Key + "" + g.Count())));
        Assert.Equal("P3 S2 P2 S1", string.Join(" ", icons));
        Assert.Equal("Plant trees|Trees take in carbon dioxide and catch dust.", string.Join("|", Part(4, "Back").GetComponentsInChildren<TMPro.TextMeshProUGUI>(true).Select(t => t.text)));
        Assert.Equal("0", Total(p));
    }

    [Fact]
    public void HoverAndSelectTurnTheCardToItsBackEnlarged()
    {
        var p = Program.Boot("AirPollution");
        p.Run("hover ActionCard(Clone)#2", "wait 0.5");
        // After half a second, a hovered card shows its back and is scaled to 1.05 on every axis.
        Assert.Equal("back (1.05, 1.05, 1.05)", Side(2) + " " + Program.Fmt(Card(2).localScale));
        p.Run("leave ActionCard(Clone)#2", "select ActionCard(Clone)#3", "wait 0.5");
        Assert.Equal("front (1, 1, 1) back", Side(2) + " " + Program.Fmt(Card(2).localScale) + " " + Side(3));
        p.Run("deselect ActionCard(Clone)#3", "wait 0.5");
        Assert.Equal("front", Side(3));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ClickTogglesTheCardAndItsPointsInTheTotal()
    {
        var p = Program.Boot("AirPollution");
        p.Do("click ActionCard(Clone)#1");
        // Card 1 adds its 3 points (P3). Card 3 then adds 2 more to make 5, and clicking card 1
        // again removes its 3 to leave 2.
        Assert.Equal("3", Total(p));
        Assert.NotEqual(Color.white, Part(1, "Background").GetComponent<Image>().color);
        p.Do("click ActionCard(Clone)#3");
        Assert.Equal("5", Total(p));
        p.Do("click ActionCard(Clone)#1");
        Assert.Equal("2", Total(p));
        Assert.Equal(Color.white, Part(1, "Background").GetComponent<Image>().color);
    }
}
