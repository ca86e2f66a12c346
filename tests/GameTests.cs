using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in keeps its state in statics: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays the game from scene 0 through the example's commands.</summary>
public class GameTests
{
    /// <summary>
    /// xUnit builds a new GameTests for each test, so every test gets a fresh writer and its first
    /// Play calls Program.Begin.
    /// </summary>
    readonly StringWriter trace = new StringWriter();

    void Play(params string[] commands)
    {
        // Later calls in the same test skip this, so their commands carry on from where the last
        // call left the game.
        if (Engine.output != trace)
        {
            Engine.output = trace;
            Program.Begin();
        }
        foreach (string command in commands)
        {
            Program.Run(command);
        }
    }

    int Count(string line)
    {
        // Engine.Log writes the time, a space and the text, so Count("scene 1") matches "1.10
        // scene 1". TrimEnd drops a trailing carriage return, and any line that merely ends in the
        // same words counts too.
        return trace.ToString().Split('\n').Count(l => l.TrimEnd().EndsWith(" " + line));
    }

    /// <summary>Plays from scene 0 up to the start of the given scene, with bottles or cans.</summary>
    static readonly string[] MakeCola = { "tap WaterValve", "wait 12.6", "tap Sugar", "wait 2", "tap Caramel", "wait 2", "tap Flavour", "wait 2", "tap Handle", "wait 7.6" };

    /// <summary>
    /// Each step adds to the ones below it: scene 3 adds cola making and two drags to BottlePlace,
    /// scene 4 adds two decoration rounds (firstCover, then secondCover) and Next, and scene 5 adds
    /// four CMHandle taps. Any scene of 2 or less plays only the menu and the selection. PlayTo(4,
    /// "Can") thus ends by pressing CanTexture2, then CanTexture3, then Next.
    /// </summary>
    void PlayTo(int scene, string item, int firstCover = 2, int secondCover = 3)
    {
        Play("press Play", "wait 1.1", "press " + item + "Button", "wait 1.1");
        if (scene > 2)
        {
            Play(MakeCola);
            Play("drag 11.13,0.97 BottlePlace", "wait 7.6", "drag 11.13,0.97 BottlePlace", "wait 7.6", "press Next", "wait 1.1");
        }
        foreach (int cover in scene > 3 ? new[] { firstCover, secondCover } : new int[0])
        {
            Play("press ColaButton", "wait 1", "press " + item + "Texture" + cover, "tap MachineButton", "wait 7.1");
        }
        if (scene > 3)
        {
            Play("press Next", "wait 1.1");
        }
        if (scene > 4)
        {
            Play("tap CMHandle", "wait 6.5", "tap CMHandle", "wait 6.5", "tap CMHandle", "wait 6.5", "tap CMHandle", "wait 6.5", "press Next", "wait 1.1");
        }
    }

    static string[] Covers(string item)
    {
        // Objects come in creation order, and each one with the item's name must have a direct
        // child named Cover that carries a SpriteRenderer, or the lookup throws.
        return Engine.objects.Where(o => o.name == item).Select(o => o.transform.Find("Cover").GetComponent<SpriteRenderer>().sprite.name).ToArray();
    }

    static GameObject Shown(string name)
    {
        // Hidden objects give null, so Assert.Null on the result passes for an object that is
        // hidden as well as for one that is gone.
        return GameObject.Find(name);
    }

    [Fact]
    public void MainMenuStartsAndKeepsOneMusic()
    {
        Play("wait 4.3");
        Assert.Equal(1, Count("sound WelcomeToEnergyColaDrinkFactory"));
        Assert.Equal(2, Count("animation FillingMachine FillingMachineAnimation_Bottle"));
        Assert.NotEqual(0f, Shown("Title").transform.rotation.eulerAngles.z);

        // Loading scene 0 a second time must leave one music object and one sound manager alive,
        // while the welcome sound plays again.
        LoadingScene.LoadScene(0);
        Play("wait 1");
        Assert.Single(Engine.objects, o => o.name == "BackgroundMusic");
        Assert.Single(Engine.objects, o => o.name == "SoundManager");
        Assert.Equal(2, Count("sound WelcomeToEnergyColaDrinkFactory"));
    }

