// Models loaded from prefabs (ScriptModelData) and sprites loaded from textures (ScriptSprite).
using System.Linq;
using UnityEngine;
using Xunit;
using lannolia;

public class ModelTests
{
    [Fact]
    public void APrefabModelGetsItsOwnObject_ShowingAnIdAgainReplacesItsObject()
    {
        TestHost.Fresh();
        ScriptModelData md = new GameObject("models").AddComponent<ScriptModelData>();
        GameObject box = new GameObject("box");
        // Model 0 uses the given object, while model 1 is built from the prefab path.
        md.newModel(0, box);
        md.newModel(1, "map/w1");
        md.setXYZ(1, 5, 0, 0);
        // Moving model 1 leaves the box at 0, so each id owns its own object.
        Assert.Equal(0f, box.transform.localPosition.x);
        Assert.Equal(5f, md.getX(1));

        // Showing id 2 again swaps its object. After one Step the old "map/w1" root is gone and
        // the id reports the new path.
        md.showModelData(2, "map/w1", 0, 0, 0);
        md.showModelData(2, "map/d1", 0, 0, 0);
        Program.Step();
        Assert.DoesNotContain(StandIn.Roots, r => r.name == "map/w1");
        Assert.Equal("map/d1", md.getName(2));
    }

    [Fact]
    public void ASpriteFromAFileShowsItsTexture()
    {
        TestHost.Fresh();
        ScriptSprite sprite = new GameObject("sprites").AddComponent<ScriptSprite>();
        // The texture is named after the last part of the file path.
        sprite.newSprite(1, "icon/icon_hero_10");
        Assert.Equal("icon_hero_10", sprite.getObj(1).GetComponent<SpriteRenderer>().sprite.texture.name);
    }
}
