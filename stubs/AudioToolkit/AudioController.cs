// Stands in for ClockStone Audio Toolkit's AudioController and AudioObject: keeps the volumes, plays nothing.
using System.Collections.Generic;

public static class AudioController
{
    private static float globalVolume = 1f;
    private static readonly Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();

    public static float GetGlobalVolume() { return globalVolume; }
    public static void SetGlobalVolume(float volume) { globalVolume = volume; }

    public static float GetCategoryVolume(string category)
    {
        float volume;
        return categoryVolumes.TryGetValue(category, out volume) ? volume : 1f;
    }

    public static void SetCategoryVolume(string category, float volume) { categoryVolumes[category] = volume; }

    /// <summary>No sound is played: the returned object only holds its settings.</summary>
    public static AudioObject Play(string audioID) { return new AudioObject(); }

    public static bool IsPlaying(string audioID) { return false; }

    public static void Stop(string audioID) { }
}

public class AudioObject
{
    public float pitch = 1f;
}
