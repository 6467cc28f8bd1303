/// <summary>
/// 磁铁的方向, the index into Gun.isConnectedArray
/// </summary>
public enum MagnetDir
{
    left,
    right,
    up,
    down
}
