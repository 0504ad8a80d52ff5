/*
 * Runs the game with no window through Program.Run, feeding it a text script of timed inputs, then
 * checks the printed lines (scene loads, sounds, logs and one screen line per world and time) and
 * the live objects left from that run. Run gathers the output, and When, Screen and Spot pick
 * values out of it by each line's leading time. Cat, Engine.Live and FindObjectOfType read the
 * objects still alive after the last Run, so an assert that follows a Run sees the state at the
 * end of that script. Parallel runs are off because the tests share static state such as
 * Engine.frame and Shader.globals.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Jobs
{
    // A key at 0 leaves the menu and one at 0.1 leaves the story: SampleScene runs from about 1.1 s.
    const string Enter = "0 0:Use\n0.02\n0.1 0:Use\n0.12\n";
    /// <summary>
    /// Adds two steps to Enter: player 1 switches at 12, then walks left from 14 to 14.7. The relic
    /// tests read the time of the getIdol sound that follows instead of taking a fixed time.
    /// </summary>
    const string Steal = Enter + "12 1:Swap\n12.02\n14 1:MoveX=-1\n14.7\n";

    /// <summary>
    /// Output lines go into the list through Program.Run's callback. The scene's objects stay alive
    /// afterwards, and later asserts and Frames calls use them.
    /// </summary>
    static List<string> Run(string script)
    {
        var lines = new List<string>();
        Program.Run(new StringReader(script), lines.Add);
        return lines;
    }

    /// <summary>
    /// Increments Engine.frame after each Engine.Frame, so the next step counts as a new frame.
    /// This lets a test step the game after moving objects by hand.
    /// </summary>
    static void Frames(int count)
    {
        for (int i = 0; i < count; i++, Engine.frame++) Engine.Frame();
    }

    /// <summary>
    /// Takes the first token of the first line that contains the text as its time. For example,
    /// "8.52 sound playerDeath RightEmitter" gives 8.52. First throws if no line matches.
    /// </summary>
    static float When(List<string> lines, string text) => float.Parse(lines.First(l => l.Contains(text)).Split(' ')[0]);

    /// <summary>
    /// Time is the two-decimal text the output uses, such as "4.00". Single makes the test fail
    /// unless there is exactly one screen line for that time and world.
    /// </summary>
    static string Screen(List<string> lines, string time, string world) => lines.Single(l => l.StartsWith($"{time} screen {world}:"));

    // The spot of a world's child on the screen line of that time.
    static (float x, float y) Spot(List<string> lines, string time, string world, string name)
    {
        // Captures the two comma-separated numbers after the name. For example, "Player0 (3.2,
        // 0.5)" gives (3.2, 0.5).
        var m = Regex.Match(Screen(lines, time, world), Regex.Escape(name) + @" \((\S+), (\S+)\)");
        return (float.Parse(m.Groups[1].Value), float.Parse(m.Groups[2].Value));
    }

    /// <summary>
    /// Single throws unless exactly one creature has that pID.
    /// </summary>
    static GattoDinosauroRobot Cat(int pID) => Engine.Live<GattoDinosauroRobot>().Single(c => c.pID == pID);

    [Fact]
    public void Menu_AnyInputLoadsStory()
    {
        // Any input at 0 loads Story at once. A script with no input lines never loads it in 2 s.
        Assert.Contains("0.00 scene Story", Run("0 0:Use\n0.01\n1"));
        Assert.DoesNotContain(Run("0\n2"), l => l.Contains("scene Story"));
    }

    [Fact]
    public void Story_FadesToBlackThenLoadsSampleScene()
    {
        Run(Enter + "0.6");
        // At 0.6 s the fade is about halfway, so its alpha lies between 0.4 and 0.6.
        Assert.InRange(Object.FindObjectOfType<Story>().fade.color.a, 0.4f, 0.6f);
        Assert.InRange(When(Run(Enter + "2"), "scene SampleScene"), 1.05f, 1.2f);
    }

    [Fact]
    public void Walk_MovesFacesAnimatesAndStops()
    {
        var lines = Run(Enter + "3 0:MoveX=1\n4\n4.5 0:MoveX=-0.5\n4.52\n6");
        // Player 0 holds full right from 3 to 4. The same spot at 5 and 6 shows it stopped, and a
        // y of 0.5 shows it on the ground.
        Assert.True(Spot(lines, "4.00", "P0Env", "Player0").x > 3);
        Assert.Equal(Spot(lines, "5.00", "P0Env", "Player0"), Spot(lines, "6.00", "P0Env", "Player0"));
        Assert.Equal(0.5f, Spot(lines, "6.00", "P0Env", "Player0").y);
        var cat = Cat(0);
        // The short half-left push at 4.5 still leaves flipX false and Walk off.
        Assert.False(cat.sprite.flipX);
        Assert.False(cat.anim.GetBool("Walk"));
        // The background's y angle tracks 360 minus the local x, within 1 degree. For example, x =
        // 4 expects about 356.
        Assert.InRange(cat.BG.localRotation.eulerAngles.y, 360 - cat.transform.localPosition.x - 1, 360 - cat.transform.localPosition.x + 1);
    }

    [Fact]
    public void Jump_FromTheGroundOnly()
    {
        // Player 0 jumps at 3.6 and player 1 at 3.7. Player 0's second jump at 3.9 comes while it
        // is still airborne and plays no sound.
        var lines = Run(Enter + "3.6 0:Jump\n3.62\n3.7 1:Jump\n3.72\n3.9 0:Jump\n3.92\n4");
        Assert.Contains("3.60 sound playerJump LeftEmitter", lines);
        Assert.Contains("3.70 sound playerJump RightEmitter", lines);
        Assert.DoesNotContain(lines, l => l.StartsWith("3.90 sound"));
        Assert.True(Spot(lines, "4.00", "P0Env", "Player0").y > 2);
        Assert.True(Cat(0).anim.GetBool("Jump"));
    }

    [Fact]
    public void MoveAndJumpRules_SpeedCapDeadZoneAndHeldJump()
    {
        var lines = Run(Enter + "3 0:MoveX=1 1:MoveX=0.05\n4\n5.6 0:Jump 1:Jump\n5.62 1:Jump\n6");
        // One second at full right ends between 5 and 6.66. A MoveX of 0.05 leaves player 1 at 0.
        Assert.InRange(Spot(lines, "4.00", "P0Env", "Player0").x, 5, 6.66f);
        Assert.Equal(0, Spot(lines, "4.00", "P1Env", "Player1").x);
        // Player 1 repeats Jump on the 5.62 line and ends more than 0.5 above player 0.
        Assert.True(Spot(lines, "6.00", "P1Env", "Player1").y > Spot(lines, "6.00", "P0Env", "Player0").y + 0.5f);
    }

    [Fact]
    public void Switch_BothCreaturesChangeWorlds()
    {
        var lines = Run(Enter + "12 0:Swap\n12.02\n14.2");
        // A switch at 12 changes the music and plays the switch sound and the log. By 14 each
        // creature stands at (0, 0.5) in the other's world.
        Assert.Contains("12.00 sound soloMusic Music", lines);
        Assert.Contains("12.00 sound toSolo point", lines);
        Assert.Contains("12.00 log PEHPEH", lines);
        Assert.Equal((0f, 0.5f), Spot(lines, "14.00", "P0Env", "Player1"));
        Assert.Equal((0f, 0.5f), Spot(lines, "14.00", "P1Env", "Player0"));
        Assert.InRange((float)Shader.globals["_Swap"], 0, 0.05f);
        Assert.True(Shader.globals.ContainsKey("_SwapVP1"));
        Assert.Equal(Vector3.one, Cat(1).transform.localScale);
        // Player 1 switches from the right: player 0's spot still goes to the left half.
        Run(Enter + "3 1:MoveX=1\n3.5\n12 1:Swap\n12.02\n14");
        Assert.Equal(0.25f, ((Vector2)Shader.globals["_SwapVP0"]).x, 0.001f);
        Assert.True(((Vector2)Shader.globals["_SwapVP1"]).x > 0.8f);
    }

    [Fact]
    public void SwitchRules_CooldownHalfCooldownAndPips()
    {
        // Player 0's switch at 5 fails and the one at 12 succeeds. Player 0's try at 16 fails on
        // the RightEmitter and player 1's at 16.5 fails on the LeftEmitter. Player 1's at 18, six
        // seconds after the switch, succeeds and brings back baseMusic.
        var lines = Run(Enter + "5 0:Swap\n5.02\n12 0:Swap\n12.02\n16 0:Swap\n16.02\n16.5 1:Swap\n16.52\n18 1:Swap\n18.02\n20");
        Assert.Contains("5.00 sound playerSwitchFail LeftEmitter", lines);
        Assert.Contains("16.00 sound playerSwitchFail RightEmitter", lines);
        Assert.Contains("16.50 sound playerSwitchFail LeftEmitter", lines);
        Assert.Contains("18.00 sound baseMusic Music", lines);
        Assert.Equal((0f, 0.5f), Spot(lines, "20.00", "P0Env", "Player0"));
        // Pips are counted from enabled CiuffCiuff renderers at the end of the run.
        Assert.Equal(2, Cat(0).CiuffCiuff.Count(c => c.enabled));
        Assert.Equal(0, Cat(1).CiuffCiuff.Count(c => c.enabled));
    }

    [Fact]
    public void Bomb_CrossesWorldsAndKills()
    {
        // The bomb thrown at 5 lies at (0, 0.5) in P0Env at 6 and in P1Env at 8. It kills player 1
        // between 8.3 and 8.8 and is gone by 10.
        var lines = Run(Enter + "5 0:Bomb\n5.02\n10");
        Assert.Contains("BBBBBomba(Clone) (0.0, 0.5)", Screen(lines, "6.00", "P0Env"));
        Assert.Contains("BBBBBomba(Clone) (0.0, 0.5)", Screen(lines, "8.00", "P1Env"));
        Assert.InRange(When(lines, "sound playerDeath RightEmitter"), 8.3f, 8.8f);
        Assert.DoesNotContain(lines.Where(l => l.StartsWith("10.00")), l => l.Contains("BBBBBomba"));
    }

    [Fact]
    public void Claw_LandsInTheOtherWorldAndKills()
    {
        // The second scratch at 6 still leaves only one Meow on screen. The claw shows in P1Env at
        // 7 with clawDamager, kills player 1 at 7.00 and is gone by 8.
        var lines = Run(Enter + "5 0:Scratch\n5.02\n6 0:Scratch\n6.02\n8");
        Assert.Single(Regex.Matches(Screen(lines, "6.00", "P0Env"), "Meow"));
        Assert.Contains("Meow(Clone) (0.0, 0.5) clawDamager", Screen(lines, "7.00", "P1Env"));
        Assert.Contains("7.00 sound playerDeath RightEmitter", lines);
        Assert.DoesNotContain("Meow", Screen(lines, "8.00", "P1Env"));
    }

    [Fact]
    public void Relic_CarriedOverloadsAndGoesHome()
    {
        var lines = Run(Steal + "48");
        float stolen = When(lines, "sound getIdol LeftEmitter");
        // At 16 player 1 is in P0Env at height 0.5, with the Relic later on the same screen line.
        Assert.Matches(@"Player1 \(\S+, 0\.5\) .*Relic", Screen(lines, "16.00", "P0Env"));
        // Overload comes 25 s after the theft and death 30 s after, each within 0.05 s.
        Assert.Equal(stolen + 25, When(lines, "sound idolOverload LeftEmitter"), 0.05f);
        Assert.Equal(stolen + 30, When(lines, "sound playerDeath LeftEmitter"), 0.05f);
        Assert.Equal((-6f, 0.5f), Spot(lines, "48.00", "P0Env", "Relic"));
    }

    [Fact]
    public void RelicRules_OnlyItsStealerAndOnlyWhenHome()
    {
        var lines = Run(Enter + "3 0:MoveX=-1\n3.7\n6");
        // Player 0 walking left to its own relic never plays getIdol.
        Assert.DoesNotContain(lines, l => l.Contains("getIdol"));
        lines = Run(Steal + "45.5");
        var relic = Engine.Live<AggiustatoreDiMondi>().Single(r => r.myWorld.name == "P0Env");
        var thief = Cat(1).transform;
        // The thief is moved away for one frame first. Trigger messages fire only when a pair
        // starts to overlap, so stepping back onto the relic counts as a new touch.
        thief.localPosition = new Vector3(5, 0.5f, 0);
        Frames(1);
        thief.position = relic.transform.position;
        Frames(1);
        // Touching it while it is resetting plays no second getIdol.
        Assert.Equal(AggiustatoreDiMondi.State.RESETTING, relic.state);
        Assert.Equal(1, lines.Count(l => l.Contains("getIdol")));
        thief.localPosition = new Vector3(5, 0.5f, 0);
        // After 150 more frames the same touch steals it again.
        Frames(150);
        thief.position = relic.transform.position;
        Frames(1);
        Assert.Equal(AggiustatoreDiMondi.State.STEALED, relic.state);
    }

    [Fact]
    public void Victory_CarrierReachingItsOwnRelicWins()
    {
        // Player 1 switches back at 23 while carrying the relic. The win and both deaths print at
        // the same time, which is formatted with F2 to match the output.
        var lines = Run(Steal + "23 1:Swap\n23.02\n30");
        float won = When(lines, "sound playerWin RightEmitter");
        Assert.Contains($"{won:F2} sound playerDeath LeftEmitter", lines);
        Assert.Contains($"{won:F2} sound playerDeath RightEmitter", lines);
        Assert.Contains("Victory (0.0, 0.0) \"WIN\" \"WIN\"", Screen(lines, "26.00", "P1Env"));
        Assert.DoesNotContain("Victory", Screen(lines, "30.00", "P1Env"));
        Assert.Equal((-6f, 0.5f), Spot(lines, "30.00", "P0Env", "Relic"));
        // A second run stops 1.25 s after the win to catch the win text scaled past 1.5.
        Run(Steal + $"23 1:Swap\n23.02\n{won + 1.25f:F2}");
        Assert.True(Cat(1).myVictory.GetComponent<PlayerWinFx>().testoVittoria.transform.localScale.x > 1.5f);
    }

    [Fact]
    public void Death_KillZoneScreamsAndRespawns()
    {
        // Walking right from 3 to 7 reaches a kill zone between 4 and 7 s.
        var lines = Run(Enter + "3 0:MoveX=1\n7\n12");
        float died = When(lines, "sound playerDeath LeftEmitter");
        Assert.InRange(died, 4, 7);
        Assert.Contains("Player0 (", lines.First(l => l.Contains("\"LA MIA GAMBAAAAAAAA\"")));
        Assert.Equal((0f, 0.5f), Spot(lines, "12.00", "P0Env", "Player0"));
        // The creature is not back at spawn on the whole second 5 s after death. For example, a
        // death at 5.4 checks "10.00".
        Assert.NotEqual((0f, 0.5f), Spot(lines, $"{(int)died + 5}.00", "P0Env", "Player0"));
    }

    [Fact]
    public void Chatter_CriesComeAndGo()
    {
        var lines = Run(Enter + "20").Where(l => l.Contains("screen")).ToList();
        foreach (var player in new[] { "Player0", "Player1" })
        {
            // Each match captures the quoted text that follows the player's spot on a screen line.
            var cries = lines.Where(l => l.Contains(player + " (")).Select(l => Regex.Match(l, player + @" \([^)]*\) ""([^""]+)""")).ToList();
            // The first four screen lines carry no cry. A cry shows later, and some line after the
            // first cry has none again.
            Assert.DoesNotContain(cries.Take(4), c => c.Success);
            Assert.Contains(cries, c => c.Success);
            Assert.Contains(cries.SkipWhile(c => !c.Success), c => !c.Success);
        }
    }

    [Fact]
    public void Ambience_NextClipWhenTheLastEnds()
    {
        // These lengths must match the ambience clips' lengths.
        var length = new Dictionary<string, float> { ["wind"] = 3, ["birds"] = 4, ["hum"] = 5 };
        // Each line splits as time, "sound", clip, "Ambience", so [0] is the start and [2] the
        // clip.
        var played = Run(Enter + "20").Where(l => l.EndsWith(" Ambience")).Select(l => l.Split(' ')).ToList();
        Assert.True(played.Count >= 4);
        for (int i = 1; i < played.Count; i++)
        {
            // Each clip starts when the previous one ends, within 0.05 s.
            Assert.Equal(float.Parse(played[i - 1][0]) + length[played[i - 1][2]], float.Parse(played[i][0]), 0.05f);
        }
    }

    [Fact]
    public void Effects_CameraLightShaftsAndPostProcess()
    {
        var lines = Run(Enter + "5.3");
        // The camera's height differs between P0Env at 2 s (0.5) and P1Env at 5 s (2).
        Assert.Equal(0.5f, Spot(lines, "2.00", "P0Env", "Camera").y);
        Assert.Equal(2f, Spot(lines, "5.00", "P1Env", "Camera").y);
        var shaft = Object.FindObjectOfType<LightShafts>();
        float z = shaft.transform.rotation.eulerAngles.z;
        // The shaft's small tilt can fall on either side of zero, so angles near 360 also pass.
        Assert.True(z > 0.01f && z <= 1 || z >= 359);
        Assert.InRange(shaft.GetComponent<SpriteRenderer>().color.a, 0.51f, 0.6f);
        var fx = Object.FindObjectOfType<PostProcessFx>();
        Assert.InRange(fx.colorGrading.postExposure.value, 1.2f, 1.4f);
        // Exposure stays within 1.2 to 1.4 but is not exactly 1.3.
        Assert.NotEqual(1.3f, fx.colorGrading.postExposure.value);
        Assert.InRange(fx.ambientOcclusion.intensity.value, 0.73f, 0.93f);
    }

    [Fact]
    public void Input_ReadsOnlyThatPlayersDevice()
    {
        Run(Enter + "2");
        var input = new PlayerInput(0);
        var jump = new Dictionary<string, float> { ["0:Jump"] = 1, ["1:Use"] = 1 };
        var states = new List<InputState>();
        foreach (var held in new[] { jump, jump, new Dictionary<string, float>(), new Dictionary<string, float>() })
        {
            // Each Hold is one step. Holding, holding, releasing and idling must give DOWN,
            // PRESSING, UP, OFF, and GetButtonUp must be true only on UP.
            Engine.Hold(held);
            states.Add(input.GetButtonState(InputButton.JUMP));
            Assert.Equal(states[^1] == InputState.UP, input.GetButtonUp(InputButton.JUMP));
            // Player 1's Use never reaches player 0's input.
            Assert.Equal(InputState.OFF, input.GetButtonState(InputButton.USE));
        }
        Assert.Equal(new[] { InputState.DOWN, InputState.PRESSING, InputState.UP, InputState.OFF }, states);
        Engine.Hold(new Dictionary<string, float> { ["0:MoveX"] = 3, ["0:MoveY"] = 4, ["0:AimX"] = 0.05f, ["1:AimY"] = 1 });
        // Raw axes come back as held. GetMoveVector scales (3, 4) by its length 5 to (0.6, 0.8).
        Assert.Equal(new Vector2(3, 4), input.GetVector(InputAxis.MOVEX, InputAxis.MOVEY, false));
        Assert.Equal(new Vector2(0.6f, 0.8f), input.GetMoveVector());
        Assert.Equal(new Vector2(0.05f, 0), input.GetVector(InputAxis.AIMX, InputAxis.AIMY, false));
        // An aim of 0.05 does not count as aiming, and player 1's AimY is ignored.
        Assert.False(input.IsAiming());
        Engine.Hold(new Dictionary<string, float> { ["0:AimY"] = -0.5f });
        // An AimY of -0.5 alone comes out as the unit vector (0, -1) and counts as aiming.
        Assert.Equal(new Vector2(0, -1), input.GetAimVector());
        Assert.True(input.IsAiming());
    }
}