    [Fact]
    public void EscapeOpensTheExitPopupNoClosesItYesQuits()
    {
        Play("key escape");
        Assert.NotNull(Shown("ExitPopBg"));
        Assert.Null(Shown("Play"));
        Assert.Null(Shown("Rate"));

        Play("press No");
        Assert.Null(Shown("ExitPopBg"));
        Assert.NotNull(Shown("Play"));
        Assert.NotNull(Shown("Rate"));

        Play("key escape", "press Yes");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void RateUsOpensTheStorePage()
    {
        Play("press Rate");
        Assert.Equal(1, Count("open " + TsAdsManager.storePage));
    }

    [Fact]
    public void PlayShowsItsAdFadesOutAndLoadsSceneOne()
    {
        Play("press Play", "wait 0.5");
        SpriteRenderer overlay = Shown("BlackOverlay").GetComponent<SpriteRenderer>();
        Assert.Equal(1, Count("ad AdMob interstitial"));
        Assert.Equal(1, Count("particles PlayHit play"));
        // Half a second in, the fade is part way and scene 1 is not loaded yet; 0.6 seconds more
        // passes the load.
        Assert.InRange(overlay.color.a, 0.3f, 0.7f);
        Assert.Equal(0, Count("scene 1"));

        Play("wait 0.6");
        Assert.Equal(1, Count("scene 1"));
        Play("wait 1.1");
        Assert.Equal(0f, overlay.color.a);
    }

    [Fact]
    public void TheSelectionButtonsSetTheItemNumberAndGoOn()
    {
        Play("press Play", "wait 1.1", "press CanButton", "wait 1.1");
        Assert.Equal(1, SelectionScene.itemNumber);
        Assert.Equal(1, Count("scene 2"));

        // Begin runs again on the same trace, so this test's counts add up across both rounds.
        Program.Begin();
        Play("press Play", "wait 1.1", "press BottleButton", "wait 1.1");
        Assert.Equal(0, SelectionScene.itemNumber);
        Assert.Equal(2, Count("scene 2"));
    }

    [Fact]
    public void ColaMakingFillsTheBottles()
    {
        PlayTo(2, "Bottle");
        Play(MakeCola);
        Play("drag 11.13,0.97 BottlePlace", "wait 7.6", "drag 11.13,0.97 BottlePlace", "wait 7.6");
        // Assert.All also passes when no BottleLiquid object exists.
        Assert.All(Engine.objects.Where(o => o.name == "BottleLiquid"), l => Assert.True(l.GetComponent<SpriteRenderer>().size.y > 4f));
        Play("press Next", "wait 1.1");
        Assert.Equal(1, Count("loop WaterSound"));
        Assert.Equal(3, Count("particles PouringPS play"));
        Assert.Equal(2, Count("animation FillingMachine FillingMachineAnimation_Bottle"));
        Assert.Equal(1, Count("scene 3"));
    }

    [Fact]
    public void ColaMakingFillsTheCansWithTheirOwnAnimationAndSound()
    {
        PlayTo(3, "Can");
        Assert.Equal(2, Count("animation FillingMachine FillingMachineAnimation_Can"));
        Assert.Equal(2, Count("sound FillingBottleSound"));
        Assert.Equal(0, Count("animation FillingMachine FillingMachineAnimation_Bottle"));
        Assert.Equal(1, Count("scene 3"));
    }

    [Fact]
    public void TheHandleDoesNothingBeforeTheIngredientsArePoured()
    {
        PlayTo(2, "Bottle");
        Play("tap WaterValve", "wait 12.6", "tap Handle", "wait 7");
        Assert.False(Shown("Handle").GetComponent<SpriteRenderer>().flipY);
        Assert.Equal(1, Count("particles Fireworks play"));
    }

    [Fact]
    public void AnItemReleasedAwayFromItsPlaceGoesBack()
    {
        PlayTo(2, "Can");
        Play(MakeCola);
        Play("drag 11.13,0.97 9,0");
        Vector3 back = Shown("Can").transform.position;
        Assert.Equal(11.13f, back.x, 0.001f);
        Assert.Equal(0.97f, back.y, 0.001f);
    }

    [Fact]
    public void DecorationPrintsThePickedCoverOnEachItem()
    {
        PlayTo(4, "Bottle");
        Assert.Equal(2, Count("sound PrintingSound"));
        Assert.Equal(1, Count("scene 4"));
        // Texture buttons 2 and 3 are expected to be stored as 1 and 2.
        Assert.Equal(new[] { 1, 2 }, DecorationScene.selectedTextureNo);
    }

    [Fact]
    public void CarbonationSealsEachItemWearingItsCoverThenStops()
    {
        PlayTo(4, "Can");
        Assert.Equal(new[] { "CanCover2", "CanCover2", "CanCover3", "CanCover3" }, Covers("Can"));
        // Four taps seal the four cans; a fifth tap after that adds no carbonation particles, so
        // the count stays at four.
        Play("tap CMHandle", "wait 6.5", "tap CMHandle", "wait 6.5", "tap CMHandle", "wait 6.5", "tap CMHandle", "wait 6.5");
        Assert.Equal(4, Count("animation CanSealingMachine CanSealing"));
        Assert.NotNull(Shown("Next"));
        Play("tap CMHandle", "wait 6.5");
        Assert.Equal(4, Count("particles CarbonationPS play"));
    }

    [Fact]
    public void TheMachineButtonDoesNothingBeforeATextureIsPicked()
    {
        PlayTo(3, "Bottle");
        Play("tap MachineButton", "wait 4");
        Assert.Equal(0.64f, Shown("ScanningMachine").transform.position.y, 0.001f);
        Assert.Equal(0, Count("sound PrintingSound"));
    }

    [Fact]
    public void TheTruckTakesTheBoxAndDrivesOffThenHomeGoesBackToTheMenu()
    {
        PlayTo(5, "Bottle");
        Play("drag Box backDoor", "wait 2.1", "press CarButton", "wait 3");
        Transform truck = Shown("Truck").transform;
        Assert.True(truck.position.x >= 5.83f);
        // Once dropped on the back door, the box must ride along as a child of the truck.
        Assert.Equal(truck, Shown("Box").transform.parent);
        Assert.NotEqual(0f, Shown("FrontTyre").transform.rotation.eulerAngles.z);
        Assert.Equal(1, Count("shown ButtonPanel"));
        Assert.Equal(1, Count("stop CarSound"));

        Play("press Rate", "press Home", "wait 1.1");
        Assert.Equal(1, Count("open " + TsAdsManager.storePage));
        Assert.Equal(2, Count("scene 0"));
        Assert.Single(Engine.objects, o => o.name == "BackgroundMusic");
    }

    [Fact]
    public void ASecondRoundWorksLikeTheFirstAndCarbonatesItsOwnCovers()
    {
        // The first round picks cover 1 twice; the second round, reached through Home, must show
        // only its own covers 2 and 3 and none of the first round's.
        PlayTo(5, "Bottle", 1, 1);
        Play("drag Box backDoor", "wait 2.1", "press CarButton", "wait 3", "press Home", "wait 1.1");
        PlayTo(4, "Bottle");
        Assert.Equal(new[] { "BottleCover2", "BottleCover2", "BottleCover3", "BottleCover3" }, Covers("Bottle"));
    }

    [Fact]
    public void TheBoxReleasedAwayFromTheDoorGoesBack()
    {
        PlayTo(5, "Can");
        Play("drag Box 0,2");
        Assert.Equal(-3f, Shown("Box").transform.position.x, 0.001f);
        Assert.Equal(-3f, Shown("Box").transform.position.y, 0.001f);
        Assert.Null(Shown("CarButton"));
    }

    [Fact]
    public void ATintFadesBackToWhite()
    {
        Play("wait 0.1");
        SpriteRenderer background = Shown("Background").GetComponent<SpriteRenderer>();
        // After 0.1 seconds the background is still tinted; three seconds later its red and green
        // are back near 1.
        Assert.True(background.color.r < 0.7f);
        Play("wait 3");
        Assert.True(background.color.r > 0.99f && background.color.g > 0.99f);
    }
}
