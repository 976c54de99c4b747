using System.Linq;
using UnityEngine;

// The host: takes key=value arguments as saved settings, runs the menu scene 1 s, then the game scene
// at 60 frames a second, sending the public messages that the game's other scripts would.
const float frame = 1f / 60;
foreach (var setting in args.Select(a => a.Split('=', 2)))
{
    if (int.TryParse(setting[1], out int number)) PlayerPrefs.SetInt(setting[0], number);
    else PlayerPrefs.SetString(setting[0], setting[1]);
}

var menu = SceneBuilder.BuildMenu();
for (int f = 0; f < 60; f++) Scene.Step(frame);
string Look(GUIStyle button) => button.normal == button.active ? "muted (active style)" : "not muted (focused style)";
System.Console.WriteLine($"menu: music {Look(menu.music_btn)}, sound {Look(menu.sound_btn)}");
System.Console.WriteLine($"menu: InGameGUI.control_modes {InGameGUI.control_modes}, saved control_modes {PlayerPrefs.GetInt("control_modes")}");
System.Console.WriteLine($"menu: the car moved {menu.transform.position.z:0.0} units in 1 s");
menu.check_ach();

var cars = SceneBuilder.BuildGame();
var player = GameObject.FindGameObjectWithTag("Player").transform;
var manager = GameObject.FindGameObjectWithTag("path_manage").GetComponent<path_manager>();
var level = GameObject.Find("GameController").GetComponent<SceneController>();
car_AI lifted = null, hit = null;
string Describe(car_AI car) =>
    $"{car.gameObject.name} type {car.GetComponent<VehicleType>().type} x={car.transform.position.x:0.00} behind={player.position.z - car.transform.position.z:0.0}";
// Sends the message to the active car furthest ahead that fits, and prints it.
car_AI Send(string message, System.Func<car_AI, bool> which, bool withPosition = false)
{
    var car = cars.Where(c => c.is_active && c != lifted && c != hit && which(c)).OrderBy(c => c.transform.position.z).LastOrDefault();
    System.Console.WriteLine(car == null ? $"  no active car for {message}" : $"  {message} to {Describe(car)}");
    car?.SendMessage(message, withPosition ? car.transform.position : null);
    return car;
}
// Prints a car that a message was sent to, until it is back in the pool.
car_AI Watch(string label, car_AI car)
{
    if (car != null)
        System.Console.WriteLine($"  {label} {car.gameObject.name}: active {car.is_active}, parent {car.transform.parent.gameObject.name}, at {car.transform.position}");
    return car?.is_active == true ? car : null;
}

for (int f = 1; f <= 65 * 60; f++)
{
    Scene.Step(frame);
    switch (f)
    {
        case 60:
            foreach (var sound in typeof(play_audio).GetMethods().Where(m => m.Name.StartsWith("play_")))
                Camera.main.SendMessage(sound.Name);
            break;
        case 8 * 60:
            lifted = Send("PickCarAnim", c => level.tasksProgress.Exists(t => t.type == c.GetComponent<VehicleType>().type));
            break;
        case 14 * 60:
            hit = Send("give_me_path", c => true);
            break;
        case 18 * 60:
            Send("try_animations", c => true, true);
            break;
        case 18 * 60 + 1:
            System.Console.WriteLine($"  explosion placed at {GameObject.Find("explosion(Clone)")?.transform.position}");
            break;
        case 20 * 60:
            System.Console.WriteLine($"  velocity after RandomForce {Send("RandomForce", c => true)?.rigidbody.velocity}");
            break;
    }
    if (f % 60 != 0) continue;
    string tasks = string.Join(" ", level.tasksProgress.Select(t => $"type {t.type}: {t.carsLifted}/{t.carsNeeded}"));
    System.Console.WriteLine($"t={f / 60}s for_bridge={manager.for_bridge} time={level.levelTime:0.0} tasks [{tasks}]"
        + (level.isGameOver ? " GAME OVER" : "") + (level.islevelCleared ? " LEVEL CLEARED" : ""));
    foreach (var car in cars.Where(c => c.is_active))
        System.Console.WriteLine($"  {Describe(car)}");
    lifted = Watch("lifted", lifted);
    hit = Watch("police-hit", hit);
}
