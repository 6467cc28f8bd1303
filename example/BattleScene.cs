// The host's part of the game: what Unity's editor keeps in the Battle scene and in the prefabs under
// Resources/Prefabs, built here in code with the components and inspector values that the scripts use.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Register must run before SceneManager.LoadScene("Battle"), because LoadScene looks up the
/// scene's builder by name in the table that Register fills.
/// </summary>
public static class BattleScene
{
    /// <summary>
    /// A developer's scene carries the Test script.
    /// </summary>
    public static bool withTest;
    /// <summary>
    /// Guards Register: a second run would add every prefab to the "Prefabs" folder again, since
    /// Resources.Add appends to a list.
    /// </summary>
    static bool registered;

    /// <summary>
    /// One block button per name, made in this order and stacked 90 apart from y 400 down, so the
    /// ninth, NoBtn, sits at 400 - 90 * 8 = -320.
    /// </summary>
    static readonly string[] upgradeButtons = { "HpBtn", "MatrixBtn", "DamageBtn", "RateBtn", "SpeedBtn", "MoneyBtn", "RangeBtn", "LuckyBtn", "NoBtn" };

    /// <summary>
    /// Registers the layers, the prefabs and the scene once, as the project's settings would.
    /// </summary>
    public static void Register()
    {
        if (registered)
        {
            return;
        }
        registered = true;
        // Named before any NameToLayer call, here and in Build; until then NameToLayer("Gun")
        // finds no entry and gives -1.
        LayerMask.layerNames[8] = "Gun";
        LayerMask.layerNames[9] = "StarShip";

        GameObject enemy = Prefab("Enemy", 80);
        // Bullet.OnTriggerEnter2D deals damage only to colliders tagged "Enemy".
        enemy.tag = "Enemy";
        enemy.AddComponent<Image>();
        Child("Text", enemy.transform, 0, 0).AddComponent<Text>();
        enemy.AddComponent<Enemy>();

        GameObject gun = Prefab("Gun", 100);
        gun.tag = "Gun";
        gun.layer = LayerMask.NameToLayer("Gun");
        gun.AddComponent<Image>();
        gun.AddComponent<Shadow>();
        gun.AddComponent<Gun>().storeLevel = 2;

        Prefab("Text", 0).AddComponent<Text>();
        Prefab("Magnet", 0).AddComponent<Image>();
        GameObject chain = Prefab("Chain", 0);
        Child("Self", chain.transform, 0, 0).AddComponent<Image>();
        Child("Target", chain.transform, 0, 0).AddComponent<Image>();

        string[] bullets = { "Bullet", "DoubleBullet", "TriBullet" };
        for (int i = 0; i < bullets.Length; i++)
        {
            // Bullet, DoubleBullet and TriBullet get sizes 10, 20, 30 and damage 1, 2, 3; with
            // DamageLevel 5 a TriBullet hit deals 3 * (1 + 5 * 0.2) = 6.
            GameObject bullet = Prefab(bullets[i], 10 + 10 * i);
            bullet.AddComponent<Image>();
            bullet.AddComponent<Bullet>().damage = i + 1;
        }

        Prefab("Particle_Hit", 0).AddComponent<HitParticle>();
        Prefab("Particle_Star", 0).AddComponent<HitParticle>();
        GameObject coin = Prefab("Coin", 40);
        coin.AddComponent<Image>();
        coin.AddComponent<Coin>();
        Prefab("TripleUniter", 0).AddComponent<TripleUniter>();

        SceneManager.Register("Battle", Build);
    }

