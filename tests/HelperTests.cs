/*
 * Tests the standalone helpers inline, with no scene loaded: objects stored in prefs, binary save
 * files and their type binder, a small XML tag reader, polygon triangulation and the clipboard.
 * Each test checks a round trip, the values that come back, or counts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class Pair { public string Name; public int Score; }

public class HelperTests : Scene {
	[Fact]
	public void PrefsRoundTripsAnObjectAndMissesUnsavedKeys() {
		Prefs.Save("best", new Pair { Name = "Zoë", Score = 7 });
		Pair back = Prefs.Load<Pair>("best");
		Assert.Equal(("Zoë", 7), (back.Name, back.Score));
		Assert.Null(Prefs.Load<Pair>("never"));
	}

	[Fact]
	public void SaveLoadRoundTripsAndItsBinderAllowsOnlySaveData() {
		string path = Path.Combine(Application.dataPath, "S1L1.drk");
		SaveLoad.data = new SaveData { replayTransform = new[] { new Vector3(1.5f, 2, 0) }, replayExtra = new[] { "fire" } };
		SaveLoad.Save(path);
		SaveLoad.data = new SaveData();
		SaveLoad.Load(path);
		// Loading logs the first replay position's x, here 1.5, as the last log entry.
		Assert.Equal("x2:1.5", Engine.log.Last());
		Assert.Equal("fire", SaveLoad.data.replayExtra[0]);
		Assert.ThrowsAny<IOException>(() => SaveLoad.Load(path + ".missing"));

		VersionDeserializationBinder binder = new VersionDeserializationBinder();
		// The binder resolves Vector3 and SaveData by name, but loading a file that holds a
		// ReplayData throws a SerializationException.
		Assert.Equal(typeof(Vector3), binder.BindToType("UnityEngine", typeof(Vector3).FullName));
		Assert.Equal(typeof(SaveData), binder.BindToType("Assembly-CSharp", "SaveData"));
		string other = Path.Combine(Application.dataPath, "other.drk");
		using (Stream s = File.Create(other)) new BinaryFormatter().Serialize(s, new ReplayData(new Vector3[1], new[] { "air" }));
		Assert.Throws<SerializationException>(() => SaveLoad.Load(other));
	}

	[Fact]
	public void TinyXmlReaderWalksTagsAndStopsAtTheEndingTag() {
		TinyXmlReader r = new TinyXmlReader("<level id=\"1\"> S1L1 <time>12</time></level><x>y</x>");
		List<string> seen = new List<string>();
		while (r.Read("level")) seen.Add((r.isOpeningTag ? "" : "/") + r.tagName + ":" + r.content);
		// Read("level") returns each tag inside level, opening and closing, with the content
		// trimmed (" S1L1 " becomes "S1L1"). It returns false at </level>, so the next Read
		// continues at <x>, and an unclosed tag reads nothing.
		Assert.Equal(new[] { "level:S1L1", "time:12", "/time:12" }, seen);
		Assert.True(r.Read());
		Assert.Equal("x:y", r.tagName + ":" + r.content);
		Assert.False(new TinyXmlReader("<open").Read());
	}

	[Fact]
	public void TriangulateCutsOutlinesInEitherWinding() {
		List<Vector2> square = new List<Vector2> { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
		List<Vector2> arrow = new List<Vector2> { new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, 4), new Vector2(2, 1), new Vector2(0, 4) };
		List<int> result = new List<int>();
		bool ccw;
		// The result holds three indices per triangle: the square gives 2 triangles (6 indices)
		// and the five-point arrow gives 3 (9). Reversing the arrow makes it clockwise, so ccw is
		// false and its Area is negative; two points are refused.
		Assert.True(Triangulate.Process(ref square, ref result, out ccw));
		Assert.Equal((6, true), (result.Count, ccw));
		arrow.Reverse();
		result.Clear();
		Assert.True(Triangulate.Process(ref arrow, ref result, out ccw));
		Assert.Equal((9, false), (result.Count, ccw));
		Assert.True(Triangulate.Area(ref arrow) < 0);
		List<Vector2> line = square.Take(2).ToList();
		Assert.False(Triangulate.Process(ref line, ref result, out ccw));
	}

	[Fact]
	public void ClipboardHelperSetsAndGetsTheCopyBuffer() {
		ClipboardHelper.clipBoard = "ghost time";
		Assert.Equal("ghost time", ClipboardHelper.clipBoard);
	}
}
