/*
 * Global score counters; total_score starts at zero, the default for int.
 */
using UnityEngine;

public static class StaticUserData {

    public static int score = 0, total_score;

}
