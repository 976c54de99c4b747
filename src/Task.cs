/// <summary>
/// One level task: lift carsNeeded cars of the vehicle type.
/// </summary>
[System.Serializable]
public class Task
{
    public int type;
    public int carsNeeded = 1;
    public int carsLifted;
    public bool isCompleted;
}
