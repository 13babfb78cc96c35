/*
 * Plays one randomly chosen clip from audioClips on its AudioSource at start, then destroys its
 * own object once that clip's length has passed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SmackSoundScript : MonoBehaviour
{
    public AudioClip[] audioClips;
    private AudioSource _audioSource;

    AudioClip selectedClip;

    // Start is called before the first frame update
    void Start()
    {
        _audioSource = GetComponent<AudioSource>();

        // The integer Range excludes the upper bound; at least one clip is needed.
        selectedClip = audioClips[Random.Range(0, audioClips.Length)];
        _audioSource.clip = selectedClip;
        _audioSource.Play();
        Invoke("DestroyObject", selectedClip.length);
    }

    private void DestroyObject()
    {
        Destroy(this.gameObject);
    }


}
