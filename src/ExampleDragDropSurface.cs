/*
 * Holds only a public rotatePlacedObject flag, false by default.
 */
using UnityEngine;

public class ExampleDragDropSurface : MonoBehaviour
{
    public bool rotatePlacedObject = false;
}
