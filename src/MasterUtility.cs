using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HoneyFramework;

//holds all the utility functions that don't clearly belong anywhere else
internal static class MasterUtility {

    //fisher-yates shuffle a list to prevent bias
    public static void ShuffleList<T>(this IList<T> list) {
        // The seed depends only on the world seed and the list length, so equal-length lists
        // always get the same permutation.
        UnityEngine.Random.seed = World.GetInstance().WorldSeed+list.Count;
        int n = list.Count;
        while (n > 1) {
            n--;
            // k falls in 0..n.
            int k = UnityEngine.Random.Range(0, n+1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
}
