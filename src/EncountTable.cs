using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The enemy groups the map's encounter areas draw from.
/// </summary>
public class EncountTable : MonoBehaviour
{
    /// <summary>Each group: its enemies' ids.</summary>
    public List<int[]> GroupList = new List<int[]>();

    /// <summary>A group drawn at random.</summary>
    public int[] DrawGroup()
    {
        return GroupList[Random.Range(0, GroupList.Count)];
    }

    /// <summary>Loads the images of the table's enemies.</summary>
    public void LoadImage()
    {
        OriginalTexture.Instance.LoadResourceImageData(4);
    }
}
