// The start: plays the scene's and the engine's part for src/ and prints what each script did.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

// Builds the scene in order and moves time only through Run, which calls Engine.Frame once per
// frame with a fixed step of 1/60 s. Every script added so far gets Start on its first frame and
// Update on each frame after. The stages share one scene and the horse, with its Animator and six
// AudioSources. Objects from earlier stages stay active, so their scripts keep running during
// every later Run.
const float frame = 1f / 60;
void Run(int frames) { for (int i = 0; i < frames; i++) Engine.Frame(frame); }
// As the engine's serializer sets a [SerializeField] private field.
void Set(object o, string field, object value) =>
    o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);

var horse = new GameObject("Horse");
var animator = horse.AddComponent<Animator>();
var sound = horse.AddComponent<HorseSound>();
var s = Enumerable.Range(0, 6).Select(_ => horse.AddComponent<AudioSource>()).ToArray();
(sound.walk, sound.trot, sound.galop, sound.fast, sound.crie, sound.soufle) = (s[0], s[1], s[2], s[3], s[4], s[5]);
// AddComponent runs Awake and OnEnable before iam is assigned, so the script can only see the
// horse from Start on, which the next Run triggers.
new GameObject("Game").AddComponent<easy>().iam = horse;

Console.WriteLine("footstep volumes (walk trot galop fast):");
foreach (float speed in new[] { 0f, 0.5f, 1.5f, 2.5f, 3.5f, 6f })
{
    animator.SetFloat("Speed", speed);
    Run(1);
    Console.WriteLine($"  Speed {speed}: {sound.walk.volume} {sound.trot.volume} {sound.galop.volume} {sound.fast.volume}");
}

// horse_meca is not a component, so it is built with new and its state-entry hook is called by
// hand with an empty state info and layer 0.
new horse_meca { crie = true }.OnStateEnter(animator, default, 0);
Console.WriteLine($"state entry with crie: crie playing {sound.crie.isPlaying}, soufle playing {sound.soufle.isPlaying}");

var ui = new GameObject("Canvas").AddComponent<LinkUi>();
// Both lists are filled after AddComponent, so the script sees them only from Start on; each of
// the three masque entries holds one new panel.
ui.all = new();
ui.masque = Enumerable.Range(0, 3).Select(g => new LinkUi.control { list = new() { new GameObject($"panel{g}") } }).ToList();
string Shown() => string.Join(" ", ui.all.Where(g => g.activeSelf).Select(g => g.name));
Run(1);
Console.Write($"UI after Start: [{Shown()}]");
LinkUi.me.mask_this(0);
Console.Write($", after mask_this(0): [{Shown()}]");
LinkUi.me.mask_all();
Console.WriteLine($", after mask_all: [{Shown()}]");

var chase = new GameObject("Camera").AddComponent<MyFuckingCam>();
// A misspelled field name makes GetField return null, and the call then throws
// NullReferenceException.
Set(chase, "rotationDamping", 3f);
Set(chase, "heightDamping", 2f);
// Over 120 frames the horse turns 0.75 degrees each frame, 90 in total, and steps 0.1 along its
// facing; the 300 frames after give the camera five seconds to settle.
for (int i = 1; i <= 120; i++)
{
    horse.transform.rotation = Quaternion.Euler(0, i * 0.75f, 0);
    horse.transform.position += horse.transform.rotation * Vector3.forward * 0.1f;
    Run(1);
}
Run(300);
Console.WriteLine($"horse at {horse.transform.position} facing {horse.transform.eulerAngles.y:F0}, camera at {chase.transform.position} turned {chase.transform.eulerAngles}");

foreach (var (name, x) in new[] { ("Sword", 2), ("Bow", 30) })
    new GameObject(name) { tag = "Weapon" }.transform.position = horse.transform.position + new Vector3(x, 0, 0);
var super = new GameObject("SuperCamera").AddComponent<MyFuckingCam>();
super.onuse = super.use_super = true;
super.cam = new[] { 3f, 6f, 12f }.Select(d => new MyFuckingCam.supercam { distance = d, height = d / 3 }).ToArray();
Set(super, "target", horse.transform);
ETCInput.Press("cam");
Run(60);
Console.WriteLine($"nearest weapon: {super.pro.name}");
Console.WriteLine($"after a press of cam, preset {super.inpos} (distance {super.cam[super.inpos].distance}), camera at {super.transform.position}");

var terrain = new GameObject("Terrain").AddComponent<Terrain>();
// Two parents tagged Work and one Untagged, each under the terrain and each holding one
// MeshRenderer object.
foreach (var (group, mesh) in new[] { ("Work", "House"), ("Work", "Barn"), ("Untagged", "Oak") })
{
    var parent = new GameObject(group) { tag = group };
    parent.transform.SetParent(terrain.transform);
    new GameObject(mesh).AddComponent<MeshRenderer>().transform.SetParent(parent.transform);
}
new GameObject("Batcher").AddComponent<RuntimeMeshBatcherController>();
new GameObject("Magic").AddComponent<MyMagic>();
MapMagic.MapMagic.Generated(terrain);
Run(10);
Console.WriteLine("meshes under the terrain: " + string.Join(", ",
    terrain.GetComponentsInChildren<MeshRenderer>().Select(r => $"{r.gameObject.name} in {r.transform.parent.gameObject.name}")));
