/*
 * Animates a die roll: ThrowDice draws a value from 1 to 6 and sends the die up to a point 1.5
 * units above its resting height, where it spins randomly until StopThrowDice sets a final
 * rotation for that value and lets the die sink back. Each LateUpdate moves both target points to
 * boardTransform's x and z, so the die follows the board while keeping the heights taken in Start.
 * Callers read throwDice to know whether a roll is in progress and diceRotates to know whether the
 * die has reached the top and is spinning.
 */
using UnityEngine;
using Photon.Pun;
public class Dice : MonoBehaviourPunCallbacks
{
    public int outcome { get; set; }
    public bool throwDice { get; private set; }
    public bool diceRotates { get; private set; }

    private float moveSpeed;
    private Vector3 originPos;
    private Vector3 throwDicePos;
    private Vector3 rotation;
    private Vector3 endRotation;

    public Transform boardTransform;

    void Start()
    {
        moveSpeed = 3f;

        // Heights are fixed here once; LateUpdate only overwrites x and z, so the die always rests
        // at its starting height and rises exactly 1.5 above it.
        originPos = new Vector3(0, transform.position.y, 0);
        throwDicePos = new Vector3(0, transform.position.y + 1.5f, 0);
    }

    void LateUpdate() {

        // update target position
        originPos = new Vector3(boardTransform.position.x, originPos.y, boardTransform.position.z);
        throwDicePos = new Vector3(boardTransform.position.x, throwDicePos.y, boardTransform.position.z);

        float step;

        if (throwDice)
        {
            // At 3 units per second the 1.5-unit climb takes about 0.5 s.
            step = moveSpeed * Time.deltaTime;
            transform.position = Vector3.MoveTowards(transform.position, throwDicePos, step);

            if (Vector3.Distance(transform.position, throwDicePos) < 0.001f)
            {
                // rotate dice
                rotation = new Vector3(Random.Range(5, 15), Random.Range(5, 15), Random.Range(5, 15));
                // Integer Random.Range gives 5 to 14 per axis, redrawn every frame; scaled by
                // deltaTime and 50 that is 250 to 700 degrees per second, e.g. 10 at 60 fps turns
                // about 8.3 degrees a frame.
                transform.Rotate(rotation * Time.deltaTime * 50);
                diceRotates = true;
            }
            else
            {
                diceRotates = false;
            }
        }
        else
        {
            // The snap to endRotation happens every frame while the die returns, so it shows the
            // final pose during the whole descent.
            diceRotates = false;
            // rotate to correct outPut
            transform.rotation = Quaternion.Euler(endRotation);
            step = moveSpeed * Time.deltaTime;
            transform.position = Vector3.MoveTowards(transform.position, originPos, step);
        }
    }

    public void ThrowDice()
    {
        GameObject.Find("SoundManager").GetComponent<SoundManager>().InvokePlayThrowingDiceSound();
        throwDice = true;
        // The integer overload excludes the upper bound, so outcome is 1 to 6.
        outcome = Random.Range(1, 7);
    }

    public void StopThrowDice()
    {
        GameObject.Find("SoundManager").GetComponent<SoundManager>().PlayThrowDiceSound();
        throwDice = false;
        // Each value gets a fixed x and z tilt plus a random yaw of 0 to 359; an outcome outside 1
        // to 6, such as 0 before any throw, matches no case and keeps the previous endRotation.
        switch (outcome)
        {
            case 1:
                endRotation = new Vector3(90, Random.Range(0, 360), 0);
                break;
            case 2:
                endRotation = new Vector3(0, Random.Range(0, 360), 0);
                break;
            case 3:
                endRotation = new Vector3(180, Random.Range(0, 360), 90);
                break;
            case 4:
                endRotation = new Vector3(0, Random.Range(0, 360), 90);
                break;
            case 5:
                endRotation = new Vector3(180, Random.Range(0, 360), 0);
                break;
            case 6:
                endRotation = new Vector3(-90, Random.Range(0, 360), 0);
                break;
        }
    }
}
