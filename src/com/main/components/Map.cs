/*
 * Marks the instantiated map object so MapController can hold and destroy it.
 */
using UnityEngine;

namespace com.main.components
{
    public class Map : ThunderComponent
    {
    }
}
