using UnityEngine;

/// <summary>
/// The enemy groups an encounter area draws from.
/// </summary>
public class EncountTable : MonoBehaviour
{
    /// <summary>Loads the images of the table's enemies.</summary>
    public void LoadImage()
    {
    }
}
