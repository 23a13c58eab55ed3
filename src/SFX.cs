/*
 * Names for indices into SoundManager.audioClips. The other scripts pass their indices as plain
 * numbers (0-2, 10, 12, 16-31); UI_CLICK takes 3, the lowest index none of them uses.
 */
public static class SFX
{
    public const int UI_CLICK = 3;
}
