/*
 * Covers the voxel builder scene and the small components wired into the menus: click actions,
 * event-driven panels, tweens, tints and startup scripts. Voxels are located by projecting their
 * positions to screen pixels, so taps and lookups share the same coordinates.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The voxel builder, and the small scripts joined where the scenes need them.
/// </summary>
public class SceneTests : Play
{
    /// <summary>
    /// Finds the voxel drawn within one pixel of a screen point, and throws if no voxel is there.
    /// </summary>
    static Voxel VoxelAt(float x, float y)
    {
        return Engine.AllObjects().Select(go => go.GetComponent<Voxel>()).First(v => v != null
            && Mathf.Abs(Camera.main.WorldToScreenPoint(v.transform.position).x - x) < 1
            && Mathf.Abs(Camera.main.WorldToScreenPoint(v.transform.position).y - y) < 1);
    }

    [Fact]
    public void VoxelsArePaintedInThePickedColourToggledByClearAndSavedTogether()
    {
        Start("VoxelBuilder");
        Voxel[] voxels = Engine.AllObjects().Select(go => go.GetComponent<Voxel>()).Where(v => v != null).ToArray();
        // The grid starts with 48 voxels, and a plain tap paints red while its neighbours stay
        // white.
        Assert.Equal(48, voxels.Length);
        Run("tap 640 400");
        Voxel painted = VoxelAt(640, 400);
        Assert.Equal(Color.red, painted.GetComponent<Renderer>().sharedMaterial.color);
        Assert.Equal(Color.white, VoxelAt(720, 400).GetComponent<Renderer>().sharedMaterial.color);

        // The tap at 80, 520 switches to clearing, so taps on a voxel toggle it out of use and
        // back in.
        Run("tap 80 520", "tap 720 400");
        Voxel toggled = VoxelAt(720, 400);
        Assert.False(toggled.inUse);
        Run("tap 720 400", "tap 800 400");
        Assert.True(toggled.inUse);

        // Saving parents every voxel still in use under one object. The voxel cleared at 800, 400
        // stays unparented, so 48 become 47, and the painted voxel ends up at the origin.
        Run("tap 1200 770");
        Transform saved = painted.transform.parent;
        Assert.Equal("Enter Name", saved.name);
        Assert.Equal(47, saved.childCount);
        Assert.Same(saved, toggled.transform.parent);
        Assert.Null(VoxelAt(800, 400).transform.parent);
        Assert.Equal(new Vector3(0, 0, 0), painted.transform.position);
    }

    [Fact]
    public void ClicksLoadScenesAndPostEventsWithEachKindOfData()
    {
        ToModeSelect();
        Printed();
        Run("click Ranks Button");
        Assert.Equal("event ShowRanks 0\n", Printed());
        OnClickAction action = Find<OnClickAction>("Ranks Button");
        // With every send flag on, one click posts the event once per kind of data, in the order
        // bool, int, float, string.
        action.sendBoolData = action.sendFloatData = action.sendStringData = true;
        action.boolData = true;
        action.floatData = 1.5f;
        Run("click Ranks Button");
        Assert.Equal("event ShowRanks True\nevent ShowRanks 0\nevent ShowRanks 1.5\nevent ShowRanks none\n", Printed());

        Start("VoxelBuilder");
        // The voxel builder's Main button loads scene 1.
        Run("click Main Button");
        Assert.Equal(1, Engine.LoadedScene);
    }

    [Fact]
    public void PanelsPopupsAndTintsFollowTheirEvents()
    {
        ToModeSelect();
        Transform challenger = Find<Transform>("Challenger");
        Vector3 placed = Find<TweenPosition>("Challenger").to;
        Assert.Equal(new Vector3(0, -1000, 0), challenger.localPosition);
        UISprite damage = Find<UISprite>("Damage Overlay");
        StartRound(GameMode.Easy);
        Assert.False(Find<EnableDisableOnEvent>("Mode Select").gameObject.activeSelf);
        Assert.True(Find<EnableDisableOnEvent>("HUD").GetDisplayed());
        Miss();
        Run("wait 0.3");
        // A miss tints the damage overlay to half alpha, and it is back at 0 once the next round
        // has run.
        Assert.Equal(0.5f, damage.alpha, 3);
        Run("wait 4");
        // The challenger panel slides from y -1000 to its tween target after game over, and back
        // down when a mode starts.
        Assert.Equal(placed, challenger.localPosition);
        Run("click Menu Button");
        Assert.DoesNotContain("Damage Overlay", Host.Look());
        Run("click Easy Mode", "wait 1.5");
        Assert.Equal(new Vector3(0, -1000, 0), challenger.localPosition);
        Run("wait 3");
        Assert.Equal(0f, damage.alpha, 3);

        EnableDisableOnEvent unlock = Find<EnableDisableOnEvent>("Unlock Menu");
        // When show and hide are called in the same frame, the last call decides the result.
        unlock.Show();
        unlock.Hide();
        unlock.Show();
        Run("wait 0.1");
        Assert.True(unlock.gameObject.activeSelf);
    }

    [Fact]
    public void StartupScriptsActOnTheirObjects()
    {
        PlayerPrefs.SetInt("bestScoreEasy", 12);
        // ResetSavedData wipes saved prefs at startup, so the seeded best of 12 reads 0.
        Scenes.ResetSavedData = true;
        Start("Main");
        Assert.Contains("[UnityAnalytics] StartSDK", Printed());
        Assert.Equal(0, Pref("bestScoreEasy"));
        Assert.False(Find<GetItOnAndroid>("Get It On Android").gameObject.activeSelf);
        Assert.Equal(0.9f, Find<Transform>("Background").localScale.x, 3);
        Renderer sparkles = Find<Renderer>("Sparkles");
        Assert.Equal(3100, sparkles.sharedMaterial.renderQueue);

        Run("wait 1");
        // The sunburst turns by about seven degrees in one second.
        Assert.InRange(Find<Transform>("Sunburst").localEulerAngles.z, 7f, 7.2f);
        Camera badge = Find<Camera>("Badge Camera");
        Assert.Equal(0.078125f, badge.rect.width, 4);
        Assert.Equal(0.125f, badge.orthographicSize, 4);
    }
}
