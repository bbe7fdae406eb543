/*
 * Names the two sets of doors, left and right, with left fixed at zero.
 */
using UnityEngine;

public enum Door
{
    LEFT_DOORS = 0,
    RIGHT_DOORS
}
