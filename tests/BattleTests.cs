/*
 * Play-mode tests for the battle. Each test sets upgrade levels on db, calls Start, then drives
 * the game by waiting simulated time, stepping single frames or sending pointer events. It then
 * checks positions, stats, UI text and pool contents. Levels are always set before Start, which is
 * where the first test sees them take effect. Many tests disable EnemyCreater so that only the
 * enemies they place by hand take part in the checks.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class BattleTests : Play
{
    [Fact]
    public void ABattleStartsFromTheStoredLevels()
    {
        // HpLevel 2 must give 5 hp, and MatrixLevel 3 must become the mothership gun's Level.
        db.HpLevel = 2;
        db.MatrixLevel = 3;
        PlayerPrefs.SetInt("Money", 40);
        Start();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(5, db.Hp);
        Assert.Equal("Hp: 5", Find("HpText").GetComponent<Text>().text);
        Assert.Equal("40", Find("MoneyText").GetComponent<Text>().text);
        Assert.Equal(3, Find("MatrixShip").GetComponent<Gun>().Level);
        // A pooled clone keeps the plain prefab name, so it can be found by that name.
        Assert.Equal("Coin", GameObjectsPool.GetGo("Coin").name);
    }

    [Fact]
    public void EnemiesSpawnAboveTheTopWithHpAndColourAndFall()
    {
        Start();
        // By 2.5 s exactly one enemy has spawned, above Screen.height, with hp between 5 and 10
        // and at least one colour channel at a full 1.
        Commands.Wait(2.5f);
        Enemy enemy = Object.FindObjectsOfType<Enemy>().Single();
        float y = enemy.transform.position.y;
        Assert.True(y > Screen.height);
        Assert.InRange(enemy.NowHp, 5f, 10f);
        Color color = enemy.GetComponent<Image>().color;
        Assert.Contains(1f, new[] { color.r, color.g, color.b });
        // One second later it must be more than 30 units lower, so it falls faster than 30 units
        // per second.
        Commands.Wait(1);
        Assert.True(enemy.transform.position.y < y - 30);
    }

    [Fact]
    public void EnemiesComeFasterAsTheLevelRisesEveryElevenSpawns()
    {
        Start();
        // At level 10 the next spawn comes between 1.45 s and 1.55 s after Start.
        EnemyCreater.instance.Level = 10;
        Commands.Wait(1.45f);
        Assert.Empty(Object.FindObjectsOfType<Enemy>());
        Commands.Wait(0.1f);
        Assert.Single(Object.FindObjectsOfType<Enemy>());
        // From level 40, the spawns during 2.3 s must raise the level exactly once, to 41.
        EnemyCreater.instance.Level = 40;
        Commands.Wait(2.3f);
        Assert.Equal(41, EnemyCreater.instance.Level);
    }

    [Fact]
    public void EnemyHpAndSpeedAreClampedAndHitsSlowAndPushBack()
    {
        Start();
        EnemyCreater.instance.Level = 4;
        Enemy enemy = EnemyAt(100, 900);
        float max = enemy.NowHp;
        // Scale follows sqrt(hp / 10). Halving hp shrinks it by sqrt(0.5), and a tiny hp such as
        // max / 100 is held at scale 1.
        Assert.Equal(Mathf.Sqrt(max / 10), enemy.transform.localScale.x, 3);
        // Hp set above the spawn maximum is clamped back to that maximum.
        enemy.NowHp = max * 2;
        Assert.Equal(max, enemy.NowHp);
        enemy.NowHp = max / 2;
        Assert.Equal(Mathf.Sqrt(max / 10) * Mathf.Sqrt(0.5f), enemy.transform.localScale.x, 3);
        enemy.NowHp = max / 100;
        Assert.Equal(1, enemy.transform.localScale.x);
        // Speed is clamped at 0 from below and at a level-based cap from above; the cap is checked
        // to lie in 40..159.
        enemy.MoveSpeed = -5;
        Assert.Equal(0, enemy.MoveSpeed);
        enemy.MoveSpeed = 1000;
        float top = enemy.MoveSpeed;
        Assert.InRange(top, 40, 159);

        enemy.NowHp = max;
        float y = enemy.transform.position.y;
        // A hit of a quarter of max hp cuts speed to 75% of the cap and pushes the enemy 15 units
        // up. Within one second the full speed returns.
        enemy.GetDamage(max / 4);
        Assert.Equal(top * 0.75f, enemy.MoveSpeed, 3);
        Assert.Equal(y + 15, enemy.transform.position.y, 3);
        Commands.Wait(1);
        Assert.Equal(top, enemy.MoveSpeed);
    }

    [Fact]
    public void TheMothershipsBulletsDamageSlowAndHitEnemies()
    {
        db.DamageLevel = 5;
        Start();
        EnemyCreater.instance.enabled = false;
        Enemy enemy = EnemyAt(360, 700);
        float hp = enemy.NowHp;
        float speed = enemy.MoveSpeed;
        // Steps one frame at a time, up to 120 frames, until the first bullet lands. At
        // DamageLevel 5 that hit takes exactly 2 hp.
        for (int i = 0; i < 120 && enemy.NowHp == hp; i++)
        {
            Engine.Step(Commands.Frame);
        }
        Assert.Equal(hp - 2, enemy.NowHp, 3);
        Assert.True(enemy.MoveSpeed < speed);
        Assert.NotNull(Find("Particle_Hit"));
        // After the hit no object named Bullet is found, but a hit particle is.
        Assert.Null(Find("Bullet"));
    }

    /// <summary>
    /// Each row gives gun level, rate level, the expected bullet prefab and the seconds between
    /// shots. For example, level 4 with rate level 3 fires TriBullet every 0.35 s.
    /// </summary>
    [Theory]
    [InlineData(0, 0, "Bullet", 0.7f)]
    [InlineData(2, 0, "DoubleBullet", 0.6f)]
    [InlineData(4, 3, "TriBullet", 0.35f)]
    [InlineData(9, 6, "TriBullet", 0.3f)]
    public void GunsFireTheirBulletByLevelAtARateFromLevelAndRateLevel(int level, int rateLevel, string bullet, float rate)
    {
        db.RateLevel = rateLevel;
        Start();
        Gun ship = Find("MatrixShip").GetComponent<Gun>();
        ship.Level = level;
        Assert.Equal(rate, ship.ShootRate, 3);
        // Waiting one interval is enough for the first shot to appear.
        Commands.Wait(rate);
        Assert.NotNull(Find(bullet));
    }

    [Fact]
    public void BulletsFlyFasterWithSpeedLevelAndLongerWithRangeLevel()
    {
        db.SpeedLevel = 5;
        db.RangeLevel = 5;
        Start();
        // The bullet is taken straight from the pool at y 300 and must fly on its own.
        GameObject bullet = GameObjectsPool.GetGo("Bullet", new Vector3(100, 300), BattleMgr.instance.canvas);
        // After 1.2 s it is at y 1720..1760, about 1200 units per second at SpeedLevel 5. By 1.6 s
        // its range at RangeLevel 5 has run out and it is inactive.
        Commands.Wait(1.2f);
        Assert.True(bullet.activeSelf);
        Assert.InRange(bullet.transform.position.y, 1720, 1760);
        Commands.Wait(0.4f);
        Assert.False(bullet.activeSelf);
    }

    [Fact]
    public void AKillDropsAStarACoinAndWithLuckAGun()
    {
        db.MoneyLevel = 2;
        Start();
        // Before LuckyLevel is raised, a kill drops no gun.
        Enemy unlucky = EnemyAt(500, 900);
        unlucky.GetDamage(unlucky.NowHp + 1);
        Assert.Null(Find("Gun"));
        db.LuckyLevel = 20;
        Enemy enemy = EnemyAt(100, 900);
        float maxHp = enemy.NowHp;
        enemy.GetDamage(maxHp + 1);
        Assert.False(enemy.gameObject.activeSelf);
        Assert.NotNull(Find("Particle_Star"));
        // The second coin of this test is named Coin#2 and holds ceil(maxHp * 2) at MoneyLevel 2.
        // For example, max hp 7.3 gives ceil(14.6) = 15.
        Assert.Equal(Mathf.CeilToInt(maxHp * 2), Find("Coin#2").GetComponent<Coin>().money);
        // With LuckyLevel 20 the kill drops a gun, and that gun is registered in allGunsList.
        Assert.Contains(Find("Gun").GetComponent<Gun>(), BattleMgr.instance.allGunsList);
    }

    [Fact]
    public void CoinsAreCollectedByGunsOrGoAfterTwentySeconds()
    {
        Start();
        EnemyCreater.instance.enabled = false;
        // The coin at (360, 380) lies near the guns and is collected within 1 s, adding its 25 to
        // db.Money and MoneyText. The coin at (50, 1200) is never collected and deactivates
        // between 19.9 s and 20.1 s.
        GameObject coin = GameObjectsPool.GetGo("Coin", new Vector3(360, 380), BattleMgr.instance.canvas);
        coin.GetComponent<Coin>().money = 25;
        GameObject lost = GameObjectsPool.GetGo("Coin", new Vector3(50, 1200), BattleMgr.instance.canvas);
        Commands.Wait(1);
        Assert.Equal(25, db.Money);
        Assert.Equal("25", Find("MoneyText").GetComponent<Text>().text);
        Assert.False(coin.activeSelf);
        Commands.Wait(18.9f);
        Assert.True(lost.activeSelf);
        Commands.Wait(0.2f);
        Assert.False(lost.activeSelf);
    }

    [Fact]
    public void EnemiesCrossingTheLineCostHpUntilTheGameIsOver()
    {
        Start();
        EnemyCreater.instance.enabled = false;
        // An enemy placed at y 190 crosses the line within 0.1 s, leaving Hp at 2 and the Red
        // overlay above half alpha.
        EnemyAt(100, 190);
        Commands.Wait(0.1f);
        Assert.Equal("Hp: 2", Find("HpText").GetComponent<Text>().text);
        Assert.True(Find("Red").GetComponent<Image>().color.a > 0.5f);
        // Two more crossings end the game, which sets timeScale to 0. A second later every child
        // of Blocks must be at local x 0.
        EnemyAt(200, 190);
        EnemyAt(600, 190);
        Commands.Wait(0.1f);
        Assert.Equal(0, Time.timeScale);
        Commands.Wait(1);
        foreach (Transform block in Find("Blocks").transform)
        {
            Assert.Equal(0, block.localPosition.x);
        }
    }

    [Fact]
    public void ALooseGunDraggedNearTheMothershipJoinsItsFreeSideAndFires()
    {
        Start();
        EnemyCreater.instance.enabled = false;
        Gun ship = Find("MatrixShip").GetComponent<Gun>();
        Gun gun = LooseGun(100, 800, 0, MagnetDir.right);
        MyEventTrigger trigger = gun.GetComponent<MyEventTrigger>();
        // Pointer events are sent by hand in the order down, begin drag, drag, end drag, so the
        // Chain can be checked between the drag and the release.
        PointerEventData pointer = new PointerEventData { position = new Vector2(100, 800) };
        trigger.OnPointerDown(pointer);
        trigger.OnBeginDrag(pointer);
        pointer.position = new Vector2(240, 320);
        trigger.OnDrag(pointer);
        // One frame is stepped so that the Chain appears while the gun is held near the ship.
        Engine.Step(Commands.Frame);
        Assert.NotNull(Find("Chain"));
        // On release the Chain goes and the gun snaps to (260, 300) as a child of the ship. Both
        // sides record the link: the gun holds the ship on left, the ship holds the gun on right,
        // and each sets its own isConnectedArray slot.
        trigger.OnEndDrag(pointer);
        Assert.Null(Find("Chain"));
        Assert.True(gun.isConnected);
        Assert.Same(ship.transform, gun.transform.parent);
        Assert.Equal(new Vector2(260, 300), (Vector2)gun.transform.position);
        Assert.Equal(MagnetDir.left, gun.ConnectedGunsAndMagnets[ship]);
        Assert.Equal(MagnetDir.right, ship.ConnectedGunsAndMagnets[gun]);
        Assert.True(ship.isConnectedArray[0] && gun.isConnectedArray[1]);
        // Once joined, the gun fires from its own x, so within 0.85 s a bullet exists at x 260.
        Commands.Wait(0.85f);
        Assert.Contains(Object.FindObjectsOfType<Bullet>(), bullet => bullet.transform.position.x == 260);
    }

    [Fact]
    public void AGunDoesNotJoinBySideThatItsMagnetCannotFaceNorOnceDraggedAway()
    {
        Start();
        Gun gun = LooseGun(100, 800, 0, MagnetDir.up);
        // Commands.Drag runs a whole drag. Dropped by the ship at (360, 190), the gun with the up
        // magnet stays loose and stays in allGunsList.
        Commands.Drag(gun.gameObject, new Vector2(360, 190));
        Assert.False(gun.isConnected);
        Assert.Contains(gun, BattleMgr.instance.allGunsList);
        LooseGun(600, 850, 0);
        Gun passing = LooseGun(200, 300, 0, MagnetDir.right);
        // The right-magnet gun starts near the ship at (200, 300) and is dragged away to (600,
        // 750), near the other loose gun; it must join nothing.
        Commands.Drag(passing.gameObject, new Vector2(600, 750));
        Assert.False(passing.isConnected);
    }

    [Fact]
    public void DraggingAConnectedGunAwayDetachesItAndTheGroupCutOffWithIt()
    {
        Start();
        EnemyCreater.instance.enabled = false;
        Gun ship = Find("MatrixShip").GetComponent<Gun>();
        Gun inner = LooseGun(100, 800, 0, MagnetDir.down, MagnetDir.up);
        Gun outer = LooseGun(600, 800, 0, MagnetDir.down);
        // Inner is dropped above the ship and outer above inner, so outer links only to inner.
        Commands.Drag(inner.gameObject, new Vector2(360, 410));
        Commands.Drag(outer.gameObject, new Vector2(360, 510));
        Assert.Same(inner, outer.ConnectedGunsAndMagnets.Keys.Single());
        // Dragging inner away cuts off outer too: outer goes back to the canvas, and the ship is
        // left with no links and isConnectedArray[2] cleared.
        Commands.Drag(inner.gameObject, new Vector2(100, 800));
        Assert.False(inner.isConnected);
        Assert.False(outer.isConnected);
        Assert.Same(BattleMgr.instance.canvas, outer.transform.parent);
        Assert.Empty(ship.ConnectedGunsAndMagnets);
        Assert.False(ship.isConnectedArray[2]);
    }

    [Fact]
    public void LooseGunsPushApartAndDriftBackIntoTheLowerScreen()
    {
        Start();
        EnemyCreater.instance.enabled = false;
        // Guns 40 units apart must be more than 100 apart after a second. The gun at y 1200 must
        // sink below 70% of the screen height within 3 more seconds.
        Gun left = LooseGun(300, 600, 0);
        Gun right = LooseGun(340, 600, 0);
        Gun high = LooseGun(100, 1200, 0);
        Commands.Wait(1);
        Assert.True(right.transform.position.x - left.transform.position.x > 100);
        Commands.Wait(3);
        Assert.True(high.transform.position.y < Screen.height * 0.7f);
    }

    [Fact]
    public void ThreeLooseGunsOfALevelMergeAndTheMergedGunMergesAgain()
    {
        Start();
        EnemyCreater.instance.enabled = false;
        // Every gun is passed to CheakTriple. The three level-0 guns start a TripleUniter, and
        // after 3 s one non-mothership gun remains at level 2. So the new level-1 gun merged again
        // with the two waiting level-1 guns.
        BattleMgr.instance.CheakTriple(LooseGun(100, 850, 1));
        BattleMgr.instance.CheakTriple(LooseGun(600, 850, 1));
        foreach (int x in new[] { 150, 350, 550 })
        {
            BattleMgr.instance.CheakTriple(LooseGun(x, 500, 0));
        }
        Assert.NotNull(Find("TripleUniter"));
        Commands.Wait(3);
        Gun merged = Object.FindObjectsOfType<Gun>().Single(gun => !(gun is MatrixShip));
        Assert.Equal(2, merged.Level);
    }

    [Fact]
    public void TheMothershipFollowsADragAtItsSpeedButNotWhileTimeIsStopped()
    {
        // At NoLevel 5, a drag toward x -1000 moves the ship only to about x -40. With timeScale
        // 0, a drag back moves it not at all.
        db.NoLevel = 5;
        Start();
        GameObject ship = Find("MatrixShip");
        Commands.Drag(ship, new Vector2(-1000, 300));
        Assert.InRange(ship.transform.position.x, -41, -39);
        Time.timeScale = 0;
        Commands.Drag(ship, new Vector2(1000, 300));
        Assert.InRange(ship.transform.position.x, -41, -39);
    }

    [Fact]
    public void AnObjectWithDragFollowKeepsWhereItWasGrabbed()
    {
        Start();
        GameObject box = new GameObject("Box", typeof(RectTransform));
        box.transform.position = new Vector3(100, 100);
        box.AddComponent<DragFollow>();
        // One frame is stepped before the test reads the MyEventTrigger it then drives.
        Engine.Step(Commands.Frame);
        MyEventTrigger trigger = box.GetComponent<MyEventTrigger>();
        // Grabbed at (110, 90), 10 units right of and below its position, then dragged to (300,
        // 400). Keeping that offset puts it at (290, 410).
        trigger.OnBeginDrag(new PointerEventData { position = new Vector2(110, 90) });
        trigger.OnDrag(new PointerEventData { position = new Vector2(300, 400) });
        Assert.Equal(new Vector3(290, 410, 0), box.transform.position);
    }

    [Fact]
    public void ThePoolReusesClonesByNameAndLogsMisuse()
    {
        Start();
        GameObject magnet = GameObjectsPool.GetGo("Magnet");
        Assert.Equal("Magnet", magnet.name);
        // Recycling deactivates the clone. Recycling it a second time only logs a message, and the
        // next GetGo of that name returns the same object.
        GameObjectsPool.Recycle(magnet);
        Assert.False(magnet.activeSelf);
        GameObjectsPool.Recycle(magnet);
        Assert.Contains("不能把一个东西往对象池里放2遍", log.ToString());
        Assert.Same(magnet, GameObjectsPool.GetGo("Magnet"));
        // An unknown name returns null and logs a message that names it.
        Assert.Null(GameObjectsPool.GetGo("Nothing"));
        Assert.Contains("对象池中找不到: Nothing, 无法创建", log.ToString());
    }
}
