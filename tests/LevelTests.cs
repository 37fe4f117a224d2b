using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class LevelTests
{
    static Transform Dog => Play.Named("DogBody").transform;

    static T Get<T>(string name) => Play.Named(name).GetComponent<T>();

    static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
        Assert.True(Vector3.Distance(expected, actual) < tolerance, $"expected {expected}, got {actual}");

    // Stage 1-level reached from the menu with dog 2 selected and the given saved values.
    static void StageWithDog2(int level, params (string key, int value)[] prefs) => Play.Stage(1, level, () =>
    {
        PlayerPrefs.SetInt("DogSelected", 2);
        foreach (var p in prefs) PlayerPrefs.SetInt(p.key, p.value);
    });

    // ---- jobs ----

    [Fact]
    public void SheepThatHearTheDog()
    {
        Play.Stage(1, 1);
        SheepMovement sheep1 = Get<SheepMovement>("Sheep1"), sheep3 = Get<SheepMovement>("Sheep3");
        Play.Wait(2);
        Assert.Same(sheep3.gameObject, sheep1.mySheepFriend);
        Assert.InRange(Vector3.Distance(sheep1.transform.position, sheep3.transform.position), 1.9f, 2.2f);

        Dog.position = new Vector3(2, 0, -3.5f);   // in Sheep3's bark range, out of its presence range
        Play.Wait(0.1f);
        Assert.False(sheep3.earNear);
        GameManager.Instance.ToBark();
        Play.Wait(0.04f);
        Assert.True(sheep3.earNear);
        Assert.True(sheep3.transform.position.z > 0);
        Play.Wait(0.3f);
        Assert.False(sheep3.earNear);

        Dog.position = sheep1.transform.position - new Vector3(0, 0, 2);
        Play.Wait(0.04f);
        Assert.True(sheep1.earNear);
        Play.Wait(0.3f);
        Assert.True(Vector3.Distance(Dog.position, sheep1.transform.position) > 2.5f);
    }

    [Fact]
    public void SheepFlocks()
    {
        Play.Stage(1, 2);
        Play.Wait(0.1f);
        SheepIA a = Get<SheepIA>("FlockSheep1"), b = Get<SheepIA>("FlockSheep2"), torchSheep = Get<SheepIA>("FlockSheep3");
        Assert.Equal(new[] { 1, 1, 1 }, new[] { a.idFlock, b.idFlock, torchSheep.idFlock });

        Dog.position = new Vector3(-21.5f, 0, 2);   // only FlockSheep1 sees it
        Play.Wait(0.1f);
        Assert.True(a.seeTheDog);
        Assert.False(b.seeTheDog);
        Assert.True(a.scared && b.scared);
        Assert.True(b.sheepBody.velocity.z < 0);
        Near(a.sheepBody.velocity.normalized, b.sheepBody.velocity.normalized, 0.045f);

        Play.Wait(1);
        Assert.True(torchSheep.lightFound);
        Assert.True(Vector3.Distance(torchSheep.transform.position, Play.Named("Torch").transform.position) < 2.7f);
    }

    [Fact]
    public void ForceDrivenFlock()
    {
        Play.Stage(1, 2);
        Rigidbody first = Get<Rigidbody>("ForceSheep1");
        Dog.position = first.position - new Vector3(0.3f, 0, 0);
        Play.Wait(0.2f);
        Assert.True(first.velocity.x > 0.9f);
        Assert.True(first.velocity.magnitude < 1.5f);   // capped at sheepsMaxVelocity 1 before the last push
        Animator animator = first.GetComponent<Animator>();
        Assert.Equal((0f, 1f), (animator.GetLayerWeight(0), animator.GetLayerWeight(1)));   // walking, not standing
        Assert.True(animator.GetFloat("moving_speed") > 0.5f);
        var sheeps = (SheepIAManagerDoT4.SheepDescriptor[])typeof(SheepIAManagerDoT4)
            .GetField("sheeps", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Play.Find<SheepIAManagerDoT4>());
        Assert.True(sheeps[0].frightenedPercent > 2 * sheeps[2].frightenedPercent);
    }

    [Fact]
    public void Camera()
    {
        Play.Stage(1, 1);
        Transform cam = Play.Named("Main Camera").transform;
        UnityEngine.Camera lens = cam.GetComponent<UnityEngine.Camera>();
        Vector3 start = cam.position;
        Play.Hold(KeyCode.Q, 0.1f);
        Vector3 offset = cam.position - Dog.position;
        Assert.True(Vector3.Distance(start, cam.position) > 5);
        Assert.Equal(8, new Vector2(offset.x, offset.z).magnitude, 3);
        Assert.Equal(10, offset.y, 3);
        Near(-offset.normalized, cam.forward);
        Play.Hold(KeyCode.W, 0.1f);
        Near(start, cam.position);

        Play.Hold(KeyCode.X, 0.1f);
        Assert.Equal(60.5f, lens.fieldOfView, 3);
        Play.Hold(KeyCode.Z, 0.2f);
        Assert.Equal(59.5f, lens.fieldOfView, 3);
    }

    [Fact]
    public void MovingPlatformAndSwitch()
    {
        Play.Stage(1, 2);
        Transform platform = Play.Named("Platform").transform;
        Dog.position = Play.Named("Switch").transform.position;
        Play.Wait(0.1f);
        Assert.Equal("Activated Switch", Get<TextMesh>("SwitchText").text);
        Play.Wait(2.8f);
        Assert.Equal(0, platform.position.x);   // waits timeToStart
        Play.Wait(0.2f);
        float x = platform.position.x;
        Play.Wait(0.02f);
        float firstStep = platform.position.x - x;
        Play.Wait(1);
        x = platform.position.x;
        Play.Wait(0.02f);
        float laterStep = platform.position.x - x;
        Assert.True(firstStep > 2 * laterStep && laterStep > 0);   // eases in
        Play.Wait(2);
        Assert.InRange(platform.position.x, 5.9f, 6);

        Dog.position = new Vector3(0, 0, -6);
        Play.Wait(3);
        Assert.InRange(platform.position.x, 0, 0.1f);
    }

    [Fact]
    public void Teleport()
    {
        Play.Stage(1, 2);
        global::Teleport b = Get<global::Teleport>("TeleportB");
        Dog.position = new Vector3(-12, 0.5f, -6);
        Play.Wait(0.04f);
        Near(new Vector3(12, 0.5f, -6), Dog.position);
        Assert.True(b.newTeleport);
        Play.Wait(2.1f);
        Near(new Vector3(12, 0.5f, -6), Dog.position);
        Assert.False(b.newTeleport);
    }

    [Fact]
    public void Wind()
    {
        Play.Stage(1, 2);
        Rigidbody wolf = Get<Rigidbody>("PredatorBody");
        Dog.position = new Vector3(5, 0, -12);
        Play.Named("Predator").transform.position = new Vector3(4, 0, -13.5f);
        Play.Wait(0.5f);
        Assert.True(Dog.position.x > 5.15f);
        Assert.InRange(wolf.velocity.x, 4, 5);   // predatorForce 10 for about half a second
        Play.Wait(1);
        Assert.Equal(Vector3.zero, wolf.velocity);   // blown out of the wind
        Play.Wait(3.6f);                             // into the calm second, 5 s after the start
        float x = Dog.position.x;
        Play.Wait(0.6f);
        Assert.Equal(x, Dog.position.x);
        Play.Wait(0.5f);
        Assert.True(Dog.position.x > x);
    }

    [Fact]
    public void Snow()
    {
        Play.Stage(1, 2);
        DogMovement dog = Play.Find<DogMovement>();
        PredatorMovement wolf = Play.Find<PredatorMovement>();
        SheepMovement sheep = Get<SheepMovement>("Sheep1");
        Dog.position = new Vector3(-6, 0, -12);
        wolf.transform.position = new Vector3(-4, 0, -12);
        Play.Wait(0.04f);
        Assert.Equal(2, dog.moveSpeed);
        Input.SetKey(KeyCode.UpArrow, true);
        Play.Wait(0.1f);
        Assert.Equal(2, Dog.GetComponent<Rigidbody>().velocity.magnitude, 1);
        Input.SetKey(KeyCode.UpArrow, false);
        Vector3 from = wolf.transform.position;
        Play.Wait(1);
        Assert.Equal(0.25f, Vector3.Distance(from, wolf.transform.position), 2);

        Dog.position = new Vector3(0, 0, -6);
        wolf.transform.position = new Vector3(-15, 0, 20);
        Play.Wait(0.04f);
        Assert.Equal(5, dog.moveSpeed);
        Assert.Equal(0.5f, wolf.velocity);

        Vector3 home = sheep.transform.position;
        sheep.transform.position = new Vector3(-6, 0, -12);
        Play.Wait(0.04f);
        Assert.Equal(1, sheep.modificationVeloticy);
        sheep.transform.position = home;
        Play.Wait(0.04f);
        Assert.Equal(2, sheep.modificationVeloticy);
    }

    [Fact]
    public void HeavyBox()
    {
        StageWithDog2(2, ("Dog2_Skill_strength", 4), ("Dog1_Skill_strength", 8));   // dog 1 is not selected
        Rigidbody box = Get<Rigidbody>("Box");
        Assert.Equal(2, box.mass);
        box.position = new Vector3(4, 1, -2);
        Play.Wait(0.02f);
        Assert.Equal(0, box.position.y);
        box.position = new Vector3(4, -1, -2);
        Play.Wait(0.02f);
        Assert.Equal(-1, box.position.y);
    }

    [Fact]
    public void Predator()
    {
        Play.Stage(1, 2);
        Transform wolf = Play.Named("Predator").transform;
        Play.Named("Sheep1").transform.position = new Vector3(10, 0, 10);
        Play.Named("FlockSheep1").transform.position = new Vector3(10, 0, 16);   // tagged "Sheep": not prey
        wolf.position = new Vector3(10, 0, 14);
        Play.Wait(1);
        Near(new Vector3(10, 0, 13.5f), wolf.position);
    }

    [Fact]
    public void Decorations()
    {
        Play.Stage(1, 2);
        Transform bone = Play.Named("Bone").transform, sign = Play.Named("Sign").transform, board = Play.Named("Billboard").transform;
        Material water = Get<Renderer>("River").material;
        float yaw = bone.eulerAngles.y, offset = water.GetTextureOffset("_MainTex").x;
        Dog.position = new Vector3(3, 0, 2);
        Play.Wait(0.5f);
        Near(Dog.position + new Vector3(0, 0.05f, 0), Play.Named("DogShadow").transform.position);
        Near((Dog.position - sign.position).normalized, sign.forward);
        Vector3 toCamera = Play.Named("Main Camera").transform.position - board.position;
        Near(new Vector3(toCamera.x, 0, toCamera.z).normalized, board.forward);
        Assert.Equal(45, (bone.eulerAngles.y - yaw + 360) % 360, 1);
        Assert.Equal(0.25f, water.GetTextureOffset("_MainTex").x - offset, 3);
    }

    // ---- rules ----

    [Fact]
    public void SheepFollowATorchStayOrWalkOnAfterFleeing()
    {
        Play.Stage(1, 2);
        SheepMovement torchSheep = Get<SheepMovement>("TorchSheep");
        Play.Wait(6);
        Assert.InRange(Vector3.Distance(torchSheep.transform.position, Play.Named("Torch").transform.position), 4.5f, 5.1f);
        Assert.True(torchSheep.myAnimator.GetBool("Eat"));

        SheepMovement staying = Get<SheepMovement>("StayingSheep");
        Assert.True(staying.myAnimator.GetBool("Eat"));
        Near(new Vector3(14, 0, 20), staying.transform.position);
        CapsuleCollider ear = staying.GetComponentInChildren<SheepEscape>().GetComponent<CapsuleCollider>();
        Dog.position = new Vector3(14, 0, 18);
        Play.Wait(0.04f);
        Assert.True(staying.earNear);
        Assert.Equal(5f, ear.radius);   // its ear widens to twice 2.5 while the dog is in it
        Play.Wait(1);
        Assert.False(staying.earNear);
        Assert.Equal(2.5f, ear.radius);
        Assert.True(Vector3.Distance(Dog.position, staying.transform.position) > 5);

        SheepMovement sheep = Get<SheepMovement>("Sheep1");
        sheep.transform.position = new Vector3(-8, 0, 20);   // away from the others
        Dog.position = new Vector3(-8, 0, 18);
        Play.Wait(0.1f);
        Assert.True(sheep.earNear && sheep.myAnimator.GetBool("Run"));
        Dog.position = new Vector3(0, 0, -10);
        Play.Wait(0.1f);
        Assert.False(sheep.earNear || sheep.myAnimator.GetBool("Run"));
        Assert.True(sheep.myAnimator.GetBool("Walk"));
    }

    [Fact]
    public void HearingRangeShrinksWithStealthAndWidensWithBark()
    {
        StageWithDog2(1, ("Dog2_Skill_Stealth", 2), ("Dog2_Skill_Bark", 2));
        Assert.Equal(1.5f, Get<CapsuleCollider>("Ear").radius);   // 2.5 - 2 * 0.5
        Assert.Equal(7f, Get<CapsuleCollider>("BarkEar").radius);  // 4 + 2 * 1.5
        SheepMovement sheep3 = Get<SheepMovement>("Sheep3");
        Dog.position = new Vector3(2, 0, -2.5f);
        Play.Wait(0.1f);
        Assert.False(sheep3.earNear);
        Dog.position = new Vector3(2, 0, -6.5f);
        Play.Wait(0.04f);
        GameManager.Instance.ToBark();
        Play.Wait(0.04f);
        Assert.True(sheep3.earNear);
    }

    [Fact]
    public void FlocksMergeToTheLowerIdAndALoneSheepEats()
    {
        Play.Stage(1, 2);
        GameObject model = Play.Named("FlockSheep1");
        model.transform.position = new Vector3(40, 0, 40);   // alone, so its copies start without neighbours
        Play.Wait(0.04f);
        var herd = new GameObject("Herd");
        SheepIA[] copies = Enumerable.Range(0, 4).Select(i => Object.Instantiate(model, new Vector3(40 + 1.5f * (i % 2), 0, 20 * (i / 2)), Quaternion.identity).GetComponent<SheepIA>()).ToArray();
        foreach (SheepIA c in copies) c.transform.SetParent(herd.transform);
        herd.AddComponent<SheepIAManager>();
        Play.Wait(0.1f);
        Assert.Equal(new[] { 1, 1, 2, 2 }, copies.Select(c => c.idFlock));

        copies[2].transform.position = new Vector3(43, 0, 0);
        copies[3].transform.position = new Vector3(44.5f, 0, 0);
        Play.Wait(0.1f);
        Assert.All(copies, c => Assert.Equal(1, c.idFlock));

        Dog.position = new Vector3(45.5f, 0, 2);
        Play.Wait(0.06f);
        Assert.True(copies[3].scared);
        copies[3].transform.position = new Vector3(60, 0, 40);
        Play.Wait(0.06f);
        Assert.Equal(-1, copies[3].idFlock);
        Assert.False(copies[3].hasGroup || copies[3].scared);
        Assert.True(copies[3].actingAlone);
        Assert.Equal("Eat", copies[3].stateAlone);
        Assert.Equal(Vector3.zero, copies[3].sheepBody.velocity);

        Dog.position = new Vector3(0, 0, -10);
        void Pairs(int pairs)   // the first pairs stand together, the others apart
        {
            for (int i = 0; i < 4; i++) copies[i].transform.position = new Vector3(40 + 1.5f * (i % 2), 0, 60 + 10 * (i < 2 * pairs ? i / 2 : i));
            Play.Wait(0.06f);
        }
        Pairs(0);
        Pairs(2);
        Assert.NotEqual(copies[0].idFlock, copies[2].idFlock);   // both slots taken
        Pairs(0);
        Assert.All(copies, c => Assert.Equal(-1, c.idFlock));
        Pairs(1);
        Assert.True(copies[0].idFlock > 0 && copies[1].idFlock == copies[0].idFlock);   // parted flocks freed theirs
    }

    [Fact]
    public void FlockNeighboursAreCountedByTheirBodyNotTheirTrigger()
    {
        Play.Stage(1, 2);
        SheepIA a = Get<SheepIA>("FlockSheep1"), b = Get<SheepIA>("FlockSheep2");
        Play.Wait(0.04f);
        Assert.Equal(new[] { b }, a.sheepsInFlock);   // FlockSheep3, 3 apart, reaches it with its trigger only
        b.transform.position = new Vector3(-20, 0, 20);
        Play.Wait(0.04f);
        b.transform.position = a.transform.position - new Vector3(3, 0, 0);
        Play.Wait(0.04f);
        Assert.Empty(a.sheepsInFlock);
        b.transform.position = a.transform.position - new Vector3(2, 0, 0);
        Play.Wait(0.04f);
        Assert.Equal(new[] { b }, a.sheepsInFlock);
        b.transform.position = a.transform.position - new Vector3(3, 0, 0);
        Play.Wait(0.04f);
        Assert.Empty(a.sheepsInFlock);
    }

    [Fact]
    public void BarkedAtSheepFleeApartThenCalmDownUnlessAFenceStopsThem()
    {
        Play.Stage(1, 2);
        Play.Wait(0.1f);
        SheepIA a = Get<SheepIA>("FlockSheep1"), b = Get<SheepIA>("FlockSheep2");
        Dog.position = new Vector3(-19.25f, 0, 2);   // seen by both
        GameManager.Instance.ToBark();
        Play.Wait(0.06f);
        Dog.position = new Vector3(-19.25f, 0, 6);   // out of sight, right behind them
        Assert.True(a.hearTheDogBarking && b.hearTheDogBarking);
        Assert.True(a.sheepBody.velocity.x < 0 && b.sheepBody.velocity.x > 0);   // each away from the dog

        Play.Wait(1.5f);
        Assert.True(a.countToNormal);
        Play.Named("Fence").transform.position = a.transform.position - new Vector3(5, 0, 0.8f);   // in front of FlockSheep1 only
        Play.Wait(0.1f);
        Assert.True(a.obstacleFound);
        Vector3 stopped = a.transform.position;
        Play.Wait(2.6f);                         // 4.24 s after the bark
        Assert.True(b.countToNormal && b.sheepBody.velocity.magnitude > 0);
        Play.Wait(0.5f);
        Assert.False(b.countToNormal);
        Assert.Equal(Vector3.zero, b.sheepBody.velocity);
        Assert.Equal(stopped, a.transform.position);
    }

    [Fact]
    public void ForceSheepKeepTogetherKeepApartAndAvoidRepelers()
    {
        Play.Stage(1, 2);
        var flock = Play.Find<SheepIAManagerDoT4>();
        flock.sheepsDefaultFrightenedStatus.sheepsnoiseForceMagnitude = 0;
        flock.sheepsDefaultFrightenedStatus.sheepsnoiseForceChangeProbability = 1;
        flock.sheepsVelocityTransferenceProbability = 0;
        Rigidbody[] sheep = Enumerable.Range(1, 3).Select(i => Get<Rigidbody>("ForceSheep" + i)).ToArray();
        Play.Wait(0.1f);                                                     // a full pass drops the noise of the first frame
        foreach (Rigidbody body in sheep) body.velocity = Vector3.zero;
        Play.Wait(0.5f);
        Assert.True(sheep[0].velocity.x > 0 && sheep[2].velocity.x < 0);   // drawn together
        Assert.True(sheep[1].velocity.y < 0);                                // pushed down by the rock above

        sheep[2].position = sheep[0].position + new Vector3(0.5f, 0, 0);
        Play.Wait(0.2f);
        Assert.True(sheep[0].velocity.x < 0);                                // too close: pushed apart
    }

    [Fact]
    public void SwipeOrbitsOnlyWhileTheDogIsFree()
    {
        Play.Stage(1, 1);
        Transform point = Play.Named("CameraPoint").transform;
        bool Swipe()
        {
            Vector3 before = point.position;
            Input.SetTouches(new Touch { phase = TouchPhase.Began, position = new Vector2(600, 500) });
            Host.Frame();
            Input.SetTouches(new Touch { phase = TouchPhase.Moved, position = new Vector2(500, 500) });
            Host.Frame();
            Input.SetTouches();
            Host.Frame();
            return Vector3.Distance(before, point.position) > 1;
        }

        Assert.True(Swipe());
        GameManager.Instance.ToStop();
        Assert.False(Swipe());
        GameManager.Instance.NoStop();
        GameManager.Instance.ToBark();
        Assert.False(Swipe());
        Play.Wait(0.3f);
        Input.SetKey(KeyCode.UpArrow, true);
        Assert.False(Swipe());
        Input.SetKey(KeyCode.UpArrow, false);
        Host.Frame();
        Assert.True(Swipe());
    }

    [Fact]
    public void SwitchNeedsEnoughObjectsAndStaysOnWhenItWorksLikeAButton()
    {
        Play.Stage(1, 2);
        SwithPlatform button = Get<SwithPlatform>("Switch");
        Transform platform = Play.Named("Platform").transform;
        button.totalObjects = 2;
        Dog.position = button.transform.position;
        Play.Wait(4);
        Assert.Equal("Dog x2", Get<TextMesh>("SwitchText").text);
        Assert.Equal(0, platform.position.x);

        Dog.position = new Vector3(0, 0, -6);
        button.totalObjects = 1;
        button.worksLikeButton = true;
        Play.Wait(0.1f);
        Dog.position = button.transform.position;
        Play.Wait(0.1f);
        Dog.position = new Vector3(0, 0, -6);
        Play.Wait(4.5f);
        Assert.True(platform.position.x > 5);
    }

    [Fact]
    public void PlatformReturnsAndLoops()
    {
        Play.Stage(1, 2);
        MovingObject platform = Get<MovingObject>("Platform");
        platform.returnPosition = true;
        platform.activeInfiniteMovement = true;
        platform.timeToComeBack = 0.5f;
        platform.openSpeed = 6;                                     // out twice as fast as back
        platform.transform.rotation = Quaternion.Euler(0, 90, 0);   // its points are in world space
        Dog.position = Play.Named("Switch").transform.position;
        Play.Wait(3.6f);
        Assert.True(platform.transform.position.x > 5.5f);   // at closeSpeed it would be near 4.7
        Assert.Equal(16, platform.transform.position.z, 3);
        Play.Wait(2.4f);
        Assert.True(platform.transform.position.x < 0.1f);
        Play.Wait(3);
        Assert.True(platform.transform.position.x < 0.1f);   // waits timeToRestart and timeToStart
        Play.Wait(1.5f);
        Assert.True(platform.transform.position.x > 5);

        Dog.position = new Vector3(0, 0, -6);                // off the switch: the loop stops
        Play.Wait(6);
        Assert.True(platform.transform.position.x < 0.1f);
    }

    [Fact]
    public void TeleportPadIgnoresArrivalsForAWhile()
    {
        Play.Stage(1, 2);
        Play.Named("Predator").transform.position = new Vector3(-12, 0, -6);   // "Predator" is not a listed tag
        Dog.position = new Vector3(-12, 0, -6);
        Play.Wait(0.04f);
        Assert.True(Play.Named("PredatorBody").transform.position.x < -11);
        Dog.position = new Vector3(12, 0, -9);
        Play.Wait(0.04f);
        Dog.position = new Vector3(12, 0, -6);   // back on pad B within timeForNewTeleport
        Play.Wait(0.04f);
        Near(new Vector3(12, 0, -6), Dog.position);
        Play.Wait(2);
        Dog.position = new Vector3(12, 0, -9);
        Play.Wait(0.04f);
        Dog.position = new Vector3(12, 0, -6);
        Play.Wait(0.04f);
        Near(new Vector3(-12, 0, -6), Dog.position);
    }

    [Fact]
    public void SnowLeavesAtTheOutSpeedOrTheFirstRecordedOne()
    {
        Play.Stage(1, 2);
        Play.Find<SlowSnow>().predatorVelOut = 1;
        PredatorMovement wolf = Play.Find<PredatorMovement>();
        SheepMovement first = Get<SheepMovement>("Sheep1"), second = Get<SheepMovement>("Sheep2");
        second.modificationVeloticy = 3;
        first.transform.position = new Vector3(-7, 0, -12);
        wolf.transform.position = new Vector3(-4, 0, -12);
        Play.Wait(0.04f);
        second.transform.position = new Vector3(-5, 0, -12);
        Play.Wait(0.04f);
        second.transform.position = new Vector3(0, 0, 1);
        wolf.transform.position = new Vector3(-15, 0, 20);
        Play.Wait(0.04f);
        Assert.Equal(2, second.modificationVeloticy);   // Sheep1's speed, recorded first, not its own 3
        Assert.Equal(1, wolf.velocity);                 // the out-speed that is set
    }
}
