/*
 * Drives one game piece: it is bound to a start field, is handed a next field from outside, and
 * when clicked during its owner's turn moves there and reports the move to GameManager.
 * FixedUpdate animates the piece toward currentFieldTransform, lifting it to a height of 5.2 and
 * carrying it over the board when a raycast found something between the piece and its target. Both
 * move methods store time estimates that callers read through the getters. Destroy hides the piece
 * for one second and then puts it back on its start field. Outside the Menu scene it finds
 * GameManager, Dice and SoundManager by object name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Photon.Pun;

public class Figure : MonoBehaviour
{
    public float timeToMove { get; private set; }
    public float timeToMoveUp { get; private set; }
    /// <summary>
    /// Counts fields travelled since leaving start: the move off the start field keeps it at 0, and
    /// each later click move adds the dice outcome.
    /// </summary>
    public int positionInFieldOrder { get; private set; }
    public int playerNumber { get; set; }
    public int figureNumber { get; set; }

    private Transform currentFieldTransform;
    private Transform nextFieldTransform;
    private Transform startFieldTransform;

    public bool clickable;
    /// <summary>
    /// True until the first click move off the start field, and set again by ActivateFigure.
    /// </summary>
    private bool figureIsAtStartPosition = true;

    private float moveSpeed = 2f;
    private float jumpMoveSpeed = 3f;

    private bool playedSetFigureSound;

    private GameManager gameManager;
    private Dice diceScript;
    private SoundManager soundManager;


    private Vector3 jumpVector;
    private Vector3 moveVector;
    /// <summary>
    /// Set by the raycast in either move method and cleared in FixedUpdate once the piece is above
    /// its target.
    /// </summary>
    private bool otherFigureInLane;


    private void Awake()
    {
        // In the Menu scene these references stay null; FixedUpdate repeats the same scene check
        // before using them.
        if (SceneManager.GetActiveScene().name != "Menu")
        {
            gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
            diceScript = GameObject.Find("Dice").GetComponent<Dice>();
            soundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();
        }
    }
    private void FixedUpdate()
    {
        if (SceneManager.GetActiveScene().name != "Menu")
        {
            // Nothing moves until a start or target field has been assigned.
            if (currentFieldTransform != null)
            {
                // jumpVector is rebuilt each step from the piece's own x and z, so the first
                // branch lifts it straight up; once at 5.2 it is within 0.01 of jumpVector, the
                // second branch carries it level to above the field, and the else branch then
                // clears the flag and lowers it onto the field. With no blocker the else branch
                // runs at once and moves straight there at jumpMoveSpeed.
                jumpVector = new Vector3(transform.position.x, 5.2f, transform.position.z);
                moveVector = new Vector3(currentFieldTransform.position.x, 5.2f, currentFieldTransform.position.z);
                if (otherFigureInLane && Vector3.Distance(transform.position, jumpVector) > 0.01f)
                {
                    //move up
                    transform.position = Vector3.MoveTowards(transform.position, jumpVector, Time.fixedDeltaTime * jumpMoveSpeed);
                }
                else if (otherFigureInLane && Vector3.Distance(transform.position, moveVector) > 0.01f)
                {
                    //move forward
                    transform.position = Vector3.MoveTowards(transform.position, moveVector, Time.fixedDeltaTime * moveSpeed);
                }
                else
                {
                    //move down
                    otherFigureInLane = false;
                    transform.position = Vector3.MoveTowards(transform.position, currentFieldTransform.position, Time.fixedDeltaTime * jumpMoveSpeed);
                }
                // The flag makes the landing sound play once per move; both move methods reset it.
                if (Vector3.Distance(transform.position, currentFieldTransform.position) < 0.01f && !playedSetFigureSound)
                {
                    soundManager.PlaySetFigureSound();
                    playedSetFigureSound = true;
                }

            }
        }
    }

    public void SetFigureInfo(int playerNumber, int figureNumber)
    {
        this.figureNumber = figureNumber;
        this.playerNumber = playerNumber;
    }
    /// <summary>
    /// The start field is also the first target, so FixedUpdate pulls the piece onto it.
    /// </summary>
    public void SetStartFieldTransform(Transform currentFieldTransform)
    {
        this.currentFieldTransform = currentFieldTransform;
        startFieldTransform = currentFieldTransform;
    }
    public void SetNextFieldTransform(Transform nextFieldTransform)
    {
        this.nextFieldTransform = nextFieldTransform;
    }

    private void OnMouseOver()
    {
        // The left button must go down this frame while the pointer is over the collider, the
        // piece must be clickable and belong to the player whose turn it is, and the die must not
        // be mid-throw.
        if (clickable && Input.GetMouseButtonDown(0) && playerNumber == gameManager.playersTurn && !diceScript.throwDice)
        {
            // go to next fieldTransform
            MoveToNewField();
            // Called after MoveToNewField so GameManager receives the new field rather than the
            // old one.
            gameManager.FigureMovedEvent(playerNumber,figureNumber, currentFieldTransform);

            // destroy all NextFieldLineRenderers
            GameObject[] lineRendererGameObjects = GameObject.FindGameObjectsWithTag("NextFieldLineRenderer");
            foreach (GameObject go in lineRendererGameObjects)
            {
                Destroy(go);
            }

            // destroy all FieldMarks
            GameObject[] fieldMarkGameObjects = GameObject.FindGameObjectsWithTag("FieldMark");
            foreach (GameObject go in fieldMarkGameObjects)
            {
                Destroy(go);
            }
        }
    }

    void MoveToNewField()
    {
        RaycastHit hit;
        // The ray goes from the piece toward the next field and stops at that field's distance, so
        // any collider on that segment sets otherFigureInLane; nextFieldTransform must already be
        // set.
        if (Physics.Raycast(transform.position, nextFieldTransform.position - transform.position, out hit, Vector3.Distance(transform.position, nextFieldTransform.position)))
        {
            // another figure in front
            otherFigureInLane = true;
        }
        else
        {
            // no figure in front
            otherFigureInLane = false;
        }

        // move next location
        currentFieldTransform = nextFieldTransform;

        // Example: leaving start keeps the count at 0, then rolls of 4 and 3 make it 4 and 7.
        if (!figureIsAtStartPosition)
        {
            positionInFieldOrder += diceScript.outcome;
        }
        else
        {
            figureIsAtStartPosition = false;
        }

        // play set figure sound when figure is on field
        playedSetFigureSound = false;

        // Straight-line distance at moveSpeed 2, e.g. 4 units gives 2 s.
        timeToMove = Vector3.Distance(transform.position, currentFieldTransform.position) / moveSpeed;

        if (otherFigureInLane)
        {
            // jumpVector holds the piece's x and z at height 5.2 from the last FixedUpdate, so
            // this is about the climb time at speed 3, e.g. from height 0.2 it is 5 / 3 ≈ 1.67 s.
            timeToMoveUp = Vector3.Distance(transform.position, jumpVector) / jumpMoveSpeed;
        }
        else
        {
            timeToMoveUp = 0;
        }

    }
    public float GetTimeNeededToMove()
    {
        // Counts the climb and the descent, e.g. 2 + 2 × 1.67 ≈ 5.33 s; with no blocker it is just
        // timeToMove.
        return timeToMove + 2*timeToMoveUp;
    }
    
    public float GetTimeNeededToMoveOverTransform()
    {
        // Counts a single climb, e.g. 2 + 1.67 ≈ 3.67 s.
        return timeToMove + timeToMoveUp;
    }
    /// <summary>
    /// Returns the field the piece stands on or is heading to, not the piece's own transform.
    /// </summary>
    public Transform GetFigureTransform()
    {
        return currentFieldTransform;
    }

    /// <summary>
    /// Same raycast and timing as MoveToNewField, but leaves positionInFieldOrder and the start
    /// flag unchanged.
    /// </summary>
    public void MoveToFieldTransform(Transform nextFieldTransform)
    {
        this.nextFieldTransform = nextFieldTransform;
        // The start field is filled lazily from GameManager's table indexed by playerNumber and
        // figureNumber, so SetFigureInfo must run first.
        if(startFieldTransform == null)
        {
            startFieldTransform = gameManager.startFieldTransform[playerNumber, figureNumber];
        }
        RaycastHit hit;
        if (Physics.Raycast(transform.position, nextFieldTransform.position - transform.position, out hit, Vector3.Distance(transform.position, nextFieldTransform.position)))
        {
            // another figure in front
            otherFigureInLane = true;
        }
        else
        {
            // no figure in front
            otherFigureInLane = false;
        }

        // move next location
        currentFieldTransform = nextFieldTransform;


        // move
        timeToMove = Vector3.Distance(transform.position, currentFieldTransform.position) / moveSpeed;
        if (otherFigureInLane)
        {
            timeToMoveUp = Vector3.Distance(transform.position, jumpVector) / jumpMoveSpeed;
        }
        else
        {
            timeToMoveUp = 0;
        }
        playedSetFigureSound = false;
    }

    /// <summary>
    /// Hides the piece rather than removing it and schedules ActivateFigure by name after one
    /// second.
    /// </summary>
    public void Destroy()
    {
        // deactivate figure
        gameObject.SetActive(false);

        // activate again after 1 second
        Invoke("ActivateFigure", 1);
    }
    
    
    /// <summary>
    /// Puts the piece straight back on its start field without animation; startFieldTransform must
    /// be set by then, and the next click move again leaves positionInFieldOrder at 0.
    /// </summary>
    void ActivateFigure()
    {
        gameObject.SetActive(true);
        figureIsAtStartPosition = true;
        positionInFieldOrder = 0;
        transform.position = startFieldTransform.position;
        currentFieldTransform = startFieldTransform;
    }
}
