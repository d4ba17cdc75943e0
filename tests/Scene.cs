using System;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using FYUI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Assets.SimpleSpriteTrails.Scripts;

/// <summary>
/// Blank placeholders of the prefabs the scripts load, built the way the prefabs hold them, and the
/// start: a GameObject with Main.
/// </summary>
public static class Scene
{
    public static GameObject Child(Component parent, string name)
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    public static T Child<T>(Component parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    // Each empty public field of an engine type gets a child of the field's name holding it.
    public static void Fill(Component c)
    {
        foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (f.GetValue(c) != null || f.FieldType.Assembly != typeof(GameObject).Assembly && f.FieldType.Assembly != typeof(DOTweenAnimation).Assembly)
                continue;
            if (f.FieldType == typeof(GameObject)) f.SetValue(c, Child(c, f.Name));
            else if (f.FieldType == typeof(Transform)) f.SetValue(c, Child(c, f.Name).transform);
            else if (typeof(Component).IsAssignableFrom(f.FieldType)) f.SetValue(c, Child(c, f.Name).AddComponent(f.FieldType));
        }
    }

    public static T Prefab<T>(string path, Action<T> setup = null) where T : Component
    {
        var go = new GameObject(path.Split('/').Last());
        go.SetActive(false);
        var c = go.AddComponent<T>();
        Fill(c);
        setup?.Invoke(c);
        Player.AddAsset(path, go);
        return c;
    }

    public static void Screens()
    {
        Prefab<UIStartup>("UI/UIStartup");
        Prefab<UIStart>("UI/UIStart", s =>
        {
            s.objs = new[] { Child(s, "obj0"), Child(s, "obj1") };
            foreach (var o in s.objs) o.AddComponent<DOTweenAnimation>();
            s.smis = new[] { Child<Anima2D.SpriteMeshInstance>(s, "smi") };
            s.smisAni = new[] { Child<Animator>(s, "smiAni") };
            Child<OnAniEventDispatch>(s, "xiang").gameObject.AddComponent<Animator>();
        });
        Prefab<UILevelMap>("UI/UILevelMap", LevelMap);
        Prefab<UITopBar>("UI/UITopBar");
        Prefab<UIBottomBar>("UI/UIBottomBar");
        Prefab<UIGuide>("UI/UIGuide", g =>
        {
            g.gameObject.AddComponent<DOTweenAnimation>();
            g.DtaContent.onComplete.Bind(g, "ShowCurStep");
            for (int i = 0; i <= 6; i++)
            {
                var tab = Child<UIGuideTab>(g.ObjToggles.transform, "Toggle_" + i);
                tab.Index = i;
                tab.gameObject.AddComponent<Toggle>();
                Child(tab, "ImageMask");
                Player.AddAsset("GuideMovie/guideVideo_" + i, new VideoClip());
                Player.AddAsset("LevelMovie/levelVideo_" + i, new VideoClip());
            }
        });
        Prefab<UISettings>("UI/UISettings");
        Prefab<UIWin>("UI/UIWin", w => w.titleStars = new[] { Child<Image>(w, "s1"), Child<Image>(w, "s2"), Child<Image>(w, "s3") });
        Prefab<UILose>("UI/UILose");
        Prefab<UIGame>("UI/UIGame");
        Prefab<UIMapEdit>("UI/UIMapEdit", m =>
        {
            m.inputStar3.text = "5";
            m.inputStar2.text = "8";
            m.gameObject.AddComponent<cn.sharesdk.unity3d.ShareSDK>();
        });
        Prefab<UIShop>("UI/UIShop", s =>
        {
            s.itemRemoveAds = Child<UIShopPurchaseItem>(s, "itemRemoveAds");
            s.itemRemoveAds.m_ProductID = "remove_ads";
            Fill(s.itemRemoveAds);
            s.itemRemoveAds.ImageBuyed.SetActive(false);
        });
        foreach (var t in new[] { UIType.UIToastBox, UIType.UIConfirm, UIType.UIShopTip })
            Prefab<UIMessageBox>("UI/" + t);
        foreach (var t in new[] { UIType.UIShouXing, UIType.UIMainMenu, UIType.UIWarStart, UIType.UIUnitSelect, UIType.UIHintAtHomePage, UIType.UIReward, UIType.UIWaiting, UIType.UILoaddingSync })
            Prefab<UIPopupBase>("UI/" + t);
    }

