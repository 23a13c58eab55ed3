/*
 * Holds an order and a priority number for a location; it has no behavior of its own.
 */
using UnityEngine;

public class NavigationLocation : MonoBehaviour
{
    public int order;
    public int priority;
}
