/*
 * Checks the static Interface helpers and the localizer against the usual 1024 by 768 screen. The
 * tests cover sizes and styles taken from the screen, the banner strip, texture lookup, label and
 * button drawing, and settings read from PlayerPrefs and resource files. Tests that change the
 * screen, the banner resource, the font colour or the language set them back, using finally blocks
 * where a failed assertion could otherwise skip the reset. The next test reads the same static
 * state.
 */
using UnityEngine;
using Xunit;

public class InterfaceTests
{
    [Fact]
    public void ChildInterfaceIsInitialisedAndDrawsItsCentredButton()
    {
        Player.Clear();
        Scene.Add<InterfaceChildExample>("Menu");
        Player.Frame();
        // On 1024 by 768 the button is a third of each side, 341 by 256 with the fraction dropped,
        // and it sits one third in on each axis, so it is centred.
        Assert.Equal(new[] { "Button [341 256 341 256] TEST" }, Player.Drawn);
    }

    [Fact]
    public void SizesFollowTheScreenAndTheBannerTakesAStripButNotTouches()
    {
        Player.Clear();
        try
        {
            Screen.width = 640;
            Screen.height = 480;
            // Reinit recomputes everything from the new screen: 640 by 480 gives 60-pixel buttons
            // and a 40-point font.
            Interface.Reinit();
            Assert.Equal(60, Interface.defaultButtonSizeX);
            Assert.Equal(40, Interface.TextStyle.fontSize);
            Assert.Equal(new Rect(0, 0, 640, 480), Interface.FullScreen);

            // With the banner resource set to true, Reinit keeps a 75-pixel strip at the bottom
            // for the banner, leaving 405 of the 480 rows as the full screen.
            Scene.WriteResource("banner.txt", "true");
            Interface.Reinit();
            Assert.Equal(new Rect(0, 405, 640, 75), Interface.bannerRect);
            Assert.Equal(new Rect(0, 0, 640, 405), Interface.FullScreen);
            Rect button = new Rect(30, 300, 60, 60);
            // Touch y counts from the bottom. A touch at 140 maps to GUI y 480 - 140 = 340, which
            // is inside the button's 300 to 360. A touch at 60 maps to 420, which is below the
            // button and inside the banner strip, so it does not press.
            Input.touches = new[] { new Touch { position = new Vector2(60, 140) } };
            Assert.True(Interface.RepeatButton(button, null));
            Input.touches = new[] { new Touch { position = new Vector2(60, 60) } };
            Assert.False(Interface.RepeatButton(button, null));
        }
        finally
        {
            // Restores the default banner and screen so later tests see the usual layout.
            Scene.WriteResource("banner.txt", "false");
            Screen.width = 1024;
            Screen.height = 768;
            Interface.Reinit();
        }
    }

    [Fact]
    public void FontColourRebuildsTheStyles()
    {
        Player.Clear();
        GUIStyle before = Interface.TextStyle;
        Color red = new Color(1, 0, 0, 1);
        // Setting FontColor replaces TextStyle with a new style object that carries the colour;
        // white is set back at the end for later tests.
        Interface.FontColor = red;
        Assert.NotSame(before, Interface.TextStyle);
        Assert.Equal(red, Interface.TextStyle.normal.textColor);
        Interface.FontColor = Color.white;
    }

    [Fact]
    public void TexturesAreFoundByNameAndByPrefix()
    {
        Player.Clear();
        // Empty files are enough. Lookup goes by file name, and GetTextures matches by prefix, so
        // "btn_" finds two and "x" finds none.
        Scene.WriteResource("Images/Interface/UI/btn_play.png", "");
        Scene.WriteResource("Images/Interface/UI/btn_stop.png", "");
        Scene.WriteResource("Images/Interface/UI/logo.png", "");
        Interface.Reinit();
        Assert.Equal("logo", Interface.GetTexture("logo").name);
        Assert.Equal(2, Interface.GetTextures("btn_").Length);
        Assert.Empty(Interface.GetTextures("x"));
    }

    [Fact]
    public void ShadowLabelDrawsTheShadowShiftedUnderTheText()
    {
        Player.Clear();
        // The shadow is drawn first, offset right and down, so the text lands on top of it.
        Interface.ShadowLabel(new Rect(100, 100, 50, 20), "Hi");
        Assert.Equal(new[] { "Label [103.07 102.3 50 20] Hi", "Label [100 100 50 20] Hi" }, Player.Drawn);
    }

    [Fact]
    public void PartedAndRepeatButtonsTakeClicksAndFlippedTouches()
    {
        Player.Clear();
        Texture2D part = new Texture2D(1, 1);
        Rect centre = new Rect(300, 100, 100, 50);
        Assert.False(Interface.DrawPartedButton(centre, part, part, part, "Go", 10));
        // The click at 300 - 144 + 1 = 157 lies left of the centre rect yet still counts, so the
        // button's area reaches 144 pixels to its left.
        Player.Click(300 - 96 * 1.5f + 1, 120);
        Assert.True(Interface.DrawPartedButton(centre, part, part, part, "Go", 10));

        Rect rect = new Rect(10, 20, 50, 50);
        Assert.False(Interface.RepeatButton(rect, part));
        Player.Click(30, 30);
        Assert.True(Interface.RepeatButton(rect, part));
        // A touch at y 768 - 30 is flipped to GUI y 30, which is inside the rect. A touch at y 30
        // maps to 738 and misses.
        Input.touches = new[] { new Touch { position = new Vector2(30, 768 - 30), phase = TouchPhase.Stationary } };
        Assert.True(Interface.RepeatButton(rect, part));
        Input.touches = new[] { new Touch { position = new Vector2(30, 30), phase = TouchPhase.Stationary } };
        Assert.False(Interface.RepeatButton(rect, part));
    }

    [Fact]
    public void ControlsSettingComesFromPlayerPrefs()
    {
        Player.Clear();
        // After Player.Clear the setting loads as true; the stored key is set back to 1 at the
        // end.
        Interface.LoadControlsSettings();
        Assert.True(Interface.UseAccelerometer);
        PlayerPrefs.SetInt("UseAccelerometer", 0);
        Interface.LoadControlsSettings();
        Assert.False(Interface.UseAccelerometer);
        PlayerPrefs.SetInt("UseAccelerometer", 1);
    }

    [Fact]
    public void LocalizatorReadsTheLanguagesTableAndFallsBackToTheKey()
    {
        Player.Clear();
        SystemLanguage language = Localizator.defaultLanguage;
        try
        {
            // Each language file holds key=value lines. GetString returns the mapped value, or the
            // key itself when the key is missing or the language has no file written here.
            Scene.WriteResource("Localization/Russian.txt", "Win=Победа\nBack=Назад\n");
            Localizator.defaultLanguage = SystemLanguage.Russian;
            Assert.Equal("Победа", Localizator.GetString("Win"));
            Assert.Equal("Start Game", Localizator.GetString("Start Game"));
            Localizator.defaultLanguage = SystemLanguage.Korean;
            Assert.Equal("Win", Localizator.GetString("Win"));
        }
        finally
        {
            Localizator.defaultLanguage = language;
        }
    }
}
