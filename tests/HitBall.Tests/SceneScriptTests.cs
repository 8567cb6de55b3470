/*
 * Drives single scene scripts through the test engine loop and checks what they do to transforms,
 * lights and events. Each test runs inside Isolated.Run and builds bare GameObjects. It attaches
 * the script directly, or through Placed when fields must be set before Awake. It then moves time
 * with EngineLoop.Advance over a span, or with EngineLoop.Step slice by slice when values in
 * between are sampled. The last test instead boots the whole game on a fresh save through Host and
 * inspects the tank shown on the main screen.
 */
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
using Xunit;

namespace HitBall.Tests
{
    public class SceneScriptTests
    {
        // As a scene holds it: fields are set before Awake, which runs when the object turns active.
        static T Placed<T>(GameObject go, System.Action<T> set) where T : MonoBehaviour
        {
            // Adding to an inactive object holds Awake back; without this the component would wake
            // with its default field values.
            go.SetActive(false);
            T c = go.AddComponent<T>();
            set(c);
            go.SetActive(true);
            return c;
        }

        /// <summary>
        /// Absolute tolerance of 0.01 either side, inclusive, so for example 0.866 accepts the
        /// cosine of 30° (0.8660) and 340 accepts 339.995.
        /// </summary>
        static void Near(float expected, float actual) => Assert.InRange(actual, expected - 0.01f, expected + 0.01f);

        [Fact]
        public void MovementGoesBackAndForthWithinItsRangeAfterItsDelay()
        {
            Isolated.Run(() =>
            {
                var go = new GameObject("goal");
                go.transform.localPosition = new Vector3(2, 1, 0);
                Placed<Movement>(go, m => { m.moveInX = m.moveInY = true; m.rangeX = -0.5f; m.speedX = 1; m.rangeY = 1; });
                // The first 0.1 s falls inside the start delay, so the object must still be
                // exactly where it started.
                EngineLoop.Advance(0.1f);
                Assert.Equal(new Vector3(2, 1, 0), go.transform.localPosition);
                // Min and max start at the starting x so they record the full swing over the next
                // 3 s (60 steps of 0.05).
                float min = 2, max = 2;
                for (int i = 0; i < 60; i++)
                {
                    EngineLoop.Step(0.05f);
                    min = Mathf.Min(min, go.transform.localPosition.x);
                    max = Mathf.Max(max, go.transform.localPosition.x);
                }
                // The band is 2 ± 0.5, giving 1.5 and 2.5, even though rangeX is given as -0.5.
                Near(1.5f, min);
                Near(2.5f, max);
                // y stays at 1 although moveInY and rangeY are set, with speedY left at its
                // default.
                Assert.Equal(1f, go.transform.localPosition.y);
            });
        }

        [Fact]
        public void TurnersTurnAtTheirSpeeds()
        {
            Isolated.Run(() =>
            {
                var round = new GameObject("ammo");
                round.transform.localRotation = Quaternion.Euler(30, 0, 0);
                // Pitched 30° about x, the round's forward starts as (0, -0.5, 0.866), so its yaw
                // can be read from the x and z of forward.
                Placed<TurnRound>(round, t => { t.angleSpeedY = 90; t.turnBackSeconds = -1; });
                // These two wake on AddComponent and run at their own default speeds.
                var around = new GameObject("tank").AddComponent<TurnAround>();
                var drone = new GameObject("drone").AddComponent<AirDropFly>();

                // The advances add up to π/4, then 1 s, 1.5 s, 2 s and finally 3π/4 s in total.
                EngineLoop.Advance(Mathf.PI / 4);
                // At t = π/4 the drone's yaw reads 20°, and at t = 3π/4 it reads 340°, which is
                // -20°, so its turn swings both ways rather than growing.
                Near(20, drone.transform.localEulerAngles.y);
                EngineLoop.Advance(1 - Mathf.PI / 4);
                // At t = 1 the round has yawed 90° (90°/s for 1 s), turning the start forward (0,
                // -0.5, 0.866) into (0.866, -0.5, 0).
                Vector3 f = round.transform.forward;
                Near(0.866f, f.x); Near(-0.5f, f.y); Near(0, f.z);
                // TurnAround's default rate comes out as 30° a second.
                Near(30, around.transform.eulerAngles.y);
                EngineLoop.Advance(0.5f);
                // Half a second later the yaw is 45, not 135: after reaching 90 the round turns
                // back.
                Near(45, round.transform.localEulerAngles.y);
                EngineLoop.Advance(0.5f);
                f = round.transform.forward;
                // At t = 2 the forward is back to the starting (0, -0.5, 0.866), a yaw of 0.
                Near(0, f.x); Near(-0.5f, f.y); Near(0.866f, f.z);
                EngineLoop.Advance(3 * Mathf.PI / 4 - 2);
                Near(340, drone.transform.localEulerAngles.y);
            });
        }

