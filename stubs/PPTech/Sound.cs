// Stand-in for the maker's framework: the sound manager, which plays nothing and records what it was asked to play.
using System.Collections.Generic;

/// <summary>
/// A requested sound. The stand-in has nothing to load, so it is ready at once.
/// </summary>
public class PPSound {
  public PPSound(string name) {
    this.name = name;
  }

  public string name { get; }
}

/// <summary>
/// Sound and music for the whole run. Plays nothing; records every request: `sounds` holds the
/// name of each PlaySound call in order, `music` the theme of each PlayMusic call; `currentMusic`
/// is the theme playing now (null after StopMusic). Never loading.
/// </summary>
public class PPSoundManager : GlobalSingletonBehaviour<PPSoundManager> {
  public readonly List<string> sounds = new List<string>();
  public readonly List<string> music = new List<string>();

  public string currentMusic { get; private set; }

  public bool isLoading {
    get { return false; }
  }

  public PPSound RequestSound(string name) {
    return new PPSound(name);
  }

  public void PlaySound(PPSound sound) {
    sounds.Add(sound.name);
  }

  public void ReleaseSound(PPSound sound) {
  }

  public void PlayMusic(string theme, bool loop) {
    music.Add(theme);
    currentMusic = theme;
  }

  public void StopMusic() {
    currentMusic = null;
  }
}
