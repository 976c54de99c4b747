using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the menu scene and the game scene from the real classes, as the scene files would: objects,
/// tags, layers, components and inspector fields.
/// </summary>
public static class SceneBuilder
{
    public const int PoolSize = 21;

    public static GameObject Make(string name, float x = 0, float y = 0, float z = 0, Transform parent = null)
    {
        var made = new GameObject(name);
        made.transform.parent = parent;
        made.transform.localPosition = new Vector3(x, y, z);
        return made;
    }

    /// <summary>The game scene. It returns the pooled traffic cars, of vehicle types 1 to 7 in turn.</summary>
    public static car_AI[] BuildGame()
    {
        Scene.Clear();
        var player = Make("Player", 30, 2, 0);
        player.tag = "Player";
        player.AddComponent<player_controls>().child = Make("lift", 0, 3, 0, player.transform);

        var camera = Make("Main Camera", 30, 6, -12);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        var sounds = camera.AddComponent<play_audio>();
        foreach (var field in typeof(play_audio).GetFields())
            if (field.FieldType == typeof(AudioClip)) field.SetValue(sounds, new AudioClip { name = field.Name });
        sounds.destroy_explosion = Make("explosion", 0, -100);

        var controller = Make("GameController");
        var level = controller.AddComponent<SceneController>();
        level.tasksProgress = new List<Task> { new Task { type = 1, carsNeeded = 2 }, new Task { type = 3 }, new Task { type = 5 } };
        controller.AddComponent<GameController>().sceneController = level;

        var spawner = Make("enemy_spawner").AddComponent<enemy_spawner_controller>();
        var manager = Make("path_manager");
        manager.tag = "path_manage";
        manager.AddComponent<path_manager>().spawner = spawner;

        // The pool sits off the road, each car at its own slot.
        var pool = Make("traffic", -100);
        var cars = new car_AI[PoolSize];
        spawner.enemies = new GameObject[PoolSize];
        for (int i = 0; i < PoolSize; i++)
        {
            var car = spawner.enemies[i] = Make("car" + i, -6 * i, 0, 0, pool.transform);
            car.tag = "AI_car";
            car.layer = 9;
            car.AddComponent<BoxCollider>().size = new Vector3(2, 1.5f, 4.5f);
            car.AddComponent<Rigidbody>().isKinematic = true;
            car.AddComponent<VehicleType>().type = i % 7 + 1;
            cars[i] = car.AddComponent<car_AI>();
            var body = Make("body", 0, 0, 0, car.transform);
            body.AddComponent<MeshRenderer>();
            body.AddComponent<Animation>();
        }
        return cars;
    }

    /// <summary>The menu scene; the ads object is left out when withAds is false.</summary>
    public static main_menu_car BuildMenu(bool withAds = true)
    {
        Scene.Clear();
        if (withAds)
            Make("GoogleMobileAdsObj").AddComponent<ads_manager>();
        return Make("menu car").AddComponent<main_menu_car>();
    }
}
