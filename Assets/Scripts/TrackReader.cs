/*
 * Loads track layouts from text files under Assets/Tracks/, one subfolder per category, into
 * Tracks keyed by folder name. Each file is parsed by line position. Fixed lines are skipped,
 * vectors come from ReadVec3 and ReadVec4, and two blocks of entries follow, obstacles then
 * collectables. Each block runs until a line that is exactly a tab and a closing brace.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Globalization;

public class Obstacle
{
	public string name;
	public Vector3 pos;
	public Vector3 scale;
	public Quaternion rot;
}

public class Collectable
{
	public string name;
	public Vector3 pos;
	public Vector3 scale;
	public Quaternion rot;
}

public class TrackInfo
{
	public string name;
	public Vector3 scale;
	public ArrayList obstacleList = new ArrayList ();
	public ArrayList collectableList = new ArrayList ();
}

public class TrackReader
{
	/// <summary>
	/// Maps a category name to its list of TrackInfo. LoadTracks uses Add, so loading again into
	/// the same instance throws on the first repeated category.
	/// </summary>
	public Dictionary<string, ArrayList> Tracks = new Dictionary<string, ArrayList> ();
	
	public void LoadTracks ()
	{
		string trackFolder = "Assets/Tracks/";
		string[] mapDirs = Directory.GetDirectories (trackFolder);
		foreach (string Dir in mapDirs) {
			string category = Dir;
			// Removes the folder prefix, so "Assets/Tracks/Desert" becomes "Desert".
			category = category.Remove (0, trackFolder.Length);
			Tracks.Add (category, new ArrayList ());
			string[] trackfiles = Directory.GetFiles (Dir);
			foreach (string s in trackfiles) {
				// Keeps paths that contain ".track" but not ".meta", so "a.track.meta" is skipped.
				if (s.IndexOf (".track") == -1 || s.IndexOf (".meta") != -1) {
					continue;
				}
				
				using StreamReader reader = new StreamReader (s);
				if (reader == null) {
					Debug.LogError ("Could not open track file to read");
					return;
				}
				TrackInfo info = new TrackInfo ();
				// The first line is the track name and the third is its scale. Lines two, four,
				// five and six are skipped.
				info.name = reader.ReadLine ();
				reader.ReadLine ();
				
				info.scale = ReadVec3 (reader);
				
				reader.ReadLine ();
				reader.ReadLine ();
				reader.ReadLine ();
				string childName = reader.ReadLine ();
				// Each entry is six lines: name, one skipped line, position, rotation, scale, one
				// skipped line. If the file ends first, ReadLine gives null and Trim throws.
				while (childName != "\t}") {
					reader.ReadLine ();
					Obstacle obstacle = new Obstacle ();
					obstacle.name = childName.Trim ();
					obstacle.pos = ReadVec3 (reader);
					Vector4 v = ReadVec4 (reader);
					// The four values are read in x, y, z, w order, so "(0, 0, 0, 1)" is the
					// identity rotation.
					obstacle.rot = new Quaternion (v.x, v.y, v.z, v.w);
					obstacle.scale = ReadVec3 (reader);
					reader.ReadLine ();
					info.obstacleList.Add (obstacle);
					childName = reader.ReadLine ();
				}
				
				reader.ReadLine ();
				reader.ReadLine ();
				childName = reader.ReadLine ();
				while (childName != "\t}") {
					reader.ReadLine ();
					Collectable collectable = new Collectable ();
					collectable.name = childName.Trim ();
					collectable.pos = ReadVec3 (reader);
					Vector4 v = ReadVec4 (reader);
					collectable.rot = new Quaternion (v.x, v.y, v.z, v.w);
					collectable.scale = ReadVec3 (reader);
					reader.ReadLine ();
					info.collectableList.Add (collectable);
					childName = reader.ReadLine ();
				}
				
				reader.Close ();
				// A track is added only after both of its blocks have been fully read.
				Tracks [category].Add (info);
			}
		}
	}

	private Vector3 ReadVec3 (StreamReader reader)
	{
		string line = reader.ReadLine ();
		// Any text before the first '(' is ignored. A line without a '(' throws on parts[1].
		string[] parts = line.Split (new char[] {'('});
		// Takes the text after the first '(' and drops its last character. For example, "(1.5, 2,
		// 3)" gives "1.5, 2, 3". The numbers are read with a dot as the decimal separator, whatever
		// the machine's culture.
		string vec3 = parts [1].Remove (parts [1].Length - 1);
		string[] coordinate = vec3.Split (new char[] {','});
		return new Vector3 () {x = (float)System.Decimal.Parse (coordinate [0], CultureInfo.InvariantCulture), y = (float)System.Decimal.Parse (coordinate [1], CultureInfo.InvariantCulture), z = (float)System.Decimal.Parse (coordinate [2], CultureInfo.InvariantCulture)};
	}
	
	private Vector4 ReadVec4 (StreamReader reader)
	{
		string line = reader.ReadLine ();
		string[] parts = line.Split (new char[] {'('});
		string vec4 = parts [1].Remove (parts [1].Length - 1);
		string[] coordinate = vec4.Split (new char[] {','});
		Vector4 v = new Vector4 () {x = (float)System.Decimal.Parse (coordinate [0], CultureInfo.InvariantCulture), y = (float)System.Decimal.Parse (coordinate [1], CultureInfo.InvariantCulture), z = (float)System.Decimal.Parse (coordinate [2], CultureInfo.InvariantCulture), w = (float)System.Decimal.Parse (coordinate [3], CultureInfo.InvariantCulture)};
		return v;
	}
} 
