using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The items held that can be used here: on the field those usable on the field, in battle
/// those usable in battle.
/// </summary>
public class ScrollItemList : ScrollController
{
    public bool IsBattle { get; set; }

    /// <summary>True when the item is held and usable where the list is.</summary>
    public bool IsCheckItemKind(int _id)
    {
        OriginalGameData tgd = OriginalGameData.Instance;
        if (tgd.GetItem(_id) <= 0) { return false; }
        return tgd.isItem[_id, IsBattle ? DataListDataHeader.DLDH.IT_IS_USE_BT : DataListDataHeader.DLDH.IT_IS_USE_FI];
    }

    protected override void SetNodeCreateLength(int _id)
    {
        int m_count = 0;
        for (int i = 0, max = OriginalGameData.Instance.GetItemArrayLength(); i < max; i++)
        {
            if (IsCheckItemKind(i)) { m_count++; }
        }
        CreateLength = Mathf.Min(m_count, NodeLength);
        LimitInfiniteNodeLength = m_count;
        ListType = m_count <= NodeLength ? eListType.Limit : eListType.LimitInfinite;
    }

    protected override void SetNodeUnique(int _index, GameObject _obj)
    {
        OriginalGameData tgd = OriginalGameData.Instance;
        int m_set = 0;
        for (int i = 0, max = tgd.GetItemArrayLength(); i < max; i++)
        {
            if (!IsCheckItemKind(i)) { continue; }
            if (m_set++ != _index) { continue; }
            ButtonAnimation m_button = _obj.GetComponent<ButtonAnimation>();
            m_button.SelectNumber = i;
            m_button.HardKeyGroupIndex = _index;
            _obj.transform.Find("Name").GetComponent<Text>().text = tgd.itemStr[i, DataListDataHeader.DLDH.IT_STR_NAME];
            _obj.transform.Find("Count").GetComponent<Text>().text = tgd.GetItem(i).ToString();
            SetDragEvent(m_button);
            return;
        }
    }
}
