/*
 * On the first hit, spawns the smack sound object and starts loading the kungFU scene
 * asynchronously; the idle flag blocks repeat hits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartGuyScript : MonoBehaviour
{
    public GameObject SmackSoundPrefab;
    public Transform SmackSoundPosition;

    public bool idle = true;
   

    public void Hit()
    {
        if(idle == true)
        {
            idle = false;

            Debug.Log("Start");

            Instantiate(SmackSoundPrefab, SmackSoundPosition.position, Quaternion.identity);
            SceneManager.LoadSceneAsync("kungFU");
        }
    }
}