        [Fact]
        public void LowPolyRocksSceneMovesTurnsAndFlickers()
        {
            Isolated.Run(() =>
            {
                var cam = new GameObject("Main Camera").AddComponent<LowPolyRocks_CameraControl>();
                // A 90° yaw makes the camera's local forward world +x and its local right world
                // -z, so its move speeds act along those.
                cam.transform.rotation = Quaternion.Euler(0, 90, 0);
                cam.cameraMoveSpeed_x = 1; cam.cameraMoveSpeed_z = 2;
                var clouds = new GameObject("clouds").AddComponent<LowPolyRocks_CloudsControl>();
                clouds.transform.position = new Vector3(0, 5, 0);
                clouds.cloudsMoveSpeed_x = 1; clouds.cloudsMoveSpeed_z = -1;
                var sun = new GameObject("sun").AddComponent<LowPolyRocks_SunControl>();
                sun.sunRotationSpeed_x = 10;
                var fire = new GameObject("fire");
                Light light = fire.AddComponent<Light>();
                fire.AddComponent<LowPolyRocks_FireLightControl>();

                // Collecting distinct intensities over 60 frames shows the fire light flickers
                // rather than holding one value.
                var seen = new HashSet<float>();
                for (int i = 0; i < 60; i++)
                {
                    EngineLoop.Step(0.05f);
                    Assert.InRange(light.intensity, 1.5f, 2.5f);
                    seen.Add(light.intensity);
                }
                Assert.True(seen.Count > 30);
                // After 3 s the camera has gone 2×3 = 6 along its forward (+x) and 1×3 = 3 along
                // its right (-z), which gives (6, 0, -3).
                Vector3 p = cam.transform.position;
                Near(6, p.x); Near(0, p.y); Near(-3, p.z);
                // The clouds aren't turned, so their speeds map straight onto world axes: x goes
                // 0+3, z goes 0-3, and y stays at 5.
                p = clouds.transform.position;
                Near(3, p.x); Near(5, p.y); Near(-3, p.z);
                // 10°/s about x for 3 s gives 30.
                Near(30, sun.transform.eulerAngles.x);
            });
        }

        [Fact]
        public void ShakeMovesTheMainCameraForItsTimeThenPutsItBack()
        {
            Isolated.Run(() =>
            {
                // The object is tagged MainCamera and given a Camera so that it counts as the main
                // camera that Shake acts on.
                var go = new GameObject("cam") { tag = "MainCamera" };
                go.AddComponent<Camera>();
                go.transform.position = new Vector3(1, 2, -10);
                BattleShakeCamera.Shake(1, 0.2f);
                BattleShakeCamera.Shake(0.5f, 0.2f);
                // Two Shake calls leave one BattleShakeCamera, so a repeat call doesn't stack a
                // second shaker.
                Assert.Single(go.GetComponents<BattleShakeCamera>());
                bool moved = false;
                for (int i = 0; i < 8; i++)
                {
                    EngineLoop.Step(0.05f);
                    Vector3 p = go.transform.position;
                    // Only y is offset: x and z stay at 1 and -10 on every frame, and y stays
                    // within 0.2 of 2.
                    Assert.Equal(new Vector3(1, p.y, -10), p);
                    Assert.InRange(p.y, 1.8f, 2.2f);
                    moved |= p.y != 2;
                }
                Assert.True(moved);
                // One more second takes it past the shake time, after which the exact start
                // position is back.
                EngineLoop.Advance(1);
                Assert.Equal(new Vector3(1, 2, -10), go.transform.position);
            });
        }

