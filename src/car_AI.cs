/*
 * Drives a reusable traffic car along its own forward axis and keeps the whole lifecycle in one
 * component. make_enable starts the car with a random speed and a lane number, and make_disable
 * puts it back at the position recorded in Start so it can be used again. Each active frame,
 * Update first moves the car, then handles the first state that applies, in this order: being
 * picked up, a pending destroy, being knocked, a lane change in progress, and normal driving. In
 * normal driving a forward raycast matches the speed of a car ahead, and random rolls may start a
 * lane change. PickCarAnim attaches the car to the player. FixedUpdate then slides it into place,
 * and pickedAnimWait recycles it 3 seconds later.
 */
using UnityEngine;

public class car_AI : MonoBehaviour {
    bool gameModeParameter;
    public bool cant_change_lane;
    [HideInInspector]
    public bool is_active = false;
    private Transform player;
    /// <summary>
    /// distance is the player's z minus the car's z, so a positive value means the player is ahead.
    /// last_speed keeps the spawn speed that free-road driving eases back to.
    /// </summary>
    private float distance, speed, last_speed;
    /// <summary>
    /// mine_lane_no sets the lane's x position as lane * 3.75 + 24.5. counter counts frames with
    /// something ahead and decides when a lane-change roll happens.
    /// </summary>
    private int mine_lane_no, counter;
    private bool flag_changing_lane = false;
    private float change_lane_pos_x;

    /// <summary>
    /// Counts frames with nothing ahead. Starting at 0 puts the first roll after 100 clear frames.
    /// </summary>
    private int free_road_counter = 0;
    /// <summary>
    /// While true, Update never starts a lane change.
    /// </summary>
    private bool change_restricted = false;
    /// <summary>
    /// Recorded in Start. make_disable moves the car back here.
    /// </summary>
    private Vector3 intial_pos;
    private bool collided = false;
    private BoxCollider collider;
    private bool flag_changing_left;
    private GameObject child;
    private MeshRenderer child_mesh;
    private float timer = 0;
    /// <summary>
    /// Set in Start to twice WaitTime, which is 0.4 s: the end of one hide-and-show blink cycle
    /// after a knock.
    /// </summary>
    private float ResetPoint;
    [HideInInspector]
    public float y_angle;
    private bool flag_destroy_animation = false;
    private Vector3 target;
    public Transform cam_explosion_pos;
    public int carType = 1;

    private bool carPicked = false;
    private Vector3 carPickOffset;

    private Transform parentTrans;
    private Animation anim;

    private float disable_distance = 30;
    /// <summary>
    /// Only bit 9 is set, so every raycast in this class sees only layer 9 colliders.
    /// </summary>
    private int layerMask = (1 << 9);


    // Start is called before the first frame update
    void Start()
    {
        // Start requires an object tagged Player to exist when it runs.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        parentTrans = gameObject.transform.parent;
        is_active = false;
        if (gameModeParameter)
        {
            change_restricted = true;
        }
        intial_pos = gameObject.transform.position;
        collider = gameObject.GetComponent<BoxCollider>();
        // Child 0 is the visible body: it tilts during lane changes and its renderer blinks after
        // a knock.
        child = gameObject.transform.GetChild(0).gameObject;
        child_mesh = (MeshRenderer)child.GetComponent("MeshRenderer");
        if (child_mesh == null)
        {
            child_mesh = child.GetComponentInChildren<MeshRenderer>();
        }
        ResetPoint = (WaitTime * 2);
        anim = gameObject.GetComponentInChildren<Animation>();
    }

