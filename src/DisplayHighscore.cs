/*
 * Shows the highscore saved in PlayerPrefs on this object's TextMeshPro, padded to eight digits,
 * or zeros when none is stored.
 */
using UnityEngine;
using TMPro;

public class DisplayHighscore : MonoBehaviour
{
    private TextMeshPro textElem;

    void Start()
    {
        textElem = GetComponent<TextMeshPro>();
        int highscore = PlayerPrefs.GetInt("highscore", 0);
        textElem.text = highscore.ToString("00000000");
    }
}
