using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the level's tasks and time. Lifted cars count toward the tasks, and the level is cleared
/// when all are completed; the game is over when the time runs out.
/// </summary>
public class SceneController : MonoBehaviour
{
    public List<Task> tasksProgress;
    public float levelTime = 60;
    [HideInInspector]
    public bool isGameOver, islevelCleared;

    void Update()
    {
        if (isGameOver || islevelCleared)
        { return; }
        levelTime -= Time.deltaTime;
        if (levelTime <= 0)
        {
            levelTime = 0;
            isGameOver = true;
        }
    }

    // A lifted car counts toward the first unfinished task of its type.
    public void updateCarCount(int type)
    {
        Task task = tasksProgress.Find(t => t.type == type && !t.isCompleted);
        if (task == null)
        { return; }
        task.carsLifted++;
        task.isCompleted = task.carsLifted >= task.carsNeeded;
        islevelCleared = tasksProgress.TrueForAll(t => t.isCompleted);
    }

    public void addlevelTime(float seconds)
    {
        levelTime += seconds;
    }
}
