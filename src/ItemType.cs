/*
 * What the player may do with a box: Lift it over the head (E), take Control of it by grabbing and
 * pushing (F), or None, which allows both.
 */
public enum ItemType
{
    None,
    Lift,
    Control
}
