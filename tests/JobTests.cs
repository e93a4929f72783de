/*
 * Xunit checks of the horse, camera, UI and terrain components. Each test builds objects in
 * Engine.Scene, advances time with Engine.Frame and asserts what changed. Parallel runs are off
 * because tests share the static scene, the me singletons and the queued ETCInput presses.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
    /// <summary>
    /// Set and Get throw NullReferenceException when the named private instance field is absent,
    /// since GetField then returns null.
    /// </summary>
    static void Set(object o, string field, object value) => o.GetType().GetField(field, Private).SetValue(o, value);
    static object Get(object o, string field) => o.GetType().GetField(field, Private).GetValue(o);

    /// <summary>
    /// Xunit builds a new instance for every test, so each test starts from an empty scene and tag
    /// searches find no leftovers.
    /// </summary>
    public JobTests() => Engine.Scene.Clear();

    static (GameObject, MyFuckingCam) Chase()
    {
        var horse = new GameObject("Horse");
        new GameObject("Game").AddComponent<easy>().iam = horse;
        return (horse, new GameObject("Camera").AddComponent<MyFuckingCam>());
    }

    [Theory] // The index of the one footstep heard (walk, trot, galop, fast), or -1 for none.
    [InlineData(0f, -1)]
    [InlineData(-0.5f, 0)]
    [InlineData(1.5f, 0)]
    [InlineData(2.5f, 1)]
    [InlineData(3f, 2)]
    [InlineData(4f, 3)]
    public void FootstepsFollowTheAnimatorsSpeed(float speed, int heard)
    {
        var horse = new GameObject("Horse");
        var model = new GameObject("Model");
        model.transform.SetParent(horse.transform);
        var sound = horse.AddComponent<HorseSound>();
        var s = Enumerable.Range(0, 4).Select(_ => horse.AddComponent<AudioSource>()).ToArray();
        (sound.walk, sound.trot, sound.galop, sound.fast) = (s[0], s[1], s[2], s[3]);
        // The Animator sits on a child object; -0.5 selects walk, just as 1.5 does.
        model.AddComponent<Animator>().SetFloat("Speed", speed);
        Engine.Frame(0.02f);
        // The heard source ends at volume 1 and the other three at 0; for speed 0, all four are 0.
        Assert.Equal(Enumerable.Range(0, 4).Select(i => i == heard ? 1f : 0f), s.Select(a => a.volume));
    }

    [Fact]
    public void StateEntryPlaysTheFlaggedVoices()
    {
        var horse = new GameObject("Horse");
        var sound = horse.AddComponent<HorseSound>();
        sound.crie = horse.AddComponent<AudioSource>();
        sound.soufle = horse.AddComponent<AudioSource>();
        new horse_meca { soufle = true }.OnStateEnter(horse.AddComponent<Animator>(), default, 0);
        // This Animator is on a Cart object with no HorseSound, so only soufle, flagged on the
        // horse's own Animator, ends up playing.
        new horse_meca { crie = true }.OnStateEnter(new GameObject("Cart").AddComponent<Animator>(), default, 0);
        Assert.True(sound.soufle.isPlaying);
        Assert.False(sound.crie.isPlaying);
    }

    [Fact]
    public void UiShowsOneGroupAtATime()
    {
        var ui = new GameObject("Canvas").AddComponent<LinkUi>();
        ui.all = new() { new GameObject("stale") };
        ui.masque = Enumerable.Range(0, 3).Select(g => new LinkUi.control { list = new() { new GameObject($"{g}") } }).ToList();
        // Shown concatenates the names of active objects in all, so "2" means group 2 alone, with
        // the preloaded stale object hidden.
        string Shown() => string.Concat(ui.all.Where(g => g.activeSelf).Select(g => g.name));
        Engine.Frame(0.02f);
        // After the first frame, only the last of the three groups shows; index 3, one past the
        // list, throws.
        Assert.Equal("2", Shown());
        LinkUi.me.mask_this(0);
        Assert.Equal("0", Shown());
        LinkUi.me.mask_all();
        Assert.Equal("", Shown());
        Assert.ThrowsAny<System.ArgumentOutOfRangeException>(() => LinkUi.me.mask_this(3));
    }

    [Fact]
    public void ChaseCameraAdoptsThePlayerThenHoldsBehindIt()
    {
        var (horse, cam) = Chase();
        // A 90 degree turn about Y points the horse along +X, so behind it is -X. The large
        // dampings leave no lag in a 0.02 s frame. The first frame leaves the camera at the
        // origin.
        horse.transform.rotation = Quaternion.Euler(0, 90, 0);
        Set(cam, "rotationDamping", 100f);
        Set(cam, "heightDamping", 100f);
        cam.off = new Vector3(0, 1, 0);
        Engine.Frame(0.02f);
        Assert.Equal(default, cam.transform.position);
        Engine.Frame(0.02f);
        Assert.Equal(0f, Vector3.Distance(new Vector3(-10, 6, 0), cam.transform.position), 3);
    }

    [Fact]
    public void NearestWeaponIsPolledEvery300ms()
    {
        var near = new GameObject("") { tag = "Weapon" };
        var far = new GameObject("") { tag = "Weapon" };
        // From the origin, near is 3 away and far is 5; with the horse at (0,0,6), near is about
        // 6.7 away and far is 1.
        near.transform.position = new Vector3(3, 0, 0);
        far.transform.position = new Vector3(0, 0, 5);
        var (horse, cam) = Chase();
        cam.use_super = true;
        Engine.Frame(0.02f);
        Assert.Same(near, cam.pro);
        horse.transform.position = new Vector3(0, 0, 6);
        // 0.2 s after the first poll the answer is still near; the extra 0.1 s reaches 0.3 s, and
        // that poll switches to far.
        Engine.Frame(0.2f);
        Assert.Same(near, cam.pro);
        Engine.Frame(0.1f);
        Assert.Same(far, cam.pro);
        Assert.Null(easy.me.proche(new(), default));
    }

    [Fact]
    public void CamButtonCyclesThePresetsAndSuperFollowIsCapped()
    {
        var (horse, cam) = Chase();
        cam.onuse = true;
        cam.cam = Enumerable.Range(1, 3).Select(i => new MyFuckingCam.supercam { distance = i, height = 10 * i }).ToArray();
        // inpos starts at 0, so three presses step to 1, then 2, then wrap to 0; preset i holds
        // distance i+1 and height 10(i+1).
        foreach (int expected in new[] { 1, 2, 0 })
        {
            ETCInput.Press("cam");
            Engine.Frame(0.02f);
            Assert.Equal(expected, cam.inpos);
            Assert.Equal(expected + 1f, Get(cam, "distance"));
            Assert.Equal(10f * (expected + 1), Get(cam, "height"));
        }
        horse.transform.position = new Vector3(0, 0, 100);
        cam.use_super = true;
        Engine.Frame(0.1f);
        // With the horse 100 away, one 0.1 s frame of super follow moves the camera only 3 units
        // from the origin.
        Assert.Equal(3f, Vector3.Distance(default, cam.transform.position), 3);
    }

    // A terrain, generated, whose mesh sits in a group with the given tag.
    static (Terrain, GameObject) Generate(string groupTag)
    {
        var terrain = new GameObject("Terrain").AddComponent<Terrain>();
        var group = new GameObject("Group") { tag = groupTag };
        group.transform.SetParent(terrain.transform);
        new GameObject("House").AddComponent<MeshRenderer>().transform.SetParent(group.transform);
        new GameObject("Batcher").AddComponent<RuntimeMeshBatcherController>();
        var magic = new GameObject("Magic");
        // MyMagic exists before Generated is raised, so it is present when the completed event
        // fires.
        magic.AddComponent<MyMagic>();
        MapMagic.MapMagic.Generated(terrain);
        return (terrain, magic);
    }

    /// <summary>
    /// The parent of the first mesh renderer: Group before the merge, the combined object after it.
    /// </summary>
    static Transform Holder(Terrain terrain) => terrain.GetComponentInChildren<MeshRenderer>().transform.parent;

    [Fact]
    public void WorkMeshesAreMergedUnderTheTerrain()
    {
        var (terrain, _) = Generate("Work");
        // At 0.05 s after generation nothing is merged yet; by 0.1 s the mesh sits in a combined
        // object parented to the terrain.
        Engine.Frame(0.05f);
        Assert.Equal("Group", Holder(terrain).gameObject.name);
        Engine.Frame(0.05f);
        Assert.Same(terrain.transform, Holder(terrain).parent);
    }

    [Fact]
    public void NothingIsMergedWithoutWorkOrAfterDisable()
    {
        // An Untagged group is never merged; the first MyMagic stays disabled, so it ignores the
        // second terrain.
        var (terrain, magic) = Generate("Untagged");
        Engine.Frame(0.2f);
        Assert.Equal("Group", Holder(terrain).gameObject.name);
        magic.SetActive(false);

        (terrain, magic) = Generate("Work");
        // Disabling and re-enabling before any frame drops the pending merge, and it does not
        // restart.
        magic.SetActive(false);
        magic.SetActive(true);
        Engine.Frame(0.2f);
        Assert.Equal("Group", Holder(terrain).gameObject.name);
    }
}
