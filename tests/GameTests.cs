/*
 * Drives the example's scene through Program.Step, one input line at a time, and checks running,
 * jumping, falling, the pit reset, boss flight, dashing, charging and enemy placement. Each test
 * calls BuildScene, whose Awake calls point every static instance at the new objects. Small
 * helpers read the player's transform, animator state, camera x and whether the crash sound is
 * playing. StepBy returns how far a single step moved the player.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The game's singletons and the input are static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the example's scene and drives it as the example does, one input line a step.
public class GameTests {
    private static Transform Player() {
        return PlayerController.Get().transform;
    }

    private static int State() {
        return PlayerController.Get().GetComponent<Animator>().state;
    }

    private static float CameraX() {
        return MyLittleCamera.Get().transform.position.x;
    }

    private static bool CrashPlayed() {
        return MyLittleSoundManager.Get().GetComponent<AudioSource>().isPlaying;
    }

    /// <summary>
    /// Two empty steps after building; tests that place the player themselves call BuildScene alone
    /// instead.
    /// </summary>
    private static void BuildSceneOnGround() {
        Program.BuildScene();
        Program.Step("");
        Program.Step("");
    }

    private static Vector3 StepBy(string line) {
        Vector3 before = Player().position;
        Program.Step(line);
        return Player().position - before;
    }

    [Fact]
    public void PlayerRunsWithTheCameraGainingOrLosingSpeedOutsideItsBand() {
        // Three steps come before the loop, two here and one for lastStep, so the camera's check
        // at the end covers 303 steps: 75 + 303 × 5.5 = 1741.5, with no dash or slow-down shifting
        // it.
        BuildSceneOnGround();
        float lastStep = StepBy("").x;
        bool gained = false;
        bool lost = false;
        for (int i = 0; i < 300; i++) {
            float x = Player().position.x;
            float step = StepBy("").x;
            float behind = CameraX() - x;
            // A per-step gain in x must happen only with the camera more than 80 ahead, and a loss
            // only with it less than 70 ahead; the 0.001 margin ignores float noise.
            if (step > lastStep + 0.001f) {
                Assert.True(behind > 80);
                gained = true;
            } else if (step < lastStep - 0.001f) {
                Assert.True(behind < 70);
                lost = true;
            }
            Assert.Equal(0, State());
            lastStep = step;
        }
        Assert.True(gained && lost);
        Assert.Equal(75 + 303 * 5.5f, CameraX());
    }

    /// <summary>
    /// "Up" starts the jump and the next step must show state 1. Combo is set to 5 so the landing
    /// can be seen to reset it. The loop runs while the player is above ground, for at most 100
    /// steps, recording the peak and the last airborne state, which must be 3. One more step after
    /// landing must leave y at exactly 0.
    /// </summary>
    private static float Jump(string held) {
        Program.Step("Up");
        Program.Step(held);
        Assert.Equal(1, State());
        MyLittleHighScore.Get().combo = 5;
        float peak = 0;
        int airState = 1;
        for (int i = 0; i < 100 && Player().position.y > 0; i++) {
            peak = System.Math.Max(peak, Player().position.y);
            airState = State();
            Program.Step(held);
        }
        Assert.Equal(3, airState);
        Assert.Equal(0, State());
        Program.Step("");
        Assert.Equal(0, Player().position.y);
        Assert.Equal(0, MyLittleHighScore.Get().combo);
        return peak;
    }

    [Fact]
    public void JumpRisesFallsAndLandsHigherWhenUpIsHeld() {
        BuildSceneOnGround();
        float tap = Jump("");
        Assert.True(Jump("Up") > tap);
    }

    /// <summary>
    /// Starting at y = 300 with no ground steps, after 25 steps the drop per step must settle at 9,
    /// or at 4 when Level2 is set; after Dive it must exceed 9.
    /// </summary>
    [Theory]
    [InlineData(false, 9)]
    [InlineData(true, 4)]
    public void LongFallIsCappedUnlessDiving(bool level2, float cap) {
        Program.BuildScene();
        MyLittleLevelManager.Get().Level2 = level2;
        Player().position = new Vector3(0, 300, 0);
        for (int i = 0; i < 25; i++) {
            StepBy("");
        }
        Assert.Equal(-cap, StepBy("").y);
        StepBy("Dive");
        Assert.True(StepBy("").y < -9);
    }

    [Fact]
    public void FallIntoPitResetsLevelAndPlaysCrash() {
        BuildSceneOnGround();
        Player().position = new Vector3(Player().position.x, -100, 0);
        for (int i = 0; i < 50 && !CrashPlayed(); i++) {
            Program.Step("");
        }
        Assert.True(CrashPlayed());
        Assert.Equal(new Vector3(0, 0, 0), Player().position);
        Assert.Equal(75, CameraX());
    }

    [Fact]
    public void FallDuringBossSetupStartsBossFlightWithinBounds() {
        Program.BuildScene();
        MyLittleLevelManager level = MyLittleLevelManager.Get();
        level.setupBossFight = true;
        Player().position = new Vector3(0, -170, 0);
        for (int i = 0; i < 50 && !level.bossFight; i++) {
            Program.Step("");
        }
        Assert.True(level.bossFight);
        Assert.False(CrashPlayed());
        Assert.True(Player().position.y < -180);
        Assert.Equal(1, StepBy("Down").y);
        Assert.Equal(2.5f, StepBy("Up").y);
        Player().position = new Vector3(Player().position.x, 20, 0);
        Assert.Equal(2.5f, StepBy("Up").y);
        Assert.Equal(-2.5f, StepBy("Down").y);
        Player().position = new Vector3(Player().position.x, 100, 0);
        Assert.Equal(-1, StepBy("Up").y);
        Assert.Equal(-2.5f, StepBy("Down").y);
    }

    [Fact]
    public void DashAndSlowDownMoveTheCamera() {
        BuildSceneOnGround();
        float cameraX = CameraX();
        Program.Step("SlowDown");
        Assert.Equal(5.5f - 1, CameraX() - cameraX);
        for (int i = 0; i < 3; i++) {
            Program.Step("");
        }
        cameraX = CameraX();
        Assert.Equal(5.5f + 6, StepBy("Dash").x, 3);
        Assert.Equal(5.5f + 1, CameraX() - cameraX);
    }

    [Fact]
    public void LastDashStepMovesAtWorldSpeed() {
        BuildSceneOnGround();
        StepBy("Dash");
        for (int i = 0; i < 3; i++) {
            Assert.Equal(5.5f + 6, StepBy("").x, 3);
        }
        Assert.Equal(5.5f, StepBy("").x, 3);
    }

    [Fact]
    public void AirJumpWorksOnceUntilLandingAndBlocksDash() {
        BuildSceneOnGround();
        Assert.Equal(6, StepBy("AirJump").y);
        Program.Step("Dash");
        Assert.Equal(0, PlayerController.Get().CameraMovementModifier);
        Assert.Equal(2, PlayerController.Get().LastMove);
        for (int i = 0; i < 20; i++) {
            Program.Step("");
        }
        Assert.True(StepBy("AirJump").y < 6);
        for (int i = 0; i < 100 && Player().position.y > 0; i++) {
            Program.Step("");
        }
        Program.Step("");
        Assert.Equal(6, StepBy("AirJump").y);
    }

    [Fact]
    public void ChargeReachesItsNodeInTenStepsAndIsIgnoredWhileAttacking() {
        BuildSceneOnGround();
        Program.Step("Charge");
        for (int i = 0; i < 9; i++) {
            Program.Step("");
        }
        Vector3 miss = Player().position - Program.chargeNode.transform.position;
        Assert.True(Mathf.Abs(miss.x) < 0.01f && Mathf.Abs(miss.y) < 0.01f);
        Program.Step("Dash");
        Program.Step("Charge");
        Assert.Equal(3, PlayerController.Get().LastMove);
    }

    private static SetPiece[] Pieces() {
        // Pieces come back in scene order, which matches the index each was laid out with.
        return Program.scene.Select(o => o.GetComponent<SetPiece>()).Where(p => p != null).ToArray();
    }

    [Fact]
    public void SetPiecesAreLaidOutAndPlaceEnemiesOnTheirSpawnPoints() {
        Program.BuildScene();
        List<Vector3> enemies = MyLittleEnemyManager.Get().enemies.Select(e => e.transform.position).ToList();
        SetPiece[] pieces = Pieces();
        int placed = 0;
        for (int i = 0; i < pieces.Length; i++) {
            Assert.Equal(new Vector3(256 * i, 0, 0), pieces[i].transform.position);
            int count = enemies.Count(e => Program.spawnOffsets.Contains(e - pieces[i].transform.position));
            Assert.InRange(count, pieces[i].minimumEnemies, 3);
            placed += count;
        }
        Assert.Equal(enemies.Count, placed);

        SetPiece onePoint = new GameObject().AddComponent<SetPiece>();
        onePoint.minimumEnemies = 3;
        onePoint.AddSpawn(new GameObject().transform);
        onePoint.moveIntoPosition(2);
        Assert.Equal(placed + 1, MyLittleEnemyManager.Get().enemies.Count);
    }

    [Fact]
    public void ThreeEnemiesTakeOneSpawnPointEach() {
        Program.BuildScene();
        SetPiece piece = Pieces()[0];
        piece.minimumEnemies = 3;
        List<GameObject> enemies = MyLittleEnemyManager.Get().enemies;
        for (int i = 0; i < 20; i++) {
            enemies.Clear();
            piece.moveIntoPosition(0);
            Assert.Equal(Program.spawnOffsets, enemies.Select(e => e.transform.position).OrderBy(p => p.x));
        }
    }
}
