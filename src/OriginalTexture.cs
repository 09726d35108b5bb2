using UnityEngine;

/// <summary>
/// The game's sprites, loaded by kind at boot: 0 items and skill icons, 4 the party and the
/// enemies, 5 the state icons, 6 the map icons. The art is not shipped, so each is a blank
/// sprite from Resources named after its kind and numbers.
/// </summary>
public class OriginalTexture : SingletonMonoBehaviour<OriginalTexture>
{
    private const string IMAGE_PATH = "Images/";
    // The numbers the data indexes: image kinds, images in a kind, party members, enemies, icons.
    private const int ICON_KIND_COUNT = 4;
    private const int ICON_COUNT = 16;
    private const int PARTY_COUNT = 8;
    private const int ENEMY_COUNT = 16;
    private const int ST_ICON_COUNT = 32;
    private const int MAP_ICON_COUNT = 16;

    public Sprite[][] ItemSprite = new Sprite[0][];
    public Sprite[][] SkIconSprite = new Sprite[0][];
    public Sprite[] PartySprite = new Sprite[0];
    public Sprite[] EnemySprite = new Sprite[0];
    public Sprite[] StIconSprite = new Sprite[0];
    public Sprite[] MapIconSprite = new Sprite[0];

    void Awake()
    {
        CheckInstance();
    }

    public void LoadResourceImageData(int _kind)
    {
        switch (_kind)
        {
        case 0:
            ItemSprite = LoadKinds("Item");
            SkIconSprite = LoadKinds("SkillIcon");
            break;
        case 4:
            PartySprite = Load("Party", PARTY_COUNT);
            EnemySprite = Load("Enemy", ENEMY_COUNT);
            break;
        case 5:
            StIconSprite = Load("StateIcon", ST_ICON_COUNT);
            break;
        case 6:
            MapIconSprite = Load("MapIcon", MAP_ICON_COUNT);
            break;
        }
    }

    private Sprite[][] LoadKinds(string _name)
    {
        var m_kinds = new Sprite[ICON_KIND_COUNT][];
        for (int i = 0; i < ICON_KIND_COUNT; i++) { m_kinds[i] = Load(_name + i + "_", ICON_COUNT); }
        return m_kinds;
    }

    private Sprite[] Load(string _name, int _count)
    {
        var m_sprites = new Sprite[_count];
        for (int i = 0; i < _count; i++) { m_sprites[i] = Resources.Load<Sprite>(IMAGE_PATH + _name + i); }
        return m_sprites;
    }
}
