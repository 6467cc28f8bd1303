using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the Battle scene that example/ builds, with PlayerPrefs in a file of its own and
/// the console's lines kept in log.
/// </summary>
public abstract class Play : IDisposable
{
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter log = new StringWriter();
    protected Database db { get { return Database.instance; } }

    protected Play()
    {
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "shooter-test-" + Guid.NewGuid() + ".txt");
        UnityEngine.Random.InitState(7);
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(PlayerPrefs.path);
    }

    /// <summary>
    /// Loads the scene as the program does and runs its first frame.
    /// </summary>
    protected void Start(bool withTest = false)
    {
        BattleScene.withTest = withTest;
        BattleScene.Register();
        SceneManager.LoadScene("Battle");
        Engine.Step(Commands.Frame);
    }

    protected static GameObject Find(string name)
    {
        return Commands.Find(name);
    }

    /// <summary>
    /// A loose gun from the pool with the given level and magnet sides.
    /// </summary>
    protected static Gun LooseGun(float x, float y, int level, params MagnetDir[] magnets)
    {
        Gun gun = GameObjectsPool.GetGo("Gun", new Vector3(x, y), BattleMgr.instance.canvas).GetComponent<Gun>();
        gun.Level = level;
        gun.magnetsList = new System.Collections.Generic.List<MagnetDir>(magnets);
        for (int i = 0; i < 4; i++)
        {
            gun.isConnectedArray[i] = !gun.magnetsList.Contains((MagnetDir)i);
        }
        return gun;
    }

    protected static Enemy EnemyAt(float x, float y)
    {
        return GameObjectsPool.GetGo("Enemy", new Vector3(x, y), BattleMgr.instance.canvas).GetComponent<Enemy>();
    }
}
