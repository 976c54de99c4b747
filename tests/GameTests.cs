using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    readonly car_AI[] cars = SceneBuilder.BuildGame();
    readonly Transform player = GameObject.FindGameObjectWithTag("Player").transform;
    readonly Transform pool = GameObject.Find("traffic").transform;
    readonly SceneController level = GameObject.Find("GameController").GetComponent<SceneController>();
    readonly path_manager manager = GameObject.FindGameObjectWithTag("path_manage").GetComponent<path_manager>();
    readonly enemy_spawner_controller spawner = GameObject.Find("enemy_spawner").GetComponent<enemy_spawner_controller>();

    public GameTests() => Run(1);

    internal static void Run(int frames)
    {
        for (int f = 0; f < frames; f++) Scene.Step(1f / 60);
    }

    static float X(car_AI car) => car.transform.position.x;
    static float Z(car_AI car) => car.transform.position.z;

    // Puts a pooled car on the road in the lane, ahead units in front of the player, as the spawner does.
    car_AI Enable(int index, int lane, float ahead)
    {
        cars[index].transform.position = new Vector3(lane * 3.75f + 24.5f, 0.48f, player.position.z + ahead);
        cars[index].make_enable(lane);
        return cars[index];
    }

    // The speed of each car over the next frame.
    static float[] Speeds(params car_AI[] moving)
    {
        var before = moving.Select(Z).ToArray();
        Run(1);
        return moving.Select((c, i) => (Z(c) - before[i]) * 60).ToArray();
    }

    [Fact]
    public void Spawning_FirstCarIsOfTask0TypeInALaneBehindThePlayer()
    {
        for (int f = 0; f < 600 && manager.for_bridge == 0; f++) Run(1);
        Run(1);
        var car = cars.Single(c => c.is_active);
        Assert.Equal(level.tasksProgress[0].type, car.GetComponent<VehicleType>().type);
        Assert.Contains(X(car), new[] { 24.5f, 28.25f, 32f, 35.75f });
        Assert.InRange(player.position.z - Z(car), 38, 52);
    }

    [Fact]
    public void Spawning_TaskCarEverySixthAttemptAndTwoCarsAWaveAfter28Sections()
    {
        level.tasksProgress[0].isCompleted = true;
        car_AI[] Wave()
        {
            foreach (var car in cars) car.make_disable();
            spawner.StartCoroutine(spawner.make_cars());
            Run(10);
            return cars.Where(c => c.is_active).ToArray();
        }
        for (int wave = 1; wave < 6; wave++) Wave();
        Assert.Equal(3, Wave().Single().GetComponent<VehicleType>().type);
        manager.for_bridge = 29;
        Assert.Single(Wave());
        Assert.Equal(2, Wave().Length);
    }

    [Fact]
    public void Spawning_WaitsAFrameAtATimeWhileEveryCarIsOut()
    {
        foreach (var car in cars) car.make_enable(0);
        spawner.StartCoroutine(spawner.make_cars());
        Assert.True(System.Threading.Tasks.Task.Run(() => Run(6)).Wait(10000));
        cars[0].make_disable();
        Run(7);
        Assert.True(cars[0].is_active);
    }

    [Fact]
    public void Driving_PassesThePlayerAndGoesBackToItsSlot60Ahead()
    {
        var car = Enable(0, 1, 55);
        Assert.InRange(Speeds(car)[0], 15, 20);
        Run(20);
        Assert.True(car.is_active);
        Run(60);
        Assert.False(car.is_active);
        Assert.True(car.rigidbody.isKinematic);
        Assert.Equal(new Vector3(-100, 0, 0), car.transform.position);
    }

    [Fact]
    public void Following_TakesTheSpeedOfTheCarAheadLess3ThenEasesBack()
    {
        var front = Enable(0, 1, 20);
        var back = Enable(1, 1, 5);
        front.cant_change_lane = back.cant_change_lane = true;
        var start = Speeds(front, back);
        Assert.Equal(start[0] - 3, Speeds(back)[0], 0.005f);
        front.make_disable();
        Run(60);
        Assert.Equal(start[1], Speeds(back)[0], 0.005f);
    }

    [Fact]
    public void Paused_CarMovesButDecidesNothing()
    {
        Time.timeScale = 0.5f;
        Enable(0, 1, 20).cant_change_lane = true;
        var back = Enable(1, 1, 5);
        float start = Speeds(back)[0];
        Run(5);
        Assert.Equal(start, Speeds(back)[0], 0.005f);
    }

    [Fact]
    public void LaneChange_GlidesWithTheChildTiltedAndEndsOnTheLane()
    {
        var car = Enable(0, 2, 10);
        car.cant_change_lane = true;
        car.check_lane_change();
        Run(10);
        Assert.Equal(32 - 10 * 0.03f, X(car), 3);
        Assert.Equal(357, car.transform.GetChild(0).eulerAngles.y, 3);
        Run(120);
        Assert.Equal(28.25f, X(car));
        Assert.Equal(0, car.transform.GetChild(0).eulerAngles.y, 3);
        // Pooled halfway through a change and reused in another lane, it stays on that lane.
        car.check_lane_change();
        Run(10);
        car.make_disable();
        Enable(0, 3, 10);
        Run(10);
        Assert.Equal(35.75f, X(car));
    }

    [Fact]
    public void LaneChange_RefusedWhenTheTargetLaneIsTaken()
    {
        var car = Enable(0, 1, 10);
        Enable(1, 2, 20).cant_change_lane = car.cant_change_lane = true;
        car.check_lane_change();
        Run(30);
        Assert.Equal(28.25f, X(car));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void RandomLaneChanges_OnlyUnlessCantChangeLane(bool cantChangeLane)
    {
        manager.section_length = float.MaxValue;
        var front = Enable(0, 1, 10);
        var back = Enable(1, 1, 0);
        front.cant_change_lane = true;
        back.cant_change_lane = cantChangeLane;
        // The player and the car ahead keep pace with the car, so it always sees a car ahead.
        for (int f = 0; f < 6000 && X(back) == 28.25f; f++)
        {
            Run(1);
            player.position = back.transform.position;
            front.transform.position = new Vector3(28.25f, 0.48f, Z(back) + 10);
        }
        Assert.Equal(!cantChangeLane, X(back) != 28.25f);
    }

    [Fact]
    public void PoliceHit_PushesBlinksSlowsAndGoesBackToThePool10BehindThePlayer()
    {
        var car = Enable(0, 1, 5);
        car.cant_change_lane = true;
        var mesh = car.gameObject.GetComponentInChildren<MeshRenderer>();
        car.give_me_path();
        Assert.NotEqual(0, car.rigidbody.velocity.x);
        Assert.False(car.GetComponent<BoxCollider>().enabled);
        Run(6);
        Assert.False(mesh.enabled);
        Run(12);
        Assert.True(mesh.enabled);
        Run(42);
        Assert.True(car.is_active && car.rigidbody.isKinematic);
        float behind = 0;
        for (int f = 0; f < 600 && car.is_active; f++)
        {
            behind = player.position.z - Z(car);
            Run(1);
        }
        Assert.InRange(behind, 9.5f, 10);
        Assert.False(car.is_active);
        Assert.True(car.GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void Crash_TwoTrafficCarsThatTouchBothGoBackToThePool()
    {
        var a = Enable(0, 1, 10);
        var b = Enable(1, 1, 12);
        Run(1);
        Assert.False(a.is_active || b.is_active);
    }

    [Fact]
    public void Destroy_PoolsTheCarAndPlacesTheExplosion()
    {
        var car = Enable(0, 1, 10);
        var at = car.transform.position;
        car.try_animations(at);
        Run(1);
        Assert.False(car.is_active);
        Assert.Equal(at, GameObject.Find("explosion(Clone)").transform.position);
    }

    [Fact]
    public void LostRace_PushesToASide()
    {
        var car = Enable(0, 1, 10);
        car.RandomForce();
        Assert.InRange(Math.Abs(car.rigidbody.velocity.x) * 60, 2.99f, 6.01f);
    }

    [Fact]
    public void Lift_CountsTheCarRidesUnderThePlayerAndIsPooled3sLater()
    {
        manager.section_length = float.MaxValue;
        var car = Enable(0, 1, 5);
        car.PickCarAnim();
        car.PickCarAnim();
        Assert.Equal(1, level.tasksProgress[0].carsLifted);
        Assert.Same(player.GetComponent<player_controls>().child.transform, car.transform.parent);
        Assert.Equal("uplift", car.gameObject.GetComponentInChildren<Animation>().played);
        Run(170);
        Assert.True(car.is_active);
        Run(15);
        Assert.Same(pool, car.transform.parent);
        Assert.False(car.is_active);
        Assert.Equal(new Vector3(-100, 0, 0), car.transform.position);
    }

    [Fact]
    public void Lift_Type6AddsTimeType7AndGameOverLiftNothing()
    {
        float time = level.levelTime;
        Enable(5, 0, 5).PickCarAnim();
        Assert.Equal(time + 20, level.levelTime, 3);
        var seven = Enable(6, 1, 5);
        seven.PickCarAnim();
        level.isGameOver = true;
        var one = Enable(0, 2, 5);
        one.PickCarAnim();
        Assert.Same(pool, seven.transform.parent);
        Assert.Same(pool, one.transform.parent);
        Assert.Equal(0, level.tasksProgress[0].carsLifted);
    }

    [Fact]
    public void Sounds_EachPlaysItsClipOnceAtItsVolume()
    {
        var audio = Camera.main.GetComponent<AudioSource>();
        var sounds = new (string method, string clip, float volume)[]
        {
            ("play_brake_sound", "brake_sound", 1), ("play_horn_sound", "horn_sound", 1), ("play_crash_sound", "crash_sound", 1),
            ("play_accident_sound", "accident_sound", 1), ("play_close_call_sound", "close_call_sound", .3f),
            ("play_missile_fire_sound", "missile_fire", .6f), ("play_missile_no_avail", "missile_no_avail", .6f),
            ("play_explosion_sound", "car_explosion", .7f), ("play_gear_up", "gear_up", .2f), ("play_gear_down", "gear_down", .5f),
        };
        foreach (var sound in sounds)
        {
            Camera.main.SendMessage(sound.method);
            Assert.Equal((sound.clip, sound.volume), (audio.clip.name, audio.volume));
        }
    }

    [Fact]
    public void Level_TasksCompleteAsTheirCarsAreLiftedThenTheLevelIsCleared()
    {
        // Cars 0 and 7 are of type 1, car 2 of type 3 and car 4 of type 5.
        Enable(0, 0, 5).PickCarAnim();
        Assert.False(level.tasksProgress[0].isCompleted);
        Enable(7, 1, 5).PickCarAnim();
        Enable(2, 2, 5).PickCarAnim();
        Assert.True(level.tasksProgress[0].isCompleted && level.tasksProgress[1].isCompleted);
        Assert.False(level.islevelCleared);
        Enable(4, 3, 5).PickCarAnim();
        Assert.True(level.islevelCleared);
    }

    [Fact]
    public void Level_TimeOutIsGameOver()
    {
        level.levelTime = 0.5f;
        Run(20);
        Assert.False(level.isGameOver);
        Run(20);
        Assert.True(level.isGameOver);
    }
}
