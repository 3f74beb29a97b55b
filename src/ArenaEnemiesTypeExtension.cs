/*
 * Treats ArenaEnemiesType as a bit mask: getTypes splits a value into its single-bit types, and
 * contains tests whether two masks share any bit.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ArenaEnemiesTypeExtension {
    public static List<ArenaEnemiesType> getTypes(this ArenaEnemiesType type) {
        var mask = (int)type;
        List<ArenaEnemiesType> types = new List<ArenaEnemiesType>();
        // Only bits 1 to 64 are read; for example, a mask of 5 yields the types for 1 and 4.
        foreach (var bit in new List< int> {1, 2, 4, 8,16,32,64 }) {
            if ((mask & bit) != 0) {
                types.Add((ArenaEnemiesType)bit);
            }
        }
        return types;
    }

    public static bool contains(this ArenaEnemiesType type,ArenaEnemiesType target) {
        return (type & target) != 0;
    }
}
