/*
 * Inspector data for one arena round: a weight per enemy type, the delay between spawns and a mask
 * of allowed types.
 */
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class ArenaRound {
    public List<TypeProba> probas;
    public float spawnSpeed = 1;

    [Header("Allowed Enemies")]
    [EnumFlag]
    public ArenaEnemiesType enemiesType = (ArenaEnemiesType)127;
}

[System.Serializable]
public class TypeProba {
    public ArenaEnemiesType type;
    public int proba;

    public TypeProba(ArenaEnemiesType type,int proba) {
        this.type = type;
        this.proba = proba;
    }
}
