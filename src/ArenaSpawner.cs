/*
 * Runs one arena round. Start picks the round from the saved round number, reads its allowed
 * types, gathers all spawn spots, builds the weight table, spawns an opening batch and then
 * repeats a spawn every spawnSpeed seconds. Each spawn draws a weighted random type and tries the
 * shuffled spots, skipping the previous one, until one accepts that type. If none accepts it, the
 * first spot is used. Spawning a Tank strips the Tank bit from its spot and removes the spot once
 * its mask is empty.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using PeldeLix.Module.Invoke;
using System;
using Easings;

public class ArenaSpawner : MonoBehaviour {
    public ArenaVars arenaVars;
    public int wave;

    private ArenaRound round;
    private List<ArenaEnemiesType> spawnableTypes;
    private List<ArenaSpawnSpot> spots;
    public Sequence spawnSequence;
	// Use this for initialization
	void Start () {
        wave = GameManager.Instance.arenaState.roundNb - 1;
        // Waves past the last configured round reuse that round; for example, roundNb 7 with 5
        // rounds uses index 4.
        round = arenaVars.rounds[Mathf.Min(arenaVars.rounds.Length-1,wave)];
        spawnableTypes = round.enemiesType.getTypes();
        spots = FindObjectsOfType<ArenaSpawnSpot>().ToList();

        // This must run before the first Spawn, because getRandomType reads probas.
        fillProbas();

        for(int i = 0; i < arenaVars.nbOfEnemiesToSpawnAtStart; i++) {
            Spawn();
        }

        spawnSequence= Sequence.Create()
            .AddDelay(round.spawnSpeed)
            .AddMethod(() => {
                Spawn();
            });
        // For example, a 30 s round with spawnSpeed 1 repeats 31 times.
        spawnSequence.RunRepeat((int)(arenaVars.roundDuration/round.spawnSpeed)+1);
    }

    public void Spawn() {
        var type = getRandomType();
        spots.Shuffle();
        foreach (var spot in spots) {
            // Skips destroyed entries, empty masks and the previous spot, so consecutive spawns
            // move elsewhere when another spot fits.
            if (spot == null || spot.types == 0 || spot == lastSpot) continue;
            if (spot.types.contains(type)) {
                spot.Spawn(getPrefabFromType(type),arenaVars.spawnFXs.Random());
                lastSpot = spot;

                //delete infinite tank spawn point once it has been used
                if (type == ArenaEnemiesType.Tank) {
                    // Subtracting clears the bit only because contains has confirmed that it is
                    // set.
                    spot.types -= type;
                    if (spot.types == 0) {
                        // Only the ArenaSpawnSpot component is destroyed, and lastSpot is cleared
                        // because it points to that component.
                        spots.Remove(spot);
                        Destroy(spot);
                        lastSpot = null;
                    }
                }
                return;
            }
        }
        // Fallback when no spot qualifies: the first spot after shuffling spawns the enemy
        // whatever its mask.
        spots[0].Spawn(getPrefabFromType(type), arenaVars.spawnFXs.Random());
        lastSpot = spots[0];
    }

    GameObject getPrefabFromType(ArenaEnemiesType type) {
        foreach(var entry in arenaVars.typeMap) {
            if (entry.Type == type) {
                return entry.prefab;
            }
        }
        // An unmapped type falls back to the first map entry's prefab.
        return arenaVars.typeMap[0].prefab;
    }

    /// <summary>
    /// We make a dictionary from the probas list, because Unity 5.5.5 doesnt support serializing Dictionaries in the inspector
    /// </summary>
    void fillProbas() {
        probas = new Dictionary<ArenaEnemiesType, int>();
        for(int i = 0; i < round.probas.Count; i++) {
            probas[round.probas[i].type] = round.probas[i].proba;
        }
    }
    Dictionary<ArenaEnemiesType, int> probas;

    ArenaEnemiesType getRandomType() {
        var alltypes = new List<ArenaEnemiesType>();
        foreach(var key in probas.Keys) {
            var proba = probas[key];
            // Each type is added proba times, so weight 3 is three times as likely as weight 1,
            // and weight 0 adds nothing.
            for (int i = 0; i < proba; i++) {
                alltypes.Add(key);
            }
        }
        ArenaEnemiesType type;
        // Draws again until the type is in the round's allowed list.
        do {
            type = alltypes.Random();
        }while(!spawnableTypes.Contains(type));
        return type;
    }

    ArenaSpawnSpot lastSpot;
}
