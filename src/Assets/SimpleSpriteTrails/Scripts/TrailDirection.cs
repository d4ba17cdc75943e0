/*
 * Defines four named directions as enum values: left, right, up and down.
 */
using UnityEngine;

namespace Assets.SimpleSpriteTrails.Scripts
{
    public enum TrailDirection
    {
        Left,
        Right,
        Up,
        Down
    }
}
