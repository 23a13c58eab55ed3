/*
 * Writes the player position and checkpoint as six PlayerPrefs floats, one key per axis, the
 * holding and lifting state as ints (1 or 0), plus a tag and an object name as strings.
 */
using UnityEngine;

public class SaveManager : MonoBehaviour
{
    public void Save(Vector3 position, Vector3 checkPoint, bool isHoldingObject, bool isLifting, string tag, string nameObject)
    {
        // Save the position
        PlayerPrefs.SetFloat("Position_X", position.x);
        PlayerPrefs.SetFloat("Position_Y", position.y);
        PlayerPrefs.SetFloat("Position_Z", position.z);

        // Save the checkpoint
        PlayerPrefs.SetFloat("Checkpoint_X", checkPoint.x);
        PlayerPrefs.SetFloat("Checkpoint_Y", checkPoint.y);
        PlayerPrefs.SetFloat("Checkpoint_Z", checkPoint.z);

        PlayerPrefs.SetInt("IsHolding", isHoldingObject ? 1 : 0);
        PlayerPrefs.SetInt("IsLifting", isLifting ? 1 : 0);

        PlayerPrefs.SetString("TagObject", tag);
        PlayerPrefs.SetString("NameObject", nameObject);
    }

    public void ResetSave()
    {
        // Clears every PlayerPrefs key, not only the ones Save writes.
        PlayerPrefs.DeleteAll();
    }

}
