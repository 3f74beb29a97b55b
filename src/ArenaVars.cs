/*
 * Asset holding the arena settings: rounds, spawn effects, type-to-prefab map, round timing and
 * opening batch size. In the editor, OnValidate rebuilds each round's weight list with one entry
 * per enum name, sets the weights of disallowed types to 0 and raises allowed ones to at least 1.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "ArenaVars",order =1)]
public class ArenaVars : ScriptableObject {
    public ArenaRound[] rounds;
    public GameObject[] spawnFXs;

    [Header("Type Map")]
    public ArenaTypeMap[] typeMap;
    public float roundDuration = 30;
    public int redTimerStart = 5;

    public int nbOfEnemiesToSpawnAtStart = 5;

    void OnValidate() {
        var count = System.Enum.GetNames(typeof(ArenaEnemiesType)).Length;

        foreach(var round in rounds) {
            if (round.probas.Count != count) {
                round.probas.Clear();
                for (int i = 0; i < count; i++) {
                    // Entry i holds type 2^i, which matches the index lookup below; for example,
                    // type 8 sits at index 3.
                    round.probas.Add(new TypeProba((ArenaEnemiesType)(int)(Mathf.Pow(2, i)), 1));
                }
            }


            foreach (var type in new List<int> { 1, 2, 4, 8, 16, 32, 64 }) {
                ArenaEnemiesType target = (ArenaEnemiesType)type;
                var index = new List<int> { 1, 2, 4, 8, 16, 32, 64 }.IndexOf(type);
                round.probas[index].proba = round.enemiesType.contains(target) ? Mathf.Max(1,round.probas[index].proba): 0;
            }
        }
    }
}

[System.Serializable]
public class ArenaTypeMap {
    public ArenaEnemiesType Type;
    public GameObject prefab;
}
