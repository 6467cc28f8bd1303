/*
 * Implements a draggable gun block that snaps onto a structure rooted at the matrix ship.
 * isConnectedArray marks each side as unavailable or linked (true) or as a free magnet side
 * (false), and ConnectedGunsAndMagnets maps each neighbour to the neighbour's side that faces this
 * gun. While loose, the gun drifts away from nearby blocks; while dragged, it looks for a
 * connected neighbour with a matching free side and shows a chain; on release, Connect places it
 * and links both sides. Connected guns fire on a timer set by Level, and pulling one away frees
 * its links and releases any group cut off from the matrix ship.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Gun : MonoBehaviour
{
    /// <summary>
    /// Bounds the random starting level: OnEnable rolls Level from 0 to storeLevel − 1.
    /// </summary>
    public int storeLevel;
    private string shipName;
    public string Name
    {
        get
        {
            return shipName;
        }
        set
        {
            shipName = value;
        }
    }
    private int level;
    public int Level
    {
        get
        {
            return level;
        }
        set
        {
            level = value;
            // level / 2 is integer division: level 3 gives 0.8 − 2 × 0.1 = 0.6 s, which is then
            // shortened by 10% per Database RateLevel and clamped to at least 0.3 s by the setter.
            ShootRate = (0.8f - (level / 2 + 1) * 0.1f) * (1 - Database.instance.RateLevel * 0.1f);
            // Money becomes twice the level, which replaces the 1 that OnEnable assigns just
            // before.
            Money = level * 2;
            // The null check lets Level be assigned before OnEnable has created the level Text.
            if (levelText != null)
            {
                levelText.text = level.ToString();
            }
        }
    }
    private int money;
    public int Money
    {
        get
        {
            return money;
        }
        set
        {
            money = value;
        }
    }

    private GameObject textPos;
    private RectTransform rect;
    private Text levelText;

    public bool isUniting;
    public List<MagnetDir> magnetsList;

    public bool isConnected;
    /// <summary>
    /// Indexed by (int)MagnetDir; true means the side has no magnet or is already linked, and false
    /// means a free magnet side.
    /// </summary>
    public bool[] isConnectedArray;

    /// <summary>
    /// Snap target found in Update during a drag; DragEnd connects to it.
    /// </summary>
    private Gun readyToConnectShip;
    private Shadow shadow;
    /// <summary>
    /// Keys are neighbours, and values are the neighbour's side that touches this gun; ResetState
    /// uses the value to free that side.
    /// </summary>
    public Dictionary<Gun, MagnetDir> ConnectedGunsAndMagnets;

    private bool isDraging;
    /// <summary>
    /// The matrix ship's Gun is the root: a group still linked to it stays attached when a gun is
    /// pulled out.
    /// </summary>
    private Gun matrixShip;
    private float shootRate;
    public float ShootRate
    {
        get
        {
            return shootRate;
        }
        set
        {
            shootRate = value;
            if (shootRate < 0.3f)
            {
                shootRate = 0.3f;
            }
        }
    }

    private float nowShootTime;
    /// <summary>
    /// Holds the RectTransform's sizeDelta, not its scale; Connect uses its x as the spacing to a
    /// neighbour in every direction.
    /// </summary>
    private Vector2 localScale;
    /// <summary>
    /// Pooled chain drawn between this gun and readyToConnectShip while a snap is possible; null
    /// otherwise.
    /// </summary>
    private GameObject connectChain;


    private void OnEnable()
    {
        rect = GetComponent<RectTransform>();
        localScale = rect.sizeDelta;
        matrixShip = BattleMgr.instance.matrix.GetComponent<Gun>();
        // Every side starts unavailable, and AddMagnets then frees the sides that get a magnet, so
        // this must come before AddMagnets.
        isConnectedArray = new bool[] { true, true, true, true };

        magnetsList = new List<MagnetDir>();
        ConnectedGunsAndMagnets = new Dictionary<Gun, MagnetDir>();
        // The level label is a pooled child, created before Level is rolled so the Level setter
        // can update it.
        textPos = GameObjectsPool.GetGo("Text", this.transform.position, Quaternion.identity, this.transform);
        levelText = textPos.GetComponent<Text>();
        // This shows the Level left over from the previous use until the re-roll below updates it.
        levelText.text = Level.ToString();

        AddMagnets();
        shadow = GetComponent<Shadow>();
        shadow.enabled = false;
        Name = "";
        Money = 1;
        Level = Random.Range(0, storeLevel);
        // Assigning with = replaces the handlers from a previous activation, so re-enabling a
        // pooled gun does not stack them.
        MyEventTrigger.Get(this.transform).BtnDrag = Drag;
        MyEventTrigger.Get(this.transform).BtnDragBegin = DragBegin;
        MyEventTrigger.Get(this.transform).BtnDragEnd = DragEnd;
        MyEventTrigger.Get(this.transform).BtnDown = Down;
        MyEventTrigger.Get(this.transform).BtnUp = Up;
    }

    private void Update()
    {
        if (isConnected)
        {
            nowShootTime += Time.deltaTime;
            // Example: with ShootRate 0.6 the gun fires every 0.6 s; any time past the threshold
            // is dropped when the timer resets.
            if (nowShootTime >= ShootRate)
            {
                Shoot();
                nowShootTime = 0;
            }
        }
        else if (isDraging)
        {
            // This gun's own collider is among the hits, but a dragged gun is never connected; the
            // first connected neighbour with a free opposite side becomes the snap target.
            Collider2D[] colliders2D = Physics2D.OverlapCircleAll(transform.position, 300f, (1 << LayerMask.NameToLayer("Gun")) | (1 << LayerMask.NameToLayer("StarShip")));
            if (colliders2D.Length > 1)
            {
                for (int i = 0; i < colliders2D.Length; i++)
                {
                    if (colliders2D[i].GetComponent<Gun>().isConnected)
                    {
                        for (int j = 0; j < magnetsList.Count; j++)
                        {
                            // A magnet can only join the neighbour's opposite face, so this gun's
                            // left side needs the neighbour's right free, and so on.
                            if ((magnetsList[j] == MagnetDir.left && !colliders2D[i].GetComponent<Gun>().isConnectedArray[(int)MagnetDir.right])
                            || ((magnetsList[j] == MagnetDir.right && !colliders2D[i].GetComponent<Gun>().isConnectedArray[(int)MagnetDir.left])
                            || (magnetsList[j] == MagnetDir.up && !colliders2D[i].GetComponent<Gun>().isConnectedArray[(int)MagnetDir.down])
                            || (magnetsList[j] == MagnetDir.down && !colliders2D[i].GetComponent<Gun>().isConnectedArray[(int)MagnetDir.up])))
                            {
                                // Only the first match is used, and the return skips the cleanup
                                // below, so the chain stays shown.
                                readyToConnectShip = colliders2D[i].GetComponent<Gun>();

                                if (connectChain == null)
                                {
                                    connectChain = GameObjectsPool.GetGo("Chain", this.transform.position);
                                }
                                // The chain ends are in world space, so both screen-space UI
                                // positions are converted.
                                connectChain.transform.Find("Self").position = Camera.main.ScreenToWorldPoint(this.transform.position);
                                connectChain.transform.Find("Target").position = Camera.main.ScreenToWorldPoint(readyToConnectShip.transform.position);

                                Debug.DrawLine(this.transform.position, colliders2D[i].transform.position, Color.red);
                                return;
                            }
                        }
                    }
                }
            }

            // No match was found this frame, so the target is cleared and the chain goes back to
            // the pool.
            readyToConnectShip = null;
            if (connectChain != null)
            {
                GameObjectsPool.Recycle(connectChain);
                connectChain = null;
            }
        }
        else
        {
            Vector3 pos = Vector3.zero;

            // A loose gun is pushed away from nearby blocks, weighted by 1/(distance+1), and
            // pulled toward the centre when it leaves the lower 70% of the screen; its own
            // collider adds nothing, as its offset is zero.
            Collider2D[] colliders2D = Physics2D.OverlapCircleAll(transform.position, 300f, (1 << LayerMask.NameToLayer("StarShip")) | (1 << LayerMask.NameToLayer("Gun")) );
            if (colliders2D.Length > 1)
            {
                for (int i = 0; i < colliders2D.Length; i++)
                {
                    float dis = Vector3.Distance(colliders2D[i].transform.position, this.transform.position);
                    pos += ((this.transform.position - colliders2D[i].transform.position).normalized * (1 / (dis + 1)));
                }
            }

            if (this.transform.position.x < 0 || this.transform.position.x > BattleMgr.instance.screenX ||
          this.transform.position.y < 0 || this.transform.position.y > BattleMgr.instance.screenY * 0.7f)
            {
                var po = new Vector3(BattleMgr.instance.screenX / 2, BattleMgr.instance.screenY / 2);
                pos += (po - this.transform.position).normalized;
            }

            // Normalising gives a fixed step of 2 units per frame in the summed direction; when
            // nothing pushes, pos is zero and the gun stays put.
            rect.anchoredPosition3D += pos.normalized * 2;
        }
    }

    private void Up(GameObject obj)
    {
        // The Shadow is enabled only while the pointer is held down on the gun.
        shadow.enabled = false;
    }

    private void Down(GameObject arg1, PointerEventData arg2)
    {
        shadow.enabled = true;
    }

    private void DragBegin(GameObject arg1, PointerEventData arg2)
    {
        BattleMgr.instance.allGunsList.Remove(this);

        isDraging = true;
        if (isConnected)
        {
            // The neighbours are copied first because ResetState clears ConnectedGunsAndMagnets.
            List<Gun> gunsList = new List<Gun>(ConnectedGunsAndMagnets.Keys);
            ResetState();
            // With one neighbour this gun was a leaf, and removing it cannot split the rest, so
            // only two or more neighbours need checking.
            if (gunsList.Count > 1)
            {
                for (int i = 0; i < gunsList.Count; i++)
                {
                    // Each former neighbour's group is walked, and a group without the matrix ship
                    // is now cut off, so all its guns are unlinked and become loose. Example: in
                    // ship–A–this–B–C, B's group {B, C} lacks the ship and is reset, while A's
                    // group still contains the ship.
                    List<Gun> fragment = ConnectedGunsList(gunsList[i], new List<Gun>());
                    if (!fragment.Contains(matrixShip))
                    {
                        for (int j = 0; j < fragment.Count; j++)
                        {
                            fragment[j].ResetState();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Depth-first walk over ConnectedGunsAndMagnets that collects every gun reachable from gun
    /// into gunsList; the Contains check stops it revisiting guns, so links stored in both
    /// directions do not loop.
    /// </summary>
    public List<Gun> ConnectedGunsList(Gun gun, List<Gun> gunsList)
    {
        gunsList.Add(gun);
        foreach (var item in gun.ConnectedGunsAndMagnets)
        {
            if (!gunsList.Contains(item.Key))
            {
                gunsList.Add(item.Key);
                ConnectedGunsList(item.Key, gunsList);
            }
        }
        return gunsList;
    }

    public void ResetState()
    {
        isConnected = false;
        // Assigning parent keeps the world position, so the gun stays where it is but leaves the
        // matrix hierarchy.
        this.transform.parent = BattleMgr.instance.canvas;
        for (int i = 0; i < magnetsList.Count; i++)
        {
            // Frees this gun's magnet sides; sides without a magnet stay true.
            isConnectedArray[(int)magnetsList[i]] = false;
        }
        foreach (var item in ConnectedGunsAndMagnets)
        {
            // Frees the neighbour's side that faces this gun and removes the back-link, so both
            // ends of every link are undone.
            item.Key.isConnectedArray[(int)item.Value] = false;
            item.Key.ConnectedGunsAndMagnets.Remove(this);
        }
        ConnectedGunsAndMagnets.Clear();
    }

    private void Drag(GameObject obj, PointerEventData eventData)
    {
        if (Time.timeScale != 0)
        {
            // The gun follows the pointer with no grab offset; drags are ignored while time is
            // stopped.
            transform.position = eventData.position;
        }
    }

    private void DragEnd(GameObject obj, PointerEventData eventData)
    {
        isDraging = false;
        // Connects if Update found a target on the last frame of the drag; otherwise the loose gun
        // is passed to BattleMgr.instance.CheakTriple.
        if (readyToConnectShip != null)
        {
            Connect(readyToConnectShip);
            readyToConnectShip = null;
        }
        else
        {
            BattleMgr.instance.CheakTriple(this);
        }
        if (connectChain != null)
        {
            GameObjectsPool.Recycle(connectChain);
            connectChain = null;
        }
    }

    private void Connect(Gun gun)
    {
        // Parenting under the matrix makes the gun move with the structure; it also leaves
        // allGunsList and joins connectedGunsList only once.
        isConnected = true;
        transform.SetParent(BattleMgr.instance.matrix);

        BattleMgr.instance.allGunsList.Remove(this);

        if (!BattleMgr.instance.connectedGunsList.Contains(this))
        {
            BattleMgr.instance.connectedGunsList.Add(this);
        }
        // The first magnet whose opposite side on gun is free wins, with the same test Update used
        // to pick gun. Example: a left magnet against a free right side puts this gun one width to
        // gun's right and marks this gun's left and gun's right as linked.
        for (int j = 0; j < magnetsList.Count; j++)
        {
            if ((magnetsList[j] == MagnetDir.left && !gun.isConnectedArray[(int)MagnetDir.right]))
            {
                transform.position = gun.transform.position + Vector3.right * localScale.x;
                ConnectedGunsAndMagnets.Add(gun, MagnetDir.right);
                gun.ConnectedGunsAndMagnets.Add(this, MagnetDir.left);
                isConnectedArray[(int)MagnetDir.left] = true;
                gun.isConnectedArray[(int)MagnetDir.right] = true;
                return;
            }
            else if ((magnetsList[j] == MagnetDir.right && !gun.isConnectedArray[(int)MagnetDir.left]))
            {
                transform.position = gun.transform.position + Vector3.left * localScale.x;

                ConnectedGunsAndMagnets.Add(gun, MagnetDir.left);
                gun.ConnectedGunsAndMagnets.Add(this, MagnetDir.right);
                isConnectedArray[(int)MagnetDir.right] = true;
                gun.isConnectedArray[(int)MagnetDir.left] = true;
                return;
            }
            else if ((magnetsList[j] == MagnetDir.up && !gun.isConnectedArray[(int)MagnetDir.down]))
            {
                // Vertical offsets also use the width, localScale.x.
                transform.position = gun.transform.position + Vector3.down * localScale.x;

                ConnectedGunsAndMagnets.Add(gun, MagnetDir.down);
                gun.ConnectedGunsAndMagnets.Add(this, MagnetDir.up);
                isConnectedArray[(int)MagnetDir.up] = true;
                gun.isConnectedArray[(int)MagnetDir.down] = true;
                return;
            }
            else if ((magnetsList[j] == MagnetDir.down && !gun.isConnectedArray[(int)MagnetDir.up]))
            {
                transform.position = gun.transform.position + Vector3.up * localScale.x;

                ConnectedGunsAndMagnets.Add(gun, MagnetDir.up);
                gun.ConnectedGunsAndMagnets.Add(this, MagnetDir.down);
                isConnectedArray[(int)MagnetDir.down] = true;
                gun.isConnectedArray[(int)MagnetDir.up] = true;
                return;
            }
        }
    }

    int[] ints = new int[] { 0, 1, 2, 3 };
    private void Shoot()
    {
        // The bullet prefab depends on level: 0–1 single, 2–3 double, 4 and above triple.
        if (Level < 2)
        {
            GameObjectsPool.GetGo("Bullet", this.transform.position, BattleMgr.instance.canvas);
        }
        else if (Level < 4)
        {
            GameObjectsPool.GetGo("DoubleBullet", this.transform.position, BattleMgr.instance.canvas);
        }
        else
        {
            GameObjectsPool.GetGo("TriBullet", this.transform.position, BattleMgr.instance.canvas);
        }
    }

    /// <summary>
    /// 添加磁铁
    /// </summary>
    private void AddMagnets()
    {
        // The magnet count comes from ran in 0 to 99: 0 gives 4 (1%), 1–3 give 3 (3%), 4–13 give 2
        // (10%), 14 gives none (1%), and the rest give 1 (85%).
        int num = 1;

        int ran = Random.Range(0, 100);
        if (ran < 1)
        {
            num = 4;
        }
        else if (ran < 4)
        {
            num = 3;
        }
        else if (ran < 14)
        {
            num = 2;
        }
        else if (ran < 15)
        {
            num = 0;
        }

        // Drawing indices from a copy of ints and removing each choice gives distinct directions;
        // with num 0 the list stays empty and the gun can never find a snap target.
        List<int> intlist = new List<int>(ints);
        for (int i = 0; i < num; i++)
        {
            int index = Random.Range(0, intlist.Count);
            // The first pick is redrawn whenever it lands on index 2, so the first magnet never
            // has direction value 2; setting i to −1 makes the loop repeat step 0.
            if (i == 0 && index == 2)
            {
                i = -1;
                continue;
            }
            magnetsList.Add((MagnetDir)intlist[index]);
            intlist.RemoveAt(index);
        }

        for (int i = 0; i < magnetsList.Count; i++)
        {
            // Each magnet is a pooled child rotated so that its up axis points toward its side,
            // and that side is marked free.
            if (magnetsList[i] == MagnetDir.left)
            {
                GameObjectsPool.GetGo("Magnet", this.transform.position, Quaternion.LookRotation(this.transform.forward, Vector3.left), this.transform);
                isConnectedArray[(int)MagnetDir.left] = false;
            }
            else if (magnetsList[i] == MagnetDir.right)
            {
                GameObjectsPool.GetGo("Magnet", this.transform.position, Quaternion.LookRotation(this.transform.forward, Vector3.right), this.transform);
                isConnectedArray[(int)MagnetDir.right] = false;
            }
            else if (magnetsList[i] == MagnetDir.up)
            {
                GameObjectsPool.GetGo("Magnet", this.transform.position, Quaternion.LookRotation(this.transform.forward, Vector3.up), this.transform);
                isConnectedArray[(int)MagnetDir.up] = false;
            }
            else if (magnetsList[i] == MagnetDir.down)
            {
                GameObjectsPool.GetGo("Magnet", this.transform.position, Quaternion.LookRotation(this.transform.forward, Vector3.down), this.transform);
                isConnectedArray[(int)MagnetDir.down] = false;
            }
        }
    }
}
