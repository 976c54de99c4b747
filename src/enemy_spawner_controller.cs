/*
 * Spawns AI traffic cars behind the player from a fixed pool of enemy objects, reusing only those
 * whose car_AI is not active. Start caches each car's car_AI and VehicleType at the same index as
 * enemies, so one index refers to the same car in all three. Each make_cars run places a random
 * number of cars in consecutive lanes, preferring a car needed by an uncompleted task on the first
 * spawn and on every sixth spawn. It then raises the car count as manager.for_bridge grows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class enemy_spawner_controller : MonoBehaviour
{
    /// <summary>
    /// Random.Range with ints excludes the upper bound, so these defaults spawn exactly one car per
    /// call.
    /// </summary>
    [SerializeField] int min_cars = 1;
    [SerializeField] int max_cars = 2;
    public GameObject[] enemies;
    car_AI[] enemy_car_script;
    Transform player;
    int rand_gen_enemies;
    bool flag_two_way;
    path_manager manager;
    bool gameModeParameter;
    List<VehicleType> vehicleTypesArray;
    public List<Task> tasksProgress;
    /// <summary>
    /// Counts spawn attempts across calls, starting at 1, and drives the first-spawn and
    /// every-sixth-spawn task checks.
    /// </summary>
    private int carSpawanFactor = 1;

    private void Start()
    {
        vehicleTypesArray = new List<VehicleType>();
        player = GameObject.FindGameObjectWithTag("Player").transform;
        enemy_car_script = new car_AI[enemies.Length];
        manager = GameObject.FindGameObjectWithTag("path_manage").GetComponent<path_manager>();
        int i = 0;
        foreach (GameObject enemyVehicle in enemies)
        {
            enemy_car_script[i] = enemies[i].GetComponent<car_AI>();
            vehicleTypesArray.Add(enemies[i].GetComponent<VehicleType>());
            i++;
        }

        if (gameModeParameter)
        {
            flag_two_way = true;
        }

        tasksProgress = GameController.Instance.sceneController.tasksProgress;
    }

    public IEnumerator make_cars()
    {
        yield return null;

        if (player != null)
        {
            rand_gen_enemies = Random.Range(min_cars, max_cars);
            int i = 1;
            // The first car goes in lane 0 to 3, and each later car takes the next lane, wrapping
            // from 3 back to 0.
            int rand_lane = Random.Range(0, 4);
            while (i <= rand_gen_enemies)
            {
                int rand = 1;
                var taskCarFound = false;
                // On spawn counts 6, 12, 18 and so on, search for an uncompleted task whose type
                // matches an idle pool car. A task with no match draws a random index and moves to
                // the next task, so if no task matches, the last random draw is used.
                if (carSpawanFactor % 6 == 0) //for task vehicle
                {
                    for (int j = 0; j < tasksProgress.Count; j++)
                    {
                        for (int k = 0; k < vehicleTypesArray.Count; k++)
                        {
                            if (tasksProgress[j].isCompleted !=
                                true) //if any task default is not completed then we need to spawn vehicle required for it
                            {
                                if (tasksProgress[j].type == vehicleTypesArray[k].type &&
                                    !enemy_car_script[k].is_active) //check matching vehicle 
                                {
                                    //spawn the matched vehicle
                                    rand = k;
                                    taskCarFound = true;
                                    Debug.Log($"yahoooo {rand} car spawn {carSpawanFactor}");
                                    break; //break from the match loop
                                }
                            }
                        }

                        if (taskCarFound)
                            break;

                        rand = Random.Range(0, enemies.Length);
                    }
                }
                else
                {
                    rand = Random.Range(0, enemies.Length);
                }



                // The very first spawn overrides any earlier pick with a car for the first task,
                // which assumes tasksProgress has at least one entry.
                if (carSpawanFactor == 1) //first time spawn
                {
                    for (int k = 0; k < vehicleTypesArray.Count; k++)
                    {
                        if (tasksProgress[0].isCompleted !=
                            true) //if any task default is not completed then we need to spawn vehicle required for it
                        {
                            if (tasksProgress[0].type == vehicleTypesArray[k].type && !enemy_car_script[k].is_active)
                            {
                                rand = k;
                                break;
                            }
                        }
                    }
                }

                if (!enemy_car_script[rand].is_active)
                {
                    // For example, lane 2 gives x = 2 * 3.75 + 24.5 = 32, and the car is placed 38
                    // to 52 units behind the player on z.
                    enemies[rand].transform.position = new Vector3(rand_lane * 3.75f + 24.5f, 0.48f,
                        player.position.z - Random.Range(38f, 52f));
                    // With two-way traffic, cars in lanes 0 and 1 face the opposite way.
                    if (flag_two_way && rand_lane < 2)
                    {
                        enemies[rand].transform.eulerAngles = new Vector3(0, 180, 0);
                        enemy_car_script[rand].y_angle = 180;
                    }
                    else
                    {
                        enemy_car_script[rand].y_angle = 0;
                    }

                    enemy_car_script[rand].make_enable(rand_lane);
                }
                else
                {
                    // The chosen car is already in use, so undo the upcoming increment and wait a
                    // frame before retrying; the lane and spawn counter still advance.
                    i--;
                    yield return null;
                }

                rand_lane++;
                rand_lane %= 4;
                i++;
                carSpawanFactor++;
            }

            // These limits apply to later calls: above 28 every call spawns exactly two cars, and
            // above 14 it spawns one or two.
            if (manager.for_bridge > 28)
            {
                max_cars = 3;
                min_cars = 2;
            }
            else if (manager.for_bridge > 14)
            {
                max_cars = 3;
            }
        }
    }
}
