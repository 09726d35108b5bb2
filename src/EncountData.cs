using UnityEngine;

/// <summary>
/// An encounter area on the field.
/// </summary>
public class EncountData : MonoBehaviour
{
}
