using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scrolling list: up to NodeLength rows made from the row prefab under this object, each
/// filled by the list's kind. With more data than rows the list is LimitInfinite and the rows
/// show the first NodeLength entries.
/// </summary>
public abstract class ScrollController : MonoBehaviour
{
    public enum eListType
    {
        Limit,
        LimitInfinite,
    }

    [SerializeField]
    protected GameObject NodePrefab;
    [SerializeField]
    protected int NodeLength = 20;

    public int NowSelectID { get; set; }
    public List<RectTransform> NodeList = new List<RectTransform>();
    protected int CreateLength { get; set; }
    protected int LimitInfiniteNodeLength { get; set; }
    protected eListType ListType { get; set; }

    protected virtual void Awake()
    {
        NowSelectID = -1;
    }

    /// <summary>Sets CreateLength (and ListType) for the data of _id.</summary>
    protected abstract void SetNodeCreateLength(int _id);

    /// <summary>Fills row _index.</summary>
    protected abstract void SetNodeUnique(int _index, GameObject _obj);

    /// <summary>Makes the rows for the data of _id.</summary>
    public void CreateList(int _id)
    {
        RemoveList();
        SetNodeCreateLength(_id);
        for (int i = 0; i < CreateLength; i++)
        {
            GameObject m_node = Instantiate(NodePrefab, transform);
            m_node.name = "Node" + i;
            NodeList.Add((RectTransform)m_node.transform);
            SetNodeUnique(i, m_node);
        }
    }

    public void RemoveList()
    {
        foreach (RectTransform m_node in NodeList) { Destroy(m_node.gameObject); }
        NodeList.Clear();
        NowSelectID = -1;
    }

    /// <summary>The first row, or null for an empty list.</summary>
    public GameObject GetStartNodeObject()
    {
        return NodeList.Count > 0 ? NodeList[0].gameObject : null;
    }

    /// <summary>A drag on the row scrolls the list instead of tapping it.</summary>
    protected void SetDragEvent(ButtonAnimation _button)
    {
    }
}
