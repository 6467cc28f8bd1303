/*
 * The root Gun of the structure: it starts connected with magnets on left, right and up, marks its
 * index-3 side unavailable, and takes its level from Database.instance.MatrixLevel when enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class MatrixShip : Gun
{
    void Start()
    {
        magnetsList.Add(MagnetDir.left);
        magnetsList.Add(MagnetDir.right);
        magnetsList.Add(MagnetDir.up);
        isConnectedArray = new bool[] { false, false, false, true };
        ConnectedGunsAndMagnets = new Dictionary<Gun, MagnetDir>();
        isConnected = true;
    }

    private void OnEnable()
    {
        Level = Database.instance.MatrixLevel;
    }

    private void OnDisable()
    {
    
    }
}
