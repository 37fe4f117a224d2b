// The host's part of the game: the content of each scene by name, as the scene files would hold
// it (objects, components, the fields a designer sets, tags and prefabs). Art and sound are blank
// placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds every scene in code, creating objects and wiring their components straight away. The
/// stage builders share the helpers for dog body, sheep, triggers and screens, so tags and
/// colliders stay the same across stages.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Returns true once a scene is built. Returns false, having built nothing, for a name that is
    /// neither one of the three fixed screens nor a stage name. This fits the Func&lt;string,
    /// bool&gt; shape of Host.SceneContent.
    /// </summary>
    public static bool Build(string scene)
    {
        // Matches Stage<world>-<level> with world 1 to 5 and level 1 to 10. For example,
        // "Stage3-10" gives world 3 and level 10, while "Stage3-0", "Stage3-11", "Stage3-01" and
        // "Stage6-1" all fail.
        Match stage = Regex.Match(scene, @"^Stage([1-5])-([1-9]|10)$");
        switch (scene)
        {
            case "Splash": Splash(); return true;
            case "MainMenu": MainMenu(); return true;
            case "Loading": Loading(); return true;
        }
        // The fixed names already returned inside the switch, so the match only matters here. Each
        // group holds one or two digits, so int.Parse cannot fail on it.
        if (!stage.Success) return false;
        Stage(int.Parse(stage.Groups[1].Value), int.Parse(stage.Groups[2].Value));
        return true;
    }

    static void Splash()
    {
        AudioManager audio = Add<AudioManager>(Obj("AudioManager"), a =>
        {
            // One clip per name of AudioManager.ClipNames, named after it and in the order
            // Enum.GetNames gives, which is the order of the enum's values.
            a.clips = Enum.GetNames(typeof(AudioManager.ClipNames)).Select(n => new AudioClip(n, 0.5f)).ToArray();
        });
        audio.gameObject.AddComponent<AudioSource>();
        GameObject music = Obj("Music", audio.transform);
        // The music gets its own child object and AudioSource, separate from the manager's source.
        // That source is added before MusicManager because MusicManager's Awake takes the
        // AudioSource from its own object.
        music.AddComponent<AudioSource>();
        audio.music = Add<MusicManager>(music, m =>
        {
            m.gamePlayBSO = new AudioClip("GamePlay", 60);
            m.winBSO = new AudioClip("Win", 20);
            m.loseBSO = new AudioClip("Lose", 20);
        });

        Transform canvas = UI("Canvas", null).transform;
        // Each of the three phases lasts one second. Only the publisher image starts active; the
        // developer image is built inactive.
        Add<splash>(Obj("Splash"), s =>
        {
            s.hasPublisher = true;
            s.appearingImg = true;
            s.maxTimeToAppear = 1;
            s.maxTimeToStay = 1;
            s.maxTimeToDisAppear = 1;
            s.PublisherSplashImg = Picture("Publisher", canvas);
            s.DeveloperSplashImg = Picture("Developer", canvas, false);
        });
    }

    static void MainMenu()
    {
        Transform canvas = UI("Canvas", null).transform;
        // The message panel starts hidden. The two reward panels are direct children of the
        // canvas, and each holds its own bones label, which is handed to the manager below.
        GameObject message = UI("Message", canvas, false);
        GameObject loginReward = UI("LoginReward", canvas);
        GameObject inviteReward = UI("InviteReward", canvas);
        Add<MainMenuManager>(Obj("MainMenuManager"), m =>
        {
            m.bones_txt = Label("Bones", canvas);
            m.message_pn = message;
            m.messageTitle_txt = Label("MessageTitle", message.transform);
            m.messageText_txt = Label("MessageText", message.transform);
            m.login_Pn = UI("Login", canvas);
            m.loginSettings_Pn = UI("LoginSettings", canvas);
            m.loggedSettings_Pn = UI("LoggedSettings", canvas, false);
            m.invite_pn = UI("Invite", canvas, false);
            m.FBLoginReward_go = loginReward;
            m.FBInviteReward_go = inviteReward;
            m.FBLoginReward_txt = Label("LoginRewardBones", loginReward.transform);
            m.FBInviteReward_txt = Label("InviteRewardBones", inviteReward.transform);
        });
        Add<FacebookManager>(Obj("FacebookManager"), f =>
        {
            f.FbLoginReward_int = 50;
            f.FbInviteReward_int = 25;
        });
        Add<GPGDemo>(Obj("GPGDemo"));

        // Both shop panels start inactive and point at each other: ShopBonesManager.DogShop holds
        // the dog shop panel and DogShop.shopBones holds the bones panel.
        GameObject shop = UI("DogShop", canvas, false);
        GameObject bonesShop = UI("ShopBones", canvas, false);
        Add<ShopBonesManager>(bonesShop, s => s.DogShop = shop);
        Transform t = shop.transform;
        Add<DogShop>(shop, d =>
        {
            d.currentDogCost_txt = Label("DogCost", t);
            d.buyButton_go = UI("Buy", t);
            d.currentDogName_txt = Label("DogName", t);
            // Each skill row is five star images (for example SpeedStar1 to SpeedStar5), plus a
            // bone image and a cost label. All are direct children of the shop panel.
            d.speed_imgs = Stars("Speed", t);
            d.speedBone_img = Picture("SpeedBone", t);
            d.speedCost_txt = Label("SpeedCost", t);
            d.obey_imgs = Stars("Obey", t);
            d.obeyBone_img = Picture("ObeyBone", t);
            d.obeyCost_txt = Label("ObeyCost", t);
            d.stealth_imgs = Stars("Stealth", t);
            d.stealthBone_img = Picture("StealthBone", t);
            d.stealthCost_txt = Label("StealthCost", t);
            d.bark_imgs = Stars("Bark", t);
            d.barkBone_img = Picture("BarkBone", t);
            d.barkCost_txt = Label("BarkCost", t);
            d.strength_imgs = Stars("Strength", t);
            d.strengthBone_img = Picture("StrengthBone", t);
            d.strengthCost_txt = Label("StrengthCost", t);
            d.DisabledDog_color = new Color(0.4f, 0.4f, 0.4f);
            d.EnabledDog_color = Color.white;
            d.SelectedDog_color = new Color(0.3f, 0.9f, 0.3f);
            d.VAMBG_img = Picture("GermanShepherd", t);
            d.EKIBG_img = Picture("BorderCollie", t);
            d.GINBG_img = Picture("Boxer", t);
            d.BINBG_img = Picture("Dalmatian", t);
            d.RUBBG_img = Picture("Dane", t);
            d.GONBG_img = Picture("Doberman", t);
            d.shopBones = bonesShop;
            // One Button per skill, each on its own "Add" object, in the same order as the star
            // rows. So index 0 is Speed and index 4 is Strength.
            d.addSkills_btn = new[] { "Speed", "Obey", "Stealth", "Bark", "Strength" }.Select(s => Add<Button>(UI("Add" + s, t))).ToArray();
        });
    }

    static void Loading()
    {
        Transform canvas = UI("Canvas", null).transform;
        Add<LoadingManager>(Obj("LoadingManager"), l =>
        {
            l.dots_txt = Label("Dots", canvas);
            l.phrase_txt = Label("Phrase", canvas);
            // The labels start with empty text; these four phrases are the only ones the manager
            // is given.
            l.phrases_str = new[]
            {
                "Sheep follow the sheep beside them.",
                "A bark scares them further than your steps.",
                "Keep the whole flock in the zone for five seconds.",
                "Better dogs are waiting in the dog shop.",
            };
        });
    }

    static void Stage(int world, int level)
    {
        GameObject prefabs = Obj("Prefabs");
        // Deactivated before anything is built under it, so every child stays inactive in the
        // hierarchy and runs no scripts while it sits here. That covers the dog models, the four
        // screens, the card explosion and the sheep models.
        prefabs.SetActive(false);
        Transform canvas = UI("Canvas", null).transform;

        // The Dog root carries DogMovement and sits at z -6. Its child DogBody is what everything
        // else tracks: it holds the "Dog" tag, the Rigidbody and the collider. Sheep, camera,
        // manager and level objects are all handed this body, not the root.
        GameObject dog = Obj("Dog", null, 0, 0, -6);
        Add<DogMovement>(dog);
        GameObject dogBody = Obj("DogBody", dog.transform);
        dogBody.tag = "Dog";
        dogBody.AddComponent<Rigidbody>();
        Add<BoxCollider>(dogBody, c => c.size = new Vector3(1, 1, 1.5f));

        var sheeps = new List<GameObject>();
        // Positions are x = 2i - 2, with the middle sheep pushed forward one unit: (-2, 0, 0), (0,
        // 0, 1) and (2, 0, 0).
        for (int i = 0; i < 3; i++)
        {
            sheeps.Add(Sheep("Sheep" + (i + 1), new Vector3(2 * i - 2, 0, i == 1 ? 1 : 0), dogBody));
        }

        GameObject gameUI = UI("GameUI", canvas);
        GameObject tutorials = UI("Tutorials", canvas);
        GameObject manager = Obj("GameManager");
        manager.tag = "GameManager";
        manager.AddComponent<AudioSource>();
        Add<GameManager>(manager, g =>
        {
            // Six models, DogModel1 to DogModel6, so list index n holds DogModel(n+1). All sit
            // under the inactive Prefabs.
            g.dogsModels = Enumerable.Range(1, 6).Select(n => Model("DogModel" + n, prefabs.transform)).ToList();
            g.sheeps = sheeps;
            g.dogBody = dogBody;
            g.textTime = Label("Time", gameUI.transform);
            g.sheepsInZoneSeconds_txt = Label("ZoneMessage", gameUI.transform);
            g.gameUIImages = new List<Image> { Picture("PauseButton", gameUI.transform) };
            g.gameUI = gameUI;
            g.instantiateUI = canvas.gameObject;
            // Two 6 by 2 by 6 trigger zones at z 8, centred at x 0 and x 10. If each collider is
            // centred on its object, they cover x -3 to 3 and x 7 to 13.
            g.controlZones = new List<ControlZone> { Zone("Zone1", new Vector3(0, 0, 8)), Zone("Zone2", new Vector3(10, 0, 8)) };
            // The first level of the game shows how to play.
            g.tutorials_img = world == 1 && level == 1
                ? new[] { Picture("TutorialMove", tutorials.transform, false), Picture("TutorialBark", tutorials.transform, false) }
                : new Image[0];
            g.winUI = WinScreen(prefabs.transform);
            g.loseUI = LoseScreen(prefabs.transform);
            g.pauseUI = PauseScreen(prefabs.transform);
            g.cardsUI = CardsScreen(prefabs.transform);
        });

        // CameraPoint starts exactly where the camera starts but is a separate object. So
        // initialPosition keeps that spot whatever happens to the camera's own transform.
        GameObject cameraPoint = Obj("CameraPoint", null, 0, 10, -14);
        GameObject camera = Obj("Main Camera", null, 0, 10, -14);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        Add<CameraRotation>(camera, c =>
        {
            c.followedObject = dogBody.transform;
            c.objectReference = dogBody.transform;
            c.initialPosition = cameraPoint.transform;
        });

        // Only Stage1-2 adds the sample level objects. Every other stage is just the dog, three
        // sheep, two zones and the screens.
        if (world == 1 && level == 2)
        {
            LevelObjects(prefabs.transform, dogBody, camera);
        }
    }

    // A sheep: its body (child 0, tagged "SheepIA") and two ears, one for the dog's presence and
    // one for its bark.
    static GameObject Sheep(string name, Vector3 position, GameObject dogBody)
    {
        GameObject sheep = Obj(name, null, position.x, position.y, position.z);
        GameObject body = Obj("Body", sheep.transform);
        body.tag = "SheepIA";
        Add<Rigidbody>(body, r => r.isKinematic = true);
        Add<BoxCollider>(body, c => c.size = new Vector3(0.8f, 1, 1.2f));
        SheepMovement movement = Add<SheepMovement>(sheep, m =>
        {
            m.sheepBody = body;
            m.dogBody = dogBody;
            // GetComponentInParent searches the dog body and then its ancestors. The dog must
            // therefore already be built with DogMovement on the body or above it before any sheep
            // is made.
            m.dogMovement = dogBody.GetComponentInParent<DogMovement>();
            m.myAnimator = body.AddComponent<Animator>();
            m.velocity = 1;
            m.walkingVelocity = 1;
        });
        // The presence ear gets radius 2.5 and the bark ear 4, so a bark reaches further. Both
        // ears are added after the body, which keeps the body at child 0.
        Ear("Ear", sheep, movement, false, 2.5f);
        Ear("BarkEar", sheep, movement, true, 4);
        return sheep;
    }

    static void Ear(string name, GameObject sheep, SheepMovement movement, bool barkNeeded, float radius)
    {
        GameObject ear = Obj(name, sheep.transform);
        // Sheep group through the ears that hear the dog's presence.
        ear.tag = barkNeeded ? "Untagged" : "SheepEar";
        Add<CapsuleCollider>(ear, c => c.isTrigger = true);
        Add<SheepEscape>(ear, e =>
        {
            e.sheepMovement = movement;
            e.barkNeeded = barkNeeded;
            e.radius = radius;
        });
    }

    static ControlZone Zone(string name, Vector3 position)
    {
        GameObject zone = Obj(name, null, position.x, position.y, position.z);
        // With a default centre, a zone spans three units each way in x and z around its position.
        Add<BoxCollider>(zone, c => { c.isTrigger = true; c.size = new Vector3(6, 2, 6); });
        return Add<ControlZone>(zone);
    }

    static GameObject Model(string name, Transform prefabs)
    {
        GameObject model = Obj(name, prefabs);
        // Each model's Animator gets two layers, base and moving; the force-flock sheep below get
        // the same two.
        Add<Animator>(model, a => a.layers = new List<string> { "base", "moving" });
        return model;
    }

    static GameObject WinScreen(Transform prefabs)
    {
        GameObject win = UI("WinScreen", prefabs);
        Transform t = win.transform;
        WinManager manager = Add<WinManager>(win);
        // WinManager's fields are filled by name through Set, so these strings must match the
        // field names exactly.
        Set(manager, "currentLevel", Label("Title", t));
        Set(manager, "pointsUI", Label("Points", t));
        // Three labels, Star1 to Star3, each showing "*" and built inactive; the manager keeps
        // their GameObjects, not the Text components.
        Set(manager, "starsUI", Enumerable.Range(1, 3).Select(n => Label("Star" + n, t, "*", false).gameObject).ToArray());
        Set(manager, "next_btn", UI("Next", t));
        Set(manager, "loginFB", UI("LoginFB", t));
        Set(manager, "shareFB", UI("ShareFB", t));
        return win;
    }

    static GameObject LoseScreen(Transform prefabs)
    {
        GameObject lose = UI("LoseScreen", prefabs);
        Set(Add<LoseManager>(lose), "currentLevel", Label("Title", lose.transform));
        return lose;
    }

    static GameObject PauseScreen(Transform prefabs)
    {
        GameObject pause = UI("PauseScreen", prefabs);
        Add<PauseManager>(pause, p =>
        {
            p.soundOn = UI("SoundOn", pause.transform);
            p.soundOff = UI("SoundOff", pause.transform);
        });
        return pause;
    }

    static GameObject CardsScreen(Transform prefabs)
    {
        GameObject cards = UI("CardsScreen", prefabs);
        cards.AddComponent<Image>();
        // A single Explosion object, inactive under Prefabs, shared by all four cards.
        GameObject explosion = Obj("Explosion", prefabs);
        Add<CardsManager>(cards, c =>
        {
            // Four values, listed in the same order as the one-, ten-, twenty- and thirty-bone
            // card sprites below.
            c.stageBonds = new List<int> { 1, 10, 20, 30 };
            c.continueButton = UI("Continue", cards.transform, false);
            c.cardOneBone = new Sprite("CardOneBone");
            c.cardTenBones = new Sprite("CardTenBones");
            c.cardTwentyBones = new Sprite("CardTwentyBones");
            c.cardThirtyBones = new Sprite("CardThirtyBones");
            c.worldCardOneBone = new Sprite("WorldCardOneBone");
            c.worldCardHundrerBone = new Sprite("WorldCardHundredBones");
            // Range(2, 5) yields 2 to 6, so there are five sprites, WorldCardDog2 to
            // WorldCardDog6.
            c.worldCardSkin = Enumerable.Range(2, 5).Select(n => new Sprite("WorldCardDog" + n)).ToArray();
            c.worldCardRepiteBones = new Sprite("WorldCardReplay");
            c.howManyCardsAreAvailable = Label("CardsAvailable", cards.transform);
            c.cardTitle_txt = Label("CardsTitle", cards.transform);
            // Set by name through reflection, like WinManager's fields, because the code writes
            // them as fields rather than as public members.
            Set(c, "fondoNormal", Color.white);
            Set(c, "fondoMundo", new Color(1, 0.85f, 0.3f));
            // Each of the four cards (Card1 to Card4) gets a back sprite, a Button appended to
            // buttonsOverCards in card order, and a ChooseCard that knows its own object and the
            // shared explosion.
            for (int i = 1; i <= 4; i++)
            {
                GameObject card = UI("Card" + i, cards.transform);
                Add<Image>(card, image => image.sprite = new Sprite("CardBack"));
                c.buttonsOverCards.Add(card.AddComponent<Button>());
                Add<ChooseCard>(card, choose =>
                {
                    choose.thisCard = card;
                    choose.explosion_ps = explosion;
                });
            }
        });
        return cards;
    }

    // Every kind of level object, each set up to act.
    static void LevelObjects(Transform prefabs, GameObject dogBody, GameObject camera)
    {
        // Three sheep models under the inactive Prefabs, handed as one shared array to every flock
        // sheep.
        GameObject[] sheepModels = { Model("SheepModelA", prefabs), Model("SheepModelB", prefabs), Model("SheepModelC", prefabs) };
        GameObject flock = Obj("Flock", null, -20, 0, 0);
        Add<SheepIAManager>(flock);
        // Flock sheep sit at local x 0, 1.5 and 3 under the flock at x -20, so at world x -20,
        // -18.5 and -17. They are tagged "Sheep", unlike the bodies made by Sheep(), which carry
        // "SheepIA".
        for (int i = 0; i < 3; i++)
        {
            GameObject sheep = Obj("FlockSheep" + (i + 1), flock.transform, 1.5f * i, 0, 0);
            sheep.tag = "Sheep";
            Add<Rigidbody>(sheep, r => r.isKinematic = true);
            sheep.AddComponent<BoxCollider>();
            Add<SphereCollider>(sheep, c => { c.isTrigger = true; c.radius = 2; });
            sheep.AddComponent<Animator>();
            Add<SheepIA>(sheep, s =>
            {
                s.speed = 60;
                s.WalkSpeed = 60;
                s.sheepModels_prefab = sheepModels;
                s.sheepModelParent = Obj("Model", sheep.transform).transform;
                s.lightSheep = i == 2;
            });
            // Only the third sheep (i == 2) is a light sheep and gets a SheepTorch. The torch is
            // handed the SheepIA added just above on the same object, so that component must come
            // first.
            if (i == 2)
            {
                Add<SheepTorch>(sheep, t => t.sheep = sheep.GetComponent<SheepIA>());
            }
        }
        // A torch trigger of radius 2 at x -13. The light sheep sits 8 units further along z,
        // already has the light found, and is pointed at this torch.
        GameObject torch = Obj("Torch", null, -13, 0, 0);
        torch.tag = "Torch";
        Add<SphereCollider>(torch, c => { c.isTrigger = true; c.radius = 2; });
        SheepMovement torchSheep = Sheep("TorchSheep", new Vector3(-13, 0, 8), dogBody).GetComponent<SheepMovement>();
        torchSheep.lightSheep = true;
        torchSheep.lightFound = true;
        torchSheep.torch = torch.transform;
        // A sheep that stays eating where it is, and whose ears widen when the dog comes.
        GameObject stayingSheep = Sheep("StayingSheep", new Vector3(14, 0, 20), dogBody);
        stayingSheep.GetComponent<SheepMovement>().sheepStay = true;
        // Passing true also finds components on inactive objects, so both the presence ear and the
        // bark ear are marked.
        foreach (SheepEscape ear in stayingSheep.GetComponentsInChildren<SheepEscape>(true)) ear.sheepBetterEscape = true;
        // 10 units long along x and centred at x -20, so it spans about x -25 to -15, 4 units in
        // front of the flock along z.
        GameObject fence = Obj("Fence", null, -20, 0, -4);
        fence.tag = "Valla";
        Add<BoxCollider>(fence, c => c.size = new Vector3(10, 2, 0.5f));

        GameObject forceFlock = Obj("ForceFlock", null, 20, 0, -20);
        GameObject forceSheep = Obj("ForceSheep", forceFlock.transform);
        for (int i = 0; i < 3; i++)
        {
            GameObject sheep = Obj("ForceSheep" + (i + 1), forceSheep.transform, 2 * i, 0, 0);
            sheep.AddComponent<Rigidbody>();
            Add<Animator>(sheep, a => a.layers = new List<string> { "base", "moving" });
        }
        // The manager gets the group object rather than each sheep. The dog's speed comes from the
        // Rigidbody on the dog body, and a Rock at local (3, 3, 0) is the only repeller.
        Add<SheepIAManagerDoT4>(forceFlock, m =>
        {
            m.sheepsGroup = forceSheep;
            m.dog = dogBody.GetComponent<Rigidbody>();
            m.dogMaxVelocity = 20;
            m.repelers = new[] { Obj("Rock", forceFlock.transform, 3, 3, 0) };
        });

        GameObject predator = Obj("Predator", null, -15, 0, 20);
        // Slowed to 0.5 from the default 2. PredatorMovement chases objects tagged SheepIA, which
        // are the bodies made by Sheep(), not the flock sheep tagged Sheep.
        Add<PredatorMovement>(predator, p => p.velocity = 0.5f);
        GameObject predatorBody = Obj("PredatorBody", predator.transform);
        predatorBody.tag = "Predator";
        predatorBody.AddComponent<Rigidbody>();
        predatorBody.AddComponent<BoxCollider>();

        // Snow and wind are 6 by 2 by 4 box triggers at z -12, snow around x -6 and wind around x
        // 6; the wind pushes along +x.
        Add<SlowSnow>(Trigger("Snow", new Vector3(-6, 0, -12), new Vector3(6, 2, 4)), s =>
        {
            s.dogVelIn = 2;
            s.sheepVelIn = 1;
            s.predatorVelIn = 0.25f;
        });
        Add<WindForce>(Trigger("Wind", new Vector3(6, 0, -12), new Vector3(6, 2, 4)), w =>
        {
            w.directionX = 1;
            w.dogForce = 20;
            w.sheepForce = 10;
            w.predatorForce = 10;
        });

        Teleport a = Add<Teleport>(Trigger("TeleportA", new Vector3(-12, 0, -6), Vector3.one));
        Teleport b = Add<Teleport>(Trigger("TeleportB", new Vector3(12, 0, -6), Vector3.one));
        a.whereToTeleport = b.transform;
        b.whereToTeleport = a.transform;
        // The two teleports target each other. Both share one list instance, so a change to
        // either's subjectTag changes both.
        a.subjectTag = b.subjectTag = new List<string> { "Dog", "Sheep" };

        GameObject start = Obj("PlatformStart", null, 0, 0, 16);
        GameObject end = Obj("PlatformEnd", null, 6, 0, 16);
        // The platform starts at its start point. Because activateNeeded is set, it waits for the
        // switch, which counts one "Dog"-tagged object and shows "Dog x1" two units above itself.
        MovingObject platform = Add<MovingObject>(Obj("Platform", null, 0, 0, 16), m =>
        {
            m.startPoint = start.transform;
            m.endPoint = end.transform;
            m.activateNeeded = true;
        });
        GameObject switchObject = Trigger("Switch", new Vector3(-4, 0, 16), new Vector3(2, 2, 2));
        Add<SwithPlatform>(switchObject, s =>
        {
            s.theMovingObject = platform;
            s.isTrigger = true;
            s.tagObjects = "Dog";
            s.totalObjects = 1;
            s.worksLikeButton = false;
            s.activateText = true;
            s.platformText = Add<TextMesh>(Obj("SwitchText", switchObject.transform, 0, 2, 0), m => m.text = "Dog x1");
        });

        GameObject box = Obj("Box", null, 4, 0, -2);
        box.tag = "Box";
        // Tagged "Box", with a mass of 3 and a GravityObject.
        Add<Rigidbody>(box, r => r.mass = 3);
        box.AddComponent<BoxCollider>();
        box.AddComponent<GravityObject>();

        Add<FollowingObject>(Obj("DogShadow"), f =>
        {
            f.followedObject = dogBody.transform;
            // The shadow follows the dog body at a fixed height of 0.05.
            f.posY = 0.05f;
        });
        Add<LookAtBehaviour>(Obj("Sign", null, -3, 0, 12), l => l.Target = dogBody.transform);
        Obj("Billboard", null, 3, 2, 12).AddComponent<LookAtCameraBehaviour>();
        Add<RotateBehaviour>(Obj("Bone", null, 0, 1, 12), r => r.RotationAmount = new Vector3(0, 90, 0));
        GameObject river = Obj("River", null, 0, -0.5f, 24);
        Add<Renderer>(river, r => r.material = new Material("Water"));
        Add<ScrollBehaviour>(river, s => s.uvAnimationRate = new Vector2(0.5f, 0));
    }

    static GameObject Trigger(string name, Vector3 position, Vector3 size)
    {
        // A box trigger of the given size at a world position, on an object with no parent.
        GameObject go = Obj(name, null, position.x, position.y, position.z);
        Add<BoxCollider>(go, c => { c.isTrigger = true; c.size = size; });
        return go;
    }

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        // The parent is set first without keeping world position, so x, y, z are local to the
        // parent; with a null parent they are world coordinates.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static GameObject UI(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        // A RectTransform replaces the plain Transform and no position is set. When active is
        // false, this object and everything later built under it is inactive in the hierarchy.
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, Transform parent, string text = "", bool active = true)
    {
        Text label = UI(name, parent, active).AddComponent<Text>();
        // The default text is empty, so at build time only the star labels show anything.
        label.text = text;
        return label;
    }

    static Image Picture(string name, Transform parent, bool active = true) => UI(name, parent, active).AddComponent<Image>();

    static Image[] Stars(string skill, Transform parent) => Enumerable.Range(1, 5).Select(n => Picture(skill + "Star" + n, parent)).ToArray();

    static T Add<T>(GameObject go, Action<T> setUp = null) where T : Component
    {
        T component = go.AddComponent<T>();
        // setUp runs after AddComponent returns, so any Awake run inside AddComponent sees these
        // fields still unset.
        setUp?.Invoke(component);
        return component;
    }

    // A private field that the designer sets in the editor.
    static void Set(object target, string field, object value)
    {
        // Only fields declared on the target's own type, or public ones it inherits, are found. A
        // wrong name makes GetField return null and SetValue then throws, and a value of the wrong
        // type throws as well.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }
}
