/*
 * Keeps its game object alive across scene loads once Start runs.
 */
using UnityEngine;

public class DonotDestroyObject : MonoBehaviour
{
    private void Start()
    {
        DontDestroyOnLoad(this.gameObject);
    }
}
