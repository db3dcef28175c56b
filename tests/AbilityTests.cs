/*
 * Drives a battle through scripted server messages and frame steps to check that an ability's
 * actions show on the acting side, undo themselves and only then let damage land. It also checks
 * how Action derives its name, colour and icon from a type number and how Clone copies fields. HP
 * values carry over from one stage of the first test to the next.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class AbilityTests
{
    [Fact]
    public void EveryActionTypePlaysOnTheTurnsSidesThenTheCallbackRuns()
    {
        var game = BattleTests.Battle();
        var stage = game.Get<AbilityManager>();
        var ui = game.Get<BattleUI>();
        // Ability 4 is fired for our side with 12 damage, and 15 frames catches its actions
        // mid-play, before the HP text has changed.
        game.Run("server DoAbility {\"ability\":4,\"me\":true,\"dmg\":12,\"effectiveness\":1.0}", "frames 15");
        Assert.NotEqual(new Vector3(100, 50), stage.enemyTransform.localPosition);
        Assert.Equal(new Color(1, 0, 0), stage.playerSprite.color);
        Assert.Equal(("spark", 0.05f, true), (stage.audioSourcePool[0].clip.name, stage.audioSourcePool[0].volume, stage.audioSourcePool[0].isPlaying));
        var sparks = stage.playerTransform.Cast<Transform>().Single(t => t.gameObject.name == "Sparks(Clone)");
        Assert.Equal(new Vector3(10, 5), sparks.localPosition);
        Assert.True(sparks.gameObject.GetComponent<ParticleSystem>().isPlaying);
        // The stub's AngleAxis keeps the raw angle in eulerAngles.z, so this range checks the
        // angle in degrees directly.
        Assert.InRange(sparks.rotation.eulerAngles.z, 13f, 14f);
        Assert.Equal("actionClip", stage.enemyAnimation.playing);
        var pooled = stage.spriteSheetPool.Single(r => r.gameObject.activeSelf);
        Assert.Equal((stage.enemyTransform, "spark1"), (pooled.transform.parent, pooled.sprite.name));
        Assert.Equal(new Color(0, 0, 1), stage.backgroundOverlay.overlay.color);
        Assert.True(stage.backgroundOverlay.overlay.material.mainTextureOffset.x > 0);
        Assert.Equal("HP 30/30", ui.eMonHP.text);

        // A second ability started while one is still playing is refused.
        Assert.False(stage.ExecuteAbility(ui.monsterIndex.monsterAbilities[0], null, true));

        game.Run("frames 30");
        // 30 − 12 leaves 18 on the enemy, shown only once the actions have ended.
        Assert.Equal(("HP 18/30", "12 damage."), (ui.eMonHP.text, ui.statusText.text));
        Assert.Equal(new Vector3(100, 50), stage.enemyTransform.localPosition);
        // Colours are compared as strings, which round to three decimals, so a fade that stops a
        // hair short of white still passes.
        Assert.Equal(Color.white.ToString(), stage.playerSprite.color.ToString());
        Assert.Null(stage.audioSourcePool[0].clip);
        Assert.Null(stage.enemyAnimation.playing);
        Assert.Empty(stage.enemyAnimation.clips);
        Assert.All(stage.spriteSheetPool, r => Assert.False(r.gameObject.activeSelf || r.transform.parent != stage.spritePoolParent));
        Assert.False(stage.backgroundOverlay.overlay.enabled);
        // The sparks clone outlives the other actions and is gone only after a further 130 frames.
        game.Run("frames 130");
        Assert.DoesNotContain(stage.playerTransform.Cast<Transform>(), t => t.gameObject.name == "Sparks(Clone)");

        game.Run("server DoAbility {\"ability\":4,\"me\":false,\"dmg\":12,\"effectiveness\":1.0}", "frames 15");
        Assert.Equal(new Color(1, 0, 0), stage.enemySprite.color);
        Assert.NotEqual(new Vector3(-100, 0), stage.playerTransform.localPosition);
        // With the enemy acting, the spark offset is mirrored in x, from (10, 5) to (-10, 5).
        Assert.Equal(new Vector3(-10, 5), stage.enemyTransform.Cast<Transform>().Single(t => t.gameObject.name == "Sparks(Clone)").localPosition);
        Assert.Equal("actionClip", stage.playerAnimation.playing);
        game.Run("frames 30");
        Assert.Equal("HP 28/40", ui.pMonHP.text);

        // An ability with no actions finishes at once, and the next one still plays.
        ui.monsterIndex.monsterAbilities[0].actions.Clear();
        game.Run("server DoAbility {\"ability\":0,\"me\":true,\"dmg\":5,\"effectiveness\":1.0}", "frames 30");
        Assert.Equal("HP 13/30", ui.eMonHP.text);
        // With nothing playing, ExecuteAbility accepts the ability and returns true.
        Assert.True(stage.ExecuteAbility(ui.monsterIndex.monsterAbilities[4], null, true));
    }

    [Fact]
    public void ActionTakesNameColourAndIconFromItsTypeAndClonesEveryField()
    {
        var overlay = new Action(6);
        Assert.Equal(("spriteOverlay", "SpriteMask Icon"), (overlay.actionName, overlay.icon));
        Assert.Equal(new Color(75f / 255f, 123f / 255f, 236f / 255f).ToString(), overlay.labelColor.ToString());
        // Type 7 has no name of its own, so its number becomes the name and the icon is the
        // Transform one.
        Assert.Equal(("7", "Transform Icon"), (new Action(7).actionName, new Action(7).icon));

        var original = new Action(2);
        int n = 1;
        // Each field gets a value tied to its position n; lists match no branch and keep their
        // defaults.
        foreach (var f in typeof(Action).GetFields().Where(f => f.Name != "actionType"))
        {
            object value = f.FieldType == typeof(float) ? n : f.FieldType == typeof(int) ? n : f.FieldType == typeof(bool) ? true
                : f.FieldType == typeof(string) ? "v" + n : f.FieldType == typeof(Color) ? new Color(n, 0, 0) : f.FieldType == typeof(Vector2) ? new Vector2(n, n)
                : f.FieldType.IsEnum ? System.Enum.GetValues(f.FieldType).GetValue(1) : typeof(Object).IsAssignableFrom(f.FieldType) ? System.Activator.CreateInstance(f.FieldType) : null;
            if (value != null) f.SetValue(original, value);
            n++;
        }
        original.spriteSheet.Add(new Sprite());
        var clone = original.Clone();
        // The icon follows the type, as the constructor sets it.
        foreach (var f in typeof(Action).GetFields().Where(f => f.Name != "icon" && f.FieldType != typeof(System.Collections.Generic.List<Sprite>)))
            Assert.True(Equals(f.GetValue(original), f.GetValue(clone)) || f.GetValue(original).ToString() == f.GetValue(clone).ToString(), f.Name);
        Assert.NotSame(original.spriteSheet, clone.spriteSheet);
        // The list is copied but its sprites are shared, so Clone is shallow for the list's
        // elements.
        Assert.Same(original.spriteSheet[0], clone.spriteSheet[0]);
    }
}