        [Fact]
        public void DebugToolsSendTheirEventsEachIntervalUntilStopped()
        {
            Isolated.Run(() =>
            {
                // One object for each counted tag: two wood tags, one glass tag and one obstacle
                // tag.
                new GameObject("a") { tag = "xxtk_goal_wood" };
                new GameObject("b") { tag = "xxtk_goal_wood_cone" };
                new GameObject("c") { tag = "xxtk_goal_glass_cone" };
                new GameObject("d") { tag = "xxtk_obstacle" };
                var fps = new List<int>();
                var goals = new List<GoalCountTool.Info>();
                EventManager.GetInstance.AddEventListener(FpsTool.EVENT_NAME, o => fps.Add((int)o));
                EventManager.GetInstance.AddEventListener(GoalCountTool.EVENT_NAME, o => goals.Add((GoalCountTool.Info)o));
                // Start is called twice to show that a second call doesn't add a second stream of
                // reports.
                FpsTool.Start();
                FpsTool.Start();
                GoalCountTool.Start(0.5f);
                EngineLoop.Advance(2);
                // Two seconds give two FPS reports of 20 each, and the 0.5 s interval gives four
                // goal reports.
                Assert.Equal(new[] { 20, 20 }, fps);
                Assert.Equal(4, goals.Count);
                GoalCountTool.Info info = goals[3];
                // Wood counts both the plain and the cone wood tag, glass counts its cone tag and
                // obstacles their own; no object carries a bomb or stone tag.
                Assert.Equal(new[] { 2, 1, 0, 0, 1 }, new[] { info.woodCount, info.glassCount, info.bombCount, info.stoneCount, info.obsCount });
                FpsTool.Stop();
                GoalCountTool.Stop();
                // After Stop, two more seconds add nothing to either list.
                EngineLoop.Advance(2);
                Assert.Equal(2, fps.Count);
                Assert.Equal(4, goals.Count);
            });
        }

        [Fact]
        public void ExitPanelQuitsOrHides()
        {
            Isolated.Run(() =>
            {
                var panel = new GameObject("ExitPanel");
                var exit = panel.AddComponent<ExitPanel>();
                panel.AddComponent<LPWWaterChunk>();
                bool quit = false;
                EngineLoop.onQuit += () => quit = true;
                // Cancel only hides the panel; the quit hook must still be untouched.
                exit.CancleClick();
                Assert.False(panel.activeSelf);
                Assert.False(quit);
                exit.SureClick();
                Assert.True(quit);
                // The timeline clip reports no clip capabilities, and building its playable on a
                // default graph must not throw.
                var clip = new SpineSkeletonFlipClip();
                Assert.Equal(UnityEngine.Timeline.ClipCaps.None, clip.clipCaps);
                clip.CreatePlayable(new UnityEngine.Playables.PlayableGraph(), panel);
            });
        }

        [Fact]
        public void MainScreenTankShowcaseTurnsTheShownTank()
        {
            Isolated.Run(s =>
            {
                Host.Boot(s);
                // The shown tank is a 3D object hung in the UI through a GoWrapper, and the
                // "(Clone)" suffix marks it as an instantiated copy.
                GameObject tank = ((GoWrapper)Host.Find("Sprite/MainUI/show/show").displayObject).wrapTarget;
                Assert.Equal("01(Clone)", tank.name);
                Quaternion before = tank.transform.localRotation;
                Assert.True(Host.Command("wait 3"));
                Assert.NotNull(tank.GetComponent<TurnAround>());
                // At TurnAround's 30°/s, three seconds turn the tank 90° from where it started.
                Near(90, (Quaternion.Inverse(before) * tank.transform.localRotation).eulerAngles.y);
            }, Isolated.NewSave());
        }
    }
}
