/*
 * An empty MonoBehaviour with no fields, events or methods of its own.
 */
using UnityEngine;


public class AppleIAPManager : MonoBehaviour
{
}
