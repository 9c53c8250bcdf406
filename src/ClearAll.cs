/*
 * Unloads unused assets and then forces a garbage collection pass.
 */
using UnityEngine;
using System;

public static class ClearAll {
    public static void ClearUnUsed() {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
