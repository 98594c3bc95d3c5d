using System.Linq;
using Braveland.Book3;
using Braveland.GameData;
using UnityEngine;
using Xunit;
using static MapScene;
using static SeaScene;
using Random = UnityEngine.Random;

// W5, W6: the sea map run from its scene (map pieces, island taps, port steps, the random sea
// event on the way) and the sea's random events with the battles they start coming back.
public class SeaTests {
  public SeaTests() {
    EngineLoop.Reset();
  }

  [Fact]
  public void W5_SeaMapUnlocksItsPieceAndSailsToATappedIslandThroughARandomEvent() {
    NewGame().Variables.Data["map_piece_2"] = true;
    Register<WorldMapScript>("breton", map => Node(map, "30_1", 0f));
    SeaScene.Register((map, builder) => {
      var pogo = Spot<SeaNode>(map, "g_pogo", 0f);
      var breton = Spot<SeaNode>(map, "g_breton", 200f, Spot<SeaMidNode>(map, "sea", 100f, pogo));
      Island(builder, "pogo", pogo);
      Island(builder, "breton", breton, "30_1");
      var piece = Child<SeaMapPiece>(map, "Piece2");
      piece.sprite = Child<PPSprite>(piece, "Sprite");
      piece.variable = "map_piece_2";
      piece.animatedVariable = "map_piece_2_animated";
      piece.unlockedSprite = "piece_open";
      map.mapPieces = new[] { piece };
    });
    var map = (SeaWorldMap)Enter("global", "g_pogo");
    var sprite = map.mapPieces[0].sprite;
    Until(() => sprite.opacity > 0f && sprite.opacity < 1f);
    Assert.True(Save.PeekSaveAtSlot(0).Variables.Data.Bool("map_piece_2_animated"));
    Until(() => map.mapControlsEnabled);
    Assert.Equal(("piece_open", 1f), (sprite.currentSprite, sprite.opacity));
    Assert.Null(sprite.transform.parent.Find("Overlay"));

    // The step onto the open sea rolls under 33 %: the indicator, then the bottle (core event 2);
    // the hero sails on to the port, which loads the island at its start node.
    Seed(() => Random.value < 0.33f && Random.Range(0, 120) / 30 == 2);
    Assert.True(map.islands[1].button.SimulateTap());
    Assert.Equal("B3Chat.Bottle.1", Line());
    Assert.StartsWith("PirateRandom.Bottle.", Tap<AlertPopup>().text);
    var breton = Arrive(map);
    Assert.Equal(("worldmap_breton", "30_1"), (Application.loadedLevelName, breton.heroNode.name));
    Assert.Equal(2, Save.Current.Variables.Data.Int("sea_random_previous_event"));
  }
}
