/*
 * Runs one play session. On Start it resets the shared GlobalVariables state, keeps only the gun
 * and hand on the side GlobalVariables.gunRight picks, raises its start events and fades in from
 * black. Damage comes from HandleHit, HandleDOT, the debug flag, or a timer that runs while any
 * out-of-bounds collider is listed. TakingDamage turns health into a mask count and a partial fill
 * on the active gun display. Zero health or GameFinished ends the game once, swapping the
 * soundtrack clip, clearing enemies and raising the matching event. Level loads fade to black
 * before the new scene activates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{

    public float health = 300f;
    public float DOT = 5f;
    public bool gunPickedUp = false;
    public bool mnsPickedUp = false;
    public UnityEvent StartEvent;
    public GameObject LeftGun;
    public GameObject RightGun;
    public GameObject LeftHand;
    public GameObject RightHand;
    public GunDisplayScript GunDisplayLeft;
    public GunDisplayScript GunDisplayRight;
    public GunDisplayScript ActiveGunDisplay;
    public List<pickupCollider_Object> proximityItem_Left;
    public List<pickupCollider_Object> proximityItem_Right;
    public Animator hitFeedbackAnimator;

    public EnemyManager enemyManager;

    public Image ScreenOverlay;
    public AnimationCurve fadeCurve;

    public bool debug = false;
    bool gameEnded = false;
    public float debugDamage;

    public UnityEvent AdditionalStartEvents;

    public UnityEvent GameOverEvent;
    public UnityEvent GameFinishedEvent;

    public int projectilesFired;
    public int enemiesDestroyed;

    public bool OutOfBounds;
    public List<GameObject> OutOfBoundsColliders;
    float OutOfBoundsDamageTick = 0.5f;
    float OutOfBoundsDamageTimer;
    public GameObject OutOfBoundsOverlay;

    public AudioSource soundtrack;
    public AudioClip gameOverSound;
    public AudioClip finishedSound;
    bool fadeComplete;
    /// <summary>
    /// Each fade takes the next number from this counter, so a fade can tell when a newer one has
    /// started.
    /// </summary>
    int fadeCount;
    // Start is called before the first frame update
    void Start()
    {
        if(AdditionalStartEvents != null)
            AdditionalStartEvents.Invoke();
        GlobalVariables.score = 0;
        GlobalVariables.gamePaused = false;
        GlobalVariables.laserOverButton = false;
        // The hand choice runs only when both guns are assigned; otherwise ActiveGunDisplay keeps
        // its Inspector value.
        if(LeftGun != null && RightGun != null)
        {
            if(GlobalVariables.gunRight == true)
            {
                LeftGun.SetActive(false);
                LeftHand.SetActive(false);
                ActiveGunDisplay = GunDisplayRight;
            }
            else
            {
                RightGun.SetActive(false);
                RightHand.SetActive(false);
                ActiveGunDisplay = GunDisplayLeft;
            }
        }
        StartEvent.Invoke();
        FadeIn();
    }

    public void PickupWithLeft()
    {
        // Only index 0 of the list is used, even when several items are in reach.
        if(proximityItem_Left.Count > 0)
        {
            proximityItem_Left[0].InteractionEventLeft.Invoke();
        }
    }
    public void PickupWithRight()
    {
        if(proximityItem_Right.Count > 0)
        {
            proximityItem_Right[0].InteractionEventRight.Invoke();
        }
    }

    public void LoadLevel(string LevelName)
    {
        StartCoroutine(LoadingRoutine(LevelName));   
    }

    // Update is called once per frame
    void Update()
    {
        if(debug == true)
        {
            debug = false;
            TakingDamage(debugDamage);
        }
        // The overlay changes only when the list goes from empty to non-empty or back, not on
        // every frame.
        if(OutOfBoundsColliders.Count > 0 && OutOfBounds == false)
        {
            OutOfBounds = true;
            OutOfBoundsOverlay.SetActive(true);
        }
        if(OutOfBoundsColliders.Count == 0 && OutOfBounds == true)
        {
            OutOfBounds = false;
            OutOfBoundsOverlay.SetActive(false);
        }
        if(OutOfBounds == true)
        {
            // With a 0.5 s tick and DOT of 5, staying out of bounds costs about 10 health per
            // second. The timer is not cleared on returning, so leftover time carries into the
            // next stay.
            OutOfBoundsDamageTimer += Time.deltaTime;
            if(OutOfBoundsDamageTimer > OutOfBoundsDamageTick)
            {
                OutOfBoundsDamageTimer = 0f;
                HandleDOT();
            }
        }
    }

    IEnumerator LoadingRoutine(string LevelName)
    {
        Debug.Log("start");
        AsyncOperation loadAsync = SceneManager.LoadSceneAsync(LevelName);
        // The new scene is held back until the fade to black has finished.
        loadAsync.allowSceneActivation = false;
        fadeComplete = false;
        StartCoroutine(fadeScreenRoutine(0f, 1f));
        // Unity doesn't report isDone until activation is allowed, so this waits for both the fade
        // and the load.
        while(!fadeComplete || !loadAsync.isDone)
        {
            loadAsync.allowSceneActivation = fadeComplete;
            yield return null;
        }
        yield return null;
    }

    IEnumerator fadeScreenRoutine(float start, float target)
    {
        float duration = 1.2f;
        float journey = 0f;
        Color tempColor = ScreenOverlay.color;
        tempColor.a = start;

        // A newer fade takes over the overlay and fadeComplete; this one then stops.
        int fade = ++fadeCount;
        fadeComplete = false;
        while(journey <= duration)
        {
            // A superseded fade quits without setting fadeComplete; only the newest fade sets it.
            if(fade != fadeCount) yield break;
            journey = journey + Time.deltaTime;
            // The clamp makes the last frame evaluate the curve at exactly 1, landing on the
            // target alpha.
            float percent = Mathf.Clamp01(journey / duration);
            float newCurveValue = fadeCurve.Evaluate(percent);
            tempColor.a = Mathf.Lerp(start, target, newCurveValue);
            ScreenOverlay.color = tempColor;
            Debug.Log(tempColor.a);
            yield return null;
        }
        fadeComplete = true;
    }

    public void FadeIn()
    {
        StartCoroutine(fadeScreenRoutine(1f, 0f));
    }
    public void FadeOut()
    {
        StartCoroutine(fadeScreenRoutine(0f, 1f));
    }

    public void HandleHit()
    {
        hitFeedbackAnimator.SetTrigger("hit");
        TakingDamage(100f);
    }

    public void HandleDOT()
    {
        hitFeedbackAnimator.SetTrigger("hit");
        Debug.Log("DOT");
        TakingDamage(DOT);
    }

    public void TakingDamage(float damage)
    {
        // After a game over or finish, further damage is ignored.
        if(gameEnded == true)
        {
            return;
        }
        float oldHealth =  health;
        // Each 100 health is one mask. A 5 damage tick from 200 gives ceil(1.95)=2 masks and a
        // state of 0.95. A 100 hit from 250 drops the count from 3 to 2 and sets the state to 1, a
        // full mask.
        float oldMasks = Mathf.Ceil(oldHealth / 100);
        health -= damage;
        float newMasks = Mathf.Ceil(health / 100);
        ActiveGunDisplay.activeMasks = (int)newMasks;
        if(newMasks < oldMasks)
        {
            ActiveGunDisplay.activeMaskState = 1;
        }
        else
        {
            ActiveGunDisplay.activeMaskState = (health - (100)*(newMasks-1)) / 100;
        }

        if(health <= 0)
        {
            // The clamp comes after the display values are set, so health -50 gives ceil(-0.5),
            // which is zero masks.
            health = 0;
            gameEnded = true;
            soundtrack.clip = gameOverSound;
            soundtrack.Play();
            enemyManager.DestroyAllEnemies();
            GameOverEvent.Invoke();
        }
        ActiveGunDisplay.UpdateUI();
    }

    public void IncreaseScore(int points)
    {
        // The score is static and outlives scene loads until the next Start resets it.
        GlobalVariables.score += points;
        ActiveGunDisplay.UpdateScore();
    }

    public void GameFinished()
    {
        // Finishing after a game over, or finishing twice, does nothing.
        if(gameEnded == false)
        {
            gameEnded = true;
            soundtrack.clip = finishedSound;
            soundtrack.Play();
            enemyManager.DestroyAllEnemies();
            GameFinishedEvent.Invoke();
        }
    }
}
