/*
 * Builds the objects of a scene when the engine asks for it by build index. Build maps indices 0
 * to 5 to one builder each and does nothing for any other index. The builders share small
 * factories: Make places a named object at a local position under an optional parent, and Sprite,
 * Particles, Sound, Button and NextButton each add a component on top of it. Each builder makes a
 * camera and the scene's script component. It then fills that script's public fields with the
 * objects the script needs, hides the ones it reveals later, and wires the buttons' OnClick
 * listeners.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// What each scene file would hold: the objects with their names, places and sizes, the
/// inspector's values and the buttons' OnClick entries. Sounds and pictures are named placeholders.
/// </summary>
public static class Scenes
{
    public static void Build(int scene)
    {
        switch (scene)
        {
            case 0:
                MainMenu();
                break;
            case 1:
                Selection();
                break;
            case 2:
                ColaMaking();
                break;
            case 3:
                Decoration();
                break;
            case 4:
                Carbonation();
                break;
            case 5:
                Last();
                break;
        }
    }

    /// <summary>
    /// The position is set after the parent, so x and y are relative to the parent. With no parent
    /// they are world coordinates.
    /// </summary>
    static GameObject Make(string name, float x, float y, GameObject parent = null)
    {
        GameObject made = new GameObject(name);
        made.transform.parent = parent?.transform;
        made.transform.localPosition = new Vector3(x, y, 0f);
        return made;
    }

    /// <summary>
    /// The sprite is named after the object, so Show prints that name. Width and height go into
    /// renderer.size, in world units.
    /// </summary>
    static SpriteRenderer Sprite(string name, float x, float y, float width, float height, GameObject parent = null)
    {
        SpriteRenderer renderer = Make(name, x, y, parent).AddComponent<SpriteRenderer>();
        renderer.sprite = new Sprite(name);
        renderer.size = new Vector2(width, height);
        return renderer;
    }

    static ParticleSystem Particles(string name)
    {
        return Make(name, 0f, 0f).AddComponent<ParticleSystem>();
    }

    /// <summary>
    /// With an owner, the source is added to that object and no new object is made. Without one, a
    /// new object named after the clip carries it.
    /// </summary>
    static AudioSource Sound(string name, GameObject owner = null)
    {
        AudioSource source = (owner ?? Make(name, 0f, 0f)).AddComponent<AudioSource>();
        source.clip = new AudioClip(name);
        return source;
    }

    /// <summary>
    /// A null onClick leaves the button with no listener. NextButton relies on this when it is
    /// given no action.
    /// </summary>
    static GameObject Button(string name, float x, float y, UnityAction onClick, GameObject parent = null)
    {
        GameObject button = Make(name, x, y, parent);
        Button click = button.AddComponent<Button>();
        if (onClick != null)
        {
            click.onClick.AddListener(onClick);
        }
        return button;
    }

    /// <summary>A Play, Next or Home button, with its particles, shown or not.</summary>
    static GameObject NextButton(string name, float x, float y, int scene, bool shown, UnityAction onClick = null, GameObject parent = null)
    {
        // The hit particles are made at the world origin, not under the button, so hiding the
        // button does not hide them.
        GameObject button = Button(name, x, y, onClick, parent);
        GoToNextSceneScript next = button.AddComponent<GoToNextSceneScript>();
        next.sceneNumber = scene;
        next.hit = Particles(name + "Hit");
        // Activation comes last, after every component has been added and its fields set.
        button.SetActive(shown);
        return button;
    }

    static void Camera(float x)
    {
        // The camera is pulled back to z -10, so sprites at z 0 lie in front of it. The x value
        // chooses which part of the world the scene opens on.
        Make("Main Camera", x, 0f).AddComponent<Camera>().transform.position = new Vector3(x, 0f, -10f);
    }

    static void MainMenu()
    {
        Camera(0f);
        SpriteRenderer background = Sprite("Background", 0f, 0f, 16f, 10f);
        // The background starts tinted light blue.
        background.color = new Color(0.5f, 0.7f, 1f, 1f);
        background.gameObject.AddComponent<ColorToNormal>();
        MainScene main = Make("MainScene", 0f, 0f).AddComponent<MainScene>();
        main.title = Sprite("Title", 0f, 3.5f, 6f, 1.5f).gameObject;
        main.LargeTank = Sprite("LargeTank", -4f, -1f, 3f, 4f).gameObject;
        // The cola texture is a child of the large tank at local 0,0, so it moves with the tank.
        main.colaTextureInLargeTank = Sprite("ColaTexture", 0f, 0f, 3f, 4f, main.LargeTank);
        main.FillingMachine = Make("FillingMachine", 4f, -1f).AddComponent<Animator>();
        AudioSource music = Sound("BackgroundMusic");
        music.loop = true;
        music.Play();
        Sound("WelcomeToEnergyColaDrinkFactory");
        // Play leads to scene 1 and is shown from the start.
        GameObject play = NextButton("Play", 0f, -3f, 1, true);
        play.GetComponent<GoToNextSceneScript>().showAdmobInterstitial = true;

        ExitPopUp exit = Make("ExitPopUp", 0f, 0f).AddComponent<ExitPopUp>();
        exit.playOfMainPage = play;
        // The Rate button's listener is a method on the MainScene component.
        exit.rateOfMainPage = Button("Rate", 5f, -3f, main.RateUsButton);
        exit.blackTexture = Sprite("BlackTexture", 0f, 0f, 20f, 12f).gameObject;
        exit.ExitPopBg = Sprite("ExitPopBg", 0f, 0f, 8f, 5f).gameObject;
        // Yes and No are children of the pop-up background, so they are placed relative to it and
        // hide with it.
        Button("Yes", -1.5f, -1f, exit.YesButton, exit.ExitPopBg);
        Button("No", 1.5f, -1f, exit.NoButton, exit.ExitPopBg);
        exit.buttonAudioSource = Sound("ButtonClick", exit.gameObject);
        // The click clip is taken from the source just made, so both fields hold the same clip.
        exit.buttonClickSound = exit.buttonAudioSource.clip;

        // Kept singletons: when this scene loads again, the copies built here destroy themselves.
        GameObject soundObject = Make("SoundManager", 0f, 0f);
        // Two sources on one object: SoundManager's PlayLoop and StopLoop touch only loopSource,
        // so one-shot effects on effectSource never stop the looping sound.
        AudioSource effectSource = soundObject.AddComponent<AudioSource>(), loopSource = soundObject.AddComponent<AudioSource>();
        SoundManager sounds = soundObject.AddComponent<SoundManager>();
        sounds.effectSource = effectSource;
        sounds.loopSource = loopSource;
        sounds.PSCompletionEffect = new AudioClip("PSCompletionEffect");
        sounds.buttonClick = new AudioClip("ButtonClick");
        sounds.hitPSEffect = new AudioClip("HitPSEffect");
        sounds.LetsPlay = new AudioClip("LetsPlay");
        sounds.LetsGetCreative = new AudioClip("LetsGetCreative");
        // The cheer-up clips are indexed 0 to 2 in this order.
        sounds.arrayOfCheerUps = new[] { new AudioClip("WellDone"), new AudioClip("Awesome"), new AudioClip("Excellent") };

        GameObject faderObject = Make("ScreenFader", 0f, 0f);
        // The overlay is 100 by 100 units, centred on the kept fader object at the origin, so it
        // still spans the views of the cameras placed between x -8 and 0 in later scenes.
        SpriteRenderer overlay = Sprite("BlackOverlay", 0f, 0f, 100f, 100f, faderObject);
        // Alpha 0 leaves the screen uncovered at start; ScreenFader.sceneLoaded fades this alpha.
        overlay.color = new Color(0f, 0f, 0f, 0f);
        // The high sorting order draws the overlay above the scene sprites, which keep the default
        // order.
        overlay.sortingOrder = 1000;
        ScreenFader fader = faderObject.AddComponent<ScreenFader>();
        fader.blackOverlay = overlay;
        // ScreenFader uses this value as the fade's duration in seconds.
        fader.FadingSpeed = 1f;
    }

    static void Selection()
    {
        Camera(0f);
        SelectionScene selection = Make("SelectionScene", 0f, 0f).AddComponent<SelectionScene>();
        // Each button records its choice through SelectItem, 0 for bottle and 1 for can, and both
        // go on to scene 2.
        NextButton("BottleButton", -3f, 0f, 2, true, () => selection.SelectItem(0));
        NextButton("CanButton", 3f, 0f, 2, true, () => selection.SelectItem(1));
    }

    /// <summary>Three ingredients, each with its label (Animator) and pouring particles.</summary>
    static GameObject Ingredients(string name)
    {
        // The set sits at 0.3,1.2, and its three ingredients sit at local x -1.3, 0 and 1.3, which
        // is world x -1.0, 0.3 and 1.6.
        GameObject set = Make(name, 0.3f, 1.2f);
        string[] names = { "Sugar", "Caramel", "Flavour" };
        for (int i = 0; i < names.Length; i++)
        {
            GameObject ingredient = Sprite(names[i], 1.3f * i - 1.3f, 0f, 0.8f, 0.8f, set).gameObject;
            // Each ingredient gets its label 0.6 above and its pouring particles 0.5 below, both
            // as children.
            Make("Text", 0f, 0.6f, ingredient).AddComponent<Animator>();
            Make("PouringPS", 0f, -0.5f, ingredient).AddComponent<ParticleSystem>();
        }
        // The whole set starts hidden.
        set.SetActive(false);
        return set;
    }

    /// <summary>Two items off to the right, under a parent of their own.</summary>
    static GameObject[] Items(string group, string name, float y, bool bottle)
    {
        // The parent is placed at x 13, off to the right of the camera at -5. Its two items sit at
        // local x 0 and 1.5, which is world x 13 and 14.5.
        GameObject parent = Make(group, 13f, y);
        GameObject[] items = new GameObject[2];
        for (int i = 0; i < items.Length; i++)
        {
            // Both items get the same name, so finding one by that name gives only one of them.
            // Bottles are 2 tall and cans 1.2.
            items[i] = Sprite(name, 1.5f * i, 0f, 0.8f, bottle ? 2f : 1.2f, parent).gameObject;
            if (bottle)
            {
                SpriteRenderer liquid = Sprite("BottleLiquid", 0f, -0.5f, 0.7f, 0.2f, items[i]);
                // The liquid starts at a tenth of its height.
                liquid.transform.localScale = new Vector3(1f, 0.1f, 1f);
            }
        }
        return items;
    }

    static void ColaMaking()
    {
        Camera(-5f);
        ColaMakingScene scene = Make("ColaMakingScene", 0f, 0f).AddComponent<ColaMakingScene>();
        // The field name waterValv is kept as the script declares it.
        scene.waterValv = Sprite("WaterValve", -6.51f, 0.7f, 0.8f, 0.8f).gameObject;
        scene.arrayOfCandleFire = new[] { Particles("CandleFire1"), Particles("CandleFire2") };
        GameObject smallTank = Sprite("SmallTank", -4.5f, 1f, 1.5f, 2f).gameObject;
        scene.waterInSmallTank = Sprite("WaterInSmallTank", 0f, 0f, 1.4f, 1.8f, smallTank).transform;
        scene.waterInSmallTankPS = Particles("WaterInSmallTankPS");
        // Index 0 holds the bottle ingredients and index 1 the can ingredients, matching
        // SelectionScene.itemNumber.
        scene.setOfItemIngredients = new[] { Ingredients("BottleIngredients"), Ingredients("CanIngredients") };
        scene.handle = Sprite("Handle", 0.02f, -2.7f, 0.8f, 0.8f);

        scene.LargeTank = Sprite("LargeTank", -2.5f, -0.8f, 2.5f, 3f).gameObject;
        Make("WaterPS", 0f, 1.5f, scene.LargeTank).AddComponent<ParticleSystem>();
        scene.waterInLargeTank = Sprite("WaterInLargeTank", 0f, 0f, 2.4f, 2.8f, scene.LargeTank).transform;
        // A y scale of 0 starts the large tank's water empty.
        scene.waterInLargeTank.localScale = new Vector3(1f, 0f, 1f);
        scene.colaTextureInLargeTank = Sprite("ColaTexture", 0f, 0f, 2.4f, 2.8f, scene.LargeTank);
        // The cola texture starts fully transparent.
        scene.colaTextureInLargeTank.color = new Color(1f, 1f, 1f, 0f);

        scene.ArrayOfBottles = Items("Bottles", "Bottle", -1f, true);
        scene.ArrayOfCans = Items("Cans", "Can", -3f, false);
        scene.fillingMachine = Make("FillingMachine", 4.84f, 1.2f);
        scene.fillingMachine.AddComponent<Animator>();
        // The chain is FillingMachine, then FillerPipeBase, FillerPipeHandle and FillerPipe, all
        // at local 0,0. The pipe and the machine therefore share position 4.84,1.2, and the pipe's
        // water particles sit 0.5 below it.
        GameObject pipe = Make("FillerPipe", 0f, 0f, Make("FillerPipeHandle", 0f, 0f, Make("FillerPipeBase", 0f, 0f, scene.fillingMachine)));
        Make("WaterPS", 0f, -0.5f, pipe).AddComponent<ParticleSystem>();
        // The drop area is a 1.2 by 1.6 collider at x 4.84, directly under the filler pipe.
        Make("BottlePlace", 4.84f, -1.7f).AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 1.6f);
        scene.ConveyBelt = Sprite("ConveyBelt", 6f, -2.8f, 8f, 0.4f).gameObject;

        scene.waterSound = new AudioClip("WaterSound");
        scene.pouringSound = new AudioClip("PouringSound");
        scene.fillingBottleSound = new AudioClip("FillingBottleSound");
        scene.Fireworks = Particles("Fireworks");
        scene.heart = Particles("Heart");
        scene.oneStar = Particles("OneStar");
        // Next leads to scene 3 and starts hidden, near the items at x 14.
        scene.nextButton = NextButton("Next", 14f, -4f, 3, false);
        scene.indicator = Sprite("Indicator", 0f, 0f, 0.5f, 1f).gameObject;
        scene.indicator.SetActive(false);
    }

    /// <summary>
    /// Index 0 to 2 maps to the names ending 1 to 3.
    /// </summary>
    static Sprite[] Pictures(string name)
    {
        return new[] { new Sprite(name + "1"), new Sprite(name + "2"), new Sprite(name + "3") };
    }

    /// <summary>
    /// Hidden items on a belt, each with a Cover; on the carbonation belt the covers show and each
    /// item has its GassPS.
    /// </summary>
    static GameObject[] BeltItems(string name, GameObject belt, int count, float firstX, float spacing, bool carbonation)
    {
        GameObject[] items = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            // Items run leftwards from firstX by spacing each. Two decoration items at spacing 8.5
            // sit at local x -17.16 and -25.66, which is world -8.16 and -16.66 on the belt at x
            // 9.
            items[i] = Sprite(name, firstX - spacing * i, 1.2f, 0.8f, name == "Bottle" ? 2f : 1.2f, belt).gameObject;
            // The cover gets a renderer with no sprite set, and it is drawn only on the
            // carbonation belt.
            Make("Cover", 0f, 0f, items[i]).AddComponent<SpriteRenderer>().enabled = carbonation;
            if (carbonation)
            {
                Make("GassPS", 0f, 1f, items[i]).AddComponent<ParticleSystem>();
            }
            // Every belt item starts hidden.
            items[i].SetActive(false);
        }
        return items;
    }

    /// <summary>A hidden panel of three texture buttons, each picking its texture.</summary>
    static GameObject TexturePanel(string name, GameObject grid, System.Action<int> pick)
    {
        GameObject panel = Make(name + "Panel", 0f, 0f, grid);
        for (int i = 0; i < 3; i++)
        {
            // The copy gives each listener its own index. The loop variable is shared by all three
            // lambdas and ends at 3, so capturing it directly would make every button pick 3.
            int texture = i;
            // The buttons stack down the panel at local y 2, 0 and -2.
            Button(name + (i + 1), 0f, 2f - 2f * i, () => pick(texture), panel);
        }
        panel.SetActive(false);
        return panel;
    }

    static void Decoration()
    {
        Camera(0f);
        DecorationScene scene = Make("DecorationScene", 0f, 0f).AddComponent<DecorationScene>();
        scene.gridPanel = Make("GridPanel", -5.5f, 0f);
        // The panels are indexed 0 for bottle and 1 for can, in the same order as
        // SelectionScene.itemNumber. Both hang under the grid panel.
        scene.arrayOfPanels = new[] { TexturePanel("BottleTexture", scene.gridPanel, scene.setCurrentBottleTextureTo), TexturePanel("CanTexture", scene.gridPanel, scene.setCurrentCanTextureTo) };
        // The button icons follow the same bottle-then-can order.
        scene.arrayOfButtonTextures = new[] { new Sprite("BottleIcon"), new Sprite("CanIcon") };
        scene.ColaButton = Button("ColaButton", -6f, 3.5f, scene.openDesiredPanel);
        scene.ColaButton.AddComponent<Image>();
        scene.arrayOfBottleCoverTextures = Pictures("BottleCover");
        scene.arrayOfCanCoverTextures = Pictures("CanCover");
        scene.conveyBelt = Sprite("ConveyBelt", 9f, -2f, 30f, 0.4f).gameObject;
        // The belt items are copied into lists because the scene's fields are List<GameObject>.
        scene.arrayOfBottles = new List<GameObject>(BeltItems("Bottle", scene.conveyBelt, 2, -17.16f, 8.5f, false));
        scene.arrayOfCans = new List<GameObject>(BeltItems("Can", scene.conveyBelt, 2, -17.16f, 8.5f, false));
        scene.PrintingSound = new AudioClip("PrintingSound");
        scene.ConveyBeltSound = new AudioClip("ConveyBeltSound");
        scene.Fireworks = Particles("Fireworks");
        scene.ScanningMachine = Sprite("ScanningMachine", 0f, 0.64f, 2f, 1.5f).gameObject;
        // Next leads to scene 4 and starts hidden.
        scene.nextButton = NextButton("Next", 7f, -4f, 4, false);
        // The machine button is only a sprite with no Button component, so the press command
        // cannot reach it; it has to be tapped.
        scene.MachineButton = Sprite("MachineButton", 4f, -3.5f, 1f, 1f);
        scene.indicator = Sprite("Indicator", 4f, -2.5f, 0.5f, 1f).gameObject;
    }

    static GameObject SealingMachine(string name)
    {
        // Both sealing machines sit at 0.25,1.5 with an Animator and start hidden.
        GameObject machine = Make(name, 0.25f, 1.5f);
        machine.AddComponent<Animator>();
        machine.SetActive(false);
        return machine;
    }

    static void Carbonation()
    {
        Camera(0f);
        CarbonationScene scene = Make("CarbonationScene", 0f, 0f).AddComponent<CarbonationScene>();
        scene.bottleSealingMachine = SealingMachine("BottleSealingMachine");
        // The clip name is stored as a string for the scene script; no clip is built here.
        scene.AnimationClipName_Bottle = "BottleSealing";
        scene.canSealingMachine = SealingMachine("CanSealingMachine");
        scene.AnimationClipName_Can = "CanSealing";
        scene.ConveyBeltLines = Sprite("ConveyBeltLines", 9f, -2f, 30f, 0.4f).gameObject;
        // Four items at spacing 4.25 sit at local x -17.35, -21.6, -25.85 and -30.1. Each has a
        // shown cover and gas particles.
        scene.arrayOfBottles = BeltItems("Bottle", scene.ConveyBeltLines, 4, -17.35f, 4.25f, true);
        scene.arrayOfCans = BeltItems("Can", scene.ConveyBeltLines, 4, -17.35f, 4.25f, true);
        scene.arrayOfBottleTextures = Pictures("BottleCover");
        scene.arrayOfCanTextures = Pictures("CanCover");
        scene.carbonationMachine = Sprite("CarbonationMachine", -4f, 1.5f, 2f, 2f).gameObject;
        // This field holds the particles' GameObject, not the ParticleSystem component.
        scene.carbonPS = Make("CarbonationPS", 0f, -1f, scene.carbonationMachine);
        scene.carbonPS.AddComponent<ParticleSystem>();
        scene.CMHandle = Sprite("CMHandle", -2.63f, 1f, 0.6f, 0.6f).gameObject;
        scene.ConveyBeltSound = new AudioClip("ConveyBeltSound");
        scene.waterFillingSound = new AudioClip("WaterFillingSound");
        scene.machineWorkingSound = new AudioClip("MachineWorkingSound");
        scene.Fireworks = Particles("Fireworks");
        scene.heart = Particles("Heart");
        // Next leads to scene 5 and starts hidden.
        scene.nextButton = NextButton("Next", 7f, -4f, 5, false);
        scene.indicator = Sprite("Indicator", 0f, 0f, 0.5f, 1f).gameObject;
    }

    static void Last()
    {
        // The camera opens at x -8, where the truck stands.
        Camera(-8f);
        LastScene scene = Make("LastScene", 0f, 0f).AddComponent<LastScene>();
        scene.car = Sprite("Truck", -7f, -1.5f, 4f, 2.5f).gameObject;
        Sprite("Body", 0.5f, 0.3f, 3f, 2f, scene.car);
        SpriteRenderer backDoor = Sprite("backDoor", -1.23f, 0.3f, 1.2f, 1.6f, scene.car);
        // The collider takes the door's drawn size, so taps land on exactly what is shown.
        backDoor.gameObject.AddComponent<BoxCollider2D>().size = backDoor.size;
        Sprite("FrontTyre", 1.2f, -1f, 0.8f, 0.8f, scene.car);
        Sprite("BackTyre", -1.2f, -1f, 0.8f, 0.8f, scene.car);
        scene.carSpeed = 0.1f;
        scene.TyreRotationSpeed = 5f;
        scene.box = Sprite("Box", -3f, -3f, 1f, 1f).gameObject;
        // The car button starts hidden.
        scene.carControllerButton = Button("CarButton", -5f, 3f, scene.StartCarButton);
        scene.carControllerButton.SetActive(false);
        // The panel sits at x 9.3, far right of the camera at -8, and starts hidden along with its
        // Home and Rate buttons.
        scene.buttonPanel = Make("ButtonPanel", 9.3f, 0f);
        // Home leads back to scene 0. It has no listener of its own.
        NextButton("Home", -2f, 0f, 0, true, null, scene.buttonPanel);
        Button("Rate", 2f, 0f, scene.RateUsButton, scene.buttonPanel);
        scene.buttonPanel.SetActive(false);
        scene.CarSound = new AudioClip("CarSound");
        scene.Fireworks = Particles("Fireworks");
        scene.heart = Particles("Heart");
        scene.star = Particles("Star");
        scene.CarFogPS = Particles("CarFogPS");
        scene.indicator = Sprite("Indicator", 0f, 0f, 0.5f, 1f).gameObject;
        scene.indicator.SetActive(false);
    }
}