    static void LevelMap(UILevelMap m)
    {
        m.TsPanelLevel.gameObject.AddComponent<DOTweenAnimation>().onRewind.Bind(m, "OnPanelLevelRewind");
        foreach (var t in new[] { m.TsChapterTitleBg, m.TsChapterLeft, m.TsChapterRight })
            t.gameObject.AddComponent<Image>();
        m.TsGrid = new Transform[UILevelMap.CHAPTER_COUNT_PER_MODE];
        m.TsChapterPageDots = new Toggle[UILevelMap.CHAPTER_COUNT_PER_MODE];
        for (int i = 0; i < m.TsGrid.Length; i++)
        {
            m.TsGrid[i] = Child(m, "Grid" + i).transform;
            Child(m.TsGrid[i], "ImageLockMask");
            var grid = Child(m.TsGrid[i], "GridLevel");
            for (int j = 1; j <= UILevelMap.LEVEL_COUNT_PER_CHAPTER; j++)
            {
                var item = Child<Button>(grid.transform, "LevelItem (" + j + ")");
                item.gameObject.AddComponent<Image>();
                Child<Text>(item, "TextLevelItem");
                Child<Image>(item, "Image");
                Child(item, "ImageLock");
            }
            m.TsChapterPageDots[i] = Child<Toggle>(m, "Dot" + i);
        }
        m.TextChapterTips = new[] { Child(m, "TipNormal").transform, Child(m, "TipExtra").transform };
        m.scrollRect = Child<ScrollRectCenterOnGrid>(m, "scroll");
        m.scrollRect.onGridChange.Bind(m, "OnGridChange");
        m.scrollRect.onGridSelect.Bind(m, "OnGridSelect");
        m.StarSourceSprite = new[] { new Sprite(), new Sprite(), new Sprite() };
        m.LevelGridSprite = m.LevelChapterArrowSprite = m.LevelChapterTitleBgSprite = new[] { new Sprite(), new Sprite() };
    }

    public static readonly Type[] UnitTypes = { typeof(UnitBing), typeof(UnitPao), typeof(UnitChe), typeof(UnitMa), typeof(UnitXiang), typeof(UnitShi) };

    public static void Units()
    {
        foreach (var side in new[] { Unit.SIDE_TYPE.My, Unit.SIDE_TYPE.Opposite })
            foreach (var type in side == Unit.SIDE_TYPE.My ? UnitTypes : UnitTypes.Append(typeof(UnitCastle)))
            {
                var go = new GameObject(side + type.Name);
                go.SetActive(false);
                var u = (Unit)go.AddComponent(type);
                u.side = side;
                u.speedPerGrid = 0.1f;
                Fill(u);
                if (u is UnitShi) Child<MeleeWeaponTrail>(u, "trail");
                Player.AddAsset("Unit/" + go.name, go);
            }
        Prefab<ParticleSystem>("Effects/Fireworks");
        foreach (var clip in new[] { "Bing_Move", "Castle_Door_Open", "Ma_Move", "Pao_Shoot", "Wheel", "Xiang_Move", "Shi_Attack", "Shi_Attack_Cast" })
            Player.AddAsset("Audio/UnitSounds/Unit_" + clip, new AudioClip { name = "Unit_" + clip });
    }

    // The start as the player makes it, with every prefab in place; returns after its first frame.
    public static Main Boot()
    {
        Screens();
        Units();
        var main = new GameObject("Main").AddComponent<Main>();
        Player.Step();
        return main;
    }

    public static T UI<T>(UIType type) where T : UIBase
    {
        return UIManager.GetUI(type) as T;
    }
}
