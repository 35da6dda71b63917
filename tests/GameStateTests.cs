/*
 * Checks that the game's shared state outlives restarts and scene loads. Settings and progress
 * saved on the shared control must come back on a second Program.Start over the same data folders.
 * The single SoundManager must play each kind of effect on its own source, and RandomItem must
 * over many draws return every item it holds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameStateTests : GameTest
{
    [Fact]
    public void ProgressAndSettingsSurviveARestartAndTheFirstRunStartsANewGame()
    {
        // The first Start reads the empty data folders GameTest made, so the defaults show:
        // firstGameEver is true and Level0 is the saved level.
        Program.Start("Intro");
        Assert.True(Control.firstGameEver);
        Assert.Equal("Level0", Control.savedLevel);
        Control.savedLevel = "Level7";
        Control.firstGameEver = false;
        Control.companionsAvailable[1] = true;
        Control.xPoints = 1234;
        Control.hardcoreON = true;
        // Both save calls run before the restart, so whatever each writes is on disk when the
        // second Start loads from the same folder.
        Control.Save();
        Control.SavePointsAndGameSettings();
        Program.Start("Intro");
        Assert.Equal("Level7", Control.savedLevel);
        Assert.False(Control.firstGameEver);
        Assert.Equal(new[] { false, true }, Control.companionsAvailable);
        Assert.Equal(1234, Control.xPoints);
        Assert.True(Control.hardcoreON);
    }

    [Fact]
    public void ThereIsOneSoundManagerAndEachSfxPlaysAGivenClipOnItsOwnSource()
    {
        Program.Start("Intro");
        SoundManager sound = SoundManager.instance;
        // Over forty seconds of intro frames run here, and afterwards there must still be the same
        // single SoundManager and just one GlobalControl.
        Do("wait 42.1");
        Assert.Same(sound, SoundManager.instance);
        Assert.Single(Object.FindObjectsOfType<SoundManager>());
        Assert.Single(Object.FindObjectsOfType<GlobalControl>());

        AudioClip[] clips = { new AudioClip(), new AudioClip() };
        var methods = new Dictionary<string, AudioSource>
        {
            ["RandomizeSfx"] = sound.efxSource, ["RandomizePlayerSfx"] = sound.playerEfxSource,
            ["RandomizePlayerSfx2"] = sound.playerEfxSource2, ["RandomizeEnemySfx"] = sound.enemyEfxSource,
            ["RandomizeEnemySfx2"] = sound.enemyEfxSource2, ["RandomizeEnemySfx3"] = sound.enemyEfxSource3,
            ["RandomizeEnemySfx4"] = sound.enemyEfxSource4, ["RandomizeCompanionSfx"] = sound.companionEfxSource,
        };
        foreach (var method in methods)
        {
            // Each method is found by name through reflection and given the clip array as its one
            // argument. Its own source must then be playing one of the two clips at a pitch inside
            // the manager's range.
            typeof(SoundManager).GetMethod(method.Key).Invoke(sound, new object[] { clips });
            Assert.True(method.Value.isPlaying, method.Key);
            Assert.Contains(method.Value.clip, clips);
            Assert.InRange(method.Value.pitch, sound.lowPitchRange, sound.highPitchRange);
        }
    }

    [Fact]
    public void RandomItemTakesEveryItem()
    {
        int[] items = { 1, 2, 3 };
        // With 200 draws from three items, a uniform pick misses any item with a chance of about 3
        // × (2/3)^200, near 1.7e-35. So the distinct draws, sorted, should equal 1, 2, 3.
        Assert.Equal(items, Enumerable.Range(0, 200).Select(i => items.RandomItem()).Distinct().OrderBy(i => i));
    }
}
