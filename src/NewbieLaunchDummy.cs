/*
 * Empty MonoBehaviour with no fields or behavior; it only supplies a component type.
 */
using UnityEngine;

public class NewbieLaunchDummy : MonoBehaviour
{

}
