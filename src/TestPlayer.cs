/*
 * Defines a MonoBehaviour whose Start and Update bodies are empty, so attaching it changes
 * nothing.
 */
using UnityEngine;

public class TestPlayer : MonoBehaviour
{

    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