    // Update is called once per frame
    float WaitTime = 0.2f;
    void Update()
    {
        if (is_active == false)
        { return; }

        
        // The car moves even when it is picked up, paused or knocked, because this runs before
        // every early return below.
        transform.Translate(0, 0, speed * Time.deltaTime);


        if (carPicked)
            return;
       

        if (player == null)
        {
            return;
        }
        distance = player.position.z - transform.position.z;
        
        if (distance > disable_distance)
        {
        }
        else if (distance < -60)
        {
            make_disable();
        }

        // try_animations sets this flag. The next active frame disables the car and sends its
        // stored position to any make_explosion method on the main camera;
        // play_audio.make_explosion takes such a position.
        if (flag_destroy_animation)
        {
            make_disable();
            Camera.main.SendMessage("make_explosion", target);
            return;
        }

        // While time is slowed or paused, everything below is skipped. Only the forward move above
        // still runs, scaled by Time.deltaTime.
        if (Time.timeScale < 1)
        {
            return;
        }
        // This is the knocked state set by give_me_path. With WaitTime at 0.2, the mesh is hidden
        // while timer is between 0 and 0.2 and shown from 0.2 to 0.4. timer then wraps to 0, so
        // the car blinks every 0.4 s.
        if (collided)
        {
            timer += Time.deltaTime;
            if (timer < WaitTime)
            {
                child_mesh.enabled = false;
            }
            if (timer > WaitTime)
            {
                child_mesh.enabled = true;
            }
            if (timer > ResetPoint)
            {
                timer = 0;
            }
            // Each frame speed closes 4% of its gap to 0.2. Below 3 the body turns kinematic, and
            // once the player is more than 10 units ahead the car is recycled.
            speed = Mathf.Lerp(speed, 0.2f, 0.04f);
            if (speed < 3)
            {
                rigidbody.isKinematic = true;
            }
            if (distance > 10)
            {
                make_disable();
            }
            return;
        }
        if (flag_changing_lane)
        {
            speed = Mathf.Lerp(speed, 15, 0.15f);
            if (transform.position.x != change_lane_pos_x)
            {

                if (flag_changing_left)
                {
                    child.transform.eulerAngles = new Vector3(transform.eulerAngles.y, -3, .1f);
                }
                else
                {
                    child.transform.eulerAngles = new Vector3(transform.eulerAngles.y, 3, .1f);
                }
                // The car steps 0.03 units per frame, not per second, so moving from lane 1 (x
                // 28.25) to lane 2 (x 32) takes 125 frames. MoveTowards lands exactly on the
                // target, so the else branch below ends the change.
                transform.position = new Vector3(Mathf.MoveTowards(transform.position.x, change_lane_pos_x, 3 * 0.01f), transform.position.y, transform.position.z);

            }
            else
            {
                flag_changing_lane = false;
                child.transform.eulerAngles = new Vector3(0, 0, 0);
            }

            
        }
        else
        {
            RaycastHit hit;
            if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out hit, 32,layerMask))
            {
                if ((hit.collider.CompareTag("AI_car")))
                {
                    // Mathf.Lerp clamps t to 1, so a t of 3.15 sets speed straight to the car
                    // ahead's speed minus 3.
                    speed = Mathf.Lerp(speed, (hit.collider.gameObject.GetComponent<car_AI>().speed - 3), 3.15f);
                }
                counter++;
                // A roll happens after 20 blocked frames, and counter then drops to -20, so the
                // next roll comes 40 frames later. Random.Range(1, 10) with ints gives 1 to 9, so
                // a roll tries a lane change 1 time in 9.
                if (counter >= 20 && change_restricted == false)
                {
                    counter = -20;
                    int change = Random.Range(1, 10);
                    if (change == 5 && cant_change_lane == false)
                    {
                        check_lane_change();
                    }
                    

                }
            }
            else
            {
                free_road_counter++;
                // On a clear road the odds are 1 in 59, since Random.Range(1, 60) gives 1 to 59.
                // Resetting to -40 spaces later rolls 140 clear frames apart.
                if (free_road_counter >= 100 && change_restricted == false)
                {
                    int change = Random.Range(1, 60);
                    free_road_counter = -40;
                    if (change == 30 && cant_change_lane == false)
                    {
                        check_lane_change();
                    }
                }
                speed = Mathf.Lerp(speed, last_speed, .15f);
            }
        }
    }

    //Called when diferent car is enabled
    public void make_enable(int lane_is)
    {
        // Picks a random speed from 15 to 20 and stores lane_is. Later lane changes compute their
        // target x from this lane number.
        rigidbody.isKinematic = false;
        is_active = true;
        speed = Random.Range(15f, 20f);
        last_speed = speed;
        mine_lane_no = lane_is;
    }

    public void make_disable()
    {
        // Resets the transform and every per-run flag so the next make_enable starts clean. It
        // uses collider, child and child_mesh, so Start must have run first.
        is_active = false;
        rigidbody.isKinematic = true;
        transform.eulerAngles = new Vector3(0, 0, 0);
        transform.position = intial_pos;
        child_mesh.enabled = true;
        collider.enabled = true;
        collided = false;
        flag_changing_lane = false;
        child.transform.eulerAngles = new Vector3(0, 0, 0);
        flag_destroy_animation = false;
       
    }

    public void check_lane_change()
    {
        RaycastHit hit;
        // Lanes 0 and 1 only try moving right, and every other lane only tries moving left. A
        // change needs three clear raycasts: 6.5 units sideways from the car, then 30 forward and
        // 20 back from the car's z in the target lane. Example: from lane 1, the checks are made
        // at x 32 and the new target is 2 * 3.75 + 24.5 = 32.
        if ((mine_lane_no == 0) || (mine_lane_no == 1))
        {
            if (!(Physics.Raycast(transform.position, transform.TransformDirection(Vector3.right), out hit, 6.5f,layerMask)))
            {
                if (!(Physics.Raycast(new Vector3(((mine_lane_no + 1) * 3.75f)+24.5f, transform.position.y, transform.position.z), transform.TransformDirection(Vector3.forward), out hit, 30,layerMask)))
                {
                    if (!(Physics.Raycast(new Vector3(((mine_lane_no + 1) * 3.75f)+24.5f, transform.position.y, transform.position.z), transform.TransformDirection(Vector3.back), out hit, 20,layerMask)))
                    {
                        flag_changing_lane = true;
                        mine_lane_no = mine_lane_no + 1;
                        change_lane_pos_x = mine_lane_no * 3.75f + 24.5f;
                        flag_changing_left = false;
                    }
                }


            }
        }
        else
        {
            if (!(Physics.Raycast(transform.position, transform.TransformDirection(Vector3.left), out hit, 6.5f,layerMask)))
            {
                if (!(Physics.Raycast(new Vector3(((mine_lane_no - 1) * 3.75f) +24.5f, transform.position.y, transform.position.z), transform.TransformDirection(Vector3.forward), out hit, 30,layerMask)))
                {
                    if (!(Physics.Raycast(new Vector3(((mine_lane_no - 1) * 3.75f) +24.5f, transform.position.y, transform.position.z), transform.TransformDirection(Vector3.back), out hit, 20,layerMask)))
                    {
                        flag_changing_lane = true;
                        mine_lane_no = mine_lane_no - 1;
                        change_lane_pos_x = mine_lane_no * 3.75f + 24.5f;
                        flag_changing_left = true;
                    }
                }


            }
        }

    }

    //Called when police car hits car
    public void give_me_path()
    {
        // lr is 0 or 1 and force is 3 to 6, because the int overload of Random.Range excludes its
        // maximum.
        int lr = Random.Range(0, 2);
        int force = Random.Range(3, 7);
        if (lr == 0)
        {
            rigidbody.AddForce(Vector3.right * force);
        }
        else
        {
            rigidbody.AddForce(Vector3.left * force);
        }

        // Turning off the collider stops further hits, and collided sends Update into the
        // blink-and-slow branch.
        collider.enabled = false;
        collided = true;
    }


    private void OnCollisionEnter(Collision col)
    {
        if (col.collider.CompareTag("AI_car"))
        {
            // Hitting another AI car recycles this one immediately.
            make_disable();
        }
    }

    //Called when some car wins and this car lost a race 
    public void RandomForce()
    {
        // Gives the same random sideways push as give_me_path, but leaves the collider on and
        // starts no blinking.
        int lr = Random.Range(0, 2);
        int force = Random.Range(3, 7);
        if (lr == 0)
        {
            rigidbody.AddForce(Vector3.right * force);
        }
        else
        {
            rigidbody.AddForce(Vector3.left * force);
        }
    }

    public void try_animations(Vector3 car_pos)
    {
        // Only sets the flag. The disable and the explosion message happen in the next Update
        // while the car is active.
        flag_destroy_animation = true;
        target = car_pos;
        collider.enabled = false;
    }

    public void PickCarAnim()
    {
        // Ignores a second pick, and any pick after game over or level clear.
        if (carPicked ||
            Singleton<GameController>.Instance.sceneController.isGameOver ||
            Singleton<GameController>.Instance.sceneController.islevelCleared)
        {
            Debug.Log(" car picked");
            return;
        }
        VehicleType type = this.gameObject.GetComponent<VehicleType>();
        speed = 0;
        carPicked = true;
        Debug.Log("vehicleType " + type.type);
        // Types 1 to 5 update the car count, and type 6 adds 20 to the level time. Type 7 clears
        // the pick and returns with speed already at 0. Any other value goes straight on to the
        // pickup.
        switch (type.type)
        {
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
                Singleton<GameController>.Instance.sceneController.updateCarCount(type.type);
                break;
            case 6:
                Singleton<GameController>.Instance.sceneController.addlevelTime(20);
                break;
            case 7:
                carPicked = false;
                return;
        }
        collider.enabled = false;
        collided = false;
        // Parenting the car to the player's child makes carPickOffset a local position that moves
        // with the player.
        this.gameObject.transform.parent = player.GetComponent<player_controls>().child.transform;
        this.gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
        carPickOffset = new Vector3(0.09397507f, -0.2643395f, -11.39767f);
        if (anim != null)
        {
            anim.Play("uplift");
        }
        // After 3 seconds, pickedAnimWait undoes the parenting and recycles the car.
        Invoke("pickedAnimWait", 3);
    }

    void pickedAnimWait()
    {

        carPicked = false;
        // Restores the parent recorded in Start before make_disable moves the car back to its
        // start position.
        transform.parent = parentTrans;
       
        if (anim != null)
        {
            anim.gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
            anim.gameObject.transform.localPosition = new Vector3(0, 0, 0);
        }
        make_disable();
    }
    void FixedUpdate()
    {
        if (carPicked)
        {
            // While the car is picked, it moves 0.02 units per physics step toward the pickup
            // offset.
            this.gameObject.transform.localPosition = Vector3.MoveTowards(this.gameObject.transform.localPosition, carPickOffset, 0.02f);
        }
    }

}
