/*
 * On Start, adds an accuracy bonus to GlobalVariables.score and shows the total. When the total
 * beats the highscore stored in PlayerPrefs, it saves the new value and reveals HighscoreObj.
 */
using UnityEngine;
using TMPro;

public class SetScore : MonoBehaviour
{
    public TextMeshPro mainText;
    public TextMeshPro scoreText;
    public GameManager gameManager;
    public GameObject HighscoreObj;


    public int AccuracyBonus = 1000;
    void Start()
    {
        gameManager = GameObject.FindObjectOfType<GameManager>();

        int hits = gameManager.enemiesDestroyed;
        int shots = gameManager.projectilesFired;
        // With no shots, accuracy is 0 to avoid dividing by zero; e.g. 15 hits from 20 shots gives
        // 0.75, and floor(1000 * 0.75) adds 750 points.
        float accuracy = shots > 0 ? (float)hits / shots : 0f;
        int accuracyInPoints = (int)Mathf.Floor(AccuracyBonus * accuracy);

        GlobalVariables.score += accuracyInPoints;

        int highscore = PlayerPrefs.GetInt("highscore", 0);
        scoreText.text = GlobalVariables.score.ToString("00000000");

        if (GlobalVariables.score > highscore)
        {
            PlayerPrefs.SetInt("highscore", GlobalVariables.score);
            HighscoreObj.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
