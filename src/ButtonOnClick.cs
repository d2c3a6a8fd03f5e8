/*
 * Plays the SoundManager click sound each time this object's Button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonOnClick : MonoBehaviour
{
    void Awake()
    {
        this.GetComponent<Button>().onClick.AddListener(() =>
        {
            GameObject.Find("SoundManager").GetComponent<SoundManager>().OnClick();
        });
    }

}
