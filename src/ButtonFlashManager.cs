/*
 * Makes registered UI buttons flash using the colour states of the flash base class. Three
 * parallel lists hold, at the same index, each button, its flash kind (an index into FlashCtrl)
 * and whether flashing is enabled. A multi-value dictionary maps each button to the images it
 * recolours. Every frame, interactable buttons take the kind's current flash colour and
 * non-interactable ones its default colour.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ButtonFlashManager : SpriteFlashManager<ButtonFlashManager>
{
    /// <summary>
    /// These three lists must stay index-aligned; every add and remove touches all three together.
    /// </summary>
    protected List<Button> ButtonList = new List<Button>();
    protected List<int> FlashKindButtonlist = new List<int>();
    protected List<bool> IsFlashEnableButtonList = new List<bool>();

    protected MultiDictionary<Button, Image> ButtonDic = new MultiDictionary<Button, Image>();

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Unlike the Button overloads, the GameObject overloads add a list entry on every call without
    /// checking for an existing registration.
    /// </summary>
    public void AddButton(GameObject _obj, int _kind)
    {
        Button button = _obj.GetComponent<Button>();
        this.ButtonList.Add(button);
        this.FlashKindButtonlist.Add(_kind);
        this.IsFlashEnableButtonList.Add(true);
        this.ButtonDic.Add(button, _obj.GetComponent<Image>());
    }
    public void AddButton(GameObject _obj, Image[] _images, int _kind)
    {
        Button button = _obj.GetComponent<Button>();
        this.ButtonList.Add(button);
        this.FlashKindButtonlist.Add(_kind);
        this.IsFlashEnableButtonList.Add(true);
        this.ButtonDic.AddRange(button, _images);
    }
    /// <summary>
    /// A button that is already registered keeps its first kind and just gains another image.
    /// </summary>
    public void AddButton(Button _button, Image _image, int _kind)
    {
        // 登録されていないなら
        if (!this.ButtonList.Contains(_button))
        {
            // リストに保存
            this.ButtonList.Add(_button);
            this.FlashKindButtonlist.Add(_kind);
            this.IsFlashEnableButtonList.Add(true);
        }

        // 辞書型に格納
        this.ButtonDic.Add(_button, _image);
    }
    public void AddButton(Button _button, Image[] _images, int _kind)
    {
        // 登録されていないなら
        if (!this.ButtonList.Contains(_button))
        {
            // リストに保存
            this.ButtonList.Add(_button);
            this.FlashKindButtonlist.Add(_kind);
            this.IsFlashEnableButtonList.Add(true);
        }

        // 辞書型に格納
        this.ButtonDic.AddRange(_button, _images);
    }

    /// <summary>
    /// Looks the button up by index, so every parallel list and the dictionary entry are removed
    /// together.
    /// </summary>
    public void RemoveButton(GameObject _obj, bool _isDestroy)
    {
        Button button = _obj.GetComponent<Button>();
        int index = this.ButtonList.IndexOf(button);

        // Destroyしない場合は色が元に戻るように
        if (!_isDestroy)
        {
            // Buttonが持つ全てのImageを取得
            int count = this.ButtonDic.GetValuesCount(button);
            for (int i = 0; i < count; ++i)
            {
                // Resets the images to the kind's default colour, so a button that stays in the
                // scene is not left mid-flash.
                this.ButtonDic[button][i].color = this.FlashCtrl[this.FlashKindButtonlist[index]].DefaultColor;
            }
        }

        this.ButtonList.RemoveAt(index);
        this.FlashKindButtonlist.RemoveAt(index);
        this.IsFlashEnableButtonList.RemoveAt(index);
        this.ButtonDic.RemoveKey(_obj.GetComponent<Button>());
    }

    public override void ListClear()
    {
        base.ListClear();
        this.ButtonList.Clear();
        this.FlashKindButtonlist.Clear();
        this.IsFlashEnableButtonList.Clear();
        this.ButtonDic.Clear();
    }

    protected override void Update()
    {
        // The flash state is advanced before the colours are read, so NowColor reflects this
        // frame; the images flash with or without buttons.
        this.UpdateFlash();
        this.SetImageColor();

        // 登録されているカウント
        int btnCount = this.ButtonList.Count;
        // Listが空だったら更新処理をやらない
        if(btnCount == 0) return;

        for (int i = 0; i < btnCount; ++i)
        {
            // Buttons with flashing disabled are skipped, so their images keep whatever colour
            // they had last.
            if (!this.IsFlashEnableButtonList[i]) continue;

            // Buttonが持つ全てのImageを取得
            int count = this.ButtonDic.GetValuesCount(this.ButtonList[i]);

            // ボタンが有効ならば
            if (this.ButtonList[i].interactable)
            {
                // 色を変化
                for (int j = 0; j < count; ++j) this.ButtonDic[this.ButtonList[i]][j].color = this.FlashCtrl[this.FlashKindButtonlist[i]].NowColor;
            }
            else
            {
                // 色を元に戻す
                for (int j = 0; j < count; ++j) this.ButtonDic[this.ButtonList[i]][j].color = this.FlashCtrl[this.FlashKindButtonlist[i]].DefaultColor;
            }
        }
    }

    /// <summary>
    /// Toggles flashing by the button's position in ButtonList.
    /// </summary>
    public void SetFlashEnable(Button _button, bool _isActive)
    {
        this.IsFlashEnableButtonList[this.ButtonList.IndexOf(_button)] = _isActive;
    }
}
