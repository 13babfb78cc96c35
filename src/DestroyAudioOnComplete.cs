using UnityEngine;

/// <summary>
/// Destroys this object once its AudioSource clip has played through.
/// </summary>
public class DestroyAudioOnComplete : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Needs an AudioSource with a clip; the delay is the clip length in seconds.
        Destroy(gameObject, GetComponent<AudioSource>().clip.length);
    }
}
