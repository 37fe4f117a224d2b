using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameTests
{
    [Fact]
    public void LoadingScreen()
    {
        Play.Menu();
        MainMenuManager.instance.Play();
        Play.Wait(Host.LoadTime);
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        LoadingManager loading = Play.Find<LoadingManager>();
        Assert.Equal(".", loading.dots_txt.text);
        string phrase = loading.phrase_txt.text;
        Play.Wait(1);
        Assert.Equal("..", loading.dots_txt.text);
        Play.Wait(1);
        Assert.Equal("...", loading.dots_txt.text);
        Play.Wait(1);
        Assert.Equal(".", loading.dots_txt.text);
        Assert.Contains(loading.phrase_txt.text, loading.phrases_str);
        Assert.NotEqual(phrase, loading.phrase_txt.text);
        Play.Wait(Host.LoadTime - 3);
        Assert.Equal("Stage1-1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void APhraseNeverShowsTwiceInARow()
    {
        Play.Menu();
        Host.LoadNow("Loading");
        LoadingManager loading = Play.Find<LoadingManager>();
        loading.phrases_str = new[] { "one", "two" };
        var shown = new List<string>();
        for (int i = 0; i < 8; i++)
        {
            Play.Wait(3);
            shown.Add(loading.phrase_txt.text);
        }
        for (int i = 1; i < shown.Count; i++)
        {
            Assert.NotEqual(shown[i - 1], shown[i]);
        }
    }

    [Fact]
    public void TwoKeyDictionary()
    {
        var dictionary = new MultiKeyDictionary<string, int, string>();
        Assert.False(dictionary.ContainsKey("a", 1));
        Assert.False(dictionary.ContainsKey("a"));
        dictionary["a"][1] = "one";
        Assert.True(dictionary.ContainsKey("a", 1));
        Assert.False(dictionary.ContainsKey("a", 2));
        Assert.Equal("one", dictionary["a"][1]);
        Assert.Single(dictionary);
    }

    [Fact]
    public void SoundAndMusic()
    {
        GameManager game = Play.Stage(2, 1);
        AudioManager audio = AudioManager.Instance;
        AudioSource music = audio.music.GetComponent<AudioSource>();
        Assert.Equal(("GamePlay", true), (music.clip.name, music.isPlaying));
        audio.currentClip = null;
        game.PlaySoundButton();
        Assert.Equal("click", audio.currentClip.name);
        Assert.Equal("click", audio.GetComponent<AudioSource>().played[^1].name);

        Play.Win();
        Assert.Equal("Win", music.clip.name);
        audio.EnableSound(false);
        audio.currentClip = null;
        game.PlaySoundButton();
        Assert.Null(audio.currentClip);

        Play.Reopen();
        Assert.False(AudioManager.Instance.IsEnabledSound());
    }
}
