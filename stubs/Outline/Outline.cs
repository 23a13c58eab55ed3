// Stand-in for the asset-store outline effect: its settings only, nothing is drawn.
using UnityEngine;

public class Outline : MonoBehaviour
{
    public enum Mode
    {
        OutlineAll,
        OutlineVisible
    }

    public Mode OutlineMode { get; set; } = Mode.OutlineAll;
    public Color OutlineColor { get; set; } = Color.white;
    public float OutlineWidth { get; set; } = 2f;
}
