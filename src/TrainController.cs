/*
 * Drives a three-car train toward points pressed on a floor collider. While the mouse button is
 * held, a raycast onto the floor moves the target marker. Update then steers the lead car toward
 * the marker at a fixed speed until it is close enough, damping the angular velocity of the two
 * trailing rigidbodies each frame. A train sound plays at random intervals while enabled.
 * Disabling stops the sounds and puts all cars back where Awake found them.
 */
using UnityEngine;

public class TrainController : MonoBehaviour {

    [SerializeField]private Collider floor;
    [SerializeField]private Transform targetObject;
    [Space(10)]
    [SerializeField] private Transform train1;
    [SerializeField] private Transform train2;
    [SerializeField] private Transform train3;
    [Space(10)]
    [SerializeField] private AudioSource trainMovementLoop;
    [SerializeField] private AudioSource trainSound;

    public float movementSpeed = 50f;
    public float rotationSpeed = 10f;

    [SerializeField]
    private float trainCarAngularMovementDampen = 0.3f;

    private Quaternion originalRotTrain1;
    private Quaternion originalRotTrain2;
    private Quaternion originalRotTrain3;

    private Vector3 originalPosTrain1;
    private Vector3 originalPosTrain2;
    private Vector3 originalPosTrain3;

    private Ray ray;
    private RaycastHit hit;
    private bool isMoving;

    [SerializeField]
    private float minDistToTarget;
    private float currDist;
    private float soundTimer;

    private Rigidbody train2Rigid;
    private Rigidbody train3Rigid;

    // Use this for initialization
    void Awake () {
        train2Rigid = train2.GetComponent<Rigidbody>();
        train3Rigid = train3.GetComponent<Rigidbody>();


        originalPosTrain1 = train1.position;
        originalPosTrain2 = train2.position;
        originalPosTrain3 = train3.position;

        originalRotTrain1 = train1.rotation;
        originalRotTrain2 = train2.rotation;
        originalRotTrain3 = train3.rotation;
    }
	
	// Update is called once per frame
	void Update () {
        

        if (Input.GetMouseButton(0))
        {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit))
            {
                Debug.DrawLine(ray.origin, hit.point);
                if(hit.collider == floor )
                {
                    // The marker keeps its own height and takes only the hit's x and z.
                    targetObject.position = new Vector3(hit.point.x, targetObject.position.y, hit.point.z);
                    isMoving = true;
                }
                
            }
        }

        if (isMoving)
        {
            // Distance is measured before this frame's move, so the stop check uses last frame's
            // position.
            currDist = Vector3.Distance(train1.position, targetObject.position);
            train1.position += train1.forward * movementSpeed * Time.deltaTime;
            Vector3 direction = targetObject.position - train1.position;
            // The lead car keeps moving forward and turns at most rotationSpeed times deltaTime
            // radians per frame toward the target, so it curves in rather than snapping.
            train1.rotation = Quaternion.LookRotation(Vector3.RotateTowards(train1.forward, direction, rotationSpeed * Time.deltaTime, .5f));

            if (currDist <  minDistToTarget)
            {

                train3Rigid.angularVelocity = train2Rigid.angularVelocity = Vector3.zero;
                isMoving = false;
            }
            // With damping of 0.3, a trailing car's angular velocity of 2 drops to 0.6, then to
            // 0.18 the next frame.
            train2Rigid.angularVelocity *= trainCarAngularMovementDampen;
            train3Rigid.angularVelocity *= trainCarAngularMovementDampen;
        }

        soundTimer -= Time.deltaTime;
        if(soundTimer <= 0)
        {
            Debug.Log("Sound Playing");
            trainSound.Play();
            // Each play schedules the next one 10 to 30 seconds later.
            soundTimer = Random.Range(10f, 30f);
        }
        
    }

    void OnEnable()
    {
        soundTimer = Random.Range(10f, 30f);
        trainMovementLoop.Play();
    }

    void OnDisable()
    {
        trainMovementLoop.Stop();
        trainSound.Stop();
        isMoving = false;
        ResetTrains();
        // Moving the marker onto the reset lead car leaves nothing to chase when the object is
        // re-enabled.
        targetObject.position = train1.position;
        currDist = 0f;
    }

    void ResetTrains()
    {
        train1.position = originalPosTrain1;
        train2.position = originalPosTrain2;
        train3.position = originalPosTrain3;

        train1.rotation = originalRotTrain1;
        train2.rotation = originalRotTrain2;
        train3.rotation = originalRotTrain3;
    }
}
