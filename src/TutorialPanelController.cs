/*
 * Shows tutorialPanel while a collider tagged Player is inside this trigger, and hides it again
 * when that collider leaves.
 */
using UnityEngine;

public class TutorialPanelController : MonoBehaviour
{
    public GameObject tutorialPanel;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            tutorialPanel.SetActive(true);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            tutorialPanel.SetActive(false);
        }
    }
}