    static GameObject Prefab(string name, float size)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        // Made an asset before any component is added: the new object started active, and
        // Resources.Add leaves it inactive in the hierarchy, so the scripts added next get no
        // Awake or OnEnable on the prefab itself.
        Resources.Add("Prefabs", go);
        ((RectTransform)go.transform).sizeDelta = new Vector2(size, size);
        if (size > 0)
        {
            go.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
        }
        return go;
    }

    static GameObject Child(string name, Transform parent, float x, float y)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent);
        // Set after SetParent, which keeps the world position, so x and y end up relative to the
        // parent: RefreshBtn at (250, 0) under Store at (360, 800) sits at (610, 800).
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    /// <summary>
    /// A root made inactive, so that its scripts wake only once its inspector values are set.
    /// </summary>
    static Transform Root(string name)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        // Deactivated before any component is added, so AddComponent wakes nothing; the caller's
        // later SetActive(true) sends Awake and OnEnable to every script under the root at once.
        go.SetActive(false);
        return go.transform;
    }

    static Button AddButton(string name, Transform parent, float x, float y, string label)
    {
        GameObject go = Child(name, parent, x, y);
        go.AddComponent<Image>();
        Child("Text", go.transform, 0, 0).AddComponent<Text>().text = label;
        return go.AddComponent<Button>();
    }

    /// <summary>
    /// The Battle scene, on a 720 x 1280 screen with the canvas at the origin.
    /// </summary>
    static void Build()
    {
        Transform top = Root("TopCanvas");
        Child("MoneyText", top, 100, 1240).AddComponent<Text>();
        Child("HpText", top, 620, 1240).AddComponent<Text>();
        Child("Red", top, 360, 640).AddComponent<Image>().color = new Color(1, 0, 0, 0);
        Child("HuanDong", top, 360, 640);
        Child("PopText", top, 360, 900).AddComponent<Text>();
        top.gameObject.AddComponent<TopCanvas>();
        // TopCanvas wakes first: Database's Money and Hp setters, which BattleMgr.Start calls,
        // write through TopCanvas.instance.
        top.gameObject.SetActive(true);

        if (withTest)
        {
            Transform test = Root("Test");
            test.gameObject.AddComponent<Test>();
            test.gameObject.SetActive(true);
        }

        Transform canvas = Root("Canvas");
        GameObject matrix = Child("MatrixShip", canvas, 360, 300);
        ((RectTransform)matrix.transform).sizeDelta = new Vector2(100, 100);
        matrix.tag = "Gun";
        // Tagged "Gun" like the guns but on layer 9, StarShip, rather than the guns' layer 8, so a
        // layer mask tells them apart.
        matrix.layer = LayerMask.NameToLayer("StarShip");
        matrix.AddComponent<BoxCollider2D>().size = new Vector2(100, 100);
        matrix.AddComponent<Image>();
        matrix.AddComponent<MatrixShip>();
        matrix.AddComponent<DragFollow1>().moveSpeed = 600;
        GameObject line = Child("Line", canvas, 360, 150);
        line.AddComponent<BoxCollider2D>().size = new Vector2(720, 10);
        line.AddComponent<Line>();
        GameObject store = Child("Store", canvas, 360, 800);
        Store storeScript = store.AddComponent<Store>();
        // Refresh runs only through Button.OnPointerClick, which skips it while the button is not
        // interactable.
        AddButton("RefreshBtn", store.transform, 250, 0, "刷新").onClick.AddListener(storeScript.Refresh);

        GameObject panel = Child("TechnologyPanel", canvas, 360, 640);
        panel.AddComponent<TechnologyUIMgr>();
        panel.AddComponent<UnityADS>();
        GameObject blocks = Child("Blocks", panel.transform, 0, 0);
        for (int i = 0; i < upgradeButtons.Length; i++)
        {
            // Off to the right; the slide-in brings each block to x 0.
            AddButton(upgradeButtons[i], blocks.transform, 800, 400 - 90 * i, "");
        }
        AddButton("BattleBtn", panel.transform, -150, -520, "战斗");
        AddButton("ADSBtn", panel.transform, 150, -520, "广告");

        Transform battle = Root("BattleMgr");
        BattleMgr battleMgr = battle.gameObject.AddComponent<BattleMgr>();
        // Both fields are set while the root is still inactive, so they are in place when
        // BattleMgr's Awake and Start run.
        battleMgr.canvas = canvas;
        battleMgr.matrix = matrix.transform;
        // BattleMgr wakes before the Canvas root, so its Awake has set BattleMgr.instance and run
        // GameObjectsPool.Init before any script under Canvas wakes.
        battle.gameObject.SetActive(true);
        canvas.gameObject.SetActive(true);

        Transform creater = Root("EnemyCreater");
        creater.gameObject.AddComponent<EnemyCreater>();
        creater.gameObject.SetActive(true);
    }
}
