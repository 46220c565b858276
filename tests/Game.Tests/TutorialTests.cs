/*
 * Plays each tutorial mission from a script of timed waits and input steps, then checks that the
 * expected hints appeared in order and that the mission ended completed. Load resets the host,
 * starts the scene and finds the fight UI. Play turns each step into host input or a Wait. Wait
 * advances time in 0.1-second ticks and records each text that newly comes into view. The ui field
 * set by Load is used by Wait and by the checks, so Load must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>F11: the tutorial levels (scenes Mission1-7) played step by step as a player plays them.</summary>
public class TutorialTests {
    private FightUIController ui;
    /// <summary>
    /// Every text in the order it came into view; a text is added again each time it reappears
    /// after being hidden.
    /// </summary>
    private readonly List<string> seen = new List<string>();
    /// <summary>
    /// The texts that were visible at the last tick, used to tell new appearances from texts still
    /// on screen.
    /// </summary>
    private List<string> visible = new List<string>();

    /// <summary>Loads the level as the menu starts it.</summary>
    private void Load(int scene) {
        Host.Reset();
        Host.Scenes = Scenes.Read;
        Constants.currentScene = scene;
        WindowsManager.currentWindow = Constants.Window.Game;
        SceneManager.LoadScene(Constants.missionScenes[scene]);
        // One fixed step lets the scene's objects start so that FightUIController can be found.
        Host.Run(Time.fixedDeltaTime);
        ui = Object.FindObjectOfType<FightUIController>();
    }

    /// <summary>Runs the game, noting each message, hint or popup text when it comes into view.</summary>
    private void Wait(float seconds) {
        // The 0.001 margin keeps float sums from adding a tick: Wait(0.2f) runs two ticks, because
        // 0.2 is not below 0.199.
        for (float t = 0; t < seconds - 0.001f; t += 0.1f) {
            Host.Run(0.1f);
            var now = new[] { ui.msg, ui.GetTutorial().text }
                .Concat(Object.FindObjectsOfType<Dordevel.Popup>().Select(p => p.Message))
                .Where(x => x.gameObject.activeInHierarchy).Select(x => x.text).ToList();
            // Except drops texts still on screen and duplicates, so a hint is recorded once while
            // it is shown but again if it returns, as autopilot does three times in scene 6.
            seen.AddRange(now.Except(visible));
            visible = now;
        }
    }

    /// <summary>
    /// Steps: seconds to wait; press:/release:/click: an object; tap: press and release; swipe: a leftward
    /// swipe; steer: a touch on the stick; ChangeCam: the camera button's handler.
    /// </summary>
    private void Play(string steps) {
        foreach (string step in steps.Split(' ')) {
            string[] w = step.Split(':');
            // A step with no colon, such as ChangeCam or a number, gets no object.
            GameObject go = w.Length > 1 ? Scenes.Find(w[1]) : null;
            Vector2 at = go != null ? (Vector2)go.transform.position : Vector2.zero;
            switch (w[0]) {
                case "press": Host.Press(go, at); break;
                case "release": Host.Release(go, at); break;
                case "click": Host.Click(go); break;
                case "tap": Host.Press(go, at); Host.Release(go, at); break;
                // The release lands 50 units to the left of the press point.
                case "swipe": Host.Press(go, at); Host.Release(go, at - new Vector2(50, 0)); break;
                case "steer": Host.Press(go, at); Host.Drag(go, at); Host.Release(go, at); break;
                case "ChangeCam": ui.ChangeCam(); break;
                // Any other step must be a number of seconds, parsed with the invariant culture
                // whatever the machine's culture is.
                default: Wait(float.Parse(step, System.Globalization.CultureInfo.InvariantCulture)); break;
            }
        }
    }

    [Theory]
    [InlineData(0, "5.5 steer:Joystick 20", "autopilot tutorial_flight_control tutorial_flightall")]
    [InlineData(1, "5.5 press:Fire 10", "autopilot tutorial_canshot tutorial_killtank")]
    [InlineData(2, "5.5 tap:Switch swipe:Switch press:Special release:Special 2.5 press:Special release:Special 5",
        "autopilot tutorial_canswitch tutorial_addshot tutorial_killall")]
    [InlineData(3, "7.5 press:ToggleCam ChangeCam 0.5 press:ToggleCam ChangeCam press:Special release:Special 6",
        "autopilot tutorial_camera1 tutorial_camera2 tutorial_bombshot tutorial_killhouse")]
    [InlineData(4, "5.5 tap:Switch press:Special release:Special 5", "autopilot tutorial_chooseair tutorial_setmarker tutorial_killall")]
    [InlineData(5, "0.5 click:FirstButton press:Fire 16", "tutorial_repeatskills tutorial_killalltoend")]
    [InlineData(6, "5.5 steer:Joystick 24.5 press:Fire 25 tap:Switch press:Special release:Special 2.5 press:Special release:Special 5",
        "autopilot tutorial_fight_1 autopilot tutorial_fight_2 autopilot tutorial_fight_3 tutorial_fight_4")]
    public void TutorialLevelRunsItsStepsAndCompletes(int scene, string steps, string keys) {
        Load(scene);
        Play(steps);
        string[] expected = keys.Split(' ').Select(Localizator.s).ToArray();
        int found = 0;
        foreach (string text in seen) {
            // Subsequence match: each expected text must come after the previous one, other texts
            // may appear in between, and StartsWith accepts messages that run longer.
            if (found < expected.Length && text.StartsWith(expected[found]))
                found++;
        }
        // On failure, the message lists every text seen.
        Assert.True(found == expected.Length, string.Join(" | ", seen));
        Assert.True(ui.missionCompletePopup.activeSelf);
        Assert.Equal(MissionList.MissionState.Completed, MissionList.GetState(scene));
        // The ammo counter is shown only from scene 2 on.
        Assert.Equal(scene >= 2, ui.ammoCountText.gameObject.activeSelf);
        // Ten more seconds check that the lost_weapon message does not follow the completion.
        Wait(10);
        Assert.DoesNotContain(Localizator.s("lost_weapon"), seen);
    }

    [Fact]
    public void SkipTutorialCompletesAtOnce() {
        Load(0);
        Wait(1);
        // Skipping one second in should end the mission within 0.2 seconds and hide the tutorial
        // text within six more.
        ui.SkipTutorial();
        Wait(0.2f);
        Assert.True(ui.missionCompletePopup.activeSelf);
        Assert.Equal(MissionList.MissionState.Completed, MissionList.GetState(0));
        Wait(6);
        Assert.False(ui.GetTutorial().gameObject.activeSelf);
    }
}
