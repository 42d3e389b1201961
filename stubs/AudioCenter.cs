// Stand-in for AudioCenter, the native note player plugin: a scene object whose notes are printed.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AudioCenter : MonoBehaviour
{
    public static AudioCenter instance;
    readonly List<string> sounds = new List<string>();

    void Awake()
    {
        instance = this;
    }

    public static int loadSound(string name)
    {
        instance.sounds.Add(name);
        return instance.sounds.Count - 1;
    }

    public static void playSound(int id, float volume) => Console.WriteLine("note: " + instance.sounds[id]);
}
