/*
 * Exercises the sound system through objects built in code: Group makes a SoundGroup with child
 * SoundVariations holding generated clips, and tests play them through DoctorAudio to check
 * pooling, selection, limits, fades, music, listeners and UI helpers. Components are set up while
 * inactive and activated afterwards, as a scene would. Time moves only through Player.Frame and
 * Player.Frames, whose float argument is the step in seconds.
 */
using System;
using System.Linq;
using System.Reflection;
using Branevia.Plugins.Sound.Test;
using Branevia.Sound;
using Branevia.Sound.Components;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Branevia.Tests.Sound
{
	public class SoundTest : SceneTest
	{
		/// <summary>
		/// A mono clip at 6000 Hz with one constant sample level, so the default 600 samples last
		/// 0.1 s and the output level is predictable.
		/// </summary>
		static AudioClip Clip(string name, float level = .5f, int samples = 600)
		{
			var c = AudioClip.Create(name, samples, 1, 6000, false);
			c.SetData(Enumerable.Repeat(level, samples).ToArray(), 0);
			return c;
		}

		/// <summary>
		/// The callback runs while the object is inactive, so its values are in place before the
		/// component's Awake runs on activation.
		/// </summary>
		static T Make<T>(string name, Action<T> set = null, Transform parent = null) where T : Component
		{
			var c = Inactive(name, parent).AddComponent<T>();
			set?.Invoke(c);
			c.gameObject.SetActive(true);
			return c;
		}

		/// <summary>
		/// Each variation child is created inactive under the still-inactive group, with its own
		/// clip named after it (g0, g1, ...); set may change both before the group activates.
		/// </summary>
		static SoundGroup Group(string name, int count = 1, Action<SoundGroup, SoundVariation[]> set = null)
		{
			return Make<SoundGroup>(name, g =>
			{
				var v = Enumerable.Range(0, count).Select(i => Inactive(name + i, g.transform).AddComponent<SoundVariation>()).ToArray();
				foreach (var x in v) x.GetComponent<AudioSource>().clip = Clip(x.name);
				set?.Invoke(g, v);
			});
		}

		static int Playing(Component g) => g.GetComponentsInChildren<AudioSource>().Count(s => s.isPlaying);

		static string Pick(string group)
		{
			var s = DoctorAudio.Play2D(group);
			var name = s.AudioSource.name;
			s.Stop();
			return name;
		}

		[Fact]
		public void PlaysAndStopsGroupSounds()
		{
			var g = Group("g");
			Assert.True(DoctorAudio.HasRegisteredSoundGroup("g"));
			var plain = DoctorAudio.Play2D("g");
			var loop = DoctorAudio.Play2D("g", true);
			// Per the later assertion, the float argument holds playback back: after one frame
			// this source is still at time 0 while the plain one has moved on.
			var late = DoctorAudio.Play2D("g", .1f);
			var set = DoctorAudio.Play2D("g", s => s.volume = .3f);
			Assert.True(plain.IsPlaying && !plain.IsLooping && loop.IsLooping && late.IsPlaying);
			Assert.Equal(.3f, set.AudioSource.volume);
			Player.Frame();
			Assert.True(late.AudioSource.time == 0 && plain.AudioSource.time > 0);
			DoctorAudio.Stop("g");
			Assert.Equal(0, Playing(g));
			var at = DoctorAudio.Play3D("g", Vector3.one);
			Assert.Equal(Vector3.one, at.AudioSource.transform.position);
			DoctorAudio.StopAllSounds();
			Assert.False(at.IsPlaying);
			Object.DestroyImmediate(g.gameObject);
			Assert.False(DoctorAudio.HasRegisteredSoundGroup("g"));
		}

		[Fact]
		public void FollowsTransformUntilItIsDestroyed()
		{
			Group("g");
			var f = new GameObject("f").transform;
			f.position = Vector3.one;
			var s = DoctorAudio.Play3D("g", f, true);
			Assert.Equal(Vector3.one, s.AudioSource.transform.position);
			f.position = Vector3.up;
			Player.Frame();
			Assert.Equal(Vector3.up, s.AudioSource.transform.position);
			Object.Destroy(f.gameObject);
			// Object.Destroy only takes effect at the end of the frame, so two frames pass; the
			// sound must then still play but no longer loop.
			Player.Frames(2);
			Assert.True(s.IsPlaying && !s.IsLooping);
		}

		[Fact]
		public void RefusesDuplicatesUnknownNamesAndDisabledPlayback()
		{
			var g = Group("g");
			// A second group named g only logs a warning, so destroying it must leave the first
			// registration in place.
			Object.DestroyImmediate(Group("g").gameObject);
			Assert.Contains(Logs, l => l.StartsWith("Warning:") && l.Contains("'g' already registered"));
			Assert.True(DoctorAudio.HasRegisteredSoundGroup("g"));
			Func<string, PlayingSound>[] plays =
			{
				n => DoctorAudio.Play2D(n), n => DoctorAudio.Play2D(n, s => s.Play()),
				n => DoctorAudio.Play3D(n, Vector3.one), n => DoctorAudio.Play3D(n, g.transform)
			};
			// An unknown name yields a PlayingSound whose AudioSource is null, not a null result,
			// with one warning per call.
			Assert.All(plays, p => Assert.Null(p("x").AudioSource));
			Assert.Equal(4, Logs.Count(l => l.StartsWith("Warning:") && l.Contains("No sound group registered with the name 'x'")));
			try
			{
				DoctorAudio.TogglePlayback(false);
				Assert.All(plays, p => Assert.Null(p("g").AudioSource));
				Assert.Equal(4, Logs.Count(l => l == "Warning: Currently, audio playback is disabled"));
				DoctorAudio.TogglePlayback(true);
				Assert.All(plays, p => Assert.True(p("g").IsPlaying));
			}
			finally
			{
				DoctorAudio.TogglePlayback(true);
			}
		}

		[Fact]
		public void PicksByWeightAndRepeatsOnlyWhenAllowed()
		{
			UnityEngine.Random.InitState(3);
			Group("w", 3);
			Group("r", 2, (g, v) =>
			{
				v[0].SelectionWeight = 3;
				typeof(SoundGroup).GetField("_allowRepeatVariations", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(g, true);
			});
			var w = Enumerable.Range(0, 60).Select(i => Pick("w")).ToList();
			// With repeats off, no pick in 60 matches the one before it, yet all three variations
			// appear.
			Assert.DoesNotContain(w.Zip(w.Skip(1)), p => p.First == p.Second);
			Assert.Equal(3, w.Distinct().Count());
			var r = Enumerable.Range(0, 400).Select(i => Pick("r")).ToList();
			// The range is centred on 300, three quarters of the 400 picks, for r0 with weight 3;
			// with repeats allowed, some neighbours must match.
			Assert.InRange(r.Count(n => n == "r0"), 260, 340);
			Assert.Contains(r.Zip(r.Skip(1)), p => p.First == p.Second);
		}

		[Fact]
		public void RecyclesFinishedInstancesAndGrowsThePool()
		{
			var g = Group("g");
			var first = DoctorAudio.Play2D("g").AudioSource;
			Player.Frames(9);
			Assert.False(first.gameObject.activeSelf);
			// One variation asked for five overlapping sounds: the first reuses the recycled
			// instance, the pool grows to five distinct sources, and a message naming g0 is
			// logged.
			var all = Enumerable.Range(0, 5).Select(i => DoctorAudio.Play2D("g").AudioSource).ToList();
			Assert.Same(first, all[0]);
			Assert.Equal(5, all.Distinct().Count());
			Assert.Contains(Logs, l => l.Contains("Not enough instances for sound variation 'g0'"));
			DoctorAudio.Stop("g");
			Assert.Equal(0, Playing(g));
		}

		[Fact]
		public void LimitsPlaysPerFrameAndByCooldown()
		{
			// n allows two plays per frame, c needs 0.5 s between plays, and v limits its only
			// variation to one play per frame.
			Group("n", 1, (g, v) => g.MaxCountPerFrame = 2);
			Group("c", 1, (g, v) => g.CooldownTime = .5f);
			Group("v", 1, (g, v) => v[0].MaxCountPerFrame = 1);
			// A play stopped at once still counts toward v's limit for this frame.
			DoctorAudio.Play2D("v").Stop();
			Assert.False(DoctorAudio.Play2D("v").IsPlaying);
			Assert.True(DoctorAudio.Play2D("n").IsPlaying && DoctorAudio.Play2D("n").IsPlaying);
			Assert.False(DoctorAudio.Play2D("n").IsPlaying);
			Player.Frame(1);
			Assert.True(DoctorAudio.Play2D("n").IsPlaying && DoctorAudio.Play2D("c").IsPlaying);
			// 0.4 s after c played it is still cooling down; another 0.2 s, 0.6 s in all, passes
			// the 0.5 s cooldown.
			Player.Frame(.4f);
			Assert.False(DoctorAudio.Play2D("c").IsPlaying);
			Player.Frame(.2f);
			Assert.True(DoctorAudio.Play2D("c").IsPlaying);
		}

		[Fact]
		public void DrawsWithinSwappedBoundsAndSkipsVariationsWithoutClip()
		{
			Group("v", 2, (g, v) =>
			{
				// Each pair is given min above max: draws must still fall between the two values
				// and the fields end up ordered.
				v[0].MinVolume = .8f; v[0].MaxVolume = .2f;
				v[0].MinPitch = 2; v[0].MaxPitch = 1.5f;
				v[1].GetComponent<AudioSource>().clip = null;
			});
			Group("e", 1, (g, v) => v[0].GetComponent<AudioSource>().clip = null);
			for (var i = 0; i < 20; i++)
			{
				var s = DoctorAudio.Play2D("v").AudioSource;
				Assert.Equal("v0", s.name);
				Assert.InRange(s.volume, .2f, .8f);
				Assert.InRange(s.pitch, 1.5f, 2f);
				var k = s.GetComponent<SoundVariation>();
				Assert.True(k.MinVolume < k.MaxVolume && k.MinPitch < k.MaxPitch);
				DoctorAudio.Stop("v");
			}
			Assert.Null(DoctorAudio.Play2D("e").AudioSource);
			Assert.Contains(Logs, l => l.StartsWith("Error:") && l.Contains("SoundGroup e has no valid variations"));
		}

		[Fact]
		public void FadingStopFadesOutThenRecycles()
		{
			Group("g");
			var s = DoctorAudio.Play2D("g", true);
			var t = s;
			var src = s.AudioSource;
			// During the half-second fade the PlayingSound already reports not playing while its
			// source keeps sounding.
			s.FadingStop(.5f);
			Assert.True(src.isPlaying && !t.IsPlaying);
			// Fifteen frames leave the volume at .5; sixteen more end the fade, after which the
			// source is stopped, deactivated and handed out again.
			Player.Frames(15);
			Assert.Equal(.5f, src.volume, 2);
			Player.Frames(16);
			Assert.False(src.isPlaying || src.gameObject.activeSelf);
			Assert.Same(src, DoctorAudio.Play2D("g").AudioSource);
			DoctorAudio.FadingStop("g", 1);
			DoctorAudio.Stop("g");
			Assert.True(DoctorAudio.Play2D("g").IsPlaying);
		}

		[Fact]
		public void ButtonPlaysSoundsOnlyWhileInteractable()
		{
			var h = Group("h");
			var c = Group("c");
			var b = Make<ButtonSounds>("b", x => { x.HoverSound = "h"; x.ClickSound = "c"; });
			var e = new PointerEventData();
			b.OnPointerEnter(e);
			b.OnPointerClick(e);
			b.GetComponent<Button>().interactable = false;
			b.OnPointerEnter(e);
			b.OnPointerClick(e);
			Assert.Equal((1, 1), (Playing(h), Playing(c)));
		}

		[Fact]
		public void DispatcherPlaysTwoDAtAndAttached()
		{
			var g = Group("g");
			var d = Make<SoundEventDispatcher>("d", x => x.transform.position = Vector3.one);
			d.PlaySound2D("g");
			d.PlaySound3D("g");
			d.PlaySound3DAttached("g");
			d.transform.position = Vector3.up;
			Player.Frame();
			var at = g.GetComponentsInChildren<AudioSource>().Where(s => s.isPlaying).Select(s => s.transform.position);
			// PlaySound2D ends at the origin, PlaySound3D stays where d was, and the attached one
			// follows d; keyed by x + 2y, zero gives 0, up 2 and one 3, fixing the expected order.
			Assert.Equal(new[] { Vector3.zero, Vector3.up, Vector3.one }, at.OrderBy(p => p.x + 2 * p.y));
		}

		/// <summary>
		/// A looping music track named after its clip of 60000 samples, 10 s at 6000 Hz.
		/// </summary>
		static MusicTrack Track(string clip, int priority, Action<MusicTrack> set = null, Transform parent = null)
		{
			return Make<MusicTrack>(clip, t =>
			{
				var s = t.GetComponent<AudioSource>();
				s.clip = Clip(clip, .5f, 60000);
				s.loop = true;
				t.Priority = priority;
				set?.Invoke(t);
			}, parent);
		}

		[Fact]
		public void MusicFadesToHighestPriorityThenNewestTrack()
		{
			var a = Track("a", 0).GetComponent<AudioSource>();
			var b = Track("b", 1).GetComponent<AudioSource>();
			// The higher-priority b starts silent and a at full volume; per the next checks they
			// cross until a is disabled and b is at 1.
			Assert.Equal((1f, 0f), (a.volume, b.volume));
			Player.Frames(21);
			Assert.Equal(.5f, a.volume, 2);
			Assert.Equal(.5f, b.volume, 2);
			Player.Frames(30);
			Assert.True(!a.enabled && b.volume == 1);
			var c = Track("c", 1);
			Player.Frames(60);
			Assert.True(!b.enabled && c.GetComponent<AudioSource>().volume == 1);
			c.gameObject.SetActive(false);
			Player.Frames(60);
			Assert.True(b.isPlaying && b.volume == 1);
		}

		[Fact]
		public void MusicTrackOptionsAndDuplicateClip()
		{
			var d = Track("d", 0, t => { t.DisableAfterFinished = true; t.GetComponent<AudioSource>().loop = false; t.GetComponent<AudioSource>().clip = Clip("d"); });
			Player.Frames(12);
			Assert.False(d.gameObject.activeSelf);
			var a = Track("a", 0, t => t.DestroyAfterFading = true);
			Track("b", 1);
			Player.Frames(50);
			// Unity's overloaded == reports a destroyed object as null, so this shows
			// DestroyAfterFading removed a.
			Assert.True(a == null);
			// A second track named b with a clip named b does not start and is destroyed within
			// one frame.
			var dup = Track("b", 2);
			Assert.False(dup.GetComponent<AudioSource>().isPlaying);
			Player.Frame();
			Assert.True(dup == null);
			// A persistent track survives NewScene detached to the root, so finally destroys it by
			// hand.
			var p = Track("p", -1, t => t.Persistent = true, new GameObject("root").transform);
			try
			{
				Player.NewScene();
				Assert.True(p != null && p.transform.parent == null);
			}
			finally
			{
				Object.DestroyImmediate(p.gameObject);
			}
		}

		[Fact]
		public void OnlyTheHighestListenerInstanceListens()
		{
			// Priorities 1, 3 and 2: only index 1 listens; disabling its component moves listening
			// to the priority-2 object at index 2.
			var l = new[] { 1, 3, 2 }.Select(p => Make<AudioListenerInstance>("l", x => x.Priority = p)).ToArray();
			bool[] On() => l.Select(x => x.GetComponent<AudioListener>().enabled).ToArray();
			Assert.Equal(new[] { false, true, false }, On());
			l[1].enabled = false;
			Assert.Equal(new[] { false, true }, On().Where((x, i) => i != 1));
		}

		[Fact]
		public void DisablesObjectsWhoseSourceStopped()
		{
			foreach (var type in new[] { typeof(Branevia.Sound.DisableGameObjectAfterPlaying), typeof(Branevia.Sound.Components.DisableGameObjectAfterPlaying) })
			{
				var go = Inactive("o");
				go.AddComponent(type).GetComponent<AudioSource>().clip = Clip("o");
				go.SetActive(true);
				// The one-second frame is past the 0.1 s clip, yet the object stays active one
				// more frame and is deactivated on the next.
				Player.Frame(1);
				Player.Frame();
				Assert.True(go.activeSelf);
				Player.Frame();
				Assert.False(go.activeSelf);
			}
		}

		[Fact]
		public void OutputLevelFollowsPlayingClips()
		{
			var silence = SoundLevelReader.GetCurrentOutputLevelDb();
			var s = Make<AudioSource>("s", x => x.clip = Clip("q", .1f));
			var quiet = SoundLevelReader.GetCurrentOutputLevelDb();
			s.clip = Clip("l", .5f);
			s.Play();
			var loud = SoundLevelReader.GetCurrentOutputLevelDb();
			// A constant level of 0.1 reads 20 * log10(0.1) = -20 dB; with no source the reading
			// is lower, at 0.5 higher.
			Assert.Equal(-20f, quiet, 3);
			Assert.True(silence < quiet && quiet < loud);
		}

		[Fact]
		public void HoldingDispatchesEachFrameToPlayTheGroup()
		{
			var g = Group("g");
			var c = Make<SoundCooldownTest>("c", x => x.GroupName = "g");
			var h = Make<DispatchEventOnHold>("h");
			var n = 0;
			h.Event.AddListener(() => n++);
			h.Event.AddListener(c.PlaySound);
			h.OnPointerDown(new PointerEventData());
			Player.Frames(3);
			h.OnPointerUp(new PointerEventData());
			Player.Frames(2);
			// Holding for three frames fires the event once per frame, nothing fires after
			// release, and each firing left one playing source of g.
			Assert.Equal((3, 3), (n, Playing(g)));
		}
	}
}
