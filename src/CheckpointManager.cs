/*
 * Keeps a capped, ordered list of checkpoint IDs in PlayerPrefs, stored as one comma-joined string
 * with the newest ID last.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheckpointManager : MonoBehaviour
{
    private List<string> checkpointIDs = new List<string>();
    private const int MaxCheckpoints = 20;

    void Start()
    {
        LoadCheckpointIDs();
    }

    public void RegisterCheckpoint(string checkpointID)
    {
        // Duplicates are ignored and do not move an existing ID to the end.
        if (!checkpointIDs.Contains(checkpointID))
        {
            // At 20 IDs the oldest is evicted and its own PlayerPrefs key is deleted, so a 21st
            // registration drops the first.
            if (checkpointIDs.Count >= MaxCheckpoints)
            {
                PlayerPrefs.DeleteKey(checkpointIDs[0]);
                checkpointIDs.RemoveAt(0);
            }

            checkpointIDs.Add(checkpointID);
            string joinedIDs = string.Join(",", checkpointIDs);
            PlayerPrefs.SetString("CheckpointList", joinedIDs);
            PlayerPrefs.Save();
        }
    }

    private void LoadCheckpointIDs()
    {
        string joinedIDs = PlayerPrefs.GetString("CheckpointList", string.Empty);
        if (!string.IsNullOrEmpty(joinedIDs))
        {
            checkpointIDs = new List<string>(joinedIDs.Split(','));
        }
    }

    public string GetLatestCheckpoint()
    {
        // Reloads first, so the result reflects what is currently saved. Returns null when nothing
        // is stored.
        LoadCheckpointIDs();
        return checkpointIDs.Count > 0 ? checkpointIDs[checkpointIDs.Count - 1] : null;
    }
}
